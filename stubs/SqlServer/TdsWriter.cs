// Stand-in for SQL Server (stubs/SqlServer): it answers SQL Server's wire protocol and hands every
// batch to MariaDB. This file writes the server's side of TDS 7.2+ (MS-TDS): packets and the tokens
// of a response (ENVCHANGE, INFO/ERROR, LOGINACK, COLMETADATA, ROW, DONE), and maps MariaDB result
// columns to nullable TDS types (INTN, BITN, FLTN, DECIMALN, DATETIMN, TIMEN, NVARCHAR, VARBINARY).
using System;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using MySqlConnector;

namespace SqlServerStandIn;

/// <summary>The client has gone away (a write to it failed).</summary>
sealed class ClientGoneException(Exception inner) : Exception("client gone", inner);

enum K { Int4, Int8, Bit, Real, Float, Decimal, DateTime, Time, NVarChar, NVarCharMax, VarBinary, VarBinaryMax }

/// <summary>A result column as sent in COLMETADATA.</summary>
sealed class Col
{
    public string Name;
    public K Kind;
    public int Size;               // NVARCHAR: characters; VARBINARY: bytes
    public byte Precision, Scale;  // DECIMAL

    public static Col From(DbColumn c, bool tds73)
    {
        var col = new Col { Name = c.ColumnName ?? "" };
        int size = c.ColumnSize ?? 0;
        var type = c is MySqlDbColumn m ? m.ProviderType : MySqlDbType.VarChar;
        switch (type)
        {
            case MySqlDbType.Bool: col.Kind = K.Bit; break;
            case MySqlDbType.Bit: col.Kind = size == 1 ? K.Bit : K.Int8; break;
            case MySqlDbType.Byte or MySqlDbType.UByte or MySqlDbType.Int16 or MySqlDbType.UInt16 or MySqlDbType.Int24
                or MySqlDbType.UInt24 or MySqlDbType.Int32 or MySqlDbType.Year or MySqlDbType.Null: col.Kind = K.Int4; break;
            case MySqlDbType.UInt32 or MySqlDbType.Int64 or MySqlDbType.UInt64: col.Kind = K.Int8; break;
            case MySqlDbType.Float: col.Kind = K.Real; break;
            case MySqlDbType.Double: col.Kind = K.Float; break;
            case MySqlDbType.Decimal or MySqlDbType.NewDecimal:
                col.Kind = K.Decimal;
                col.Scale = (byte)Math.Min(c.NumericScale ?? 0, 28);
                col.Precision = (byte)Math.Clamp(c.NumericPrecision ?? 38, Math.Max(1, (int)col.Scale), 38);
                break;
            case MySqlDbType.DateTime or MySqlDbType.Date or MySqlDbType.Newdate or MySqlDbType.Timestamp: col.Kind = K.DateTime; break;
            case MySqlDbType.Time when tds73: col.Kind = K.Time; break;
            case MySqlDbType.Binary or MySqlDbType.VarBinary or MySqlDbType.TinyBlob or MySqlDbType.Blob or MySqlDbType.MediumBlob
                or MySqlDbType.LongBlob or MySqlDbType.Geometry:
                col.Kind = size > 0 && size <= 8000 ? K.VarBinary : K.VarBinaryMax; col.Size = Math.Max(size, 1); break;
            default: col.Kind = size > 0 && size <= 4000 ? K.NVarChar : K.NVarCharMax; col.Size = 4000; break;
        }
        return col;
    }

    /// <summary>Bytes of a DECIMAL value's magnitude for this precision.</summary>
    public int DecimalBytes => Precision <= 9 ? 4 : Precision <= 19 ? 8 : Precision <= 28 ? 12 : 16;
}

