// Stand-in for SQL Server (not SQL Server): the TDS 7.4 tokens and data types it writes and reads.
using System.Buffers.Binary;
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Writes a reply's token stream (little-endian).</summary>
internal sealed class TokenWriter
{
    private readonly MemoryStream _buffer = new();

    public byte[] ToArray() => _buffer.ToArray();

    private void Byte(byte value) => _buffer.WriteByte(value);
    private void Bytes(ReadOnlySpan<byte> value) => _buffer.Write(value);
    private void UInt16(ushort value) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, value); Bytes(b); }
    private void Int32(int value) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, value); Bytes(b); }
    private void UInt64(ulong value) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(b, value); Bytes(b); }

    /// <summary>SQL_Latin1_General_CP1_CI_AS, the collation of the database and of its text columns.</summary>
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public static byte[] BVarChar(string value) => new[] { (byte)value.Length }.Concat(Encoding.Unicode.GetBytes(value)).ToArray();
    public static byte[] BVarByte(byte[] value) => new[] { (byte)value.Length }.Concat(value).ToArray();

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        Byte(0xE3);
        UInt16((ushort)(1 + newValue.Length + oldValue.Length));
        Byte(type);
        Bytes(newValue);
        Bytes(oldValue);
    }

    public void LoginAck()
    {
        var name = BVarChar("Microsoft SQL Server");
        Byte(0xAD);
        UInt16((ushort)(1 + 4 + name.Length + 4));
        Byte(1);
        // The acknowledgement always reports the same TDS and server version values, whatever the
        // client asked for, where SQL Server reports its own version and the TDS version agreed
        // on.
        Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        Bytes(name);
        Bytes(new byte[] { 16, 0, 0x07, 0xD0 });
    }

    public void Done(byte token, ushort status, ushort command, long rows)
    {
        Byte(token);
        UInt16(status);
        UInt16(command);
        UInt64((ulong)rows);
    }

    public void ReturnStatus(int value)
    {
        Byte(0x79);
        Int32(value);
    }

    /// <summary>An ERROR token of class 16, which makes SqlClient throw a SqlException.</summary>
    public void Error(string message)
    {
        var text = Encoding.Unicode.GetBytes(message);
        var server = BVarChar("SqlServerStandIn");
        Byte(0xAA);
        UInt16((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
        // Every error goes out as number 50000 with state 1, whereas SQL Server gives each error
        // its own number, class and state.
        Int32(50000);
        Byte(1);
        Byte(16);
        UInt16((ushort)message.Length);
        Bytes(text);
        Bytes(server);
        Byte(0);
        Int32(1);
    }

    /// <summary>COLMETADATA and one ROW a row.</summary>
    public void Results(StatementResult result)
    {
        Byte(0x81);
        UInt16((ushort)result.Columns.Count);
        foreach (var column in result.Columns)
        {
            Int32(0);      // user type
            // Every column is flagged nullable, whatever its declaration, while SQL Server reports
            // each column's real nullability.
            UInt16(0x0001); // nullable
            TypeInfo(column);
            Bytes(BVarChar(column.Name));
        }
        foreach (var row in result.Rows)
        {
            Byte(0xD1);
            for (int i = 0; i < row.Length; i++) Value(result.Columns[i], row[i]);
        }
    }

    private void TypeInfo(Column column)
    {
        switch (column.Type)
        {
            case SqlType.Int: Byte(0x26); Byte(4); break;
            case SqlType.BigInt: Byte(0x26); Byte(8); break;
            case SqlType.SmallInt: Byte(0x26); Byte(2); break;
            case SqlType.Bit: Byte(0x68); Byte(1); break;
            case SqlType.Float: Byte(0x6D); Byte(8); break;
            // Decimals always report precision 38, where SQL Server sends the column's declared
            // precision.
            case SqlType.Decimal: Byte(0x6A); Byte(17); Byte(38); Byte((byte)column.Scale); break;
            case SqlType.DateTime2: Byte(0x2A); Byte(7); break;
            case SqlType.Date: Byte(0x28); break;
            case SqlType.VarBinary: Byte(0xA5); UInt16(0xFFFF); break;
            default: Byte(0xE7); UInt16(0xFFFF); Bytes(Collation); break;
        }
    }

    private void Value(Column column, object value)
    {
        if (value == null)
        {
            if (column.Type is SqlType.NVarChar or SqlType.VarBinary) UInt64(ulong.MaxValue);
            else Byte(0);
            return;
        }
        var invariant = CultureInfo.InvariantCulture;
        switch (column.Type)
        {
            case SqlType.Int: Byte(4); Int32(Convert.ToInt32(value, invariant)); break;
            case SqlType.BigInt: Byte(8); UInt64((ulong)Convert.ToInt64(value, invariant)); break;
            case SqlType.SmallInt: Byte(2); UInt16((ushort)Convert.ToInt16(value, invariant)); break;
            case SqlType.Bit: Byte(1); Byte(Convert.ToInt64(value, invariant) != 0 ? (byte)1 : (byte)0); break;
            case SqlType.Float: Byte(8); UInt64((ulong)BitConverter.DoubleToInt64Bits(Convert.ToDouble(value, invariant))); break;
            case SqlType.Decimal: DecimalValue(Math.Round(Convert.ToDecimal(value, invariant), column.Scale), column.Scale); break;
            case SqlType.DateTime2:
            {
                var date = ToDateTime(value);
                Byte(8);
                Span<byte> time = stackalloc byte[8];
                BinaryPrimitives.WriteInt64LittleEndian(time, date.TimeOfDay.Ticks);
                Bytes(time[..5]);
                Days(date);
                break;
            }
            case SqlType.Date: Byte(3); Days(ToDateTime(value)); break;
            case SqlType.VarBinary: Plp(value as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(value, invariant))); break;
            default: Plp(Encoding.Unicode.GetBytes(value is double d ? d.ToString("R", invariant) : Convert.ToString(value, invariant))); break;
        }
    }

    private static DateTime ToDateTime(object value) =>
        DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

    private void Days(DateTime date)
    {
        int days = (int)(date.Date.Ticks / TimeSpan.TicksPerDay);
        Byte((byte)days); Byte((byte)(days >> 8)); Byte((byte)(days >> 16));
    }

    private void DecimalValue(decimal value, int scale)
    {
        var whole = decimal.Truncate(Math.Abs(value) * (decimal)Math.Pow(10, scale));
        var bits = decimal.GetBits(whole);
        Byte(17);
        Byte(value < 0 ? (byte)0 : (byte)1);
        Int32(bits[0]); Int32(bits[1]); Int32(bits[2]); Int32(0);
    }

    /// <summary>A PLP value: total length, one chunk, terminator.</summary>
    private void Plp(byte[] data)
    {
        UInt64((ulong)data.Length);
        if (data.Length > 0)
        {
            Int32(data.Length);
            Bytes(data);
        }
        Int32(0);
    }
}

