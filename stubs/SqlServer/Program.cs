// A stand-in for SQL Server, for this project's tests and example only: it is not SQL Server.
// It speaks the part of TDS 7.4 that Mono's System.Data.SqlClient uses (PRELOGIN without TLS,
// LOGIN7, SQL batches, RPC by name and sp_executesql, attention) on 127.0.0.1, and runs the SQL
// on one in-memory SQLite database (Microsoft.Data.Sqlite) loaded from the .sql files of a folder.
// Runner.cs says which T-SQL it understands and the format of that folder.
// Usage: dotnet run --project stubs/SqlServer -- [port=14330] [folder=database]
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

static class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
        Db db;
        try { db = new Db(args.Length > 1 ? args[1] : "database"); }
        catch (Exception e) { Console.Error.WriteLine(e.Message); Environment.Exit(1); return; }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port}");
        while (true)
        {
            var c = listener.AcceptTcpClient();
            new Thread(() => Serve(c, db)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient c, Db db)
    {
        using var _ = c;
        var s = c.GetStream();
        try
        {
            while (true)
            {
                byte type = 0;
                var msg = new MemoryStream();
                var head = new byte[8];
                while (true)
                {
                    if (!Fill(s, head)) return;
                    type = head[0];
                    var body = new byte[(head[2] << 8 | head[3]) - 8];
                    if (!Fill(s, body)) return;
                    msg.Write(body);
                    if ((head[1] & 0x18) != 0) Db.Session.Clear();
                    if ((head[1] & 1) != 0) break;
                }
                var w = new W();
                var r = new BinaryReader(new MemoryStream(msg.ToArray()), Encoding.Unicode);
                try
                {
                    switch (type)
                    {
                        case 0x12: Prelogin(w); break;
                        case 0x10: Login(w, r); break;
                        case 0x01: r.ReadBytes(r.ReadInt32() - 4); Batch(w, db, Encoding.Unicode.GetString(r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position))), null); break;
                        case 0x03: Rpc(w, db, r); break;
                        // An attention only gets a DONE with its attention bit: each request has
                        // already run to its end before the next packet is read, so nothing is
                        // cancelled, whereas SQL Server stops the running request.
                        case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                        default: w.Done(0xFD, 0, 0, 0); break;
                    }
                }
                catch (Exception e) when (e is not IOException)
                {
                    w = new W(); w.Error(new SqlErr(50000, e.Message)); w.Done(0xFD, 2, 0, 0);
                }
                Send(s, w.M.ToArray());
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
    }

    static bool Fill(Stream s, byte[] b)
    {
        for (int n = 0, k; n < b.Length; n += k)
            if ((k = s.Read(b, n, b.Length - n)) == 0) return false;
        return true;
    }

    static void Send(Stream s, byte[] data)
    {
        const int max = 8000 - 8;
        byte id = 1;
        for (int off = 0; off < data.Length || off == 0; off += max)
        {
            int n = Math.Min(max, data.Length - off);
            bool last = off + n >= data.Length;
            s.Write([4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x33, id++, 0]);
            s.Write(data, off, n);
            if (last) break;
        }
    }

    static void Prelogin(W w)
    {
        // options: VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID (empty), MARS; data from offset 26
        byte[][] opts = [[0, 0, 26, 0, 6], [1, 0, 32, 0, 1], [2, 0, 33, 0, 1], [3, 0, 34, 0, 0], [4, 0, 34, 0, 1]];
        foreach (var o in opts) w.M.Write(o);
        w.M.Write([0xFF, 0x0F, 0x00, 0x07, 0xD0, 0, 0, 2, 0, 0]);
    }

    static void Login(W w, BinaryReader r)
    {
        // This stub never checks the login's user name or password, and takes any database the
        // client names as current without checking that it exists; SQL Server refuses a login when
        // either check fails.
        var b = ((MemoryStream)r.BaseStream).ToArray();
        int ib = BitConverter.ToUInt16(b, 68), cch = BitConverter.ToUInt16(b, 70);
        string database = cch > 0 ? Encoding.Unicode.GetString(b, ib, cch * 2) : "master";
        w.EnvChange(1, database, "master");
        w.B(0xE3); w.U16(8); w.B(7); w.B(5); w.M.Write(W.Collation); w.B(0);
        w.EnvChange(2, "us_english", "");
        var prog = "Microsoft SQL Server";
        w.B(0xAD); w.U16((ushort)(1 + 4 + 1 + prog.Length * 2 + 4)); w.B(1);
        w.M.Write([0x74, 0, 0, 4]); w.BVar(prog); w.M.Write([0x0D, 0, 0x0F, 0xA1]);
        // The packet size is always reported as 8000, and Send always splits at it, whatever the
        // client asked for; SQL Server grants the requested size.
        w.EnvChange(4, "8000", "4096");
        w.Done(0xFD, 0, 0, 0);
    }

    record Par(string Name, SqlType T, object V, bool Out);

    static void Rpc(W w, Db db, BinaryReader r)
    {
        r.ReadBytes(r.ReadInt32() - 4);
        int len = r.ReadUInt16();
        // Of the procedure IDs a client may send in place of a name, only 10, sp_executesql, is
        // understood and every other becomes "?"; SQL Server also runs sp_prepare, sp_execute and
        // the others by ID.
        string name = len == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?") : new string(r.ReadChars(len));
        r.ReadUInt16();
        var ps = new List<Par>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string pn = new string(r.ReadChars(r.ReadByte()));
            byte status = r.ReadByte();
            var (t, v) = ReadParam(r);
            ps.Add(new Par(pn, t, v, (status & 1) != 0));
        }
        var bare = name.Replace("[", "").Replace("]", "");
        if (bare.Equals("sp_set_session_context", StringComparison.OrdinalIgnoreCase) || bare.Equals("sys.sp_set_session_context", StringComparison.OrdinalIgnoreCase))
        {
            // Key and value are taken by position and @read_only is ignored, unlike SQL Server's
            // sp_set_session_context, which matches parameters by name and refuses to change a
            // read-only key.
            Db.Session[(string)ps[0].V] = ps.Count > 1 ? ps[1].V : null;
            w.B(0x79); w.I32(0); w.Done(0xFE, 0, 0, 0);
            return;
        }
        if (bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || bare.Equals("sys.sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            Batch(w, db, ps.Count > 0 ? (string)ps[0].V : "", ps.Skip(2).ToList());
            return;
        }
        var o = new List<object>();
        int ret = 0;
        Dictionary<string, Var> vars = null;
        var err = Guard(db, () => ret = db.Call(name, ps.Select(p => (p.Name == "" ? null : p.Name, p.V)).ToList(), o, out vars));
        Results(w, o, 0xFF);
        if (err != null) { w.Error(err); w.Done(0xFE, 2, 0, 0); return; }
        w.B(0x79); w.I32(ret);
        for (int i = 0; i < ps.Count; i++)
        {
            if (!ps[i].Out || !vars.TryGetValue(ps[i].Name, out var v)) continue;
            var t = Db.ColType(v.T ?? ps[i].T, [[v.V]], 0);
            w.B(0xAC); w.U16((ushort)i); w.BVar(ps[i].Name); w.B(1); w.I32(0); w.U16(1);
            w.TypeInfo(t); w.Value(t, v.V);
        }
        w.Done(0xFE, 0, 0, 0);
    }

    static void Batch(W w, Db db, string text, List<Par> ps)
    {
        var o = new List<object>();
        var err = Guard(db, () => db.Batch(text, ps?.Select(p => (p.Name, p.T, p.V)).ToList(), o));
        bool rpc = ps != null;
        Results(w, o, rpc ? (byte)0xFF : (byte)0xFD);
        if (err != null) { w.Error(err); w.Done(rpc ? (byte)0xFE : (byte)0xFD, 2, 0, 0); return; }
        if (rpc) { w.B(0x79); w.I32(0); }
        w.Done(rpc ? (byte)0xFE : (byte)0xFD, 0, 0, 0);
    }

    static SqlErr Guard(Db db, Action a)
    {
        // This one lock serializes every request of every connection on the one shared database,
        // where SQL Server runs sessions at the same time.
        lock (db)
        {
            // An exception that is not a SqlErr becomes error 50000 with its message, not the
            // number SQL Server would give for that error.
            try { a(); return null; }
            catch (SqlErr e) { return e; }
            catch (Exception e) { return new SqlErr(50000, e.Message); }
        }
    }

    static void Results(W w, List<object> o, byte done)
    {
        foreach (var x in o)
        {
            if (x is long n) { w.Done(done, 0x11, 0xC3, n); continue; }
            var res = (Res)x;
            w.B(0x81); w.U16((ushort)res.Cols.Count);
            foreach (var c in res.Cols) { w.I32(0); w.U16(1); w.TypeInfo(c.T); w.BVar(c.Name); }
            foreach (var row in res.Rows)
            {
                w.B(0xD1);
                for (int i = 0; i < row.Length; i++) w.Value(res.Cols[i].T, row[i]);
            }
            w.Done(done, 0x11, 0xC1, res.Rows.Count);
        }
    }

    // One parameter of an RPC: TYPE_INFO then the value, as a SqlType and a .NET value.
    static (SqlType, object) ReadParam(BinaryReader r)
    {
        byte ty = r.ReadByte();
        int fixedLen = ty switch { 0x30 or 0x32 => 1, 0x34 => 2, 0x38 or 0x3A or 0x3B or 0x7A => 4, 0x3C or 0x3D or 0x3E or 0x7F => 8, 0x1F => 0, _ => -1 };
        int max = 0; byte p = 0, sc = 0;
        bool plp = false, chars = ty is 0xE7 or 0xEF or 0xA7 or 0xAF;
        if (fixedLen < 0)
        {
            if (ty is 0xA5 or 0xA7 or 0xAD or 0xAF or 0xE7 or 0xEF) { max = r.ReadUInt16(); plp = max == 0xFFFF; if (chars) r.ReadBytes(5); }
            else if (ty is 0x2A or 0x29 or 0x2B) sc = r.ReadByte();
            else if (ty != 0x28) { max = r.ReadByte(); if (ty is 0x6A or 0x6C) { p = r.ReadByte(); sc = r.ReadByte(); } }
        }
        byte[] data;
        if (fixedLen >= 0) data = r.ReadBytes(fixedLen);
        else if (plp)
        {
            if (r.ReadUInt64() == ulong.MaxValue) data = null;
            else { var m = new MemoryStream(); for (int n; (n = r.ReadInt32()) > 0;) m.Write(r.ReadBytes(n)); data = m.ToArray(); }
        }
        else if (ty is 0xA5 or 0xA7 or 0xAD or 0xAF or 0xE7 or 0xEF) { int n = r.ReadUInt16(); data = n == 0xFFFF ? null : r.ReadBytes(n); }
        else { int n = r.ReadByte(); data = n == 0 ? null : r.ReadBytes(n); }
        SqlType T(string n, int len = 0) => new SqlType(n, len, p, sc);
        switch (ty)
        {
            case 0x24: return (T("guid"), data == null ? null : new Guid(data));
            case 0x26 or 0x30 or 0x34 or 0x38 or 0x7F:
                {
                    int n = ty == 0x26 ? max : fixedLen;
                    object v = data == null ? null : n switch { 1 => (long)data[0], 2 => (long)BitConverter.ToInt16(data), 4 => (long)BitConverter.ToInt32(data), _ => BitConverter.ToInt64(data) };
                    return (T(n == 8 ? "bigint" : n == 4 ? "int" : n == 2 ? "smallint" : "tinyint"), v);
                }
            case 0x68 or 0x32: return (T("bit"), data == null ? null : data[0] != 0);
            case 0x6D or 0x3B or 0x3E: return (T(max == 4 || ty == 0x3B ? "real" : "float"), data == null ? null : data.Length == 4 ? (double)BitConverter.ToSingle(data) : BitConverter.ToDouble(data));
            case 0x6E or 0x3C or 0x7A:
                return (T("money"), data == null ? null : (data.Length == 4 ? BitConverter.ToInt32(data) : (long)BitConverter.ToInt32(data) << 32 | BitConverter.ToUInt32(data, 4)) / 10000m);
            case 0x6A or 0x6C:
                {
                    if (data == null) return (T("decimal"), null);
                    var d = (decimal)new BigInteger(data.AsSpan(1), isUnsigned: true);
                    for (int i = 0; i < sc; i++) d /= 10;
                    return (T("decimal"), data[0] == 1 ? d : -d);
                }
            case 0x6F or 0x3D or 0x3A:
                if (data == null) return (T("datetime"), null);
                if (data.Length == 4) return (T("datetime"), new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(data)).AddMinutes(BitConverter.ToUInt16(data, 2)));
                return (T("datetime"), new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data)).AddTicks(BitConverter.ToUInt32(data, 4) * 100000L / 3));
            // date and datetime2 parameters come back typed as datetime, where SQL Server keeps
            // each type.
            case 0x28 or 0x2A:
                {
                    if (data == null) return (T("datetime"), null);
                    int tl = data.Length - 3;
                    long units = 0;
                    for (int i = tl - 1; i >= 0; i--) units = units << 8 | data[i];
                    int days = data[tl] | data[tl + 1] << 8 | data[tl + 2] << 16;
                    return (T("datetime"), new DateTime(1, 1, 1).AddDays(days).AddTicks(tl == 0 ? 0 : units * (long)Math.Pow(10, 7 - sc)));
                }
            case 0xE7 or 0xEF: return (T("nvarchar", plp ? -1 : max / 2), data == null ? null : Encoding.Unicode.GetString(data));
            case 0xA7 or 0xAF: return (T("nvarchar", plp ? -1 : max), data == null ? null : Encoding.Latin1.GetString(data));
            case 0xA5 or 0xAD: return (T("varbinary", plp ? -1 : max), data);
            // time (0x29) and datetimeoffset (0x2B) parameters fall through to here and are
            // rejected, though SQL Server accepts them.
            default: throw new SqlErr(50000, $"Parameter type 0x{ty:X2} is not supported by the stand-in.");
        }
    }
}

