/*
 * Compares one ILM policy between source and target, looking only at whether it is enabled. It
 * also offers helper predicates that classify the change from the presence and Enabled state of
 * each side. For example, a source that is enabled with a disabled target gives NeedsToBeEnabled.
 * A target with no source gives NeedsToBeDeleted.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison.SemanticEquals;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	[Difference(typeof (IIlmPolicy))]
	public class IlmPolicyDifference : ObjectDifference<IIlmPolicy>
	{
		public IlmPolicyDifference(DatabaseComparison comparison, IIlmPolicy source, IIlmPolicy target)
			: base(comparison, source, target)
		{
		}

		public bool NeedsToBeEnabled()
		{
			return ObjectInSource != null && ObjectInTarget != null && ObjectInSource.Enabled && !ObjectInTarget.Enabled;
		}

		public bool NeedsToBeDisabled()
		{
			return ObjectInSource != null && ObjectInTarget != null && !ObjectInSource.Enabled && ObjectInTarget.Enabled;
		}

		public bool NeedsToBeDeleted()
		{
			return ObjectInSource == null && ObjectInTarget != null;
		}

		/// <summary>
		/// Private helper shared by the two creation predicates: the policy exists in the source
		/// but not the target.
		/// </summary>
		bool NeedsToBeCreated()
		{
			return ObjectInSource != null && ObjectInTarget == null;
		}

		public bool NeedsToBeCreatedEnabled()
		{
			return NeedsToBeCreated() && ObjectInSource.Enabled;
		}

		public bool NeedsToBeCreatedDisabled()
		{
			return NeedsToBeCreated() && !ObjectInSource.Enabled;
		}

		/// <summary>
		/// True whenever both sides exist and the source is enabled, whatever the target state; it
		/// is not limited to a changed Enabled value.
		/// </summary>
		public bool NeedsToBeReEnabledIfAllDisabled()
		{
			return ObjectInSource != null && ObjectInTarget != null && ObjectInSource.Enabled;
		}

		public bool EnabledDifferent { get; private set; }

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var status = ComparisonStatus.Equal;

			// Enabled is the only compared property, so true in the source and false in the target
			// gives Different, and equal values leave Equal.
			EnabledDifferent = ObjectInSource.Enabled != ObjectInTarget.Enabled;

			if (status == ComparisonStatus.Equal && EnabledDifferent)
			{
				status = ComparisonStatus.Different;
			}

			return status;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			EnabledDifferent = true;
		}

		protected override void CompareTargetProperties(ComparisonState state)
		{
			EnabledDifferent = true;
		}
	}
}
