// Stand-in for the SQL Server that holds the DMS database: the TDS 7.4 messages that
// System.Data.SqlClient exchanges with its server (packets, the request parts it sends, the tokens it reads).
using System.Buffers.Binary;
using System.Numerics;
using System.Text;

namespace SqlServer;

/// <summary>The column types this server sends, each with the TDS type that SqlClient reads back.</summary>
enum ColumnType { Int, SmallInt, TinyInt, BigInt, Bit, Decimal, Float, DateTime, NVarChar, NVarCharMax, VarBinaryMax, Guid }

sealed record Column(string Name, ColumnType Type, int Length = 0, byte Precision = 18, byte Scale = 0);

/// <summary>Reads and writes whole TDS messages (one or more packets) on a connection.</summary>
sealed class TdsStream(Stream stream)
{
    public const byte SqlBatch = 1, Rpc = 3, Reply = 4, Attention = 6, TransactionManager = 14, Login = 16, PreLogin = 18;

    public int PacketSize { get; set; } = 4096;

    /// <summary>Returns the type, the status of the first packet and the payload; null when the client has gone.</summary>
    public (byte Type, byte Status, byte[] Data)? ReadMessage()
    {
        var data = new MemoryStream();
        var header = new byte[8];
        byte type = 0, status = 0;
        for (var first = true; ; first = false)
        {
            if (!ReadExactly(header)) return null;
            if (first) { type = header[0]; status = header[1]; }
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadExactly(body)) return null;
            data.Write(body);
            if ((header[1] & 1) != 0) return (type, status, data.ToArray());
        }
    }

    public void Send(byte type, byte[] payload)
    {
        var chunk = PacketSize - 8;
        var offset = 0;
        byte packetId = 1;
        do
        {
            var length = Math.Min(chunk, payload.Length - offset);
            var packet = new byte[length + 8];
            packet[0] = type;
            packet[1] = (byte)(offset + length == payload.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            // Bytes 4 and 5 of the header, the SPID, stay zero, where SQL Server puts the
            // session's id in each reply packet.
            packet[6] = packetId++;
            Array.Copy(payload, offset, packet, 8, length);
            stream.Write(packet);
            offset += length;
        } while (offset < payload.Length);
        stream.Flush();
    }

    bool ReadExactly(byte[] buffer)
    {
        try { stream.ReadExactly(buffer); return true; }
        catch (EndOfStreamException) { return false; }
        catch (IOException) { return false; }
    }
}

/// <summary>Reads the parts of a client request: login fields, RPC parameters with their TYPE_INFO.</summary>
sealed class TdsReader(byte[] data, int position = 0)
{
    public int Position { get; set; } = position;
    public bool AtEnd => Position >= data.Length;

