// Stands in for Microsoft SQL Server (language part): runs the T-SQL this project sends on SQLite files.
// A batch is tokenized, split into statements (T-SQL needs no ';'), IF/ELSE/BEGIN/END, DECLARE/SET/PRINT/RETURN are
// interpreted here, and each remaining statement is rewritten token by token into one SQLite statement.
// Decisions:
// - Each database is <folder>/<name>.db, created on first use; a three-part name attaches that file under its name.
// - Columns keep their declared T-SQL type (SQLite stores the declaration), so results carry SQL Server types;
//   datetimes are stored as ISO text "yyyy-MM-dd HH:mm:ss.fff", bits as 0/1, GUIDs as upper-case text.
// - Text columns get COLLATE NOCASE (SQL Server's default collation is case-insensitive).
// - T-SQL triggers (over inserted/deleted, possibly writing into another database, which SQLite triggers cannot)
//   are stored as T-SQL in the table __tsql_triggers of the table's file and run by this interpreter after each
//   INSERT/UPDATE/DELETE on that table; temporary SQLite triggers capture the rows into temp tables __insN/__delN
//   that stand for inserted/deleted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    class SqlError : Exception { public int Number; public SqlError(int n, string m) : base(m) { Number = n; } }
    class ResultSet { public List<string> Names, Decl; public List<object[]> Rows; }
    class DoneInfo { public int Cmd; public long Count; public bool Counted; }
    class DbChange { public string Name, Old; }
    class Ret : Exception { }

    enum K { Id, QId, Str, Num, Var, Op }
    class Tok
    {
        public K K; public string V; public int Pos;
        public bool Is(string w) => K == K.Id && string.Equals(V, w, StringComparison.OrdinalIgnoreCase);
        public bool IsOp(string o) => K == K.Op && V == o;
        public bool IsName => K == K.Id || K == K.QId;
    }

    abstract class Node { }
    class Stmt : Node { public List<Tok> T; public string Src; public bool Skip; public Dictionary<string, List<Tok>> Defaults; }
    class IfNode : Node { public List<Tok> Cond; public Node Then, Else; }
    class Block : Node { public List<Node> Items = new List<Node>(); }

    class Engine : IDisposable
    {
        readonly string folder;
        Db db;
        string mainDb;
        readonly HashSet<string> attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, object> vars;
        readonly Dictionary<string, string> varTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        List<object> outs;
        long rowCount;
        object identity;
        bool nocount;
        int trigDepth, quiet;

        public Engine(string folder, string database) { this.folder = folder; Open(database); }

        void Open(string name)
        {
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Length == 0) throw new SqlError(4060, "Cannot open database \"" + name + "\" requested by the login. The login failed.");
            db?.Dispose();
            db = new Db(Path.Combine(folder, name + ".db"));
            mainDb = name;
            attached.Clear();
            Prepare("main");
            Prepare("temp");
        }

        // Every file carries the table the stored T-SQL triggers live in.
        void Prepare(string schema) => db.Run("CREATE TABLE IF NOT EXISTS " + schema + ".__tsql_triggers(name TEXT COLLATE NOCASE PRIMARY KEY, tbl TEXT COLLATE NOCASE, events TEXT, body TEXT)");

        public void Reset(string database) { nocount = false; identity = null; rowCount = 0; if (!database.Equals(mainDb, StringComparison.OrdinalIgnoreCase)) Open(database); }
        public void Tran(string what) => db.Run(what);
        public void Interrupt() => db?.Interrupt();
        public void Dispose() => db?.Dispose();

        public void Execute(string sql, Dictionary<string, object> parameters, List<object> output)
        {
            outs = output;
            vars = parameters ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            varTypes.Clear();
            var nodes = Parse(Tokenize(sql), sql);
            FoldDefaults(nodes);
            try { foreach (var n in nodes) Exec(n); } catch (Ret) { }
        }

        // ---------------------------------------------------------------- tokens and statements

        static List<Tok> Tokenize(string s)
        {
            var r = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; continue; }
                int st = i;
                if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder(); i++;
                    while (i < n) { if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                    r.Add(new Tok { K = K.Str, V = sb.ToString(), Pos = st });
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var sb = new StringBuilder(); i++;
                    while (i < n) { if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                    r.Add(new Tok { K = K.QId, V = sb.ToString(), Pos = st });
                }
                else if (c == '@')
                {
                    i++; if (i < n && s[i] == '@') i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$')) i++;
                    r.Add(new Tok { K = K.Var, V = s.Substring(st, i - st), Pos = st });
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '.' || ((s[i] == '+' || s[i] == '-') && (s[i - 1] == 'e' || s[i - 1] == 'E')))) i++;
                    r.Add(new Tok { K = K.Num, V = s.Substring(st, i - st), Pos = st });
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
                    r.Add(new Tok { K = K.Id, V = s.Substring(st, i - st), Pos = st });
                }
                else
                {
                    string two = i + 1 < n ? s.Substring(i, 2) : "";
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||") { r.Add(new Tok { K = K.Op, V = two, Pos = st }); i += 2; }
                    else { r.Add(new Tok { K = K.Op, V = c.ToString(), Pos = st }); i++; }
                }
            }
            return r;
        }

        static readonly HashSet<string> Starts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "DROP", "IF", "ELSE", "BEGIN", "END", "DECLARE", "SET", "PRINT",
          "RETURN", "EXEC", "EXECUTE", "USE", "TRUNCATE", "COMMIT", "ROLLBACK", "WHILE" };

        // Where the statement starting at t[i] ends: at ';' or at the next statement keyword outside parentheses and CASE.
        static int StmtEnd(List<Tok> t, int i)
        {
            string k0 = t[i].V.ToUpperInvariant();
            if (k0 == "CREATE" && i + 1 < t.Count && (t[i + 1].Is("TRIGGER") || t[i + 1].Is("PROCEDURE") || t[i + 1].Is("PROC") || t[i + 1].Is("VIEW") || t[i + 1].Is("FUNCTION"))) return t.Count;
            int depth = 0, cases = 0;
            bool sawSelect = false, sawSet = false, sawValues = false, sawDrop = false, sawDml = false;
            for (int j = i + 1; j < t.Count; j++)
            {
                var x = t[j];
                if (x.IsOp("(")) depth++;
                else if (x.IsOp(")")) depth--;
                else if (x.IsOp(";") && depth == 0) return j;
                else if (x.Is("CASE")) cases++;
                else if (x.Is("END") && cases > 0) cases--;
                else if (x.Is("ELSE") && cases > 0) { }
                else if (x.Is("VALUES")) sawValues = true;
                else if (depth == 0 && x.K == K.Id && Starts.Contains(x.V))
                {
                    var p = t[j - 1];
                    if (x.Is("SELECT") && ((k0 == "INSERT" && !sawSelect && !sawValues) || p.Is("UNION") || p.Is("ALL") || p.Is("EXCEPT") || p.Is("INTERSECT"))) { sawSelect = true; continue; }
                    if (x.Is("SET") && k0 == "UPDATE" && !sawSet) { sawSet = true; continue; }
                    if (k0 == "WITH" && !sawDml && (x.Is("SELECT") || x.Is("INSERT") || x.Is("UPDATE") || x.Is("DELETE"))) { sawDml = true; k0 = x.V.ToUpperInvariant(); continue; } // WITH cte AS (…) SELECT
                    if (x.Is("DROP") && k0 == "ALTER" && !sawDrop) { sawDrop = true; continue; }
                    if (x.Is("SET") && k0 == "ALTER") continue;
                    return j;
                }
            }
            return t.Count;
        }

        static List<Node> Parse(List<Tok> t, string src)
        {
            var r = new List<Node>();
            int i = 0;
            while (i < t.Count) { var n = ParseNode(t, ref i, src); if (n != null) r.Add(n); }
            return r;
        }

        static Node ParseNode(List<Tok> t, ref int i, string src)
        {
            var x = t[i];
            if (x.IsOp(";")) { i++; return null; }
            if (x.Is("IF"))
            {
                int e = StmtEnd(t, i);
                var n = new IfNode { Cond = t.GetRange(i + 1, e - i - 1) };
                i = e;
                n.Then = Next(t, ref i, src);
                while (i < t.Count && t[i].IsOp(";")) i++;
                if (i < t.Count && t[i].Is("ELSE")) { i++; n.Else = Next(t, ref i, src); }
                return n;
            }
            if (x.Is("BEGIN") && !(i + 1 < t.Count && (t[i + 1].Is("TRAN") || t[i + 1].Is("TRANSACTION"))))
            {
                var b = new Block(); i++;
                while (i < t.Count && !t[i].Is("END")) { var n = ParseNode(t, ref i, src); if (n != null) b.Items.Add(n); }
                if (i >= t.Count) throw new SqlError(102, "Incorrect syntax near 'BEGIN'. END expected.");
                i++;
                return b;
            }
            if (x.Is("ELSE") || x.Is("END") || x.K != K.Id) throw new SqlError(102, "Incorrect syntax near '" + x.V + "'.");
            int end = StmtEnd(t, i);
            var s = new Stmt { T = t.GetRange(i, end - i) };
            s.Src = end < t.Count ? src.Substring(x.Pos, t[end].Pos - x.Pos) : src.Substring(x.Pos);
            i = end;
            return s;
        }

        static Node Next(List<Tok> t, ref int i, string src)
        {
            while (i < t.Count && t[i].IsOp(";")) i++;
            if (i >= t.Count) throw new SqlError(102, "Incorrect syntax near the end of the batch.");
            return ParseNode(t, ref i, src);
        }

        // ALTER TABLE t ADD CONSTRAINT n DEFAULT (x) FOR c after CREATE TABLE t in the same batch: SQLite cannot add a
        // default later, so the default goes into the CREATE (SIA_ImportJob, SynchronizationLog/Request scripts).
        static void FoldDefaults(List<Node> nodes)
        {
            var creates = new Dictionary<string, Stmt>(StringComparer.OrdinalIgnoreCase);
            foreach (var s in nodes.OfType<Stmt>())
            {
                var t = s.T;
                if (t.Count > 2 && t[0].Is("CREATE") && t[1].Is("TABLE")) creates[LastName(t, 2, out _)] = s;
                if (t.Count > 2 && t[0].Is("ALTER") && t[1].Is("TABLE"))
                {
                    int j; string name = LastName(t, 2, out j);
                    if (creates.TryGetValue(name, out var c) && j + 4 < t.Count && t[j].Is("ADD") && t[j + 1].Is("CONSTRAINT") && t[j + 3].Is("DEFAULT"))
                    {
                        int f = t.FindIndex(j, x => x.Is("FOR"));
                        if (f < 0 || f + 1 >= t.Count) continue;
                        (c.Defaults = c.Defaults ?? new Dictionary<string, List<Tok>>(StringComparer.OrdinalIgnoreCase))[t[f + 1].V] = t.GetRange(j + 4, f - j - 4);
                        s.Skip = true;
                    }
                }
            }
        }

        // The last part of a dotted name starting at t[i]; j is set to the token after it.
        static string LastName(List<Tok> t, int i, out int j)
        {
            string last = t[i].V; j = i + 1;
            while (j + 1 < t.Count && t[j].IsOp("."))
            {
                if (t[j + 1].IsOp(".")) { j++; continue; }
                last = t[j + 1].V; j += 2;
            }
            return last;
        }

        static List<string> Parts(List<Tok> t, int i, out int j)
        {
            var p = new List<string> { t[i].V }; j = i + 1;
            while (j + 1 < t.Count && t[j].IsOp("."))
            {
                if (t[j + 1].IsOp(".")) { p.Add(""); j++; continue; }
                if (!t[j + 1].IsName) break;
                p.Add(t[j + 1].V); j += 2;
            }
            return p;
        }

        // ---------------------------------------------------------------- execution

        void Exec(Node n)
        {
            if (n is Block b) { foreach (var x in b.Items) Exec(x); }
            else if (n is IfNode f) { if (Truth(f.Cond)) Exec(f.Then); else if (f.Else != null) Exec(f.Else); }
            else Stmt((Stmt)n);
        }

        bool Truth(List<Tok> cond) => Convert.ToInt64(Q("SELECT CASE WHEN " + Tr(cond, 0, cond.Count) + " THEN 1 ELSE 0 END").Data[0][0]) == 1;

        object Eval(List<Tok> t, int a, int b) { var r = Q("SELECT " + Tr(t, a, b)); return r.Data[0][0]; }

        Rows Q(string sql)
        {
            try { return db.Run(sql, p => vars.TryGetValue("@" + p.Substring(3), out var v) ? v : null); }
            catch (SqliteException e)
            {
                if (Environment.GetEnvironmentVariable("SQLSTANDIN_DEBUG") != null) Console.Error.WriteLine("failed: " + sql + "\n  " + e.Message);
                throw Map(e.Message);
            }
        }

        static SqlError Map(string m)
        {
            var x = Regex.Match(m, "^no such table: (?:\\w+\\.)?(.+)$");
            if (x.Success) return new SqlError(208, "Invalid object name '" + x.Groups[1].Value + "'.");
            x = Regex.Match(m, "^no such column: (.+)$");
            if (x.Success) return new SqlError(207, "Invalid column name '" + x.Groups[1].Value + "'.");
            x = Regex.Match(m, "^table (\\S+) already exists$");
            if (x.Success) return new SqlError(2714, "There is already an object named '" + x.Groups[1].Value + "' in the database.");
            x = Regex.Match(m, "near \"(.*)\": syntax error");
            if (x.Success) return new SqlError(102, "Incorrect syntax near '" + x.Groups[1].Value + "'.");
            // Other SQLite errors, such as UNIQUE or NOT NULL constraint failures, all become
            // number 50000 here; SQL Server reports its own numbers for these, such as 2627 or
            // 2601 for duplicate keys and 515 for a NULL written into a NOT NULL column.
            return new SqlError(50000, m);
        }

        void Emit(object o) { if (quiet == 0) outs.Add(o); }
        void Done(int cmd, long count) => Emit(new DoneInfo { Cmd = cmd, Count = count, Counted = !nocount });

        void Stmt(Stmt s)
        {
            if (s.Skip) return;
            var t = s.T;
            string k = t[0].V.ToUpperInvariant();
            switch (k)
            {
                case "SELECT":
                    if (t.Count > 2 && t[1].K == K.Var && t[2].IsOp("=")) { SelectAssign(t); return; }
                    var r = Q(Tr(t, 0, t.Count));
                    Emit(new ResultSet { Names = r.Names, Decl = r.Decl, Rows = r.Data });
                    rowCount = r.Data.Count;
                    Done(0xC1, r.Data.Count);
                    return;
                case "INSERT": case "UPDATE": case "DELETE": Dml(t, k); return;
                case "WITH": // a statement with a common table expression: run as it is
                    var w = Q(Tr(t, 0, t.Count));
                    if (w.Names.Count > 0) Emit(new ResultSet { Names = w.Names, Decl = w.Decl, Rows = w.Data });
                    rowCount = w.Names.Count > 0 ? w.Data.Count : w.Changes;
                    Done(w.Names.Count > 0 ? 0xC1 : 0xC5, rowCount);
                    return;
                case "CREATE": Create(s); return;
                case "ALTER": Alter(t); return;
                case "DROP": Drop(t); return;
                // TRUNCATE is a plain DELETE here, so the AUTOINCREMENT counter keeps its value
                // and new rows continue the old numbering, where SQL Server reseeds the identity
                // column.
                case "TRUNCATE": Q("DELETE FROM " + Tr(t, 2, t.Count)); return;
                case "DECLARE": Declare(t); return;
                case "SET":
                    if (t.Count > 2 && t[1].K == K.Var && t[2].IsOp("=")) { Var(t[1].V); vars[t[1].V] = Coerce(t[1].V, Eval(t, 3, t.Count)); }
                    else if (t.Count > 2 && t[1].Is("NOCOUNT")) nocount = t[2].Is("ON");
                    return; // other SET options change nothing here
                case "PRINT": Emit(Convert.ToString(Eval(t, 1, t.Count), CultureInfo.InvariantCulture)); return;
                case "RETURN": throw new Ret();
                case "USE":
                    var old = mainDb; Open(t[1].V); Emit(new DbChange { Name = mainDb, Old = old }); return;
                // BEGIN TRAN runs a SQLite BEGIN, which fails when a transaction is already open;
                // SQL Server allows nested BEGIN TRAN and counts each one in @@TRANCOUNT.
                case "BEGIN": Q("BEGIN"); return;
                case "COMMIT": Q("COMMIT"); return;
                case "ROLLBACK": Q("ROLLBACK"); return;
                case "EXEC": case "EXECUTE":
                    int j0 = 1;
                    if (t.Count > 3 && t[1].K == K.Var && t[2].IsOp("=")) j0 = 3;
                    // Every EXEC fails with 2812 here, even for system procedures such as
                    // sp_executesql that SQL Server always provides.
                    throw new SqlError(2812, "Could not find stored procedure '" + string.Join(".", Parts(t, j0, out _)) + "'.");
                // WHILE is split off as a statement of its own but reaches this error, so loops
                // fail here; SQL Server runs them.
                default: throw new SqlError(102, "Incorrect syntax near '" + t[0].V + "' (not supported by the SQL Server stand-in).");
            }
        }

        void Var(string name) { if (!vars.ContainsKey(name)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\"."); }

        // SELECT @a = x, @b = y [FROM ...]: the last row wins, no row leaves the variables as they were.
        void SelectAssign(List<Tok> t)
        {
            var names = new List<string>();
            var sql = new StringBuilder("SELECT ");
            int i = 1, depth = 0, start = 3;
            names.Add(t[1].V);
            for (i = 3; i <= t.Count; i++)
            {
                bool end = i == t.Count || (depth == 0 && (t[i].Is("FROM") || t[i].Is("WHERE") || t[i].Is("ORDER")));
                if (i < t.Count && t[i].IsOp("(")) depth++;
                if (i < t.Count && t[i].IsOp(")")) depth--;
                if (end || (depth == 0 && t[i].IsOp(",")))
                {
                    sql.Append(Tr(t, start, i));
                    if (end) { sql.Append(' ').Append(Tr(t, i, t.Count)); break; }
                    sql.Append(", ");
                    names.Add(t[i + 1].V); start = i + 3; i += 2;
                }
            }
            foreach (var n in names) Var(n);
            var r = Q(sql.ToString());
            if (r.Data.Count > 0) for (int c = 0; c < names.Count; c++) vars[names[c]] = Coerce(names[c], r.Data[r.Data.Count - 1][c]);
            rowCount = r.Data.Count;
        }

        // A value set into a DECLAREd datetime/int/bit variable takes that type, as SQL Server converts it.
        object Coerce(string name, object v)
        {
            if (!(v is string str) || !varTypes.TryGetValue(name, out var type)) return v;
            if (type.StartsWith("date") || type == "smalldatetime") return Db.ParseDate(str) ?? (object)str;
            // Only integer strings and 'true' are converted here: 'false' and other text stay
            // strings, and '5' stays 5 in a bit; SQL Server gives 0 for 'false', 1 for any
            // non-zero bit value, and a conversion error for other text.
            if (type.EndsWith("int") || type == "bit") return long.TryParse(str.Trim(), out var l) ? l : str.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1L : (object)str;
            return v;
        }

        void Declare(List<Tok> t)
        {
            int i = 1;
            while (i < t.Count)
            {
                string name = t[i].V; i++;
                if (i < t.Count && t[i].Is("AS")) i++;
                if (i < t.Count && t[i].Is("TABLE")) throw new SqlError(50000, "Table variables are not supported by the SQL Server stand-in.");
                string type = t[i++].V.ToLowerInvariant();
                if (i < t.Count && t[i].IsOp("(")) i = Match(t, i) + 1;
                object v = null;
                if (i < t.Count && t[i].IsOp("="))
                {
                    int e = i + 1, d = 0;
                    while (e < t.Count && !(d == 0 && t[e].IsOp(","))) { if (t[e].IsOp("(")) d++; if (t[e].IsOp(")")) d--; e++; }
                    v = Eval(t, i + 1, e); i = e;
                }
                varTypes[name] = type;
                vars[name] = Coerce(name, v);
                if (i < t.Count && t[i].IsOp(",")) i++;
            }
        }

        // INSERT/UPDATE/DELETE: OUTPUT inserted.x becomes RETURNING x; T-SQL triggers of the table run afterwards.
        void Dml(List<Tok> t, string k)
        {
            t = new List<Tok>(t);
            if (k == "DELETE" && !t[1].Is("FROM") && !t[1].Is("TOP")) t.Insert(1, new Tok { K = K.Id, V = "FROM" });
            int ni = k == "UPDATE" ? 1 : 2;
            if (k == "INSERT" && !t[1].Is("INTO")) ni = 1;
            List<Tok> returning = null;
            int o = t.FindIndex(x => x.Is("OUTPUT"));
            if (o > 0)
            {
                int e = o + 1;
                while (e < t.Count && !(t[e].Is("VALUES") || t[e].Is("SELECT") || t[e].Is("FROM") || t[e].Is("WHERE") || t[e].Is("DEFAULT"))) e++;
                returning = t.GetRange(o + 1, e - o - 1);
                for (int q = returning.Count - 2; q >= 0; q--)
                    if ((returning[q].Is("inserted") || returning[q].Is("deleted")) && returning[q + 1].IsOp(".")) returning.RemoveRange(q, 2);
                t.RemoveRange(o, e - o);
            }
            var parts = Parts(t, ni, out _);
            string schema = SchemaOf(parts), table = parts[parts.Count - 1];
            var sql = Tr(t, 0, t.Count) + (returning != null ? " RETURNING " + Tr(returning, 0, returning.Count) : "");

            var triggers = db.Run("SELECT body FROM " + schema + ".__tsql_triggers WHERE tbl = @p_t AND events LIKE @p_e",
                p => p == "@p_t" ? table : (object)("%" + k + "%")).Data.Select(x => (string)x[0]).ToList();
            int d = trigDepth + 1;
            var cols = db.Run("SELECT name, type FROM pragma_table_info(@p_t, '" + schema.Trim('"') + "')", p => table).Data;
            if (triggers.Count > 0)
            {
                var list = string.Join(",", cols.Select(c => "\"" + c[0] + "\""));
                foreach (var tmp in new[] { "__ins", "__del" })
                {
                    db.Run("DROP TABLE IF EXISTS temp." + tmp + d);
                    db.Run("CREATE TEMP TABLE " + tmp + d + " AS SELECT " + list + " FROM " + schema + ".\"" + table + "\" WHERE 0");
                }
                string ev = k == "INSERT" ? "INSERT" : k == "UPDATE" ? "UPDATE" : "DELETE";
                string body = (k != "DELETE" ? "INSERT INTO __ins" + d + " VALUES (" + string.Join(",", cols.Select(c => "NEW.\"" + c[0] + "\"")) + ");" : "")
                    + (k != "INSERT" ? "INSERT INTO __del" + d + " VALUES (" + string.Join(",", cols.Select(c => "OLD.\"" + c[0] + "\"")) + ");" : "");
                db.Run("CREATE TEMP TRIGGER __cap" + d + " AFTER " + ev + " ON " + schema + ".\"" + table + "\" BEGIN " + body + " END");
            }
            Rows r;
            try { r = Q(sql); }
            finally { if (triggers.Count > 0) db.Run("DROP TRIGGER IF EXISTS temp.__cap" + d); }
            // Only the outermost INSERT records identity, so @@IDENTITY behaves like
            // SCOPE_IDENTITY here, while SQL Server's @@IDENTITY also sees inserts made by
            // triggers; the rowid is also taken for a table without an IDENTITY column, where SQL
            // Server keeps the previous value.
            if (k == "INSERT" && trigDepth == 0) identity = db.LastRowId;
            if (returning != null) Emit(new ResultSet { Names = r.Names, Decl = r.Decl, Rows = r.Data });
            long count = r.Changes;
            Normalize(schema, table, cols);
            if (triggers.Count > 0)
            {
                var saved = vars; bool savedNc = nocount;
                // While quiet is above zero nothing is emitted, so a trigger body's result sets,
                // PRINT text and done counts are lost; SQL Server passes a trigger's PRINT
                // messages and result sets to the client.
                trigDepth = d; quiet++;
                try
                {
                    // T-SQL triggers run here only when the statement changed rows; SQL Server
                    // fires an AFTER trigger once per statement even when no row is affected.
                    if (count > 0)
                        foreach (var body in triggers)
                        {
                            vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                            var nodes = Parse(Tokenize(body), body);
                            FoldDefaults(nodes);
                            try { foreach (var n in nodes) Exec(n); } catch (Ret) { }
                        }
                }
                finally
                {
                    vars = saved; nocount = savedNc; trigDepth = d - 1; quiet--;
                    db.Run("DROP TABLE IF EXISTS temp.__ins" + d); db.Run("DROP TABLE IF EXISTS temp.__del" + d);
                }
            }
            rowCount = count;
            Done(k == "INSERT" ? 0xC3 : k == "DELETE" ? 0xC4 : 0xC5, count);
        }

        // Values SQL Server would convert on the way in: culture-formatted date strings into datetime columns, 'True'/'False'
        // and any non-zero number into bit (1).
        const string IsoGlob = "[0-9][0-9][0-9][0-9]-[0-9][0-9]-[0-9][0-9] [0-9][0-9]:[0-9][0-9]:[0-9][0-9].[0-9][0-9][0-9]";

        void Normalize(string schema, string table, List<object[]> cols)
        {
            foreach (var c in cols)
            {
                var type = ((string)c[1] ?? "").ToLowerInvariant();
                string q = schema + ".\"" + table + "\"", n = "\"" + c[0] + "\"";
                if (type.StartsWith("datetime") || type == "date" || type == "smalldatetime")
                    Q("UPDATE " + q + " SET " + n + " = TODT(" + n + ") WHERE typeof(" + n + ") = 'text' AND " + n + " NOT GLOB '" + IsoGlob + "'");
                else if (type == "bit")
                    Q("UPDATE " + q + " SET " + n + " = CASE WHEN typeof(" + n + ") = 'text' THEN lower(trim(" + n + ")) IN ('true','1') ELSE " + n + " <> 0 END WHERE typeof(" + n + ") = 'text' OR " + n + " NOT IN (0, 1)");
            }
        }

        void Create(Stmt s)
        {
            var t = s.T;
            int i = 1;
            if (t[i].Is("UNIQUE")) i++;
            if (t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED")) i++;
            string what = t[i].V.ToUpperInvariant();
            if (what == "TABLE") { CreateTable(t, i + 1, s.Defaults); return; }
            if (what == "INDEX")
            {
                // CREATE [UNIQUE] [NON]CLUSTERED INDEX n ON t (cols) [INCLUDE (..)] [WITH (..)] [ON [PRIMARY]]
                int on = t.FindIndex(x => x.Is("ON")), p = t.FindIndex(on, x => x.IsOp("(")), m = Match(t, p);
                var parts = Parts(t, on + 1, out _);
                string schema = SchemaOf(parts);
                Q("CREATE " + (t[1].Is("UNIQUE") ? "UNIQUE " : "") + "INDEX " + schema + ".\"" + t[i + 1].V + "\" ON \"" + parts.Last() + "\" (" + Tr(t, p + 1, m) + ")");
                return;
            }
            // CREATE DATABASE also succeeds here when the file already exists, where SQL Server
            // fails with error 1801.
            if (what == "DATABASE") { new Db(Path.Combine(folder, t[i + 1].V + ".db")).Dispose(); return; }
            if (what == "TRIGGER")
            {
                // CREATE TRIGGER name ON table {AFTER|FOR} INSERT,UPDATE,DELETE AS body -> kept as T-SQL, run by Dml().
                string name = LastName(t, i + 1, out int j);
                if (!t[j].Is("ON")) throw new SqlError(102, "Incorrect syntax near '" + t[j].V + "'.");
                var parts = Parts(t, j + 1, out int a);
                string schema = SchemaOf(parts);
                int asIdx = t.FindIndex(a, x => x.Is("AS"));
                var events = string.Join(",", t.GetRange(a, asIdx - a).Where(x => x.Is("INSERT") || x.Is("UPDATE") || x.Is("DELETE")).Select(x => x.V.ToUpperInvariant()));
                if (t[a].Is("INSTEAD")) throw new SqlError(50000, "INSTEAD OF triggers are not supported by the SQL Server stand-in.");
                string body = s.Src.Substring(t[asIdx + 1].Pos - t[0].Pos);
                if (db.Scalar("SELECT count(*) FROM " + schema + ".__tsql_triggers WHERE name = @p_n", p => name) is long c && c > 0)
                    throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
                db.Run("INSERT INTO " + schema + ".__tsql_triggers(name, tbl, events, body) VALUES (@p_n, @p_t, @p_e, @p_b)",
                    p => p == "@p_n" ? name : p == "@p_t" ? parts.Last() : p == "@p_e" ? events : (object)body);
                return;
            }
            // CREATE VIEW, PROCEDURE, FUNCTION and SCHEMA all end in this error, though SQL Server
            // creates them.
            throw new SqlError(50000, "CREATE " + what + " is not supported by the SQL Server stand-in.");
        }

        static readonly HashSet<string> TypeNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "int", "bigint", "smallint", "tinyint", "bit", "datetime", "datetime2", "smalldatetime", "date", "time", "float", "real", "decimal", "numeric",
          "money", "smallmoney", "uniqueidentifier", "nvarchar", "varchar", "nchar", "char", "text", "ntext", "varbinary", "binary", "image", "xml" };

        void CreateTable(List<Tok> t, int i, Dictionary<string, List<Tok>> defaults)
        {
            var parts = Parts(t, i, out int p);
            string schema = SchemaOf(parts), name = parts.Last();
            bool temp = name.StartsWith("#");
            int m = Match(t, p);
            // items split at commas, and before a CONSTRAINT … PRIMARY KEY that lacks its comma (SIA_Jobs, SIA_MigrationHistory)
            var items = new List<List<Tok>> { new List<Tok>() };
            int depth = 0;
            for (int j = p + 1; j < m; j++)
            {
                var x = t[j];
                if (x.IsOp("(")) depth++;
                if (x.IsOp(")")) depth--;
                if (depth == 0 && x.IsOp(",")) { items.Add(new List<Tok>()); continue; }
                if (depth == 0 && x.Is("CONSTRAINT") && items.Last().Count > 0 && j + 2 < m && (t[j + 2].Is("PRIMARY") || t[j + 2].Is("UNIQUE") || t[j + 2].Is("FOREIGN") || t[j + 2].Is("CHECK")))
                    items.Add(new List<Tok>());
                items.Last().Add(x);
            }
            var defs = new List<string>();
            bool identity = items.Any(it => it.Any(x => x.Is("IDENTITY")));
            foreach (var it in items.Where(x => x.Count > 0))
            {
                int s0 = it[0].Is("CONSTRAINT") ? 2 : 0;
                if (it[s0].Is("PRIMARY") || it[s0].Is("UNIQUE") || it[s0].Is("FOREIGN") || it[s0].Is("CHECK"))
                {
                    // Any IDENTITY column becomes the SQLite key, so a table's own PRIMARY KEY on
                    // other or several columns is dropped; SQL Server lets an IDENTITY column
                    // stand apart from the key.
                    if (identity && it[s0].Is("PRIMARY")) continue; // the IDENTITY column already is the key
                    defs.Add(TableConstraint(it, s0));
                }
                else defs.Add(Column(it, defaults));
            }
            Q("CREATE " + (temp ? "TEMP " : "") + "TABLE " + (temp ? "" : schema + ".") + "\"" + name + "\" (" + string.Join(", ", defs) + ")");
        }

        string TableConstraint(List<Tok> it, int s0)
        {
            var k = new List<Tok>();
            for (int j = s0; j < it.Count; j++)
            {
                if (it[j].Is("CLUSTERED") || it[j].Is("NONCLUSTERED")) continue;
                if (it[j].Is("WITH") && j + 1 < it.Count && it[j + 1].IsOp("(")) { j = Match(it, j + 1); continue; }
                if (it[j].Is("ON") && j + 1 < it.Count && (it[j + 1].Is("PRIMARY") || it[j + 1].K == K.QId)) { j++; continue; }
                k.Add(it[j]);
            }
            return Tr(k, 0, k.Count);
        }

        // One column definition: declared T-SQL type kept (unbracketed), IDENTITY -> INTEGER PRIMARY KEY AUTOINCREMENT,
        // text types COLLATE NOCASE, folded defaults added.
        string Column(List<Tok> it, Dictionary<string, List<Tok>> defaults)
        {
            string col = it[0].V;
            int j = 1;
            var type = new StringBuilder();
            if (j < it.Count && (it[j].K == K.Id || it[j].K == K.QId) && !it[j].Is("IDENTITY"))
            {
                type.Append(it[j].V); j++;
                if (j < it.Count && it[j].IsOp("("))
                {
                    // SQLite takes only numbers in a type's parentheses: (max) is kept as the word "max"
                    int e = Match(it, j); string arg = string.Join("", it.GetRange(j + 1, e - j - 1).Select(x => x.V));
                    type.Append(arg.Equals("max", StringComparison.OrdinalIgnoreCase) ? " max" : "(" + arg + ")"); j = e + 1;
                }
            }
            bool isText = Regex.IsMatch(type.ToString(), "char|text", RegexOptions.IgnoreCase), ident = false, collate = false;
            var rest = new List<Tok>();
            for (; j < it.Count; j++)
            {
                var x = it[j];
                // The seed and increment inside IDENTITY(...) are skipped, so numbering starts at
                // 1 and steps by 1 here, while SQL Server honours values such as IDENTITY(100,
                // 10); the declared type also becomes INTEGER, which the catalog reports as int
                // even for a bigint column.
                if (x.Is("IDENTITY")) { ident = true; if (j + 1 < it.Count && it[j + 1].IsOp("(")) j = Match(it, j + 1); continue; }
                if (x.Is("CLUSTERED") || x.Is("NONCLUSTERED") || x.Is("ROWGUIDCOL")) continue;
                if (x.Is("PRIMARY") && it.Any(y => y.Is("IDENTITY"))) { j++; continue; } // IDENTITY already makes it the key
                if (x.Is("CONSTRAINT") && j + 2 < it.Count && it[j + 2].Is("DEFAULT")) { j++; continue; }
                if (x.Is("COLLATE")) collate = true;
                if (x.Is("DEFAULT") && j + 2 < it.Count && it[j + 1].K == K.Id && it[j + 2].IsOp("(")) // DEFAULT getdate(): SQLite takes a call only in parentheses
                {
                    int e = Match(it, j + 2);
                    rest.Add(x); rest.Add(new Tok { K = K.Op, V = "(" }); rest.AddRange(it.GetRange(j + 1, e - j)); rest.Add(new Tok { K = K.Op, V = ")" });
                    j = e; continue;
                }
                rest.Add(x);
            }
            var sb = new StringBuilder("\"" + col + "\" ");
            if (ident) sb.Append("INTEGER PRIMARY KEY AUTOINCREMENT");
            else sb.Append(type);
            // NOCASE folds only ASCII letters, so accented and other non-ASCII text still compares
            // case-sensitively here, unlike SQL Server's case-insensitive collations.
            if (isText && !collate) sb.Append(" COLLATE NOCASE");
            if (rest.Count > 0) sb.Append(' ').Append(Tr(rest, 0, rest.Count));
            if (defaults != null && defaults.TryGetValue(col, out var dv)) sb.Append(" DEFAULT (").Append(Tr(dv, 0, dv.Count)).Append(')');
            return sb.ToString();
        }

        void Alter(List<Tok> t)
        {
            if (!t[1].Is("TABLE")) throw new SqlError(50000, "ALTER " + t[1].V + " is not supported by the SQL Server stand-in.");
            var parts = Parts(t, 2, out int j);
            string schema = SchemaOf(parts), table = parts.Last(), q = schema + ".\"" + table + "\"";
            if (t[j].Is("ADD"))
            {
                if (t[j + 1].Is("CONSTRAINT") && j + 3 < t.Count && t[j + 3].Is("DEFAULT"))
                {
                    throw new SqlError(50000, "The SQL Server stand-in adds a DEFAULT constraint only in the batch that creates the table.");
                }
                if (t[j + 1].Is("CONSTRAINT") || t[j + 1].Is("PRIMARY") || t[j + 1].Is("FOREIGN") || t[j + 1].Is("UNIQUE")) return; // keys are not enforced by the stand-in
                int start = j + 1, d = 0;
                for (int i = start; i <= t.Count; i++)
                {
                    if (i < t.Count && t[i].IsOp("(")) d++;
                    if (i < t.Count && t[i].IsOp(")")) d--;
                    if (i == t.Count || (d == 0 && t[i].IsOp(",")))
                    {
                        Q("ALTER TABLE " + q + " ADD COLUMN " + Column(t.GetRange(start, i - start), null));
                        start = i + 1;
                    }
                }
                return;
            }
            if (t[j].Is("DROP") && t[j + 1].Is("COLUMN")) { Q("ALTER TABLE " + q + " DROP COLUMN \"" + t[j + 2].V + "\""); return; }
            // DROP CONSTRAINT does nothing here, even for a name that does not exist, where SQL
            // Server raises an error.
            if (t[j].Is("DROP") && t[j + 1].Is("CONSTRAINT")) return;
            throw new SqlError(50000, "This ALTER TABLE form is not supported by the SQL Server stand-in.");
        }

        void Drop(List<Tok> t)
        {
            string what = t[1].V.ToUpperInvariant();
            int i = 2;
            bool ifExists = t.Count > 3 && t[2].Is("IF") && t[3].Is("EXISTS");
            if (ifExists) i = 4;
            while (i < t.Count)
            {
                var parts = Parts(t, i, out int j);
                string name = parts.Last(), schema = SchemaOf(parts);
                if (what == "TRIGGER")
                {
                    var r = db.Run("DELETE FROM " + schema + ".__tsql_triggers WHERE name = @p_n", p => name);
                    if (r.Changes == 0 && !ifExists) throw new SqlError(3701, "Cannot drop the trigger '" + name + "', because it does not exist or you do not have permission.");
                }
                else if (what == "TABLE")
                {
                    if (db.Scalar("SELECT count(*) FROM " + schema + ".sqlite_master WHERE type='table' AND name = @p_n COLLATE NOCASE", p => name) is long c && c == 0)
                    {
                        if (!ifExists) throw new SqlError(3701, "Cannot drop the table '" + name + "', because it does not exist or you do not have permission.");
                    }
                    else
                    {
                        Q("DROP TABLE " + schema + ".\"" + name + "\"");
                        db.Run("DELETE FROM " + schema + ".__tsql_triggers WHERE tbl = @p_n", p => name);
                    }
                }
                else if (what == "INDEX") Q("DROP INDEX " + (ifExists ? "IF EXISTS " : "") + schema + ".\"" + name + "\"");
                else throw new SqlError(50000, "DROP " + what + " is not supported by the SQL Server stand-in.");
                i = j;
                if (i < t.Count && t[i].IsOp(",")) i++; else break;
            }
        }

        // ---------------------------------------------------------------- names and catalog

        // The schema of a one-, two- or three-part table name; #names are temporary tables.
        string SchemaOf(List<string> parts) => parts.Last().StartsWith("#") ? "temp" : parts.Count >= 3 ? Schema(parts[parts.Count - 3]) : "main";

        // The SQLite schema a database name maps to: main for the connection's database, else the attached file.
        string Schema(string dbName)
        {
            if (string.IsNullOrEmpty(dbName) || dbName.Equals(mainDb, StringComparison.OrdinalIgnoreCase)) return "main";
            if (dbName.Equals("tempdb", StringComparison.OrdinalIgnoreCase)) return "temp";
            if (!attached.Contains(dbName))
            {
                if (dbName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) throw new SqlError(911, "Database '" + dbName + "' does not exist.");
                db.Run("ATTACH DATABASE @p_f AS \"" + dbName + "\"", p => Path.Combine(folder, dbName + ".db"));
                attached.Add(dbName);
                Prepare("\"" + dbName + "\"");
            }
            return "\"" + dbName + "\"";
        }

        static string User(string n = "name") => n + " NOT LIKE 'sqlite%' AND " + n + " NOT LIKE '\\_\\_%' ESCAPE '\\'";
        static readonly string UserTables = User();

        // sys.tables, sys.objects, sysdatabases, INFORMATION_SCHEMA.TABLES/COLUMNS as subqueries over the SQLite catalog.
        string Catalog(string obj, string dbName, bool information = false)
        {
            string s = Schema(dbName);
            switch (obj.ToLowerInvariant())
            {
                case "tables":
                    // Only these four columns exist here; SQL Server's sys.tables also has columns
                    // such as schema_id and create_date, which fail here as invalid column names.
                    return "(SELECT name COLLATE NOCASE AS name, rowid AS object_id, 'U' AS type, 'USER_TABLE' AS type_desc FROM " + s + ".sqlite_master WHERE type='table' AND " + UserTables + ")";
                case "objects":
                    return "(SELECT name COLLATE NOCASE AS name, rowid AS object_id, CASE type WHEN 'view' THEN 'V' WHEN 'index' THEN 'IX' ELSE 'U' END AS type FROM " + s + ".sqlite_master WHERE type IN ('table','view') AND " + UserTables
                        + " UNION ALL SELECT name, -rowid, 'TR' FROM " + s + ".__tsql_triggers)";
                case "columns" when !information:
                    return "(SELECT p.name COLLATE NOCASE AS name, m.rowid AS object_id, p.cid + 1 AS column_id, p.type AS type_name FROM " + s + ".sqlite_master m JOIN pragma_table_info(m.name, '" + s.Trim('"') + "') p WHERE m.type = 'table' AND " + User("m.name") + ")";
                case "sysdatabases": case "databases":
                    // The list is master plus the .db files in the folder; SQL Server also lists
                    // tempdb, model and msdb, and dbid here is only the position in this list, not
                    // the server's database id.
                    var names = new[] { "master" }.Concat(Directory.GetFiles(folder, "*.db").Select(Path.GetFileNameWithoutExtension)).Distinct(StringComparer.OrdinalIgnoreCase);
                    return "(SELECT column1 COLLATE NOCASE AS name, column2 AS dbid FROM (VALUES " + string.Join(",", names.Select((n, k) => "('" + n.Replace("'", "''") + "'," + (k + 1) + ")")) + "))";
                case "columns":
                    var dbn = "'" + (dbName ?? mainDb).Replace("'", "''") + "'";
                    return "(SELECT " + dbn + " AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, "
                        + "p.dflt_value AS COLUMN_DEFAULT, CASE WHEN p.\"notnull\" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, "
                        + "CASE WHEN lower(p.type) = 'integer' THEN 'int' ELSE replace(lower(CASE WHEN instr(p.type,'(') > 0 THEN substr(p.type, 1, instr(p.type,'(') - 1) ELSE p.type END), ' max', '') END COLLATE NOCASE AS DATA_TYPE, "
                        + "CASE WHEN lower(p.type) LIKE '% max' THEN -1 WHEN instr(p.type,'(') > 0 THEN CAST(substr(p.type, instr(p.type,'(') + 1) AS INTEGER) END AS CHARACTER_MAXIMUM_LENGTH "
                        + "FROM " + s + ".sqlite_master m JOIN pragma_table_info(m.name, '" + s.Trim('"') + "') p WHERE m.type IN ('table','view') AND " + User("m.name") + ")";
                case "information_schema_tables":
                    return "(SELECT '" + (dbName ?? mainDb).Replace("'", "''") + "' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name COLLATE NOCASE AS TABLE_NAME, CASE type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE FROM "
                        + s + ".sqlite_master WHERE type IN ('table','view') AND " + UserTables + ")";
                case "key_column_usage": case "table_constraints": // primary keys (PK_<table>) and foreign keys (FK_<table>_<column>)
                    string kFrom = " FROM " + s + ".sqlite_master m JOIN pragma_", kWhere = "(m.name, '" + s.Trim('"') + "') k WHERE m.type = 'table' AND " + User("m.name");
                    return obj.ToLowerInvariant() == "table_constraints"
                        ? "(SELECT DISTINCT 'PK_' || m.name AS CONSTRAINT_NAME, m.name COLLATE NOCASE AS TABLE_NAME, 'PRIMARY KEY' AS CONSTRAINT_TYPE" + kFrom + "table_info" + kWhere + " AND k.pk > 0"
                            + " UNION SELECT 'FK_' || m.name || '_' || k.\"from\", m.name, 'FOREIGN KEY'" + kFrom + "foreign_key_list" + kWhere + ")"
                        : "(SELECT 'PK_' || m.name AS CONSTRAINT_NAME, m.name COLLATE NOCASE AS TABLE_NAME, k.name COLLATE NOCASE AS COLUMN_NAME, k.pk AS ORDINAL_POSITION" + kFrom + "table_info" + kWhere + " AND k.pk > 0"
                            + " UNION ALL SELECT 'FK_' || m.name || '_' || k.\"from\", m.name, k.\"from\", k.seq + 1" + kFrom + "foreign_key_list" + kWhere + ")";
            }
            throw new SqlError(208, "Invalid object name '" + obj + "'.");
        }

        string Name(List<string> p, List<Tok> t, int first)
        {
            if (trigDepth > 0 && (p[0].Equals("inserted", StringComparison.OrdinalIgnoreCase) || p[0].Equals("deleted", StringComparison.OrdinalIgnoreCase)))
            {
                p = new List<string>(p);
                string tmp = (p[0].ToLowerInvariant() == "inserted" ? "__ins" : "__del") + trigDepth;
                return p.Count == 1 ? tmp : tmp + "." + Qn(p[1]);
            }
            if (p.Count == 4) p = p.GetRange(1, 3); // linked server name: this server
            if (p.Count == 1 && p[0].Equals("sysdatabases", StringComparison.OrdinalIgnoreCase)) return Catalog("sysdatabases", null);
            if (p.Count == 3)
            {
                if (p[1].Equals("sys", StringComparison.OrdinalIgnoreCase) || p[2].Equals("sysdatabases", StringComparison.OrdinalIgnoreCase)) return Catalog(p[2], p[0]);
                if (p[1].Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)) return Catalog(p[2].Equals("tables", StringComparison.OrdinalIgnoreCase) ? "information_schema_tables" : p[2], p[0], true);
                return Schema(p[0]) + "." + Qn(p[2]);
            }
            if (p.Count == 2)
            {
                if (p[0].Equals("dbo", StringComparison.OrdinalIgnoreCase)) return Qn(p[1]);
                if (p[0].Equals("sys", StringComparison.OrdinalIgnoreCase)) return Catalog(p[1], null);
                if (p[0].Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)) return Catalog(p[1].Equals("tables", StringComparison.OrdinalIgnoreCase) ? "information_schema_tables" : p[1], null, true);
                return Qn(p[0]) + "." + Qn(p[1]);
            }
            return t[first].K == K.QId || p[0].StartsWith("#") ? Qn(p[0]) : p[0]; // #temp tables need quotes in SQLite
        }

        static string Qn(string n) => n == "*" ? n : "\"" + n.Replace("\"", "\"\"") + "\"";

        static int Match(List<Tok> t, int i)
        {
            int d = 0;
            for (int j = i; j < t.Count; j++) { if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")") && --d == 0) return j; }
            throw new SqlError(102, "Incorrect syntax: missing ')'.");
        }

        static List<int[]> Args(List<Tok> t, int a, int b)
        {
            var r = new List<int[]>();
            int d = 0, s = a;
            for (int j = a; j < b; j++)
            {
                if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")")) d--;
                else if (d == 0 && t[j].IsOp(",")) { r.Add(new[] { s, j }); s = j + 1; }
            }
            if (b > a) r.Add(new[] { s, b });
            return r;
        }

        static string Lit(string s) => "'" + s.Replace("'", "''") + "'";

        static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "NOLOCK", "ROWLOCK", "UPDLOCK", "READPAST", "HOLDLOCK", "READUNCOMMITTED", "TABLOCK", "PAGLOCK", "XLOCK", "INDEX" };
        static bool IsHint(List<Tok> t, int a, int b) => b > a && t[a].IsName && Hints.Contains(t[a].V);

        // ---------------------------------------------------------------- the statement rewriter

        string Tr(List<Tok> t, int a, int b)
        {
            var sb = new StringBuilder();
            string limit = null;
            for (int i = a; i < b; i++)
            {
                var k = t[i];
                sb.Append(' ');
                if (k.IsOp("("))
                {
                    int m = Match(t, i);
                    if (!IsHint(t, i + 1, m)) sb.Append('(').Append(Tr(t, i + 1, m)).Append(')'); // (NOLOCK) dropped
                    i = m; continue;
                }
                if (k.Is("WITH") && i + 1 < b && t[i + 1].IsOp("(") && IsHint(t, i + 2, Match(t, i + 1))) { i = Match(t, i + 1); continue; } // WITH (NOLOCK)
                if (k.Is("TOP")) // TOP n / TOP(n) -> LIMIT n at the end of this SELECT
                {
                    if (t[i + 1].IsOp("(")) { int m = Match(t, i + 1); limit = Tr(t, i + 2, m); i = m; } else limit = t[++i].V;
                    continue;
                }
                // Every COLLATE clause becomes NOCASE and the collation name is skipped, so a
                // case-sensitive collation such as Latin1_General_CS_AS compares
                // case-insensitively here, unlike in SQL Server.
                if (k.Is("COLLATE")) { sb.Append("COLLATE NOCASE"); i++; continue; }
                if (k.Is("OFFSET") && i + 2 < b && t[i + 2].Is("ROWS")) // OFFSET n ROWS FETCH NEXT m ROWS ONLY -> LIMIT m OFFSET n
                {
                    string off = Tr(t, i + 1, i + 2);
                    i += 2;
                    if (i + 5 < b && t[i + 1].Is("FETCH")) { limit = Tr(t, i + 3, i + 4) + " OFFSET " + off; i += 5; }
                    else limit = "-1 OFFSET " + off;
                    continue;
                }
                // WHERE bitcol = 'True' / 'False': SQL Server converts the string to the bit; matches the bit or the same text.
                if (k.K == K.Str && i > a + 2 && t[i - 1].IsOp("=") && t[i - 2].IsName && (t[i - 3].Is("WHERE") || t[i - 3].Is("AND") || t[i - 3].Is("OR")) && bool.TryParse(k.V, out bool bit))
                { sb.Length -= 2; sb.Append("IN (").Append(bit ? 1 : 0).Append(", ").Append(Lit(k.V)).Append(')'); continue; }
                if (k.K == K.Str) { sb.Append(Lit(UsDate.IsMatch(k.V) && Db.ParseDate(k.V) is DateTime dt ? Db.Iso(dt) : k.V)); continue; }
                if (k.K == K.Var) { sb.Append(VarRef(k.V)); continue; }
                // A + between two text columns, or between other operands this test cannot see as
                // text, stays numeric addition, which SQLite applies to text as well; SQL Server
                // concatenates whenever both sides are strings.
                if (k.IsOp("+")) { sb.Append(IsText(t, i - 1) || IsText(t, i + 1) ? "||" : "+"); continue; } // string + string
                if (k.Is("CURRENT_TIMESTAMP")) { sb.Append(Now); continue; }
                if (k.K == K.Id && i + 1 < b && t[i + 1].IsOp("(") && (i == a || !t[i - 1].IsOp(".")))
                {
                    int m = Match(t, i + 1);
                    sb.Append(Function(k.V, t, i + 2, m));
                    i = m; continue;
                }
                if (k.IsName)
                {
                    var p = Parts(t, i, out int j);
                    if (j > b) j = b;
                    if (j < t.Count && j < b && t[j].IsOp(".") && j + 1 < b && t[j + 1].IsOp("*")) { sb.Append(Name(p, t, i)).Append(".*"); i = j + 1; continue; }
                    sb.Append(Name(p, t, i));
                    i = j - 1; continue;
                }
                sb.Append(k.V);
            }
            if (limit != null) sb.Append(" LIMIT ").Append(limit);
            return sb.ToString();
        }

        // Date literals the code writes in US form (<<enddate>> as MM/dd/yyyy HH:mm, DateTime.Now in SIA_Querys) are
        // compared and stored as dates by SQL Server; here they become the ISO text dates are kept as.
        static readonly Regex UsDate = new Regex(@"^\d{1,2}/\d{1,2}/\d{4}( \d{1,2}:\d{2}(:\d{2})?( ?[AaPp][Mm])?)?$");

        const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";

        static readonly HashSet<string> TextFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "LEFT", "RIGHT", "SUBSTRING", "UPPER", "LOWER", "LTRIM", "RTRIM", "TRIM", "REPLACE", "FORMAT", "CONCAT", "STR" };

        // Whether the operand next to a '+' is text: a string literal, a string variable, or a text function / CAST to a char type.
        bool IsText(List<Tok> t, int i)
        {
            if (i < 0 || i >= t.Count) return false;
            if (t[i].K == K.Str || (t[i].K == K.Var && vars.TryGetValue(t[i].V, out var v) && v is string)) return true;
            int f = i, close = i;
            if (t[i].IsOp(")")) { int d = 0; for (f = i; f >= 0; f--) { if (t[f].IsOp(")")) d++; else if (t[f].IsOp("(") && --d == 0) break; } f--; }
            else if (i + 1 < t.Count && t[i + 1].IsOp("(")) close = Match(t, i + 1);
            else return false;
            if (f < 0 || t[f].K != K.Id) return false;
            if (TextFunctions.Contains(t[f].V)) return true;
            if (t[f].Is("CAST") || t[f].Is("CONVERT")) { for (int j = f; j <= close && j < t.Count; j++) if (t[j].K == K.Id && t[j].V.EndsWith("char", StringComparison.OrdinalIgnoreCase)) return true; }
            return false;
        }

        string VarRef(string v)
        {
            switch (v.ToUpperInvariant())
            {
                case "@@ROWCOUNT": return rowCount.ToString(CultureInfo.InvariantCulture);
                case "@@IDENTITY": return identity == null ? "NULL" : identity.ToString();
                // @@ERROR and @@TRANCOUNT are always 0 here; SQL Server reports the last error
                // number and the number of open transactions.
                case "@@ERROR": case "@@TRANCOUNT": return "0";
                // @@SPID is the same fixed number for every connection here, while SQL Server
                // gives each session its own.
                case "@@SPID": return "51";
                case "@@VERSION": return "'Microsoft SQL Server stand-in (SQLite)'";
                case "@@SERVERNAME": return "'localhost'";
            }
            Var(v);
            return "@v_" + v.Substring(1);
        }

        // T-SQL functions: renamed, rewritten, or served by the functions Db registers.
        string Function(string name, List<Tok> t, int a, int b)
        {
            var args = Args(t, a, b);
            string A(int n) => Tr(t, args[n][0], args[n][1]);
            string S(int n) => t[args[n][0]].K == K.Str ? t[args[n][0]].V : t[args[n][0]].V; // literal or bare word
            switch (name.ToUpperInvariant())
            {
                case "ISNULL": return "IFNULL(" + A(0) + ", " + A(1) + ")";
                case "LEN": return "LENGTH(RTRIM(" + A(0) + "))";
                case "GETDATE": case "SYSDATETIME": return Now;
                case "GETUTCDATE": case "SYSUTCDATETIME": return "strftime('%Y-%m-%d %H:%M:%f','now')";
                case "SCOPE_IDENTITY": return identity == null ? "NULL" : identity.ToString();
                // Any argument is ignored: DB_NAME(id) still gives the current database here,
                // while SQL Server returns the name for that id.
                case "DB_NAME": return Lit(mainDb);
                case "SUBSTRING": return "substr(" + Tr(t, a, b) + ")";
                case "LEFT": return "substr(" + A(0) + ", 1, " + A(1) + ")";
                case "RIGHT": return "substr(" + A(0) + ", -(" + A(1) + "))";
                case "CONCAT": return "(" + string.Join(" || ", args.Select((x, n) => "IFNULL(" + A(n) + ", '')")) + ")";
                // A third argument, the start position, is dropped here; SQL Server starts the
                // search at that position.
                case "CHARINDEX": return "instr(" + A(1) + ", " + A(0) + ")";
                case "DATEADD": return "DATEADD(" + Lit(S(0)) + ", " + A(1) + ", " + A(2) + ")";
                case "COL_LENGTH":
                    {
                        var tn = S(0).Split('.').Select(x => x.Trim('[', ']')).ToArray();
                        string s = tn.Length >= 3 ? Schema(tn[0]) : "main";
                        return "(SELECT 1 FROM pragma_table_info(" + Lit(tn.Last()) + ", " + Lit(s.Trim('"')) + ") WHERE name = " + A(1) + " COLLATE NOCASE)";
                    }
                case "OBJECT_ID":
                    {
                        var tn = S(0).Split('.').Select(x => x.Trim('[', ']')).ToArray();
                        return "(SELECT object_id FROM " + Catalog("objects", tn.Length >= 3 ? tn[0] : null) + " WHERE name = " + Lit(tn.Last()) + ")";
                    }
                case "CAST": case "TRY_CAST":
                    {
                        int asI = -1, d = 0;
                        for (int j = a; j < b; j++) { if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")")) d--; else if (d == 0 && t[j].Is("AS")) asI = j; }
                        return CastTo(Tr(t, a, asI), t[asI + 1].V);
                    }
                // The style argument is not used, so CONVERT with a date style gives the stored
                // ISO text here instead of SQL Server's styled format.
                case "CONVERT": case "TRY_CONVERT": return CastTo(A(1), t[args[0][0]].V);
            }
            return name + "(" + Tr(t, a, b) + ")";
        }

        static string CastTo(string expr, string type)
        {
            switch (type.ToLowerInvariant())
            {
                // CAST to INTEGER keeps 5 as 5 for bit and turns 'abc' or 'true' into 0, even for
                // TRY_CAST; SQL Server gives 1 for any non-zero or 'true' bit, and its CAST fails
                // while TRY_CAST returns NULL on text it cannot convert.
                case "int": case "bigint": case "smallint": case "tinyint": case "bit": return "CAST(" + expr + " AS INTEGER)";
                // A value that does not parse as a date passes through TODT unchanged here; SQL
                // Server's CAST raises a conversion error and TRY_CAST gives NULL.
                case "datetime": case "datetime2": case "smalldatetime": return "TODT(" + expr + ")";
                case "date": return "substr(TODT(" + expr + "), 1, 10)";
                // REAL drops precision and scale, so CAST(1.2345 AS decimal(10,2)) stays 1.2345
                // here where SQL Server gives 1.23, and money values are no longer exact.
                case "decimal": case "numeric": case "money": case "float": case "real": return "CAST(" + expr + " AS REAL)";
                case "uniqueidentifier": return "(" + expr + ")";
                // The length in the type is dropped, so CAST(x AS varchar(3)) does not cut x to
                // three characters as SQL Server does.
                default: return "CAST(" + expr + " AS TEXT)";
            }
        }
    }
}
