using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using ZalriLio.BackupReader.Collation;
using ZalriLio.BackupReader.MTFReader.Blob;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// One column value of a record, kept as the bytes SQL Server stores and decoded on request
    /// from its type, precision, scale, bit position and collation. Values too large for the
    /// record (text, image, (max) types) hold a pointer to their LOB data instead.
    /// </summary>
    internal class Value : IComparable<Value>
    {
        private static readonly DateTime s_SqlEpoch = new DateTime(1900, 1, 1);

        private readonly byte[] m_Data;
        private readonly BackupSqlType m_Type;
        private readonly byte m_Precision;
        private readonly byte m_Scale;
        private readonly bool m_VariableWidth;
        private readonly int m_BitPos;
        private readonly int m_CollationID;
        private readonly int m_Length;
        private readonly BlobStructure m_Blob;
        private readonly IPageProvider m_PageProvider;

        public Value(byte[] data, IHobtColumn col, bool variableWidth)
            : this(data, col.Xtype, col.Precision, col.Scale, variableWidth, col.BitPos, col.CollationID, col.Length)
        {
        }

        public Value(byte[] data, BackupSqlType type, byte precision, byte scale, bool variableWidth, int bitPos, int collationID, int length)
        {
            m_Data = data;
            m_Type = type;
            m_Precision = precision;
            m_Scale = scale;
            m_VariableWidth = variableWidth;
            m_BitPos = bitPos;
            m_CollationID = collationID;
            m_Length = length;
        }

        public Value(BlobStructure blob, IPageProvider pageProvider, BackupSqlType type, byte precision, byte scale, int collationID)
            : this(null, type, precision, scale, true, 0, collationID, 0)
        {
            m_Blob = blob;
            m_PageProvider = pageProvider;
        }

        public BackupSqlType Type => m_Type;

        /// <summary>
        /// The stored bytes; a LOB value is read in full.
        /// </summary>
        public byte[] BytesValue => m_Blob == null ? m_Data : LobBytes();

        public bool BoolValue => m_Type == BackupSqlType.sqlBit ? ((m_Data[0] >> m_BitPos) & 1) != 0 : m_Data[0] != 0;
        public byte ByteValue => m_Data[0];
        public short ShortValue => BitConverter.ToInt16(m_Data, 0);
        public int IntValue => BitConverter.ToInt32(m_Data, 0);
        public long LongValue => BitConverter.ToInt64(m_Data, 0);
        public float FloatValue => BitConverter.ToSingle(m_Data, 0);
        public double DoubleValue => BitConverter.ToDouble(m_Data, 0);
        public char CharValue => StringValue[0];

        /// <summary>
        /// datetime: 4 bytes of 1/300 s since midnight, then 4 bytes of days since 1900-01-01.
        /// </summary>
        public DateTime DateTimeValue
        {
            get
            {
                if (m_Type == BackupSqlType.sqlSmalldatetime)
                    return SmallDateTimeValue;
                int ticks = BitConverter.ToInt32(m_Data, 0);
                int days = BitConverter.ToInt32(m_Data, 4);
                return s_SqlEpoch.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
            }
        }

        /// <summary>
        /// smalldatetime: 2 bytes of minutes since midnight, then 2 bytes of days since 1900-01-01.
        /// </summary>
        public DateTime SmallDateTimeValue => s_SqlEpoch.AddDays(BitConverter.ToUInt16(m_Data, 2)).AddMinutes(BitConverter.ToUInt16(m_Data, 0));

        /// <summary>
        /// decimal and numeric: a sign byte (1 for positive), then the unscaled integer, little-endian.
        /// </summary>
        public SqlDecimal DecimalValue
        {
            get
            {
                int[] parts = new int[4];
                for (int i = 0; i < 4 && 1 + i * 4 < m_Data.Length; i++)
                    parts[i] = BitConverter.ToInt32(m_Data, 1 + i * 4);
                return new SqlDecimal(m_Precision, m_Scale, m_Data[0] == 1, parts);
            }
        }

        /// <summary>
        /// money: a 64-bit count of ten-thousandths.
        /// </summary>
        public SqlDecimal MoneyValue => new SqlDecimal(new decimal(BitConverter.ToInt64(m_Data, 0)) / 10000m);

        /// <summary>
        /// smallmoney: a 32-bit count of ten-thousandths.
        /// </summary>
        public SqlDecimal SmallMoneyValue => new SqlDecimal(new decimal(BitConverter.ToInt32(m_Data, 0)) / 10000m);

        /// <summary>
        /// char and varchar in the collation's code page, nchar and nvarchar as UTF-16; other
        /// types as their value's text.
        /// </summary>
        public string StringValue
        {
            get
            {
                switch (m_Type)
                {
                    case BackupSqlType.sqlChar:
                    case BackupSqlType.sqlVarchar:
                    case BackupSqlType.sqlText:
                        return Collations.GetEncodingFromCollationId(m_CollationID).GetString(BytesValue);
                    case BackupSqlType.sqlNchar:
                    case BackupSqlType.sqlNvarchar:
                    case BackupSqlType.sqlNtext:
                        return Encoding.Unicode.GetString(BytesValue);
                    case BackupSqlType.sqlXml:
                        return XmlText();
                    default:
                        object o = GetValue();
                        return o == null ? null : Convert.ToString(o, CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// time(n): the first bytes count units of 10^-n seconds since midnight.
        /// </summary>
        private TimeSpan TimePart(int length)
        {
            long units = 0;
            for (int i = length - 1; i >= 0; i--)
                units = (units << 8) | m_Data[i];
            for (int i = m_Scale; i < 7; i++)
                units *= 10;
            return new TimeSpan(units);
        }

        private static int TimeLength(byte scale) => scale <= 2 ? 3 : scale <= 4 ? 4 : 5;

        /// <summary>
        /// date: 3 bytes of days since 0001-01-01.
        /// </summary>
        private DateTime DatePart(int offset) => DateTime.MinValue.AddDays(m_Data[offset] | (m_Data[offset + 1] << 8) | (m_Data[offset + 2] << 16));

        private string Fraction(TimeSpan time) => m_Scale == 0 ? "" : "." + (time.Ticks % TimeSpan.TicksPerSecond).ToString("0000000").Substring(0, Math.Min((int)m_Scale, 7));

        private string TimeText(TimeSpan time) => new DateTime(time.Ticks).ToString("HH:mm:ss", CultureInfo.InvariantCulture) + Fraction(time);

        public string TimeValue => TimeText(TimePart(TimeLength(m_Scale)));

        public string DateValue => DatePart(0).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        public string DateTime2Value
        {
            get
            {
                int length = TimeLength(m_Scale);
                return DatePart(length).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + TimeText(TimePart(length));
            }
        }

        /// <summary>
        /// datetimeoffset(n): UTC time and date as datetime2, then the offset in minutes (2 bytes).
        /// </summary>
        private DateTimeOffset OffsetPart(out TimeSpan time)
        {
            int length = TimeLength(m_Scale);
            time = TimePart(length);
            TimeSpan offset = TimeSpan.FromMinutes(BitConverter.ToInt16(m_Data, length + 3));
            DateTime local = DatePart(length).Add(time).Add(offset);
            time = local.TimeOfDay;
            return new DateTimeOffset(local, offset);
        }

        private static string OffsetText(TimeSpan offset) => (offset < TimeSpan.Zero ? "-" : "+") + offset.Duration().ToString(@"hh\:mm", CultureInfo.InvariantCulture);

        public string DateTimeOffsetValue
        {
            get
            {
                DateTimeOffset dto = OffsetPart(out TimeSpan time);
                return dto.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + TimeText(time) + " " + OffsetText(dto.Offset);
            }
        }

        public string DateTimeOffsetValueForXml
        {
            get
            {
                DateTimeOffset dto = OffsetPart(out TimeSpan time);
                return dto.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "T" + TimeText(time) + (dto.Offset == TimeSpan.Zero ? "Z" : OffsetText(dto.Offset));
            }
        }

        public ISqlVariant VariantValue => new SqlVariant(BytesValue, 0, m_CollationID);

        public SqlXml XmlValue => new SqlXml(XmlReader.Create(new StringReader(XmlText()), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }));

        /// <summary>
        /// xml is stored in SQL Server's binary XML form, which Parser turns into UTF-16 text.
        /// </summary>
        private string XmlText()
        {
            using (Stream src = GetDataStream())
            using (var ms = new MemoryStream())
            {
                Xml.Parser.Parse(src, ms);
                return Encoding.Unicode.GetString(ms.ToArray());
            }
        }

        public Stream GetDataStream()
        {
            return new MemoryStream(BytesValue, false);
        }

        public long GetBytes(long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            byte[] bytes = BytesValue;
            if (buffer == null)
                return bytes.Length;
            int count = (int)Math.Max(0, Math.Min(length, bytes.Length - fieldOffset));
            Array.Copy(bytes, fieldOffset, buffer, bufferoffset, count);
            return count;
        }

        public long GetChars(long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            string s = StringValue;
            if (buffer == null)
                return s.Length;
            int count = (int)Math.Max(0, Math.Min(length, s.Length - fieldOffset));
            s.CopyTo((int)fieldOffset, buffer, bufferoffset, count);
            return count;
        }

        /// <summary>
        /// The value as the CLR type a SqlDataReader gives for the column type.
        /// </summary>
        public object GetValue()
        {
            switch (m_Type)
            {
                case BackupSqlType.sqlBit: return BoolValue;
                case BackupSqlType.sqlTinyint: return ByteValue;
                case BackupSqlType.sqlSmallint: return ShortValue;
                case BackupSqlType.sqlInt: return IntValue;
                case BackupSqlType.sqlBigint: return LongValue;
                case BackupSqlType.sqlReal: return FloatValue;
                case BackupSqlType.sqlFloat: return DoubleValue;
                case BackupSqlType.sqlDatetime:
                case BackupSqlType.sqlSmalldatetime: return DateTimeValue;
                case BackupSqlType.sqlDecimal:
                case BackupSqlType.sqlNumeric: return DecimalValue.Value;
                case BackupSqlType.sqlMoney: return MoneyValue.Value;
                case BackupSqlType.sqlSmallmoney: return SmallMoneyValue.Value;
                case BackupSqlType.sqlUniqueidentifier: return new Guid(BytesValue);
                case BackupSqlType.sqlDate: return DatePart(0);
                case BackupSqlType.sqlTime: return TimePart(TimeLength(m_Scale));
                case BackupSqlType.sqlDatetime2: return DatePart(TimeLength(m_Scale)).Add(TimePart(TimeLength(m_Scale)));
                case BackupSqlType.sqlDatetimeOffset: return OffsetPart(out _);
                case BackupSqlType.sqlChar:
                case BackupSqlType.sqlVarchar:
                case BackupSqlType.sqlText:
                case BackupSqlType.sqlNchar:
                case BackupSqlType.sqlNvarchar:
                case BackupSqlType.sqlNtext:
                case BackupSqlType.sqlXml: return StringValue;
                case BackupSqlType.sqlSql_variant: return ((SqlVariant)VariantValue).NativeObject;
                default: return BytesValue;
            }
        }

        /// <summary>
        /// The value as the System.Data.SqlTypes type of the column type.
        /// </summary>
        public object GetSqlValue()
        {
            switch (m_Type)
            {
                case BackupSqlType.sqlBit: return new SqlBoolean(BoolValue);
                case BackupSqlType.sqlTinyint: return new SqlByte(ByteValue);
                case BackupSqlType.sqlSmallint: return new SqlInt16(ShortValue);
                case BackupSqlType.sqlInt: return new SqlInt32(IntValue);
                case BackupSqlType.sqlBigint: return new SqlInt64(LongValue);
                case BackupSqlType.sqlReal: return new SqlSingle(FloatValue);
                case BackupSqlType.sqlFloat: return new SqlDouble(DoubleValue);
                case BackupSqlType.sqlDatetime:
                case BackupSqlType.sqlSmalldatetime: return new SqlDateTime(DateTimeValue);
                case BackupSqlType.sqlDecimal:
                case BackupSqlType.sqlNumeric: return DecimalValue;
                case BackupSqlType.sqlMoney: return MoneyValue.ToSqlMoney();
                case BackupSqlType.sqlSmallmoney: return SmallMoneyValue.ToSqlMoney();
                case BackupSqlType.sqlUniqueidentifier: return new SqlGuid(BytesValue);
                case BackupSqlType.sqlChar:
                case BackupSqlType.sqlVarchar:
                case BackupSqlType.sqlText:
                case BackupSqlType.sqlNchar:
                case BackupSqlType.sqlNvarchar:
                case BackupSqlType.sqlNtext: return new SqlString(StringValue);
                case BackupSqlType.sqlXml: return XmlValue;
                case BackupSqlType.sqlBinary:
                case BackupSqlType.sqlVarbinary:
                case BackupSqlType.sqlImage:
                case BackupSqlType.sqlTimestamp: return new SqlBinary(BytesValue);
                default: return GetValue();
            }
        }

        /// <summary>
        /// Index key order: numbers by value, character data by the collation, anything else byte
        /// by byte and then by length. Any value sorts after null.
        /// </summary>
        public int CompareTo(Value other)
        {
            if (other == null)
                return 1;
            switch (m_Type)
            {
                case BackupSqlType.sqlTinyint:
                case BackupSqlType.sqlSmallint:
                case BackupSqlType.sqlInt:
                case BackupSqlType.sqlBigint:
                case BackupSqlType.sqlBit:
                case BackupSqlType.sqlReal:
                case BackupSqlType.sqlFloat:
                case BackupSqlType.sqlDatetime:
                case BackupSqlType.sqlSmalldatetime:
                case BackupSqlType.sqlDate:
                    return ((IComparable)GetValue()).CompareTo(other.GetValue());
                case BackupSqlType.sqlDecimal:
                case BackupSqlType.sqlNumeric:
                case BackupSqlType.sqlMoney:
                case BackupSqlType.sqlSmallmoney:
                    return ((decimal)GetValue()).CompareTo((decimal)other.GetValue());
                case BackupSqlType.sqlChar:
                case BackupSqlType.sqlVarchar:
                case BackupSqlType.sqlNchar:
                case BackupSqlType.sqlNvarchar:
                    return Collations.Compare(StringValue.TrimEnd(' '), other.StringValue.TrimEnd(' '), m_CollationID);
                default:
                    byte[] a = BytesValue, b = other.BytesValue;
                    for (int i = 0; i < a.Length && i < b.Length; i++)
                        if (a[i] != b[i])
                            return a[i].CompareTo(b[i]);
                    return a.Length.CompareTo(b.Length);
            }
        }

        public override string ToString() => StringValue;

        /// <summary>
        /// Stand-in for the LOB reader (text/image pages and the (max) types' B-tree of LOB
        /// fragments): that page format is in no file, so a LOB value refuses to be read.
        /// </summary>
        private byte[] LobBytes()
        {
            throw new BackupReaderException(string.Format("A {0} value stored off the row cannot be read: the LOB page format is not available.", m_Type));
        }
    }
}

namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// A FILESTREAM column's value: the row holds a pointer into the backup's file-stream data.
    /// Reading that data is the LOB reader's stand-in, so it refuses.
    /// </summary>
    internal sealed class FileStreamBlob : Value
    {
        public FileStreamBlob(IPageProvider pageProvider, byte[] bytes, int offset)
            : base(new Blob.InRowBlobRoot(bytes, offset, bytes.Length - offset), pageProvider, BackupSqlType.sqlVarbinary, 0, 0, 0)
        {
        }
    }

    /// <summary>
    /// The forwarding stub of a moved heap row (SQL Server 2000): the page, file and slot it
    /// points to.
    /// </summary>
    internal sealed class ForwardedRecord
    {
        internal readonly RowID m_Target;

        internal ForwardedRecord(byte[] bytes, int offset)
        {
            m_Target = new RowID(bytes, offset);
        }
    }

    /// <summary>
    /// Stand-in for reading a column of a forwarded row from the slot it was moved to; the
    /// SQL Server 2000 record format it needs is in no file, so it refuses.
    /// </summary>
    internal sealed class RealPageSlot
    {
        private readonly ForwardedRecord m_Record;

        internal RealPageSlot(ForwardedRecord record, RowID from, IHobtColumn column, HobtSchema schema, IPageProvider pageProvider)
        {
            m_Record = record;
        }

        internal Value GetValue()
        {
            throw new BackupReaderException(string.Format("The forwarded record at {0} cannot be read: the SQL Server 2000 record format is not available.", m_Record.m_Target));
        }
    }
}

namespace ZalriLio.BackupReader.MTFReader.Blob
{
    /// <summary>
    /// A 16-byte text pointer (text, ntext, image stored off the row): the bytes it points with.
    /// </summary>
    internal sealed class TextPointer : BlobStructure
    {
        internal readonly byte[] m_Bytes = new byte[16];

        internal TextPointer(byte[] bytes, int offset)
        {
            Buffer.BlockCopy(bytes, offset, m_Bytes, 0, Math.Min(16, bytes.Length - offset));
        }

        /// <summary>
        /// Not known until the LOB root is read.
        /// </summary>
        public uint DataSize => 0;
    }

    /// <summary>
    /// The in-row root of a (max) value pushed off the row: the row's bytes for it.
    /// </summary>
    internal sealed class InRowBlobRoot : BlobStructure
    {
        internal readonly byte[] m_Bytes;

        internal InRowBlobRoot(byte[] bytes, int offset, int length)
        {
            m_Bytes = new byte[length];
            Buffer.BlockCopy(bytes, offset, m_Bytes, 0, length);
        }

        public uint DataSize => 0;
    }
}