sealed class TdsWriter(Stream net)
{
    public const byte DONE = 0xFD;
    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
    /// <summary>
    /// This one collation is sent for every character column and in the login's collation change,
    /// whatever collation the MariaDB column has; SQL Server sends each column's own collation.
    /// </summary>
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];   // SQL_Latin1_General_CP1_CI_AS
    static readonly DateTime SqlEpoch = new(1900, 1, 1), SqlMin = new(1753, 1, 1);

    readonly MemoryStream buf = new();
    byte packetId;
    bool pending;                    // a DONE waits to learn whether more tokens follow
    ushort pendingStatus, pendingCmd;
    ulong pendingCount;
    public int PacketSize = 4096;

    // ---- primitives ----
    void B(byte b) => buf.WriteByte(b);
    void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
    void U32(uint v) { U16((int)(v & 0xFFFF)); U16((int)(v >> 16)); }
    void U64(ulong v) { U32((uint)v); U32((uint)(v >> 32)); }
    void Raw(byte[] b) => buf.Write(b, 0, b.Length);
    void UStr(string s) => Raw(Encoding.Unicode.GetBytes(s));
    void BVarchar(string s) { s = Cut(s, 255); B((byte)s.Length); UStr(s); }
    static string Cut(string s, int max) => s.Length > max ? s[..max] : s;

    /// <summary>Starts a token: a waiting DONE is written first, now known to be followed by more.</summary>
    void Token(byte t) { FlushDone(true); B(t); }

    void FlushDone(bool more)
    {
        if (!pending) return;
        pending = false;
        B(DONE); U16(pendingStatus | (more ? DoneMore : 0)); U16(pendingCmd); U64(pendingCount);
    }

    // ---- messages ----

    /// <summary>Sends the bytes written so far as a message of the given packet type (ends with EOM).</summary>
    public void EndMessage(byte type = 4)
    {
        FlushDone(false);
        byte[] data = buf.ToArray();
        buf.SetLength(0);
        int max = PacketSize - 8, off = 0;
        try
        {
            do
            {
                int n = Math.Min(max, data.Length - off);
                bool last = off + n == data.Length;
                var h = new byte[] { type, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x34, ++packetId, 0 };
                net.Write(h, 0, 8);
                net.Write(data, off, n);
                off += n;
            } while (off < data.Length);
            net.Flush();
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException) { throw new ClientGoneException(e); }
    }

    /// <summary>Ends a response: the last DONE loses its MORE bit, or an attention acknowledgement closes it.</summary>
    public void EndResponse(bool attention)
    {
        if (attention) { FlushDone(true); B(DONE); U16(DoneAttn); U16(0); U64(0); }
        else if (!pending) Done(0, 0, 0);
        EndMessage();
    }

    /// <summary>Writes the packets of a long response as they fill, keeping the tail for EndMessage.</summary>
    public void SendFullPackets()
    {
        int max = PacketSize - 8;
        if (buf.Length <= 4 * max) return;
        byte[] data = buf.ToArray();
        int off = 0;
        try
        {
            for (; data.Length - off > max; off += max)
            {
                var h = new byte[] { 4, 0, (byte)(PacketSize >> 8), (byte)PacketSize, 0, 0x34, ++packetId, 0 };
                net.Write(h, 0, 8);
                net.Write(data, off, max);
            }
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException) { throw new ClientGoneException(e); }
        buf.SetLength(0);
        buf.Write(data, off, data.Length - off);
    }

    // ---- pre-login and login ----

    public void PreloginResponse()
    {
        // options: VERSION (6 bytes), ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT = 0 (instance ok), MARS = off
        byte[][] values = [[13, 0, 0x0F, 0xA0, 0, 0], [2], [0], [0]];
        // Encryption is answered as not supported and MARS as off, so a client that requires
        // either cannot connect here, though SQL Server can offer both.
        byte[] ids = [0, 1, 2, 4];
        int off = ids.Length * 5 + 1;
        for (int i = 0; i < ids.Length; i++)
        {
            B(ids[i]); B((byte)(off >> 8)); B((byte)off); B(0); B((byte)values[i].Length);
            off += values[i].Length;
        }
        B(0xFF);
        foreach (var v in values) Raw(v);
        EndMessage();
    }

    public void LoginAck(uint tdsVersion)
    {
        const string prog = "Microsoft SQL Server";
        Token(0xAD);
        U16(1 + 4 + 1 + prog.Length * 2 + 4);
        B(1);                                                     // interface: T-SQL
        B((byte)(tdsVersion >> 24)); B((byte)(tdsVersion >> 16)); B((byte)(tdsVersion >> 8)); B((byte)tdsVersion);
        BVarchar(prog);
        // This version is fixed here and in the prelogin VERSION option, whereas SQL Server
        // reports its own build.
        B(13); B(0); B(0x0F); B(0xA0);                            // 13.0.4000
    }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        newValue = Cut(newValue ?? "", 255); oldValue = Cut(oldValue ?? "", 255);
        Token(0xE3);
        U16(3 + 2 * (newValue.Length + oldValue.Length));
        B(type); BVarchar(newValue); BVarchar(oldValue);
    }

    public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
    {
        Token(0xE3);
        U16(3 + newValue.Length + oldValue.Length);
        B(type); B((byte)newValue.Length); Raw(newValue); B((byte)oldValue.Length); Raw(oldValue);
    }

    public void CollationChange() => EnvChangeBytes(7, Collation, []);

    /// <summary>An ERROR (0xAA) or INFO (0xAB) token.</summary>
    public void Message(bool error, int number, string text, byte cls = 16)
    {
        const string server = "SqlServerStandIn";
        text = Cut(text ?? "", 4000);
        Token(error ? (byte)0xAA : (byte)0xAB);
        U16(4 + 1 + 1 + 2 + 2 * text.Length + 1 + 2 * server.Length + 1 + 4);
        U32((uint)number); B(1); B(error ? cls : (byte)0);
        U16(text.Length); UStr(text);
        BVarchar(server); BVarchar("");
        U32(1);                                                   // line number
    }

    public void Done(ushort status, ushort curCmd, ulong count)
    {
        FlushDone(true);
        pending = true; pendingStatus = status; pendingCmd = curCmd; pendingCount = count;
    }

    // ---- results ----

    public void ColMetadata(Col[] cols)
    {
        Token(0x81);
        U16(cols.Length);
        foreach (var c in cols)
        {
            U32(0);                                               // user type
            // SQL Server sets the nullable bit only for columns that allow NULL, along with other
            // flags such as identity or updatable; here every column is nullable and has no other
            // flag.
            U16(0x0001);                                          // flags: nullable (Mono misreads some non-nullable types)
            switch (c.Kind)
            {
                case K.Int4: B(0x26); B(4); break;
                case K.Int8: B(0x26); B(8); break;
                case K.Bit: B(0x68); B(1); break;
                case K.Real: B(0x6D); B(4); break;
                case K.Float: B(0x6D); B(8); break;
                case K.Decimal: B(0x6A); B((byte)(1 + c.DecimalBytes)); B(c.Precision); B(c.Scale); break;
                case K.DateTime: B(0x6F); B(8); break;
                case K.Time: B(0x29); B(7); break;
                case K.NVarChar: B(0xE7); U16(c.Size * 2); Raw(Collation); break;
                case K.NVarCharMax: B(0xE7); U16(0xFFFF); Raw(Collation); break;
                case K.VarBinary: B(0xA5); U16(c.Size); break;
                case K.VarBinaryMax: B(0xA5); U16(0xFFFF); break;
            }
            BVarchar(Cut(c.Name, 128));
        }
    }

    public void Row(Col[] cols, object[] values)
    {
        FlushDone(true);
        long start = buf.Length;
        try
        {
            B(0xD1);
            for (int i = 0; i < cols.Length; i++) Value(cols[i], values[i]);
        }
        catch { buf.SetLength(start); throw; }                    // never leave half a row in the stream
        SendFullPackets();
    }

    void Value(Col c, object v)
    {
        if (v is DateTime dt && (dt < SqlMin)) v = null;           // not representable as DATETIME
        if (v is TimeSpan ts && (ts < TimeSpan.Zero || ts.Days > 0)) v = null;
        if (v == null || v is DBNull)
        {
            if (c.Kind is K.NVarChar or K.VarBinary) U16(0xFFFF);
            else if (c.Kind is K.NVarCharMax or K.VarBinaryMax) U64(ulong.MaxValue);
            else B(0);
            return;
        }
        var inv = CultureInfo.InvariantCulture;
        switch (c.Kind)
        {
            case K.Int4: B(4); U32((uint)Convert.ToInt64(v, inv)); break;
            case K.Int8: B(8); U64(v is ulong u ? u : (ulong)Convert.ToInt64(v, inv)); break;
            case K.Bit: B(1); B(Convert.ToBoolean(v, inv) ? (byte)1 : (byte)0); break;
            case K.Real: B(4); Raw(BitConverter.GetBytes(Convert.ToSingle(v, inv))); break;
            case K.Float: B(8); Raw(BitConverter.GetBytes(Convert.ToDouble(v, inv))); break;
            case K.Decimal: DecimalValue(c, Convert.ToDecimal(v, inv)); break;
            case K.DateTime:
            {
                var d = (DateTime)v;
                int days = (d.Date - SqlEpoch).Days;
                long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                if (ticks >= 300L * 86400) { days++; ticks = 0; }
                B(8); U32((uint)days); U32((uint)ticks);
                break;
            }
            case K.Time:
            {
                long t = ((TimeSpan)v).Ticks;                      // scale 7 = 100 ns units, 5 bytes
                B(5); U32((uint)t); B((byte)(t >> 32));
                break;
            }
            case K.NVarChar or K.NVarCharMax:
            {
                var s = v is byte[] raw ? Encoding.UTF8.GetString(raw) : Convert.ToString(v, inv);
                var bytes = Encoding.Unicode.GetBytes(s);
                if (c.Kind == K.NVarChar) { U16(bytes.Length); Raw(bytes); } else Plp(bytes);
                break;
            }
            case K.VarBinary or K.VarBinaryMax:
            {
                var bytes = v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v, inv));
                if (c.Kind == K.VarBinary) { U16(bytes.Length); Raw(bytes); } else Plp(bytes);
                break;
            }
        }
    }

    /// <summary>A (MAX) value: total length, one chunk, terminator.</summary>
    void Plp(byte[] bytes)
    {
        U64((ulong)bytes.Length);
        if (bytes.Length > 0) { U32((uint)bytes.Length); Raw(bytes); }
        U32(0);
    }

    void DecimalValue(Col c, decimal d)
    {
        int[] bits = decimal.GetBits(d);
        int scale = (bits[3] >> 16) & 0xFF;
        var m = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
        if (scale < c.Scale) m *= BigInteger.Pow(10, c.Scale - scale);
        else if (scale > c.Scale) m = (m + 5 * BigInteger.Pow(10, scale - c.Scale - 1)) / BigInteger.Pow(10, scale - c.Scale);
        int n = c.DecimalBytes;
        var mag = new byte[n];
        var b = m.ToByteArray(isUnsigned: true);
        if (b.Length > n) throw new OverflowException($"value {d} does not fit DECIMAL({c.Precision},{c.Scale})");
        Array.Copy(b, mag, b.Length);
        B((byte)(1 + n)); B(bits[3] < 0 && !m.IsZero ? (byte)0 : (byte)1); Raw(mag);
    }
}
