// The T-SQL runner of the SQL Server stand-in (see Program.cs): loads the database folder and runs
// batches, sp_executesql texts and stored procedures on one in-memory SQLite connection.
//
// Database folder: `Tables.sql` at its top is loaded first, then every other `*.sql` under it
// (recursively, in ordinal path order), each split into batches at lines holding only `GO`.
// A load error stops the stand-in with the file and the message.
// - A batch starting `CREATE [OR ALTER] PROC|PROCEDURE [Schema].[Name]` defines a procedure:
//   parameters `@p type [= default] [OUTPUT|OUT]` (parentheses optional), `AS`, then the body.
//   Procedure names match case-insensitively, with or without brackets; `dbo` is the default schema.
// - Any other batch runs statement by statement: CREATE TABLE, CREATE VIEW, seed INSERTs.
//   Tables in a form SQLite accepts: nvarchar(max), CLUSTERED, DEFAULT (NEWID()) and
//   REFERENCES [S].[T] (not enforced) are fine, and a computed column `[X] AS ([Y])` that repeats column Y (typed as Y);
//   ON [PRIMARY], WITH (...) options, ALTER TABLE, CREATE INDEX are not.
// - SQLite attaches at most 10 databases, so schemas are not databases: `CREATE TABLE [S].[T]`
//   (`S.T`; `dbo` for unqualified names) makes the table `[S.T]` (`[T]` for dbo) of the one
//   database, and every later `S.T` / `[S].[T]` is rewritten to it, so `[IFF].[City]` and
//   `IFF.City` work as written: always name a table of another schema than dbo with its schema.
//   After FROM/JOIN such a table without an alias is aliased by its name (`[S.T] AS [T]`).
//   String and Guid columns get COLLATE NOCASE, like SQL Server's default collation.
// - `CREATE VIEW [S].[V]` becomes the TEMP view `temp.[S.V]`, and every later `S.V` / `[S].[V]` is
//   rewritten to it: always name a view with its schema, and define it after what it reads.
// Statements (procedure bodies, batches, sp_executesql) end at `;` or where the next statement
// starts (DECLARE, SET, IF, ELSE, BEGIN, END, EXEC, RETURN, SELECT, INSERT, UPDATE, DELETE, ...;
// put a `;` before a WITH):
//   DECLARE @x type [= expr], ...;  SET @x = expr;  SELECT @x = expr, @y = expr [FROM ...] (last row);
//   SELECT / INSERT / UPDATE / DELETE / WITH ... run on SQLite with the @variables bound;
//   IF cond stmt [ELSE stmt] (cond may use [NOT] EXISTS (...)); BEGIN ... END;
//   EXEC [@r =] [Schema.]Proc [@a =] expr [OUTPUT], ...;  RETURN [n];  @@ROWCOUNT;
//   EXEC sp_executesql @sql [, N'@a type, ...', values] runs @sql as a batch (dynamic SQL);
//   SET NOCOUNT/XACT_ABORT/..., BEGIN TRAN, COMMIT, ROLLBACK, PRINT are ignored.
//   Not supported: WHILE, TRY/CATCH, RAISERROR, #temp tables, table variables, cursors, table
//   hints like WITH (NOLOCK), DATEADD/DATEDIFF and other T-SQL-only functions.
// Every SELECT with columns is a result set (also with no rows); INSERT/UPDATE/DELETE counts add up
// to what ExecuteNonQuery returns. Variables and parameters not sent take their default or NULL.
// Storage: Guid upper-case text, dates 'yyyy-MM-dd HH:mm:ss.fff' text, bit 0/1, decimal and money
// REAL (rounded to the declared scale when they pass through a typed variable), varbinary BLOB.
// A result column takes the SQL Server type declared on its table column (also through views,
// joins and subqueries); a computed one takes it from its values (integer: int, or bigint past
// Int32; real: float; text: nvarchar; blob: varbinary; all NULL: nvarchar), so COUNT(*) is int,
// unless it is written `CAST(x AS type)` / `CONVERT(type, x)` in the outermost select list:
// write `CAST(SUM(Amount) AS decimal(18,2))`, `CAST(CASE WHEN ... THEN 1 ELSE 0 END AS bit)` where
// the caller reads a decimal or a bool.
// T-SQL rewrites (TOP, OFFSET/FETCH, TRUNCATE, CONVERT, ISNULL, '...' + x, ...): see Rewrite().
// Functions added to SQLite: NEWID(), GETDATE(), SESSION_CONTEXT(key), whose
// values sp_set_session_context @key, @value sets on the connection until it is reset.
// XML: `@x.value('xpath', 'type')` on an xml variable becomes XML_VALUE(@x, 'xpath'): the text of
// the first node the XPath 1.0 path selects (NULL if none); the type is the variable's it goes to.
// `X.nodes('xpath') [AS] A(c)` in a FROM (X an xml variable or such an A.c) reads the elements the
// path selects as rows of json_each(XML_NODES(X, 'xpath')), and `A.c.value('xpath', 'type')` becomes
// XML_VALUE(A.value, 'xpath', 'type'): the value the path selects from that element, of that type.
// JSON: OPENJSON(@j) without WITH (rows [key], [value], [type]) and JSON_VALUE(x, '$.path').
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using Microsoft.Data.Sqlite;
using SQLitePCL;

class SqlErr(int number, string message, byte cls = 16, byte state = 1) : Exception(message)
{
    public int Number = number;
    public byte Class = cls, State = state;
}

