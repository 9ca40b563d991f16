#nullable enable
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Captures the differences between two <see cref="ISystemPrivilege"/> objects.
    /// </summary>
    [Difference(typeof(ISystemPrivilege))]
    public sealed class SystemPrivilegeDifference : ObjectDifference<ISystemPrivilege>
    {
        /// <summary>
        /// Created only through the comparison. When one side is missing, only the matching
        /// one-sided method below sets the flags.
        /// </summary>
        internal SystemPrivilegeDifference(DatabaseComparison comparison, ISystemPrivilege source, ISystemPrivilege target)
            : base(comparison, source, target)
        {
        }

        #region Properties which represent whether there are any differences

        /// <summary>
        /// Determines whether the <see cref="ISystemPrivilege.AdminOption"/> differs between the two objects.
        /// </summary>
        public bool AdminOptionDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISystemPrivilege.Common"/> differs between the two objects.
        /// </summary>
        public bool CommonDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISystemPrivilege.PrivilegeType"/> differs between the two objects.
        /// </summary>
        public bool PrivilegeTypeDifferent { get; private set; }

        #endregion

        #region Property Comparison Methods

        /// <summary>
        /// Performs the comparison of properties to determine whether differences exist and stores those differences.
        /// </summary>
        /// <param name="state">The state of the comparison.</param>
        /// <returns>A <see cref="ComparisonStatus"/> value indicating whether any differences were found.</returns>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Stays Equal unless one of the three flags below is set. These checks ignore the
            // comparison options entirely.
            ComparisonStatus result = ComparisonStatus.Equal;

            // Determine whether/not the adminoptions are different.
            AdminOptionDifferent = ObjectInSource.AdminOption != ObjectInTarget.AdminOption;

            // Determine whether/not the commons are different.
            CommonDifferent = ObjectInSource.Common != ObjectInTarget.Common;

            // Determine whether/not the privilegetypes are different.
            PrivilegeTypeDifferent = ObjectInSource.PrivilegeType != ObjectInTarget.PrivilegeType;

            // Check if any of the properties are different and so we can differ.
            if (result == ComparisonStatus.Equal)
            {
                // Any single differing setting makes the privilege Different. For example, the
                // same privilege granted with the admin option in the source and without it in the
                // target is reported Different.
                if (AdminOptionDifferent
                     || CommonDifferent
                     || PrivilegeTypeDifferent
                    )
                {
                    result = ComparisonStatus.Different;
                }
            }

            // Return the result of the comparison.
            return result;
        }

        /// <summary>
        /// Stores the result of the comparison where the object exists in the source but not in the target.
        /// </summary>
        /// <param name="state">The state of the comparison.</param>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            // For a privilege present only in the source, every setting is reported as different.
            AdminOptionDifferent = true;
            CommonDifferent = true;
            PrivilegeTypeDifferent = true;
        }

        /// <summary>
        /// Stores the result of the comparison where the object exists in the target but not in the source.
        /// </summary>
        /// <param name="state">The state of the comparison.</param>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            // This mirrors the source-only case. Every flag property must be set here too, or it
            // would read false for a missing privilege.
            AdminOptionDifferent = true;
            CommonDifferent = true;
            PrivilegeTypeDifferent = true;
        }

        #endregion
    }
}
