// Stands in for Microsoft SQL Server: listens on 127.0.0.1:<port> and speaks the part of TDS 7.4 that Mono's
// System.Data.SqlClient uses (PRELOGIN without encryption, LOGIN7, SQLBatch, RPC sp_executesql, transaction
// requests, Attention). Each database is a SQLite file <dataFolder>/<name>.db; Engine (TSql.cs) runs the T-SQL.
// Usage: mono SqlServerStandIn.exe <port> <dataFolder>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2) { Console.Error.WriteLine("usage: SqlServerStandIn <port> <dataFolder>"); return 2; }
            var folder = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(folder);
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0] + ", databases in " + folder);
            while (true)
            {
                var c = listener.AcceptTcpClient();
                new Thread(() => new TdsSession(c, folder).Run()) { IsBackground = true }.Start();
            }
        }
    }

    class TdsSession
    {
        readonly TcpClient client;
        readonly Stream net;
        readonly string folder;
        int packetSize = 4096;
        Engine engine;
        string loginDb;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

        public TdsSession(TcpClient c, string folder) { client = c; net = c.GetStream(); this.folder = folder; }

        // A reader thread queues the requests; an Attention that arrives while a request runs interrupts it.
        readonly System.Collections.Concurrent.BlockingCollection<Tuple<int, int, byte[]>> queue = new System.Collections.Concurrent.BlockingCollection<Tuple<int, int, byte[]>>();
        readonly object sync = new object();
        bool busy, attention;

        public void Run()
        {
            new Thread(ReadLoop) { IsBackground = true }.Start();
            try
            {
                foreach (var q in queue.GetConsumingEnumerable())
                {
                    int type = q.Item1, status = q.Item2;
                    var msg = q.Item3;
                    if ((status & 0x08) != 0 && engine != null) engine.Reset(loginDb); // RESETCONNECTION on pooled reuse
                    lock (sync) busy = true;
                    switch (type)
                    {
                        case 18: PreLogin(); break;
                        case 16: Login(msg); break;
                        case 1: Batch(msg); break;
                        case 3: Rpc(msg); break;
                        case 14: TransMgr(msg); break;
                        case 6: lock (sync) { busy = false; attention = false; } SendAttentionAck(); break;
                        default: throw new IOException("unsupported packet type " + type);
                    }
                    lock (sync) busy = false;
                }
            }
            catch (Exception e) { if (!(e is IOException || e is ObjectDisposedException)) Console.Error.WriteLine(e); }
            finally { engine?.Dispose(); client.Close(); }
        }

        void ReadLoop()
        {
            try
            {
                while (true)
                {
                    var msg = Read(out int type, out int status);
                    if (msg == null) break;
                    lock (sync)
                        if (type == 6 && busy) { attention = true; engine?.Interrupt(); continue; }
                    queue.Add(Tuple.Create(type, status, msg));
                }
            }
            catch (Exception) { }
            lock (sync) if (busy) engine?.Interrupt(); // the client went away: stop its statement
            queue.CompleteAdding();
        }

        void SendAttentionAck() { var w = new W(); w.Done(0xFD, 0x20, 0, 0); Send(w); }

        // True when an Attention came while the request ran: its results are dropped and the Attention is acknowledged.
        bool Cancelled()
        {
            lock (sync) { if (!attention) return false; attention = false; }
            SendAttentionAck();
            return true;
        }

        byte[] Read(out int type, out int status)
        {
            var ms = new MemoryStream();
            var h = new byte[8];
            type = status = 0;
            bool first = true;
            while (true)
            {
                if (!Full(h, 8)) return null;
                type = h[0];
                if (first) status = h[1];
                first = false;
                var body = new byte[((h[2] << 8) | h[3]) - 8];
                if (!Full(body, body.Length)) return null;
                ms.Write(body, 0, body.Length);
                if ((h[1] & 1) != 0) return ms.ToArray();
            }
        }

        bool Full(byte[] b, int n)
        {
            for (int o = 0; o < n;) { int r = net.Read(b, o, n - o); if (r <= 0) return false; o += r; }
            return true;
        }

        void Send(W w, byte type = 4)
        {
            var data = w.ToArray();
            int max = packetSize - 8, o = 0, id = 1;
            do
            {
                int n = Math.Min(max, data.Length - o);
                var p = new byte[n + 8];
                p[0] = type; p[1] = (byte)(o + n >= data.Length ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = (byte)id++;
                Buffer.BlockCopy(data, o, p, 8, n);
                net.Write(p, 0, p.Length);
                o += n;
            } while (o < data.Length);
            net.Flush();
        }

        void PreLogin()
        {
            // VERSION, ENCRYPTION = NOT_SUP (no TLS at all), INSTOPT, THREADID, MARS = off (SqlClient then drops MARS).
            var w = new W();
            byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int off = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++) { w.B((byte)i); w.BE16(off); w.BE16(data[i].Length); off += data[i].Length; }
            w.B(0xFF);
            foreach (var d in data) w.Bytes(d);
            Send(w);
        }

        /// <summary>
        /// Only the requested packet size and the database are read from the login; user name and
        /// password are never checked, so any login succeeds, unlike SQL Server.
        /// </summary>
        void Login(byte[] m)
        {
            int requested = BitConverter.ToInt32(m, 8);
            int dbOff = BitConverter.ToUInt16(m, 68), dbLen = BitConverter.ToUInt16(m, 70);
            // Without a database in the login, this stub opens master, where SQL Server opens the
            // login's default database.
            loginDb = dbLen > 0 ? Encoding.Unicode.GetString(m, dbOff, dbLen * 2) : "master";
            var w = new W();
            try { engine = new Engine(folder, loginDb); }
            catch (SqlError e) { w.Error(e.Number, e.Message, 14); w.Done(0xFD, 2, 0, 0); Send(w); return; }
            w.EnvChange(1, loginDb, "master");
            w.B(0xE3); w.U16(8); w.B(7); w.B(5); w.Bytes(Collation); w.B(0); // collation
            var prog = "Microsoft SQL Server";
            w.B(0xAD); w.U16(1 + 4 + 1 + prog.Length * 2 + 4); w.B(1); w.Bytes(new byte[] { 0x74, 0, 0, 4 });
            w.BVar(prog); w.Bytes(new byte[] { 15, 0, 7, 0xD0 });
            if (requested >= 512 && requested <= 32767) { w.EnvChange(4, requested.ToString(), packetSize.ToString()); }
            w.Done(0xFD, 0, 0, 0);
            Send(w);
            if (requested >= 512 && requested <= 32767) packetSize = requested;
        }

        static int SkipHeaders(byte[] m) => m.Length >= 4 && BitConverter.ToInt32(m, 0) <= m.Length && BitConverter.ToInt32(m, 0) >= 4 ? BitConverter.ToInt32(m, 0) : 0;

        void Batch(byte[] m)
        {
            int o = SkipHeaders(m);
            Answer(Encoding.Unicode.GetString(m, o, m.Length - o), null, false);
        }

        void Rpc(byte[] m)
        {
            var r = new R(m, SkipHeaders(m));
            int nameLen = r.U16();
            string proc = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "#proc") : r.Str(nameLen);
            r.U16(); // option flags
            var ps = new List<KeyValuePair<string, object>>();
            while (r.Pos < m.Length && m[r.Pos] != 0x80 && m[r.Pos] != 0xFF)
            {
                string name = r.Str(r.B());
                // Parameter status flags are skipped, so an OUTPUT parameter never gets its value
                // back, unlike sp_executesql in SQL Server.
                r.B(); // status flags
                ps.Add(new KeyValuePair<string, object>(name, r.Value()));
            }
            // Only sp_executesql is run; any other procedure, including one named by ID, gets
            // error 2812, where SQL Server runs it.
            if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && !proc.Equals("sys.sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var w = new W();
                w.Error(2812, "Could not find stored procedure '" + proc + "'.", 16);
                w.Done(0xFE, 2, 0, 0);
                Send(w);
                return;
            }
            var vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 2; i < ps.Count; i++) vars[ps[i].Key.StartsWith("@") ? ps[i].Key : "@" + ps[i].Key] = ps[i].Value;
            Answer(ps.Count > 0 ? Convert.ToString(ps[0].Value) : "", vars, true);
        }

        void Answer(string sql, Dictionary<string, object> vars, bool rpc)
        {
            var w = new W();
            var outs = new List<object>();
            SqlError err = null;
            try { engine.Execute(sql, vars, outs); }
            catch (SqlError e) { err = e; }
            catch (Exception e) { err = new SqlError(50000, e.Message); Console.Error.WriteLine(e); }
            if (Cancelled()) return;
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            foreach (var o in outs)
            {
                if (o is ResultSet rs) w.Result(rs);
                else if (o is DoneInfo d) w.Done(done, d.Counted ? 0x11 : 0x01, d.Cmd, d.Count);
                else if (o is string info) w.Info(info);
                else if (o is DbChange dc) w.EnvChange(1, dc.Name, dc.Old);
            }
            if (err != null) w.Error(err.Number, err.Message, 16);
            if (rpc) { w.B(0x79); w.I32(0); w.Done(0xFE, err != null ? 2 : 0, 0, 0); }
            else w.Done(0xFD, err != null ? 2 : 0, 0, 0);
            Send(w);
        }

        void TransMgr(byte[] m)
        {
            int o = SkipHeaders(m);
            int req = BitConverter.ToUInt16(m, o);
            var w = new W();
            try
            {
                // Every begun transaction gets descriptor 1, where SQL Server hands out its own
                // per transaction; requests other than begin, commit and rollback, such as a save
                // point, are answered DONE without doing anything.
                if (req == 5) { engine.Tran("BEGIN"); w.B(0xE3); w.U16(1 + 1 + 8 + 1); w.B(8); w.B(8); w.Bytes(BitConverter.GetBytes(1L)); w.B(0); }
                else if (req == 7 || req == 8)
                {
                    engine.Tran(req == 7 ? "COMMIT" : "ROLLBACK");
                    w.B(0xE3); w.U16(1 + 1 + 1 + 8); w.B((byte)(req == 7 ? 9 : 10)); w.B(0); w.B(8); w.Bytes(BitConverter.GetBytes(1L));
                }
                w.Done(0xFD, 0, 0, 0);
            }
            catch (Exception e) { w.Error(50000, e.Message, 16); w.Done(0xFD, 2, 0, 0); }
            Send(w);
        }
    }

    /// <summary>Reads RPC parameter values (TYPE_INFO + value) as sent by SqlClient.</summary>
    class R
    {
        readonly byte[] m; public int Pos;
        public R(byte[] m, int pos) { this.m = m; Pos = pos; }
        public byte B() => m[Pos++];
        public int U16() { int v = BitConverter.ToUInt16(m, Pos); Pos += 2; return v; }
        public int I32() { int v = BitConverter.ToInt32(m, Pos); Pos += 4; return v; }
        public byte[] Take(int n) { var a = new byte[n]; Buffer.BlockCopy(m, Pos, a, 0, n); Pos += n; return a; }
        public string Str(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

        static Encoding Ansi() { try { return Encoding.GetEncoding(1252); } catch { return Encoding.GetEncoding(28591); } }

        public object Value()
        {
            byte t = B();
            switch (t)
            {
                case 0x26: { B(); int n = B(); if (n == 0) return null; var a = Take(n); return n == 1 ? a[0] : n == 2 ? BitConverter.ToInt16(a, 0) : n == 4 ? BitConverter.ToInt32(a, 0) : (object)BitConverter.ToInt64(a, 0); }
                case 0x68: { B(); int n = B(); return n == 0 ? null : (object)(B() != 0); }
                case 0x6D: { B(); int n = B(); if (n == 0) return null; var a = Take(n); return n == 4 ? BitConverter.ToSingle(a, 0) : BitConverter.ToDouble(a, 0); }
                case 0x6E: { B(); int n = B(); if (n == 0) return null; var a = Take(n); return n == 4 ? BitConverter.ToInt32(a, 0) / 10000m : (((long)BitConverter.ToInt32(a, 0) << 32) | BitConverter.ToUInt32(a, 4)) / 10000m; }
                case 0x24: { B(); int n = B(); return n == 0 ? null : (object)new Guid(Take(16)); }
                case 0x6F: { B(); int n = B(); if (n == 0) return null; int days = I32(); long tick = (uint)I32(); return new DateTime(1900, 1, 1).AddDays(days).AddTicks(tick * 10000000L / 300); }
                case 0x28: { int n = B(); return n == 0 ? null : (object)Date3(); }
                case 0x2A: case 0x29: case 0x2B:
                    {
                        int scale = B(), n = B();
                        if (n == 0) return null;
                        int tl = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                        long tv = 0; for (int i = 0; i < tl; i++) tv |= (long)B() << (8 * i);
                        for (int i = scale; i < 7; i++) tv *= 10;
                        if (t == 0x29) return new TimeSpan(tv);
                        var d = Date3().AddTicks(tv);
                        if (t == 0x2B) d = d.AddMinutes(BitConverter.ToInt16(Take(2), 0));
                        return d;
                    }
                case 0x6A: case 0x6C:
                    {
                        B(); B(); int scale = B(), n = B();
                        if (n == 0) return null;
                        bool pos = B() == 1;
                        var a = new byte[16]; Buffer.BlockCopy(Take(n - 1), 0, a, 0, n - 1);
                        return new decimal(BitConverter.ToInt32(a, 0), BitConverter.ToInt32(a, 4), BitConverter.ToInt32(a, 8), !pos, (byte)scale);
                    }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    {
                        int max = U16();
                        if (t != 0xA5 && t != 0xAD) Take(5);
                        byte[] a;
                        if (max == 0xFFFF) { a = Plp(); } else { int n = U16(); a = n == 0xFFFF ? null : Take(n); }
                        if (a == null) return null;
                        return t == 0xE7 || t == 0xEF ? Encoding.Unicode.GetString(a) : t == 0xA7 || t == 0xAF ? Ansi().GetString(a) : (object)a;
                    }
                case 0x63: case 0x23: case 0x22:
                    {
                        I32(); if (t != 0x22) Take(5);
                        int n = I32();
                        if (n == -1) return null;
                        var a = Take(n);
                        return t == 0x63 ? Encoding.Unicode.GetString(a) : t == 0x23 ? Ansi().GetString(a) : (object)a;
                    }
                default: throw new SqlError(8016, "The stand-in does not read parameter type 0x" + t.ToString("X2") + ".");
            }
        }

        DateTime Date3() { var a = Take(3); return new DateTime(1, 1, 1).AddDays(a[0] | a[1] << 8 | a[2] << 16); }

        byte[] Plp()
        {
            ulong total = BitConverter.ToUInt64(Take(8), 0);
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true) { int n = I32(); if (n == 0) break; ms.Write(Take(n), 0, n); }
            return ms.ToArray();
        }
    }

    /// <summary>Writes TDS tokens (little-endian).</summary>
    class W
    {
        readonly MemoryStream s = new MemoryStream();
        public byte[] ToArray() => s.ToArray();
        public void B(byte b) => s.WriteByte(b);
        public void Bytes(byte[] a) => s.Write(a, 0, a.Length);
        public void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
        public void BE16(int v) { B((byte)(v >> 8)); B((byte)v); }
        public void I32(int v) => Bytes(BitConverter.GetBytes(v));
        public void I64(long v) => Bytes(BitConverter.GetBytes(v));
        public void BVar(string x) { B((byte)x.Length); Bytes(Encoding.Unicode.GetBytes(x)); }
        public void UsVar(string x) { U16(x.Length); Bytes(Encoding.Unicode.GetBytes(x)); }

        public void EnvChange(byte type, string nv, string ov)
        {
            B(0xE3); U16(1 + 1 + nv.Length * 2 + 1 + ov.Length * 2); B(type); BVar(nv); BVar(ov);
        }

        public void Done(byte token, int status, int cmd, long count) { B(token); U16(status); U16(cmd); I64(count); }

        public void Error(int number, string msg, byte cls) => Message(0xAA, number, msg, cls);
        public void Info(string msg) => Message(0xAB, 0, msg, 0);

        void Message(byte token, int number, string msg, byte cls)
        {
            if (msg.Length > 4000) msg = msg.Substring(0, 4000);
            const string server = "localhost";
            B(token); U16(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + 4);
            // State and line number are always 1 and the server name is fixed, where SQL Server
            // reports the line that failed.
            I32(number); B(1); B(cls); UsVar(msg); BVar(server); B(0); I32(1);
        }

        public void Result(ResultSet rs)
        {
            var cols = new List<SqlType>();
            for (int i = 0; i < rs.Names.Count; i++) cols.Add(SqlType.Of(rs.Decl[i], rs.Rows, i));
            B(0x81); U16(cols.Count);
            for (int i = 0; i < cols.Count; i++)
            {
                I32(0); U16(0x0009); // nullable, updatable-unknown
                var c = cols[i];
                switch (c.Kind)
                {
                    case 'i': B(0x26); B((byte)c.Size); break;
                    case 'b': B(0x68); B(1); break;
                    case 'd': B(0x6F); B(8); break;
                    case 'f': B(0x6D); B(8); break;
                    case 'g': B(0x24); B(16); break;
                    // Decimal and money columns are all described as decimal with precision 38,
                    // whatever precision the table declares, where SQL Server sends money as money
                    // and keeps the declared precision.
                    case 'm': B(0x6A); B(17); B((byte)c.Prec); B((byte)c.Scale); break;
                    case 'x': B(0xA5); U16(0xFFFF); break;
                    default: B(0xE7); U16(c.Size); Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
                }
                BVar(ColumnName(rs.Names[i], rs.Decl[i]));
            }
            foreach (var row in rs.Rows)
            {
                B(0xD1);
                for (int i = 0; i < cols.Count; i++) Value(cols[i], row[i]);
            }
        }

        // SQL Server leaves an expression without alias unnamed; SQLite names it after its text.
        static string ColumnName(string n, string decl) =>
            n == null || n.Length > 128 || (decl == null && (n.IndexOfAny(new[] { '(', ' ', '\'', '@' }) >= 0 || char.IsDigit(n[0]) || n[0] == '-')) ? "" : n;

        void Value(SqlType c, object v)
        {
            var inv = CultureInfo.InvariantCulture;
            object x = v == null ? null : c.Convert(v);
            bool plp = (c.Kind == 's' && c.Size == 0xFFFF) || c.Kind == 'x';
            if (x == null)
            {
                if (plp) I64(-1);
                else if (c.Kind == 's') U16(0xFFFF);
                else B(0);
                return;
            }
            switch (c.Kind)
            {
                case 'i': B((byte)c.Size); long l = (long)x; if (c.Size == 8) I64(l); else if (c.Size == 4) I32((int)l); else if (c.Size == 2) U16((int)l); else B((byte)l); break;
                case 'b': B(1); B((bool)x ? (byte)1 : (byte)0); break;
                case 'f': B(8); Bytes(BitConverter.GetBytes((double)x)); break;
                case 'g': B(16); Bytes(((Guid)x).ToByteArray()); break;
                case 'd':
                    {
                        var d = (DateTime)x;
                        B(8); I32((d.Date - new DateTime(1900, 1, 1)).Days);
                        // The time is capped at the day's last 1/300 second (86400 × 300 − 1 =
                        // 25,919,999): 23:59:59.999 rounds to 25,920,000 and is sent as
                        // 23:59:59.997 of the same day, whereas SQL Server's datetime rounds it to
                        // midnight of the next day.
                        I32((int)Math.Min(25919999, Math.Round(d.TimeOfDay.Ticks * 300.0 / 10000000)));
                        break;
                    }
                case 'm':
                    {
                        var d = Math.Round((decimal)x, c.Scale);
                        for (int i = 0; i < c.Scale; i++) d *= 10;
                        var bits = decimal.GetBits(Math.Truncate(Math.Abs(d)));
                        B(17); B(d < 0 ? (byte)0 : (byte)1); I32(bits[0]); I32(bits[1]); I32(bits[2]); I32(0);
                        break;
                    }
                default:
                    {
                        var a = x is byte[] ba ? ba : Encoding.Unicode.GetBytes((string)x);
                        if (plp) { I64(a.Length); if (a.Length > 0) { I32(a.Length); Bytes(a); } I32(0); }
                        else { U16(a.Length); Bytes(a); }
                        break;
                    }
            }
        }
    }

    /// <summary>The SQL Server type a result column is sent as: from the declared column type, else from the values.</summary>
    class SqlType
    {
        public char Kind = 's'; // i int, b bit, d datetime, f float, g guid, m decimal, s nvarchar, x varbinary(max)
        public int Size = 8000, Prec = 38, Scale;

        public static SqlType Of(string decl, List<object[]> rows, int col)
        {
            var t = new SqlType();
            if (!string.IsNullOrEmpty(decl))
            {
                var d = decl.ToLowerInvariant().Replace("[", "").Replace("]", "").Trim();
                if (d.EndsWith(" max")) d = d.Substring(0, d.Length - 4) + "(max)"; // how CREATE TABLE keeps nvarchar(max)
                int p = d.IndexOf('(');
                string b = (p < 0 ? d : d.Substring(0, p)).Trim(), arg = p < 0 ? "" : d.Substring(p + 1).TrimEnd(')', ' ');
                switch (b)
                {
                    case "int": case "integer": t.Kind = 'i'; t.Size = 4; return t;
                    case "bigint": t.Kind = 'i'; t.Size = 8; return t;
                    case "smallint": t.Kind = 'i'; t.Size = 2; return t;
                    case "tinyint": t.Kind = 'i'; t.Size = 1; return t;
                    case "bit": t.Kind = 'b'; return t;
                    // Date, datetime2 and smalldatetime columns all go out as datetime, so a
                    // datetime2 value loses precision below 1/300 second and a date column's type
                    // differs from SQL Server's.
                    case "datetime": case "datetime2": case "smalldatetime": case "date": t.Kind = 'd'; return t;
                    // Real is sent as an 8-byte float, so a reader gets a double where SQL
                    // Server's real gives a Single.
                    case "float": case "real": case "double": t.Kind = 'f'; return t;
                    case "uniqueidentifier": t.Kind = 'g'; return t;
                    case "money": case "smallmoney": t.Kind = 'm'; t.Scale = 4; return t;
                    case "decimal": case "numeric":
                        t.Kind = 'm';
                        var a = arg.Split(',');
                        if (a.Length > 1) int.TryParse(a[1].Trim(), out t.Scale);
                        return t;
                    case "varbinary": case "binary": case "image": case "blob": t.Kind = 'x'; return t;
                    case "text": case "ntext": t.Size = 0xFFFF; return t;
                }
                // Char and varchar columns go out as nvarchar just like nchar and nvarchar, where
                // SQL Server sends them with their non-Unicode types.
                if (b.EndsWith("char"))
                {
                    t.Size = arg == "max" || !int.TryParse(arg, out int n) || n * 2 > 8000 ? (arg == "" ? 8000 : 0xFFFF) : n * 2;
                    return t;
                }
            }
            // Expression columns: pick the type from what the values are.
            bool any = false, allInt = true, allNum = true, allDate = true;
            int maxLen = 0;
            foreach (var r in rows)
            {
                var v = r[col];
                if (v == null) continue;
                any = true;
                if (!(v is long)) allInt = false;
                if (!(v is long || v is double)) allNum = false;
                // Expression columns whose non-null values are all ISO-like text are sent as
                // datetime, and integer ones as int or bigint by their values, where SQL Server
                // types an expression from the expression itself.
                if (!(v is string s && IsoLike(s))) allDate = false;
                if (v is string s2) maxLen = Math.Max(maxLen, s2.Length);
                if (v is byte[]) { t.Kind = 'x'; return t; }
            }
            if (!any) return t;
            if (allInt)
            {
                t.Kind = 'i';
                t.Size = rows.TrueForAll(r => r[col] == null || ((long)r[col] >= int.MinValue && (long)r[col] <= int.MaxValue)) ? 4 : 8;
            }
            else if (allNum) t.Kind = 'f';
            else if (allDate) t.Kind = 'd';
            else t.Size = maxLen > 4000 ? 0xFFFF : 8000;
            return t;
        }

        static bool IsoLike(string s) =>
            s.Length >= 10 && s.Length <= 23 && char.IsDigit(s[0]) && s[4] == '-' && s[7] == '-' && (s.Length == 10 || (s[10] == ' ' && s.Length >= 19 && s[13] == ':'));

        public object Convert(object v)
        {
            var inv = CultureInfo.InvariantCulture;
            try
            {
                switch (Kind)
                {
                    case 'i': return v is string si ? (long.TryParse(si.Trim(), NumberStyles.Any, inv, out var l) ? (object)l : null) : System.Convert.ToInt64(v, inv);
                    case 'b': return v is string sb ? (object)(sb.Equals("true", StringComparison.OrdinalIgnoreCase) || sb.Trim() == "1") : System.Convert.ToDouble(v, inv) != 0;
                    case 'f': return System.Convert.ToDouble(v, inv);
                    case 'm': return System.Convert.ToDecimal(v, inv);
                    case 'd': return Db.ParseDate(v);
                    case 'g': return v is byte[] gb && gb.Length == 16 ? new Guid(gb) : Guid.TryParse(v.ToString(), out var g) ? (object)g : null;
                    case 'x': return v is byte[] ? v : Encoding.UTF8.GetBytes(System.Convert.ToString(v, inv));
                    default: return v is double dd ? dd.ToString("R", inv) : v is byte[] xb ? BitConverter.ToString(xb).Replace("-", "") : System.Convert.ToString(v, inv);
                }
            }
            catch (FormatException) { return null; }
            catch (InvalidCastException) { return null; }
            catch (OverflowException) { return null; }
        }
    }
}
