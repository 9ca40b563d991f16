/*
 * Orders day-to-second intervals by OracleIntervalDS.CompareTo first, then breaks ties field by
 * field.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// Equality and comparison for intervals.
	/// </summary>
	public class ComparableOracleIntervalDs : IComparable
	{
		private readonly OracleIntervalDS m_OracleIntervalDs;

		public ComparableOracleIntervalDs(OracleIntervalDS oracleIntervalDs)
		{
			m_OracleIntervalDs = oracleIntervalDs;
		}

		public OracleIntervalDS Interval
		{
			get { return m_OracleIntervalDs; }
		}

		public int CompareTo(object obj)
		{
			var interval = ((ComparableOracleIntervalDs) obj).m_OracleIntervalDs;
			var result = m_OracleIntervalDs.CompareTo(interval);
			// Each assignment inside the chain keeps the first non-zero field result, and the
			// direct cast makes any other argument type throw InvalidCastException. For example,
			// two intervals that CompareTo calls equal but with Days 1 and 0 return 1 before Hours
			// is looked at. Only a full tie down to Milliseconds falls through to Nanoseconds.
			if ( result == 0 && ((result = m_OracleIntervalDs.Days.CompareTo(interval.Days)) == 0) && ((result = m_OracleIntervalDs.Hours.CompareTo(interval.Hours)) == 0) && ((result = m_OracleIntervalDs.Minutes.CompareTo(interval.Minutes)) == 0) && ((result = m_OracleIntervalDs.Seconds.CompareTo(interval.Seconds)) == 0) && ((result = m_OracleIntervalDs.Milliseconds.CompareTo(interval.Milliseconds)) == 0) )
			{
				return m_OracleIntervalDs.Nanoseconds.CompareTo(interval.Nanoseconds);
			}
			return result;
		}
	}
}
