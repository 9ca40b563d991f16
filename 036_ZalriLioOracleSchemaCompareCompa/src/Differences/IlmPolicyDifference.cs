/*
 * Compares an IIlmPolicy between source and target on its Enabled flag alone. It also offers
 * predicates that tell a caller which step the pair calls for: enable, disable, delete, or create
 * enabled or disabled.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IIlmPolicy))]
    public class IlmPolicyDifference : ObjectDifference<IIlmPolicy>
    {
        public IlmPolicyDifference(DatabaseComparison comparison, IIlmPolicy source, IIlmPolicy target) :
            base(comparison, source, target) { }

        /// <summary>
        /// Both sides must exist; this is true only when the source is enabled and the target is
        /// not.
        /// </summary>
        public bool NeedsToBeEnabled()
        {
            return ObjectInSource != null && ObjectInTarget != null && ObjectInSource.Enabled && !ObjectInTarget.Enabled;
        }
        
        public bool NeedsToBeDisabled()
        {
            return ObjectInSource != null && ObjectInTarget != null && !ObjectInSource.Enabled && ObjectInTarget.Enabled;
        }

        /// <summary>
        /// True when the policy is present only in the target.
        /// </summary>
        public bool NeedsToBeDeleted()
        {
            return ObjectInSource == null && ObjectInTarget != null;
        }

        /// <summary>
        /// This check is shared by the two create predicates, which then split on the source's
        /// Enabled value.
        /// </summary>
        private bool NeedsToBeCreated()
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
        /// Unlike NeedsToBeEnabled, this ignores the target's state: any enabled source that has a
        /// target qualifies.
        /// </summary>
        public bool NeedsToBeReEnabledIfAllDisabled()
        {
            return ObjectInSource != null && ObjectInTarget != null && ObjectInSource.Enabled;
        }

        public bool EnabledDifferent
        {
            get;
            private set;
        }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus r = ComparisonStatus.Equal;
            // Enabled is the only attribute compared, and no option gates it.
            EnabledDifferent = ObjectInSource.Enabled != ObjectInTarget.Enabled;

            if (r == ComparisonStatus.Equal && EnabledDifferent)
            {
                r = ComparisonStatus.Different;
            }

            return r;
        }

        /// <summary>
        /// A policy present on one side only always counts as differing in Enabled.
        /// </summary>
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
