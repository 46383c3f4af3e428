// Stands in for Microsoft SQL Server (storage part): a thin binding to Debian's libsqlite3 (the library
// Mono.Data.Sqlite itself loads), used directly so that the declared column type and the storage class of
// every value are visible and T-SQL helper functions can be registered on each connection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace SqlServerStandIn
{
    class SqliteException : Exception { public SqliteException(string m) : base(m) { } }

    class Rows
    {
        public List<string> Names = new List<string>(), Decl = new List<string>();
        public List<object[]> Data = new List<object[]>();
        public int Changes;
    }

    class Db : IDisposable
    {
        const string L = "libsqlite3.so.0";
        [DllImport(L)] static extern int sqlite3_open_v2(byte[] f, out IntPtr db, int flags, IntPtr vfs);
        [DllImport(L)] static extern int sqlite3_close_v2(IntPtr db);
        [DllImport(L)] static extern int sqlite3_busy_timeout(IntPtr db, int ms);
        [DllImport(L)] static extern int sqlite3_prepare_v2(IntPtr db, byte[] sql, int n, out IntPtr st, IntPtr tail);
        [DllImport(L)] static extern int sqlite3_step(IntPtr st);
        [DllImport(L)] static extern int sqlite3_finalize(IntPtr st);
        [DllImport(L)] static extern int sqlite3_column_count(IntPtr st);
        [DllImport(L)] static extern IntPtr sqlite3_column_name(IntPtr st, int i);
        [DllImport(L)] static extern IntPtr sqlite3_column_decltype(IntPtr st, int i);
        [DllImport(L)] static extern int sqlite3_column_type(IntPtr st, int i);
        [DllImport(L)] static extern long sqlite3_column_int64(IntPtr st, int i);
        [DllImport(L)] static extern double sqlite3_column_double(IntPtr st, int i);
        [DllImport(L)] static extern IntPtr sqlite3_column_blob(IntPtr st, int i);
        [DllImport(L)] static extern int sqlite3_column_bytes(IntPtr st, int i);
        [DllImport(L)] static extern int sqlite3_bind_parameter_count(IntPtr st);
        [DllImport(L)] static extern IntPtr sqlite3_bind_parameter_name(IntPtr st, int i);
        [DllImport(L)] static extern int sqlite3_bind_int64(IntPtr st, int i, long v);
        [DllImport(L)] static extern int sqlite3_bind_double(IntPtr st, int i, double v);
        [DllImport(L)] static extern int sqlite3_bind_text(IntPtr st, int i, byte[] v, int n, IntPtr d);
        [DllImport(L)] static extern int sqlite3_bind_blob(IntPtr st, int i, byte[] v, int n, IntPtr d);
        [DllImport(L)] static extern int sqlite3_changes(IntPtr db);
        [DllImport(L)] static extern void sqlite3_interrupt(IntPtr db);
        [DllImport(L)] static extern long sqlite3_last_insert_rowid(IntPtr db);
        [DllImport(L)] static extern IntPtr sqlite3_errmsg(IntPtr db);
        [DllImport(L)] static extern int sqlite3_create_function_v2(IntPtr db, byte[] name, int n, int enc, IntPtr p, Fn f, IntPtr s, IntPtr fin, IntPtr des);
        [DllImport(L)] static extern int sqlite3_value_type(IntPtr v);
        [DllImport(L)] static extern long sqlite3_value_int64(IntPtr v);
        [DllImport(L)] static extern double sqlite3_value_double(IntPtr v);
        [DllImport(L)] static extern IntPtr sqlite3_value_text(IntPtr v);
        [DllImport(L)] static extern int sqlite3_value_bytes(IntPtr v);
        [DllImport(L)] static extern void sqlite3_result_text(IntPtr c, byte[] v, int n, IntPtr d);
        [DllImport(L)] static extern void sqlite3_result_int64(IntPtr c, long v);
        [DllImport(L)] static extern void sqlite3_result_double(IntPtr c, double v);
        [DllImport(L)] static extern void sqlite3_result_null(IntPtr c);
        delegate void Fn(IntPtr ctx, int n, IntPtr argv);
        static readonly IntPtr Transient = new IntPtr(-1);
        static readonly List<Fn> keep = new List<Fn>();

        IntPtr h;
        public long LastRowId => sqlite3_last_insert_rowid(h);
        public void Interrupt() { if (h != IntPtr.Zero) sqlite3_interrupt(h); }

        public Db(string path)
        {
            if (sqlite3_open_v2(Z(path), out h, 0x2 | 0x4 | 0x10000, IntPtr.Zero) != 0) throw new SqliteException("cannot open " + path);
            sqlite3_busy_timeout(h, 30000);
            // T-SQL functions with no SQLite twin; the translator maps the T-SQL calls onto these names.
            Func("NEWID", 0, a => Guid.NewGuid().ToString().ToUpperInvariant());
            Func("TODT", 1, a => a[0] == null ? null : (object)(ParseDate(a[0]) is DateTime d ? Iso(d) : a[0]));
            Func("DATEADD", 3, a => ParseDate(a[2]) is DateTime d ? Iso(AddPart(d, (string)a[0], Convert.ToDouble(a[1], CultureInfo.InvariantCulture))) : null);
            // FORMAT here always formats with the invariant culture and takes exactly two
            // arguments; SQL Server uses the session language when no culture is given and also
            // accepts a third, culture argument.
            Func("FORMAT", 2, a => ParseDate(a[0]) is DateTime d && !(a[0] is long || a[0] is double) ? d.ToString((string)a[1], CultureInfo.InvariantCulture)
                : a[0] == null ? null : Convert.ToDecimal(a[0], CultureInfo.InvariantCulture).ToString((string)a[1], CultureInfo.InvariantCulture));
        }

        void Func(string name, int n, Func<object[], object> f)
        {
            Fn fn = (ctx, argc, argv) =>
            {
                var a = new object[argc];
                for (int i = 0; i < argc; i++) a[i] = Val(Marshal.ReadIntPtr(argv, i * IntPtr.Size));
                object r;
                // Any exception inside a registered function, such as a DATEADD past year 9999 or
                // a number argument that does not parse, yields NULL here; SQL Server raises a
                // conversion or overflow error instead.
                try { r = f(a); } catch { r = null; }
                if (r == null) sqlite3_result_null(ctx);
                else if (r is long l) sqlite3_result_int64(ctx, l);
                else if (r is double dd) sqlite3_result_double(ctx, dd);
                else { var b = Encoding.UTF8.GetBytes(r.ToString()); sqlite3_result_text(ctx, b, b.Length, Transient); }
            };
            lock (keep) keep.Add(fn);
            sqlite3_create_function_v2(h, Z(name), n, 1, IntPtr.Zero, fn, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }

        static object Val(IntPtr v)
        {
            switch (sqlite3_value_type(v))
            {
                case 1: return sqlite3_value_int64(v);
                case 2: return sqlite3_value_double(v);
                case 5: return null;
                default: return Utf8(sqlite3_value_text(v), sqlite3_value_bytes(v));
            }
        }

        public static string Iso(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

        // Dates are kept as ISO text; values written in other spellings (culture-formatted strings) are read here.
        public static DateTime? ParseDate(object v)
        {
            if (v is DateTime dt) return dt;
            if (v is long || v is double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v));
            var s = v as string;
            if (string.IsNullOrWhiteSpace(s)) return null;
            if (DateTime.TryParseExact(s.Trim(), new[] { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm", "yyyyMMdd" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            if (DateTime.TryParse(s, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out d)) return d;
            if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) return d;
            return null;
        }

        static string P(string part)
        {
            switch (part.ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "q": case "qq": case "quarter": return "quarter";
                case "m": case "mm": case "month": return "month";
                case "d": case "dd": case "day": case "y": case "dy": case "dayofyear": return "day";
                case "wk": case "ww": case "week": return "week";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                // Any datepart not listed, including weekday (dw, w), microsecond and nanosecond,
                // falls to milliseconds here; SQL Server adds days for weekday, uses the stated
                // unit for the others and rejects a name it does not know.
                default: return "millisecond";
            }
        }

        static DateTime AddPart(DateTime d, string part, double n)
        {
            switch (P(part))
            {
                case "year": return d.AddYears((int)n);
                case "quarter": return d.AddMonths(3 * (int)n);
                case "month": return d.AddMonths((int)n);
                case "week": return d.AddDays(7 * (int)n);
                case "hour": return d.AddHours((int)n);
                case "minute": return d.AddMinutes((int)n);
                case "second": return d.AddSeconds((int)n);
                case "millisecond": return d.AddMilliseconds((int)n);
                default: return d.AddDays((int)n);
            }
        }

        /// <summary>Runs one SQLite statement; parameters named @x are bound from bind("@x").</summary>
        public Rows Run(string sql, Func<string, object> bind = null)
        {
            var b = Encoding.UTF8.GetBytes(sql);
            if (sqlite3_prepare_v2(h, b, b.Length, out var st, IntPtr.Zero) != 0) throw new SqliteException(Err());
            var r = new Rows();
            try
            {
                int pc = sqlite3_bind_parameter_count(st);
                for (int i = 1; i <= pc; i++) Bind(st, i, bind?.Invoke(Utf8(sqlite3_bind_parameter_name(st, i), -1)));
                int n = sqlite3_column_count(st);
                for (int i = 0; i < n; i++) { r.Names.Add(Utf8(sqlite3_column_name(st, i), -1)); r.Decl.Add(Utf8(sqlite3_column_decltype(st, i), -1)); }
                while (true)
                {
                    int rc = sqlite3_step(st);
                    if (rc == 101) break;
                    if (rc != 100) throw new SqliteException(Err());
                    var row = new object[n];
                    for (int i = 0; i < n; i++) row[i] = Column(st, i);
                    r.Data.Add(row);
                }
            }
            finally { sqlite3_finalize(st); }
            r.Changes = sqlite3_changes(h);
            return r;
        }

        public object Scalar(string sql, Func<string, object> bind = null) { var r = Run(sql, bind); return r.Data.Count > 0 && r.Names.Count > 0 ? r.Data[0][0] : null; }

        static object Column(IntPtr st, int i)
        {
            switch (sqlite3_column_type(st, i))
            {
                case 1: return sqlite3_column_int64(st, i);
                case 2: return sqlite3_column_double(st, i);
                case 5: return null;
                case 4: { int n = sqlite3_column_bytes(st, i); var a = new byte[n]; if (n > 0) Marshal.Copy(sqlite3_column_blob(st, i), a, 0, n); return a; }
                default: { var p = sqlite3_column_blob(st, i); return Utf8(p, sqlite3_column_bytes(st, i)); }
            }
        }

        static void Bind(IntPtr st, int i, object v)
        {
            switch (v)
            {
                case null: break;
                case bool x: sqlite3_bind_int64(st, i, x ? 1 : 0); break;
                case byte _: case short _: case int _: case long _: sqlite3_bind_int64(st, i, Convert.ToInt64(v)); break;
                // decimal values are bound as double, so digits past double precision are lost;
                // SQL Server keeps decimal parameters exact.
                case float _: case double _: case decimal _: sqlite3_bind_double(st, i, Convert.ToDouble(v)); break;
                case DateTime d: Text(st, i, Iso(d)); break;
                case Guid g: Text(st, i, g.ToString().ToUpperInvariant()); break;
                case byte[] a: sqlite3_bind_blob(st, i, a, a.Length, Transient); break;
                default: Text(st, i, Convert.ToString(v, CultureInfo.InvariantCulture)); break;
            }
        }

        static void Text(IntPtr st, int i, string s) { var b = Encoding.UTF8.GetBytes(s); sqlite3_bind_text(st, i, b, b.Length, Transient); }

        string Err() => Utf8(sqlite3_errmsg(h), -1);

        static string Utf8(IntPtr p, int n)
        {
            if (p == IntPtr.Zero) return n < 0 ? null : "";
            if (n < 0) { n = 0; while (Marshal.ReadByte(p, n) != 0) n++; }
            var a = new byte[n];
            Marshal.Copy(p, a, 0, n);
            return Encoding.UTF8.GetString(a);
        }

        static byte[] Z(string s) => Encoding.UTF8.GetBytes(s + "\0");

        public void Dispose() { if (h != IntPtr.Zero) sqlite3_close_v2(h); h = IntPtr.Zero; }
    }
}
