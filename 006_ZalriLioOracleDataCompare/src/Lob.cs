using System;
using System.Linq;
using System.Text;
using ZalriLio.Oracle.Common.Datatypes;
using Devart.Data.Oracle;
using OracleType = ZalriLio.Oracle.Common.Datatypes.OracleType;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// Wrapper class for Lob type returned by the OracleReader.
	/// </summary>
	public class Lob : IEquatable<Lob>, IComparable
	{
		private readonly OracleDbType m_Type;
		private readonly bool m_Unicode;
		private readonly byte[] m_Bytes;
		private readonly bool m_IgnoreWhiteSpace;
		private readonly bool m_IgnoreControlCharacters;

		internal Lob(OracleDbType type, bool unicode, byte[] bytes, bool ignoreWhiteSpace = false, bool ignoreControlCharacters = false)
		{
			m_Type = type;
			m_Unicode = unicode;
			m_Bytes = bytes;
			m_IgnoreWhiteSpace = ignoreWhiteSpace;
			m_IgnoreControlCharacters = ignoreControlCharacters;
		}

		internal Lob(OracleType type, bool unicode, byte[] bytes, bool ignoreWhiteSpace = false, bool ignoreControlCharacters = false)
		{
			// Only CLOB and BLOB can be built from the common type; any other type throws.
			switch (type)
			{
				case OracleType.Clob:
					m_Type = OracleDbType.Clob;
					break;
				case OracleType.Blob:
					m_Type = OracleDbType.Blob;
					break;
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}
			m_Unicode = unicode;
			m_Bytes = bytes;
			m_IgnoreWhiteSpace = ignoreWhiteSpace;
			m_IgnoreControlCharacters = ignoreControlCharacters;
		}

		internal OracleDbType LobType { get { return m_Type; } }

		/// <summary>
		/// Gets a value indicating whether this instance is unicode.
		/// </summary>
		/// <value><c>true</c> if this instance is unicode; otherwise, <c>false</c>.</value>
		public bool Unicode { get { return m_Unicode; } }

		/// <summary>
		/// Gets the bytes from the original lob.
		/// </summary>
		/// <value>The bytes.</value>
		public byte[] Bytes { get { return m_Bytes; } }

		/// <summary>
		/// Gets the value of the lob as either byte[] or string as defined by the type.
		/// </summary>
		/// <value>The value.</value>
		public object Value
		{
			get
			{
				// BLOB content is given back as raw bytes; CLOB and NCLOB are decoded to text.
				if (m_Type == OracleDbType.Blob) return m_Bytes;
				// Non-Unicode bytes are decoded with the platform default encoding, so the result
				// depends on the machine.
				return m_Unicode ? Encoding.Unicode.GetString(m_Bytes) : Encoding.Default.GetString(m_Bytes);
			}
		}

		/// <summary>
		/// Gets the length of the lob.
		/// </summary>
		/// <value>The length.</value>
		public int Length
		{
			get
			{
				if (m_Type == OracleDbType.Blob) return m_Bytes.Length;
				// Unicode text uses two bytes per character, so 10 bytes give a length of 5.
				if (m_Unicode || m_Type == OracleDbType.NClob) return m_Bytes.Length >> 1;
				return m_Bytes.Length;
			}
		}

		public bool LobTypeIsBlob { get { return LobType == OracleDbType.Blob; } }

		public override string ToString()
		{
			if (m_Type != OracleDbType.Clob && m_Type != OracleDbType.NClob)
			{
				throw new InvalidOperationException("Only Clob or NClob types can be converted to a string value.");
			}

			return (string) Value;
		}

		public bool Equals(Lob other)
		{
			// The other Lob must not be null; whitespace and control character options come from
			// this instance only.
			return DatatypeUtils.CompareText(Bytes, other.Bytes, m_Unicode || m_Type == OracleDbType.NClob, m_IgnoreWhiteSpace, m_IgnoreControlCharacters) == 0;
		}

		public int CompareTo(object other)
		{
			var lob = other as Lob;
			if (lob != null)
			{
				return DatatypeUtils.CompareText(Bytes, lob.Bytes, m_Unicode || m_Type == OracleDbType.NClob, m_IgnoreWhiteSpace, m_IgnoreControlCharacters);
			}

			var binary = other as ComparableOracleBinary;
			if (binary != null)
			{
				// A BLOB compared to a binary value uses byte order; a CLOB compared to binary
				// throws.
				if (m_Type != OracleDbType.Blob) throw new InvalidCastException("can only compare to other Binary object.");
				return CompareBytes(Bytes, binary.OracleBinary.Value);
			}

			// Text LOBs compare with any other value through its string form.
			if (m_Type == OracleDbType.Clob || m_Type == OracleDbType.NClob)
			{
				return DatatypeUtils.CompareText(ToString(), other.ToString(), m_IgnoreWhiteSpace, m_IgnoreControlCharacters);
			}

			throw new InvalidCastException("can only compare to other Binary object.");
		}

		/// <summary>Compares the first array to the second using dictionary order.</summary>
		/// <returns>
		/// <list type="table">
		/// <listheader>
		/// <description>Value</description><description>Meaning</description>
		/// </listheader>
		/// <item>
		/// <description>Less than zero</description><description>This array precedes <paramref name="second" /> in the sort order.</description>
		/// </item>
		/// <item>
		/// <description>Zero</description><description>This array occurs in the same position as <paramref name="second" /> in the sort order.</description>
		/// </item>
		/// <item>
		/// <description>Greater than zero</description><description>This instance follows <paramref name="second" /> in the sort order.</description>
		/// </item>
		/// </list>
		/// </returns>
		/// <param name="first">The first array used in the comparison.</param><param name="second">The second array used in the comparison.</param>
		private static int CompareBytes(byte[] first, byte[] second)
		{
			// The same array, or two nulls, are equal; null sorts before any array.
			if (first == second) return 0;
			if (first == null) return -1;
			if (second == null) return 1;

			var length = Math.Min(first.Length, second.Length);

			for (var index = 0; index < length; ++index)
			{
				int result;
				if ((result = first[index].CompareTo(second[index])) != 0) return result;
			}

			// Trailing zero bytes are ignored, so {1,2} equals {1,2,0,0} while {1,2} sorts before
			// {1,2,0,5}.
			if (first.Length < second.Length)
			{
				for (int j = first.Length; j < second.Length; ++j)
				{
					if (second[j] != 0) return -1;
				}
			}
			else
			{
				for (int k = second.Length; k < first.Length; ++k)
				{
					if (first[k] != 0) return 1;
				}
			}
			return 0;
		}
	}
}
