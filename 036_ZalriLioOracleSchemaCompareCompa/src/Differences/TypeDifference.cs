/*
 * Computes which of four properties differ between two type objects and collapses them into a
 * single ComparisonStatus. Both the specification text and the body are compared as PL/SQL using
 * the comparison's owner mapping. The edition flag and the CCFlags use plain inequality. The
 * one-sided overrides mark all four flags true without reading either object.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[ComparisonMethod("Text", PropertyComparator.Plsql)]
	[ComparisonMethod("PLSQLBody", PropertyComparator.Plsql)]
	[Difference(typeof(IType))]
	public sealed class TypeDifference : SchemaObjectDifference<IType>
	{
		public bool PLSQLBodyDifferent
		{
			get;
			private set;
		}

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

		internal TypeDifference(DatabaseComparison comparison, IType source, IType target) : base(comparison, source, target)
		{
		}

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			ComparisonStatus result = ComparisonStatus.Equal;
			// The body is compared separately from Text, so a change confined to the body still
			// yields Different. The casts throw InvalidCastException if the objects lack these
			// interfaces.
			this.PLSQLBodyDifferent = SqlComparator.PlsqlDifferent(((IPLSQLObjectWithBody)base.ObjectInSource).PLSQLBody, ((IPLSQLObjectWithBody)base.ObjectInTarget).PLSQLBody, base.Comparison.OwnerMapping, state);
			this.TextDifferent = SqlComparator.PlsqlDifferent(((IPLSQLObject)base.ObjectInSource).Text, ((IPLSQLObject)base.ObjectInTarget).Text, base.Comparison.OwnerMapping, state);
			this.EditionableDifferent = (((IEditionable)base.ObjectInSource).Editionable != ((IEditionable)base.ObjectInTarget).Editionable);
			// Uses plain != on CCFlags rather than the Utils.AreCCFlagsDifferent helper that the
			// trigger comparison calls, so any inequality counts as a difference.
			this.CCFlagsDifferent = (((IPLSQLCCFlags)base.ObjectInSource).CCFlags != ((IPLSQLCCFlags)base.ObjectInTarget).CCFlags);
			// Any one of the four flags is enough. For example, identical text with differing
			// Editionable values gives Different.
			if (result == ComparisonStatus.Equal && (this.PLSQLBodyDifferent || this.TextDifferent || this.EditionableDifferent || this.CCFlagsDifferent))
			{
				result = ComparisonStatus.Different;
			}
			return result;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			this.PLSQLBodyDifferent = true;
			this.TextDifferent = true;
			this.EditionableDifferent = true;
			this.CCFlagsDifferent = true;
		}

		protected override void CompareTargetProperties(ComparisonState state)
		{
			this.PLSQLBodyDifferent = true;
			this.TextDifferent = true;
			this.EditionableDifferent = true;
			this.CCFlagsDifferent = true;
		}
	}
}
