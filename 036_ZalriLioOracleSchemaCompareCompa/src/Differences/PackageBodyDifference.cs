/*
 * Compares a package body between source and target schemas on its PL/SQL text, Editionable
 * setting and CCFlags, keeping one flag for each. When the body exists on only one side, all three
 * flags are set true.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using System;
namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[Difference(typeof(IPackageBody))]
	[ComparisonMethod("Text", PropertyComparator.Plsql)]
	[ComparisonMethod("CCFlags", PropertyComparator.Custom, "Utils.AreCCFlagsDifferent")]
	public sealed class PackageBodyDifference : SchemaObjectDifference<IPackageBody>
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

		internal PackageBodyDifference(DatabaseComparison comparison, IPackageBody source, IPackageBody target) : base(comparison, source, target)
		{
		}

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			ComparisonStatus comparisonStatus = ComparisonStatus.Equal;
			// Text goes through SqlComparator.PlsqlDifferent, using the comparison's owner mapping
			// and state, rather than a plain != on the two strings.
			TextDifferent = SqlComparator.PlsqlDifferent(base.ObjectInSource.Text, base.ObjectInTarget.Text, this.Comparison.OwnerMapping, state);
			EditionableDifferent = (base.ObjectInSource.Editionable != base.ObjectInTarget.Editionable);
			CCFlagsDifferent = Utils.AreCCFlagsDifferent(base.ObjectInSource.CCFlags, base.ObjectInTarget.CCFlags, state);
			// Any single flag is enough. For example, identical text and CCFlags but a differing
			// Editionable still yields Different.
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
