// Stand-in for SQL Server used by this project's site and tests; not SQL Server.
// Translator.cs: the T-SQL this project and EF6's SQL Server provider send, split into
// statements (Parser), rewritten for SQLite (Translator), and run (Engine: variables, IF,
// BEGIN/END, RETURN, stored procedures, transactions), writing the TDS reply tokens.
using System.Collections.Concurrent;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

enum TK { Word, Name, Str, Num, Var, Bin, Op }

readonly record struct Token(TK K, string S, int Pos)
{
    public bool Is(string w) => K == TK.Word && string.Equals(S, w, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string o) => K == TK.Op && S == o;
    public bool IsIdent => K == TK.Name || (K == TK.Word && S != null && !Lexer.Keywords.Contains(S));
}

static class Lexer
{
    public static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "select", "from", "where", "and", "or", "not", "null", "is", "in", "exists", "between", "like", "escape", "as", "on",
        "join", "inner", "left", "right", "outer", "full", "cross", "group", "by", "order", "having", "asc", "desc", "distinct",
        "all", "union", "except", "intersect", "case", "when", "then", "else", "end", "insert", "into", "values", "update", "set",
        "delete", "over", "partition", "top", "percent", "ties", "offset", "fetch", "next", "only", "create", "table", "index",
        "unique", "primary", "key", "foreign", "references", "constraint", "default", "identity", "collate", "alter", "add",
        "drop", "column", "procedure", "proc", "exec", "execute", "declare", "if", "begin", "return", "commit", "rollback",
        "tran", "transaction", "clustered", "nonclustered", "cascade", "with", "truncate", "print", "while", "use", "output",
    };

    static bool IdStart(char c) => char.IsLetter(c) || c is '_' or '#';
    static bool IdChar(char c) => char.IsLetterOrDigit(c) || c is '_' or '#' or '$' or '@';

    public static List<Token> Lex(string s)
    {
        var t = new List<Token>(); int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i]; int st = i;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; continue; }
            if (c == '\'' || (c is 'N' or 'n' && i + 1 < n && s[i + 1] == '\''))
            {
                if (c != '\'') i++;
                var sb = new StringBuilder(); i++;
                while (i < n) { if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                t.Add(new(TK.Str, sb.ToString(), st)); continue;
            }
            if (c is '[' or '"')
            {
                char close = c == '[' ? ']' : '"'; var sb = new StringBuilder(); i++;
                while (i < n) { if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                t.Add(new(TK.Name, sb.ToString(), st)); continue;
            }
            if (c == '0' && i + 1 < n && s[i + 1] is 'x' or 'X')
            {
                i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++;
                t.Add(new(TK.Bin, s[(st + 2)..i], st)); continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i + 1 < n && s[i] is 'e' or 'E' && (char.IsDigit(s[i + 1]) || (s[i + 1] is '+' or '-' && i + 2 < n && char.IsDigit(s[i + 2]))))
                { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                t.Add(new(TK.Num, s[st..i], st)); continue;
            }
            if (c == '@' || IdStart(c))
            {
                i++; if (c == '@' && i < n && s[i] == '@') i++;
                while (i < n && IdChar(s[i])) i++;
                t.Add(new(c == '@' ? TK.Var : TK.Word, s[st..i], st)); continue;
            }
            var two = i + 1 < n ? s.Substring(i, 2) : "";
            if (two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "+=" or "-=") { t.Add(new(TK.Op, two, st)); i += 2; continue; }
            t.Add(new(TK.Op, c.ToString(), st)); i++;
        }
        return t;
    }
}

// ---------------------------------------------------------------- statements
abstract class Stmt { }
sealed class SqlStmt : Stmt { public List<Token> T; }
sealed class IfStmt : Stmt { public List<Token> Cond; public Stmt Then, Else; }
sealed class BlockStmt : Stmt { public List<Stmt> Body = new(); }
sealed class DeclareStmt : Stmt { public List<(string Name, SqlType Type, List<Token> Init)> Vars = new(); }
sealed class SetStmt : Stmt { public string Name, Op; public List<Token> Expr; }
sealed class SelectVarsStmt : Stmt { public List<(string Name, List<Token> Expr)> Items = new(); public List<Token> Rest; }
sealed class ReturnStmt : Stmt { public List<Token> Expr; }
sealed class ExecStmt : Stmt { public string Proc, ResultVar; public List<Token> Dynamic; public List<(string Name, List<Token> Expr)> Args = new(); }
sealed class CreateProcStmt : Stmt { public string Name, Params, Body; public bool Replace; }
sealed class TranStmt : Stmt { public string Op; }
sealed class NoopStmt : Stmt { }

sealed class Parser
{
    readonly List<Token> t; readonly string src; int p;
    Parser(string s) { src = s; t = Lexer.Lex(s); }

    public static List<Stmt> Parse(string sql)
    {
        var ps = new Parser(sql); var list = new List<Stmt>();
        while (ps.p < ps.t.Count) { var s = ps.Statement(); if (s != null) list.Add(s); }
        return list;
    }

    Token Peek(int k = 0) => p + k < t.Count ? t[p + k] : new Token(TK.Op, "", src.Length);
    bool At(string w) => Peek().Is(w);
    static readonly HashSet<string> Starts = new(StringComparer.OrdinalIgnoreCase)
    { "select", "insert", "update", "delete", "create", "alter", "drop", "declare", "if", "else", "begin", "end", "return",
      "exec", "execute", "set", "while", "print", "truncate", "commit", "rollback", "use" };

    bool StartsStatement(Token k, List<Token> r, string first, bool values, bool set)
    {
        if (k.K != TK.Word || !Starts.Contains(k.S)) return false;
        var prev = r.Count > 0 ? r[^1] : default;
        switch (k.S.ToLowerInvariant())
        {
            case "select": return !(prev.Is("union") || prev.Is("all") || prev.Is("except") || prev.Is("intersect") || (first == "insert" && !values));
            case "set": return !(first == "update" && !set);
            case "update": case "delete": return !prev.Is("on");
            case "drop": return first != "alter";
            default: return true;
        }
    }

    /// <summary>Tokens up to the end of the current statement (or a depth-0 comma / stop word).</summary>
    List<Token> Until(string first, bool comma = false, params string[] stop)
    {
        var r = new List<Token>(); int depth = 0, cas = 0; bool values = false, set = false;
        while (p < t.Count)
        {
            var k = t[p];
            if (depth == 0 && cas == 0)
            {
                if (k.IsOp(";")) { if (!comma) p++; break; }
                if ((r.Count > 0 || first == "if") && StartsStatement(k, r, first, values, set)) break;
                if (comma && (k.IsOp(",") || stop.Any(k.Is))) break;
                if (k.Is("values")) values = true;
                if (k.Is("set") && r.Count > 0) set = true;
            }
            if (k.IsOp("(")) depth++; else if (k.IsOp(")")) depth--;
            else if (k.Is("case")) cas++; else if (k.Is("end") && cas > 0) cas--;
            r.Add(k); p++;
        }
        return r;
    }

    bool AtEnd => p >= t.Count || Peek().IsOp(";") || StartsStatement(Peek(), new List<Token> { default }, "", false, false);

    string QualifiedName()
    {
        string name = t[p++].S;
        while (Peek().IsOp(".")) { p++; name = t[p++].S; }
        return name;
    }

