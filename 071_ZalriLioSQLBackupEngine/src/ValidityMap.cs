using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	/// Summary description for ValidityMap.
	/// </summary>
	public class ValidityMap
	{
		#region Constructors

		/// <summary>
		/// Keeps non-overlapping time ranges marked Valid or Baffled. Any time not covered by an
		/// entry reads as Invalid.
		/// </summary>
		public ValidityMap()
		{
		}

		#endregion

		#region IsTagSupported

		/// <summary>
		/// Overriding this to return true allows the tag overloads. The override must also
		/// implement SplitTagData, CombineTagData and DumpTagData, which throw for non-null tags.
		/// </summary>
		protected virtual bool IsTagSupported
		{
			get { return false; }
		}

		#endregion

		#region MapSize

		public int MapSize
		{
			get { return m_Entries.Count; }
		}

		#endregion

		#region Entry Structure

		/// <summary>
		/// StartTime and EndTime are both inclusive. Two entries are contiguous when one ends
		/// exactly one tick before the next starts.
		/// </summary>
		protected class Entry
		{
			public EntryType	Type;
			public long			StartTime;
			public long			EndTime;
			public object		Tag;

			public Entry( long startTime, long endTime, EntryType type, object tag )
			{
				this.StartTime = startTime;
				this.EndTime = endTime;
				this.Type = type;
				this.Tag = tag;
			}

			/// <summary>
			/// Search probe for BinarySearch; only StartTime takes part in the comparison.
			/// </summary>
			internal Entry( long startTime )
			{
				this.StartTime = startTime;
				this.EndTime = startTime;
				this.Type = EntryType.Undefined;
			}
		}

		#endregion

		#region EntryTimeComparer Class

		private class EntryTimeComparer : IComparer< Entry >
		{
			public int Compare( Entry a, Entry b )
			{
				if( a == b )
				{
					return 0;
				}

				if( a.StartTime < b.StartTime )
				{
					return -1;
				}

				if( a.StartTime > b.StartTime )
				{
					return 1;
				}

				// Every entry must have a distinct start time,
				// so entries that share start time are equal.
				return 0;
			}
		}

		#endregion

		#region EntryType Enumeration

		/// <summary>
		/// Invalid is never stored, because marking a range Invalid only removes or trims entries.
		/// Undefined marks search probes and mixed results.
		/// </summary>
		protected enum EntryType
		{
			Valid,
			Baffled,
			Invalid,
			Undefined
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Both ends are inclusive ticks. Ranges of the same type that touch or overlap are merged
		/// into one entry.
		/// </summary>
		public void ValidateRange( long startTime, long endTime )
		{
			MarkRange( startTime, endTime, EntryType.Valid, null );
		}

		public void ValidateRange( long startTime, long endTime,
			object tag )
		{
			CheckTagSupported();
			MarkRange( startTime, endTime, EntryType.Valid, tag );
		}


		public void BaffleRange( long startTime, long endTime )
		{
			MarkRange( startTime, endTime, EntryType.Baffled, null );
		}

		public void BaffleRange( long startTime, long endTime,
			object tag )
		{
			CheckTagSupported();
			MarkRange( startTime, endTime, EntryType.Baffled, tag );
		}


		public void InvalidateRange( long startTime, long endTime )
		{
			MarkRange( startTime, endTime, EntryType.Invalid, null );
		}


		public void Clear()
		{
			m_Entries.Clear();
		}


		/// <summary>
		/// Returns the stored entries that touch the period, unclipped and without filling gaps.
		/// The list is empty when nothing touches.
		/// </summary>
		public List< ValidityRange > GetRawRangesTouchingRange(
			long startTime, long endTime )
		{
			List< ValidityRange > ranges = new List< ValidityRange >();

			ForEachEntryTouchingRange( startTime, endTime,
				delegate( Entry entry )
				{
					ranges.Add(
						CreateValidityRange( entry.StartTime,
							entry.EndTime,
							EntryTypeToRangeType( entry.Type ),
							entry.Tag ) );
				} );

			return ranges;
		}

		/// <summary>
		/// Returns ranges that exactly tile the requested period in order, with uncovered time as
		/// Invalid, and the result is never empty. For Valid 10-19 and Valid 25-40, a request for
		/// 0-30 gives Invalid 0-9, Valid 10-19, Invalid 20-24 and Valid 25-30.
		/// </summary>
		public List< ValidityRange > GetRanges( long startTime,	long endTime )
		{
			List< Entry > entries = new List< Entry >();
			List< ValidityRange > validityRanges = new List< ValidityRange >();

			// First collect a list of *all* entries that touch
			// the specified periods.
			ForEachEntryTouchingRange( startTime, endTime,
				delegate( Entry entry )
				{
					entries.Add( entry );
				} );

			if( entries.Count == 0 )
			{
				// Special case.
				validityRanges.Add( CreateValidityRange( startTime, endTime,
					ValidityRangeType.Invalid, null ) );
				return validityRanges;
			}

			// Now convert the entries list into a set of user
			// friendly ranges.  Also, insert invalid entries
			// where there are gaps between the entries that
			// made it into the list.
			//
			// Clip the first and last entries (which clearly
			// will touch the borders of the requested range) so
			// that they exactly fill the requested portion of
			// the time line.
			//
			if( entries[ 0 ].StartTime > startTime )
			{
				//
				// If the first range doesn't encompass the start
				// of the request, we need to create an invalid
				// entry to fill the gap.
				//
				validityRanges.Add( CreateValidityRange( startTime,
					entries[ 0 ].StartTime - 1, ValidityRangeType.Invalid, null ) );
			}

			Entry previousEntry = null;

			foreach( Entry entry in entries )
			{
				if( previousEntry != null
					&& ( previousEntry.EndTime + 1 ) != entry.StartTime )
				{
					// If the previous range doesn't terminate
					// exactly one tick before this range, fill
					// the gap with an invalid entry.

					validityRanges.Add( CreateValidityRange(
						previousEntry.EndTime + 1,
						entry.StartTime - 1,
						ValidityRangeType.Invalid, null ) );
				}

				long actualStartTime;
				long actualEndTime;

				// Clip the start if necessary.

				if( entry.StartTime < startTime )
				{
					actualStartTime = startTime;
				}
				else
				{
					actualStartTime = entry.StartTime;
				}

				// Clip the end if necessary.

				if( entry.EndTime > endTime )
				{
					actualEndTime = endTime;
				}
				else
				{
					actualEndTime = entry.EndTime;
				}

				// Create the new range.

				validityRanges.Add( CreateValidityRange( actualStartTime,
					actualEndTime,
					EntryTypeToRangeType( entry.Type ),
					entry.Tag ) );

				previousEntry = entry;
			}

			if( entries[ entries.Count - 1 ].EndTime < endTime )
			{
				// If the last range doesn't reach the end of the
				// requested range, we need to create an invalid
				// entry to fill the gap.

				validityRanges.Add( CreateValidityRange(
					entries[ entries.Count - 1 ].EndTime + 1, endTime,
					ValidityRangeType.Invalid, null ) );
			}

			return validityRanges;
		}

		#endregion
	
		#region Overridden Methods

		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();
			int count = 0;
			buffer.AppendLine( "-------start--------" );
			foreach( Entry entry in m_Entries )
			{
				buffer.AppendFormat( "{0}/{1}: {2} - {3} {4}\n",
					count + 1, m_Entries.Count,
					Dump( entry.StartTime ), Dump( entry.EndTime ),
					entry.Type.ToString() );
				count++;
			}
			buffer.AppendLine( "--------end---------" );

			return buffer.ToString();
		}

		#endregion
		
		#region Validity Map Trace

		[Conditional( "VALIDITY_MAP_TRACE" )]
		protected void ValidityMapTrace( string format, params object[] args )
		{
		}


		[Conditional( "VALIDITY_MAP_TRACE" )]
		protected void ValidityMapTraceRanges( List< ValidityRange > ranges )
		{
			DumpRanges( ranges );
		}

		#endregion

		#region Protected Virtual Methods

		/// <summary>
		/// Undefined has no range type of its own and reports as Invalid, the same as uncovered
		/// time.
		/// </summary>
		protected ValidityRangeType EntryTypeToRangeType( EntryType type )
		{
			switch( type )
			{
			case EntryType.Valid:
				return ValidityRangeType.Valid;

			case EntryType.Baffled:
				return ValidityRangeType.Baffled;

			default:
				return ValidityRangeType.Invalid;
			}
		}


		protected virtual ValidityRange CreateValidityRange(
			long rangeStartTime, long rangeEndTime,
			ValidityRangeType rangeType,
			object tag )
		{
			return new ValidityRange( rangeStartTime, rangeEndTime,
				rangeType, tag );
		}


		protected virtual void DumpRanges(List< ValidityRange > ranges )
		{
			StringBuilder buffer = new StringBuilder();
			buffer.AppendLine( "******ranges******" );
			int count = 0;
			foreach( ValidityRange validityRange in ranges )
			{
				buffer.AppendFormat( "{0}/{1}: {2} - {3} {4}\n",
					count + 1, ranges.Count,
					Dump( validityRange.StartTime ), Dump( validityRange.EndTime ),
					validityRange.Type.ToString() );
				count++;
			}
			buffer.AppendLine( "****endranges*****" );
		}

		protected virtual string Dump( long startTime )
		{
			return startTime.ToString();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Marks the inclusive range startTime..endTime with the given type, keeping entries sorted
		/// and non-overlapping. Marking Invalid leaves a gap, not an entry.
		/// </summary>
		protected void MarkRange( long startTime, long endTime,
			EntryType type, object tag )
		{
			Entry entryStartsInRange = GetEntryOverlappingTime( startTime );

			Entry entryEndsInRange = GetEntryOverlappingTime( endTime );

			if( ( entryStartsInRange == entryEndsInRange )
				&& ( entryStartsInRange != null ) )
			{
				// We're either dealing with a contiguous
				// entry that is either extended entirely, or
				// truncated to reveal an entry behind it, or
				// the middle of an existing entry.

				if( entryStartsInRange.Type == type )
				{
					// Extend, Merge, or shrink.

					object newTag;
					CombineTagData( entryStartsInRange.Tag, tag, out newTag );

					entryStartsInRange.Tag = newTag;
				}
				else
				{
					// The true guts of the mark range
					// method.  We're here because we're
					// marking the middle of an existing
					// entry.  This means that we need to
					// split the existing entry in three,
					// preserve the type and tag of the
					// 1st and 3rd entries and apply the
					// new range data and tag to the ones
					// in the middle.  Like it or not, this
					// little maneuver can fail if the tags
					// can't be split.

					object doomedEntryFirstPartTag;
					object doomedEntryThirdPartTag;

					// Tags are split before the entry is removed, so if splitting throws, the map
					// is left unchanged.
					SplitTagData( entryStartsInRange.Tag,
						startTime, endTime,
						out doomedEntryFirstPartTag,
						out doomedEntryThirdPartTag );

					Debug.Assert( entryStartsInRange.StartTime
						<= startTime );
					Debug.Assert( entryStartsInRange.EndTime
						>= endTime );

					m_Entries.Remove( entryStartsInRange );

					// At this point, we've got
					// three distinct parts:
					//
					// 1st part: Time before range.

					if( entryStartsInRange.StartTime
						< startTime )
					{
						Entry firstPartEntry = new Entry(
							entryStartsInRange.StartTime,
							startTime - 1,
							entryStartsInRange.Type,
							doomedEntryFirstPartTag );
						InsertEntry( firstPartEntry, false );
					}

					// 3rd part: Time after range.
					if( endTime
						< entryStartsInRange.EndTime )
					{
						Entry thirdPartEntry =	new Entry(
							endTime + 1,
							entryStartsInRange.EndTime,
							entryStartsInRange.Type,
							doomedEntryThirdPartTag );
						InsertEntry( thirdPartEntry, false );
					}

					// 2nd part: Time inside range.
					if( type != EntryType.Invalid )
					{
						Entry newEntry = new Entry( startTime,
							endTime, type, tag );
						InsertEntry( newEntry );
					}
				}
			}
			else
			{
				// We're either dealing with a timeline full
				// of entries to overwrite altogether, or a
				// timeline containing contiguous entries of
				// the same type to merge...

				Entry newEntry = null;

				// No entry is created for Invalid, so the helpers get a null newEntry. They only
				// touch it when a stored entry has the same type, and no stored entry is Invalid.
				if( type != EntryType.Invalid )
				{
					newEntry = new Entry( startTime,
						endTime, type, tag );
				}

				TruncateOrAbsorbStartTimeEntry( startTime,
					entryStartsInRange, type, newEntry );

				TruncateOrAbsorbEndTimeEntry( endTime,
					entryEndsInRange, type, newEntry );

				// This must run after the truncations. When the range starts on the first tick of
				// an entry of another type, that entry is cut to EndTime = StartTime - 1, and this
				// pass removes it because it now lies within the range. The same holds when the
				// range ends on an entry's last tick.
				RemoveOrAbsorbEntriesEntirelyInRange( startTime,
					endTime,
					type, newEntry );

				if( newEntry != null )
				{
					InsertEntry( newEntry );
				}
			}

			Verify();
		}


		protected void Verify()
		{
		}


		protected void CheckTagSupported()
		{
			if( !IsTagSupported )
			{
				throw new InvalidOperationException(
					"Tags are not supported in this "
					+ "validity map. Derive a class and "
					+ "implement the requisite tag operations." );
			}
		}


		protected virtual void SplitTagData(
			object tag,
			long doomedStartTime,
			long doomedEndTime,
			out object newTagOne,
			out object newTagThree )
		{
			if( tag != null )
			{
				throw new NotImplementedException(
					"Derived class must implement "
					+ "ValidityMap.SplitTagData" );
			}

			newTagOne = null;
			newTagThree = null;
		}


		protected virtual void CombineTagData(
			object tagOne, object tagTwo, out object newTag )
		{
			if( tagOne != null || tagTwo != null )
			{
				throw new NotImplementedException(
					"Derived class must implement "
					+ "ValidityMap.CombineTagData" );
			}

			newTag = null;
		}


		protected virtual void DumpTagData(
			long doomedStartTime, long doomedEndTime,
			object tag )
		{
			if( tag != null )
			{
				throw new NotImplementedException(
					"Derived class must implement "
					+ "ValidityMap.DumpTagData" );
			}
		}


		#endregion

		#region Private Methods

		/// <summary>
		/// Removes every entry lying wholly inside the range, first folding the tags of same-type
		/// entries into newEntry.
		/// </summary>
		private void RemoveOrAbsorbEntriesEntirelyInRange(
			long startTime, long endTime,
			EntryType newType, Entry newEntry )
		{
			List< Entry > doomed = new List< Entry >();

			ForEachEntryEntirelyWithinRange( startTime, endTime,
				delegate( Entry entry )
				{
					if( entry.Type == newType )
					{
						object tag;
						CombineTagData( newEntry.Tag,
							entry.Tag,
							out tag );

						newEntry.Tag = tag;
					}

					doomed.Add( entry );
				} );

			foreach( Entry entry in doomed )
			{
				m_Entries.Remove( entry );
			}
		}


		/// <summary>
		/// The entry holding startTime either keeps only its part before the range, or is absorbed
		/// by stretching newEntry back to its start. Valid 0-99 followed by ValidateRange(50, 200)
		/// leaves one Valid entry 0-200.
		/// </summary>
		private void TruncateOrAbsorbStartTimeEntry(
			long startTime,
			Entry doomed,
			EntryType newType,
			Entry newEntry )
		{
			if( doomed != null )
			{
				if( doomed.Type != newType )
				{
					doomed.EndTime = startTime - 1;

					DumpTagData( startTime, doomed.EndTime, doomed.Tag );
				}
				else
				{
					object newTag;
					CombineTagData( doomed.Tag, newEntry.Tag, out newTag );

					newEntry.StartTime = doomed.StartTime;
					newEntry.Tag = newTag;

					m_Entries.Remove( doomed );
				}
			}
		}


		/// <summary>
		/// Mirrors the start case: it keeps the part after endTime, or stretches newEntry to the
		/// absorbed entry's end.
		/// </summary>
		private void TruncateOrAbsorbEndTimeEntry(
			long endTime,
			Entry doomed,
			EntryType newType,
			Entry newEntry )
		{
			if( doomed != null )
			{
				if( doomed.Type != newType )
				{
					doomed.StartTime = endTime + 1;

					DumpTagData( doomed.StartTime, endTime, doomed.Tag );
				}
				else
				{
					object newTag;
					CombineTagData( doomed.Tag, newEntry.Tag,
						out newTag );

					newEntry.EndTime = doomed.EndTime;
					newEntry.Tag = newTag;

					m_Entries.Remove( doomed );
				}
			}
		}


		private void InsertEntry( Entry entry )
		{
			InsertEntry( entry, true );
		}


		/// <summary>
		/// An entry whose start time is already present is not inserted. With allowConcatinate,
		/// touching same-type neighbours are merged in, so inserting Valid 10-19 between Valid 0-9
		/// and Valid 20-29 leaves one entry 0-29.
		/// </summary>
		private void InsertEntry( Entry entry, bool allowConcatinate )
		{
			int index = m_Entries.BinarySearch( entry,
				m_EntryTimeComparer );

			if( index < 0 )
			{
				index = ~index;

				m_Entries.Insert( index, entry );

				if( allowConcatinate )
				{
					// May have to do this multiple
					// times... its possible to look and see
					// if the entries above it mesh with it
					// perfectly and then discover that the
					// concatination operation creates an
					// entry that is perfectly contiguous with
					// the entries BELOW it in the list.
					//
					bool repeat;

					do
					{
						repeat = false;

						// Attempt to concatinate any entries below.
						if( ( index > 0 )
							&& ( m_Entries[ index - 1 ].Type == entry.Type )
							&& ( m_Entries[ index ].StartTime == ( m_Entries[ index - 1 ].EndTime + 1 ) ) )
						{
							int first = index - 1;

							ConcatinateEntries( ref first, ref index );

							repeat = true;
						}

						if( ( index < m_Entries.Count - 1 )
							&& ( m_Entries[ index + 1 ].Type == entry.Type )
							&& ( m_Entries[ index ].EndTime + 1 == m_Entries[ index + 1 ].StartTime ) )
						{
							int first = index;
							int second = index + 1;

							ConcatinateEntries( ref first, ref second );
						}

					} while( repeat );
				}
			}
		}


		/// <summary>
		/// Merges the adjacent same-type entry at second into first. On return, second equals
		/// first, the merged entry's index.
		/// </summary>
		private void ConcatinateEntries( ref int first, ref int second )
		{
			if( first < 0 || first >= m_Entries.Count
				|| second < 0 || second >= m_Entries.Count )
			{
				throw new ArgumentOutOfRangeException();
			}

			if( second != first + 1 )
			{
				throw new ArgumentException();
			}

			Entry entryFirst = m_Entries[ first ];
			Entry entrySecond = m_Entries[ second ];

			if( entryFirst.Type != entrySecond.Type )
			{
				throw new InvalidOperationException();
			}

			object newTag;
			CombineTagData( entryFirst.Tag, entrySecond.Tag, out newTag );

			entryFirst.EndTime = entrySecond.EndTime;
			entryFirst.Tag = newTag;

			m_Entries.Remove( entrySecond );

			second = first;
		}


		private delegate void ForEachEntryDelegate( Entry entry );


		/// <summary>
		/// Calls back for every entry overlapping startTime..endTime in start order. Nothing is
		/// called on an empty map.
		/// </summary>
		private void ForEachEntryTouchingRange( long startTime,
			long endTime, ForEachEntryDelegate callback )
		{
			// Searching for endTime + 1 keeps an entry starting exactly at endTime inside the
			// cut-off. The check stops the increment from overflowing.
			if( endTime < long.MaxValue )
			{
				endTime++;
			}

			// Binary search to find the entry that would terminate
			// our search.
			int endIndex = m_Entries.BinarySearch(
				new Entry( endTime ), m_EntryTimeComparer );

			if( endIndex < 0 )
			{
				endIndex = ~endIndex;
			}

			int end = endIndex - 1;

			// Search backwards to find the first match.

			int index = end;
			int begin = -1;

			// This backward scan works because entries never overlap, so end times rise with start
			// times.
			for( ; index >= 0; index-- )
			{
				if( m_Entries[ index ].EndTime < startTime )
				{
					begin = index;
					break;
				}
			}

			for( int i = begin + 1; i <= end; i++ )
			{
				callback( m_Entries[ i ] );
			}
		}


		/// <summary>
		/// Visits entries from the first one starting at or after startTime, stopping at the first
		/// one that ends after endTime.
		/// </summary>
		private void ForEachEntryEntirelyWithinRange( long startTime,
			long endTime, ForEachEntryDelegate callback )
		{
			int startIndex = m_Entries.BinarySearch(
				new Entry( startTime ), m_EntryTimeComparer );
			if( startIndex < 0 )
			{
				startIndex = ~startIndex;
			}

			for( int index = startIndex; index < m_Entries.Count; ++index )
			{
				Entry entry = m_Entries[ index ];
				if( entry.EndTime > endTime )
				{
					break;
				}
				callback( entry );
			}
		}


		/// <summary>
		/// Returns the entry containing time, or null in a gap. Without an exact match, only the
		/// entry just before can contain it.
		/// </summary>
		private Entry GetEntryOverlappingTime( long time )
		{
			int index = m_Entries.BinarySearch( new Entry(  time ),
				m_EntryTimeComparer );

			if( index >= 0 )
			{
				return m_Entries[ index ];
			}

			index = ~index;
			index--;
			if( index < 0 )
			{
				return null;
			}

			Entry previous = m_Entries[ index ];
			if( previous.EndTime >= time )
			{
				return previous;
			}
			else
			{
				return null;
			}
		}


		private List< Entry > GetContiguousEntriesForRange(
			long startTime, long endTime )
		{
			List< Entry > range = new List< Entry >();

			ForEachEntryTouchingRange( startTime, endTime,
				delegate( Entry entry )
				{
					range.Add( entry );
				} );

			if( range.Count == 0 )
			{
				// We failed to find anything in the range.
				return null;
			}

			if( range[ 0 ].StartTime > startTime )
			{
				// We didn't find anything covering the start time.
				return null;
			}

			if( range[ range.Count - 1 ].EndTime < endTime )
			{
				// We didn't find anything covering the end time.
				return null;
			}

			// Chase forward, look for holes.
			Entry previous = null;

			foreach( Entry entry in range )
			{
				if( ( previous != null )
					&& ( ( previous.EndTime + 1 ) != entry.StartTime ) )
				{
					// If the previous range doesn't terminate
					// exactly one tick before this range, fail.
					return null;
				}

				previous = entry;
			}

			return range;
		}


		private EntryType GetEntryTypeForRange( long startTime,
			long endTime )
		{
			List< Entry > range = GetContiguousEntriesForRange(
				startTime, endTime );

			if( range == null )
			{
				return EntryType.Undefined;
			}

			EntryType finalType = EntryType.Undefined;

			foreach( Entry entry in range )
			{
				if( finalType == EntryType.Undefined )
				{
					finalType = entry.Type;
				}
				else if( finalType != entry.Type )
				{
					return EntryType.Undefined;
				}
			}

			return finalType;
		}

		#endregion

		#region Member Variables

		/// <summary>
		/// Sorted by StartTime with distinct start times and no overlaps; every search and merge
		/// depends on this.
		/// </summary>
		private readonly List< Entry > m_Entries =
			new List< Entry >();

		private readonly EntryTimeComparer m_EntryTimeComparer =
			new EntryTimeComparer();

		#endregion
	}
}
