/*
 * Compares a role privilege grant between source and target on three properties: the role, the
 * admin option and the common setting. CompareProperties sets one flag per property and returns
 * Different when any flag is set, otherwise Equal. Both one-sided hooks set every flag true.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IRolePrivilege))]
    public sealed class RolePrivilegeDifference : ObjectDifference<IRolePrivilege>
    {
        internal RolePrivilegeDifference(DatabaseComparison comparison, IRolePrivilege source, IRolePrivilege target)
            : base(comparison, source, target)
        {
        }

        public bool RoleDifferent { get; private set; }
        public bool AdminOptionDifferent { get; private set; }
        public bool CommonDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus s = ComparisonStatus.Equal;
            RoleDifferent = ObjectInSource.Role != ObjectInTarget.Role;
            AdminOptionDifferent = ObjectInSource.AdminOption != ObjectInTarget.AdminOption;
            CommonDifferent = ObjectInSource.Common != ObjectInTarget.Common;

            // Each flag is filled before this check, so every flag holds its own result. An equal
            // Role with a differing AdminOption still yields Different, with only
            // AdminOptionDifferent true.
            return RoleDifferent || AdminOptionDifferent || CommonDifferent ? ComparisonStatus.Different : s;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            RoleDifferent = true;
            AdminOptionDifferent = true;
            CommonDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            RoleDifferent = true;
            AdminOptionDifferent = true;
            CommonDifferent = true;
        }
    }
}