    Stmt Statement()
    {
        var k = Peek();
        if (k.IsOp(";")) { p++; return null; }
        var w = k.K == TK.Word ? k.S.ToLowerInvariant() : "";
        switch (w)
        {
            case "if":
                {
                    p++; var s = new IfStmt { Cond = Until("if") };
                    s.Then = Statement() ?? new NoopStmt();
                    while (Peek().IsOp(";")) p++;
                    if (At("else")) { p++; s.Else = Statement(); }
                    return s;
                }
            case "begin":
                {
                    if (Peek(1).Is("tran") || Peek(1).Is("transaction")) { p += 2; if (Peek().IsIdent || Peek().K == TK.Var) p++; return new TranStmt { Op = "begin" }; }
                    p++; var b = new BlockStmt();
                    while (p < t.Count && !At("end")) { var s = Statement(); if (s != null) b.Body.Add(s); }
                    p++; return b;
                }
            case "commit": case "rollback":
                p++; if (At("tran") || At("transaction") || At("work")) p++;
                if (Peek().IsIdent || Peek().K == TK.Var) p++;
                return new TranStmt { Op = w };
            case "declare":
                {
                    p++; var d = new DeclareStmt();
                    while (true)
                    {
                        var name = t[p++].S; if (At("as")) p++;
                        // DECLARE @t TABLE is rejected with error 102, unlike SQL Server, which
                        // supports table variables.
                        if (At("table")) throw new SqlError(102, "Table variables are not supported by the SQL Server stand-in.");
                        var ty = ParseType();
                        List<Token> init = null;
                        if (Peek().IsOp("=")) { p++; init = Until("declare", true); }
                        d.Vars.Add((name, ty, init));
                        if (Peek().IsOp(",")) { p++; continue; }
                        if (Peek().IsOp(";")) p++;
                        return d;
                    }
                }
            case "set":
                if (Peek(1).K == TK.Var && Peek(2).K == TK.Op && Peek(2).S is "=" or "+=" or "-=")
                {
                    var s = new SetStmt { Name = Peek(1).S, Op = Peek(2).S }; p += 3; s.Expr = Until("set"); return s;
                }
                // With SET NOCOUNT ON, row counts are still sent in every DONE token, unlike SQL
                // Server, which then leaves the DONE count flag unset.
                Until("set"); return new NoopStmt();   // SET NOCOUNT / IDENTITY_INSERT / ANSI_NULLS / ...: no effect here
            case "select":
                if (Peek(1).K == TK.Var && Peek(2).IsOp("="))
                {
                    p++; var s = new SelectVarsStmt();
                    while (true)
                    {
                        var name = t[p].S; p += 2;
                        s.Items.Add((name, Until("select", true, "from", "where", "group", "order", "having")));
                        if (Peek().IsOp(",")) { p++; continue; }
                        break;
                    }
                    s.Rest = AtEnd ? new List<Token>() : Until("select");
                    if (Peek().IsOp(";")) p++;
                    return s;
                }
                break;
            case "return":
                p++; return new ReturnStmt { Expr = AtEnd ? null : Until("return") };
            case "exec": case "execute":
                {
                    p++; var x = new ExecStmt();
                    if (Peek().IsOp("("))
                    {
                        p++; var inner = Until("exec"); if (inner.Count > 0 && inner[^1].IsOp(")")) inner.RemoveAt(inner.Count - 1);
                        x.Dynamic = inner; return x;
                    }
                    if (Peek().K == TK.Var && Peek(1).IsOp("=")) { x.ResultVar = Peek().S; p += 2; }
                    x.Proc = QualifiedName();
                    while (!AtEnd)
                    {
                        string name = null;
                        if (Peek().K == TK.Var && Peek(1).IsOp("=")) { name = Peek().S; p += 2; }
                        var e = Until("exec", true, "output", "out");
                        while (At("output") || At("out")) p++;
                        // An argument marked OUTPUT is read only as an input value: the
                        // procedure's final value is never sent back to the caller, unlike SQL
                        // Server, which returns a value for each OUTPUT parameter.
                        x.Args.Add((name, e));
                        if (Peek().IsOp(",")) { p++; continue; }
                        break;
                    }
                    if (Peek().IsOp(";")) p++;
                    return x;
                }
            case "create": case "alter":
                {
                    int q = 1; bool replace = w == "alter";
                    if (Peek(1).Is("or") && Peek(2).Is("alter")) { q = 3; replace = true; }
                    if (Peek(q).Is("proc") || Peek(q).Is("procedure"))
                    {
                        p += q + 1; var cp = new CreateProcStmt { Name = QualifiedName(), Replace = replace };
                        int ps = p < t.Count ? t[p].Pos : src.Length, depth = 0;
                        while (p < t.Count && !(depth == 0 && At("as")))
                        { if (Peek().IsOp("(")) depth++; else if (Peek().IsOp(")")) depth--; p++; }
                        if (p >= t.Count) throw new SqlError(102, "Incorrect syntax near the end of CREATE PROCEDURE: AS expected.");
                        cp.Params = src[ps..t[p].Pos]; p++;
                        cp.Body = p < t.Count ? src[t[p].Pos..] : "";
                        p = t.Count; return cp;
                    }
                    break;
                }
        }
        if (k.K != TK.Word) throw new SqlError(102, $"Incorrect syntax near '{k.S}'.");
        return new SqlStmt { T = Until(w) };
    }

    SqlType ParseType()
    {
        var name = t[p++].S; var args = new List<string>();
        if (Peek().IsOp("("))
        {
            p++; var cur = "";
            while (p < t.Count && !Peek().IsOp(")")) { if (Peek().IsOp(",")) { args.Add(cur); cur = ""; } else cur += Peek().S; p++; }
            args.Add(cur); p++;
        }
        return SqlType.Parse(name, args) ?? throw new SqlError(2715, $"Column, parameter, or variable: Cannot find data type {name}.");
    }

    /// <summary>Parses a procedure's parameter list: @p type [= default] [OUTPUT], optionally in parentheses.</summary>
    public static List<(string Name, SqlType Type, List<Token> Default)> ProcParams(string text)
    {
        var ps = new Parser(text); var r = new List<(string, SqlType, List<Token>)>();
        if (ps.Peek().IsOp("(") && ps.t.Count > 0 && ps.t[^1].IsOp(")")) { ps.t.RemoveAt(ps.t.Count - 1); ps.p++; }
        while (ps.p < ps.t.Count)
        {
            var name = ps.t[ps.p++].S; if (ps.At("as")) ps.p++;
            var ty = ps.ParseType(); List<Token> def = null;
            // OUTPUT and READONLY on a declared parameter are skipped, so the caller gets no
            // output value back, unlike SQL Server.
            if (ps.Peek().IsOp("=")) { ps.p++; def = ps.Until("declare", true, "output", "out", "readonly"); }
            while (ps.At("output") || ps.At("out") || ps.At("readonly")) ps.p++;
            r.Add((name, ty, def));
            if (ps.Peek().IsOp(",")) ps.p++; else break;
        }
        return r;
    }
}

// ---------------------------------------------------------------- T-SQL -> SQLite
sealed class Translator
{
    readonly Engine e; readonly Scope sc; readonly List<Token> t;
    public readonly HashSet<string> Params = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, SqlType> Aliases = new(StringComparer.OrdinalIgnoreCase);
    public ushort CurCmd; public bool Ddl;

    public Translator(Engine engine, Scope scope, List<Token> tokens) { e = engine; sc = scope; t = tokens; }

