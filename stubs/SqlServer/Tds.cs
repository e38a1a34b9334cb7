// TDS 7.4 wire pieces: packets, the tokens the stand-in sends, and RPC parameter values it reads.
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStub;

static class TdsConst
{
    // packet types
    public const byte Batch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, TransMgr = 0x0E, Login7 = 0x10, PreLogin = 0x12;
    // DONE status bits and CurCmd values
    public const ushort More = 0x01, Error = 0x02, CountOk = 0x10, Attn = 0x20;
    public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // Latin1_General_CI_AS, LCID 0x0409
    public static readonly DateTime Epoch = new(1900, 1, 1);
}

sealed class Packets
{
    readonly NetworkStream s;
    public int Size = 4096;
    byte id;

    public Packets(NetworkStream s) { this.s = s; }

    // One whole message (packets up to EOM); status of its first packet. null when the peer closed.
    public (byte type, byte status, byte[] data)? Read()
    {
        var body = new MemoryStream();
        byte type = 0, first = 0;
        bool start = true;
        var hdr = new byte[8];
        while (true)
        {
            if (!Fill(hdr)) return null;
            int len = BinaryPrimitives.ReadUInt16BigEndian(hdr.AsSpan(2));
            var buf = new byte[Math.Max(0, len - 8)];
            if (!Fill(buf)) return null;
            if (start) { type = hdr[0]; first = hdr[1]; start = false; }
            body.Write(buf);
            if ((hdr[1] & 0x01) != 0) return (type, first, body.ToArray());
        }
    }

    bool Fill(byte[] b)
    {
        int n = 0;
        while (n < b.Length)
        {
            int r = s.Read(b, n, b.Length - n);
            if (r <= 0) return false;
            n += r;
        }
        return true;
    }

    public void Send(byte type, byte[] payload)
    {
        int max = Size - 8, off = 0;
        do
        {
            int n = Math.Min(max, payload.Length - off);
            var p = new byte[n + 8];
            p[0] = type;
            p[1] = (byte)(off + n >= payload.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(n + 8));
            // The SPID field is always 51, for every session, whereas SQL Server puts each
            // session's own SPID here.
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(4), 51);
            p[6] = ++id;
            Array.Copy(payload, off, p, 8, n);
            s.Write(p);
            off += n;
        } while (off < payload.Length);
    }
}

// Builds a reply's token stream.
sealed class Tokens
{
    readonly MemoryStream m = new();
    public byte[] ToArray() => m.ToArray();

