using System;
using System.Collections.Generic;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// A set of row include states per row result type, indicating which of the rows of each row result type
	/// are to be included in a synchronization using a <see cref="SynchronizationSettings" /> object.
	/// </summary>
	public class RowIncludeStates
	{
		/// <summary>
		/// These are the total row counts per type, fixed at construction. They are the baseline
		/// for every include count below.
		/// </summary>
		private readonly ReadOnlyDictionaryWrapper<RowComparisonResultType, int> m_TypeRowCount;
		private readonly Dictionary<RowComparisonResultType, bool> m_TypeIncluded = new Dictionary<RowComparisonResultType, bool>();
		/// <summary>
		/// These are row IDs whose state is the opposite of their type's default. A row is included
		/// when it is in this set exactly when its type default is exclude.
		/// </summary>
		private readonly UniqueMultiDictionary<RowComparisonResultType, long> m_RowToggles = new UniqueMultiDictionary<RowComparisonResultType, long>();

		/// <summary>
		/// Constructs a RowIncludeStates object.
		/// </summary>
		internal RowIncludeStates(int differentRowCount, int sourceOnlyRowCount, int targetOnlyRowCount)
		{
			if (differentRowCount < 0)
				throw new ArgumentOutOfRangeException("differentRowCount");
			if (sourceOnlyRowCount < 0)
				throw new ArgumentOutOfRangeException("sourceOnlyRowCount");
			if (targetOnlyRowCount < 0)
				throw new ArgumentOutOfRangeException("targetOnlyRowCount");

			m_TypeRowCount = new ReadOnlyDictionaryWrapper<RowComparisonResultType, int>(
				new Dictionary<RowComparisonResultType, int>
				{
					{RowComparisonResultType.Different, differentRowCount},
					{RowComparisonResultType.SourceOnly, sourceOnlyRowCount},
					{RowComparisonResultType.TargetOnly, targetOnlyRowCount}
				});
			// Every type starts fully included with no toggles, so with no changes all
			// non-identical rows are synchronized.
			m_TypeIncluded.Add(RowComparisonResultType.Different, true);
			m_TypeIncluded.Add(RowComparisonResultType.SourceOnly, true);
			m_TypeIncluded.Add(RowComparisonResultType.TargetOnly, true);
		}

		/// <summary>
		/// Gets or sets the include state for a row result type.
		/// </summary>
		public TypeIncludeState this[RowComparisonResultType rowResultType]
		{
			get
			{
				// All combines the three types. Identical is rejected because identical rows are
				// never deployed.
				CheckRowResultTypeNotIdentical(rowResultType);
				if (rowResultType == RowComparisonResultType.All)
				{
					var differentRowState = this[RowComparisonResultType.Different];
					var sourceRowState = this[RowComparisonResultType.SourceOnly];
					var targetRowState = this[RowComparisonResultType.TargetOnly];

					//Settings representing results when all have no rows.
					if (differentRowState == TypeIncludeState.Undefined && sourceRowState == TypeIncludeState.Undefined && targetRowState == TypeIncludeState.Undefined)
						return TypeIncludeState.Undefined;

					//Setting representing all are not undefined, and all are included.
					if (IsIncludedOrUndefined(differentRowState) &&
					    IsIncludedOrUndefined(sourceRowState) &&
					    IsIncludedOrUndefined(targetRowState))
						return TypeIncludeState.Included;

					//Setting representing all are not undefined, and none are included.
					if (IsExcludedOrUndefined(differentRowState) &&
					    IsExcludedOrUndefined(sourceRowState) &&
					    IsExcludedOrUndefined(targetRowState))
						return TypeIncludeState.Excluded;

					//combinations of represented by an "PartiallyIncluded" state.
					return TypeIncludeState.PartiallyIncluded;
				}
				// A type with no rows is Undefined whatever its flag says. All treats Undefined as
				// neutral, so empty types do not affect its result.
				if (m_TypeRowCount[rowResultType] == 0)
					return TypeIncludeState.Undefined;
				// With no toggles, every row follows the type's default.
				if (m_RowToggles[rowResultType].Count == 0)
					return (m_TypeIncluded[rowResultType]) ? TypeIncludeState.Included : TypeIncludeState.Excluded;
				// When every row is toggled, all rows are the opposite of the default. For
				// example, with 5 rows, default include and 5 toggles, the type is Excluded.
				if (m_RowToggles[rowResultType].Count == m_TypeRowCount[rowResultType])
					return (m_TypeIncluded[rowResultType]) ? TypeIncludeState.Excluded : TypeIncludeState.Included;
				return TypeIncludeState.PartiallyIncluded;
			}
			set
			{
				CheckIncludeStateNotPartial(value);
				CheckIncludeStateNotUndefined(value);
				CheckRowResultTypeNotIdentical(rowResultType);
				// Setting a state on a type with no rows throws, since the getter would go on
				// reporting Undefined.
				CheckNotZeroRows(rowResultType);
				bool include = (value == TypeIncludeState.Included);
				if (rowResultType == RowComparisonResultType.All)
				{
					m_TypeIncluded[RowComparisonResultType.Different] = include;
					m_TypeIncluded[RowComparisonResultType.SourceOnly] = include;
					m_TypeIncluded[RowComparisonResultType.TargetOnly] = include;
					// Clearing the toggles resets every row to the new type default, so earlier
					// choices for single rows are lost.
					m_RowToggles.Clear();
				}
				else
				{
					m_TypeIncluded[rowResultType] = include;
					m_RowToggles[rowResultType].Clear();
				}
			}
		}

		/// <summary>
		/// Gets or sets the include state for an individual row.
		/// </summary>
		public bool this[RowComparisonResult rowComparisonResult]
		{
			get
			{
				// Rows with invalid data are never included, whatever their flags or toggles.
				if (rowComparisonResult.HasInvalidData)
					return false;
				// A toggled row is the opposite of its type default. Both values are equal only
				// when the row is included.
				var include = !m_RowToggles[rowComparisonResult.ComparisonResultType].Contains(rowComparisonResult.ID);
				return (include == m_TypeIncluded[rowComparisonResult.ComparisonResultType]);
			}
			set
			{
				CheckRowResultTypeNotIdentical(rowComparisonResult.ComparisonResultType);
				// Setting a row to its type default removes its toggle, so the toggle set holds
				// only real differences and Count stays exact.
				if (value != m_TypeIncluded[rowComparisonResult.ComparisonResultType])
					m_RowToggles[rowComparisonResult.ComparisonResultType].Add(rowComparisonResult.ID);
				else
					m_RowToggles[rowComparisonResult.ComparisonResultType].Remove(rowComparisonResult.ID);
			}
		}

		/// <summary>
		/// The total number of rows to be included in the comparison according to the current include states.
		/// </summary>
		public int IncludedRowCount => GetIncludedRowCount(RowComparisonResultType.All);

		/// <summary>
		/// Gets the number of rows to be included in the comparison according to the current include states, for a row result type.
		/// </summary>
		public int GetIncludedRowCount(RowComparisonResultType rowResultType)
		{
			CheckRowResultTypeNotIdentical(rowResultType);
			if (rowResultType == RowComparisonResultType.All)
			{
				return GetIncludedRowCount(RowComparisonResultType.Different) +
				       GetIncludedRowCount(RowComparisonResultType.SourceOnly) +
				       GetIncludedRowCount(RowComparisonResultType.TargetOnly);
			}
			// For example, 10 rows with default include and 3 toggled gives 7 included; with
			// default exclude, the 3 toggled rows are the included ones.
			if (m_TypeIncluded[rowResultType])
				return m_TypeRowCount[rowResultType] - m_RowToggles[rowResultType].Count;
			return m_RowToggles[rowResultType].Count;
		}

		/// <summary>
		/// Copies this instance to the specified row includes state instance.
		/// </summary>
		public void CopyTo(RowIncludeStates other)
		{
			// Copying onto itself would clear the source before reading it, so that case throws.
			if (other == this)
				throw new ArgumentException("other");
			// Row counts are not copied. Both objects should have the same per-type counts, or the
			// toggle counts will not match the totals.
			other.m_RowToggles.Clear();
			foreach (var pair in m_RowToggles)
				foreach (var id in pair.Value)
					other.m_RowToggles.Add(pair.Key, id);

			// The type flags are cleared and refilled so the keys in the target match the source
			// exactly.
			other.m_TypeIncluded.Clear();
			foreach (var pair in m_TypeIncluded)
				other.m_TypeIncluded.Add(pair.Key, pair.Value);
		}

		private static bool IsIncludedOrUndefined(TypeIncludeState state)
		{
			return state == TypeIncludeState.Included || state == TypeIncludeState.Undefined;
		}

		private static bool IsExcludedOrUndefined(TypeIncludeState state)
		{
			return state == TypeIncludeState.Excluded || state == TypeIncludeState.Undefined;
		}

		private static void CheckRowResultTypeNotIdentical(RowComparisonResultType rowResultType)
		{
			if (rowResultType == RowComparisonResultType.Identical)
				throw new ArgumentException("Identical items are not deployed.", "rowResultType");
		}

		private static void CheckIncludeStateNotPartial(TypeIncludeState includeState)
		{
			if (includeState == TypeIncludeState.PartiallyIncluded)
				throw new ArgumentException("Type include state cannot be set to PartiallyIncluded.", "includeState");
		}

		private static void CheckIncludeStateNotUndefined(TypeIncludeState includeState)
		{
			if (includeState == TypeIncludeState.Undefined)
				throw new ArgumentException("Type include state cannot be set to Undefined.", "includeState");
		}

		private void CheckNotZeroRows(RowComparisonResultType rowResultType)
		{
			// For All, this throws only when all three types are empty. If any type has rows,
			// setting All goes ahead.
			if ((rowResultType == RowComparisonResultType.All
			     && m_TypeRowCount[RowComparisonResultType.Different] == 0
			     && m_TypeRowCount[RowComparisonResultType.SourceOnly] == 0
			     && m_TypeRowCount[RowComparisonResultType.TargetOnly] == 0) ||
			    (rowResultType != RowComparisonResultType.All && m_TypeRowCount[rowResultType] == 0))
			{
				throw new InvalidOperationException("Cannot set type include state, when there are no rows.");
			}
		}
	}
}
