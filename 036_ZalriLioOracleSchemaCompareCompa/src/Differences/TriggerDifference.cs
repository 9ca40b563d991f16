/*
 * Records which properties differ between a pair of trigger objects and reduces them to a single
 * ComparisonStatus. CompareProperties fills six flags from direct comparisons or helper calls and
 * moves the status to Different if any flag is set. It then hands the status by reference to
 * BothComparison, which can only raise it further. The two one-sided overrides skip comparison
 * altogether and mark six flags true without reading either object.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[ComparisonExclusion("BaseObjectType")]
	[ComparisonMethod("Text", PropertyComparator.Plsql)]
	[ComparisonMethod("BaseObjectSchema", PropertyComparator.Schema)]
	[ComparisonMethod("CCFlags", PropertyComparator.Custom, "Utils.AreCCFlagsDifferent")]
	[Difference(typeof(ITrigger))]
	public sealed class TriggerDifference : SchemaObjectDifference<ITrigger>
	{
		/// <summary>
		/// Each flag below is assigned again on every CompareProperties call, so no value carries
		/// over from an earlier run.
		/// </summary>
		public bool EnabledDifferent
		{
			get;
			private set;
		}

		public bool BaseObjectSchemaDifferent
		{
			get;
			private set;
		}

		public bool BaseObjectNameDifferent
		{
			get;
			private set;
		}

		/// <summary>
		/// Set only in BothComparison. It is false whenever either side's BaseObjectType is null,
		/// so a missing value never counts as a difference.
		/// </summary>
		public bool BaseObjectTypeDifferent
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

		internal TriggerDifference(DatabaseComparison comparison, ITrigger source, ITrigger target) : base(comparison, source, target)
		{
		}

		/// <summary>
		/// Takes the status by reference so it can only move it to Different, never back to Equal.
		/// The editionable check runs before the null guard, so it is recorded even when the base
		/// object types cannot be compared.
		/// </summary>
		private void BothComparison(ComparisonState state, ref ComparisonStatus s)
		{
			this.EditionableDifferent = (((IEditionable)base.ObjectInSource).Editionable != ((IEditionable)base.ObjectInTarget).Editionable);
			if (this.EditionableDifferent)
			{
				s = ComparisonStatus.Different;
			}
			// Example: if the source type is TABLE and the target type is null, the flag becomes
			// false and s is left as it was.
			if (base.ObjectInSource.BaseObjectType == null || base.ObjectInTarget.BaseObjectType == null)
			{
				this.BaseObjectTypeDifferent = false;
				return;
			}
			this.BaseObjectTypeDifferent = (base.ObjectInSource.BaseObjectType != base.ObjectInTarget.BaseObjectType);
			if (this.BaseObjectTypeDifferent)
			{
				s = ComparisonStatus.Different;
			}
		}

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			ComparisonStatus result = ComparisonStatus.Equal;
			this.EnabledDifferent = (base.ObjectInSource.Enabled != base.ObjectInTarget.Enabled);
			// Schema names go through Utils.SchemasDiffer with the comparison rather than plain
			// inequality, matching the Schema comparator declared on the class.
			this.BaseObjectSchemaDifferent = Utils.SchemasDiffer(base.Comparison, base.ObjectInSource.BaseObjectSchema, base.ObjectInTarget.BaseObjectSchema);
			this.BaseObjectNameDifferent = (base.ObjectInSource.BaseObjectName != base.ObjectInTarget.BaseObjectName);
			// Trigger text is compared as PL/SQL using the comparison's owner mapping. The casts
			// throw InvalidCastException unless the trigger objects implement these interfaces.
			this.TextDifferent = SqlComparator.PlsqlDifferent(((IPLSQLObject)base.ObjectInSource).Text, ((IPLSQLObject)base.ObjectInTarget).Text, base.Comparison.OwnerMapping, state);
			this.EditionableDifferent = (((IEditionable)base.ObjectInSource).Editionable != ((IEditionable)base.ObjectInTarget).Editionable);
			this.CCFlagsDifferent = Utils.AreCCFlagsDifferent(((IPLSQLCCFlags)base.ObjectInSource).CCFlags, ((IPLSQLCCFlags)base.ObjectInTarget).CCFlags, state);
			if (result == ComparisonStatus.Equal && (this.EnabledDifferent || this.BaseObjectSchemaDifferent || this.BaseObjectNameDifferent || this.TextDifferent || this.EditionableDifferent || this.CCFlagsDifferent))
			{
				result = ComparisonStatus.Different;
			}
			// Runs after the OR check, so a base object type mismatch, which that list leaves out,
			// can still turn an Equal result into Different.
			this.BothComparison(state, ref result);
			return result;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			this.EnabledDifferent = true;
			this.BaseObjectSchemaDifferent = true;
			this.BaseObjectNameDifferent = true;
			this.TextDifferent = true;
			this.EditionableDifferent = true;
			this.CCFlagsDifferent = true;
		}

		protected override void CompareTargetProperties(ComparisonState state)
		{
			this.EnabledDifferent = true;
			this.BaseObjectSchemaDifferent = true;
			this.BaseObjectNameDifferent = true;
			this.TextDifferent = true;
			this.EditionableDifferent = true;
			this.CCFlagsDifferent = true;
		}
	}
}