    public static string Lit(string s) => "'" + s.Replace("'", "''") + "'";
    static string Q(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";
    public static string TableName(string s) => s.Split('.').Last().Trim('[', ']', '"');

    int Match(int i) { int d = 0; for (int j = i; j < t.Count; j++) { if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")") && --d == 0) return j; } throw new SqlError(102, "Incorrect syntax: missing ')'."); }
    int MatchBack(int i) { int d = 0; for (int j = i; j >= 0; j--) { if (t[j].IsOp(")")) d++; else if (t[j].IsOp("(") && --d == 0) return j; } return -1; }

    List<(int a, int b)> Args(int a, int b)
    {
        var r = new List<(int, int)>(); int d = 0, s = a;
        for (int j = a; j < b; j++) { if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")")) d--; else if (d == 0 && t[j].IsOp(",")) { r.Add((s, j)); s = j + 1; } }
        if (b > a) r.Add((s, b));
        return r;
    }

    (SqlType type, int next) TypeAt(int i)
    {
        var name = t[i].S; var args = new List<string>(); int j = i + 1;
        if (j < t.Count && t[j].IsOp("(")) { int c = Match(j); foreach (var (a, b) in Args(j + 1, c)) args.Add(string.Concat(t.Skip(a).Take(b - a).Select(x => x.S))); j = c + 1; }
        return (SqlType.Parse(name, args), j);
    }

    /// <summary>Type named by CAST(x AS T) / CONVERT(T, x) whose function word is at i.</summary>
    SqlType CastType(int i)
    {
        if (i < 0 || i + 1 >= t.Count || !t[i + 1].IsOp("(")) return null;
        var f = t[i].S.ToLowerInvariant(); int c = Match(i + 1);
        if (f is "convert" or "try_convert") return TypeAt(i + 2).type;
        if (f is "dateadd" or "getdate" or "sysdatetime" or "getutcdate") return SqlType.DateTime;
        if (f is "max" or "min" or "sum" or "avg")
        {
            // aggregate of one column: the column's type (SUM/AVG widen small ints and decimals as SQL Server does)
            int s = i + 2; if (!(c - s == 1 || (c - s == 3 && t[s + 1].IsOp("."))) || !(t[c - 1].K == TK.Name || t[c - 1].IsIdent)) return null;
            var ct = e.ColumnTypeByName(t[c - 1].S);
            if (ct == null || f is "max" or "min") return ct;
            return ct.Kind switch { SqlKind.Decimal => new SqlType(SqlKind.Decimal, 0, 38, ct.Scale), SqlKind.TinyInt or SqlKind.SmallInt => SqlType.Int,
                SqlKind.Real => SqlType.Float, SqlKind.Bit or SqlKind.Guid => null, _ => ct.IsString || ct.IsDate ? null : ct };
        }
        if (f is not ("cast" or "try_cast")) return f == "count_big" ? SqlType.BigInt : null;
        int d = 0;
        for (int j = c - 1; j > i + 1; j--) { if (t[j].IsOp(")")) d++; else if (t[j].IsOp("(")) d--; else if (d == 0 && t[j].Is("as")) return TypeAt(j + 1).type; }
        return null;
    }

    /// <summary>Type of the typed expression ending at i: CAST(...)/CONVERT(...), or CASE ... THEN CAST(...) ... END.</summary>
    SqlType ExprType(int i)
    {
        if (t[i].IsOp(")")) { int o = MatchBack(i); return o > 0 ? CastType(o - 1) : null; }
        if (!t[i].Is("end")) return null;
        int d = 0, c = i;
        for (; c >= 0; c--) { if (t[c].Is("end")) d++; else if (t[c].Is("case") && --d == 0) break; }
        for (int j = c + 1, pd = 0, cd = 0; j < i; j++)
        {
            if (t[j].IsOp("(")) pd++; else if (t[j].IsOp(")")) pd--; else if (t[j].Is("case")) cd++; else if (t[j].Is("end")) cd--;
            else if (pd == 0 && cd == 0 && (t[j].Is("then") || t[j].Is("else")) && CastType(j + 1) is SqlType ty) return ty;
        }
        return null;
    }

    /// <summary>Types of result aliases ("CAST(...) AS [C1]", "[Project1].[C1] AS [C2]"), resolved from the innermost
    /// query outwards, so computed result columns keep the type SQL Server would give them.</summary>
    void CollectAliases()
    {
        int n = t.Count; var depth = new int[n]; var open = new int[n]; var stack = new Stack<int>();
        for (int i = 0; i < n; i++)
        {
            if (t[i].IsOp(")") && stack.Count > 0) stack.Pop();
            depth[i] = stack.Count; open[i] = stack.Count > 0 ? stack.Peek() : -1;
            if (t[i].IsOp("(")) stack.Push(i);
        }
        bool AliasTok(int k) => k < n && (t[k].K == TK.Name || t[k].IsIdent) && !(k + 1 < n && (t[k + 1].IsOp("(") || t[k + 1].IsOp(".")));
        var defs = new List<(int d, string alias, SqlType ty, string src)>();
        for (int i = 1; i < n - 1; i++)
        {
            int k, e;
            if (t[i].Is("as") && AliasTok(i + 1) && !(open[i] > 0 && (t[open[i] - 1].Is("cast") || t[open[i] - 1].Is("try_cast")))) { k = i + 1; e = i - 1; }
            else if ((t[i].IsOp(")") || t[i].Is("end")) && AliasTok(i + 1) && ExprType(i) != null) { k = i + 1; e = i; }
            else continue;
            var ty = ExprType(e); string src = null;
            if (ty == null && (t[e].K == TK.Name || t[e].IsIdent) && (t[e - 1].IsOp(".") || t[e - 1].IsOp(",") || t[e - 1].Is("select") || t[e - 1].Is("distinct")))
                src = t[e].S;
            defs.Add((depth[k], t[k].S, ty, src));
        }
        foreach (var g in defs.GroupBy(x => x.d).OrderByDescending(x => x.Key))
        {
            var upd = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
            foreach (var (_, alias, ty, src) in g)
            {
                var v = ty ?? (src != null && Aliases.TryGetValue(src, out var st) ? st : null);
                if (!upd.TryGetValue(alias, out var cur) || cur == null) upd[alias] = v;
            }
            foreach (var (a, v) in upd) if (v == null) Aliases.Remove(a); else Aliases[a] = v;
        }
    }

    // ----- statements
    public List<string> Translate()
    {
        CollectAliases();
        var w = t[0].S.ToLowerInvariant();
        switch (w)
        {
            case "select": case "with": CurCmd = 0xC1; return new() { Tr(0, t.Count) };
            case "update": CurCmd = 0xC5; return new() { Tr(0, t.Count) };
            case "insert":
                {
                    CurCmd = 0xC3; int i = 1; if (t[i].Is("into")) i++;
                    var name = Name(ref i);
                    return new() { "INSERT INTO " + Q(name) + Tr(i, t.Count) };
                }
            case "delete":
                {
                    CurCmd = 0xC4; int i = 1; if (t[i].Is("from")) i++;
                    var name = Name(ref i);
                    return new() { "DELETE FROM " + Q(name) + Tr(i, t.Count) };
                }
            // TRUNCATE TABLE becomes a plain DELETE, so an AUTOINCREMENT identity carries on from
            // its last value. In SQL Server, TRUNCATE TABLE resets the identity to its seed.
            case "truncate": { CurCmd = 0xC4; int i = 2; return new() { "DELETE FROM " + Q(Name(ref i)) }; }
            case "create": return Create();
            case "alter": return Alter();
            case "drop": return Drop();
            case "use": case "print": return new();
        }
        throw new SqlError(102, $"Incorrect syntax near '{t[0].S}' (not supported by the SQL Server stand-in).");
    }

    string Name(ref int i)
    {
        string n = t[i++].S;
        while (i + 1 < t.Count && t[i].IsOp(".")) { n = t[i + 1].S; i += 2; }
        return n;
    }

    List<string> ColList(int i, out int end)
    {
        while (!t[i].IsOp("(")) i++;
        end = Match(i); var cols = new List<string>();
        foreach (var (a, b) in Args(i + 1, end)) cols.Add(Q(t[a].S) + (b - a > 1 && t[a + 1].Is("desc") ? " DESC" : ""));
        return cols;
    }

    /// <summary>One column definition [a,b): SQLite text, SQL Server type, identity flag, inline PK flag.</summary>
    (string name, string def, SqlType ty, bool ident, bool pk) Column(int a, int b, bool alter)
    {
        var name = t[a].S; var (ty, j) = TypeAt(a + 1); ty ??= SqlType.NVarCharMax;
        bool notNull = false, ident = false, pk = false; string def = null;
        while (j < b)
        {
            var x = t[j];
            // The seed and increment in IDENTITY(seed, increment) are skipped, so the SQLite
            // AUTOINCREMENT key always starts at 1 and steps by 1. SQL Server uses the declared
            // values. An inline CHECK is dropped, and REFERENCES ends the column with nothing
            // kept.
            if (x.Is("identity")) { ident = true; j++; if (j < b && t[j].IsOp("(")) j = Match(j) + 1; }
            else if (x.Is("not") && j + 1 < b && t[j + 1].Is("null")) { notNull = true; j += 2; }
            else if (x.Is("constraint") || x.Is("collate")) j += 2;
            else if (x.Is("default"))
            {
                j++; int end = t[j].IsOp("(") ? Match(j) + 1 : t[j].K == TK.Op ? j + 2 : j + 1;
                if (!t[j].IsOp("(") && end < b && t[end].IsOp("(")) end = Match(end) + 1;
                def = Tr(j, end); j = end;
            }
            else if (x.Is("primary")) { pk = true; j += 2; }
            else if (x.Is("references")) break;
            else if (x.Is("check")) j = Match(j + 1) + 1;
            else j++;
        }
        if (alter && notNull && def == null) notNull = false;   // SQLite cannot add a NOT NULL column without a default
        var sb = new StringBuilder(Q(name)).Append(' ').Append(ty.Decl());
        if (notNull) sb.Append(" NOT NULL");
        if (def != null) sb.Append(" DEFAULT (").Append(def).Append(')');
        // SQLite's NOCASE folds only ASCII letters, so 'É' and 'é' still compare as different,
        // unlike a case-insensitive SQL Server collation, which folds all letters.
        if (ty.NoCase) sb.Append(" COLLATE NOCASE");
        return (name, sb.ToString(), ty, ident, pk);
    }

    string TypeRow(string table, string col, SqlType ty) =>
        $"INSERT OR REPLACE INTO {Engine.ColsTable} (tbl, col, type) VALUES ({Lit(table.ToLowerInvariant())}, {Lit(col.ToLowerInvariant())}, {Lit(ty.ToString())})";

    List<string> Create()
    {
        int i = 1; Ddl = true;
        bool unique = false;
        while (t[i].Is("unique") || t[i].Is("clustered") || t[i].Is("nonclustered")) { if (t[i].Is("unique")) unique = true; i++; }
        var what = t[i++].S.ToLowerInvariant();
        if (what == "table")
        {
            var table = Name(ref i); int close = Match(i);
            var cols = new List<(string name, string def, SqlType ty, bool ident, bool pk)>(); var pk = new List<string>(); var extra = new List<string>();
            foreach (var (a, b) in Args(i + 1, close))
            {
                int j = a; if (t[j].Is("constraint")) j += 2;
                if (t[j].Is("primary")) { pk = ColList(j, out _); continue; }
                if (t[j].Is("unique")) { extra.Add("UNIQUE (" + string.Join(", ", ColList(j, out _)) + ")"); continue; }
                // FOREIGN KEY, CHECK and INDEX table constraints are dropped and never enforced,
                // unlike SQL Server, which rejects rows that break them.
                if (t[j].Is("foreign") || t[j].Is("check") || t[j].Is("index")) continue;
                var c = Column(j, b, false); cols.Add(c);
                if (c.pk) pk = new() { Q(c.name) };
            }
            var id = cols.FirstOrDefault(c => c.ident);
            var defs = new List<string>();
            foreach (var c in cols)
            {
                if (c.ident && (pk.Count == 0 || (pk.Count == 1 && pk[0].Equals(Q(c.name), StringComparison.OrdinalIgnoreCase))))
                { defs.Add(Q(c.name) + " INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"); pk.Clear(); }
                else defs.Add(c.def);
            }
            if (pk.Count > 0) defs.Add("PRIMARY KEY (" + string.Join(", ", pk) + ")");
            defs.AddRange(extra);
            var r = new List<string> { $"CREATE TABLE {Q(table)} ({string.Join(", ", defs)})", $"DELETE FROM {Engine.ColsTable} WHERE tbl = {Lit(table.ToLowerInvariant())}" };
            r.AddRange(cols.Select(c => TypeRow(table, c.name, c.ty)));
            return r;
        }
        if (what == "index")
        {
            var ix = t[i++].S; i++; var table = Name(ref i);
            var cols = ColList(i, out _);
            return new() { $"CREATE {(unique ? "UNIQUE " : "")}INDEX {Q(table + "_" + ix)} ON {Q(table)} ({string.Join(", ", cols)})" };
        }
        // A created database is only a name in the databases side table. All databases share the
        // one SQLite file and the same tables, unlike SQL Server, where each database has its own
        // objects.
        if (what == "database") return new() { $"INSERT OR IGNORE INTO {Engine.DbsTable} (name) VALUES ({Lit(t[i].S)})" };
        // CREATE SCHEMA does nothing, and schema prefixes other than dbo are not stripped as dbo
        // is.
        if (what == "schema") return new();
        if (what == "view") { var v = Name(ref i); i++; return new() { $"CREATE VIEW {Q(v)} AS " + Tr(i, t.Count) }; }
        throw new SqlError(102, $"CREATE {what} is not supported by the SQL Server stand-in.");
    }

    List<string> Alter()
    {
        if (t[1].Is("database")) return new();   // database options do not apply to SQLite
        int i = 2; Ddl = true; var table = Name(ref i); var r = new List<string>();
        if (t[i].Is("add"))
        {
            i++;
            // ALTER TABLE ... ADD CONSTRAINT (primary key, foreign key, unique, check) is accepted
            // but has no effect, unlike SQL Server, which builds and enforces the constraint.
            if (t[i].Is("constraint") || t[i].Is("primary") || t[i].Is("foreign") || t[i].Is("unique") || t[i].Is("check")) return r;
            if (t[i].Is("column")) i++;
            foreach (var (a, b) in Args(i, t.Count))
            {
                var c = Column(a, b, true);
                r.Add($"ALTER TABLE {Q(table)} ADD COLUMN {c.def}"); r.Add(TypeRow(table, c.name, c.ty));
            }
            return r;
        }
        // ALTER COLUMN only rewrites the recorded type: the SQLite column, its data and its
        // nullability stay as they were, unlike SQL Server, which converts the stored values and
        // applies NOT NULL.
        if (t[i].Is("alter") && t[i + 1].Is("column")) { var c = Column(i + 2, t.Count, true); return new() { TypeRow(table, c.name, c.ty) }; }
        if (t[i].Is("drop") && t[i + 1].Is("column"))
        {
            var col = t[i + 2].S;
            return new() { $"ALTER TABLE {Q(table)} DROP COLUMN {Q(col)}", $"DELETE FROM {Engine.ColsTable} WHERE tbl = {Lit(table.ToLowerInvariant())} AND col = {Lit(col.ToLowerInvariant())}" };
        }
        // DROP CONSTRAINT, NOCHECK and CHECK succeed without doing anything, since constraints
        // were never created.
        if (t[i].Is("drop") || t[i].Is("nocheck") || t[i].Is("check")) return r;   // constraints are not kept
        throw new SqlError(102, "This ALTER TABLE form is not supported by the SQL Server stand-in.");
    }

    List<string> Drop()
    {
        int i = 1; Ddl = true; var what = t[i++].S.ToLowerInvariant();
        bool ifExists = t[i].Is("if") && t[i + 1].Is("exists"); if (ifExists) i += 2;
        var name = Name(ref i); var ie = ifExists ? "IF EXISTS " : "";
        switch (what)
        {
            case "table": return new() { $"DROP TABLE {ie}{Q(name)}", $"DELETE FROM {Engine.ColsTable} WHERE tbl = {Lit(name.ToLowerInvariant())}" };
            case "view": return new() { $"DROP VIEW {ie}{Q(name)}" };
            case "index":
                {
                    string ix = name, table = null;
                    if (i < t.Count && t[i].Is("on")) { i++; table = Name(ref i); }
                    else { var parts = string.Concat(t.Skip(2).Take(i - 2).Select(x => x.S)).Split('.'); if (parts.Length >= 2) { table = parts[^2]; ix = parts[^1]; } }
                    // IF EXISTS is always used, so dropping an index that does not exist succeeds
                    // silently, unlike SQL Server, which raises an error when IF EXISTS is not
                    // given.
                    return new() { $"DROP INDEX IF EXISTS {Q(table + "_" + ix)}" };
                }
            case "procedure": case "proc":
                if (!ifExists && e.ProcText(name) == null) throw new SqlError(3701, $"Cannot drop the procedure '{name}', because it does not exist or you do not have permission.");
                return new() { $"DELETE FROM {Engine.ProcsTable} WHERE name = {Lit(name)}" };
            // Dropping a database removes only its name. Its tables stay in the shared file, and
            // no error is raised when the name is unknown, unlike SQL Server.
            case "database": return new() { $"DELETE FROM {Engine.DbsTable} WHERE name = {Lit(name)}" };
        }
        throw new SqlError(102, $"DROP {what} is not supported by the SQL Server stand-in.");
    }

    // ----- expressions
    public string Expr() { CollectAliases(); return Tr(0, t.Count); }

    bool StrOperand(int j, bool left)
    {
        if (j < 0 || j >= t.Count) return false;
        var k = t[j];
        if (k.K == TK.Str) return true;
        if (k.K == TK.Var) return sc.Vars.TryGetValue(k.S, out var v) && v.Type.IsString;
        if (left && k.IsOp(")")) { int o = MatchBack(j); return o > 0 && CastType(o - 1)?.IsString == true; }
        if (!left && (k.Is("cast") || k.Is("convert"))) return CastType(j)?.IsString == true;
        if (k.IsIdent && !(j + 1 < t.Count && (t[j + 1].IsOp("(") || (!left && t[j + 1].IsOp(".")))))
            return e.IsStringColumn(k.S);
        return false;
    }

    static readonly HashSet<string> Comparisons = new() { "=", "<>", "!=", "<", ">", "<=", ">=", "!<", "!>" };

    /// <summary>A string variable compared with a column or alias that is not a string: SQL Server converts the string
    /// to the number (int outranks nvarchar), so "OnlineState = @s" with @s = N'1' matches; SQLite would compare text.</summary>
    bool NumCompared(int i)
    {
        if (!StrOperand(i, true)) return false;
        bool Other(int op, int o) => op >= 0 && op < t.Count && t[op].K == TK.Op && Comparisons.Contains(t[op].S) && o >= 0 && o < t.Count
            && (t[o].K == TK.Name || t[o].IsIdent) && !(o + 1 < t.Count && t[o + 1].IsOp("(")) && !StrOperand(o, o < i);
        return Other(i - 1, i - 2) || Other(i + 1, i + 2);
    }

    static readonly HashSet<string> TableIntro = new(StringComparer.OrdinalIgnoreCase) { "into", "table", "join", "from", "update", "references", "insert" };

    string Tr(int a, int b)
    {
        var sb = new StringBuilder(); var lim = new Stack<string>(); lim.Push(null);
        void Sp() { if (sb.Length > 0 && sb[^1] != '.' && sb[^1] != ' ') sb.Append(' '); }
        for (int i = a; i < b; i++)
        {
            var k = t[i];
            switch (k.K)
            {
                case TK.Op:
                    if (k.S == "(") { Sp(); sb.Append('('); lim.Push(null); }
                    else if (k.S == ")") { var l = lim.Count > 1 ? lim.Pop() : null; if (l != null) sb.Append(" LIMIT ").Append(l); sb.Append(')'); }
                    else if (k.S == ".") { if (sb.Length > 0 && sb[^1] == ' ') sb.Length--; sb.Append('.'); }
                    else if (k.S == "+" && (StrOperand(i - 1, true) || StrOperand(i + 1, false))) sb.Append(" ||");
                    else { Sp(); sb.Append(k.S switch { "!<" => ">=", "!>" => "<=", _ => k.S }); }
                    continue;
                case TK.Str: Sp(); sb.Append(Lit(k.S)); continue;
                case TK.Num: Sp(); sb.Append(k.S); continue;
                case TK.Bin: Sp(); sb.Append("X'").Append(k.S.Length % 2 == 1 ? "0" + k.S : k.S).Append('\''); continue;
                case TK.Var: Sp(); sb.Append(NumCompared(i) ? $"standin_num({Var(k.S)})" : Var(k.S)); continue;
            }
            // identifiers and keywords; drop [db.]dbo. prefixes
            if (i + 2 < b && t[i + 1].IsOp(".") && (t[i].S.Equals("dbo", StringComparison.OrdinalIgnoreCase) || (i + 4 < b && t[i + 2].S.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[i + 3].IsOp("."))))
            { i += t[i].S.Equals("dbo", StringComparison.OrdinalIgnoreCase) ? 1 : 3; continue; }
            var lw = k.S.ToLowerInvariant();
            if (k.K == TK.Word)
            {
                if ((lw is "sys" or "information_schema") && i + 2 < b && t[i + 1].IsOp("."))
                { Sp(); sb.Append(CatalogView(lw + "." + t[i + 2].S.ToLowerInvariant())); i += 2; continue; }
                if (lw is "syscolumns" or "sysobjects") { Sp(); sb.Append(CatalogView(lw)); continue; }
                if (lw == "top")
                {
                    string l;
                    if (t[i + 1].IsOp("(")) { int c = Match(i + 1); l = Tr(i + 2, c); i = c; } else l = t[++i].S;
                    // PERCENT is skipped, so TOP (10) PERCENT gives 10 rows, unlike SQL Server,
                    // which gives ten percent of the rows.
                    if (i + 1 < b && t[i + 1].Is("percent")) i++;
                    // WITH TIES is dropped, so rows that tie with the last one are cut off, unlike
                    // SQL Server, which returns them too.
                    if (i + 2 < b && t[i + 1].Is("with") && t[i + 2].Is("ties")) i += 2;
                    lim.Pop(); lim.Push(l); continue;
                }
                if (lw == "offset")
                {
                    int j = i + 1; while (j < b && !(t[j].Is("rows") || t[j].Is("row"))) j++;
                    var off = Tr(i + 1, j); string cnt = "-1"; i = j;
                    if (i + 1 < b && t[i + 1].Is("fetch"))
                    {
                        int s = i + 3; j = s; while (j < b && !(t[j].Is("rows") || t[j].Is("row"))) j++;
                        cnt = Tr(s, j); i = j + 1;
                    }
                    sb.Append(" LIMIT ").Append(cnt).Append(" OFFSET ").Append(off); continue;
                }
                // The COLLATE clause and its collation name are skipped, so an expression keeps
                // its column's comparison rules, unlike SQL Server, which applies the named
                // collation.
                if (lw == "collate") { i++; continue; }
                if (lw is "current_timestamp") { Sp(); sb.Append("getdate()"); continue; }
                if (i + 1 < b && t[i + 1].IsOp("(") && (lw is "left" or "right" or "replace" || (!Lexer.Keywords.Contains(lw) && !(i > 0 && TableIntro.Contains(t[i - 1].S) && t[i - 1].K == TK.Word))))
                { int c = Match(i + 1); Sp(); sb.Append(Func(lw, i + 2, c)); i = c; continue; }
                if (Lexer.Keywords.Contains(lw)) { Sp(); sb.Append(k.S.ToUpperInvariant()); continue; }
            }
            Sp(); sb.Append(Q(k.S));
        }
        var last = lim.Pop(); if (last != null) sb.Append(" LIMIT ").Append(last);
        return sb.ToString();
    }

    string Var(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "@@rowcount": return e.RowCount.ToString(CultureInfo.InvariantCulture);
            // @@IDENTITY gives SQLite's last inserted rowid on this connection, which comes from
            // any table, including tables without an identity column.
            case "@@identity": return "last_insert_rowid()";
            // @@TRANCOUNT is only ever 0 or 1, since nested BEGIN TRAN is not counted, unlike SQL
            // Server, which raises the count at each nested BEGIN.
            case "@@trancount": return e.InTran ? "1" : "0";
            // @@ERROR is always 0, even right after a failed statement, unlike SQL Server, which
            // gives the number of the last error.
            case "@@error": return "0";
            case "@@spid": return e.Spid.ToString(CultureInfo.InvariantCulture);
            case "@@version": return Lit("Microsoft SQL Server 2016 - 13.0.4001.0 (stand-in on SQLite, not SQL Server)");
            case "@@servername": return "'sqlstandin'";
        }
        if (name.StartsWith("@@")) throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");
        var n = name.ToLowerInvariant(); Params.Add(n); return n;
    }

    string Func(string f, int a, int b)
    {
        var args = Args(a, b); string A(int n) => n < args.Count ? Tr(args[n].a, args[n].b) : "NULL";
        string Rest(int from) => string.Concat(Enumerable.Range(from, Math.Max(0, args.Count - from)).Select(n => ", " + A(n)));
        switch (f)
        {
            case "cast": case "try_cast":
                {
                    int d = 0, asAt = -1;
                    for (int j = b - 1; j >= a && asAt < 0; j--) { if (t[j].IsOp(")")) d++; else if (t[j].IsOp("(")) d--; else if (d == 0 && t[j].Is("as")) asAt = j; }
                    var ty = TypeAt(asAt + 1).type ?? throw new SqlError(243, $"Type {t[asAt + 1].S} is not a defined system type.");
                    return $"standin_cast({Tr(a, asAt)}, {Lit(ty.ToString())})";
                }
            case "convert": case "try_convert":
                {
                    var ty = TypeAt(args[0].a).type ?? throw new SqlError(243, $"Type {t[args[0].a].S} is not a defined system type.");
                    return $"standin_cast({A(1)}, {Lit(ty.ToString())}{Rest(2)})";
                }
            case "isnull": return $"ifnull({A(0)}, {A(1)})";
            case "substring": return $"substr({A(0)}, {A(1)}, {A(2)})";
            case "count_big": return $"count({Tr(a, b)})";
            case "dateadd": case "datediff": case "datepart": case "datename":
                return $"{f}({Lit(t[args[0].a].S.ToLowerInvariant())}{Rest(1)})";
            case "object_id":
                // OBJECT_ID gives the object's name as text, or NULL, rather than an integer id,
                // and any second type argument is ignored, unlike SQL Server.
                return $"(SELECT name FROM sqlite_master WHERE type IN ('table','view') AND name = standin_name({A(0)}) COLLATE NOCASE"
                     + $" UNION ALL SELECT name FROM {Engine.ProcsTable} WHERE name = standin_name({A(0)}) COLLATE NOCASE LIMIT 1)";
            // IDENT_CURRENT ignores its table argument and gives this connection's last rowid. SQL
            // Server gives that table's last identity value from any session.
            case "scope_identity": case "ident_current": return "last_insert_rowid()";
            // NEWSEQUENTIALID gives a random GUID, so the values are not increasing as they are in
            // SQL Server.
            case "newsequentialid": return "newid()";
            case "db_name": return Lit(e.Database);
            case "db_id": return $"(SELECT database_id FROM {CatalogView("sys.databases")} WHERE name = {A(0)})";
            // SCHEMA_NAME and the user-name functions ignore their arguments and always give
            // 'dbo'.
            case "schema_name": return "'dbo'";
            case "suser_sname": case "user_name": case "suser_name": return "'dbo'";
        }
        return $"{f}({Tr(a, b)})";
    }

    string CatalogView(string v)
    {
        const string tables = "FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name NOT LIKE 'sqlserver_standin%'";
        const string cols = "FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%' AND m.name NOT LIKE 'sqlserver_standin%'";
        // object_id and id columns here hold table names as text rather than integers.
        // sys.extended_properties is always empty, and sys.objects lists only tables and
        // procedures.
        return v switch
        {
            "sys.databases" => $"(SELECT 'master' COLLATE NOCASE AS name, 1 AS database_id UNION ALL SELECT name, 4 + rowid FROM {Engine.DbsTable})",
            "sys.tables" => $"(SELECT name COLLATE NOCASE AS name, name COLLATE NOCASE AS object_id, 1 AS schema_id, 'U' AS type {tables})",
            "sys.objects" => $"(SELECT name COLLATE NOCASE AS name, name COLLATE NOCASE AS object_id, 1 AS schema_id, 'U' AS type {tables}"
                           + $" UNION ALL SELECT name, name, 1, 'P' FROM {Engine.ProcsTable})",
            "sys.columns" => $"(SELECT p.name COLLATE NOCASE AS name, m.name COLLATE NOCASE AS object_id, p.cid + 1 AS column_id {cols})",
            "sys.schemas" => "(SELECT 'dbo' AS name, 1 AS schema_id)",
            "sys.extended_properties" => "(SELECT NULL AS major_id, NULL AS minor_id, NULL AS name, NULL AS value, 0 AS class LIMIT 0)",
            "syscolumns" => $"(SELECT p.name COLLATE NOCASE AS name, m.name COLLATE NOCASE AS id, p.cid + 1 AS colid {cols})",
            "sysobjects" => $"(SELECT name COLLATE NOCASE AS name, name COLLATE NOCASE AS id, 'U' AS xtype, 'U' AS type {tables})",
            "information_schema.tables" => $"(SELECT {Lit(e.Database)} AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name COLLATE NOCASE AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE {tables})",
            "information_schema.columns" => $"(SELECT {Lit(e.Database)} AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME,"
                + $" p.cid + 1 AS ORDINAL_POSITION, CASE WHEN p.\"notnull\" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, p.type AS DATA_TYPE {cols})",
            _ => throw new SqlError(208, $"Invalid object name '{v}' (not emulated by the SQL Server stand-in)."),
        };
    }
}

