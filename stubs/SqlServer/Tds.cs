// Stand-in for SQL Server used by this project's site and tests; not SQL Server.
// Tds.cs: the TDS 7.4 wire format as System.Data.SqlClient speaks it (packets, tokens,
// TYPE_INFO and values), and SqlType, the SQL Server type a value or column carries.
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// SqlType maps T-SQL type names to kinds, encodes them as declared SQLite column types and back,
/// and converts values between CLR objects and the SQLite storage forms. It also writes and reads
/// those values as TDS TYPE_INFO and values. TdsWriter and TdsReader hold the little-endian
/// primitives, TdsStream splits messages into packets over one socket, and Tok builds reply tokens.
/// A client parameter goes through ReadParam into storage form; a result goes out through Wire(),
/// then WriteTypeInfo and WriteValue on that same Wire() type.
/// </summary>
enum SqlKind { Int, BigInt, SmallInt, TinyInt, Bit, Decimal, Float, Real, Money, SmallMoney, NVarChar, VarChar, NChar, Char,
    NText, Text, Guid, DateTime, SmallDateTime, DateTime2, Date, Time, DateTimeOffset, VarBinary, Binary, Image, Xml }

/// <summary>A SQL Server data type. Length is in characters or bytes, -1 for (max).</summary>
sealed class SqlType
{
    public SqlKind Kind; public int Length; public byte Precision, Scale;
    public SqlType(SqlKind k, int len = 0, int p = 0, int s = 0) { Kind = k; Length = len; Precision = (byte)p; Scale = (byte)s; }

    public static readonly SqlType Int = new(SqlKind.Int), BigInt = new(SqlKind.BigInt), Bit = new(SqlKind.Bit),
        Float = new(SqlKind.Float), DateTime = new(SqlKind.DateTime), Guid = new(SqlKind.Guid),
        NVarCharMax = new(SqlKind.NVarChar, -1), Identity = new(SqlKind.Decimal, 0, 38, 0), VarBinaryMax = new(SqlKind.VarBinary, -1);

    static readonly Dictionary<string, SqlKind> Names = new(StringComparer.OrdinalIgnoreCase)
    {
        ["int"] = SqlKind.Int, ["integer"] = SqlKind.Int, ["bigint"] = SqlKind.BigInt, ["smallint"] = SqlKind.SmallInt,
        ["tinyint"] = SqlKind.TinyInt, ["bit"] = SqlKind.Bit, ["decimal"] = SqlKind.Decimal, ["numeric"] = SqlKind.Decimal,
        ["dec"] = SqlKind.Decimal, ["float"] = SqlKind.Float, ["real"] = SqlKind.Real, ["money"] = SqlKind.Money,
        ["smallmoney"] = SqlKind.SmallMoney, ["nvarchar"] = SqlKind.NVarChar, ["varchar"] = SqlKind.VarChar,
        ["nchar"] = SqlKind.NChar, ["char"] = SqlKind.Char, ["ntext"] = SqlKind.NText, ["text"] = SqlKind.Text,
        ["uniqueidentifier"] = SqlKind.Guid, ["datetime"] = SqlKind.DateTime, ["smalldatetime"] = SqlKind.SmallDateTime,
        ["datetime2"] = SqlKind.DateTime2, ["date"] = SqlKind.Date, ["time"] = SqlKind.Time,
        ["datetimeoffset"] = SqlKind.DateTimeOffset, ["varbinary"] = SqlKind.VarBinary, ["binary"] = SqlKind.Binary,
        ["image"] = SqlKind.Image, ["xml"] = SqlKind.Xml, ["sysname"] = SqlKind.NVarChar, ["timestamp"] = SqlKind.Binary,
        ["rowversion"] = SqlKind.Binary, ["sql_variant"] = SqlKind.NVarChar, ["double"] = SqlKind.Float,
    };

    /// <summary>Type from a T-SQL name and its arguments ("nvarchar", ["max"]); null if unknown.</summary>
    public static SqlType Parse(string name, IList<string> args)
    {
        if (name == null || !Names.TryGetValue(name.Trim(), out var k)) return null;
        int A(int i, int d) => args != null && args.Count > i ? (args[i].Trim().Equals("max", StringComparison.OrdinalIgnoreCase) ? -1
            : int.TryParse(args[i].Trim(), out var v) ? v : d) : d;
        var n = name.Trim().ToLowerInvariant();
        switch (k)
        {
            case SqlKind.Decimal: return new SqlType(k, 0, A(0, 18), A(1, 0));
            case SqlKind.Float: return A(0, 53) <= 24 ? new SqlType(SqlKind.Real) : new SqlType(SqlKind.Float);
            case SqlKind.NVarChar: case SqlKind.VarChar: case SqlKind.NChar: case SqlKind.Char:
            case SqlKind.VarBinary: case SqlKind.Binary:
                // timestamp and rowversion are typed as plain binary(8), with nothing in this type
                // that generates their values, whereas SQL Server fills them itself and rejects
                // explicit values; sql_variant becomes nvarchar(max), and "double" alone is
                // accepted, which SQL Server rejects without "precision".
                if (n == "sysname") return new SqlType(SqlKind.NVarChar, 128);
                if (n == "sql_variant") return new SqlType(SqlKind.NVarChar, -1);
                if (n is "timestamp" or "rowversion") return new SqlType(SqlKind.Binary, 8);
                // Without a length, varchar, nvarchar and varbinary always get 30, and char, nchar
                // and binary always get 1; SQL Server gives all six 1 in declarations and 30 in
                // CAST and CONVERT.
                return new SqlType(k, A(0, k is SqlKind.NVarChar or SqlKind.VarChar or SqlKind.VarBinary ? (args == null || args.Count == 0 ? 30 : 1) : 1));
            case SqlKind.DateTime2: case SqlKind.Time: case SqlKind.DateTimeOffset: return new SqlType(k, 0, 0, Math.Clamp(A(0, 7), 0, 7));
            default: return new SqlType(k);
        }
    }