    public void U8(int v) => m.WriteByte((byte)v);
    public void U16(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)v); m.Write(b); }
    public void I32(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); m.Write(b); }
    public void U32(uint v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(b, v); m.Write(b); }
    public void U64(ulong v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(b, v); m.Write(b); }
    public void Bytes(byte[] b) => m.Write(b);
    public void BVarchar(string s) { if (s.Length > 255) s = s.Substring(0, 255); U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarchar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    static byte[] BV(string s) { var b = Encoding.Unicode.GetBytes(s); var r = new byte[b.Length + 1]; r[0] = (byte)s.Length; b.CopyTo(r, 1); return r; }
    static byte[] BB(byte[] b) { var r = new byte[b.Length + 1]; r[0] = (byte)b.Length; b.CopyTo(r, 1); return r; }
    static readonly byte[] Empty = { 0 };

    void EnvChange(int type, byte[] newVal, byte[] oldVal)
    {
        U8(0xE3); U16(1 + newVal.Length + oldVal.Length); U8(type); Bytes(newVal); Bytes(oldVal);
    }
    public void EnvDatabase(string db) => EnvChange(1, BV(db), BV("master"));
    public void EnvCollation() => EnvChange(7, BB(TdsConst.Collation), Empty);
    public void EnvPacketSize(int n) => EnvChange(4, BV(n.ToString()), BV("4096"));
    public void EnvBegin(byte[] desc) => EnvChange(8, BB(desc), Empty);
    public void EnvCommit(byte[] desc) => EnvChange(9, Empty, BB(desc));
    public void EnvRollback(byte[] desc) => EnvChange(10, Empty, BB(desc));
    public void EnvResetAck() => EnvChange(18, Empty, Empty);

    public void LoginAck()
    {
        var name = BV("Microsoft SQL Server");
        U8(0xAD); U16(1 + 4 + name.Length + 4);
        U8(1); Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); Bytes(name); Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
    }

    public void Done(byte token, ushort status, ushort curCmd, long rows)
    {
        U8(token); U16(status); U16(curCmd); U64((ulong)Math.Max(0, rows));
    }

    public void ReturnStatus(int v) { U8(0x79); I32(v); }

    public void Error(int number, string msg, byte cls = 16)
    {
        var t = new Tokens();
        t.I32(number); t.U8(1); t.U8(cls); t.UsVarchar(msg); t.BVarchar("stand-in"); t.BVarchar(""); t.I32(1);
        var b = t.ToArray();
        U8(0xAA); U16(b.Length); Bytes(b);
    }

    public static int DecLen(int prec) => prec <= 9 ? 5 : prec <= 19 ? 9 : prec <= 28 ? 13 : 17;

    public void ColMetadata(List<Col> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            // All columns are flagged nullable whatever the table declares, unlike SQL Server,
            // which sends each column's actual nullability.
            U32(0); U16(0x0001);               // user type; flags: nullable
            switch (c.Kind)
            {
                case Kind.Int: U8(0x26); U8(c.Size); break;
                case Kind.Bit: U8(0x68); U8(1); break;
                case Kind.Dec: U8(0x6A); U8(DecLen(c.Prec)); U8(c.Prec); U8(c.Scale); break;
                case Kind.Float: U8(0x6D); U8(8); break;
                case Kind.Date: U8(0x6F); U8(8); break;
                // Bounded string columns are always described as nvarchar(4000), that is 8000
                // bytes, with one fixed collation, rather than with their declared type and
                // length.
                case Kind.NVar: U8(0xE7); U16(8000); Bytes(TdsConst.Collation); break;
                case Kind.NVarMax: U8(0xE7); U16(0xFFFF); Bytes(TdsConst.Collation); break;
            }
            BVarchar(c.Name);
        }
    }

    public void Row(List<Col> cols, object[] vals)
    {
        U8(0xD1);
        for (int i = 0; i < cols.Count; i++)
        {
            var c = cols[i]; var v = vals[i];
            if (v == null)
            {
                if (c.Kind == Kind.NVar) U16(0xFFFF);
                else if (c.Kind == Kind.NVarMax) U64(ulong.MaxValue);
                else U8(0);
                continue;
            }
            switch (c.Kind)
            {
                case Kind.Int:
                    long l = (long)v; U8(c.Size);
                    if (c.Size == 1) U8((byte)l); else if (c.Size == 2) U16((ushort)(short)l);
                    else if (c.Size == 4) I32((int)l); else U64((ulong)l);
                    break;
                case Kind.Bit: U8(1); U8((long)v != 0 ? 1 : 0); break;
                case Kind.Dec:
                {
                    decimal d = (decimal)v;
                    var big = new BigInteger(Math.Round(Math.Abs(d) * Pow10(c.Scale)));
                    int len = DecLen(c.Prec);
                    var mag = new byte[len - 1];
                    var raw = big.ToByteArray(isUnsigned: true, isBigEndian: false);
                    Array.Copy(raw, mag, Math.Min(raw.Length, mag.Length));
                    U8(len); U8(d < 0 ? 0 : 1); Bytes(mag);
                    break;
                }
                case Kind.Float: U8(8); U64((ulong)BitConverter.DoubleToInt64Bits((double)v)); break;
                case Kind.Date:
                {
                    var t = (DateTime)v;
                    int days = (int)Math.Floor((t.Date - TdsConst.Epoch).TotalDays);
                    var ticks = (uint)Math.Round((t - t.Date).TotalMilliseconds * 0.3);
                    if (ticks >= 25920000) { days++; ticks = 0; }
                    U8(8); I32(days); U32(ticks);
                    break;
                }
                case Kind.NVar:
                {
                    var b = Encoding.Unicode.GetBytes((string)v);
                    U16(b.Length); Bytes(b);
                    break;
                }
                case Kind.NVarMax:
                {
                    var b = Encoding.Unicode.GetBytes((string)v);
                    U64((ulong)b.Length);
                    if (b.Length > 0) { U32((uint)b.Length); Bytes(b); }
                    U32(0);
                    break;
                }
            }
        }
    }

    static decimal Pow10(int n) { decimal r = 1; for (int i = 0; i < n; i++) r *= 10; return r; }
}

// Reads a request payload: ALL_HEADERS, B_VARCHAR names, RPC parameter TYPE_INFO and values.
sealed class Reader
{
    readonly byte[] b;
    public int Pos;
    public Reader(byte[] b, int pos = 0) { this.b = b; Pos = pos; }
    public bool More => Pos < b.Length;