// ---------------------------------------------------------------- execution
sealed class Var { public SqlType Type; public object Value; public Var(SqlType t, object v) { Type = t; Value = v; } }
sealed class Scope { public readonly Dictionary<string, Var> Vars = new(StringComparer.OrdinalIgnoreCase); public int? Return; }

/// <summary>Reply tokens of one request.</summary>
sealed class Output
{
    public readonly TdsWriter W = new(); public int ProcDepth; public bool Failed;
    public void Done(ushort cmd, long rows, bool count) =>
        Tok.Done(W, ProcDepth > 0 ? Tok.DONEINPROC : Tok.DONE, (ushort)(Tok.DoneMore | (count ? Tok.DoneCount : 0)), cmd, rows);
    public void Error(Exception ex)
    {
        Failed = true;
        if (Engine.Log) Console.Error.WriteLine("  error: " + ex.Message);
        switch (ex)
        {
            case SqlError se: Tok.Message(W, true, se.Number, 1, se.Class, se.Message, "", 1); break;
            case SqliteException sq:
                var m = sq.Message;
                // Only UNIQUE violations and missing tables or columns are mapped to SQL Server
                // error numbers. Every other SQLite failure is reported as 50000 with SQLite's
                // message.
                int n = sq.SqliteErrorCode == 19 && m.Contains("UNIQUE") ? 2627 : m.Contains("no such table") ? 208 : m.Contains("no such column") ? 207 : 50000;
                Tok.Message(W, true, n, 1, 16, m, "", 1); break;
            default: Tok.Message(W, true, 50000, 1, 16, "SQL Server stand-in: " + ex.Message, "", 1); break;
        }
    }
}