// A SQL Server type: N is guid, nvarchar, varbinary, int, bigint, smallint, tinyint, bit, datetime,
// decimal, money, float or real; Len in characters (bytes for varbinary), -1 for max.
record SqlType(string N, int Len = 4000, byte P = 18, byte S = 0)
{
    public static SqlType Parse(string d)
    {
        if (string.IsNullOrWhiteSpace(d)) return null;
        d = Regex.Replace(d, @"[\s\[\]]", "").ToLowerInvariant();
        int i = d.IndexOf('(');
        string b = i < 0 ? d : d[..i];
        var a = i < 0 ? [] : d[(i + 1)..].TrimEnd(')').Split(',');
        int A(int k, int def) => a.Length > k && int.TryParse(a[k], out var v) ? v : a.Length > k && a[k] == "max" ? -1 : def;
        return b switch
        {
            "uniqueidentifier" => new("guid"),
            "nvarchar" or "varchar" or "nchar" or "char" or "sysname" => new("nvarchar", A(0, 4000) is var n && n > 4000 ? -1 : n),
            "text" or "ntext" or "xml" => new("nvarchar", -1),
            "int" or "integer" => new("int"),
            "bigint" or "smallint" or "tinyint" or "bit" or "money" or "float" or "real" => new(b),
            "smallmoney" => new("money"),
            "double" => new("float"),
            "datetime" or "datetime2" or "date" or "smalldatetime" or "datetimeoffset" => new("datetime"),
            "decimal" or "numeric" => new("decimal", 0, (byte)A(0, 18), (byte)A(1, 0)),
            "varbinary" or "binary" or "image" or "blob" => new("varbinary", A(0, 8000)),
            _ => null,
        };
    }
}

record Tok(char K, string T) // K: w word (also @var), q [quoted] name, s 'string', n number, p punctuation
{
    public bool Is(string w) => K == 'w' && T.Equals(w, StringComparison.OrdinalIgnoreCase);
    public bool Var => K == 'w' && T.StartsWith('@') && !T.StartsWith("@@");
    public bool Name => K == 'q' || K == 'w' && !T.StartsWith('@');
    public string Bare => K == 'q' ? T[1..^1].Replace("]]", "]").Replace("\"\"", "\"") : T;
}

class Var { public SqlType T; public object V; }
class Scope { public Dictionary<string, Var> V = new(StringComparer.OrdinalIgnoreCase); public long Rc; public bool Done; public int Status; }
class Col { public string Name; public SqlType T; }
class Res { public List<Col> Cols = []; public List<object[]> Rows = []; }
record Proc(string Name, List<(string Name, SqlType T, List<Tok> Default)> Params, St Body);

abstract record St;
record Nop : St;
record Sql(List<Tok> T) : St;
record Block(List<St> L) : St;
record Decl(List<(string V, SqlType T, List<Tok> E)> Items) : St;
record SetV(string V, List<Tok> E) : St;
record SelAssign(List<string> Vars, List<Tok> Q) : St;
record IfSt(List<Tok> Cond, St Then, St Else) : St;
record ExecSt(string Ret, string Proc, List<(string Name, List<Tok> E, bool Out)> Args) : St;
record Ret(List<Tok> E) : St;

class Db
{
    const string DateFmt = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    readonly SqliteConnection conn = new("Data Source=:memory:");
    readonly sqlite3 h;
    readonly Dictionary<string, Proc> procs = new(StringComparer.OrdinalIgnoreCase);
    readonly HashSet<string> tables = new(StringComparer.OrdinalIgnoreCase);
    readonly HashSet<string> views = new(StringComparer.OrdinalIgnoreCase);
    // sp_set_session_context's keys and values, one set per connection (each has its own thread).
    [ThreadStatic] static Dictionary<string, object> session;
    public static Dictionary<string, object> Session => session ??= new(StringComparer.OrdinalIgnoreCase);

