/*
 * Pairs up schema objects, columns and plain lists from two sides of a schema comparison and
 * records a difference object for each pair or unpaired item. Each collection method matches side
 * 1 to side 2 by key, or by schema and name translated through an owner mapping. It then hands
 * each pair, or a lone object with an empty partner, to CompareObjects. CompareObjects builds a
 * difference through the caller's constructor, adds it to the caller's list, runs its Compare and
 * folds its status into a running parent status. That status starts Equal and can only flip to
 * Different. Column comparison can also pair leftovers by a similarity score built on FuzzyMatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.Logging;
using IDatabaseObject = ZalriLio.Oracle.SchemaCompare.ObjectModel.IDatabaseObject;
using ITable = ZalriLio.Oracle.SchemaCompare.ObjectModel.ITable;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	internal static class Utils
	{
		/// <summary>
		/// Only schema1 is translated through OwnerMapping before comparing. Example: with mapping
		/// A→B, (A, B) gives false and (A, A) gives true. With no mapping for A, it is a plain
		/// ordinal compare. Both null is not a difference; exactly one null is.
		/// </summary>
		public static bool SchemasDiffer(DatabaseComparison comparison, string schema1, string schema2)
		{
			if (schema1 == null && schema2 == null)
				return false;
			if (schema1 == null || schema2 == null)
				return true;
			string source_schema2;
			return comparison.OwnerMapping.TryGetValue(schema1, out source_schema2) ? source_schema2 != schema2 : schema1 != schema2;
		}

		public static IMessageLogger Log { get; } = LogManager.GetLogger("Comparison");

		/// <summary>
		/// Matches on the object's own name as well as its schema, both translated through
		/// ownerMapping. Side-1 objects that GetNameAndSchemaIn2 rejects are not compared at all.
		/// Every side-2 object left unmatched is reported alone through the trailing loop.
		/// </summary>
		public static ComparisonStatus CompareDatabaseLevelObjectCollections<T, TDiff>(
			IDictionary<string, string> ownerMapping,
			ISchemaObjectCollection<T> objIn1,
			ISchemaObjectCollection<T> objIn2,
			ICollection<TDiff> diffs,
			Func<T, T, TDiff> ctor,
			ComparisonState state)
			where T : class, ISchemaObject where TDiff : DifferenceBase<T>
		{
			ComparisonStatus parentStatus = ComparisonStatus.Equal;
			// Starts with every side-2 object; each one paired below is removed, so what is left
			// is only in side 2.
			HashSet<T> objectsLeft = new HashSet<T>(objIn2);
			HashSet<string> mappedOwners = new HashSet<string>(ownerMapping.Values);
			foreach (T objectIn1 in objIn1)
			{
				string objectNameToFind;
				string objectOwnerToFind;
				// A true result means the object sits under a mapping target rather than a mapping
				// source, so it is skipped.
				if (!GetNameAndSchemaIn2(objectIn1, ownerMapping, mappedOwners, out objectNameToFind, out objectOwnerToFind))
				{
					T objectIn2;
					// The lookup result is not checked; the pair is compared with whatever
					// objectIn2 holds, and only a non-null match is taken out of objectsLeft.
					objIn2.TryGetValue(objectOwnerToFind, objectNameToFind, out objectIn2);
					CompareObjects(objectIn1, objectIn2, diffs, ctor, state, true, ref parentStatus);
					if (objectIn2 != null)
						objectsLeft.Remove(objectIn2);
				}
			}
			foreach (T objectIn2 in objectsLeft)
				CompareObjects(default(T), objectIn2, diffs, ctor, state, true, ref parentStatus);
			return parentStatus;
		}

		/// <summary>
		/// Returns true to mean "skip this object". The name and the schema each go through the
		/// same rule: a mapping key is translated to its value; a value that is a mapping target
		/// but not a key causes a skip; anything else is kept as is. Example: with {A→B}, an object
		/// named A in schema X looks for B in X, while an object named B is skipped with owner set
		/// to null.
		/// </summary>
		private static bool GetNameAndSchemaIn2<T>(
			T i1,
			IDictionary<string, string> ownerMapping,
			ICollection<string> mappedOwners,
			out string name,
			out string owner)
			where T : class, ISchemaObject
		{
			if (!ownerMapping.TryGetValue(i1.Name, out name))
			{
				if (mappedOwners.Contains(i1.Name))
				{
					owner = null;
					return true;
				}
				name = i1.Name;
			}
			if (!ownerMapping.TryGetValue(i1.Schema, out owner))
			{
				if (mappedOwners.Contains(i1.Schema))
					return true;
				owner = i1.Schema;
			}
			return false;
		}

		/// <summary>
		/// Compare the objects in the two collections. Separate objects into groups based on key. Then pass groups to <see cref="M:ZalriLio.Oracle.SchemaCompare.Comparison.Utils.CompareObjects``2(``0,``0,System.Collections.Generic.ICollection{``1},System.Func{``0,``0,``1},ZalriLio.Oracle.SchemaCompare.Comparison.ComparisonState,System.Boolean,ZalriLio.Oracle.SchemaCompare.Comparison.ComparisonStatus@)" />.
		/// </summary>
		public static ComparisonStatus CompareCollections<TColl, TDiff>(
			IKeyedCollection<TColl> objIn1,
			IKeyedCollection<TColl> objIn2,
			ICollection<TDiff> diffs,
			Func<TColl, TColl, TDiff> ctor,
			ComparisonState state)
			where TColl : class
			where TDiff : DifferenceBase<TColl>
		{
			// Includes every object, keys both sides with objIn1.GetKey and uses no rated
			// matching.
			return CompareCollections(objIn1, objIn2, diffs, ctor, _ => true, state);
		}

		/// <summary>
		/// Compare the objects in the two collections. Separate objects into groups based on key. Then pass groups to <see cref="M:ZalriLio.Oracle.SchemaCompare.Comparison.Utils.CompareObjects``2(``0,``0,System.Collections.Generic.ICollection{``1},System.Func{``0,``0,``1},ZalriLio.Oracle.SchemaCompare.Comparison.ComparisonState,System.Boolean,ZalriLio.Oracle.SchemaCompare.Comparison.ComparisonStatus@)" />.
		/// </summary>
		public static ComparisonStatus CompareCollections<TColl, TDiff>(
			IKeyedCollection<TColl> objIn1,
			IKeyedCollection<TColl> objIn2,
			ICollection<TDiff> diffs,
			Func<TColl, TColl, TDiff> ctor,
			Converter<TColl, object> getKey,
			ComparisonState state)
			where TColl : class
			where TDiff : DifferenceBase<TColl>
		{
			return CompareCollections(objIn1, objIn2, diffs, ctor, _ => true, getKey, null, state);
		}

		/// <summary>
		/// Compare the objects in the two collections. Separate objects into groups based on key. Then pass groups to <see cref="M:ZalriLio.Oracle.SchemaCompare.Comparison.Utils.CompareObjects``2(``0,``0,System.Collections.Generic.ICollection{``1},System.Func{``0,``0,``1},ZalriLio.Oracle.SchemaCompare.Comparison.ComparisonState,System.Boolean,ZalriLio.Oracle.SchemaCompare.Comparison.ComparisonStatus@)" />.
		/// </summary>
		public static ComparisonStatus CompareCollections<TColl, TDiff>(
			IKeyedCollection<TColl> objIn1,
			IKeyedCollection<TColl> objIn2,
			ICollection<TDiff> diffs,
			Func<TColl, TColl, TDiff> ctor,
			Converter<TColl, object> getKey,
			Func<TColl, TColl, uint> ratedMatch,
			ComparisonState state)
			where TColl : class
			where TDiff : DifferenceBase<TColl>
		{
			return CompareCollections(objIn1, objIn2, diffs, ctor, _ => true, getKey, ratedMatch, state);
		}

		/// <summary>
		/// Compare the objects in the two collections. Separate objects into groups based on key. Then pass groups to <see cref="M:ZalriLio.Oracle.SchemaCompare.Comparison.Utils.CompareObjects``2(``0,``0,System.Collections.Generic.ICollection{``1},System.Func{``0,``0,``1},ZalriLio.Oracle.SchemaCompare.Comparison.ComparisonState,System.Boolean,ZalriLio.Oracle.SchemaCompare.Comparison.ComparisonStatus@)" />.
		/// </summary>
		public static ComparisonStatus CompareCollections<TColl, TDiff>(
			IKeyedCollection<TColl> objIn1,
			IKeyedCollection<TColl> objIn2,
			ICollection<TDiff> diffs,
			Func<TColl, TColl, TDiff> ctor,
			Predicate<TColl> includeObject,
			ComparisonState state)
			where TColl : class
			where TDiff : DifferenceBase<TColl>
		{
			// The first collection's GetKey is used for both sides, so both collections must
			// produce comparable keys.
			return CompareCollections(objIn1, objIn2, diffs, ctor, includeObject, new Converter<TColl, object>(objIn1.GetKey), (Func<TColl, TColl, uint>)null, state);
		}

		/// <summary>
		/// Works in three passes: exact key matches, then optional rated matching of the leftovers,
		/// then reporting whatever is still unmatched. includeObject filters only which pairs get
		/// compared. An excluded object still takes part in matching, so it is neither reported
		/// alone nor paired with anything else.
		/// </summary>
		private static ComparisonStatus CompareCollections<TColl, TDiff>(
			IKeyedCollection<TColl> objIn1,
			IKeyedCollection<TColl> objIn2,
			ICollection<TDiff> diffs,
			Func<TColl, TColl, TDiff> ctor,
			Predicate<TColl> includeObject,
			Converter<TColl, object> getKey,
			Func<TColl, TColl, uint> getMatchRating,
			ComparisonState state)
			where TColl : class
			where TDiff : DifferenceBase<TColl>
		{
			ComparisonStatus parentStatus = ComparisonStatus.Equal;
			// Dictionary.Add throws if two side-2 objects produce the same non-null key.
			Dictionary<object, TColl> dictionary = new Dictionary<object, TColl>(objIn2.Count);
			Set<TColl> unmatchedIn2 = new Set<TColl>();
			Set<TColl> unmatchedIn1 = new Set<TColl>();
			foreach (TColl collIn1 in objIn2)
			{
				// Objects with a null key can never be found by key, so they go straight to the
				// unmatched side-2 set.
				object key = getKey(collIn1);
				if (key != null)
					dictionary.Add(key, collIn1);
				else
					unmatchedIn2.Add(collIn1);
			}
			foreach (TColl objIn in objIn1)
			{
				object key;
				TColl matchIn2;
				// The key is removed once matched, so a second side-1 object with the same key
				// finds nothing and falls into unmatchedIn1.
				if ((object)(key = getKey(objIn)) != null && dictionary.TryGetValue(key, out matchIn2))
				{
					if (includeObject(objIn) && (matchIn2 == null || includeObject(matchIn2)))
						CompareObjects(objIn, matchIn2, diffs, ctor, state, true, ref parentStatus);
					if (matchIn2 != null)
						dictionary.Remove(key);
				}
				else
					unmatchedIn1.Add(objIn);
			}
			// Side-2 objects whose keys no side-1 object claimed join the null-key ones as
			// candidates for rated matching.
			foreach (TColl dcReduced in dictionary.Values)
				unmatchedIn2.Add(dcReduced);
			// The candidate with the highest rating wins; only a strictly greater rating replaces
			// it, so on equal ratings the earlier candidate stays. Example: ratings 3, 7, 7 choose
			// the first 7. A rating of 0 can never be chosen, so a side-1 object with no positive
			// rating is compared against nothing. uint.MaxValue stops the search immediately as a
			// certain match.
			if (getMatchRating != null)
			{
				foreach (TColl col1 in unmatchedIn1)
				{
					uint maxRating = 0;
					TColl col2 = default(TColl);
					foreach (TColl col3 in unmatchedIn2)
					{
						uint matchRating = getMatchRating(col1, col3);
						if (matchRating == uint.MaxValue)
						{
							col2 = col3;
							break;
						}
						if (matchRating > maxRating)
						{
							col2 = col3;
							maxRating = matchRating;
						}
					}
					if (includeObject(col1) && (col2 == null || includeObject(col2)))
						CompareObjects(col1, col2, diffs, ctor, state, true, ref parentStatus);
					// Removing the chosen candidate stops two side-1 objects from claiming the
					// same side-2 object.
					if (col2 != null)
						unmatchedIn2.Remove(col2);
				}
			}
			else
			{
				// Without a rating function, every side-1 object that missed its key is reported
				// as present only in side 1.
				foreach (TColl colIn1 in unmatchedIn1)
				{
					if (includeObject(colIn1))
						CompareObjects(colIn1, default(TColl), diffs, ctor, state, true, ref parentStatus);
				}
			}
			foreach (TColl colIn2 in unmatchedIn2)
			{
				if (includeObject(colIn2))
					CompareObjects(default(TColl), colIn2, diffs, ctor, state, true, ref parentStatus);
			}
			return parentStatus;
		}

		/// <summary>
		/// A null difference from the constructor means nothing is recorded. When performComparison
		/// is false, the difference is still added but Compare is not run and parentStatus is left
		/// unchanged.
		/// </summary>
		private static void CompareObjects<TObj, TDiff>(
			TObj objIn1,
			TObj objIn2,
			ICollection<TDiff> diffs,
			Func<TObj, TObj, TDiff> objectComparer,
			ComparisonState state,
			bool performComparison,
			ref ComparisonStatus parentStatus)
			where TDiff : DifferenceBase<TObj>
		{
			TDiff diff = objectComparer(objIn1, objIn2);
			if ((object)diff == null)
				return;
			diffs.Add(diff);
			if (!performComparison)
				return;
			diff.Compare(state);
			SetParentComparisonStatus(diff, ref parentStatus);
		}

		/// <summary>
		/// Pairs columns with fuzzy matching but skips Compare, so the differences only record the
		/// pairing and the returned status stays Equal.
		/// </summary>
		public static ComparisonStatus MapColumns(
			DatabaseComparison comparison,
			IOrderedKeyedCollection<IColumn> objIn1,
			IOrderedKeyedCollection<IColumn> objIn2,
			ICollection<ColumnDifference> diffs,
			ComparisonState state)
		{
			return CompareColumns(comparison, objIn1, objIn2, diffs, false, true, state);
		}

		public static ComparisonStatus CompareColumns(
			DatabaseComparison comparison,
			IOrderedKeyedCollection<IColumn> objIn1,
			IOrderedKeyedCollection<IColumn> objIn2,
			ICollection<ColumnDifference> diffs,
			bool allowFuzzyMatching,
			ComparisonState state)
		{
			return CompareColumns(comparison, objIn1, objIn2, diffs, true, allowFuzzyMatching, state);
		}

		/// <summary>
		/// Only user-generated columns take part on either side; other columns are neither paired
		/// nor reported. With fuzzy matching, exact key matches are taken first and the leftovers
		/// are then paired by rating. Without it, columns are paired by key alone in the first
		/// collection's order.
		/// </summary>
		private static ComparisonStatus CompareColumns(
			DatabaseComparison comparison,
			IOrderedKeyedCollection<IColumn> objIn1,
			IOrderedKeyedCollection<IColumn> objIn2,
			ICollection<ColumnDifference> diffs,
			bool performComparison,
			bool allowFuzzyMatching,
			ComparisonState state)
		{
			ComparisonStatus parentStatus = ComparisonStatus.Equal;
			Dictionary<object, IColumn> dictionary = new Dictionary<object, IColumn>(objIn2.Count);
			Func<IColumn, bool> isUserColumn = c => c != null && c.UserGenerated;
			Func<IColumn, IColumn, ColumnDifference> createDiff = (s, t) => new ColumnDifference(comparison, s, t);
			Func<IColumn, IColumn, IIndexConstraint, IIndexConstraint, uint> rateMatch = null;
			if (allowFuzzyMatching)
				rateMatch = FuzzyColumnMatch;
			foreach (IColumn objectIn2 in (IEnumerable<IColumn>)objIn2)
			{
				// Side-2 columns are keyed with objIn1.GetKey so both sides share one key scheme;
				// a duplicate key makes Dictionary.Add throw.
				if (isUserColumn(objectIn2))
					dictionary.Add(objIn1.GetKey(objectIn2), objectIn2);
			}
			if (rateMatch != null)
			{
				// The owning tables are read from the first column on each side, and their primary
				// keys feed the rating.
				ITable parent1 = !(objIn1.Count > 0) ? (ITable)null : objIn1[0]?.Parent as ITable;
				ITable parent2 = !(objIn2.Count > 0) ? (ITable)null : objIn2[0]?.Parent as ITable;
				IIndexConstraint primaryKey1 = null;
				IIndexConstraint primaryKey2 = null;
				if (parent1 != null && parent2 != null)
				{
					primaryKey1 = ((IHasConstraints)parent1).IndexConstraints.FirstOrDefault(i => i.PrimaryKey);
					primaryKey2 = ((IHasConstraints)parent2).IndexConstraints.FirstOrDefault(i => i.PrimaryKey);
					// If the two primary keys have different column counts, key positions are not
					// comparable, so neither key is passed to the rating.
					if (primaryKey1 != null && primaryKey2 != null && primaryKey1.Columns.Count != primaryKey2.Columns.Count)
					{
						primaryKey1 = null;
						primaryKey2 = null;
					}
				}
				List<IColumn> colList = new List<IColumn>();
				foreach (IColumn col1 in (IEnumerable<IColumn>)objIn1)
				{
					if (isUserColumn(col1))
					{
						IColumn col2 = null;
						object key = objIn1.GetKey(col1);
						IColumn objectIn2;
						if (dictionary.TryGetValue(key, out objectIn2))
							col2 = objectIn2;
						if (col2 == null)
							colList.Add(col1);
						else
						{
							CompareObjects(col1, col2, diffs, createDiff, state, performComparison, ref parentStatus);
							dictionary.Remove(objIn1.GetKey(col2));
						}
					}
				}
				// Because ratings of at least bestRating replace the current best, the later of
				// two equal ratings wins and tied is set. Example: 5, 9, 9 ends tied, so col1
				// stays unmatched; 0, 5 ends not tied. If every candidate rates 0, the result
				// counts as tied and no pair is made.
				foreach (IColumn col1 in colList)
				{
					IColumn col2 = null;
					bool tied = false;
					uint bestRating = 0;
					foreach (IColumn col3 in dictionary.Values)
					{
						uint partialRating = rateMatch(col1, col3, primaryKey1, primaryKey2);
						if (partialRating >= bestRating)
						{
							tied = partialRating == bestRating;
							col2 = col3;
							bestRating = partialRating;
						}
					}
					if (tied)
						col2 = null;
					CompareObjects(col1, col2, diffs, createDiff, state, performComparison, ref parentStatus);
					if (col2 != null)
						dictionary.Remove(objIn1.GetKey(col2));
				}
			}
			else
			{
				for (int index = 0; index < objIn1.Count; ++index)
				{
					IColumn col1 = objIn1[index];
					if (isUserColumn(col1))
					{
						object key = objIn1.GetKey(col1);
						IColumn col2;
						if (dictionary.TryGetValue(key, out col2))
						{
							CompareObjects(col1, col2, diffs, createDiff, state, performComparison, ref parentStatus);
							dictionary.Remove(key);
						}
						else
							CompareObjects(col1, null, diffs, createDiff, state, performComparison, ref parentStatus);
					}
				}
			}
			// Side-2 user columns that neither pass claimed are reported as present only in side
			// 2.
			foreach (IColumn col in dictionary.Values)
				CompareObjects(null, col, diffs, createDiff, state, performComparison, ref parentStatus);
			return parentStatus;
		}

		/// <summary>Rate the similarity between two columns. High number being more similar.</summary>
		private static uint FuzzyColumnMatch(IColumn col1, IColumn col2, IIndexConstraint primaryKey1, IIndexConstraint primaryKey2)
		{
			if (col1.UserGenerated != col2.UserGenerated || col1.Virtual != col2.Virtual)
				return 0;
			uint nameRating = FuzzyMatch(col1.Name, col2.Name);
			// IDs only count when both are positive. Different IDs need a name rating of at least
			// 50; equal IDs raise it by 10%.
			if (col1.ColumnID > 0 && col2.ColumnID > 0)
			{
				if (col1.ColumnID != col2.ColumnID)
				{
					if (nameRating < 50U)
						return 0;
				}
				else
					nameRating = (uint)(nameRating * 1.1);
			}
			// When nullability, expression, type, length or XML flag differ, the name rating is
			// returned unweighted if above 25, otherwise 0.
			if (col1.Nullable != col2.Nullable || col1.Expression != col2.Expression || col1.Datatype.OracleType != col2.Datatype.OracleType || col1.Datatype.Length != col2.Datatype.Length || col1.Datatype.IsXML != col2.Datatype.IsXML)
			{
				if (nameRating > 25U)
					return nameRating;
				return 0;
			}
			bool samePrimaryKeyPosition = false;
			if (primaryKey1 != null && primaryKey2 != null)
				samePrimaryKeyPosition = primaryKey1.Columns.IndexOf(col1.Name) == primaryKey2.Columns.IndexOf(col2.Name);
			uint weightedRating;
			// A name rating of 12 or less scores 0. Above that, it is multiplied by 1.5, or by 2
			// when both columns hold the same position in their primary keys. Any exception from
			// that arithmetic yields uint.MaxValue.
			if (nameRating > 12U)
			{
				try
				{
					weightedRating = samePrimaryKeyPosition ? nameRating * 2U : (uint)(nameRating * 1.5);
				}
				catch
				{
					weightedRating = uint.MaxValue;
				}
			}
			else
				return 0;
			return weightedRating;
		}

		/// <summary>
		/// Pairs objects by schema, translated through ownerMapping, and by unchanged name. Objects
		/// whose schema is a mapping target but not a key are skipped. Leftover side-2 objects are
		/// reported alone.
		/// </summary>
		public static ComparisonStatus CompareSchemaObjectCollections<TColl, TDiff>(
			IDictionary<string, string> ownerMapping,
			bool allowIgnoreObjectNames,
			ISchemaObjectCollection<TColl> objIn1,
			ISchemaObjectCollection<TColl> objIn2,
			ICollection<TDiff> diffs,
			Func<TColl, TColl, TDiff> ctor,
			ComparisonState state)
			where TColl : class, ISchemaObject
			where TDiff : DifferenceBase<TColl>
		{
			ComparisonStatus parentStatus = ComparisonStatus.Equal;
			Set<TColl> remainingIn2 = new Set<TColl>(objIn2);
			// Double quotes are trimmed from both keys and values. This builds a new dictionary,
			// so the caller's mapping is untouched; two keys that become equal after trimming make
			// ToDictionary throw.
			ownerMapping = ownerMapping.ToDictionary<KeyValuePair<string, string>, string, string>(x => x.Key.Trim('"'), x => x.Value.Trim('"'));
			Set<string> mappedOwners = new Set<string>();
			foreach (KeyValuePair<string, string> keyValuePair in (IEnumerable<KeyValuePair<string, string>>)ownerMapping)
				mappedOwners.Add(keyValuePair.Value);
			foreach (TColl objectIn1 in objIn1)
			{
				string targetSchema;
				if (!ownerMapping.TryGetValue(objectIn1.Schema, out targetSchema))
				{
					if (mappedOwners.Contains(objectIn1.Schema))
						continue;
					targetSchema = objectIn1.Schema;
				}
				TColl objectIn2;
				objIn2.TryGetValue(targetSchema, objectIn1.Name, out objectIn2);
				// When names may be ignored, each remaining side-2 object whose name does not
				// exist in side 1 under this schema gets a trial Compare. The first one comparing
				// Equal becomes the partner. Trial differences are discarded, and the chosen pair
				// is compared again below.
				if (allowIgnoreObjectNames && state.Options[Option.IgnoreObjectNames] && (object)objectIn2 == null)
				{
					TColl i1Local = objectIn1;
					foreach (TColl o in remainingIn2.Where(o => !objIn1.Contains(i1Local.Schema, o.Name)))
					{
						TDiff diff = ctor(objectIn1, o);
						diff.Compare(state);
						if (diff.ComparisonStatus == ComparisonStatus.Equal)
						{
							objectIn2 = o;
							break;
						}
					}
				}
				CompareObjects(objectIn1, objectIn2, diffs, ctor, state, true, ref parentStatus);
				if ((object)objectIn2 != null)
					remainingIn2.Remove(objectIn2);
			}
			foreach (TColl objectIn2 in remainingIn2)
				CompareObjects(default(TColl), objectIn2, diffs, ctor, state, true, ref parentStatus);
			return parentStatus;
		}

		public static void CompareOnlyInOneCollection<TColl, TDiff>(
			IEnumerable<TColl> objs,
			ICollection<TDiff> diffs,
			Func<TColl, TDiff> ctor,
			ComparisonState state)
			where TColl : class
			where TDiff : DifferenceBase<TColl>
		{
			CompareOnlyInOneCollection(objs, diffs, ctor, _ => true, state);
		}

		/// <summary>
		/// Each included object gets a one-sided difference that is added before Compare runs.
		/// Unlike CompareObjects, the constructor's result is not checked for null and no status is
		/// returned.
		/// </summary>
		public static void CompareOnlyInOneCollection<TColl, TDiff>(
			IEnumerable<TColl> objs,
			ICollection<TDiff> diffs,
			Func<TColl, TDiff> ctor,
			Predicate<TColl> include,
			ComparisonState state)
			where TColl : class
			where TDiff : DifferenceBase<TColl>
		{
			foreach (TColl tcoll in objs)
			{
				if (include(tcoll))
				{
					TDiff tdiff = ctor(tcoll);
					diffs.Add(tdiff);
					tdiff.Compare(state);
				}
			}
		}

		public static bool CollectionsEqual<T>(IList<T> listIn1, IList<T> listIn2) where T : IEquatable<T>
		{
			return CollectionsEqual(listIn1, listIn2, EqualityComparer<T>.Default.Equals);
		}

		/// <summary>
		/// Tuple equality compares components, so two lists of equal tuples in the same order are
		/// equal.
		/// </summary>
		public static bool CollectionsEqual<TU, TV>(this IList<Tuple<TU, TV>> listIn1, IList<Tuple<TU, TV>> listIn2)
		{
			return CollectionsEqual(listIn1, listIn2, EqualityComparer<Tuple<TU, TV>>.Default.Equals);
		}

		/// <summary>
		/// Order-sensitive element-by-element comparison. Two nulls are equal; one null or a count
		/// mismatch is not. Example: [1,2] vs [2,1] is false.
		/// </summary>
		public static bool CollectionsEqual<T>(IList<T> listIn1, IList<T> listIn2, Func<T, T, bool> eq)
		{
			if (listIn1 == null && listIn2 == null)
				return true;
			if (listIn1 == null || listIn2 == null || listIn1.Count != listIn2.Count)
				return false;
			using (IEnumerator<T> enumerator1 = listIn1.GetEnumerator())
			{
				using (IEnumerator<T> enumerator2 = listIn2.GetEnumerator())
				{
					while (enumerator1.MoveNext() && enumerator2.MoveNext())
					{
						if (!eq(enumerator1.Current, enumerator2.Current))
							return false;
					}
				}
			}
			return true;
		}

		internal static bool AreCCFlagsDifferent(string sourceValue, string targetValue, ComparisonState state)
		{
			// Ordinal and case-insensitive: "ab" and "AB" are not different, and two nulls are not
			// different.
			return !string.Equals(sourceValue, targetValue, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Compares in list order through CollectionsEqual, with no sorting.
		/// </summary>
		public static bool CollectionsEquivalent<T>(IList<T> listIn1, IList<T> listIn2) where T : IEquatable<T>
		{
			return CollectionsEqual(listIn1, listIn2, EqualityComparer<T>.Default.Equals);
		}

		public static bool CollectionsEquivalent<T>(IList<T> listIn1, IList<T> listIn2, IEqualityComparer<T> eq)
		{
			return CollectionsEqual(listIn1, listIn2, eq.Equals);
		}

		/// <summary>
		/// Compares two collections of sortable types to determine whether they contain the same elements. This does not take ordering into account, so sorts both collections before comparing.
		/// </summary>
		public static bool CollectionsEquivalent<T>(IList<T> listIn1, IList<T> listIn2, Func<T, T, bool> eq) where T : IEquatable<T>
		{
			// Sorts copies with the default ordering before the order-sensitive comparison, so
			// [2,1] and [1,2] are equivalent. OrderBy throws on a null list.
			return CollectionsEqual(listIn1.OrderBy(x => x).ToList(), listIn2.OrderBy(x => x).ToList(), eq);
		}

		public static void SetParentComparisonStatus(IDifference subDiff, ref ComparisonStatus parentStatus)
		{
			SetParentComparisonStatus(subDiff.ComparisonStatus, ref parentStatus);
		}

		public static void SetParentComparisonStatus(ComparisonStatus childStatus, ref ComparisonStatus parentStatus)
		{
			SetParentComparisonStatus(childStatus != ComparisonStatus.Equal, ref parentStatus);
		}

		/// <summary>
		/// One lock shared by every caller, so all status updates across threads are serialized.
		/// </summary>
		private static readonly object s_StatusLock = new object();

		public static void SetParentComparisonStatus(bool different, ref ComparisonStatus parentStatus)
		{
			lock (s_StatusLock)
			{
				// The status only ever moves from Equal to Different. Example: Equal plus a
				// differing child gives Different, while Different plus an equal child stays
				// Different.
				if (parentStatus != ComparisonStatus.Equal || !different)
					return;
				parentStatus = ComparisonStatus.Different;
			}
		}

		/// <summary>
		/// Exact match scores 100000, a case-insensitive match 95000, and s1 contained in s2 after
		/// uppercasing 90000. Containment is checked in one direction only. Anything else gets a
		/// run-based score far below those bands. Two null strings score 100000.
		/// </summary>
		internal static uint FuzzyMatch(string s1, string s2)
		{
			if ((s1 == s2))
				return 100000;
			s1 = s1.ToUpper();
			s2 = s2.ToUpper();
			if ((s1 == s2))
				return 95000;
			if (s2.Contains(s1))
				return 90000;
			long runScore = 0L;
			// Every start position in s1 is tried against every start position in s2. A common run
			// of n characters adds 1+4+…+n², so longer shared stretches dominate. Example: "ABX"
			// vs "ABY" collects 5 from AB and 1 from B, so 6*20/9 gives 13.
			for (int index1 = 0; index1 < s1.Length; ++index1)
			{
				int s1Position = index1;
				for (int index3 = 0; index3 < s2.Length; ++index3)
				{
					int s2Position = index3;
					long runLength = 0L;
					while (s1Position < s1.Length && s2Position < s2.Length)
					{
						// Spaces in either string are stepped over without ending the run or
						// adding to the score.
						if ((s1[s1Position] == ' '))
						{
							++s1Position;
						}
						else
						{
							if ((s2[s2Position] == ' '))
								++s2Position;
							else if ((s1[s1Position] == s2[s2Position]))
							{
								++runLength;
								runScore += runLength * runLength;
								++s1Position;
								++s2Position;
							}
							else
								break;
						}
					}
				}
			}
			// Scales the summed squared run lengths to the product of both lengths. Example: "AB"
			// vs "AXB" has runs of 1 for A and B, so runScore is 2, then 2*20/(2*3) = 6. Scores stay
			// far below the 90000 band of exact and containment matches. An empty s1 with a
			// different s2 is caught by the containment test above, but an empty s2 with a
			// non-empty s1 divides by zero here.
			runScore = runScore * 20L / (s1.Length * s2.Length);
			return (uint)runScore;
		}

		public static bool CompareIgnoringLineBreak(string x, string y)
		{
			// Both CR and LF are skipped anywhere on either side, so "a\r\nb", "a\nb" and "ab" are
			// all equal. Trailing breaks are ignored too. Two nulls are equal; one null is not.
			string lineBreakChars = "\r\n";
			if ((x == y))
				return true;
			if (x == null || y == null)
				return false;
			int xIndex = 0;
			int yIndex = 0;
			while (true)
			{
				while (xIndex < x.Length && lineBreakChars.IndexOf(x[xIndex]) != -1)
					++xIndex;
				while (yIndex < y.Length && lineBreakChars.IndexOf(y[yIndex]) != -1)
					++yIndex;
				// After skipping breaks, x ending means equality only if y has also ended.
				if (xIndex >= x.Length)
					return yIndex >= y.Length;
				if (yIndex >= y.Length)
					return false;
				if (x[xIndex] != y[yIndex])
					return false;
				++xIndex;
				++yIndex;
			}
		}
	}
}