sealed class Engine : IDisposable
{
    public const string ColsTable = "sqlserver_standin_columns", ProcsTable = "sqlserver_standin_procs", DbsTable = "sqlserver_standin_databases";
    static int version;   // bumped on DDL and transaction end: column-type caches reload
    public static bool Log = Environment.GetEnvironmentVariable("SQLSTANDIN_LOG") == "1";

    public readonly SqliteConnection Db; public string Database = "master"; public long RowCount; public bool InTran; public int Spid;
    Dictionary<string, SqlType> types, byName; int typesVersion = -1; HashSet<string> stringCols, otherCols;

    public Engine(string path, int spid)
    {
        Spid = spid;
        Db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, DefaultTimeout = 30, Pooling = false }.ToString());
        Db.Open();
        Functions.Register(Db);
    }
    public void Dispose() => Db.Dispose();

    public static void Init(string path)
    {
        using var e = new Engine(path, 0);
        e.Exec("PRAGMA journal_mode=WAL");
        e.Exec($"CREATE TABLE IF NOT EXISTS {ColsTable} (tbl TEXT NOT NULL, col TEXT NOT NULL, type TEXT NOT NULL, PRIMARY KEY (tbl, col))");
        e.Exec($"CREATE TABLE IF NOT EXISTS {ProcsTable} (name TEXT PRIMARY KEY COLLATE NOCASE, params TEXT NOT NULL, body TEXT NOT NULL)");
        e.Exec($"CREATE TABLE IF NOT EXISTS {DbsTable} (name TEXT PRIMARY KEY COLLATE NOCASE)");
    }

    object Exec(string sql, Dictionary<string, object> ps = null)
    {
        using var c = Db.CreateCommand(); c.CommandText = sql;
        if (ps != null) foreach (var (k, v) in ps) c.Parameters.AddWithValue(k, v ?? DBNull.Value);
        var r = c.ExecuteScalar(); return r is DBNull ? null : r;
    }

    public void UseDatabase(string name)
    {
        Database = string.IsNullOrEmpty(name) ? "master" : name;
        if (!Database.Equals("master", StringComparison.OrdinalIgnoreCase)) Exec($"INSERT OR IGNORE INTO {DbsTable} (name) VALUES (@n)", new() { ["@n"] = Database });
    }

    // ----- column types (side table), refreshed when another statement changed the schema
    void LoadTypes()
    {
        if (typesVersion == Volatile.Read(ref version)) return;
        typesVersion = Volatile.Read(ref version);
        types = new(); byName = new(StringComparer.OrdinalIgnoreCase); stringCols = new(StringComparer.OrdinalIgnoreCase); otherCols = new(StringComparer.OrdinalIgnoreCase);
        using var c = Db.CreateCommand(); c.CommandText = $"SELECT tbl, col, type FROM {ColsTable}";
        using var r = c.ExecuteReader();
        while (r.Read())
        {
            var ty = ParseTypeText(r.GetString(2)); if (ty == null) continue;
            types[r.GetString(0) + "\0" + r.GetString(1)] = ty;
            (ty.IsString ? stringCols : otherCols).Add(r.GetString(1));
            byName[r.GetString(1)] = byName.TryGetValue(r.GetString(1), out var seen) && seen?.ToString() != ty.ToString() ? null : ty;
        }
    }
    static readonly ConcurrentDictionary<string, SqlType> typeTexts = new();
    public static SqlType ParseTypeText(string s) => typeTexts.GetOrAdd(s, x =>
    {
        var m = Regex.Match(x, @"^\s*(\w+)\s*(?:\((.*)\))?\s*$");
        return m.Success ? SqlType.Parse(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value.Split(',') : Array.Empty<string>()) : null;
    });
    SqlType ColumnType(string table, string col) { LoadTypes(); return types.TryGetValue(table.ToLowerInvariant() + "\0" + col.ToLowerInvariant(), out var t) ? t : null; }
    public SqlType ColumnTypeByName(string col) { LoadTypes(); return byName.TryGetValue(col, out var t) ? t : null; }
    public bool IsStringColumn(string col) { LoadTypes(); return stringCols.Contains(col) && !otherCols.Contains(col); }
    static void Bump() => Interlocked.Increment(ref version);

    // ----- transactions
    long tranId;
    public void Begin(Output o)
    {
        // A nested BEGIN TRAN does not start anything, and the first COMMIT ends the whole
        // transaction, unlike SQL Server, where an inner COMMIT only lowers @@TRANCOUNT.
        if (!InTran) { Exec("BEGIN IMMEDIATE"); InTran = true; tranId = Interlocked.Increment(ref tranCounter); }
        Tok.EnvChangeBytes(o.W, 8, BitConverter.GetBytes(tranId), null);
    }
    static long tranCounter = 0x1000;
    public void End(Output o, bool commit)
    {
        if (InTran) { InTran = false; Bump(); Exec(commit ? "COMMIT" : "ROLLBACK"); }
        Tok.EnvChangeBytes(o.W, commit ? (byte)9 : (byte)10, null, BitConverter.GetBytes(tranId));
    }
    public void Reset() { if (InTran) { InTran = false; Bump(); try { Exec("ROLLBACK"); } catch (SqliteException) { } } }

    // ----- requests
    public void RunBatch(string sql, Output o)
    {
        if (Log) Console.Error.WriteLine($"[{Spid}] batch: {sql}");
        // Any error ends the whole batch, and later statements are skipped. In SQL Server, many
        // statement-level errors, such as a duplicate key, end only that statement and the batch
        // goes on.
        try { var sc = new Scope(); foreach (var s in Parser.Parse(sql)) if (!Run(s, sc, o)) break; }
        catch (Exception ex) { o.Error(ex); }
        Tok.Done(o.W, Tok.DONE, o.Failed ? Tok.DoneError : (ushort)0, 0, 0);
    }

    public void RunRpc(string proc, List<(string Name, SqlType Type, object Value)> ps, Output o, bool more)
    {
        int ret = 0;
        if (Log) Console.Error.WriteLine($"[{Spid}] rpc {proc}: " + string.Join(", ", ps.Select(p => $"{p.Name}={p.Value}")));
        try
        {
            var name = Translator.TableName(proc);
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var sc = new Scope();
                foreach (var p in ps.Skip(2)) sc.Vars[p.Name] = new Var(p.Type, p.Value);
                o.ProcDepth++;
                try { foreach (var s in Parser.Parse(SqlType.ToText(ps[0].Value) ?? "")) if (!Run(s, sc, o)) break; }
                finally { o.ProcDepth--; }
            }
            else ret = CallProc(name, ps, o);
        }
        catch (Exception ex) { o.Error(ex); }
        if (!o.Failed) Tok.ReturnStatus(o.W, ret);
        Tok.Done(o.W, Tok.DONEPROC, (ushort)((more ? Tok.DoneMore : 0) | (o.Failed ? Tok.DoneError : 0)), 0xE0, 0);
    }

    public string[] ProcText(string name)
    {
        using var c = Db.CreateCommand(); c.CommandText = $"SELECT params, body FROM {ProcsTable} WHERE name = @n"; c.Parameters.AddWithValue("@n", name);
        using var r = c.ExecuteReader();
        return r.Read() ? new[] { r.GetString(0), r.GetString(1) } : null;
    }

    int CallProc(string name, List<(string Name, SqlType Type, object Value)> args, Output o)
    {
        var text = ProcText(name) ?? throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
        var sc = new Scope(); var decl = Parser.ProcParams(text[0]);
        for (int i = 0; i < decl.Count; i++)
        {
            var (pn, pt, def) = decl[i];
            int at = args.FindIndex(a => string.Equals(a.Name, pn, StringComparison.OrdinalIgnoreCase));
            if (at < 0 && i < args.Count && string.IsNullOrEmpty(args[i].Name)) at = i;
            object v;
            if (at >= 0) v = args[at].Value;
            else if (def != null) v = Eval(def, sc);
            else throw new SqlError(201, $"Procedure or function '{name}' expects parameter '{pn}', which was not supplied.");
            sc.Vars[pn] = new Var(pt, pt.ToStorage(v));
        }
        o.ProcDepth++;
        try { foreach (var s in Parser.Parse(text[1])) if (!Run(s, sc, o)) break; }
        finally { o.ProcDepth--; }
        return sc.Return ?? 0;
    }

    bool Run(Stmt s, Scope sc, Output o)
    {
        switch (s)
        {
            case BlockStmt b: foreach (var x in b.Body) if (!Run(x, sc, o)) return false; return true;
            case IfStmt f:
                {
                    var tr = new Translator(this, sc, f.Cond);
                    var c = SqlType.ToLong(Scalar($"SELECT CASE WHEN {tr.Expr()} THEN 1 ELSE 0 END", tr, sc) ?? 0L) != 0;
                    var br = c ? f.Then : f.Else;
                    return br == null || Run(br, sc, o);
                }
            case DeclareStmt d:
                foreach (var (n, ty, init) in d.Vars) sc.Vars[n] = new Var(ty, init == null ? null : ty.ToStorage(Eval(init, sc)));
                return true;
            case SetStmt st:
                {
                    var v = Lookup(sc, st.Name); var x = Eval(st.Expr, sc);
                    // Numeric += and -= are computed in double, so large bigint or decimal values
                    // can lose digits, unlike SQL Server's exact arithmetic.
                    if (st.Op != "=") x = x == null || v.Value == null ? null : v.Type.IsString && st.Op == "+=" ? SqlType.ToText(v.Value) + SqlType.ToText(x)
                        : (object)(SqlType.ToDouble(v.Value) + (st.Op == "+=" ? 1 : -1) * SqlType.ToDouble(x));
                    v.Value = v.Type.ToStorage(x); return true;
                }
            case SelectVarsStmt sv:
                {
                    var toks = new List<Token> { new(TK.Word, "select", 0) };
                    for (int i = 0; i < sv.Items.Count; i++) { if (i > 0) toks.Add(new(TK.Op, ",", 0)); toks.AddRange(sv.Items[i].Expr); }
                    toks.AddRange(sv.Rest);
                    var tr = new Translator(this, sc, toks);
                    using var cmd = Command(tr.Translate()[0], tr, sc); using var r = cmd.ExecuteReader();
                    long n = 0;
                    while (r.Read()) { n++; for (int i = 0; i < sv.Items.Count; i++) { var v = Lookup(sc, sv.Items[i].Name); v.Value = v.Type.ToStorage(r.IsDBNull(i) ? null : r.GetValue(i)); } }
                    RowCount = n; return true;
                }
            case ReturnStmt rs: sc.Return = rs.Expr == null ? 0 : (int)SqlType.ToLong(Eval(rs.Expr, sc) ?? 0L); return false;
            case ExecStmt x:
                {
                    if (x.Dynamic != null)
                    {
                        var sql = SqlType.ToText(Eval(x.Dynamic, sc)) ?? ""; var inner = new Scope();
                        foreach (var st in Parser.Parse(sql)) if (!Run(st, inner, o)) break;
                        return true;
                    }
                    var args = x.Args.Select(a => (a.Name, (SqlType)null, Eval(a.Expr, sc))).ToList();
                    int ret = CallProc(Translator.TableName(x.Proc), args, o);
                    if (x.ResultVar != null) Lookup(sc, x.ResultVar).Value = (long)ret;
                    Tok.ReturnStatus(o.W, ret);
                    Tok.Done(o.W, o.ProcDepth > 0 ? Tok.DONEINPROC : Tok.DONEPROC, Tok.DoneMore, 0xE0, 0);
                    return true;
                }
            case CreateProcStmt cp:
                {
                    if (!cp.Replace && ProcText(cp.Name) != null) throw new SqlError(2714, $"There is already an object named '{cp.Name}' in the database.");
                    Parser.ProcParams(cp.Params); Parser.Parse(cp.Body);   // syntax check now, as SQL Server does
                    Exec($"INSERT OR REPLACE INTO {ProcsTable} (name, params, body) VALUES (@n, @p, @b)", new() { ["@n"] = cp.Name, ["@p"] = cp.Params, ["@b"] = cp.Body });
                    o.Done(0, 0, false); return true;
                }
            case TranStmt ts: if (ts.Op == "begin") Begin(o); else End(o, ts.Op == "commit"); return true;
            case NoopStmt: return true;
            case SqlStmt q:
                {
                    var tr = new Translator(this, sc, q.T);
                    var sqls = tr.Translate();
                    foreach (var sql in sqls) Query(sql, tr, sc, o, sql == sqls[0]);
                    if (tr.Ddl) Bump();
                    return true;
                }
        }
        throw new InvalidOperationException(s.GetType().Name);
    }

    static Var Lookup(Scope sc, string name) => sc.Vars.TryGetValue(name, out var v) ? v : throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");

    SqliteCommand Command(string sql, Translator tr, Scope sc)
    {
        if (Log) Console.Error.WriteLine($"[{Spid}]   sqlite: {sql}");
        var c = Db.CreateCommand(); c.CommandText = sql;
        foreach (var p in tr.Params) c.Parameters.AddWithValue(p, Lookup(sc, p).Value ?? DBNull.Value);
        return c;
    }

    object Scalar(string sql, Translator tr, Scope sc) { using var c = Command(sql, tr, sc); var v = c.ExecuteScalar(); return v is DBNull ? null : v; }

    object Eval(List<Token> expr, Scope sc)
    {
        if (expr == null || expr.Count == 0) return null;
        var tr = new Translator(this, sc, expr);
        return Scalar("SELECT " + tr.Expr(), tr, sc);
    }

    void Query(string sql, Translator tr, Scope sc, Output o, bool reportable)
    {
        using var cmd = Command(sql, tr, sc);
        using var r = cmd.ExecuteReader();
        if (r.FieldCount == 0)
        {
            if (!reportable) return;
            RowCount = Math.Max(0, r.RecordsAffected);
            o.Done(tr.CurCmd, RowCount, r.RecordsAffected >= 0 && tr.CurCmd != 0); return;
        }
        int n = r.FieldCount; var types = new SqlType[n]; var names = new string[n];
        DataTable schema = null; try { schema = r.GetSchemaTable(); } catch (Exception) { }
        for (int i = 0; i < n; i++)
        {
            names[i] = r.GetName(i);
            // An alias that is not a plain identifier, such as [Order Date], is also reported as
            // an empty name, unlike SQL Server, which keeps the alias as written.
            if (!Regex.IsMatch(names[i], @"^[\p{L}_#][\p{L}\p{N}_#@$]*$")) names[i] = "";   // unnamed expression, as SQL Server reports it
            if (schema != null && schema.Rows[i]["BaseTableName"] is string bt && bt.Length > 0 && schema.Rows[i]["BaseColumnName"] is string bc && bc.Length > 0)
                types[i] = ColumnType(bt, bc);
            if (types[i] == null) { try { var d = r.GetDataTypeName(i); if (d is not ("INTEGER" or "REAL" or "TEXT" or "BLOB")) types[i] = SqlType.FromDecl(d); } catch (Exception) { } }
            if (types[i] == null && names[i].Length > 0) tr.Aliases.TryGetValue(names[i], out types[i]);
        }
        var rows = new List<object[]>();
        while (r.Read()) { var row = new object[n]; for (int i = 0; i < n; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i); rows.Add(row); }
        for (int i = 0; i < n; i++) types[i] = (types[i] ?? FromValues(rows, i)).Wire();
        var w = new TdsWriter();
        Tok.ColMetadata(w, names.Zip(types).ToList());
        foreach (var row in rows) { w.Byte(0xD1); for (int i = 0; i < n; i++) types[i].WriteValue(w, row[i]); }
        o.W.Bytes(w.ToArray());
        RowCount = rows.Count;
        o.Done(0xC1, rows.Count, true);
    }

    static SqlType FromValues(List<object[]> rows, int i)
    {
        bool d = false, s = false, b = false, big = false; int len = 1;
        foreach (var row in rows)
            switch (row[i])
            {
                case long v: big |= v is > int.MaxValue or < int.MinValue; break;
                case double: d = true; break;
                case string v: s = true; len = Math.Max(len, v.Length); break;
                case byte[]: b = true; break;
            }
        return s ? new SqlType(SqlKind.NVarChar, len > 4000 ? -1 : 4000) : b ? SqlType.VarBinaryMax : d ? SqlType.Float : big ? SqlType.BigInt : SqlType.Int;
    }
}

