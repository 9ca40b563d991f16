using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	/// <summary>
	///   Holds the result of comparison between two <see cref="ISystemPrivilege" /> objects.
	/// </summary>
	[Difference(typeof(ISystemPrivilege))]
	public sealed class SystemPrivilegeDifference : ObjectDifference<ISystemPrivilege>
	{
		internal SystemPrivilegeDifference(DatabaseComparison comparison, ISystemPrivilege source, ISystemPrivilege target)
			: base(comparison, source, target)
		{
		}

		#region Comparison Results

		/// <summary>
		///   True if the "with admin option" flags of the two privileges do not match.
		/// </summary>
		public bool AdminOptionDifferent { get; private set; }

		/// <summary>
		///   True if the "common" flags of the two privileges do not match.
		/// </summary>
		public bool CommonDifferent { get; private set; }

		/// <summary>
		///   True if the privilege types of the two privileges do not match.
		/// </summary>
		public bool PrivilegeTypeDifferent { get; private set; }

		#endregion

		/// <summary>
		///   Determines whether the properties of the two items being compared are equal or not.
		/// </summary>
		/// <returns>A <see cref="ComparisonStatus" /> indicating the result of the comparison.</returns>
		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var status = ComparisonStatus.Equal;

			// All three fields are compared unconditionally; no user option affects privilege
			// comparison.
			AdminOptionDifferent = ObjectInSource.AdminOption != ObjectInTarget.AdminOption;
			CommonDifferent = ObjectInSource.Common != ObjectInTarget.Common;
			PrivilegeTypeDifferent = ObjectInSource.PrivilegeType != ObjectInTarget.PrivilegeType;

			if (status == ComparisonStatus.Equal)
			{
				// If any one of the admin option, common or privilege type flags is set, the
				// privilege is reported as Different.
				if (AdminOptionDifferent || CommonDifferent || PrivilegeTypeDifferent)
				{
					status = ComparisonStatus.Different;
				}
			}

			return status;
		}

		/// <summary>
		///   Marks all properties of a source-only item as different.
		/// </summary>
		protected override void CompareSourceProperties(ComparisonState state)
		{
			// A privilege present only in the source is flagged in every field.
			AdminOptionDifferent = true;
			CommonDifferent = true;
			PrivilegeTypeDifferent = true;
		}

		/// <summary>
		///   Marks all properties of a target-only item as different.
		/// </summary>
		protected override void CompareTargetProperties(ComparisonState state)
		{
			// A privilege present only in the target is flagged in every field, the same as a
			// source-only one.
			AdminOptionDifferent = true;
			CommonDifferent = true;
			PrivilegeTypeDifferent = true;
		}
	}
}
