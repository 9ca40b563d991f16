using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Helper functions to deal with comparing two independent lists
	/// </summary>
	static class ListComparisonUtils
	{
		/// <summary>
		/// Compare two lists of items in the model, using keys and a safe get from key function
		/// to compare between the two lists. For example, triggers could be compared by comparing
		/// each trigger's name, and a safe function to get a trigger object from a given name.
		/// </summary>
		public static IEnumerable<EqualityDifference> CompareLists<TSqlObject, TProperty>(IEnumerable<TSqlObject> source, IEnumerable<TSqlObject> target,
			Func<TSqlObject, TProperty> getKeyFromItem, string typeName, ComparisonContext context) where TSqlObject : ISqlComparable
		{
			// Matches by Equals on the keys and takes the first hit, so with duplicate keys every
			// item pairs with the first one that has that key, and a null key matches an item
			// whose key is null.
			Func<IEnumerable<TSqlObject>, TProperty, TSqlObject> getItemFromKey =
				(list, x) => list.FirstOrDefault(y => Equals(x, getKeyFromItem(y)));
			// Materialized once so the repeated lookups below don't re-enumerate the caller's
			// sequences.
			var sourceList = source.ToList();
			var targetList = target.ToList();
			// The display string is the key's ToString, so a null key throws here when a
			// difference is reported.
			return CompareLists(sourceList, targetList, getKeyFromItem, (x => getKeyFromItem(x).ToString()), getItemFromKey, typeName, context);
		}

		/// <summary>
		/// Compare two lists of items in the model, using a safe get from key function
		/// and a display string to compare between the two lists. This version is
		/// more generic, and works more like a query.
		/// </summary>
		public static IEnumerable<EqualityDifference> CompareLists<TSqlObject, TProperty, TCollection>(TCollection sourceList, TCollection targetList,
			Func<TSqlObject, TProperty> getKeyFromItem, Func<TSqlObject, string> getDisplayStringFromItem,
			Func<TCollection, TProperty, TSqlObject> getItemFromKey, string typeName, ComparisonContext context)
			where TSqlObject : ISqlComparable
			where TCollection : IEnumerable<TSqlObject>
		{
			// Lazy iterator: nothing runs until the result is enumerated, and enumerating it twice
			// repeats every lookup and CompareWith call.
			foreach (var item in sourceList)
			{
				var matchingItem = getItemFromKey(targetList, getKeyFromItem(item));
				if (matchingItem != null)
				{
					foreach (var difference in item.CompareWith(matchingItem, context))
					{
						yield return difference;
					}
					continue;
				}
				// Source-only item: the source side has the name and the target side is null.
				yield return new EqualityDifference(typeName, getDisplayStringFromItem(item), null);
			}
			// Each target item is looked up in the source again, so a target whose key matches any
			// source item is never reported as target-only; cost is source count times target
			// count lookups.
			foreach (var item in targetList.Where(x => getItemFromKey(sourceList, getKeyFromItem(x)) == null))
			{
				yield return new EqualityDifference(typeName, null, getDisplayStringFromItem(item));
			}
		}
		/// <summary>
		/// Compare two lists of items in the model, using a safe get mapped item from source item function and target item from source item function,
		/// and a display string to compare between the two lists. This version is
		/// more generic, and works more like a query.
		/// </summary>
		public static IEnumerable<EqualityDifference> CompareListsWithMappings<TSqlObject, TCollection>(TCollection sourceList, TCollection targetList,
			Func<TSqlObject, TSqlObject> getTargetItemFromSource, Func<TSqlObject, TSqlObject> getSourceItemFromTarget,
			Func<TSqlObject, string> getDisplayStringFromItem, string typeName, ComparisonContext context)
			where TSqlObject : ISqlComparable
			where TCollection : IEnumerable<TSqlObject>
		{
			foreach (var item in sourceList)
			{
				var matchingItem = getTargetItemFromSource(item);
				if (matchingItem != null)
				{
					var itemName = getDisplayStringFromItem(item);
					var matchingItemName = getDisplayStringFromItem(matchingItem);

					// The mapping may pair items whose names differ; that is reported as a Name
					// difference, using the options passed through context for the string
					// comparison.
					if (!Utils.IdenticalStrings(itemName, matchingItemName, context.Options))
					{
						yield return new EqualityDifference("Name", itemName, matchingItemName).AddContext(typeName, itemName, matchingItemName);
					}

					foreach (var difference in item.CompareWith(matchingItem, context))
					{
						yield return difference;
					}
					continue;
				}
				yield return new EqualityDifference(typeName, getDisplayStringFromItem(item), null);
			}
			// Target items the reverse mapping cannot place are reported as target-only, even if
			// some source item maps forward to them.
			foreach (var item in targetList.Where(x => getSourceItemFromTarget(x) == null))
			{
				yield return new EqualityDifference(typeName, null, getDisplayStringFromItem(item));
			}
		}

		/// <summary>
		/// Compare two lists of items in the model
		/// </summary>
		public static IEnumerable<EqualityDifference> CompareLists<TObject>(IEnumerable<TObject> sourceList, IEnumerable<TObject> targetList,
			Func<TObject, string> getNameFromItem, Func<IEnumerable<TObject>, TObject, bool> listContainsItem, string typeName)
		{
			// Only reports presence on one side; items found in both lists are not compared
			// further.
			foreach (var item in sourceList.Where(x => !listContainsItem(targetList, x)))
			{
				yield return new EqualityDifference(typeName, getNameFromItem(item), null);
			}
			foreach (var item in targetList.Where(x => !listContainsItem(sourceList, x)))
			{
				yield return new EqualityDifference(typeName, null, getNameFromItem(item));
			}
		}

		/// <summary>
		/// Compare two lists of items in the model, assuming that the order is the same for both lists
		/// </summary>
		public static IEnumerable<EqualityDifference> CompareListsInOrder<TObject>(IEnumerable<TObject> sourceList, IEnumerable<TObject> targetList,
			Func<TObject, TObject, bool> isSameObject, Func<TObject, string> getNameFromItem, string typeName, ComparisonContext context)
			where TObject : ISqlComparable
		{
			using (var sourceListEnumerator = sourceList.GetEnumerator())
			using (var targetListEnumerator = targetList.GetEnumerator())
			{
				while (sourceListEnumerator.MoveNext())
				{
					var sourceItem = sourceListEnumerator.Current;
					// Target ran out first: each remaining source item is source-only.
					if (!targetListEnumerator.MoveNext())
					{
						yield return new EqualityDifference(typeName, getNameFromItem(sourceItem), null);
						continue;
					}
					var matchingItem = targetListEnumerator.Current;
					// A mismatch at one position yields a removal and an addition and does not
					// resynchronize, so one inserted item shifts every later pair. For example,
					// source A,B,C against target X,A,B,C gives four pairs of differences plus C
					// as target-only.
					if (!isSameObject(sourceItem, matchingItem))
					{
						yield return new EqualityDifference(typeName, getNameFromItem(sourceItem), null);
						yield return new EqualityDifference(typeName, null, getNameFromItem(matchingItem));
						continue;
					}
					foreach (var difference in sourceItem.CompareWith(matchingItem, context))
					{
						yield return difference;
					}
				}
				// Source ran out first: whatever is left in the target is target-only.
				while (targetListEnumerator.MoveNext())
				{
					var targetItem = targetListEnumerator.Current;
					yield return new EqualityDifference(typeName, null, getNameFromItem(targetItem));
				}
			}
		}
	}
}
