/*
 * Wraps an OracleTimeStamp for ordering, either by OracleTimeStamp.CompareTo or by an optional
 * comparer function given at construction, and formats it through
 * DatatypeUtils.OracleTimestampToString.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// A wrapper for OracleTimeStamp that allows equality comparisons.
	/// </summary>
	public class ComparableOracleTimestamp : IComparable
	{
		private readonly OracleTimeStamp m_OracleTimestamp;
		private readonly Func<ComparableOracleTimestamp, ComparableOracleTimestamp, int> m_Comparer;

		public ComparableOracleTimestamp(OracleTimeStamp oracleTimestamp, Func<ComparableOracleTimestamp, ComparableOracleTimestamp, int> comparer = null)
		{
			m_OracleTimestamp = oracleTimestamp;
			m_Comparer = comparer;
		}

		public int CompareTo(object obj)
		{
			// A supplied comparer takes precedence and receives both wrappers; either way the
			// argument is cast, so comparing with another type throws InvalidCastException.
			return m_Comparer == null
					 ? m_OracleTimestamp.CompareTo(((ComparableOracleTimestamp) obj).m_OracleTimestamp)
					 : m_Comparer(this, (ComparableOracleTimestamp) obj);
		}

		public OracleTimeStamp OracleTimestamp
		{ get { return m_OracleTimestamp; } }

		public override string ToString()
		{
			return DatatypeUtils.OracleTimestampToString(m_OracleTimestamp);
		}
	}
}
