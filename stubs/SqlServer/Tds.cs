// Part of the SQL Server stand-in (not SQL Server): TDS message framing, the data types that the DAL
// sends and receives (INTN, BITN, FLTN, DATETIMN, NVARCHAR, NTEXT; GUIDTYPE for uuid results) and the
// response tokens.
using System.Text;

namespace SqlServerStandIn;

/// <summary>A TDS data type as TYPE_INFO gives it.</summary>
sealed class TdsType
{
    /// <summary>
    /// Only these .NET types get a TDS type of their own. Decimal is sent as an eight-byte float
    /// rather than as SQL Server's exact numeric type. Every other type is sent as NVARCHAR(max)
    /// text.
    /// </summary>
    public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, DateTimeN = 0x6F, NVarChar = 0xE7, NText = 0x63, GuidType = 0x24;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    public byte Type;
    public int Length;

    public bool IsPlp => Type == NVarChar && Length == 0xFFFF;

    /// <summary>The type of a result column of the given .NET type.</summary>
    public static TdsType For(Type clr)
    {
        if (clr == typeof(short)) return new TdsType { Type = IntN, Length = 2 };
        if (clr == typeof(int)) return new TdsType { Type = IntN, Length = 4 };
        if (clr == typeof(long)) return new TdsType { Type = IntN, Length = 8 };
        if (clr == typeof(bool)) return new TdsType { Type = BitN, Length = 1 };
        if (clr == typeof(double) || clr == typeof(float) || clr == typeof(decimal)) return new TdsType { Type = FltN, Length = 8 };
        if (clr == typeof(DateTime)) return new TdsType { Type = DateTimeN, Length = 8 };
        if (clr == typeof(Guid)) return new TdsType { Type = GuidType, Length = 16 };
        return new TdsType { Type = NVarChar, Length = 0xFFFF };
    }
}

/// <summary>Reads a client message.</summary>
sealed class TdsReader(byte[] data)
{
    public int Pos;
    public bool AtEnd => Pos >= data.Length;
    public byte Byte() => data[Pos++];
    public byte[] Bytes(int n) { var b = data.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public ushort UShort() { Pos += 2; return BitConverter.ToUInt16(data, Pos - 2); }
    public int Int() { Pos += 4; return BitConverter.ToInt32(data, Pos - 4); }
    public long Long() { Pos += 8; return BitConverter.ToInt64(data, Pos - 8); }
    public string Chars(int count) => Encoding.Unicode.GetString(Bytes(count * 2));
    public string BVarChar() => Chars(Byte());
    public string UsVarChar() => Chars(UShort());
    public void SkipAllHeaders() => Pos += BitConverter.ToInt32(data, Pos);

    public TdsType TypeInfo()
    {
        var t = new TdsType { Type = Byte() };
        switch (t.Type)
        {
            case TdsType.IntN: case TdsType.BitN: case TdsType.FltN: case TdsType.DateTimeN:
                t.Length = Byte(); break;
            case TdsType.NVarChar:
                t.Length = UShort(); Pos += 5; break;
            case TdsType.NText:
                t.Length = Int(); Pos += 5; break;
            default:
                // Parameter types other than those listed are refused here, whereas SQL Server
                // accepts them.
                throw new NotSupportedException($"TDS type 0x{t.Type:X2} is not supported by the stand-in");
        }
        return t;
    }

    public object Value(TdsType t)
    {
        switch (t.Type)
        {
            case TdsType.NVarChar when t.IsPlp:
                if (Long() == -1) return null;
                var text = new StringBuilder();
                for (int n = Int(); n > 0; n = Int()) text.Append(Encoding.Unicode.GetString(Bytes(n)));
                return text.ToString();
            case TdsType.NVarChar:
                int len = UShort();
                return len == 0xFFFF ? null : Encoding.Unicode.GetString(Bytes(len));
            case TdsType.NText:
                int size = Int();
                return size == -1 ? null : Encoding.Unicode.GetString(Bytes(size));
        }
        int n2 = Byte();
        if (n2 == 0) return null;
        byte[] b = Bytes(n2);
        switch (t.Type)
        {
            case TdsType.BitN: return b[0] != 0;
            case TdsType.FltN: return n2 == 4 ? (double)BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case TdsType.DateTimeN:
                return n2 == 4
                    ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                    : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
            default:
                return n2 switch { 1 => (short)b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => (object)BitConverter.ToInt64(b) };
        }
    }
}

/// <summary>Builds a server response out of tokens.</summary>
sealed class TdsWriter
{
    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
    readonly MemoryStream body = new();
    readonly BinaryWriter w;

