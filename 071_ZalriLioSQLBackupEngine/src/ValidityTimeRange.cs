/*
 * DateTime view of a validity range. It stores raw ticks and builds a DateTime on each read. Its
 * internal constructor means it is built only inside the assembly, as ValidityTimeMap.GetRanges
 * does.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
	public struct ValidityTimeRange
	{
		internal ValidityTimeRange( long startTime, long endTime,
			ValidityRangeType type, object tag )
		{
			m_StartTime = startTime;
			m_EndTime = endTime;
			m_Type = type;
			m_Tag = tag;
		}

		public DateTime StartTime
		{
			// The ticks come from DateTime.Ticks in ValidityTimeMap, so they are valid for this
			// constructor. The result has Kind Unspecified.
			get { return new DateTime( m_StartTime ); }
		}

		public DateTime EndTime
		{
			get { return new DateTime( m_EndTime ); }
		}

		public ValidityRangeType Type
		{
			get { return m_Type; }
		}

		public object Tag
		{
			get { return m_Tag; }
		}

		private readonly long m_StartTime;
		private readonly long m_EndTime;
		private readonly ValidityRangeType m_Type;
		private readonly object m_Tag;
	}
}
