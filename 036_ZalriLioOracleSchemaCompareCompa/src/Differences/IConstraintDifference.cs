using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	/// <summary>
	/// Represents a comparison of one or more objects
	/// </summary>
	public interface IConstraintDifference : IDifference, IHasParentSchemaObjectDifference
	{
		/// <summary>
		/// The constraints names are not equal.
		/// </summary>
		bool NameDifferent { get; }

		/// <summary>
		/// Does the object differ by enabled?
		/// </summary>
		bool EnabledDifferent { get; }
		/// <summary>
		/// Does the object differ by deferrable?
		/// </summary>
		bool DeferrableDifferent { get; }

		/// <summary>
		/// Does the object differ by deferred?
		/// </summary>
		bool DeferredDifferent { get; }

		/// <summary>
		/// Does the object differ by rely?
		/// </summary>
		bool RelyDifferent { get; }

		/// <summary>
		///Does the object differ by validated?
		/// </summary>
		bool ValidatedDifferent { get; }

		/// <summary>
		/// The object in the source model, if it exists
		/// </summary>
		IConstraint ObjectInSource { get; }

		/// <summary>
		/// The object in the target model, if it exists
		/// </summary>
		IConstraint ObjectInTarget { get; }

	}
}
