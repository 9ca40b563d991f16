/*
 * Compares two Oracle datatype descriptions and records, in one packed bit field, which of their
 * attributes differ. GetDifference builds one instance per comparison, source and target, and
 * caches it in the shared ComparisonState, so each triple is compared once. CompareProperties
 * first checks the Oracle type and, where both types carry a length, the length. Then, only when
 * both objects are the same runtime class, the matching type-specific Compare overload fills in
 * that class's detail flags. Detail flags are three-valued: null means no comparer that sets them
 * has run.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[ComparisonExclusion]
	[Difference(typeof (Datatype))]
	public sealed class DatatypeDifference : ObjectDifference<Datatype>
	{
		/// <summary>
		/// Holds plain bits for OracleTypeDifferent and LengthDifferent. For each nullable detail
		/// property it holds a pair: the named bit carries the answer, and the bit just below it
		/// marks the answer as known. Starts at zero, so every nullable property reads null until
		/// something sets it.
		/// </summary>
		private DatatypeFlags m_Flags;

		internal static DatatypeDifference GetDifference(DatabaseComparison comparison, Datatype source, Datatype target,
			ComparisonState state)
		{
			// The key relies on Tuple's component-wise equality, so the same three objects find
			// the same cache entry.
			var key = Tuple.Create(comparison, source, target);
			DatatypeDifference difference;
			if (state.DatatypeCache.TryGetValue(key, out difference))
				return difference;
			difference = new DatatypeDifference(comparison, source, target);
			// Compare runs before Add, so if it throws, nothing is cached and a later call starts
			// over.
			difference.Compare(state);
			state.DatatypeCache.Add(key, difference);
			return difference;
		}

		private static DatatypeFlags GetValidFlag(DatatypeFlags flag)
		{
			// Maps a detail bit to its known bit one position lower: CharLengthDifferent (bit 3)
			// gives bit 2, and PrecisionDifferent (bit 5) gives bit 4. This works because every
			// flag used through the indexer sits on an odd bit whose lower neighbour is unnamed.
			return (DatatypeFlags) (((uint) flag) >> 1);
		}

		/// <summary>
		/// Reads null while the known bit is clear, otherwise reads the answer bit. Setting null
		/// clears only the known bit and leaves the answer bit as it was; the getter ignores that
		/// bit until the known bit is set again.
		/// </summary>
		private bool? this[DatatypeFlags flag]
		{
			get
			{
				var valid = GetValidFlag(flag);
				if ((m_Flags & valid) == DatatypeFlags.None)
					return null;
				return (m_Flags & flag) != DatatypeFlags.None;
			}
			set
			{
				var valid = GetValidFlag(flag);
				if (value != null)
				{
					m_Flags |= valid;
					if (value.Value)
						m_Flags |= flag;
					else
						m_Flags &= ~flag;
				}
				else
				{
					m_Flags &= ~valid;
				}
			}
		}

		private DatatypeDifference(DatabaseComparison comparison, Datatype source, Datatype target)
			: base(comparison, source, target)
		{
		}

		/// <summary>
		/// Only these six types have their Length compared. If either side is any other type,
		/// LengthDifferent is false; for example, NUMBER against VARCHAR2 reports only
		/// OracleTypeDifferent.
		/// </summary>
		private static bool IsLengthMeaningful(OracleType type)
		{
			return type == OracleType.NVarchar2 ||
				   type == OracleType.Varchar2 ||
				   type == OracleType.NChar ||
				   type == OracleType.Char ||
				   type == OracleType.Raw ||
				   type == OracleType.URowID;
		}

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var result = ComparisonStatus.Equal;

			OracleTypeDifferent = ObjectInSource.OracleType != ObjectInTarget.OracleType;
			// VARCHAR2(10) against CHAR(20) sets both flags. VARCHAR2(10) against VARCHAR2(20)
			// sets only LengthDifferent.
			LengthDifferent = (IsLengthMeaningful(ObjectInSource.OracleType)
							   && IsLengthMeaningful(ObjectInTarget.OracleType)
							   && ObjectInSource.Length != ObjectInTarget.Length);

			if (OracleTypeDifferent || LengthDifferent)
				result = ComparisonStatus.Different;

			// Because the runtime classes match, both casts in each call below succeed or fail
			// together. Every overload whose class doesn't apply gets two nulls and returns
			// Unknown, which the folding step ignores. The overloads still run after result is
			// already Different, so their detail flags are filled in anyway.
			if (ObjectInSource.GetType() == ObjectInTarget.GetType())
			{
				// With the IgnoreLengthSemantics option on, CharLengthDifferent is recorded as a
				// known false rather than left null.
				GetOverallComparisonStatus(Compare(state.Options[Option.IgnoreLengthSemantics],
					ObjectInSource as Character, ObjectInTarget as Character), ref result);
				GetOverallComparisonStatus(Compare(ObjectInSource as Number, ObjectInTarget as Number), ref result);
				GetOverallComparisonStatus(Compare(ObjectInSource as Float, ObjectInTarget as Float), ref result);
				GetOverallComparisonStatus(Compare(ObjectInSource as Interval, ObjectInTarget as Interval), ref result);
				GetOverallComparisonStatus(Compare(ObjectInSource as Timestamp, ObjectInTarget as Timestamp), ref result);
				GetOverallComparisonStatus(Compare(ObjectInSource as ObjectDatatype, ObjectInTarget as ObjectDatatype),
					ref result);
				GetOverallComparisonStatus(Compare(ObjectInSource as PLSQLType, ObjectInTarget as PLSQLType),
					ref result);
				GetOverallComparisonStatus(
					Compare(ObjectInSource as NestedTable, ObjectInTarget as NestedTable, state), ref result);
			}

			return result;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			// Setting all bits makes OracleTypeDifferent, LengthDifferent and every nullable
			// detail property read true (known and different). NestedTableDifferent is a separate
			// property and is not touched here.
			m_Flags = (DatatypeFlags) uint.MaxValue;
		}

		protected override void CompareTargetProperties(ComparisonState state)
		{
			// Same effect as the source-side hook: every flag-backed property reads true.
			m_Flags = (DatatypeFlags) uint.MaxValue;
		}

		/// <summary>
		/// Keeps the first non-Equal status; later results never overwrite it. Unknown results,
		/// which the type-specific comparers return for a mismatched class, are ignored.
		/// </summary>
		private static void GetOverallComparisonStatus(ComparisonStatus result, ref ComparisonStatus c)
		{
			if (c == ComparisonStatus.Equal)
				if (result != ComparisonStatus.Equal && result != ComparisonStatus.Unknown)
					c = result;
		}

		#region Flags

		[Flags]
		private enum DatatypeFlags : uint
		{
			None = 0,
			OracleTypeDifferent = 1 << 0,
			LengthDifferent = 1 << 1,
			CharLengthDifferent = 1 << 3,
			PrecisionDifferent = 1 << 5,
			ScaleDifferent = 1 << 7,
			TypeNameDifferent = 1 << 9,
			SubstitutableDifferent = 1 << 11,
			RefDifferent = 1 << 13,
			WithRowIDDifferent = 1 << 15,
			ScopeTableDifferent = 1 << 17,
			ConstrainedTypeDifferent = 1 << 19,
			ReturnAsLocatorDifferent = 1 << 21
		}

		#endregion

		#region Type

		/// <summary>
		/// These two flags have no known bit, so they read false, not null, until a comparison sets
		/// them.
		/// </summary>
		public bool OracleTypeDifferent
		{
			get { return (m_Flags & DatatypeFlags.OracleTypeDifferent) != DatatypeFlags.None; }
			private set
			{
				if (value)
					m_Flags |= DatatypeFlags.OracleTypeDifferent;
				else
					m_Flags &= ~DatatypeFlags.OracleTypeDifferent;
			}
		}

		public bool LengthDifferent
		{
			get { return (m_Flags & DatatypeFlags.LengthDifferent) != DatatypeFlags.None; }
			private set
			{
				if (value)
					m_Flags |= DatatypeFlags.LengthDifferent;
				else
					m_Flags &= ~DatatypeFlags.LengthDifferent;
			}
		}

		#endregion

		#region Character

		public bool? CharLengthDifferent
		{
			get { return this[DatatypeFlags.CharLengthDifferent]; }
			private set { this[DatatypeFlags.CharLengthDifferent] = value; }
		}

		private ComparisonStatus Compare(bool ignoreLengthSemantics, Character c1, Character c2)
		{
			if (c1 == null || c2 == null)
				return ComparisonStatus.Unknown;
			// The flag is set before the check, so CharLengthDifferent == false here means
			// compared and equal, never merely unset.
			CharLengthDifferent = !ignoreLengthSemantics && c1.CharLength != c2.CharLength;
			if (CharLengthDifferent == false)
				return ComparisonStatus.Equal;
			return ComparisonStatus.Different;
		}

		#endregion

		#region Number

		public bool? PrecisionDifferent
		{
			get { return this[DatatypeFlags.PrecisionDifferent]; }
			private set { this[DatatypeFlags.PrecisionDifferent] = value; }
		}

		public bool? ScaleDifferent
		{
			get { return this[DatatypeFlags.ScaleDifferent]; }
			private set { this[DatatypeFlags.ScaleDifferent] = value; }
		}

		private ComparisonStatus Compare(Number d1, Number d2)
		{
			if (d1 == null || d2 == null)
				return ComparisonStatus.Unknown;
			// Both flags are recorded before the result is chosen, so callers can see which of
			// precision and scale differed, or whether both did.
			PrecisionDifferent = d1.Precision != d2.Precision;
			ScaleDifferent = d1.Scale != d2.Scale;
			if (PrecisionDifferent == false && ScaleDifferent == false)
				return ComparisonStatus.Equal;
			return ComparisonStatus.Different;
		}

		private ComparisonStatus Compare(Float d1, Float d2)
		{
			if (d1 == null || d2 == null)
				return ComparisonStatus.Unknown;
			// Only precision is compared here, and ScaleDifferent keeps whatever it already held.
			PrecisionDifferent = d1.Precision != d2.Precision;
			if (PrecisionDifferent == false)
				return ComparisonStatus.Equal;
			return ComparisonStatus.Different;
		}

		#endregion

		#region Interval

		private ComparisonStatus Compare(Interval d1, Interval d2)
		{
			if (d1 == null || d2 == null)
				return ComparisonStatus.Unknown;
			PrecisionDifferent = d1.Precision != d2.Precision;
			ScaleDifferent = d1.Scale != d2.Scale;
			if (PrecisionDifferent == false && ScaleDifferent == false)
				return ComparisonStatus.Equal;
			return ComparisonStatus.Different;
		}

		#endregion

		#region Timestamp

		private ComparisonStatus Compare(Timestamp d1, Timestamp d2)
		{
			if (d1 == null || d2 == null)
				return ComparisonStatus.Unknown;
			// Only scale is compared, and PrecisionDifferent is left as it was.
			ScaleDifferent = d1.Scale != d2.Scale;
			if (ScaleDifferent == false)
				return ComparisonStatus.Equal;
			return ComparisonStatus.Different;
		}

		#endregion

		#region ObjectDatatype

		public bool? TypeNameDifferent
		{
			get { return this[DatatypeFlags.TypeNameDifferent]; }
			private set { this[DatatypeFlags.TypeNameDifferent] = value; }
		}

		public bool? SubstitutableDifferent
		{
			get { return this[DatatypeFlags.SubstitutableDifferent]; }
			private set { this[DatatypeFlags.SubstitutableDifferent] = value; }
		}

		private ComparisonStatus Compare(ObjectDatatype ot1, ObjectDatatype ot2)
		{
			if (ot1 == null || ot2 == null)
				return ComparisonStatus.Unknown;
			// True when the type names differ, or when both sides are real types whose schemas
			// differ according to Utils.SchemasDiffer for this comparison. If either side is not a
			// real type, only the names count.
			TypeNameDifferent = ((ot1.RealType &&
								  ot2.RealType &&
								  Utils.SchemasDiffer(Comparison, ot1.TypeSchema, ot2.TypeSchema)) ||
								  ot1.TypeName != ot2.TypeName);
			if (TypeNameDifferent == false)
				return ComparisonStatus.Equal;
			return ComparisonStatus.Different;
		}

		#endregion

		#region PLSQLType

		public bool? RefDifferent
		{
			get { return this[DatatypeFlags.RefDifferent]; }
			private set { this[DatatypeFlags.RefDifferent] = value; }
		}

		private ComparisonStatus Compare(PLSQLType p1, PLSQLType p2)
		{
			if (p1 == null || p2 == null)
				return ComparisonStatus.Unknown;
			RefDifferent = p1.Ref != p2.Ref;
			if (RefDifferent == false)
				return ComparisonStatus.Equal;
			return ComparisonStatus.Different;
		}

		#endregion

		#region NestedTable

		public bool? ReturnAsLocatorDifferent
		{
			get { return this[DatatypeFlags.ReturnAsLocatorDifferent]; }
			private set { this[DatatypeFlags.ReturnAsLocatorDifferent] = value; }
		}

		/// <summary>
		/// Not stored in m_Flags, so it has no null state, and the all-bits hooks do not set it.
		/// </summary>
		public bool NestedTableDifferent { get; private set; }

		private ComparisonStatus Compare(NestedTable nt1, NestedTable nt2, ComparisonState state)
		{
			if (nt1 == null || nt2 == null)
				return ComparisonStatus.Unknown;
			ReturnAsLocatorDifferent = nt1.ReturnAsLocator != nt2.ReturnAsLocator;
			// String != compares ordinally and case-sensitively, so names differing only in case
			// count as different.
			NestedTableDifferent = nt1.NestedTableName != nt2.NestedTableName;
			if (ReturnAsLocatorDifferent == false && NestedTableDifferent == false)
				return ComparisonStatus.Equal;
			return ComparisonStatus.Different;
		}

		#endregion
	}
}
