/*
 * Flags which attributes of a role privilege differ between a source and a target grant: the role,
 * the admin option and the common setting. CompareProperties compares each attribute and returns
 * Different if any of them differs, otherwise Equal. The one-sided methods read neither object and
 * mark all three flags true.
 */
namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	using System;
	
	using ZalriLio.Oracle.SchemaCompare.ObjectModel;
		
	/// <summary>
	/// Represents difference between two <see cref="IRolePrivilege"/> objects.
	/// </summary>
	[DifferenceAttribute(typeof(IRolePrivilege))]
	public sealed class RolePrivilegeDifference : ObjectDifference<IRolePrivilege>
	{		
		/// <summary>
		/// creates instance of <see cref="RolePrivilegeDifference"/>
		/// </summary>
		/// <param name="comparison">Comparison session</param>
		/// <param name="source">Instance in source model</param>
		/// <param name="target">Instance in  target model</param>
		internal RolePrivilegeDifference(DatabaseComparison comparison, IRolePrivilege source, IRolePrivilege target)
			: base(comparison, source, target)
		{
		}
		
        public bool RoleDifferent { get; private set; }
        public bool AdminOptionDifferent { get; private set; }
        public bool CommonDifferent { get; private set; }
		
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus result = ComparisonStatus.Equal;
            RoleDifferent = ObjectInSource.Role != ObjectInTarget.Role;
            // AdminOption and Common are read through the PrivilegeBase.IBothOptions interface, so
            // both objects must implement it; if either does not, the cast throws
            // InvalidCastException.
            AdminOptionDifferent = ((PrivilegeBase.IBothOptions)ObjectInSource).AdminOption != ((PrivilegeBase.IBothOptions)ObjectInTarget).AdminOption;
            CommonDifferent = ((PrivilegeBase.IBothOptions)ObjectInSource).Common != ((PrivilegeBase.IBothOptions)ObjectInTarget).Common;
            if (result == ComparisonStatus.Equal)
            {
                // A grant with the same role and admin option but a different common setting still
                // gives Different.
                if (RoleDifferent || AdminOptionDifferent || CommonDifferent )
                {
                    result = ComparisonStatus.Different;
                }
            }
            return result;
        }
		
        protected override void CompareSourceProperties(ComparisonState state)
        {
            // All three flags are set in one chained assignment, and neither object is read.
            RoleDifferent = AdminOptionDifferent = CommonDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            RoleDifferent = AdminOptionDifferent = CommonDifferent = true;
        }
	}
}