/// <summary>SQL Server built-in functions that SQLite lacks, registered on every connection.</summary>
static class Functions
{
    static DateTime? D(object v) => SqlType.TryDate(v, out var d) ? d : null;
    static bool Null(object[] a, int n) => a.Length <= n || a[n] is null or DBNull;

    static DateTime Add(string part, double n, DateTime d)
    {
        int k = (int)Math.Truncate(n);
        return part switch
        {
            "year" or "yy" or "yyyy" => d.AddYears(k), "quarter" or "qq" or "q" => d.AddMonths(3 * k), "month" or "mm" or "m" => d.AddMonths(k),
            "week" or "wk" or "ww" => d.AddDays(7 * k), "hour" or "hh" => d.AddHours(k), "minute" or "mi" or "n" => d.AddMinutes(k),
            "second" or "ss" or "s" => d.AddSeconds(k), "millisecond" or "ms" => d.AddMilliseconds(k), _ => d.AddDays(k),
        };
    }

    static long Diff(string part, DateTime a, DateTime b) => part switch
    {
        "year" or "yy" or "yyyy" => b.Year - a.Year,
        "quarter" or "qq" or "q" => (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3,
        "month" or "mm" or "m" => (b.Year - a.Year) * 12 + b.Month - a.Month,
        "week" or "wk" or "ww" => (b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).Days / 7,
        "hour" or "hh" => b.Ticks / TimeSpan.TicksPerHour - a.Ticks / TimeSpan.TicksPerHour,
        "minute" or "mi" or "n" => b.Ticks / TimeSpan.TicksPerMinute - a.Ticks / TimeSpan.TicksPerMinute,
        "second" or "ss" or "s" => b.Ticks / TimeSpan.TicksPerSecond - a.Ticks / TimeSpan.TicksPerSecond,
        "millisecond" or "ms" => b.Ticks / TimeSpan.TicksPerMillisecond - a.Ticks / TimeSpan.TicksPerMillisecond,
        _ => (b.Date - a.Date).Days,
    };

    static long Part(string part, DateTime d) => part switch
    {
        "year" or "yy" or "yyyy" => d.Year, "quarter" or "qq" or "q" => (d.Month - 1) / 3 + 1, "month" or "mm" or "m" => d.Month,
        "dayofyear" or "dy" or "y" => d.DayOfYear, "weekday" or "dw" => (int)d.DayOfWeek + 1, "hour" or "hh" => d.Hour,
        "minute" or "mi" or "n" => d.Minute, "second" or "ss" or "s" => d.Second, "millisecond" or "ms" => d.Millisecond,
        "week" or "wk" or "ww" => CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday), _ => d.Day,
    };

