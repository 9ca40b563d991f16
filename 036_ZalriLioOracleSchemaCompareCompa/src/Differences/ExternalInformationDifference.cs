/*
 * Compares the external-table settings of two IExternalInformation objects: access driver, default
 * directory, access parameters, locations and reject limit. CompareProperties records one flag per
 * setting and reports Different if any flag is set. The locations go through the custom comparer
 * named in the ComparisonMethod attribute. The source-only and target-only hooks mark every flag
 * true.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[Difference(typeof (IExternalInformation))]
	[ComparisonMethod("ExternalLocations", PropertyComparator.Custom, "IsExternalLocationsDifferent")]
	public class ExternalInformationDifference : ObjectDifference<IExternalInformation>
	{
		public ExternalInformationDifference(DatabaseComparison comparison, IExternalInformation source,
			IExternalInformation target) : base(comparison, source, target)
		{
		}

		#region Comparators

		private bool IsExternalLocationsDifferent(IDictionary<string, string> first, IDictionary<string, string> second,
			ComparisonState state)
		{
			// Two nulls (or the same dictionary) count as equal, and exactly one null counts as
			// different. Example: {a: "x", b: "y"} against {c: "y", d: "x"} sorts both value lists
			// to x, y and reports no difference, while {a: "x", b: "x"} against {a: "x", b: "y"}
			// differs.
			if (ReferenceEquals(first, second)) return false;
			if (first == null || second == null) return true;
			if (first.Count != second.Count) return true;
			// Only values are compared, keys are ignored (the scripter writes only the locations);
			// each value is counted, so duplicates must match too.
			return !first.Values.OrderBy(loc => loc, System.StringComparer.Ordinal).SequenceEqual(second.Values.OrderBy(loc => loc, System.StringComparer.Ordinal));
		}

		#endregion

		#region Properties

		public bool ExternalAccessDriverDifferent { get; private set; }
		public bool ExternalDefaultDirectoryDifferent { get; private set; }
		public bool ExternalAccessParametersDifferent { get; private set; }
		public bool ExternalLocationsDifferent { get; private set; }
		public bool ExternalRejectLimitDifferent { get; private set; }

		#endregion

		#region Implementation of IDifference

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var result = ComparisonStatus.Equal;

			ExternalAccessDriverDifferent = ObjectInSource.ExternalAccessDriver != ObjectInTarget.ExternalAccessDriver;
			ExternalDefaultDirectoryDifferent = ObjectInSource.ExternalDefaultDirectory != ObjectInTarget.ExternalDefaultDirectory;
			ExternalAccessParametersDifferent = ObjectInSource.ExternalAccessParameters != ObjectInTarget.ExternalAccessParameters;
			ExternalLocationsDifferent = IsExternalLocationsDifferent(ObjectInSource.ExternalLocations, ObjectInTarget.ExternalLocations, state);
			ExternalRejectLimitDifferent = ObjectInSource.ExternalRejectLimit != ObjectInTarget.ExternalRejectLimit;

			// result starts as Equal, so any one of the five flags makes it Different.
			if (result == ComparisonStatus.Equal)
				if (ExternalAccessDriverDifferent || ExternalDefaultDirectoryDifferent || ExternalAccessParametersDifferent || ExternalLocationsDifferent || ExternalRejectLimitDifferent)
					result = ComparisonStatus.Different;

			return result;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			ExternalAccessDriverDifferent = true;
			ExternalDefaultDirectoryDifferent = true;
			ExternalAccessParametersDifferent = true;
			ExternalLocationsDifferent = true;
			ExternalRejectLimitDifferent = true;
		}

		protected override void CompareTargetProperties(ComparisonState state)
		{
			ExternalAccessDriverDifferent = true;
			ExternalDefaultDirectoryDifferent = true;
			ExternalAccessParametersDifferent = true;
			ExternalLocationsDifferent = true;
			ExternalRejectLimitDifferent = true;
		}

		#endregion
	}
}
