/*
 * Wraps an OracleXml value and compares it as text via DatatypeUtils.CompareText, using the string
 * form of each side and the ignore options given at construction.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
	public class ComparableOracleXml : IComparable
	{
		private readonly OracleXml m_OracleXml;

		private readonly bool m_IgnoreWhiteSpace;
		private readonly bool m_IgnoreControlCharacters;

		public ComparableOracleXml(OracleXml oracleXml, bool ignoreWhiteSpace = false, bool ignoreControlCharacters = false)
		{
			m_OracleXml = oracleXml;
			m_IgnoreWhiteSpace = ignoreWhiteSpace;
			m_IgnoreControlCharacters = ignoreControlCharacters;
		}

		public bool IsNull { get { return m_OracleXml.IsNull; } }

		public string Value
		{
			get { return m_OracleXml.Value; }
		}

		public long Length
		{
			get { return m_OracleXml.Value.Length; }
		}

		public int CompareTo(object obj)
		{
			// ToString returns the raw XML string, so the comparison is textual rather than
			// structural, relaxed only as far as the two ignore flags allow.
			return DatatypeUtils.CompareText(ToString(), obj.ToString(), m_IgnoreWhiteSpace, m_IgnoreControlCharacters);
		}

		public override string ToString()
		{
			return m_OracleXml.Value;
		}
	}
}