    static readonly Dictionary<long, string> Styles = new()
    {
        [20] = "yyyy-MM-dd HH:mm:ss", [120] = "yyyy-MM-dd HH:mm:ss", [21] = "yyyy-MM-dd HH:mm:ss.fff", [121] = "yyyy-MM-dd HH:mm:ss.fff",
        [23] = "yyyy-MM-dd", [112] = "yyyyMMdd", [108] = "HH:mm:ss", [8] = "HH:mm:ss", [111] = "yyyy/MM/dd", [102] = "yyyy.MM.dd",
        [101] = "MM/dd/yyyy", [103] = "dd/MM/yyyy", [126] = "yyyy-MM-ddTHH:mm:ss.fff", [127] = "yyyy-MM-ddTHH:mm:ss.fff",
    };

    static object Cast(object[] a)
    {
        if (Null(a, 0)) return null;
        var ty = Engine.ParseTypeText((string)a[1]);
        if (ty.IsString && !Null(a, 2) && Styles.TryGetValue(SqlType.ToLong(a[2]), out var f) && D(a[0]) is DateTime d)
            return ty.ToStorage(d.ToString(f, CultureInfo.InvariantCulture));
        // Binary is turned into a string by Latin-1, one character per byte, for every string
        // type. SQL Server reads varbinary cast to nvarchar as UTF-16, two bytes per character.
        if (ty.IsString && a[0] is byte[] bin) return Encoding.Latin1.GetString(bin);
        return ty.ToStorage(a[0]);
    }

