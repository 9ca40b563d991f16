/*
 * Wraps an OracleString and compares it as text through DatatypeUtils.CompareText, using the
 * whitespace and control-character options fixed at construction.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
	public class ComparableOracleString : IComparable
	{
		private readonly OracleString m_OracleString;

		private readonly bool m_IgnoreWhiteSpace;
		private readonly bool m_IgnoreControlCharacters;

		public ComparableOracleString(OracleString oracleString, bool ignoreWhiteSpace = false, bool ignoreControlCharacters = false)
		{
			m_OracleString = oracleString;
			m_IgnoreWhiteSpace = ignoreWhiteSpace;
			m_IgnoreControlCharacters = ignoreControlCharacters;
		}

		public string Value
		{
			get { return m_OracleString.Value; }
		}

		public int CompareTo(object obj)
		{
			// The other side is reduced to obj.ToString(), so any object can be compared, but only
			// this instance's ignore flags apply; a null argument throws NullReferenceException.
			return DatatypeUtils.CompareText(m_OracleString.Value, obj.ToString(), m_IgnoreWhiteSpace, m_IgnoreControlCharacters);
		}

		public override string ToString()
		{
			return m_OracleString.ToString();
		}
	}
}
