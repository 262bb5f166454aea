// Stand-in for SQL Server: the TDS messages that System.Data.SqlClient sends and reads, written
// from the protocol's public description (TDS 7.4): packets, PRELOGIN, LOGIN7, SQL batches, RPC,
// transaction requests, and the tokens of the answers.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

/// <summary>One TDS connection's packets: messages in, messages out.</summary>
class TdsStream(NetworkStream net)
{
    public int PacketSize = 4096;

    public (byte type, byte status, byte[] payload)? Read()
    {
        var payload = new MemoryStream();
        byte type = 0, status = 0, first = 0;
        bool started = false;
        while (true)
        {
            byte[] header = ReadExactly(8);
            if (header == null) return null;
            type = header[0];
            status = header[1];
            if (!started) { first = status; started = true; }
            int length = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            byte[] body = ReadExactly(length - 8);
            if (body == null) return null;
            payload.Write(body);
            if ((status & 0x01) != 0) break;
        }
        return (type, first, payload.ToArray());
    }

    byte[] ReadExactly(int n)
    {
        byte[] b = new byte[n];
        int read = 0;
        while (read < n)
        {
            int r = net.Read(b, read, n - read);
            if (r <= 0) return null;
            read += r;
        }
        return b;
    }

    public void Write(byte type, byte[] data)
    {
        int chunk = PacketSize - 8, offset = 0;
        byte packet = 1;
        do
        {
            int n = Math.Min(chunk, data.Length - offset);
            byte[] header = new byte[8];
            header[0] = type;
            header[1] = (byte)(offset + n >= data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(2), (ushort)(n + 8));
            // Bytes 4 and 5 of the header, the SPID, stay zero here; SQL Server puts the session's
            // id there.
            header[6] = packet++;
            net.Write(header);
            net.Write(data, offset, n);
            offset += n;
        } while (offset < data.Length);
        net.Flush();
    }
}

