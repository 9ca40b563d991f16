/*
 * Groups schema equality differences into top-level summary rows, each with nested source and
 * target item trees for display. A difference whose location holds a single context becomes a
 * standalone row. Longer locations are grouped under their second context, and the contexts after
 * it are walked recursively to build matching source and target child nodes, with the difference's
 * own values as the leaves. The change type comes from which side is empty. Only modifications are
 * highlighted, and free-text ones also carry per-row diff markings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;

namespace ZalriLio.SqlServer.SharedGUI.Model.Schema
{
	public static class SummaryViewItemBuilder
	{
		public static IEnumerable<TopLevelSummaryItem> CreateSummaryItems(IEnumerable<EqualityDifference> equalityDifferences)
		{
			// Materialized once because the input is enumerated several times below.
			var enumerable = equalityDifferences.ToArray();
			// Builds one top-level row per distinct second context, so locations [A, B, C] and [A,
			// B, D] both group under B.
			var topLevelSummaryItems = enumerable.Where(IsSubObjectDifference).Select(GetHighestLevelContext).Distinct().Select(ToTopLevelItem).ToArray();

			// This query is lazy, but it runs over the array, so it is evaluated when the caller
			// enumerates the result.
			var equalityDifference2 = enumerable.Where(x => HasNoProperties(x)).Select(ToTopLevelItem);
			foreach (var difference in enumerable.Where(x => IsSubObjectDifference(x)))
			{
				// Single needs exactly one row whose name and both side values equal the
				// difference's second context, and throws otherwise.
				var topLevelSummaryItem = topLevelSummaryItems.Single(x=> Equals(x, GetHighestLevelContext(difference)));
				// The first two contexts are skipped, so for [A, B, C] the recursion starts at C
				// and places the difference's values beneath a C node.
				AddItemsForDifference(topLevelSummaryItem.SourceItems, topLevelSummaryItem.TargetItems, difference, topLevelSummaryItem.ChangeType, difference.Location.AsQueryable().Skip(2));
			}

			// Single-context rows come first, followed by the grouped rows.
			return equalityDifference2.Concat(topLevelSummaryItems);
		}

		private static bool HasNoProperties(EqualityDifference difference)
		{
			return difference.Location.Count() == 1;
		}

		private static EqualityDifference.Context GetHighestLevelContext(EqualityDifference difference)
		{
			return difference.Location.ElementAt(1);
		}

		private static bool IsSubObjectDifference(EqualityDifference difference)
		{
			return difference.Location.Count() > 1;
		}

		private static void AddItemsForDifference(ICollection<SummaryItem> sourceItems, ICollection<SummaryItem> targetItems, EqualityDifference difference, ChangeType topLevelChangeType, IQueryable<EqualityDifference.Context> location)
		{
			if (!location.Any()){//this signifies that we've got to the lowest level in the provided difference.
				// A leaf is highlighted only when both its top-level row and the leaf itself are
				// modifications, so values under an added or deleted object stay plain.
				var shouldHighlight = topLevelChangeType == ChangeType.Modification && GetChangeType(difference) == ChangeType.Modification;
				var addedItem = new SummaryItem(CreateSourceValue(difference, shouldHighlight));
				var deletedItem = new SummaryItem(CreateTargetValue(difference, shouldHighlight));
				sourceItems.Add(addedItem);
				targetItems.Add(deletedItem);
				return;
			}

			//otherwise create the next layer of summary items
			var context = location.First();
			// Reusing a node pair at the same position with the same name and side values merges
			// differences that share a path.
			var matchingPair = sourceItems.Zip(targetItems, (s, t) => new { Source = s, Target = t }).FirstOrDefault(p => SourceEquals(p.Source, context) && TargetEquals(p.Target, context));
			var matchingAdded = matchingPair?.Source;
			var matchingDeleted = matchingPair?.Target;
			if (matchingAdded == null || matchingDeleted == null)
			{
				// Intermediate nodes are highlighted from their own context alone, regardless of
				// the top-level change type.
				var contextChangeType = GetChangeType(context);
				var shouldHighlight = contextChangeType == ChangeType.Modification;
				matchingAdded =  new SummaryItem(new SummaryItemValue(context.Name, context.SourceValue, shouldHighlight));
				matchingDeleted = new SummaryItem(new SummaryItemValue(context.Name, context.TargetValue, shouldHighlight));
				sourceItems.Add(matchingAdded);
				targetItems.Add(matchingDeleted);
			}

			// Recurses into the chosen pair's children with the rest of the path; each call
			// consumes one context until the leaf branch is reached.
			AddItemsForDifference(matchingAdded.Items, matchingDeleted.Items, difference, topLevelChangeType, location.Skip(1));
		}

		private static bool Equals(TopLevelSummaryItem item, EqualityDifference.Context context)
		{
			// Both sides must match, which is how a sub-object difference finds its grouping row.
			return item.SourceValue.Name == context.Name
			       && item.TargetValue.Name == context.Name
			       && item.SourceValue.Value == context.SourceValue
			       && item.TargetValue.Value == context.TargetValue;
		}

		private static bool TargetEquals(SummaryItem item, EqualityDifference.Context context)
		{
			return item.Value.Name == context.Name
			       && item.Value.Value == context.TargetValue;
		}

		private static bool SourceEquals(SummaryItem item, EqualityDifference.Context context)
		{
			return item.Value.Name == context.Name
			       && item.Value.Value == context.SourceValue;
		}

		private static TopLevelSummaryItem ToTopLevelItem(EqualityDifference.Context context)
		{
			// Grouping rows are never highlighted themselves; only their descendants can be.
			var sourceValue = new SummaryItemValue(context.Name, context.SourceValue, false);
			var targetValue = new SummaryItemValue(context.Name, context.TargetValue, false);
			var changeType = GetChangeType(context);

			return new TopLevelSummaryItem(sourceValue, targetValue, Enumerable.Empty<SummaryItem>(), Enumerable.Empty<SummaryItem>(), changeType);
		}

		private static ChangeType GetChangeType(EqualityDifference.Context context)
		{
			// Source is checked first, so a context empty on both sides counts as a deletion. For
			// example, source "" with target "x" is a deletion, and source "x" with target null is
			// an addition.
			if (string.IsNullOrEmpty(context.SourceValue))
				return ChangeType.Deletion;
			if (string.IsNullOrEmpty(context.TargetValue))
				return ChangeType.Addition;

			return ChangeType.Modification;
		}

		private static TopLevelSummaryItem ToTopLevelItem(EqualityDifference difference)
		{
			var changeType = GetChangeType(difference);
			// A standalone row is highlighted only when both sides have values.
			var shouldHighlight = changeType == ChangeType.Modification;

			var sourceValue = CreateSourceValue(difference, shouldHighlight);
			var targetValue = CreateTargetValue(difference, shouldHighlight);
			var type = GetChangeType(difference);
			return new TopLevelSummaryItem(sourceValue, targetValue, Enumerable.Empty<SummaryItem>(), Enumerable.Empty<SummaryItem>(), type);
		}

		private static SummaryItemValue CreateSourceValue(EqualityDifference difference, bool shouldHighlight)
		{

			// Free-text modifications are diffed on at most the first 200 characters of each side.
			// The displayed value still keeps the full text, paired with the left-side row
			// markings.
			if (difference.IsFreeText && shouldHighlight)
			{
				var leftValueString = ((object)difference.SourceValue)?.ToString().Truncate(200);
				var rightValueString = ((object)difference.TargetValue)?.ToString().Truncate(200);
				var rowDifference = RowDifferenceGenerator.GenerateDifferences(leftValueString, rightValueString);
				return new FreeTextSummaryItemValue(difference.Name, ((object)difference.SourceValue)?.ToString(), rowDifference.LeftValues);
			}

			return new SummaryItemValue(difference.Name, ((object)difference.SourceValue)?.ToString(), shouldHighlight);
		}

		private static SummaryItemValue CreateTargetValue(EqualityDifference difference, bool shouldHighlight)
		{
			if (difference.IsFreeText && shouldHighlight)
			{
				var leftValueString = ((object)difference.SourceValue)?.ToString().Truncate(200);
				var rightValueString = ((object)difference.TargetValue)?.ToString().Truncate(200);
				var rowDifference = RowDifferenceGenerator.GenerateDifferences(leftValueString, rightValueString);
				// Repeats the same diff as the source side but keeps the right-side markings.
				return new FreeTextSummaryItemValue(difference.Name, ((object)difference.TargetValue)?.ToString(),rowDifference.RightValues);
			}

			return new SummaryItemValue(difference.Name, ((object)difference.TargetValue)?.ToString(), shouldHighlight);
		}

		private static ChangeType GetChangeType(EqualityDifference difference)
		{
			// Casting to object lets a null value yield null instead of calling ToString, and
			// IsNullOrEmpty then treats it as empty.
			if (string.IsNullOrEmpty(((object)difference.SourceValue)?.ToString()))
				return ChangeType.Deletion;
			if (string.IsNullOrEmpty(((object)difference.TargetValue)?.ToString()))
				return ChangeType.Addition;

			return ChangeType.Modification;
		}
	}
}