    public static void Register(SqliteConnection c)
    {
        static string Now(bool utc) => SqlType.FormatDate(utc ? DateTime.UtcNow : DateTime.Now);
        c.CreateFunction("getdate", () => Now(false));
        c.CreateFunction("sysdatetime", () => Now(false));
        c.CreateFunction("getutcdate", () => Now(true));
        c.CreateFunction("sysutcdatetime", () => Now(true));
        c.CreateFunction("newid", () => Guid.NewGuid().ToString());
        c.CreateFunction("standin_cast", (object[] a) => Cast(a));
        c.CreateFunction("standin_num", (object v) => v is string x && long.TryParse(x.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l
            : v is string y && double.TryParse(y.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : v);
        c.CreateFunction("standin_name", (object[] a) => Null(a, 0) ? null : Translator.TableName(SqlType.ToText(a[0])));
        c.CreateFunction("dateadd", (object[] a) => Null(a, 1) || D(a[2]) is not DateTime d ? null : SqlType.FormatDate(Add((string)a[0], SqlType.ToDouble(a[1]), d)));
        c.CreateFunction("datediff", (object[] a) => D(a[1]) is DateTime x && D(a[2]) is DateTime y ? Diff((string)a[0], x, y) : (long?)null);
        c.CreateFunction("datepart", (object[] a) => D(a[1]) is DateTime d ? Part((string)a[0], d) : (long?)null);
        c.CreateFunction("year", (object[] a) => D(a[0]) is DateTime d ? d.Year : (long?)null);
        c.CreateFunction("month", (object[] a) => D(a[0]) is DateTime d ? d.Month : (long?)null);
        c.CreateFunction("day", (object[] a) => D(a[0]) is DateTime d ? d.Day : (long?)null);
        c.CreateFunction("len", (object[] a) => Null(a, 0) ? null : (long?)SqlType.ToText(a[0]).TrimEnd(' ').Length);
        // Text always counts 2 bytes per character, unlike SQL Server, which counts 1 byte per
        // character for varchar values.
        c.CreateFunction("datalength", (object[] a) => Null(a, 0) ? null : (long?)(a[0] is byte[] b ? b.Length : SqlType.ToText(a[0]).Length * 2));
        c.CreateFunction("charindex", (object[] a) =>
        {
            if (Null(a, 0) || Null(a, 1)) return (long?)null;
            int start = Null(a, 2) ? 0 : Math.Max(0, (int)SqlType.ToLong(a[2]) - 1);
            var s = SqlType.ToText(a[1]); if (start > s.Length) return 0L;
            return s.IndexOf(SqlType.ToText(a[0]), start, StringComparison.OrdinalIgnoreCase) + 1L;
        });
        c.CreateFunction("left", (object[] a) => Null(a, 0) || Null(a, 1) ? null : new string(SqlType.ToText(a[0]).Take((int)Math.Max(0, SqlType.ToLong(a[1]))).ToArray()));
        c.CreateFunction("right", (object[] a) => { if (Null(a, 0) || Null(a, 1)) return null; var s = SqlType.ToText(a[0]); int n = (int)Math.Clamp(SqlType.ToLong(a[1]), 0, s.Length); return s[^n..]; });
        c.CreateFunction("ceiling", (object[] a) => Null(a, 0) ? null : a[0] is long l ? l : (object)Math.Ceiling(SqlType.ToDouble(a[0])));
        c.CreateFunction("floor", (object[] a) => Null(a, 0) ? null : a[0] is long l ? l : (object)Math.Floor(SqlType.ToDouble(a[0])));
        c.CreateFunction("power", (object[] a) => Null(a, 0) || Null(a, 1) ? null : (double?)Math.Pow(SqlType.ToDouble(a[0]), SqlType.ToDouble(a[1])));
        c.CreateFunction("serverproperty", (object[] a) => SqlType.ToText(a[0])?.ToLowerInvariant() switch
        {
            "engineedition" => 3L, "productversion" => "13.0.4001.0", "edition" => "Developer Edition (64-bit)", "productlevel" => "SP1",
            "servername" or "machinename" => "sqlstandin", "iscaseinsensitive" or "collation" => (object)"SQL_Latin1_General_CP1_CI_AS", _ => null,
        });
    }
}