    public Db(string folder)
    {
        conn.Open();
        h = conn.Handle;
        Exec("PRAGMA foreign_keys = OFF"); // REFERENCES are kept as written, not enforced
        conn.CreateFunction("NEWID", () => Guid.NewGuid().ToString().ToUpperInvariant());
        conn.CreateFunction("GETDATE", () => DateTime.Now.ToString(DateFmt, Inv));
        conn.CreateFunction("SESSION_CONTEXT", (string k) => Session.TryGetValue(k, out var v) ? Store(v, null) : null);
        conn.CreateFunction("XML_VALUE", (string xml, string path) => XmlValue(xml, path));
        conn.CreateFunction("XML_VALUE", (string xml, string path, string type) =>
            XmlValue(xml, path, true) is var v && SqlType.Parse(type) is var t && (v != "" || t?.N == "nvarchar") ? Store(v, t) : null);
        conn.CreateFunction("XML_NODES", (string xml, string path) => System.Text.Json.JsonSerializer.Serialize(xml == null ? []
            : XmlDocs(xml).SelectMany(d => d.Root.XPathSelectElements(path)).Select(e => e.ToString(SaveOptions.DisableFormatting)).ToList()));
        var top = Path.Combine(folder, "Tables.sql");
        var files = Directory.GetFiles(folder, "*.sql", SearchOption.AllDirectories).Where(f => f != top).Order(StringComparer.Ordinal);
        foreach (var f in File.Exists(top) ? files.Prepend(top) : files)
            foreach (var batch in Regex.Split(File.ReadAllText(f), @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                try { Load(Lex(batch)); }
                catch (Exception e) { throw new Exception($"{f}: {e.Message}\nin batch: {batch.Trim()[..Math.Min(300, batch.Trim().Length)]}"); }
            }
    }

    void Exec(string sql)
    {
        using var c = conn.CreateCommand();
        c.CommandText = sql;
        c.ExecuteNonQuery();
    }

    void Load(List<Tok> t)
    {
        if (t.Count == 0) return;
        int i = t[0].Is("CREATE") ? 1 : 0;
        if (i == 1 && t.Count > 3 && t[1].Is("OR") && t[2].Is("ALTER")) i = 3;
        if (i == 0 || !(t[i].Is("PROC") || t[i].Is("PROCEDURE"))) { Batch(t, null, null); return; }
        var (name, k) = ProcName(t, i + 1);
        if (k < t.Count && t[k].T == "(") k++;
        var ps = new List<(string, SqlType, List<Tok>)>();
        while (k < t.Count && t[k].Var)
        {
            string pn = t[k++].T;
            if (t[k].Is("AS")) k++;
            int s = k;
            while (k < t.Count && !(t[k].T is "=" or "," or ")" || t[k].Is("AS") || t[k].Is("OUTPUT") || t[k].Is("OUT") || t[k].Is("READONLY"))) k = t[k].T == "(" ? Close(t, k) + 1 : k + 1;
            var type = SqlType.Parse(string.Join("", t[s..k].Select(x => x.T)));
            List<Tok> def = null;
            if (t[k].T == "=") { s = ++k; while (!(t[k].T is "," or ")" || t[k].Is("AS") || t[k].Is("OUTPUT") || t[k].Is("OUT"))) k++; def = t[s..k]; }
            while (t[k].Is("OUTPUT") || t[k].Is("OUT") || t[k].Is("READONLY")) k++;
            if (t[k].T == ",") k++;
            ps.Add((pn, type, def));
        }
        if (k < t.Count && t[k].T == ")") k++;
        if (k < t.Count && t[k].Is("WITH")) while (!t[k].Is("AS")) k++;
        if (k >= t.Count || !t[k].Is("AS")) throw new Exception($"AS expected in procedure {name}");
        procs[name] = new Proc(name, ps, new Block(new Parser(t[(k + 1)..]).All()));
    }

    // "[IFF].[prcX]", "IFF.prcX", "prcX", "Sinapsis.IFF.prcX" -> "IFF.prcX"
    static (string, int) ProcName(List<Tok> t, int k)
    {
        var parts = new List<string> { t[k].Bare };
        while (k + 2 < t.Count && t[k + 1].T == "." && t[k + 2].Name) { parts.Add(t[k + 2].Bare); k += 2; }
        return ((parts.Count == 1 ? "dbo" : parts[^2]) + "." + parts[^1], k + 1);
    }

    // ---- entry points (the caller holds the lock) ----

    public void Batch(string text, List<(string Name, SqlType T, object V)> ps, List<object> o)
    {
        var sc = new Scope();
        foreach (var p in ps ?? []) sc.V[p.Name] = new Var { T = p.T, V = Store(p.V, p.T) };
        Batch(Lex(text), sc, o);
    }

    void Batch(List<Tok> t, Scope sc, List<object> o)
    {
        sc ??= new Scope();
        foreach (var st in new Parser(t).All()) { Run(st, sc, o); if (sc.Done) break; }
    }

    public int Call(string name, List<(string Name, object V)> args, List<object> o, out Dictionary<string, Var> vars)
    {
        var lex = Lex(name);
        if (lex.Count == 0 || !procs.TryGetValue(ProcName(lex, 0).Item1, out var p))
            throw new SqlErr(2812, $"Could not find stored procedure '{name}'.", 16, 62);
        var sc = new Scope();
        vars = sc.V;
        foreach (var d in p.Params) sc.V[d.Name] = new Var { T = d.T };
        var given = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < args.Count; i++)
        {
            string pn = args[i].Name ?? (i < p.Params.Count ? p.Params[i].Name : "");
            if (!sc.V.TryGetValue(pn, out var v))
                throw new SqlErr(8145, $"{args[i].Name ?? "Parameter " + (i + 1)} is not a parameter for procedure {p.Name.Split('.')[1]}.");
            v.V = Store(args[i].V, v.T);
            given.Add(pn);
        }
        foreach (var d in p.Params)
            if (!given.Contains(d.Name) && d.Default != null) sc.V[d.Name].V = Store(Eval(d.Default, new Scope()), d.T);
        Run(p.Body, sc, o);
        return sc.Status;
    }

    // ---- interpreter ----

    void Run(St s, Scope sc, List<object> o)
    {
        if (sc.Done) return;
        switch (s)
        {
            case Block b:
                foreach (var x in b.L) { Run(x, sc, o); if (sc.Done) break; }
                break;
            case Sql q: sc.Rc = RunSql(q.T, sc, o); break;
            case Decl d:
                foreach (var (v, t, e) in d.Items) sc.V[v] = new Var { T = t, V = e == null ? null : Store(Eval(e, sc), t) };
                break;
            case SetV st: { var v = Get(sc, st.V); v.V = Store(Eval(st.E, sc), v.T); break; }
            case SelAssign sa:
                {
                    var l = new List<object>();
                    RunSql(sa.Q, sc, l);
                    var rows = l.OfType<Res>().Last().Rows;
                    if (rows.Count > 0)
                        for (int i = 0; i < sa.Vars.Count; i++) { var v = Get(sc, sa.Vars[i]); v.V = Store(rows[^1][i], v.T); }
                    sc.Rc = rows.Count;
                    break;
                }
            case IfSt f:
                if (Long(Eval([new('w', "CASE"), new('w', "WHEN"), .. f.Cond, new('w', "THEN"), new('n', "1"), new('w', "ELSE"), new('n', "0"), new('w', "END")], sc)) == 1) Run(f.Then, sc, o);
                else if (f.Else != null) Run(f.Else, sc, o);
                break;
            case ExecSt e when Regex.IsMatch(e.Proc, @"^((\[?sys\]?|\[?dbo\]?)\.)?\[?sp_executesql\]?$", RegexOptions.IgnoreCase):
                {
                    // EXEC sp_executesql @text [, N'@a type, ...' [, [@a =] value, ...]]: the text runs
                    // as a batch with the declared parameters (OUTPUT values are not copied back).
                    var decl = e.Args.Count > 1 && Eval(e.Args[1].E, sc) is { } dt ? Lex(Text(dt)) : [];
                    var ds = Parser.Split(decl, 0, decl.Count);
                    var inner = new Scope();
                    for (int i = 0; i < ds.Count; i++)
                    {
                        var d = decl[ds[i].s..ds[i].e].Where(z => !z.Is("OUTPUT") && !z.Is("OUT")).ToList();
                        var arg = e.Args.Skip(2).Select((a, k) => (a, k)).FirstOrDefault(z => z.a.Name == null ? z.k == i : z.a.Name.Equals(d[0].T, StringComparison.OrdinalIgnoreCase)).a;
                        var type = SqlType.Parse(string.Join("", d.Skip(d.Count > 1 && d[1].Is("AS") ? 2 : 1).Select(z => z.T)));
                        inner.V[d[0].T] = new Var { T = type, V = arg.E == null ? null : Store(Eval(arg.E, sc), type) };
                    }
                    Batch(Eval(e.Args[0].E, sc) is { } text ? Lex(Text(text)) : [], inner, o);
                    sc.Rc = inner.Rc;
                    break;
                }
            case ExecSt e:
                {
                    var args = e.Args.Select(a => (a.Name, Eval(a.E, sc))).ToList();
                    int status = Call(e.Proc, args, o, out var vars);
                    for (int i = 0; i < e.Args.Count; i++)
                    {
                        var (name, ex, output) = e.Args[i];
                        if (!output || ex.Count != 1 || !ex[0].Var) continue;
                        var v = Get(sc, ex[0].T);
                        var pn = name ?? procs[ProcName(Lex(e.Proc), 0).Item1].Params[i].Name;
                        v.V = Store(vars[pn].V, v.T);
                    }
                    if (e.Ret != null) Get(sc, e.Ret).V = (long)status;
                    break;
                }
            case Ret r:
                sc.Status = r.E.Count > 0 ? (int)Long(Eval(r.E, sc)) : 0;
                sc.Done = true;
                break;
        }
    }