    public byte U8() => b[Pos++];
    public byte Peek() => b[Pos];
    public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(Pos)); Pos += 2; return v; }
    public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
    public uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
    public ulong U64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(b.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Take(int n) { var r = b.AsSpan(Pos, n).ToArray(); Pos += n; return r; }
    public string Ucs2(int chars) => Encoding.Unicode.GetString(Take(chars * 2));
    public string BVarchar() => Ucs2(U8());
    public void SkipAllHeaders() { int n = I32(); Pos += n - 4; }

    // One RPC parameter value, as a value SQLite can bind: long, double, string, byte[] or null.
    public object Value()
    {
        byte type = U8();
        switch (type)
        {
            case 0x1F: return null;                                  // NULLTYPE
            case 0x30: return (long)U8();                            // INT1
            case 0x32: return (long)(U8() != 0 ? 1 : 0);              // BIT
            case 0x34: return (long)(short)U16();                     // INT2
            case 0x38: return (long)I32();                            // INT4
            case 0x7F: return (long)U64();                            // INT8
            case 0x3B: return (double)BitConverter.Int32BitsToSingle(I32());
            case 0x3E: return BitConverter.Int64BitsToDouble((long)U64());
            // Date and time parameters reach the SQL as text in yyyy-MM-dd HH:mm:ss.fff form, not
            // as datetime values as in SQL Server.
            case 0x3D: return Date8();                                // DATETIME
            case 0x3A: return Date4();
            case 0x3C: return Money8();
            case 0x7A: return I32() / 10000.0;
        }
        if (type is 0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x24 or 0x6A or 0x6C or 0x37 or 0x3F)
        {
            U8();                                                    // max length
            byte prec = 0, scale = 0;
            if (type is 0x6A or 0x6C or 0x37 or 0x3F) { prec = U8(); scale = U8(); }
            int len = U8();
            if (len == 0) return null;
            switch (type)
            {
                case 0x26: return len == 1 ? (long)U8() : len == 2 ? (long)(short)U16() : len == 4 ? (long)I32() : (long)U64();
                case 0x68: return (long)(U8() != 0 ? 1 : 0);
                case 0x6D: return len == 4 ? (double)BitConverter.Int32BitsToSingle(I32()) : BitConverter.Int64BitsToDouble((long)U64());
                case 0x6E: return len == 4 ? I32() / 10000.0 : Money8();
                case 0x6F: return len == 4 ? Date4() : Date8();
                // GUID parameters are passed on as their text form rather than as uniqueidentifier
                // values.
                case 0x24: return new Guid(Take(16)).ToString();
                default:
                {
                    bool pos = U8() != 0;
                    var mag = new BigInteger(Take(len - 1), isUnsigned: true, isBigEndian: false);
                    if (!pos) mag = -mag;
                    if (scale == 0 && mag >= long.MinValue && mag <= long.MaxValue) return (long)mag;
                    // Scaled decimal and numeric parameters become doubles here, so digits beyond
                    // double precision are lost, whereas SQL Server keeps the exact decimal value.
                    return (double)mag / Math.Pow(10, scale);
                }
            }
        }
        if (type is 0xA7 or 0xAF or 0xE7 or 0xEF or 0xA5 or 0xAD)     // (N)VARCHAR, (N)CHAR, VARBINARY, BINARY
        {
            int max = U16();
            if (type is not (0xA5 or 0xAD)) Pos += 5;               // collation
            byte[] data;
            if (max == 0xFFFF) data = Plp();
            else { int len = U16(); data = len == 0xFFFF ? null : Take(len); }
            return Decode(type, data);
        }
        if (type is 0x23 or 0x63 or 0x22)                            // TEXT, NTEXT, IMAGE
        {
            U32();
            if (type != 0x22) Pos += 5;
            int len = I32();
            return Decode(type, len < 0 ? null : Take(len));
        }
        // Parameters of the newer date types, such as date and datetime2, end up here and are
        // refused, although SQL Server accepts them.
        throw new SqlError(8016, $"The stand-in does not take parameters of TDS type 0x{type:X2}.");
    }

    static object Decode(byte type, byte[] data)
    {
        if (data == null) return null;
        return type switch
        {
            0xE7 or 0xEF or 0x63 => Encoding.Unicode.GetString(data),
            0xA7 or 0xAF or 0x23 => Encoding.Latin1.GetString(data),
            _ => data
        };
    }

    byte[] Plp()
    {
        ulong total = U64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        while (true)
        {
            uint n = U32();
            if (n == 0) break;
            ms.Write(Take((int)n));
        }
        return ms.ToArray();
    }

    double Money8() { long hi = I32(); uint lo = U32(); return ((hi << 32) | lo) / 10000.0; }

    string Date8()
    {
        int days = I32(); uint ticks = U32();
        return Fmt(TdsConst.Epoch.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)));
    }

    string Date4() { int days = U16(); int mins = U16(); return Fmt(TdsConst.Epoch.AddDays(days).AddMinutes(mins)); }

    public static string Fmt(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
}
