/*
 * Compares a view constraint that exists in the source, the target or both, and records which of
 * its properties differ. When both sides exist, CompareProperties sets one flag per property by
 * comparing the two values and returns Different if any flag is set. It then runs the name
 * comparison, which can further change that status. When only one side exists, the overrides mark
 * every property flag as differing.
 */
using System;
using System.Reflection;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[Difference(typeof(IViewConstraint))]
	[Obfuscation(Exclude = false)]
	public class ViewConstraintDifference : ConstraintDifferenceBase<IViewConstraint>, IConstraintDifference
	{
		internal ViewConstraintDifference(DatabaseComparison comparison, IViewConstraint source, IViewConstraint target)
			: base(comparison, source, target)
		{
		}

		/// <summary>
		/// Explicit interface members expose the typed source and target constraints as IConstraint
		/// for callers that work through IConstraintDifference.
		/// </summary>
		IConstraint IConstraintDifference.ObjectInSource => ObjectInSource;
		IConstraint IConstraintDifference.ObjectInTarget => ObjectInTarget;

		private void BothComparison(ComparisonState state, ref ComparisonStatus s)
		{
			// Receives the status by reference, so the name check can change the result according
			// to the comparison options.
			CompareNames(state.Options, ref s);
		}

		public bool ViewConstraintTypeDifferent { get; private set; }
		public bool EnabledDifferent { get; private set; }
		public bool DeferrableDifferent { get; private set; }

		public bool DeferredDifferent { get; private set; }

		public bool RelyDifferent { get; private set; }

		public bool ValidatedDifferent { get; private set; }


		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var monoStatus = ComparisonStatus.Equal;

			// let's compare every property that could differ.  This includes non-structural
			// bits such as comments that might not end up qualifying this object for
			// difference status - we always want to output this data if we could be
			// returning a ComparisonStatus.Different

			ViewConstraintTypeDifferent = ObjectInSource.ViewConstraintType != ObjectInTarget.ViewConstraintType;
			EnabledDifferent = ObjectInSource.Enabled != ObjectInTarget.Enabled;
			DeferrableDifferent = ObjectInSource.Deferrable != ObjectInTarget.Deferrable;
			DeferredDifferent = ObjectInSource.Deferred != ObjectInTarget.Deferred;
			RelyDifferent = ObjectInSource.Rely != ObjectInTarget.Rely;
			ValidatedDifferent = ObjectInSource.Validated != ObjectInTarget.Validated;

			// monoStatus is still Equal at this point, so any single flag decides the result; for
			// example, if only Rely differs, the status becomes Different.
			if (monoStatus == ComparisonStatus.Equal)
			{
				if (
					ViewConstraintTypeDifferent
					|| EnabledDifferent
					|| DeferrableDifferent
					|| DeferredDifferent
					|| RelyDifferent
					|| ValidatedDifferent)
				{
					monoStatus = ComparisonStatus.Different;
				}
			}


			// Runs after the flag check so the name comparison sees, and may override, the status
			// the flags produced.
			BothComparison(state, ref monoStatus);

			return monoStatus;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			// With no target to compare against, every property counts as differing.
			ViewConstraintTypeDifferent = true;
			EnabledDifferent = true;
			DeferrableDifferent = true;
			DeferredDifferent = true;
			RelyDifferent = true;
			ValidatedDifferent = true;
		}

		// compare an object only in target
		protected override void CompareTargetProperties(ComparisonState state)
		{
			ViewConstraintTypeDifferent = true;
			EnabledDifferent = true;
			DeferrableDifferent = true;
			DeferredDifferent = true;
			RelyDifferent = true;
			ValidatedDifferent = true;
		}

	}

}