    /// <summary>Declared SQLite column type that encodes this type (decimal_18_2, nvarchar_max, ...).
    /// The encoding keeps SQLite's affinity right: *int* → INTEGER, *char*/*text* → TEXT, float/real → REAL.</summary>
    public string Decl()
    {
        string L() => Length < 0 ? "max" : Length.ToString(CultureInfo.InvariantCulture);
        return Kind switch
        {
            SqlKind.Decimal => $"decimal_{Precision}_{Scale}",
            SqlKind.NVarChar or SqlKind.VarChar or SqlKind.NChar or SqlKind.Char or SqlKind.VarBinary or SqlKind.Binary => $"{Name}_{L()}",
            SqlKind.DateTime2 or SqlKind.Time or SqlKind.DateTimeOffset => $"{Name}_{Scale}",
            _ => Name,
        };
    }

    public string Name => Kind switch
    {
        SqlKind.Guid => "uniqueidentifier", SqlKind.Decimal => "decimal", _ => Kind.ToString().ToLowerInvariant(),
    };

    public override string ToString() => Kind switch
    {
        SqlKind.Decimal => $"decimal({Precision},{Scale})",
        SqlKind.NVarChar or SqlKind.VarChar or SqlKind.NChar or SqlKind.Char or SqlKind.VarBinary or SqlKind.Binary => $"{Name}({(Length < 0 ? "max" : Length.ToString())})",
        _ => Name,
    };

    /// <summary>Type from a declared SQLite column type written by Decl(); null for plain SQLite names.</summary>
    public static SqlType FromDecl(string decl)
    {
        if (string.IsNullOrEmpty(decl)) return null;
        if (decl is "INTEGER") return Int;   // identity columns are declared INTEGER PRIMARY KEY
        if (decl is "REAL" or "TEXT" or "BLOB" or "NUMERIC") return null;
        var parts = decl.Split('_');
        return Parse(parts[0], parts.Skip(1).ToList());
    }

    public bool IsString => Kind is SqlKind.NVarChar or SqlKind.VarChar or SqlKind.NChar or SqlKind.Char or SqlKind.NText or SqlKind.Text or SqlKind.Xml;
    public bool IsBinary => Kind is SqlKind.VarBinary or SqlKind.Binary or SqlKind.Image;
    public bool IsInteger => Kind is SqlKind.Int or SqlKind.BigInt or SqlKind.SmallInt or SqlKind.TinyInt or SqlKind.Bit;
    public bool IsDate => Kind is SqlKind.DateTime or SqlKind.SmallDateTime or SqlKind.DateTime2 or SqlKind.Date;
    /// <summary>Text columns compare without case, as under SQL Server's default CI collation.</summary>
    public bool NoCase => IsString || Kind == SqlKind.Guid;

    /// <summary>SQL Server's data type precedence (higher wins in CASE and arithmetic).</summary>
    public int Precedence => Kind switch
    {
        SqlKind.DateTimeOffset => 30, SqlKind.DateTime2 => 29, SqlKind.DateTime => 28, SqlKind.SmallDateTime => 27, SqlKind.Date => 26,
        SqlKind.Time => 25, SqlKind.Float => 24, SqlKind.Real => 23, SqlKind.Decimal => 22, SqlKind.Money => 21, SqlKind.SmallMoney => 20,
        SqlKind.BigInt => 19, SqlKind.Int => 18, SqlKind.SmallInt => 17, SqlKind.TinyInt => 16, SqlKind.Bit => 15,
        SqlKind.NText => 14, SqlKind.Text => 13, SqlKind.Image => 12, SqlKind.Guid => 11, SqlKind.NVarChar => 10, SqlKind.NChar => 9,
        SqlKind.VarChar => 8, SqlKind.Char => 7, SqlKind.VarBinary => 6, SqlKind.Binary => 5, _ => 0,
    };

    /// <summary>
    /// Xml gets 0 in Precedence, the lowest rank, whereas SQL Server ranks xml above
    /// datetimeoffset; sql_variant, parsed as nvarchar, ranks as nvarchar here.
    /// </summary>
    public static SqlType Higher(SqlType a, SqlType b) => a == null ? b : b == null ? a : (b.Precedence > a.Precedence ? b : a);

