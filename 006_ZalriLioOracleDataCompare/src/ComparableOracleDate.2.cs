using System;
using System.Globalization;
using ZalriLio.Oracle.Common.Datatypes;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// A wrapper for OracleDate that allows equality comparison.
	/// </summary>
	public class ComparableOracleDate : IComparable
	{
		private readonly OracleDate m_OracleDate;
		private readonly Func<ComparableOracleDate, ComparableOracleDate, int> m_Comparer;

		public ComparableOracleDate(OracleDate oracleDate, Func<ComparableOracleDate, ComparableOracleDate, int> comparer = null)
		{
			m_OracleDate = oracleDate;
			m_Comparer = comparer;
		}

		public int CompareTo(object obj)
		{
			// Without a custom comparer, dates compare by ticks, a null date sorts
			// first, and two null dates are equal.
			if (m_Comparer == null)
				return m_OracleDate.IsNull ? (((ComparableOracleDate)obj).m_OracleDate.IsNull ? 0 : -1) : ((ComparableOracleDate)obj).m_OracleDate.IsNull ? 1 : m_OracleDate.Value.Ticks.CompareTo(((ComparableOracleDate)obj).m_OracleDate.Value.Ticks);

			return m_Comparer(this, (ComparableOracleDate)obj);
		}

		public OracleDate OracleDate
		{
			get { return m_OracleDate; }
		}

		public override string ToString()
		{
			// Seconds precision only; a null date prints as "Null".
			return m_OracleDate.IsNull ? "Null" : m_OracleDate.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}
}