/// <summary>Reads the fields of a client message.</summary>
class TdsReader(byte[] data, int pos = 0)
{
    public int Pos = pos;
    public bool More => Pos < data.Length;
    public byte Byte() => data[Pos++];
    public ushort UShort() { var v = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(Pos)); Pos += 2; return v; }
    public int Int() { var v = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(Pos)); Pos += 4; return v; }
    public uint UInt() { var v = BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(Pos)); Pos += 4; return v; }
    public long Long() { var v = BinaryPrimitives.ReadInt64LittleEndian(data.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var b = data.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string Unicode(int chars) { var s = Encoding.Unicode.GetString(data, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => Unicode(Byte());
    public void SkipAllHeaders() { int total = Int(); Pos += total - 4; }
    public string Rest() => Encoding.Unicode.GetString(data, Pos, data.Length - Pos);
}

/// <summary>A column's or parameter's TDS type.</summary>
record TdsType(byte Type, int MaxLength, byte Precision = 0, byte Scale = 0)
{
    public bool Plp => MaxLength == 0xFFFF && Type is 0xE7 or 0xA7 or 0xA5 or 0xEF or 0xAF or 0xAD;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    public static readonly TdsType Int = new(0x26, 4), BigInt = new(0x26, 8), Bit = new(0x68, 1), Float = new(0x6D, 8),
        DateTime = new(0x6F, 8), NVarCharMax = new(0xE7, 0xFFFF), VarBinaryMax = new(0xA5, 0xFFFF);

    /// <summary>The type a declared SQL type name stands for, null when it names none.</summary>
    public static TdsType FromDeclared(string decl)
    {
        if (string.IsNullOrWhiteSpace(decl)) return null;
        var m = System.Text.RegularExpressions.Regex.Match(decl.ToLowerInvariant(), @"^\s*(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?");
        string name = m.Groups[1].Value, size = m.Groups[2].Value;
        bool max = size == "max";
        int n = int.TryParse(size, out int v) ? v : 0;
        switch (name)
        {
            // Column types are narrowed to the few this writes: smallint and tinyint go out as
            // 4-byte int, real as 8-byte float, money as decimal, every date and time type as
            // datetime, and uniqueidentifier as nvarchar(36), where SQL Server sends each as its
            // own type.
            case "int": case "integer": case "smallint": case "tinyint": return Int;
            case "bigint": return BigInt;
            case "bit": return Bit;
            case "float": case "real": case "double": return Float;
            case "decimal": case "numeric": case "money":
                return new(0x6A, 17, (byte)(n > 0 ? n : 18), (byte)(int.TryParse(m.Groups[3].Value, out int s) ? s : name == "money" ? 4 : 0));
            case "datetime": case "date": case "smalldatetime": case "datetime2": return DateTime;
            case "nvarchar": case "nchar": return max ? NVarCharMax : new(0xE7, Math.Min(8000, 2 * (n > 0 ? n : 1)));
            case "varchar": case "char": return max ? new(0xA7, 0xFFFF) : new(0xA7, Math.Min(8000, n > 0 ? n : 1));
            // ntext, text and image go out as nvarchar(max), varchar(max) and varbinary(max)
            // values, not as SQL Server's ntext, text and image types with their text pointers.
            case "ntext": return NVarCharMax;
            case "text": return new(0xA7, 0xFFFF);
            case "image": return VarBinaryMax;
            case "varbinary": return max ? VarBinaryMax : new(0xA5, n > 0 ? n : 1);
            case "binary": return new(0xAD, n > 0 ? n : 1);
            case "uniqueidentifier": return new(0xE7, 72);
            default: return null;
        }
    }

    /// <summary>The type of a value whose column declares none.</summary>
    public static TdsType FromValue(object v) => v switch
    {
        long or int => BigInt,
        double or float => Float,
        byte[] => VarBinaryMax,
        _ => NVarCharMax
    };

    public static TdsType Read(TdsReader r)
    {
        // A type outside this list, such as xml or a table-valued parameter, throws, and the
        // exception ends the session; SQL Server takes these types.
        byte t = r.Byte();
        switch (t)
        {
            case 0x30: return new(t, 1);
            case 0x32: return new(t, 1);
            case 0x34: return new(t, 2);
            case 0x38: return new(t, 4);
            case 0x3A: case 0x3B: case 0x7A: return new(t, 4);
            case 0x3C: case 0x3D: case 0x3E: case 0x7F: return new(t, 8);
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: return new(t, r.Byte());
            case 0x6A: case 0x6C: { int len = r.Byte(); return new(t, len, r.Byte(), r.Byte()); }
            case 0x28: return new(t, 3);
            case 0x29: case 0x2A: case 0x2B: return new(t, 0, 0, r.Byte());
            case 0xA5: case 0xAD: return new(t, r.UShort());
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: { var ty = new TdsType(t, r.UShort()); r.Bytes(5); return ty; }
            case 0x22: return new(t, r.Int());
            case 0x23: case 0x63: { var ty = new TdsType(t, r.Int()); r.Bytes(5); return ty; }
            default: throw new NotSupportedException("TDS type 0x" + t.ToString("X2"));
        }
    }

    public void Write(BinaryWriter w)
    {
        w.Write(Type);
        switch (Type)
        {
            case 0x6A: w.Write((byte)MaxLength); w.Write(Precision); w.Write(Scale); break;
            case 0x26: case 0x68: case 0x6D: case 0x6F: w.Write((byte)MaxLength); break;
            case 0xA5: case 0xAD: w.Write((ushort)MaxLength); break;
            default: w.Write((ushort)MaxLength); w.Write(Collation); break;
        }
    }

    static readonly System.DateTime Base = new(1900, 1, 1);

    /// <summary>A parameter value, as SQLite takes it.</summary>
    public object ReadValue(TdsReader r)
    {
        if (Plp)
        {
            ulong total = (ulong)r.Long();
            if (total == ulong.MaxValue) return DBNull.Value;
            var ms = new MemoryStream();
            for (uint n = r.UInt(); n != 0; n = r.UInt()) ms.Write(r.Bytes((int)n));
            return Convert(ms.ToArray());
        }
        int len;
        switch (Type)
        {
            case 0x30: case 0x32: case 0x34: case 0x38: case 0x3A: case 0x3B: case 0x7A: case 0x3C: case 0x3D: case 0x3E: case 0x7F: case 0x28:
                len = MaxLength; break;
            case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                len = r.UShort(); if (len == 0xFFFF) return DBNull.Value; break;
            case 0x22: case 0x23: case 0x63:
                len = r.Int(); if (len == -1) return DBNull.Value; break;
            default:
                len = r.Byte(); if (len == 0) return DBNull.Value; break;
        }
        return Convert(r.Bytes(len));
    }

    object Convert(byte[] b)
    {
        switch (Type)
        {
            case 0x30: return (long)b[0];
            case 0x32: case 0x68: return (long)b[0];
            case 0x34: case 0x38: case 0x7F: case 0x26:
                return b.Length switch { 1 => b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
            case 0x3B: case 0x3E: case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case 0x6A: case 0x6C:
            {
                var mag = new System.Numerics.BigInteger(b.AsSpan(1), isUnsigned: true);
                decimal d = (decimal)mag / (decimal)Math.Pow(10, Scale);
                // Decimal and numeric parameters reach SQLite as invariant text, not as numbers,
                // unlike SQL Server, where they keep their decimal type.
                return (b[0] == 1 ? d : -d).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            case 0x3D: case 0x6F: case 0x3A:
                return Text(b.Length == 4
                    ? Base.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                    : Base.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
            case 0x2A: case 0x28:
            {
                int days = b[^3] | b[^2] << 8 | b[^1] << 16;
                long ticks = 0;
                for (int i = b.Length - 4; i >= 0; i--) ticks = ticks << 8 | b[i];
                // Date and time parameters are passed on as text of the form yyyy-MM-dd
                // HH:mm:ss.fff, so any digits past milliseconds that datetime2 or time carry are
                // dropped, which SQL Server keeps.
                return Text(new System.DateTime(1, 1, 1).AddDays(days).AddTicks(ticks * (long)Math.Pow(10, 7 - Scale)));
            }
            case 0x24: return new Guid(b).ToString();
            case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(b);
            // varchar and text bytes are read here, and written in WriteValue, as Latin-1 whatever
            // collation the client states; SQL Server uses the code page of the collation.
            case 0xA7: case 0xAF: case 0x23: return Encoding.Latin1.GetString(b);
            case 0xAD: return MaxLength > b.Length && !Plp ? b.Concat(new byte[MaxLength - b.Length]).ToArray() : b;
            default: return b;
        }
    }

    public static string Text(System.DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Writes a value of this type as a row or a return value carries it.</summary>
    public void WriteValue(BinaryWriter w, object v)
    {
        bool isNull = v == null || v is DBNull;
        if (Plp)
        {
            if (isNull) { w.Write(ulong.MaxValue); return; }
            byte[] b = Type == 0xA5 || Type == 0xAD ? AsBytes(v) : Type == 0xA7 ? Encoding.Latin1.GetBytes(AsText(v)) : Encoding.Unicode.GetBytes(AsText(v));
            w.Write((ulong)b.Length);
            if (b.Length > 0) { w.Write((uint)b.Length); w.Write(b); }
            w.Write(0u);
            return;
        }
        switch (Type)
        {
            case 0x26:
                if (isNull) { w.Write((byte)0); break; }
                w.Write((byte)MaxLength);
                long l = System.Convert.ToInt64(v is string s0 ? double.Parse(s0, System.Globalization.CultureInfo.InvariantCulture) : v);
                if (MaxLength == 4) w.Write((int)l); else w.Write(l);
                break;
            case 0x68:
                if (isNull) { w.Write((byte)0); break; }
                w.Write((byte)1); w.Write((byte)(System.Convert.ToInt64(v) != 0 ? 1 : 0));
                break;
            case 0x6D:
                if (isNull) { w.Write((byte)0); break; }
                w.Write((byte)8); w.Write(System.Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case 0x6A:
            {
                if (isNull) { w.Write((byte)0); break; }
                decimal d = System.Convert.ToDecimal(v, System.Globalization.CultureInfo.InvariantCulture);
                var mag = new System.Numerics.BigInteger(Math.Round(Math.Abs(d) * (decimal)Math.Pow(10, Scale), MidpointRounding.AwayFromZero));
                byte[] m = new byte[16];
                mag.TryWriteBytes(m, out _, isUnsigned: true);
                w.Write((byte)17); w.Write((byte)(d < 0 ? 0 : 1)); w.Write(m);
                break;
            }
            case 0x6F:
            {
                if (isNull) { w.Write((byte)0); break; }
                System.DateTime d = v is System.DateTime dt ? dt : ParseDate(v.ToString());
                var span = d - Base;
                w.Write((byte)8); w.Write((int)Math.Floor(span.TotalDays));
                w.Write((uint)Math.Round((d - d.Date).TotalMilliseconds * 3 / 10));
                break;
            }
            case 0xA5: case 0xAD:
            {
                if (isNull) { w.Write((ushort)0xFFFF); break; }
                byte[] b = AsBytes(v);
                if (Type == 0xAD && b.Length < MaxLength) b = b.Concat(new byte[MaxLength - b.Length]).ToArray();
                w.Write((ushort)b.Length); w.Write(b);
                break;
            }
            default:
            {
                if (isNull) { w.Write((ushort)0xFFFF); break; }
                byte[] b = Type == 0xA7 || Type == 0xAF ? Encoding.Latin1.GetBytes(AsText(v)) : Encoding.Unicode.GetBytes(AsText(v));
                w.Write((ushort)b.Length); w.Write(b);
                break;
            }
        }
    }

    static byte[] AsBytes(object v) => v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString());
    static string AsText(object v) => v is byte[] b ? Encoding.UTF8.GetString(b) : System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);

    static System.DateTime ParseDate(string s)
    {
        string[] formats = { "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd", "MM/dd/yyyy HH:mm:ss", "MM/dd/yyyy" };
        return System.DateTime.TryParseExact(s, formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var d)
            ? d : System.DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
    }
}

/// <summary>Builds the tokens of an answer.</summary>
class TdsAnswer
{
    readonly MemoryStream ms = new();
    public readonly BinaryWriter W;
    public TdsAnswer() { W = new BinaryWriter(ms, Encoding.Unicode); }
    public byte[] ToArray() => ms.ToArray();

    public void BVarChar(string s) { W.Write((byte)s.Length); W.Write(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { W.Write((ushort)s.Length); W.Write(Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        W.Write((byte)0xE3); W.Write((ushort)(3 + newValue.Length + oldValue.Length));
        W.Write(type); W.Write((byte)newValue.Length); W.Write(newValue); W.Write((byte)oldValue.Length); W.Write(oldValue);
    }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        W.Write((byte)0xE3); W.Write((ushort)(3 + 2 * newValue.Length + 2 * oldValue.Length));
        W.Write(type); BVarChar(newValue); BVarChar(oldValue);
    }

    public void Done(byte token, ushort status, ushort curCmd, long rows)
    {
        W.Write(token); W.Write(status); W.Write(curCmd); W.Write(rows);
    }

    public void Error(int number, string message)
    {
        var body = new TdsAnswer();
        body.W.Write(number); body.W.Write((byte)1); body.W.Write((byte)16);
        body.UsVarChar(message); body.BVarChar("SqlServerStandIn"); body.BVarChar(""); body.W.Write(1);
        byte[] b = body.ToArray();
        W.Write((byte)0xAA); W.Write((ushort)b.Length); W.Write(b);
    }
}