    // ---------- values: SQLite storage <-> CLR ----------
    // Storage: integers and bits as INTEGER, decimal/float/money as REAL (or INTEGER), text as TEXT,
    // uniqueidentifier as lower-case text, dates as 'yyyy-MM-dd HH:mm:ss.fff' text, binary as BLOB.
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm",
        "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss.FFFFFFF", "yyyy/MM/dd HH:mm:ss.FFFFFFF", "yyyy/MM/dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK" };

    public static bool TryDate(object v, out DateTime d)
    {
        d = default;
        switch (v)
        {
            case null or DBNull: return false;
            case DateTime dt: d = dt; return true;
            case DateTimeOffset o: d = o.DateTime; return true;
            case long l: d = new DateTime(1900, 1, 1).AddDays(l); return true;
            case double f: d = new DateTime(1900, 1, 1).AddDays(f); return true;
            case string s:
                s = s.Trim();
                if (System.DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
                return System.DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d);
        }
        return false;
    }

    public static string FormatDate(DateTime d) => d.ToString(DateFormat, CultureInfo.InvariantCulture);

    /// <summary>Converts a value (CLR or SQLite storage) to the SQLite storage form of this type.</summary>
    public object ToStorage(object v)
    {
        if (v is null or DBNull) return null;
        switch (Kind)
        {
            // The result is not range-checked against int, smallint or tinyint, so out-of-range
            // values are stored instead of raising SQL Server's arithmetic overflow error.
            case SqlKind.Int: case SqlKind.BigInt: case SqlKind.SmallInt: case SqlKind.TinyInt: return ToLong(v);
            case SqlKind.Bit:
                if (v is string bs) { bs = bs.Trim(); if (bs.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L; if (bs.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L; }
                return ToDouble(v) != 0 ? 1L : 0L;
            case SqlKind.Decimal: case SqlKind.Money: case SqlKind.SmallMoney:
                {
                    // Decimal and money values pass through double and are not checked against
                    // Precision, so digits beyond about 15 significant ones are lost and too-large
                    // values are kept, where SQL Server keeps up to 38 exact digits and raises an
                    // overflow error.
                    var d = Math.Round(ToDouble(v), Kind == SqlKind.Decimal ? Scale : 4, MidpointRounding.AwayFromZero);
                    return d == Math.Floor(d) && Math.Abs(d) < 9e15 ? (object)(long)d : d;
                }
            case SqlKind.Float: case SqlKind.Real: return ToDouble(v);
            case SqlKind.Guid:
                if (v is Guid g) return g.ToString();
                if (v is byte[] gb && gb.Length == 16) return new Guid(gb).ToString();
                if (System.Guid.TryParse(v.ToString(), out g)) return g.ToString();
                throw new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
            case SqlKind.DateTime: case SqlKind.SmallDateTime: case SqlKind.DateTime2: case SqlKind.Date:
                // Every date kind is stored cut to whole milliseconds, so datetime2 loses its
                // sub-millisecond digits and datetime is not rounded to SQL Server's 1/300-second
                // steps.
                if (TryDate(v, out var dt)) return FormatDate(Kind == SqlKind.Date ? dt.Date : dt);
                throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            case SqlKind.Time:
                if (v is TimeSpan ts) return ts.ToString("hh\\:mm\\:ss\\.fffffff", CultureInfo.InvariantCulture);
                if (TryDate(v, out var tt)) return tt.TimeOfDay.ToString("hh\\:mm\\:ss\\.fffffff", CultureInfo.InvariantCulture);
                return v.ToString();
            case SqlKind.DateTimeOffset:
                if (v is DateTimeOffset o) return o.ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz", CultureInfo.InvariantCulture);
                return v.ToString();
            case SqlKind.VarBinary: case SqlKind.Binary: case SqlKind.Image:
                if (v is byte[]) return v;
                if (v is Guid gg) return gg.ToByteArray();
                return Encoding.UTF8.GetBytes(ToText(v));
            default:
                {
                    var s = ToText(v);
                    // Over-long text is cut silently, as SQL Server does in CAST, whereas its
                    // INSERT and UPDATE raise a truncation error; binary values are never cut
                    // here.
                    if (Length > 0 && s.Length > Length && Kind is SqlKind.VarChar or SqlKind.NVarChar or SqlKind.Char or SqlKind.NChar) s = s.Substring(0, Length);
                    return s;
                }
        }
    }

    /// <summary>
    /// A string holding a whole number written with a decimal point, such as '3.0', converts here,
    /// while SQL Server's conversion of that string to int fails with error 245.
    /// </summary>
    public static long ToLong(object v) => v switch
    {
        long l => l, int i => i, short s => s, byte b => b, bool t => t ? 1 : 0, double d => (long)Math.Truncate(d),
        decimal m => (long)Math.Truncate(m), float f => (long)f,
        string s => string.IsNullOrWhiteSpace(s) ? 0 : long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)
            ? l : double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && d == Math.Floor(d) ? (long)d
            : throw new SqlError(245, $"Conversion failed when converting the nvarchar value '{s}' to data type int."),
        byte[] b => b.Length == 0 ? 0 : (long)new BigInteger(b.Reverse().ToArray()),
        _ => Convert.ToInt64(v, CultureInfo.InvariantCulture),
    };

    public static double ToDouble(object v) => v switch
    {
        long l => l, int i => i, double d => d, decimal m => (double)m, float f => f, bool t => t ? 1 : 0, short s => s, byte b => b,
        string s => string.IsNullOrWhiteSpace(s) ? 0 : double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d
            : throw new SqlError(8114, $"Error converting data type nvarchar to numeric: '{s}'."),
        _ => Convert.ToDouble(v, CultureInfo.InvariantCulture),
    };

    public static string ToText(object v) => v switch
    {
        null or DBNull => null, string s => s, double d => d.ToString("R", CultureInfo.InvariantCulture),
        byte[] b => "0x" + Convert.ToHexString(b), DateTime dt => FormatDate(dt), Guid g => g.ToString(),
        bool t => t ? "1" : "0", IFormattable f => f.ToString(null, CultureInfo.InvariantCulture), _ => v.ToString(),
    };

    // ---------- wire: TYPE_INFO and values as sent in COLMETADATA/ROW/RETURNVALUE ----------
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

    /// <summary>The type as it goes on the wire: all character data as NVARCHAR, small types widened.</summary>
    public SqlType Wire()
    {
        switch (Kind)
        {
            // A client reading column metadata therefore sees nvarchar, varbinary, datetime or
            // money where SQL Server would report varchar, char, text, xml, image, smalldatetime
            // or smallmoney.
            case SqlKind.VarChar: case SqlKind.NChar: case SqlKind.Char: case SqlKind.NVarChar:
                return new SqlType(SqlKind.NVarChar, Length < 0 || Length > 4000 ? -1 : Math.Max(Length, 1));
            case SqlKind.NText: case SqlKind.Text: case SqlKind.Xml: return NVarCharMax;
            case SqlKind.Image: return VarBinaryMax;
            case SqlKind.Binary: case SqlKind.VarBinary: return new SqlType(SqlKind.VarBinary, Length < 0 || Length > 8000 ? -1 : Math.Max(Length, 1));
            case SqlKind.SmallDateTime: return DateTime;
            case SqlKind.SmallMoney: return new SqlType(SqlKind.Money);
            case SqlKind.Decimal: return new SqlType(SqlKind.Decimal, 0, Math.Clamp((int)Precision, 1, 38), Math.Min(Scale, Precision));
            default: return this;
        }
    }

    static int DecLen(int p) => p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17;
    static int TimeLen(int s) => s <= 2 ? 3 : s <= 4 ? 4 : 5;

    /// <summary>Writes TYPE_INFO; call on a Wire() type.</summary>
    public void WriteTypeInfo(TdsWriter w)
    {
        switch (Kind)
        {
            case SqlKind.Int: w.Byte(0x26); w.Byte(4); break;
            case SqlKind.BigInt: w.Byte(0x26); w.Byte(8); break;
            case SqlKind.SmallInt: w.Byte(0x26); w.Byte(2); break;
            case SqlKind.TinyInt: w.Byte(0x26); w.Byte(1); break;
            case SqlKind.Bit: w.Byte(0x68); w.Byte(1); break;
            case SqlKind.Decimal: w.Byte(0x6A); w.Byte((byte)DecLen(Precision)); w.Byte(Precision); w.Byte(Scale); break;
            case SqlKind.Float: w.Byte(0x6D); w.Byte(8); break;
            case SqlKind.Real: w.Byte(0x6D); w.Byte(4); break;
            case SqlKind.Money: w.Byte(0x6E); w.Byte(8); break;
            case SqlKind.Guid: w.Byte(0x24); w.Byte(16); break;
            case SqlKind.DateTime: w.Byte(0x6F); w.Byte(8); break;
            case SqlKind.DateTime2: w.Byte(0x2A); w.Byte(Scale); break;
            case SqlKind.Date: w.Byte(0x28); break;
            case SqlKind.Time: w.Byte(0x29); w.Byte(Scale); break;
            case SqlKind.DateTimeOffset: w.Byte(0x2B); w.Byte(Scale); break;
            case SqlKind.VarBinary: w.Byte(0xA5); w.UShort(Length < 0 ? (ushort)0xFFFF : (ushort)Length); break;
            default: w.Byte(0xE7); w.UShort(Length < 0 ? (ushort)0xFFFF : (ushort)(Length * 2)); w.Bytes(Collation); break;
        }
    }

    /// <summary>Writes one value (SQLite storage form or CLR) for a Wire() type.</summary>
    public void WriteValue(TdsWriter w, object v)
    {
        if (v is DBNull) v = null;
        switch (Kind)
        {
            case SqlKind.Int: case SqlKind.BigInt: case SqlKind.SmallInt: case SqlKind.TinyInt:
                {
                    int n = Kind switch { SqlKind.Int => 4, SqlKind.BigInt => 8, SqlKind.SmallInt => 2, _ => 1 };
                    if (v == null) { w.Byte(0); break; }
                    long l = ToLong(v is string s0 && s0.Contains('.') ? ToDouble(s0) : v);
                    w.Byte((byte)n);
                    if (n == 8) w.Long(l); else if (n == 4) w.Int(checked((int)l)); else if (n == 2) w.UShort((ushort)(short)l); else w.Byte((byte)l);
                    break;
                }
            case SqlKind.Bit:
                if (v == null) w.Byte(0); else { w.Byte(1); w.Byte((long)ToStorage(v) != 0 ? (byte)1 : (byte)0); }
                break;
            case SqlKind.Decimal:
                {
                    if (v == null) { w.Byte(0); break; }
                    decimal m = v is decimal dm ? dm : v is long ll ? ll : v is string ds
                        ? decimal.Parse(ds.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture) : (decimal)ToDouble(v);
                    m = Math.Round(m, Scale, MidpointRounding.AwayFromZero);
                    var big = new BigInteger(Math.Abs(m) * (decimal)Math.Pow(10, Scale));
                    int len = DecLen(Precision);
                    var bytes = new byte[len - 1];
                    var raw = big.ToByteArray(isUnsigned: true, isBigEndian: false);
                    Array.Copy(raw, bytes, Math.Min(raw.Length, bytes.Length));
                    w.Byte((byte)len); w.Byte(m < 0 ? (byte)0 : (byte)1); w.Bytes(bytes);
                    break;
                }
            case SqlKind.Float:
                if (v == null) w.Byte(0); else { w.Byte(8); w.Long(BitConverter.DoubleToInt64Bits(ToDouble(v))); }
                break;
            case SqlKind.Real:
                if (v == null) w.Byte(0); else { w.Byte(4); w.Int(BitConverter.SingleToInt32Bits((float)ToDouble(v))); }
                break;
            case SqlKind.Money:
                {
                    if (v == null) { w.Byte(0); break; }
                    long cents = (long)Math.Round((decimal)ToDouble(v) * 10000m);
                    w.Byte(8); w.Int((int)(cents >> 32)); w.Int((int)(cents & 0xFFFFFFFF));
                    break;
                }
            case SqlKind.Guid:
                if (v == null) { w.Byte(0); break; }
                w.Byte(16); w.Bytes(v is byte[] gb && gb.Length == 16 ? gb : System.Guid.Parse((string)Guid.ToStorage(v)).ToByteArray());
                break;
            case SqlKind.DateTime:
                {
                    // A value that is not a readable date is sent as NULL rather than failing as
                    // SQL Server's conversion does; likewise an unreadable time value is sent as
                    // midnight and an unreadable datetimeoffset as DateTimeOffset.MinValue.
                    if (v == null || !TryDate(v, out var d)) { w.Byte(0); break; }
                    var basis = new DateTime(1900, 1, 1);
                    int days = (d.Date - basis).Days;
                    long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    if (ticks >= 300L * 86400) { days++; ticks = 0; }
                    w.Byte(8); w.Int(days); w.Int((int)(uint)ticks);
                    break;
                }
            case SqlKind.Date:
                if (v == null || !TryDate(v, out var dd)) { w.Byte(0); break; }
                w.Byte(3); WriteDays(w, dd);
                break;
            case SqlKind.DateTime2:
                if (v == null || !TryDate(v, out var d2)) { w.Byte(0); break; }
                w.Byte((byte)(TimeLen(Scale) + 3)); WriteTime(w, d2.TimeOfDay.Ticks, Scale); WriteDays(w, d2);
                break;
            case SqlKind.Time:
                {
                    if (v == null) { w.Byte(0); break; }
                    TimeSpan t = v is TimeSpan tsp ? tsp : TimeSpan.TryParse(v.ToString(), CultureInfo.InvariantCulture, out var p) ? p : TryDate(v, out var td) ? td.TimeOfDay : TimeSpan.Zero;
                    w.Byte((byte)TimeLen(Scale)); WriteTime(w, t.Ticks, Scale);
                    break;
                }
            case SqlKind.DateTimeOffset:
                {
                    if (v == null) { w.Byte(0); break; }
                    DateTimeOffset o = v is DateTimeOffset dto ? dto : DateTimeOffset.TryParse(v.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var po) ? po : DateTimeOffset.MinValue;
                    var u = o.UtcDateTime;
                    w.Byte((byte)(TimeLen(Scale) + 5)); WriteTime(w, u.TimeOfDay.Ticks, Scale); WriteDays(w, u); w.UShort((ushort)(short)o.Offset.TotalMinutes);
                    break;
                }
            case SqlKind.VarBinary:
                {
                    var b = v == null ? null : (byte[])new SqlType(SqlKind.VarBinary, -1).ToStorage(v);
                    if (Length < 0) w.Plp(b); else if (b == null) w.UShort(0xFFFF); else { w.UShort((ushort)b.Length); w.Bytes(b); }
                    break;
                }
            default:
                {
                    var s = v == null ? null : ToText(v);
                    var b = s == null ? null : Encoding.Unicode.GetBytes(s);
                    if (Length < 0) w.Plp(b); else if (b == null) w.UShort(0xFFFF); else { w.UShort((ushort)b.Length); w.Bytes(b); }
                    break;
                }
        }
    }

    static void WriteDays(TdsWriter w, DateTime d) { int days = (d.Date - System.DateTime.MinValue).Days; w.Byte((byte)days); w.Byte((byte)(days >> 8)); w.Byte((byte)(days >> 16)); }
    static void WriteTime(TdsWriter w, long ticks, int scale)
    {
        long v = ticks / (long)Math.Pow(10, 7 - scale);
        for (int i = 0; i < TimeLen(scale); i++) w.Byte((byte)(v >> (8 * i)));
    }

    /// <summary>Reads TYPE_INFO and the value of an RPC parameter; returns the type and the value in SQLite storage form.</summary>
    public static (SqlType type, object value) ReadParam(TdsReader r)
    {
        byte t = r.Byte();
        switch (t)
        {
            case 0x1F: return (Int, null);
            case 0x30: return (new SqlType(SqlKind.TinyInt), (long)r.Byte());
            case 0x32: return (Bit, (long)r.Byte());
            case 0x34: return (new SqlType(SqlKind.SmallInt), (long)r.Short());
            case 0x38: return (Int, (long)r.Int());
            case 0x7F: return (BigInt, r.Long());
            case 0x3B: return (new SqlType(SqlKind.Real), (double)BitConverter.Int32BitsToSingle(r.Int()));
            case 0x3E: return (Float, BitConverter.Int64BitsToDouble(r.Long()));
            case 0x3C: return (new SqlType(SqlKind.Money), ReadMoney(r, 8));
            case 0x7A: return (new SqlType(SqlKind.Money), ReadMoney(r, 4));
            case 0x3D: return (DateTime, ReadDateTime(r, 8));
            case 0x3A: return (DateTime, ReadDateTime(r, 4));
            case 0x26:
                {
                    int max = r.Byte(), n = r.Byte();
                    var ty = max switch { 1 => new SqlType(SqlKind.TinyInt), 2 => new SqlType(SqlKind.SmallInt), 8 => BigInt, _ => Int };
                    object v = n switch { 0 => null, 1 => (long)r.Byte(), 2 => (long)r.Short(), 4 => (long)r.Int(), _ => r.Long() };
                    return (ty, v);
                }
            case 0x68: { r.Byte(); int n = r.Byte(); return (Bit, n == 0 ? null : (object)(r.Byte() != 0 ? 1L : 0L)); }
            case 0x6D:
                {
                    int max = r.Byte(), n = r.Byte();
                    object v = n == 0 ? null : n == 4 ? (double)BitConverter.Int32BitsToSingle(r.Int()) : BitConverter.Int64BitsToDouble(r.Long());
                    return (max == 4 ? new SqlType(SqlKind.Real) : Float, v);
                }
            case 0x6E: { r.Byte(); int n = r.Byte(); return (new SqlType(SqlKind.Money), n == 0 ? null : ReadMoney(r, n)); }
            case 0x6F: { r.Byte(); int n = r.Byte(); return (DateTime, n == 0 ? null : ReadDateTime(r, n)); }
            case 0x24: { r.Byte(); int n = r.Byte(); return (Guid, n == 0 ? null : new Guid(r.Bytes(16)).ToString()); }
            case 0x6A: case 0x6C: case 0x37: case 0x3F:
                {
                    r.Byte(); byte p = r.Byte(), s = r.Byte(); int n = r.Byte();
                    var ty = new SqlType(SqlKind.Decimal, 0, p, s);
                    if (n == 0) return (ty, null);
                    bool pos = r.Byte() == 1;
                    var mag = new BigInteger(r.Bytes(n - 1), isUnsigned: true, isBigEndian: false);
                    // Incoming decimal parameters are rebuilt through double as well, so digits
                    // beyond double precision are lost before storage.
                    var d = (double)mag / Math.Pow(10, s);
                    return (ty, ty.ToStorage(pos ? d : -d));
                }
            case 0x28: { int n = r.Byte(); return (new SqlType(SqlKind.Date), n == 0 ? null : FormatDate(ReadDays(r))); }
            case 0x29: { byte s = r.Byte(); int n = r.Byte(); return (new SqlType(SqlKind.Time, 0, 0, s), n == 0 ? null : new TimeSpan(ReadTime(r, n, s)).ToString("hh\\:mm\\:ss\\.fffffff", CultureInfo.InvariantCulture)); }
            case 0x2A:
                {
                    byte s = r.Byte(); int n = r.Byte(); var ty = new SqlType(SqlKind.DateTime2, 0, 0, s);
                    if (n == 0) return (ty, null);
                    long tk = ReadTime(r, n - 3, s); var d = ReadDays(r).AddTicks(tk);
                    return (ty, FormatDate(d));
                }
            case 0x2B:
                {
                    byte s = r.Byte(); int n = r.Byte(); var ty = new SqlType(SqlKind.DateTimeOffset, 0, 0, s);
                    if (n == 0) return (ty, null);
                    long tk = ReadTime(r, n - 5, s); var d = ReadDays(r).AddTicks(tk); short off = r.Short();
                    var o = new DateTimeOffset(d, TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes(off));
                    return (ty, ty.ToStorage(o));
                }
            case 0xA5: case 0xAD:
                {
                    int max = r.UShort(); var ty = new SqlType(t == 0xA5 ? SqlKind.VarBinary : SqlKind.Binary, max == 0xFFFF ? -1 : max);
                    if (max == 0xFFFF) return (ty, r.Plp());
                    int n = r.UShort(); return (ty, n == 0xFFFF ? null : r.Bytes(n));
                }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                {
                    int max = r.UShort(); var coll = r.Bytes(5);
                    bool uni = t is 0xE7 or 0xEF;
                    // Non-Unicode parameters are decoded as Latin-1 whatever collation bytes came
                    // with them, whereas SQL Server uses the collation's code page, which for the
                    // default collation is Windows-1252 and differs in bytes 0x80 to 0x9F.
                    var enc = uni ? Encoding.Unicode : Encoding.Latin1;
                    var kind = t switch { 0xA7 => SqlKind.VarChar, 0xAF => SqlKind.Char, 0xE7 => SqlKind.NVarChar, _ => SqlKind.NChar };
                    var ty = new SqlType(kind, max == 0xFFFF ? -1 : uni ? max / 2 : max);
                    byte[] b;
                    if (max == 0xFFFF) b = r.Plp(); else { int n = r.UShort(); b = n == 0xFFFF ? null : r.Bytes(n); }
                    return (ty, b == null ? null : enc.GetString(b));
                }
            case 0x23: case 0x63: case 0x22:
                {
                    r.Int(); if (t != 0x22) r.Bytes(5);
                    int n = r.Int();
                    var b = n == -1 ? null : r.Bytes(n);
                    if (t == 0x22) return (new SqlType(SqlKind.Image), b);
                    return (new SqlType(t == 0x63 ? SqlKind.NText : SqlKind.Text), b == null ? null : (t == 0x63 ? Encoding.Unicode : Encoding.Latin1).GetString(b));
                }
            case 0xF1:
                {
                    if (r.Byte() != 0) { r.BVarChar(); r.BVarChar(); r.UsVarChar(); }
                    var b = r.Plp(); return (new SqlType(SqlKind.Xml), b == null ? null : Encoding.Unicode.GetString(b));
                }
            default: throw new SqlError(8016, $"The incoming TDS remote procedure call stream has an unsupported data type 0x{t:X2}.");
        }
    }

    static object ReadMoney(TdsReader r, int n)
    {
        long v = n == 4 ? r.Int() : ((long)r.Int() << 32) | (uint)r.Int();
        return new SqlType(SqlKind.Money).ToStorage(v / 10000.0);
    }
    static string ReadDateTime(TdsReader r, int n)
    {
        var basis = new DateTime(1900, 1, 1);
        if (n == 4) { int days4 = r.UShort(); int mins = r.UShort(); return FormatDate(basis.AddDays(days4).AddMinutes(mins)); }
        int days = r.Int(); uint ticks = (uint)r.Int();
        return FormatDate(basis.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)));
    }
    static DateTime ReadDays(TdsReader r) { int d = r.Byte() | (r.Byte() << 8) | (r.Byte() << 16); return System.DateTime.MinValue.AddDays(d); }
    static long ReadTime(TdsReader r, int n, int scale)
    {
        long v = 0; for (int i = 0; i < n; i++) v |= (long)r.Byte() << (8 * i);
        return v * (long)Math.Pow(10, 7 - scale);
    }
}