/// <summary>Reads the procedure and the parameters of an RPC request.</summary>
internal sealed class ParamReader
{
    private readonly byte[] _data;
    private int _offset;

    public ParamReader(byte[] data, int offset)
    {
        _data = data;
        _offset = offset;
    }

    public bool AtEnd => _offset >= _data.Length || _data[_offset] is 0x80 or 0xFF or 0xFE;

    private byte Byte() => _data[_offset++];
    public ushort UInt16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(_data.AsSpan(_offset)); _offset += 2; return v; }
    private ulong UInt64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(_data.AsSpan(_offset)); _offset += 8; return v; }
    private byte[] Take(int count) { var v = _data.AsSpan(_offset, count).ToArray(); _offset += count; return v; }
    private string Unicode(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

    public string ProcedureName()
    {
        ushort length = UInt16();
        if (length != 0xFFFF) return Unicode(length);
        // Only procedure id 10 gets a name; TDS gives other ids to further system procedures, such
        // as sp_prepare and sp_execute, and here those become a numbered text.
        return UInt16() switch { 10 => "sp_executesql", var id => $"procedure id {id}" };
    }

    public (string Name, object Value) Parameter()
    {
        var name = Unicode(Byte());
        // The status byte is read and not used; SQL Server uses it to mark output parameters,
        // whose values it sends back.
        Byte(); // status flags
        byte type = Byte();
        return (name, type switch
        {
            0x26 or 0x68 or 0x6D or 0x6F => Fixed(type, Byte()),
            0x30 => Integer(Take(1)), 0x34 => Integer(Take(2)), 0x38 => Integer(Take(4)), 0x7F => Integer(Take(8)),
            0x32 => Byte() != 0,
            0x6A or 0x6C => DecimalValue(),
            0x2A => DateTime2Value(Byte()),
            0x28 => Byte() == 0 ? null : new DateTime(Days(), 0),
            0xE7 or 0xEF => Text(Encoding.Unicode),
            0xA7 or 0xAF => Text(Encoding.Latin1),
            0xA5 or 0xAD => Binary(),
            _ => throw new FormatException($"Unsupported parameter type 0x{type:X2}."),
        });
    }

    private object Fixed(byte type, byte maxLength)
    {
        int length = Byte();
        if (length == 0) return null;
        var bytes = Take(length);
        return type switch
        {
            0x68 => bytes[0] != 0,
            0x6D => length == 4 ? BitConverter.ToSingle(bytes) : BitConverter.ToDouble(bytes),
            0x6F => length == 8
                ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes)).AddMilliseconds(BitConverter.ToUInt32(bytes, 4) * 10 / 3.0)
                : new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(bytes)).AddMinutes(BitConverter.ToUInt16(bytes, 2)),
            _ => Integer(bytes),
        };
    }

    /// <summary>A little-endian integer of 1, 2, 4 or 8 bytes.</summary>
    private static object Integer(byte[] bytes) =>
        bytes.Length switch { 1 => bytes[0], 2 => BitConverter.ToInt16(bytes), 4 => BitConverter.ToInt32(bytes), _ => (object)BitConverter.ToInt64(bytes) };

    private object DecimalValue()
    {
        Byte(); Byte(); // max length, precision
        byte scale = Byte();
        int length = Byte();
        if (length == 0) return null;
        bool positive = Byte() == 1;
        var magnitude = new byte[16];
        Array.Copy(Take(length - 1), magnitude, length - 1);
        return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, scale);
    }

    private object DateTime2Value(byte scale)
    {
        int length = Byte();
        if (length == 0) return null;
        var time = new byte[8];
        Array.Copy(Take(length - 3), time, length - 3);
        long ticks = BitConverter.ToInt64(time) * (long)Math.Pow(10, 7 - scale);
        return new DateTime(Days() + ticks);
    }

    private long Days()
    {
        var b = Take(3);
        return (b[0] | (b[1] << 8) | (b[2] << 16)) * TimeSpan.TicksPerDay;
    }

    private string Text(Encoding encoding)
    {
        ushort maxLength = UInt16();
        // The collation is skipped, so varchar text is always read as Latin-1, where SQL Server
        // decodes it with the code page of that collation.
        Take(5); // collation
        var bytes = maxLength == 0xFFFF ? Plp() : Sized();
        return bytes == null ? null : encoding.GetString(bytes);
    }

    private byte[] Binary() => UInt16() == 0xFFFF ? Plp() : Sized();

    private byte[] Sized()
    {
        ushort length = UInt16();
        return length == 0xFFFF ? null : Take(length);
    }

    private byte[] Plp()
    {
        ulong total = UInt64();
        if (total == ulong.MaxValue) return null;
        var data = new MemoryStream();
        while (true)
        {
            int chunk = (int)BinaryPrimitives.ReadUInt32LittleEndian(_data.AsSpan(_offset));
            _offset += 4;
            if (chunk == 0) return data.ToArray();
            data.Write(Take(chunk));
        }
    }
}
