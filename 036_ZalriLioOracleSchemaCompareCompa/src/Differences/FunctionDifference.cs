/*
 * Compares two functions on their PL/SQL text, Editionable setting and CCFlags, recording one flag
 * each and reporting Different when any flag is set. The text goes through
 * SqlComparator.PlsqlDifferent with the comparison's owner mapping. CCFlags goes through
 * Utils.AreCCFlagsDifferent, matching the comparers named in the attributes. The source-only and
 * target-only hooks set all three flags true.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[Difference(typeof (IFunction))]
	[ComparisonMethod("Text", PropertyComparator.Plsql)]
	[ComparisonMethod("CCFlags", PropertyComparator.Custom, "Utils.AreCCFlagsDifferent")]
	public sealed class FunctionDifference : SchemaObjectDifference<IFunction>
	{
		internal FunctionDifference(DatabaseComparison comparison, IFunction source, IFunction target) : base(
			comparison, source, target)
		{
		}

		#region Properties

		public bool TextDifferent { get; private set; }
		public bool EditionableDifferent { get; private set; }
		public bool CCFlagsDifferent { get; private set; }

		#endregion

		#region ISchemaObjectDifference implementation

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var result = ComparisonStatus.Equal;

			TextDifferent = SqlComparator.PlsqlDifferent(ObjectInSource.Text, ObjectInTarget.Text,
				Comparison.OwnerMapping, state);
			EditionableDifferent = ObjectInSource.Editionable != ObjectInTarget.Editionable;
			CCFlagsDifferent = Utils.AreCCFlagsDifferent(ObjectInSource.CCFlags, ObjectInTarget.CCFlags, state);

			// result starts as Equal, so any one of the three flags makes it Different.
			if (result == ComparisonStatus.Equal)
				if (TextDifferent || EditionableDifferent || CCFlagsDifferent)
					result = ComparisonStatus.Different;

			return result;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			TextDifferent = true;
			EditionableDifferent = true;
			CCFlagsDifferent = true;
		}

		protected override void CompareTargetProperties(ComparisonState state)
		{
			TextDifferent = true;
			EditionableDifferent = true;
			CCFlagsDifferent = true;
		}

		#endregion
	}
}
