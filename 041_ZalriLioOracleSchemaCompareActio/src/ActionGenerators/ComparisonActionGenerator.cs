/*
 * Splits a sequence of differences into create, modify and drop work by comparison status, for
 * generators whose differences hold a source object and a target object. AddActions walks the
 * input once and hands each run of same-status differences to the matching abstract hook.
 * GetSourceObjects and GetTargetObjects let subclasses turn a batch into the objects on one side.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	internal abstract class ComparisonActionGenerator<TObj, TDiff> : ActionGenerator<TDiff> where TDiff : DifferenceBase<TObj>
	{
		protected abstract void AddCreateActions(IEnumerable<TDiff> differences, ActionState state);

		protected abstract void AddModifyActions(IEnumerable<TDiff> differences, ActionState state);

		protected abstract void AddDropActions(IEnumerable<TDiff> differences, ActionState state);

		protected override void AddActions(IEnumerable<TDiff> differences, ActionState state)
		{
			// Runs are cut only where the status changes, so input order decides the batches. For
			// example, OnlyInSource, OnlyInSource, Different, OnlyInSource gives AddCreateActions
			// with two, AddModifyActions with one, then AddCreateActions with one. Null entries
			// are skipped and do not break a run. Leading Equal entries are batched under the
			// starting Equal status and then ignored.
			ComparisonStatus comparisonStatus = ComparisonStatus.Equal;
			List<TDiff> list = new List<TDiff>();
			foreach (TDiff tdiff in differences)
			{
				if (tdiff != null)
				{
					if (comparisonStatus != tdiff.ComparisonStatus)
					{
						if (list.Count > 0)
						{
							this.AddDifferences(list, comparisonStatus, state);
							list = new List<TDiff>();
						}
						comparisonStatus = tdiff.ComparisonStatus;
					}
					list.Add(tdiff);
				}
			}
			if (list.Count > 0)
			{
				this.AddDifferences(list, comparisonStatus, state);
			}
		}

		/// <summary>
		/// OnlyInTarget leaves the switch and falls through to the drop call below. Equal, Unknown
		/// and any other status produce nothing.
		/// </summary>
		private void AddDifferences(IEnumerable<TDiff> diffs, ComparisonStatus status, ActionState state)
		{
			switch (status)
			{
			case ComparisonStatus.OnlyInSource:
				this.AddCreateActions(diffs, state);
				return;
			case ComparisonStatus.Different:
				this.AddModifyActions(diffs, state);
				return;
			case ComparisonStatus.OnlyInTarget:
				break;
			case ComparisonStatus.Equal:
			case ComparisonStatus.Unknown:
				return;
			default:
				return;
			}
			this.AddDropActions(diffs, state);
		}

		/// <summary>
		/// Deferred: the input is read again on each enumeration, yielding one source object per
		/// difference.
		/// </summary>
		protected static IEnumerable<TObj> GetSourceObjects(IEnumerable<TDiff> differences)
		{
			foreach (TDiff diff in differences)
			{
				yield return diff.ObjectInSource;
			}
			yield break;
		}

		protected static IEnumerable<TObj> GetTargetObjects(IEnumerable<TDiff> differences)
		{
			foreach (TDiff diff in differences)
			{
				yield return diff.ObjectInTarget;
			}
			yield break;
		}
	}
}