    static Var Get(Scope sc, string name) =>
        sc.V.TryGetValue(name, out var v) ? v : throw new SqlErr(137, $"Must declare the scalar variable \"{name}\".", 15, 2);

    object Eval(List<Tok> expr, Scope sc)
    {
        var l = new List<object>();
        RunSql([new('w', "SELECT"), .. expr], sc, l);
        var rows = ((Res)l[0]).Rows;
        return rows.Count > 0 ? rows[0][0] : null;
    }

    // Runs one statement (or several, if the text has more) on SQLite: result sets and row counts go to o.
    long RunSql(List<Tok> toks, Scope sc, List<object> o)
    {
        var hints = Hints(toks);
        string sql = string.Join(" ", Rewrite(toks).Select(x => x.T));
        long last = 0;
        while (!string.IsNullOrWhiteSpace(sql))
        {
            if (raw.sqlite3_prepare_v2(h, sql, out var st, out var tail) != raw.SQLITE_OK)
                throw new SqlErr(50000, raw.sqlite3_errmsg(h).utf8_to_string());
            sql = tail;
            using (st)
            {
                if (st == null || st.IsInvalid) continue;
                for (int k = 1; k <= raw.sqlite3_bind_parameter_count(st); k++)
                {
                    string name = raw.sqlite3_bind_parameter_name(st, k).utf8_to_string();
                    object v = name == "@__rowcount" ? sc.Rc : Get(sc, name).V;
                    _ = v switch
                    {
                        null => raw.sqlite3_bind_null(st, k),
                        long l => raw.sqlite3_bind_int64(st, k, l),
                        double d => raw.sqlite3_bind_double(st, k, d),
                        byte[] b => raw.sqlite3_bind_blob(st, k, b),
                        _ => raw.sqlite3_bind_text(st, k, Text(v)),
                    };
                }
                int n = raw.sqlite3_column_count(st), rc;
                long before = raw.sqlite3_total_changes(h);
                var res = new Res();
                while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW)
                {
                    var row = new object[n];
                    for (int k = 0; k < n; k++)
                        row[k] = raw.sqlite3_column_type(st, k) switch
                        {
                            raw.SQLITE_INTEGER => raw.sqlite3_column_int64(st, k),
                            raw.SQLITE_FLOAT => raw.sqlite3_column_double(st, k),
                            raw.SQLITE_TEXT => raw.sqlite3_column_text(st, k).utf8_to_string(),
                            raw.SQLITE_BLOB => raw.sqlite3_column_blob(st, k).ToArray(),
                            _ => null,
                        };
                    res.Rows.Add(row);
                }
                if (rc != raw.SQLITE_DONE) throw new SqlErr(50000, raw.sqlite3_errmsg(h).utf8_to_string());
                if (n > 0)
                {
                    for (int k = 0; k < n; k++)
                        res.Cols.Add(new Col { Name = raw.sqlite3_column_name(st, k).utf8_to_string(), T = ColType(SqlType.Parse(raw.sqlite3_column_decltype(st, k).utf8_to_string()) ?? hints.ElementAtOrDefault(k), res.Rows, k) });
                    hints = [];
                    o?.Add(res);
                    last = res.Rows.Count;
                }
                else if (raw.sqlite3_stmt_readonly(st) == 0)
                {
                    last = raw.sqlite3_total_changes(h) - before;
                    o?.Add(last);
                }
            }
        }
        return last;
    }

    public static SqlType ColType(SqlType decl, List<object[]> rows, int k)
    {
        var vals = rows.Select(r => r[k]).Where(v => v != null).ToList();
        var t = decl
            ?? (vals.Count == 0 || vals.Any(v => v is string) ? new SqlType("nvarchar")
            : vals.Any(v => v is byte[]) ? new SqlType("varbinary", 8000)
            : vals.Any(v => v is double) ? new SqlType("float")
            : new SqlType(vals.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? "int" : "bigint"));
        int max = vals.Select(v => v is byte[] b ? b.Length : v is string s ? s.Length : 0).DefaultIfEmpty(0).Max();
        if (t.N == "nvarchar" && t.Len != -1 && max > t.Len) t = t with { Len = max > 4000 ? -1 : 4000 };
        if (t.N == "varbinary" && t.Len != -1 && max > t.Len) t = t with { Len = max > 8000 ? -1 : 8000 };
        return t;
    }

    // The types of the result columns written `CAST(x AS type) [[AS] alias]` or `CONVERT(type, x) ...`
    // in the outer select list (null for the others): the type a computed column takes.
    static List<SqlType> Hints(List<Tok> t)
    {
        var l = new List<SqlType>();
        int d = 0, i = 0;
        for (; i < t.Count && !(d == 0 && t[i].Is("SELECT")); i++) d += t[i].T == "(" ? 1 : t[i].T == ")" ? -1 : 0;
        if (++i >= t.Count) return l;
        if (At(t, i, "DISTINCT")) i++;
        if (At(t, i, "TOP")) i = t[i + 1].T == "(" ? Close(t, i + 1) + 1 : i + 2;
        int end = i;
        for (d = 0; end < t.Count && !(d == 0 && (t[end].Is("FROM") || t[end].Is("INTO") || t[end].Is("WHERE") || t[end].Is("UNION") || t[end].Is("ORDER"))); end++)
            d += t[end].T == "(" ? 1 : t[end].T == ")" ? -1 : 0;
        foreach (var (s, e) in Parser.Split(t, i, end))
        {
            if (t[e - 1].T == "*") break;
            SqlType ty = null;
            if ((t[s].Is("CAST") || t[s].Is("CONVERT")) && s + 1 < e && t[s + 1].T == "(" && Close(t, s + 1) is var c
                && (e == c + 1 || e == c + 2 && t[c + 1].Name || e == c + 3 && t[c + 1].Is("AS")))
            {
                var inner = Parser.Split(t, s + 2, c);
                var typeToks = t[s].Is("CONVERT") ? t[inner[0].s..inner[0].e] : t[(t.FindLastIndex(c, c - s, x => x.Is("AS")) + 1)..c];
                ty = SqlType.Parse(string.Join("", typeToks.Select(x => x.T)));
            }
            l.Add(ty);
        }
        return l;
    }

    // ---- values ----

    // An xml value may also be a fragment, several top-level elements, as SQL Server allows: each
    // one is then a document of its own.
    static IEnumerable<XDocument> XmlDocs(string xml)
    {
        try { return [XDocument.Parse(xml)]; }
        catch (System.Xml.XmlException) { return XElement.Parse("<x>" + xml + "</x>").Elements().Select(e => new XDocument(e)).ToList(); }
    }

    static string XmlValue(string xml, string path, bool fromRoot = false)
    {
        if (xml == null || path == null) return null;
        var doc = XDocument.Parse(xml);
        var r = fromRoot ? doc.Root.XPathEvaluate(path) : doc.XPathEvaluate(path);
        var first = r is System.Collections.IEnumerable e and not string ? e.Cast<object>().FirstOrDefault() : r;
        return first switch
        {
            null => null,
            XAttribute a => a.Value,
            XElement el => el.Value,
            XText tx => tx.Value,
            _ => Convert.ToString(first, Inv),
        };
    }

    public static string Text(object v) => v switch
    {
        string s => s,
        double d => d.ToString("R", Inv),
        IFormattable f => f.ToString(null, Inv),
        _ => v.ToString(),
    };

    public static long Long(object v) => v switch
    {
        long l => l,
        bool b => b ? 1 : 0,
        string s => long.TryParse(s, NumberStyles.Integer, Inv, out var l) ? l : bool.Parse(s) ? 1 : 0,
        _ => Convert.ToInt64(v, Inv),
    };

    // A .NET or SQLite value in the storage form of type t (or of its own kind when t is null).
    static object Store(object v, SqlType t)
    {
        v = v switch
        {
            null or DBNull => null,
            Guid g => g.ToString().ToUpperInvariant(),
            bool b => b ? 1L : 0L,
            DateTime d => d.ToString(DateFmt, Inv),
            decimal or float => Convert.ToDouble(v, Inv),
            int or short or byte => Convert.ToInt64(v, Inv),
            _ => v,
        };
        if (v == null || t == null) return v;
        return t.N switch
        {
            "guid" => v is byte[] b && b.Length == 16 ? new Guid(b).ToString().ToUpperInvariant() : Text(v).ToUpperInvariant(),
            "nvarchar" => v as byte[] ?? (object)Text(v),
            "int" or "bigint" or "smallint" or "tinyint" => v is double d ? (long)d : v is string s && !long.TryParse(s, out _) ? v : Long(v),
            "bit" => Long(v) != 0 ? 1L : 0L,
            "float" or "real" => v is string s && !double.TryParse(s, Inv, out _) ? v : Convert.ToDouble(v, Inv),
            "decimal" or "money" => v is string s && !double.TryParse(s, Inv, out _) ? v : Math.Round(Convert.ToDouble(v, Inv), t.N == "money" ? 4 : t.S, MidpointRounding.AwayFromZero),
            "datetime" => v is string s && DateTime.TryParse(s, Inv, DateTimeStyles.None, out var dt) ? dt.ToString(DateFmt, Inv) : v,
            _ => v,
        };
    }

    // ---- T-SQL to SQLite ----

    static Tok W(string s) => new('w', s);
    static bool At(List<Tok> t, int i, string w) => i < t.Count && t[i].Is(w);

    // Index of the ")" that closes the "(" at t[i].
    public static int Close(List<Tok> t, int i)
    {
        for (int d = 0; i < t.Count; i++)
            if (t[i].T == "(") d++;
            else if (t[i].T == ")" && --d == 0) return i;
        throw new SqlErr(102, "Incorrect syntax: missing ')'.", 15);
    }

    // The rewrites that make T-SQL text run on SQLite. Add new cases here.
    List<Tok> Rewrite(List<Tok> src)
    {
        var t = new List<Tok>(src);
        Ddl(t);
        XmlNodes(t);
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i];
            if (x.Is("ISNULL")) t[i] = W("IFNULL");                      // ISNULL(a, b)
            else if (x.Is("OPENJSON")) t[i] = W("json_each");                 // OPENJSON(@j) AS j: j.[key], j.[value], j.[type]
            else if (x.Is("JSON_VALUE")) t[i] = W("json_extract");
            else if (x.Var && At(t, i + 2, "value") && t[i + 1].T == "." && t.ElementAtOrDefault(i + 3)?.T == "(") // @x.value('path', 'type')
            {
                int end = Close(t, i + 3);
                var path = t[(i + 4)..Parser.Split(t, i + 4, end)[0].e];
                t.RemoveRange(i, end - i + 1);
                t.InsertRange(i, [W("XML_VALUE"), new('p', "("), x, new('p', ","), .. path, new('p', ")")]);
            }
            else if (x.T == "+" && i > 0 && (t[i - 1].K == 's' || t.ElementAtOrDefault(i + 1)?.K == 's')) t[i] = new('p', "||"); // 'a' + @b
            else if (x.Is("@@ROWCOUNT")) t[i] = W("@__rowcount");
            else if (x.Is("CLUSTERED") || x.Is("NONCLUSTERED")) t.RemoveAt(i--);
            else if (x.Is("TRUNCATE") && At(t, i + 1, "TABLE")) { t[i] = W("DELETE"); t[i + 1] = W("FROM"); }
            else if (x.Is("REFERENCES") && i + 3 < t.Count && t[i + 2].T == ".") t.RemoveRange(i + 1, 2);
            else if (x.Name && i + 2 < t.Count && t[i + 1].T == "." && (i == 0 || t[i - 1].T != ".") && views.Contains(x.Bare + "." + t[i + 2].Bare))
            { t[i + 2] = new('q', "[" + x.Bare + "." + t[i + 2].Bare + "]"); t[i] = W("temp"); }
            else if (x.Name && i + 2 < t.Count && t[i + 1].T == "." && (i == 0 || t[i - 1].T != ".") && tables.Contains(x.Bare + "." + t[i + 2].Bare))
            {
                string bare = t[i + 2].Bare, flat = Flat(x.Bare, bare);
                t[i] = new('q', "[" + flat + "]");
                t.RemoveRange(i + 1, 2);
                // FROM/JOIN [S].[T] without an alias: [S.T] AS [T], so T.Col still names its columns.
                var next = t.ElementAtOrDefault(i + 1);
                if (flat != bare && i > 0 && (t[i - 1].Is("JOIN") || t[i - 1].Is("FROM") && !(i > 1 && t[i - 2].Is("DELETE")))
                    && (next == null || next.K == 'p' || next.K == 'w' && NoAlias.Contains(next.T)))
                    t.InsertRange(i + 1, [W("AS"), new('q', "[" + bare + "]")]);
            }
            else if ((x.Is("CONVERT") || x.Is("CAST")) && i + 1 < t.Count && t[i + 1].T == "(")
            {
                // CONVERT(type, expr [, style]) and CAST(expr AS type) -> CAST(expr AS sqlite-type)
                int end = Close(t, i + 1), d = 0;
                var cuts = new List<int>();
                for (int k = i + 2; k < end; k++)
                    if (t[k].T == "(") d++;
                    else if (t[k].T == ")") d--;
                    else if (d == 0 && (x.Is("CAST") ? t[k].Is("AS") : t[k].T == ",")) cuts.Add(k);
                if (cuts.Count == 0) continue;
                var (expr, type) = x.Is("CAST") ? (t[(i + 2)..cuts[^1]], t[cuts[^1] + 1]) : (t[(cuts[0] + 1)..(cuts.Count > 1 ? cuts[1] : end)], t[i + 2]);
                string st = type.Bare.ToLowerInvariant() switch
                {
                    "int" or "bigint" or "smallint" or "tinyint" or "bit" => "INTEGER",
                    "decimal" or "numeric" or "money" or "smallmoney" or "float" or "real" => "REAL",
                    "varbinary" or "binary" or "image" => "BLOB",
                    _ => "TEXT",
                };
                t.RemoveRange(i, end - i + 1);
                t.InsertRange(i, [W("CAST"), new('p', "("), .. expr, W("AS"), W(st), new('p', ")")]);
            }
        }
        // SELECT [DISTINCT] TOP (n) | TOP n ... -> SELECT ... LIMIT n, at the end of that SELECT (innermost first)
        for (int i = t.Count - 1; i >= 0; i--)
        {
            if (!t[i].Is("SELECT")) continue;
            int j = i + 1 + (At(t, i + 1, "DISTINCT") || At(t, i + 1, "ALL") ? 1 : 0);
            if (!At(t, j, "TOP")) continue;
            int e = t[j + 1].T == "(" ? Close(t, j + 1) : j + 1;
            var n = t[(j + 1)..(e + 1)];
            int k = e + 1;
            for (int d = 0; k < t.Count; k++)
                if (t[k].T == "(") d++;
                else if (t[k].T == ")" && d-- == 0 || t[k].T == ";" && d == 0) break;
            t.InsertRange(k, [W("LIMIT"), .. n]);
            t.RemoveRange(j, e + 1 - j);
        }
        // OFFSET x ROWS [FETCH NEXT|FIRST y ROWS ONLY] -> LIMIT y OFFSET x
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("OFFSET")) continue;
            int k = t.FindIndex(i, x => x.Is("ROWS") || x.Is("ROW"));
            if (k < 0) continue;
            var x0 = t[(i + 1)..k];
            List<Tok> y = [new('p', "-"), new('n', "1")];
            int end = k + 1;
            if (At(t, k + 1, "FETCH"))
            {
                int m = t.FindIndex(k + 3, x => x.Is("ROWS") || x.Is("ROW"));
                y = t[(k + 3)..m];
                end = m + 1 + (At(t, m + 1, "ONLY") ? 1 : 0);
            }
            t.RemoveRange(i, end - i);
            t.InsertRange(i, [W("LIMIT"), new('p', "("), .. y, new('p', ")"), W("OFFSET"), new('p', "("), .. x0, new('p', ")")]);
        }
        return t;
    }

    // X.nodes('p') [AS] A(c) -> json_each(XML_NODES(X, 'p')) AS A, whose rows' [value] is each
    // element's text, then A.c.value('p', 'type') -> XML_VALUE(A.value, 'p', 'type') and
    // A.c.nodes('p') likewise (X an xml variable or such an A.c).
    static void XmlNodes(List<Tok> t)
    {
        var nodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var m in new[] { "nodes", "value" })
            for (int i = 2; i + 3 < t.Count; i++)
            {
                if (!t[i].Is(m) || t[i - 1].T != "." || t[i + 1].T != "(" || t[i + 2].K != 's') continue;
                int s = i - 2, end = Close(t, i + 1);
                List<Tok> src = [t[s]];
                if (s >= 2 && t[s - 1].T == "." && t[s - 2].Name && nodes.Contains(t[s - 2].Bare + "." + t[s].Bare))
                    src = [t[s -= 2], new('p', "."), new('q', "[value]")];
                else if (m == "value" || !t[s].Var) continue;
                if (m == "value")
                {
                    var args = t[(i + 2)..end];
                    t.RemoveRange(s, end - s + 1);
                    t.InsertRange(s, [W("XML_VALUE"), new('p', "("), .. src, new('p', ","), .. args, new('p', ")")]);
                    continue;
                }
                int a = end + 1 + (At(t, end + 1, "AS") ? 1 : 0);
                if (a + 3 >= t.Count || t[a + 1].T != "(" || t[a + 3].T != ")") continue;
                nodes.Add(t[a].Bare + "." + t[a + 2].Bare);
                var (alias, path) = (t[a], t[i + 2]);
                t.RemoveRange(s, a + 4 - s);
                t.InsertRange(s, [W("json_each"), new('p', "("), W("XML_NODES"), new('p', "("), .. src, new('p', ","), path, new('p', ")"), new('p', ")"), W("AS"), alias]);
            }
    }

    // Words that can follow a table in a FROM clause and are not its alias.
    static readonly HashSet<string> NoAlias = new(StringComparer.OrdinalIgnoreCase)
    { "WHERE", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "ON", "ORDER", "GROUP", "HAVING", "UNION", "EXCEPT",
      "INTERSECT", "LIMIT", "OFFSET", "WINDOW", "SET", "VALUES", "SELECT", "INSERT", "UPDATE", "DELETE", "END", "ELSE", "IF", "RETURN", "DECLARE", "EXEC" };

    static string Flat(string schema, string name) => schema.Equals("dbo", StringComparison.OrdinalIgnoreCase) ? name : schema + "." + name;

    // CREATE TABLE / CREATE VIEW: tables as [S.T], views as TEMP views temp.[S.V], NOCASE strings.
    void Ddl(List<Tok> t)
    {
        if (t.Count < 3 || !t[0].Is("CREATE") || !(t[1].Is("TABLE") || t[1].Is("VIEW"))) return;
        bool view = t[1].Is("VIEW");
        bool q = t.Count > 4 && t[3].T == ".";
        string schema = q ? t[2].Bare : "dbo", name = q ? t[4].Bare : t[2].Bare;
        t.RemoveRange(2, q ? 3 : 1);
        if (view)
        {
            views.Add(schema + "." + name);
            t.Insert(1, W("TEMP"));
            t.Insert(3, new('q', "[" + schema + "." + name + "]"));
            return;
        }
        tables.Add(schema + "." + name);
        t.Insert(2, new('q', "[" + Flat(schema, name) + "]"));
        for (int i = 4; i < t.Count; i++)
        {
            if (t[i].Is("MAX") && t[i - 1].T == "(" && t.ElementAtOrDefault(i + 1)?.T == ")") t[i] = new('n', "-1"); // nvarchar(max) -> nvarchar(-1)
            if (t[i].Is("AS") && t[i - 1].Name && t[i - 2].T is "(" or "," && t.ElementAtOrDefault(i + 1)?.T == "(" && t.ElementAtOrDefault(i + 3)?.T == ")")
            { // [X] AS ([Y]): a computed column that repeats column Y takes Y's type
                int m = Enumerable.Range(4, i - 4).FirstOrDefault(j => t[j].Name && t[j - 1].T is "(" or "," && t[j].Bare.Equals(t[i + 2].Bare, StringComparison.OrdinalIgnoreCase));
                if (m > 0) t.InsertRange(i, t.GetRange(m + 1, t[m + 2].T == "(" ? Close(t, m + 2) - m : 1));
            }
            if (!(t[i - 1].Name && t[i - 2].T is "(" or "," && t[i].Bare.ToLowerInvariant() is "nvarchar" or "varchar" or "nchar" or "char" or "text" or "ntext" or "sysname" or "uniqueidentifier" or "xml")) continue;
            int k = i + 1 < t.Count && t[i + 1].T == "(" ? Close(t, i + 1) + 1 : i + 1;
            if (!At(t, k, "COLLATE")) t.InsertRange(k, [W("COLLATE"), W("NOCASE")]);
        }
    }

    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            int st = i;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
            if (c is 'N' or 'n' && i + 1 < n && s[i + 1] == '\'') { st = ++i; c = '\''; }
            if (c is '\'' or '[' or '"')
            {
                char close = c == '[' ? ']' : c;
                for (i++; i < n; i++)
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) i++; else break; }
                i = Math.Min(i + 1, n);
                r.Add(new(c == '\'' ? 's' : 'q', s[st..i]));
            }
            else if (char.IsDigit(c) || c == '.' && i + 1 < n && char.IsDigit(s[i + 1]))
            {
                if (c == '0' && i + 1 < n && s[i + 1] is 'x' or 'X') for (i += 2; i < n && Uri.IsHexDigit(s[i]); i++) ;
                else
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && s[i] is 'e' or 'E') for (i++; i < n && (char.IsDigit(s[i]) || s[i] is '+' or '-'); i++) ;
                }
                r.Add(new('n', s[st..i]));
            }
            else if (char.IsLetter(c) || c is '_' or '@' or '#')
            {
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '@' or '#' or '$')) i++;
                r.Add(new('w', s[st..i]));
            }
            else
            {
                var two = i + 1 < n ? s.Substring(i, 2) : "";
                i += two is "<=" or ">=" or "<>" or "!=" or "||" or "!<" or "!>" ? 2 : 1;
                r.Add(new('p', s[st..i]));
            }
        }
        return r;
    }
}

