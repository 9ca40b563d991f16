/*
 * Wraps an OracleBinary so it can be ordered against another wrapped binary or against a BLOB Lob,
 * delegating to OracleBinary.CompareTo; any other argument, including a CLOB Lob or null, throws
 * InvalidCastException.
 */
using System;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
	public class ComparableOracleBinary : IComparable
	{
		private readonly OracleBinary m_OracleBinary;

		public ComparableOracleBinary(OracleBinary oracleBinary)
		{
			m_OracleBinary = oracleBinary;
		}

		public OracleBinary OracleBinary { get { return m_OracleBinary; } }

		public byte[] Value
		{
			get { return m_OracleBinary.Value; }
		}

		public int CompareTo(object obj)
		{
			var lob = obj as Lob;
			if (lob != null && lob.LobType == OracleDbType.Blob)
			{
				return m_OracleBinary.CompareTo(lob.Value);
			}

			var bin = obj as ComparableOracleBinary;
			if (bin != null)
			{
				return m_OracleBinary.CompareTo(bin.OracleBinary);
			}

			throw new InvalidCastException("can only compare to other Binary object.");
		}
	}
}