// Token writer.
class W
{
    public static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    public readonly MemoryStream M = new();
    public void B(byte b) => M.WriteByte(b);
    public void U16(ushort v) => M.Write(BitConverter.GetBytes(v));
    public void I32(int v) => M.Write(BitConverter.GetBytes(v));
    public void BVar(string s) { B((byte)s.Length); M.Write(Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(byte type, string nv, string ov)
    {
        B(0xE3); U16((ushort)(3 + (nv.Length + ov.Length) * 2)); B(type); BVar(nv); BVar(ov);
    }

    public void Done(byte token, ushort status, ushort cmd, long count)
    {
        B(token); U16(status); U16(cmd); M.Write(BitConverter.GetBytes(count));
    }

    public void Error(SqlErr e)
    {
        string server = "127.0.0.1", proc = "";
        B(0xAA); U16((ushort)(4 + 1 + 1 + 2 + e.Message.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4));
        I32(e.Number); B(e.State); B(e.Class);
        U16((ushort)e.Message.Length); M.Write(Encoding.Unicode.GetBytes(e.Message));
        BVar(server); BVar(proc); I32(1);
    }

    static bool Plp(SqlType t) => t.Len == -1;

    public void TypeInfo(SqlType t)
    {
        switch (t.N)
        {
            case "guid": M.Write([0x24, 16]); break;
            case "int": M.Write([0x26, 4]); break;
            case "bigint": M.Write([0x26, 8]); break;
            case "smallint": M.Write([0x26, 2]); break;
            case "tinyint": M.Write([0x26, 1]); break;
            case "bit": M.Write([0x68, 1]); break;
            case "datetime": M.Write([0x6F, 8]); break;
            case "money": M.Write([0x6E, 8]); break;
            case "float": M.Write([0x6D, 8]); break;
            case "real": M.Write([0x6D, 4]); break;
            case "decimal": M.Write([0x6A, DecLen(t.P), t.P, t.S]); break;
            case "varbinary": B(0xA5); U16(Plp(t) ? (ushort)0xFFFF : (ushort)Math.Clamp(t.Len, 1, 8000)); break;
            default: B(0xE7); U16(Plp(t) ? (ushort)0xFFFF : (ushort)(Math.Clamp(t.Len, 1, 4000) * 2)); M.Write(Collation); break;
        }
    }

    static byte DecLen(int p) => (byte)(p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17);

    public void Value(SqlType t, object v)
    {
        bool isNull = v == null;
        if (t.N is "nvarchar" or "varbinary")
        {
            var data = isNull ? null : t.N == "varbinary" ? (v as byte[] ?? Encoding.UTF8.GetBytes(Db.Text(v))) : Encoding.Unicode.GetBytes(Db.Text(v));
            if (Plp(t))
            {
                M.Write(BitConverter.GetBytes(isNull ? ulong.MaxValue : (ulong)data.Length));
                if (isNull) return;
                if (data.Length > 0) { I32(data.Length); M.Write(data); }
                I32(0);
            }
            else { U16(isNull ? (ushort)0xFFFF : (ushort)data.Length); if (!isNull) M.Write(data); }
            return;
        }
        if (isNull) { B(0); return; }
        var inv = System.Globalization.CultureInfo.InvariantCulture;
        switch (t.N)
        {
            case "guid": B(16); M.Write((v is byte[] g ? new Guid(g) : Guid.Parse(Db.Text(v))).ToByteArray()); break;
            case "int": B(4); I32(checked((int)Db.Long(v))); break;
            case "bigint": B(8); M.Write(BitConverter.GetBytes(Db.Long(v))); break;
            case "smallint": B(2); M.Write(BitConverter.GetBytes(checked((short)Db.Long(v)))); break;
            case "tinyint": B(1); B(checked((byte)Db.Long(v))); break;
            case "bit": B(1); B((byte)(Db.Long(v) != 0 ? 1 : 0)); break;
            case "float": B(8); M.Write(BitConverter.GetBytes(Convert.ToDouble(v, inv))); break;
            case "real": B(4); M.Write(BitConverter.GetBytes(Convert.ToSingle(v, inv))); break;
            case "money":
                {
                    long m = (long)Math.Round(Convert.ToDecimal(v, inv) * 10000);
                    B(8); I32((int)(m >> 32)); I32((int)m);
                    break;
                }
            case "datetime":
                {
                    var d = v is string s ? DateTime.Parse(s, inv) : Convert.ToDateTime(v, inv);
                    var days = (d.Date - new DateTime(1900, 1, 1)).Days;
                    long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 3 / 100000.0);
                    B(8); I32(days); I32((int)ticks);
                    break;
                }
            case "decimal":
                {
                    var d = Math.Round(Convert.ToDecimal(v, inv), t.S, MidpointRounding.AwayFromZero);
                    var mag = new BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, t.S));
                    int len = DecLen(t.P);
                    var bytes = new byte[len];
                    bytes[0] = (byte)(d < 0 ? 0 : 1);
                    mag.TryWriteBytes(bytes.AsSpan(1), out _, isUnsigned: true);
                    B((byte)len); M.Write(bytes);
                    break;
                }
        }
    }
}