    public TdsWriter() { w = new BinaryWriter(body); }

    public void Byte(byte b) => w.Write(b);
    public void Bytes(byte[] b) => w.Write(b);
    public void UShort(int v) => w.Write((ushort)v);
    public void Int(int v) => w.Write(v);
    public void Long(long v) => w.Write(v);
    public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    /// <summary>A token with a two-byte length before its body.</summary>
    public void Token(byte token, Action<TdsWriter> fill)
    {
        var inner = new TdsWriter();
        fill(inner);
        byte[] b = inner.ToArray();
        Byte(token); UShort(b.Length); Bytes(b);
    }

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue) => Token(0xE3, t =>
    {
        t.Byte(type);
        t.Byte((byte)(newValue.Length / (type <= 4 ? 2 : 1))); t.Bytes(newValue);
        t.Byte((byte)(oldValue.Length / (type <= 4 ? 2 : 1))); t.Bytes(oldValue);
    });

    public void Error(int number, byte severity, string message) => Token(0xAA, t =>
    {
        t.Int(number); t.Byte(1); t.Byte(severity);
        t.UsVarChar(message); t.BVarChar("SQLSTANDIN"); t.BVarChar(""); t.Int(1);
    });

    public void Done(byte token, ushort status, long count)
    {
        Byte(token); UShort(status); UShort(0); Long(count);
    }

    public void TypeInfo(TdsType t)
    {
        Byte(t.Type);
        if (t.Type == TdsType.NVarChar) { UShort(t.Length); Bytes(TdsType.Collation); }
        else if (t.Type == TdsType.NText) { Int(t.Length); Bytes(TdsType.Collation); }
        else Byte((byte)t.Length);
    }

    public void Value(TdsType t, object v)
    {
        if (v == null || v is DBNull)
        {
            if (t.IsPlp) Long(-1);
            else if (t.Type == TdsType.NVarChar) UShort(0xFFFF);
            else if (t.Type == TdsType.NText) Int(-1);
            else Byte(0);
            return;
        }
        switch (t.Type)
        {
            case TdsType.NVarChar: case TdsType.NText:
                byte[] s = Encoding.Unicode.GetBytes(Convert.ToString(v));
                if (t.IsPlp) { Long(s.Length); if (s.Length > 0) { Int(s.Length); Bytes(s); } Int(0); }
                else if (t.Type == TdsType.NText) { Int(s.Length); Bytes(s); }
                else { UShort(s.Length); Bytes(s); }
                return;
            case TdsType.GuidType: Byte(16); Bytes(((Guid)v).ToByteArray()); return;
            case TdsType.BitN: Byte(1); Byte(Convert.ToBoolean(v) ? (byte)1 : (byte)0); return;
            case TdsType.FltN:
                if (t.Length == 4) { Byte(4); w.Write(Convert.ToSingle(v)); }
                else { Byte(8); w.Write(Convert.ToDouble(v)); }
                return;
            case TdsType.DateTimeN:
                var d = Convert.ToDateTime(v);
                var days = (d.Date - new DateTime(1900, 1, 1)).Days;
                if (t.Length == 4) { Byte(4); UShort(days); UShort((int)d.TimeOfDay.TotalMinutes); }
                else { Byte(8); Int(days); w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3)); }
                return;
            default:
                Byte((byte)t.Length);
                switch (t.Length)
                {
                    case 1: Byte(Convert.ToByte(v)); break;
                    case 2: w.Write(Convert.ToInt16(v)); break;
                    case 4: Int(Convert.ToInt32(v)); break;
                    default: Long(Convert.ToInt64(v)); break;
                }
                return;
        }
    }

    public byte[] ToArray() { w.Flush(); return body.ToArray(); }
}
