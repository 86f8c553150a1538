// Stand-in for SQL Server used by this project's site and tests; not SQL Server.
// Program.cs: listens on 127.0.0.1, speaks TDS 7.4 to System.Data.SqlClient (pre-login without
// encryption, LOGIN7, SQL batches, RPC, transaction manager requests, attention) and hands each
// request to an Engine (Translator.cs) that keeps the data in one SQLite file.
// Usage: SqlServer [port=1433] [sqlite-file=<temp>/sqlserver-standin.db]
using System.Net;
using System.Net.Sockets;
using System.Text;
using SqlServerStandIn;

int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
string path = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "sqlserver-standin.db");
Engine.Init(path);
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in (TDS over SQLite; not SQL Server) on 127.0.0.1:{port}, data in {path}");
int spid = 50;
while (true)
{
    var client = listener.AcceptTcpClient(); client.NoDelay = true;
    var id = (ushort)Interlocked.Increment(ref spid);
    new Thread(() => new Session(client, path, id).Run()) { IsBackground = true }.Start();
}

sealed class Session
{
    readonly TcpClient client; readonly string path; readonly ushort spid; Engine engine;
    public Session(TcpClient c, string p, ushort id) { client = c; path = p; spid = id; }

    public void Run()
    {
        try
        {
            var ts = new TdsStream(client.GetStream()) { Spid = spid };
            while (ts.Read() is var (type, status, data))
            {
                if ((status & 0x08) != 0) engine?.Reset();   // RESETCONNECTION: a pooled connection is reused
                var o = new Output();
                switch (type)
                {
                    case TdsStream.PreLogin: ts.Write(TdsStream.Reply, PreLoginReply()); continue;
                    case TdsStream.Login7: Login(data, o, ts); break;
                    case TdsStream.SqlBatch:
                        {
                            var r = new TdsReader(data); r.SkipAllHeaders();
                            engine.RunBatch(Encoding.Unicode.GetString(data, r.Pos, data.Length - r.Pos), o);
                            break;
                        }
                    case TdsStream.Rpc: Rpc(data, o); break;
                    case TdsStream.TransMgr: TransMgr(data, o); break;
                    case TdsStream.Attention: Tok.Done(o.W, Tok.DONE, Tok.DoneAttn, 0, 0); break;
                    default: Tok.Message(o.W, true, 50000, 1, 20, $"TDS packet type {type} is not supported by the SQL Server stand-in.", "", 0); Tok.Done(o.W, Tok.DONE, Tok.DoneError, 0, 0); break;
                }
                ts.Write(TdsStream.Reply, o.W.ToArray());
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception ex) { Console.Error.WriteLine($"[{spid}] session ended: {ex}"); }
        finally { engine?.Dispose(); client.Close(); }
    }

    static byte[] PreLoginReply()
    {
        // tokens: VERSION, ENCRYPTION (ENCRYPT_NOT_SUP), INSTOPT, THREADID, MARS; then their data
        var w = new TdsWriter(); int off = 5 * 5 + 1;
        void Opt(byte t, int len) { w.Byte(t); w.Byte((byte)(off >> 8)); w.Byte((byte)off); w.Byte(0); w.Byte((byte)len); off += len; }
        // Encryption is answered as not supported, so a client that demands an encrypted
        // connection cannot connect to this stub, unlike SQL Server, which can negotiate TLS
        // during pre-login.
        Opt(0, 6); Opt(1, 1); Opt(2, 1); Opt(3, 0); Opt(4, 1); w.Byte(0xFF);
        w.Bytes(new byte[] { 13, 0, 0x0F, 0xA1, 0, 0 }); w.Byte(2); w.Byte(0); w.Byte(0);
        return w.ToArray();
    }

    void Login(byte[] d, Output o, TdsStream ts)
    {
        var r = new TdsReader(d, 8); int packetSize = r.Int();
        string Field(int at) { var f = new TdsReader(d, at); int ofs = f.UShort(), len = f.UShort(); return Encoding.Unicode.GetString(d, ofs, len * 2); }
        // Only the database name is read from LOGIN7, and the login is always acknowledged. The
        // user name and password are never checked, unlike SQL Server, which rejects a failed
        // login.
        var db = Field(68);
        engine = new Engine(path, spid);
        engine.UseDatabase(db);
        Tok.EnvChange(o.W, 1, engine.Database, "master");
        Tok.EnvChange(o.W, 2, "us_english", "");
        Tok.EnvChangeBytes(o.W, 7, SqlType.Collation, null);
        Tok.LoginAck(o.W);
        if (packetSize >= 512 && packetSize <= 32767) ts.PacketSize = packetSize;
        Tok.EnvChange(o.W, 4, ts.PacketSize.ToString(), "4096");
        Tok.Done(o.W, Tok.DONE, 0, 0, 0);
    }

    void Rpc(byte[] data, Output o)
    {
        var r = new TdsReader(data); r.SkipAllHeaders();
        while (r.More)
        {
            string proc = "?"; var ps = new List<(string Name, SqlType Type, object Value)>(); bool more = false;
            try
            {
                int nl = r.UShort();
                // Only well-known procedure id 10 is accepted. SQL Server also accepts the other
                // well-known ids, such as those for sp_prepare, sp_execute and sp_prepexec.
                if (nl == 0xFFFF) { int id = r.UShort(); proc = id == 10 ? "sp_executesql" : throw new SqlError(2812, $"RPC procedure id {id} is not supported by the SQL Server stand-in."); }
                else proc = Encoding.Unicode.GetString(r.Bytes(nl * 2));
                r.UShort();   // option flags
                while (r.More)
                {
                    if (data[r.Pos] is 0x80 or 0xFF or 0xFE) { r.Pos++; more = r.More; break; }
                    var name = r.BVarChar(); r.Byte();
                    var (ty, v) = SqlType.ReadParam(r);
                    ps.Add((name, ty, v));
                }
            }
            catch (Exception ex)
            {
                o.Error(ex); Tok.Done(o.W, Tok.DONEPROC, Tok.DoneError, 0xE0, 0); return;
            }
            engine.RunRpc(proc, ps, o, more);
        }
    }

    void TransMgr(byte[] data, Output o)
    {
        var r = new TdsReader(data); r.SkipAllHeaders();
        try
        {
            switch (r.UShort())
            {
                case 5: engine.Begin(o); break;                        // TM_BEGIN_XACT
                case 7: case 8:                                         // TM_COMMIT_XACT, TM_ROLLBACK_XACT
                    {
                        bool commit = data[r.Pos - 2] == 7; bool again = false;
                        if (r.More) { r.BVarChar(); again = r.More && (r.Byte() & 1) != 0; }
                        engine.End(o, commit);
                        if (again) engine.Begin(o);
                        break;
                    }
                case 9: break;                                          // TM_SAVE_XACT: savepoints are not kept
                default: throw new SqlError(50000, "This transaction manager request is not supported by the SQL Server stand-in.");
            }
        }
        catch (Exception ex) { o.Error(ex); }
        Tok.Done(o.W, Tok.DONE, o.Failed ? Tok.DoneError : (ushort)0, 0, 0);
    }
}