/// <summary>An error to report to the client as an ERROR token (number, class 16).</summary>
sealed class SqlError : Exception
{
    public int Number; public byte Class;
    public SqlError(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
}

sealed class TdsWriter
{
    readonly MemoryStream ms = new();
    public int Position => (int)ms.Position;
    public byte[] ToArray() => ms.ToArray();
    public void Byte(byte b) => ms.WriteByte(b);
    public void UShort(ushort v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, v); ms.Write(b); }
    public void Int(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); ms.Write(b); }
    public void Long(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); ms.Write(b); }
    public void Bytes(byte[] b) => ms.Write(b, 0, b.Length);
    public void BVarChar(string s) { s ??= ""; Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { s ??= ""; UShort((ushort)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void Plp(byte[] b)
    {
        if (b == null) { Long(-1); return; }
        Long(b.Length);
        if (b.Length > 0) { Int(b.Length); Bytes(b); }
        Int(0);
    }
    public void PatchUShort(int pos, ushort v) { var p = ms.Position; ms.Position = pos; UShort(v); ms.Position = p; }
    public byte[] Buffer => ms.GetBuffer();
}

sealed class TdsReader
{
    readonly byte[] d; public int Pos;
    public TdsReader(byte[] data, int pos = 0) { d = data; Pos = pos; }
    public bool More => Pos < d.Length;
    public int Length => d.Length;
    public byte Byte() => d[Pos++];
    public ushort UShort() { var v = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(Pos)); Pos += 2; return v; }
    public short Short() => (short)UShort();
    public int Int() { var v = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(Pos)); Pos += 4; return v; }
    public long Long() { var v = BinaryPrimitives.ReadInt64LittleEndian(d.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var b = d.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string BVarChar() { int n = Byte(); return Encoding.Unicode.GetString(Bytes(n * 2)); }
    public string UsVarChar() { int n = UShort(); return Encoding.Unicode.GetString(Bytes(n * 2)); }
    public byte[] Plp()
    {
        long total = Long();
        if (total == -1) return null;
        var ms = new MemoryStream();
        while (true) { int n = Int(); if (n == 0) break; ms.Write(d, Pos, n); Pos += n; }
        return ms.ToArray();
    }
    /// <summary>Skips ALL_HEADERS (TDS 7.2+) at the start of a batch, RPC or transaction request.</summary>
    public void SkipAllHeaders()
    {
        if (d.Length - Pos < 4) return;
        int total = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(Pos));
        if (total >= 4 && total <= d.Length - Pos) Pos += total;
    }
}

/// <summary>Packet framing over one client socket.</summary>
sealed class TdsStream
{
    public const byte SqlBatch = 1, Rpc = 3, Reply = 4, Attention = 6, TransMgr = 14, Login7 = 16, PreLogin = 18;
    readonly NetworkStream s; byte packetId;
    public int PacketSize = 4096;
    public ushort Spid;
    public TdsStream(NetworkStream stream) { s = stream; }

    bool ReadExact(byte[] b, int n)
    {
        int got = 0;
        while (got < n) { int k = s.Read(b, got, n - got); if (k <= 0) return false; got += k; }
        return true;
    }

    /// <summary>Reads one message (all packets up to end-of-message); null when the client has gone.</summary>
    public (byte type, byte status, byte[] data)? Read()
    {
        var body = new MemoryStream(); byte type = 0, first = 0; bool start = true;
        var h = new byte[8];
        while (true)
        {
            if (!ReadExact(h, 8)) return null;
            int len = (h[2] << 8) | h[3];
            if (len < 8) return null;
            var p = new byte[len - 8];
            if (!ReadExact(p, p.Length)) return null;
            if (start) { type = h[0]; first = h[1]; start = false; }
            body.Write(p);
            if ((h[1] & 1) != 0) break;
        }
        return (type, first, body.ToArray());
    }

    public void Write(byte type, byte[] data)
    {
        int max = Math.Max(512, PacketSize) - 8, off = 0;
        var ms = new MemoryStream();
        do
        {
            int n = Math.Min(max, data.Length - off);
            bool last = off + n >= data.Length;
            int len = n + 8;
            ms.WriteByte(type); ms.WriteByte(last ? (byte)1 : (byte)0);
            ms.WriteByte((byte)(len >> 8)); ms.WriteByte((byte)len);
            ms.WriteByte((byte)(Spid >> 8)); ms.WriteByte((byte)Spid);
            ms.WriteByte(++packetId); ms.WriteByte(0);
            ms.Write(data, off, n);
            off += n;
        } while (off < data.Length);
        var buf = ms.ToArray();
        s.Write(buf, 0, buf.Length);
        s.Flush();
    }
}

/// <summary>Token writers for server replies.</summary>
static class Tok
{
    public const ushort DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttn = 0x20;
    public const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;

    public static void EnvChange(TdsWriter w, byte type, string nv, string ov)
    {
        var nb = Encoding.Unicode.GetBytes(nv ?? ""); var ob = Encoding.Unicode.GetBytes(ov ?? "");
        w.Byte(0xE3); w.UShort((ushort)(1 + 1 + nb.Length + 1 + ob.Length)); w.Byte(type);
        w.Byte((byte)(nv ?? "").Length); w.Bytes(nb); w.Byte((byte)(ov ?? "").Length); w.Bytes(ob);
    }

    public static void EnvChangeBytes(TdsWriter w, byte type, byte[] nv, byte[] ov)
    {
        nv ??= Array.Empty<byte>(); ov ??= Array.Empty<byte>();
        w.Byte(0xE3); w.UShort((ushort)(1 + 1 + nv.Length + 1 + ov.Length)); w.Byte(type);
        w.Byte((byte)nv.Length); w.Bytes(nv); w.Byte((byte)ov.Length); w.Bytes(ov);
    }

    public static void LoginAck(TdsWriter w)
    {
        const string prog = "Microsoft SQL Server";
        w.Byte(0xAD); w.UShort((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
        w.Byte(1); w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        w.BVarChar(prog); w.Bytes(new byte[] { 13, 0, 0x0F, 0xA1 });
    }

    public static int Done(TdsWriter w, byte token, ushort status, ushort curCmd, long rows)
    {
        w.Byte(token); int pos = w.Position; w.UShort(status); w.UShort(curCmd); w.Long(rows);
        return pos;
    }

    public static void Message(TdsWriter w, bool error, int number, byte state, byte cls, string msg, string proc, int line)
    {
        msg ??= ""; if (msg.Length > 4000) msg = msg.Substring(0, 4000);
        const string server = "sqlstandin"; proc ??= "";
        int len = 4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4;
        w.Byte(error ? (byte)0xAA : (byte)0xAB); w.UShort((ushort)len);
        w.Int(number); w.Byte(state); w.Byte(cls); w.UsVarChar(msg); w.BVarChar(server); w.BVarChar(proc); w.Int(line);
    }

    public static void ColMetadata(TdsWriter w, IList<(string name, SqlType type)> cols)
    {
        w.Byte(0x81); w.UShort((ushort)cols.Count);
        foreach (var (name, type) in cols)
        {
            // Every column is sent as nullable with user type 0, whatever its declaration, whereas
            // SQL Server sends each column's real nullability and identity flags.
            w.Int(0); w.UShort(0x0009); // nullable, updatable-unknown
            type.WriteTypeInfo(w); w.BVarChar(name ?? "");
        }
    }

    public static void ReturnStatus(TdsWriter w, int v) { w.Byte(0x79); w.Int(v); }

    public static void ReturnValue(TdsWriter w, int ordinal, string name, SqlType type, object value)
    {
        w.Byte(0xAC); w.UShort((ushort)ordinal); w.BVarChar(name); w.Byte(1); w.Int(0); w.UShort(0x0001);
        type.WriteTypeInfo(w); type.WriteValue(w, value);
    }
}
