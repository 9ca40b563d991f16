/*
 * Gives ValidityMap a DateTime interface. Every mark operation converts both DateTimes to Ticks
 * and calls MarkRange, and GetRanges converts the long-based results back to ValidityTimeRange
 * values. Dump is overridden so ToString lists entries as dates and times instead of raw tick
 * counts.
 */
using System;
using System.Management;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	/// Summary description for ValidityTimeMap.
	/// </summary>
	public class ValidityTimeMap : ValidityMap
	{
		public ValidityTimeMap() : base()
		{

		}


		public void ValidateRange( DateTime startTime, DateTime endTime )
		{
			// Both ends are inclusive ticks, so the adjacent range starts at endTime.Ticks + 1.
			MarkRange( startTime.Ticks, endTime.Ticks,
				EntryType.Valid, null );
		}


		public void ValidateRange( DateTime startTime, DateTime endTime,
			object tag )
		{
			// IsTagSupported is not overridden here, so this stays false and the tagged overloads
			// throw InvalidOperationException.
			CheckTagSupported();
			MarkRange( startTime.Ticks, endTime.Ticks,
				EntryType.Valid, tag );
		}


		public void BaffleRange( DateTime startTime, DateTime endTime )
		{
			MarkRange( startTime.Ticks, endTime.Ticks,
				EntryType.Baffled, null );
		}


		public void BaffleRange( DateTime startTime, DateTime endTime,
			object tag )
		{
			CheckTagSupported();
			MarkRange( startTime.Ticks, endTime.Ticks,
				EntryType.Baffled, tag );
		}


		public void InvalidateRange( DateTime startTime, DateTime endTime )
		{
			MarkRange( startTime.Ticks, endTime.Ticks,
				EntryType.Invalid, null );
		}


		public List< ValidityTimeRange > GetRanges( DateTime startTime,
			DateTime endTime )
		{
			List< ValidityRange > ranges = base.GetRanges( startTime.Ticks,
				endTime.Ticks );

			if( ranges == null )
			{
				return null;
			}

			List< ValidityTimeRange > outranges = new List< ValidityTimeRange >();
			foreach( ValidityRange range in ranges )
			{
				outranges.Add( new ValidityTimeRange( range.StartTime,
					range.EndTime, range.Type, range.Tag ) );
			}

			return outranges;
		}
		
		/// <summary>
		/// Used by ToString and DumpRanges for both start and end values, despite the parameter
		/// name.
		/// </summary>
		protected override string Dump( long startTime )
		{
			// Dumps to the day in a totally unambiguous way.
			return ToPreciseDateTimeString( new DateTime( startTime ) );
		}


		private string ToPreciseTimeString( DateTime time )
		{
			// Create a datetime that represents the same moment
			// but without ticks.
			DateTime aligned = new DateTime(
				time.Year,
				time.Month,
				time.Day,
				time.Hour,
				time.Minute,
				time.Second,
				time.Millisecond );

			// The last field is the ticks below one millisecond, from 0 to 9999. Example:
			// 14:05:09.1234567 gives "14:5:9:123:4567".
			return string.Format( "{0}:{1}:{2}:{3}:{4}",
				time.Hour,
				time.Minute,
				time.Second,
				time.Millisecond,
				time.Ticks - aligned.Ticks );
		}

		private string ToPreciseDateTimeString( DateTime time )
		{
			return string.Format( "{0} {1}",
				time.ToShortDateString(),
				ToPreciseTimeString( time ) );
		}
	}
}