    public byte Byte() => data[Position++];
    public ushort UShort() { var v = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(Position)); Position += 2; return v; }
    public int Int() { var v = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(Position)); Position += 4; return v; }
    public long Long() { var v = BinaryPrimitives.ReadInt64LittleEndian(data.AsSpan(Position)); Position += 8; return v; }
    public byte[] Bytes(int count) { var v = data.AsSpan(Position, count).ToArray(); Position += count; return v; }
    public string Unicode(int chars) { var v = Encoding.Unicode.GetString(data, Position, chars * 2); Position += chars * 2; return v; }
    public string BVarChar() => Unicode(Byte());
    public string UnicodeAt(int offset, int chars) => Encoding.Unicode.GetString(data, offset, chars * 2);

    /// <summary>Skips ALL_HEADERS, which SqlClient puts before every batch, RPC and transaction request.</summary>
    public void SkipAllHeaders() => Position += BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(Position));

    /// <summary>Reads one RPC parameter value after its TYPE_INFO.</summary>
    public object Value()
    {
        var type = Byte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: // INTN, BITN, FLTN, MONEYN, DATETIMN, GUID
            {
                var maxLength = Byte();
                var length = Byte();
                if (length == 0) return null;
                var bytes = Bytes(length);
                return type switch
                {
                    0x26 => length switch { 1 => (long)bytes[0], 2 => BitConverter.ToInt16(bytes), 4 => BitConverter.ToInt32(bytes), _ => BitConverter.ToInt64(bytes) },
                    0x68 => bytes[0] != 0,
                    0x6D => length == 4 ? BitConverter.ToSingle(bytes) : BitConverter.ToDouble(bytes),
                    0x6E => (length == 4 ? BitConverter.ToInt32(bytes) : ((long)BitConverter.ToInt32(bytes) << 32) | BitConverter.ToUInt32(bytes, 4)) / 10000m,
                    0x6F => length == 4
                        ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(bytes)).AddMinutes(BitConverter.ToUInt16(bytes, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(bytes, 4) * 10 / 3.0)),
                    _ => new Guid(bytes),
                };
            }
            case 0x6A: case 0x6C: // DECIMALN, NUMERICN
            {
                Byte(); Byte(); var scale = Byte();
                var length = Byte();
                if (length == 0) return null;
                var positive = Byte() == 1;
                var magnitude = new BigInteger(Bytes(length - 1), isUnsigned: true);
                var value = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                return positive ? value : -value;
            }
            case 0x28: case 0x29: case 0x2A: case 0x2B: // DATE, TIME, DATETIME2, DATETIMEOFFSET
            {
                var scale = type == 0x28 ? (byte)0 : Byte();
                var length = Byte();
                if (length == 0) return null;
                var bytes = Bytes(length);
                var timeLength = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                long ticks = 0;
                for (var i = timeLength - 1; i >= 0; i--) ticks = ticks * 256 + bytes[i];
                var time = TimeSpan.FromTicks(ticks * (long)Math.Pow(10, 7 - scale));
                if (type == 0x29) return time;
                var days = bytes[timeLength] | bytes[timeLength + 1] << 8 | bytes[timeLength + 2] << 16;
                var value = DateTime.MinValue.AddDays(days).Add(time);
                return type == 0x2B ? value.AddMinutes(BitConverter.ToInt16(bytes, timeLength + 3)) : value;
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // NVARCHAR, NCHAR, VARCHAR, CHAR, VARBINARY, BINARY
            {
                var maxLength = UShort();
                if (type != 0xA5 && type != 0xAD) Bytes(5); // collation
                var bytes = maxLength == 0xFFFF ? Plp() : UShort() is var length && length == 0xFFFF ? null : Bytes(length);
                return Decode(type, bytes);
            }
            case 0x63: case 0x23: case 0x22: // NTEXT, TEXT, IMAGE
            {
                Int();
                if (type != 0x22) Bytes(5);
                var length = Int();
                return length == -1 ? null : Decode(type, Bytes(length));
            }
            case 0xF1: // XML
            {
                if (Byte() != 0) { BVarChar(); BVarChar(); Unicode(UShort()); }
                var bytes = Plp();
                return bytes == null ? null : Encoding.Unicode.GetString(bytes).TrimStart('\uFEFF');
            }
            default:
                throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported.");
        }
    }

    byte[] Plp()
    {
        if (Long() == -1) return null;
        var result = new MemoryStream();
        for (var length = Int(); length != 0; length = Int()) result.Write(Bytes(length));
        return result.ToArray();
    }

    /// <summary>
    /// VARCHAR, CHAR and TEXT are read as Latin-1 whatever collation came with them, whereas SQL
    /// Server decodes them by the code page of that collation.
    /// </summary>
    static object Decode(byte type, byte[] bytes) => bytes == null ? null : type switch
    {
        0xE7 or 0xEF or 0x63 => Encoding.Unicode.GetString(bytes),
        0xA7 or 0xAF or 0x23 => Encoding.Latin1.GetString(bytes),
        _ => bytes,
    };
}

/// <summary>Writes the tokens of a reply: login acknowledgement, changes of state, errors, results and DONE.</summary>
sealed class TdsWriter
{
    public const ushort DoneMore = 1, DoneError = 2, DoneCount = 0x10, DoneAttention = 0x20;
    public const ushort CommandSelect = 0xC1;
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    readonly MemoryStream buffer = new();

    public byte[] ToArray() => buffer.ToArray();
    public long Length => buffer.Length;

