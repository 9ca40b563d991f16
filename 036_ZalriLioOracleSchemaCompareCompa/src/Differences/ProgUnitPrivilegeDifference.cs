/*
 * Compares two program-unit privileges on Role, ObjectName and PrivilegeType using plain
 * inequality. Unlike PrivilegeDifference, no owner mapping or column gating is applied. If any
 * flag is set the result is Different.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof (IProgUnitPrivilege))]
    public sealed class ProgUnitPrivilegeDifference : ObjectDifference<IProgUnitPrivilege>
    {
        internal ProgUnitPrivilegeDifference(DatabaseComparison comparison, IProgUnitPrivilege source, IProgUnitPrivilege target)
            : base(comparison, source, target)
        {
        }

        public bool RoleDifferent { get; private set; }

        public bool ObjectNameDifferent { get; private set; }

        public bool PrivilegeTypeDifferent { get; private set; }

        /// <summary>
        /// The status starts Equal and only changes when one of the three flags is true, so no
        /// other status can be returned.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var s = ComparisonStatus.Equal;
            RoleDifferent = ObjectInSource.Role != ObjectInTarget.Role;
            ObjectNameDifferent = ObjectInSource.ObjectName != ObjectInTarget.ObjectName;
            PrivilegeTypeDifferent = ObjectInSource.PrivilegeType != ObjectInTarget.PrivilegeType;
            if (s == ComparisonStatus.Equal && (RoleDifferent || ObjectNameDifferent || PrivilegeTypeDifferent))
            {
                s = ComparisonStatus.Different;
            }
            return s;
        }

        /// <summary>
        /// Sets all three flags without comparing. CompareTargetProperties below does the same.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            RoleDifferent = true;
            ObjectNameDifferent = true;
            PrivilegeTypeDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            RoleDifferent = true;
            ObjectNameDifferent = true;
            PrivilegeTypeDifferent = true;
        }
    }
}
