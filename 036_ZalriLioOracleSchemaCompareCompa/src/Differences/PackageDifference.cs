/*
 * Compares an Oracle package between source and target on the same three points as the package
 * body: text, Editionable and CCFlags. Each is recorded as its own flag, and all flags are set
 * true for an object found on one side only.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using System;
namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[Difference(typeof(IPackage))]
	[ComparisonMethod("Text", PropertyComparator.Plsql)]
	[ComparisonMethod("CCFlags", PropertyComparator.Custom, "Utils.AreCCFlagsDifferent")]
	public sealed class PackageDifference : SchemaObjectDifference<IPackage>
	{
		public bool TextDifferent
		{
			get;
			private set;
		}

		public bool EditionableDifferent
		{
			get;
			private set;
		}

		public bool CCFlagsDifferent
		{
			get;
			private set;
		}

		internal PackageDifference(DatabaseComparison comparison, IPackage source, IPackage target) : base(comparison, source, target)
		{
		}

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			ComparisonStatus comparisonStatus = ComparisonStatus.Equal;
			// Text is judged by the PL/SQL comparator using the owner mapping, and CCFlags by the
			// helper named in the class attributes; only Editionable uses !=.
			TextDifferent = SqlComparator.PlsqlDifferent(base.ObjectInSource.Text, base.ObjectInTarget.Text, this.Comparison.OwnerMapping, state);
			EditionableDifferent = (base.ObjectInSource.Editionable != base.ObjectInTarget.Editionable);
			CCFlagsDifferent = Utils.AreCCFlagsDifferent(base.ObjectInSource.CCFlags, base.ObjectInTarget.CCFlags, state);
			// Because the status starts at Equal, the result is Different exactly when at least
			// one of the three flags is true.
			if (comparisonStatus == ComparisonStatus.Equal && (TextDifferent || EditionableDifferent || CCFlagsDifferent))
			{
				comparisonStatus = ComparisonStatus.Different;
			}
			return comparisonStatus;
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
	}
}