    void Byte(byte value) => buffer.WriteByte(value);
    void UShort(int value) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)value); buffer.Write(b); }
    void Int(int value) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, value); buffer.Write(b); }
    void Long(long value) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, value); buffer.Write(b); }
    void Bytes(byte[] value) => buffer.Write(value);
    void BVarChar(string value) { Byte((byte)value.Length); Bytes(Encoding.Unicode.GetBytes(value)); }
    void UsVarChar(string value) { UShort(value.Length); Bytes(Encoding.Unicode.GetBytes(value)); }

    /// <summary>The PRELOGIN answer: version 16.0, encryption not supported, no MARS.</summary>
    public static byte[] PreLoginReply()
    {
        byte[] options = [0, 0, 21, 0, 6, /* encryption */ 1, 0, 27, 0, 1, /* instance */ 2, 0, 28, 0, 1, /* MARS */ 4, 0, 29, 0, 1, 0xFF];
        byte[] values = [16, 0, 0, 0, 0, 0, /* not supported */ 2, 0, /* off */ 0];
        return [.. options, .. values];
    }

    public void LoginAck()
    {
        var name = "SqlServer stand-in";
        Byte(0xAD);
        UShort(1 + 4 + 1 + name.Length * 2 + 4);
        Byte(1);
        Bytes([0x74, 0x00, 0x00, 0x04]);
        BVarChar(name);
        Bytes([16, 0, 0, 0]);
    }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        Byte(0xE3);
        UShort(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2);
        Byte(type);
        BVarChar(newValue);
        BVarChar(oldValue);
    }

    public void EnvChangeCollation()
    {
        Byte(0xE3); UShort(1 + 1 + 5 + 1); Byte(7); Byte(5); Bytes(Collation); Byte(0);
    }

    /// <summary>Begin (8), commit (9) or rollback (10) of the transaction with the given descriptor.</summary>
    public void EnvChangeTransaction(byte type, long descriptor)
    {
        Byte(0xE3); UShort(1 + 1 + 8 + 1);
        Byte(type);
        if (type == 8) { Byte(8); Long(descriptor); Byte(0); }
        else { Byte(0); Byte(8); Long(descriptor); }
    }

    public void Error(int number, string message, byte severity = 16)
    {
        const string server = "SqlServer";
        Byte(0xAA);
        UShort(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4);
        Int(number); Byte(1); Byte(severity);
        // The procedure name is empty and the line number is always 1, where SQL Server names the
        // procedure and the line of the failing statement.
        UsVarChar(message); BVarChar(server); BVarChar(""); Int(1);
    }

    public void ReturnStatus(int value) { Byte(0x79); Int(value); }

    /// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF).</summary>
    public void Done(byte token, ushort status, ushort command = 0, long count = 0)
    {
        Byte(token); UShort(status); UShort(command); Long(count);
    }

    public void ColumnMetadata(IReadOnlyList<Column> columns)
    {
        Byte(0x81);
        UShort(columns.Count);
        foreach (var column in columns)
        {
            // Every column is described as nullable with user type 0, whatever the table declares,
            // unlike SQL Server, which reports each column's own nullability.
            Int(0); UShort(1); // user type, flags: nullable
            switch (column.Type)
            {
                case ColumnType.Int: Byte(0x26); Byte(4); break;
                case ColumnType.SmallInt: Byte(0x26); Byte(2); break;
                case ColumnType.TinyInt: Byte(0x26); Byte(1); break;
                case ColumnType.BigInt: Byte(0x26); Byte(8); break;
                case ColumnType.Bit: Byte(0x68); Byte(1); break;
                // Decimals are always described as 17 bytes, the size SQL Server uses only for
                // precision 29 to 38; lower precisions take 5, 9 or 13 bytes there.
                case ColumnType.Decimal: Byte(0x6A); Byte(17); Byte(column.Precision); Byte(column.Scale); break;
                case ColumnType.Float: Byte(0x6D); Byte(8); break;
                case ColumnType.DateTime: Byte(0x6F); Byte(8); break;
                case ColumnType.Guid: Byte(0x24); Byte(16); break;
                case ColumnType.NVarChar: Byte(0xE7); UShort(column.Length * 2); Bytes(Collation); break;
                case ColumnType.NVarCharMax: Byte(0xE7); UShort(0xFFFF); Bytes(Collation); break;
                case ColumnType.VarBinaryMax: Byte(0xA5); UShort(0xFFFF); break;
            }
            BVarChar(column.Name);
        }
    }

    /// <summary>One ROW token; each value is already of the .NET type that matches its column.</summary>
    public void Row(IReadOnlyList<Column> columns, object[] values)
    {
        Byte(0xD1);
        for (var i = 0; i < columns.Count; i++)
        {
            var value = values[i];
            var type = columns[i].Type;
            if (value == null)
            {
                if (type == ColumnType.NVarChar) UShort(0xFFFF);
                else if (type is ColumnType.NVarCharMax or ColumnType.VarBinaryMax) Long(-1);
                else Byte(0);
                continue;
            }
            switch (type)
            {
                case ColumnType.Int: Byte(4); Int((int)(long)value); break;
                case ColumnType.SmallInt: Byte(2); UShort((short)(long)value); break;
                case ColumnType.TinyInt: Byte(1); Byte((byte)(long)value); break;
                case ColumnType.BigInt: Byte(8); Long((long)value); break;
                case ColumnType.Bit: Byte(1); Byte((bool)value ? (byte)1 : (byte)0); break;
                case ColumnType.Float: Byte(8); Bytes(BitConverter.GetBytes((double)value)); break;
                case ColumnType.Guid: Byte(16); Bytes(((Guid)value).ToByteArray()); break;
                case ColumnType.Decimal:
                {
                    var scaled = Math.Round((decimal)value, columns[i].Scale) * (decimal)Math.Pow(10, columns[i].Scale);
                    var magnitude = new BigInteger(Math.Abs(decimal.Truncate(scaled))).ToByteArray(isUnsigned: true);
                    // Each decimal value thus takes a sign byte and 16 bytes of magnitude,
                    // whatever its precision.
                    Byte(17); Byte(scaled < 0 ? (byte)0 : (byte)1);
                    Bytes(magnitude); Bytes(new byte[16 - magnitude.Length]);
                    break;
                }
                case ColumnType.DateTime:
                {
                    var date = (DateTime)value;
                    Byte(8);
                    Int((date.Date - new DateTime(1900, 1, 1)).Days);
                    Int((int)Math.Round(date.TimeOfDay.TotalMilliseconds * 3 / 10));
                    break;
                }
                case ColumnType.NVarChar:
                {
                    var bytes = Encoding.Unicode.GetBytes((string)value);
                    UShort(bytes.Length); Bytes(bytes);
                    break;
                }
                default:
                {
                    var bytes = value as byte[] ?? Encoding.Unicode.GetBytes((string)value);
                    Long(bytes.Length);
                    if (bytes.Length > 0) { Int(bytes.Length); Bytes(bytes); }
                    Int(0);
                    break;
                }
            }
        }
    }
}
