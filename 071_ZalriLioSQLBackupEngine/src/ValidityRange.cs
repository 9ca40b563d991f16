/*
 * Immutable value describing one stretch of a validity map: start, end, range type and optional
 * tag. The end is inclusive, since ValidityMap treats a range starting at EndTime + 1 as adjacent.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
	public struct ValidityRange
	{
		public ValidityRange( long startTime, long endTime,
			ValidityRangeType type, object tag )
		{
			m_StartTime = startTime;
			m_EndTime = endTime;
			m_Type = type;
			m_Tag = tag;
		}

		public long StartTime
		{
			get { return m_StartTime; }
		}

		public long EndTime
		{
			get { return m_EndTime; }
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