// Splits a token list into statements (see the top of this file).
class Parser(List<Tok> t)
{
    int i;
    static readonly HashSet<string> Starts = new(StringComparer.OrdinalIgnoreCase)
    { "DECLARE", "SET", "IF", "ELSE", "BEGIN", "END", "RETURN", "PRINT", "COMMIT", "ROLLBACK", "TRUNCATE", "EXEC", "EXECUTE", "SELECT", "INSERT", "UPDATE", "DELETE", "MERGE", "CREATE", "DROP", "ALTER" };

    Tok P(int o = 0) => i + o < t.Count ? t[i + o] : new Tok('p', "");

    public List<St> All() => Stmts(false);

    List<St> Stmts(bool block)
    {
        var l = new List<St>();
        while (i < t.Count)
        {
            if (P().T == ";") { i++; continue; }
            if (block && P().Is("END")) { i++; return l; }
            l.Add(Stmt());
        }
        if (block) throw new SqlErr(102, "Incorrect syntax: END expected.", 15);
        return l;
    }

    St Stmt()
    {
        var x = P();
        string w = x.K == 'w' ? x.T.ToUpperInvariant() : "";
        if (w == "BEGIN" && !(P(1).Is("TRAN") || P(1).Is("TRANSACTION"))) { i++; return new Block(Stmts(true)); }
        if (w == "IF")
        {
            int s = ++i;
            for (int d = 0; i < t.Count && !(d == 0 && P().K == 'w' && Starts.Contains(P().T)); i++)
                if (P().T == "(") d++; else if (P().T == ")") d--;
            var cond = t[s..i];
            var then = Stmt();
            while (P().T == ";") i++;
            St els = null;
            if (P().Is("ELSE")) { i++; els = Stmt(); }
            return new IfSt(cond, then, els);
        }
        if (w is "END" or "ELSE") throw new SqlErr(156, $"Incorrect syntax near the keyword '{x.T}'.", 15);
        var r = Rest(w);
        switch (w)
        {
            case "BEGIN" or "COMMIT" or "ROLLBACK" or "PRINT": return new Nop();
            case "SET": return r.Count > 2 && r[1].Var && r[2].T == "=" ? new SetV(r[1].T, r[3..]) : new Nop();
            case "RETURN": return new Ret(r[1..]);
            case "DECLARE":
                return new Decl(Split(r, 1, r.Count).Select(it =>
                {
                    int k = it.s + 1 + (r[it.s + 1].Is("AS") ? 1 : 0), e = r.FindIndex(k, it.e - k, z => z.T == "=");
                    return (r[it.s].T, SqlType.Parse(string.Join("", r[k..(e < 0 ? it.e : e)].Select(z => z.T))), e < 0 ? null : r[(e + 1)..it.e]);
                }).ToList());
            case "EXEC" or "EXECUTE":
                {
                    int k = 1;
                    string ret = null;
                    if (r[1].Var && r[2].T == "=") { ret = r[1].T; k = 3; }
                    int s = k;
                    while (k + 1 < r.Count && r[k + 1].T == ".") k += 2;
                    string proc = string.Join("", r[s..++k].Select(z => z.T));
                    var args = Split(r, k, r.Count).Select(a =>
                    {
                        var (s2, e2) = a;
                        string n = null;
                        if (r[s2].Var && s2 + 1 < e2 && r[s2 + 1].T == "=") { n = r[s2].T; s2 += 2; }
                        bool output = r[e2 - 1].Is("OUTPUT") || r[e2 - 1].Is("OUT");
                        return (n, r[s2..(output ? e2 - 1 : e2)], output);
                    }).ToList();
                    return new ExecSt(ret, proc, args);
                }
            case "SELECT" when r.Count > 2 && r[1].Var && r[2].T == "=":
                {
                    // SELECT @a = x, @b = y FROM ... -> SELECT x, y FROM ..., assigned from the last row
                    int end = r.Count, d = 0;
                    for (int k = 1; k < r.Count; k++)
                        if (r[k].T == "(") d++;
                        else if (r[k].T == ")") d--;
                        else if (d == 0 && (r[k].Is("FROM") || r[k].Is("WHERE") || r[k].Is("GROUP") || r[k].Is("ORDER") || r[k].Is("UNION"))) { end = k; break; }
                    var vars = new List<string>();
                    var q = new List<Tok> { r[0] };
                    foreach (var (s, e) in Split(r, 1, end))
                    {
                        if (q.Count > 1) q.Add(new('p', ","));
                        vars.Add(r[s].T);
                        q.AddRange(r[(s + 2)..e]);
                    }
                    q.AddRange(r[end..]);
                    return new SelAssign(vars, q);
                }
            default: return new Sql(r);
        }
    }

