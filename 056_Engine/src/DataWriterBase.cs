/*
 * Serializes values into a caller-supplied ArrayList rather than a byte stream. Fixed-width
 * integers, booleans and string entries are added as boxed values. Variable-length integers, UTF-8
 * strings, floats and doubles are broken into individual byte items. Derived writers such as
 * MemoryDataWriter call these primitives in the order their record layout needs, so the sequence
 * of items in the list is the format. A BinaryWriter over an 8-byte scratch buffer exists only to
 * turn floating-point values into bytes.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal abstract class DataWriterBase : IDisposable
{
    private UTF8Encoding encoding;
    private ArrayList items;
    private BinaryWriter writer;
    /// <summary>
    /// Scratch space the BinaryWriter writes into. WriteSingle and WriteDouble read it back
    /// straight after each write, and eight bytes are enough for a double.
    /// </summary>
    private byte[] buffer = new byte[8];

    public DataWriterBase(ArrayList arrayList)
    {
        encoding = new UTF8Encoding();
        writer = new BinaryWriter(new MemoryStream(buffer));
        items = arrayList;
    }

    public void Dispose()
    {
        if (writer != null)
        {
            writer.Close();
        }
    }

    public void WriteByte(byte value)
    {
        items.Add(value);
    }

    public void WriteUInt16(ushort value)
    {
        items.Add(value);
    }

    public void WriteUInt32(uint value)
    {
        items.Add(value);
    }

    public void WriteInt32(int value)
    {
        items.Add(value);
    }

    public void WriteUInt64(ulong value)
    {
        items.Add(value);
    }

    public void WriteInt64(long value)
    {
        items.Add(value);
    }

    /// <summary>
    /// Little-endian bytes are collected, and the significant ones are emitted most significant
    /// first, after a header whose high nibble counts them. When the top byte is below 16, it is
    /// folded into the header's low nibble instead. Examples: 0x1234 gives header 0x20, then 0x12,
    /// 0x34; 0x0234 gives 0x12, then 0x34; 0x05 gives the single byte 0x05; 0 gives 0x00.
    /// </summary>
    public void WriteVarUInt64(ulong value)
    {
        byte[] bytes = new byte[8];
        for (int i = 0; i < 8; i++)
        {
            bytes[i] = (byte)(value & 0xFF);
            value >>= 8;
        }

        int top = 7;
        while (top >= 0 && bytes[top] == 0)
        {
            top--;
        }

        int count = top + 1;
        byte header = 0;
        if (count > 0 && (bytes[top] >> 4) == 0)
        {
            count--;
            header = bytes[top];
        }
        // At most eight bytes follow, so count << 4 is at most 0x80 and fits in the header byte.
        header |= (byte)(count << 4);
        WriteByte(header);
        for (int i = count - 1; i >= 0; i--)
        {
            WriteByte(bytes[i]);
        }
    }

    /// <summary>
    /// Same scheme as WriteVarUInt64, but with a 3-bit count in the top bits and a 5-bit folded
    /// part, so top bytes below 32 fold. Examples: 300 (0x012C) gives 0x21, then 0x2C; 31 gives the
    /// single byte 0x1F; 32 gives 0x20, then 0x20.
    /// </summary>
    public void WriteVarUInt32(uint value)
    {
        byte[] bytes = new byte[4];
        for (int i = 0; i < 4; i++)
        {
            bytes[i] = (byte)(value & 0xFF);
            value >>= 8;
        }

        int top = 3;
        while (top >= 0 && bytes[top] == 0)
        {
            top--;
        }

        int count = top + 1;
        byte header = 0;
        if (count > 0 && (bytes[top] >> 5) == 0)
        {
            count--;
            header = bytes[top];
        }
        header |= (byte)(count << 5);
        WriteByte(header);
        for (int i = count - 1; i >= 0; i--)
        {
            WriteByte(bytes[i]);
        }
    }

    public void WriteBool(bool value)
    {
        items.Add(value);
    }

    /// <summary>
    /// Adds the string object itself as one item, unlike WriteString, which adds a length prefix
    /// and the UTF-8 bytes.
    /// </summary>
    public void WriteStringEntry(string value)
    {
        items.Add(value);
    }

    public void WriteString(string value)
    {
        // The prefix counts encoded bytes, not characters: "é" yields a length of 2 and two byte
        // items.
        byte[] bytes = encoding.GetBytes(value);
        WriteVarUInt32((uint)bytes.Length);
        for (int i = 0; i < bytes.Length; i++)
        {
            WriteByte(bytes[i]);
        }
    }

    public void WriteSingle(float value)
    {
        // Rewinding first keeps every write at the start of the 8-byte buffer, so BinaryWriter's
        // little-endian bytes land in buffer[0..3] and the stream never fills up. This only works
        // until Dispose closes the writer.
        writer.BaseStream.Position = 0L;
        writer.Write(value);
        for (int i = 0; i < 4; i++)
        {
            WriteByte(buffer[i]);
        }
    }

    public void WriteDouble(double value)
    {
        writer.BaseStream.Position = 0L;
        writer.Write(value);
        for (int i = 0; i < 8; i++)
        {
            WriteByte(buffer[i]);
        }
    }

    public void WriteGuid(Guid value)
    {
        byte[] bytes = value.ToByteArray();
        WriteByteArray(bytes);
    }

    /// <summary>
    /// The length goes in as one boxed Int32 item, not as bytes, followed by one byte item per
    /// element.
    /// </summary>
    public void WriteByteArray(byte[] values)
    {
        WriteInt32(values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            WriteByte(values[i]);
        }
    }

    public void WriteUInt32Array(uint[] values)
    {
        WriteUInt32((uint)values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            WriteUInt32(values[i]);
        }
    }

    public void WriteUInt64Array(ulong[] values)
    {
        WriteUInt32((uint)values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            WriteUInt64(values[i]);
        }
    }

    public void WriteVarUInt32Array(uint[] values)
    {
        WriteVarUInt32((uint)values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            WriteVarUInt32(values[i]);
        }
    }

    /// <summary>
    /// Unlike WriteUInt32Array, the count here is variable-length encoded, while each element stays
    /// a boxed UInt16.
    /// </summary>
    public void WriteUInt16Array(ushort[] values)
    {
        WriteVarUInt32((uint)values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            WriteUInt16(values[i]);
        }
    }
}
