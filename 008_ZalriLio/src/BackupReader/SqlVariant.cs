/*
 * Parses a stored variant value from a byte buffer. The constructor reads a base-type byte and a
 * version byte, then metadata whose layout depends on the base type (precision, scale, length,
 * collation). It then copies every remaining byte as the value payload, and all fields stay
 * read-only afterwards. Object and NativeObject pass the payload and metadata to MTFReader.Value
 * on each access. Equality compares metadata exactly and payloads with trailing zero bytes
 * ignored, while the hash covers only the metadata so equal instances hash alike.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader
{
	public sealed class SqlVariant : ISqlVariant
    {
		private readonly BackupSqlType m_BaseType;
		private readonly int m_Version;
		private readonly byte[] m_Data;
		private readonly byte m_Precision;
		private readonly byte m_Scale;
		private readonly int m_MaxLength;
		/// <summary>
		/// Filled only for the four character types and zero for every other base type.
		/// </summary>
		private readonly int m_CollationID;

        internal SqlVariant(byte[] bytes, int offset, int defaultCollationID)
        {
            // The offset advances past each byte read, so after the switch it points at the first
            // payload byte.
            m_BaseType = (BackupSqlType)bytes[offset++];
            m_Version = bytes[offset++];
            switch (m_BaseType)
            {
                case BackupSqlType.sqlDecimal:
                case BackupSqlType.sqlNumeric:
                    m_Precision = bytes[offset++];
                    m_Scale = bytes[offset++];
                    break;

                // For time types the scale byte alone decides storage length and precision; for
                // example, scale 3 gives MaxLength 4 and Precision 12. A scale above 7 matches no
                // case and leaves both at zero.
                case BackupSqlType.sqlTime:
                    m_Scale = bytes[offset++];
                    switch (m_Scale)
                    {
                        case 0: m_MaxLength = 3; m_Precision = 8; break;
                        case 1: m_MaxLength = 3; m_Precision = 10; break;
                        case 2: m_MaxLength = 3; m_Precision = 11; break;
                        case 3: m_MaxLength = 4; m_Precision = 12; break;
                        case 4: m_MaxLength = 4; m_Precision = 13; break;
                        case 5: m_MaxLength = 5; m_Precision = 14; break;
                        case 6: m_MaxLength = 5; m_Precision = 15; break;
                        case 7: m_MaxLength = 5; m_Precision = 16; break;
                    }
                    break;

                case BackupSqlType.sqlDatetime2:
                    m_Scale = bytes[offset++];
                    switch (m_Scale)
                    {
                        case 0: m_MaxLength = 6; m_Precision = 19; break;
                        case 1: m_MaxLength = 6; m_Precision = 21; break;
                        case 2: m_MaxLength = 6; m_Precision = 22; break;
                        case 3: m_MaxLength = 7; m_Precision = 23; break;
                        case 4: m_MaxLength = 7; m_Precision = 24; break;
                        case 5: m_MaxLength = 8; m_Precision = 25; break;
                        case 6: m_MaxLength = 8; m_Precision = 26; break;
                        case 7: m_MaxLength = 8; m_Precision = 27; break;
                    }
                    break;

                // Same scheme as time with larger sizes: scale 5 gives MaxLength 10 and Precision
                // 32.
                case BackupSqlType.sqlDatetimeOffset:
                    m_Scale = bytes[offset++];
                    switch (m_Scale)
                    {
                        case 0: m_MaxLength = 8; m_Precision = 26; break;
                        case 1: m_MaxLength = 8; m_Precision = 28; break;
                        case 2: m_MaxLength = 8; m_Precision = 29; break;
                        case 3: m_MaxLength = 9; m_Precision = 30; break;
                        case 4: m_MaxLength = 9; m_Precision = 31; break;
                        case 5: m_MaxLength = 10; m_Precision = 32; break;
                        case 6: m_MaxLength = 10; m_Precision = 33; break;
                        case 7: m_MaxLength = 10; m_Precision = 34; break;
                    }
                    break;

				case BackupSqlType.sqlChar:
				case BackupSqlType.sqlVarchar:
				case BackupSqlType.sqlNchar:
				case BackupSqlType.NVarChar:
					// A two-byte length followed by a four-byte collation, both read in the
					// machine's byte order as BitConverter does.
					m_MaxLength = BitConverter.ToInt16(bytes, offset);
					offset += 2;
					m_CollationID = BitConverter.ToInt32(bytes, offset);
					offset += 4;

					// A negative stored collation is replaced by the caller's default, so these
					// types carry a negative CollationID only if the default is negative.
					if (m_CollationID < 0) { m_CollationID = defaultCollationID; }

					break;

                case BackupSqlType.sqlVarbinary:
                case BackupSqlType.sqlBinary:
                    m_MaxLength = BitConverter.ToInt16(bytes, offset);
                    offset += 2;
                    break;
            }
            // The payload runs from the current offset to the end of the array, so the buffer must
            // end where this variant ends. Types not named in the switch start their payload right
            // after the version byte.
            m_Data = new byte[bytes.Length - offset];
            Buffer.BlockCopy(bytes, offset, m_Data, 0, m_Data.Length);
        }

        public BackupSqlType BaseType
        {
            get { return m_BaseType; }
        }

        public string BaseTypeName
        {
            get { return BackupSqlTypeHelper.BackupSqlTypeToString(BaseType); }
        }

        public int Version
        {
            get { return m_Version; }
        }

        public byte[] Data
        {
            get { return m_Data; }
        }

        public object Object
        {
            // Builds a new MTFReader.Value from the payload and metadata on every read;
            // NativeObject differs only by calling GetValue instead of GetSqlValue.
            get { return new MTFReader.Value(m_Data, BaseType, Precision, Scale, false, 0, (int)CollationID, m_MaxLength).GetSqlValue(); }
        }

        internal object NativeObject
        {
            get { return new MTFReader.Value(m_Data, BaseType, Precision, Scale, false, 0, (int)CollationID, m_MaxLength).GetValue(); }
        }

        public byte Precision
        {
            get { return m_Precision; }
        }

        public byte Scale
        {
            get { return m_Scale; }
        }

        public int MaxLength
        {
            get { return m_MaxLength; }
        }

        public long CollationID
        {
            get { return m_CollationID; }
        }

		public override bool Equals(object obj)
		{
			if (obj is SqlVariant)
			{
				var other = (SqlVariant)obj;

				if (other.m_BaseType != m_BaseType || other.m_Version != m_Version || other.m_Precision != m_Precision ||
					other.m_Scale != m_Scale || other.m_CollationID != m_CollationID || other.m_MaxLength != m_MaxLength) { return false; }

				// Payloads of different lengths can still be equal: the shared prefix must match
				// and any extra bytes in the longer one must all be zero, so {1,2} equals
				// {1,2,0,0}.
				int minLength;
				
				if (other.m_Data.Length > m_Data.Length)
				{
					minLength = m_Data.Length;
				}
				else
				{
					minLength = other.m_Data.Length;
				}

				for (int i = 0; i < minLength; ++i)
				{
					if (other.m_Data[i] != m_Data[i]) { return false; }
				}

				//check the rest of the data we haven't even compared yet is 0
				for (int i = minLength;i < other.m_Data.Length; ++i)
				{
					if (other.m_Data[i] != 0) { return false; }
				}

				for (int i = minLength; i < m_Data.Length; ++i)
				{
					if (m_Data[i] != 0) { return false; }
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// The payload is left out because Equals lets payloads of different lengths match, and
		/// hashing them would give equal objects different hashes.
		/// </summary>
		public override int GetHashCode()
		{
			return (((((int) m_BaseType*397 ^ m_Version)*397 ^ m_Precision.GetHashCode())*397 ^ m_Scale.GetHashCode())*397 ^
			        m_MaxLength)*397 ^ m_CollationID;
		}
	}
}