    // Ranges [s, e) of r between depth-0 commas.
    public static List<(int s, int e)> Split(List<Tok> r, int from, int to)
    {
        var l = new List<(int, int)>();
        int s = from, d = 0;
        for (int k = from; k < to; k++)
            if (r[k].T == "(") d++;
            else if (r[k].T == ")") d--;
            else if (d == 0 && r[k].T == ",") { l.Add((s, k)); s = k + 1; }
        if (to > s) l.Add((s, to));
        return l;
    }

    // The tokens of the statement starting at i, which is left after it (and after its ";").
    List<Tok> Rest(string kind)
    {
        int s = i, d = 0, cs = 0;
        bool seenSet = false, seenMain = false;
        for (i = s + 1; i < t.Count; i++)
        {
            var x = t[i];
            if (x.T == "(") d++;
            else if (x.T == ")") d--;
            else if (x.Is("CASE")) cs++;
            else if (x.Is("END") && cs > 0) cs--;
            else if (d == 0 && x.T == ";") { var r = t[s..i]; i++; return r; }
            else if (d == 0 && x.Is("VALUES")) seenMain = true;
            else if (d == 0 && cs == 0 && x.K == 'w' && Starts.Contains(x.T))
            {
                string w = x.T.ToUpperInvariant(), prev = t[i - 1].T.ToUpperInvariant();
                if (w == "SET" && kind == "UPDATE" && !seenSet) { seenSet = true; continue; }
                if (w == "SELECT" && prev is "UNION" or "ALL" or "EXCEPT" or "INTERSECT") continue;
                if (w is "INSERT" or "UPDATE" or "DELETE" && prev == "ON") continue;
                bool main = w is "SELECT" or "INSERT" or "UPDATE" or "DELETE" or "MERGE" || (w is "EXEC" or "EXECUTE" && kind == "INSERT");
                if (main && !seenMain && (kind == "WITH" || kind == "CREATE" && w == "SELECT" || kind == "INSERT" && w is "SELECT" or "EXEC" or "EXECUTE")) { seenMain = true; continue; }
                break;
            }
        }
        return t[s..i];
    }
}
