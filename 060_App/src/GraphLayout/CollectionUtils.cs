/*
 * Provides static helpers over the IObjectCollection family: read-only adapters that present .NET
 * collections as IObjectCollection, searching, sorting, shuffling, rotating and reversing lists,
 * and factories for shared empty, singleton and repeated collections. Most list algorithms take an
 * indexed path when the list is marked IRandomAccessList. Otherwise they walk list iterators and
 * write results back with SetCurrent. Synchronized wrappers run their IObjectCollection, list and
 * map members under Monitor on one lock object, and the range, key, value and sub-map views they
 * return share that lock. Read-only wrappers forward queries and throw NotSupportedException from
 * their mutators, including those on their iterators and entries. The three empty instances are
 * built once in the static constructor, and the class itself has a private constructor.
 */
namespace GraphLayout
{
	using Collections;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Threading;
	using zaldaNia.yFiles.Util;

	internal partial class CollectionUtils
	{
		/// <summary>
		/// Read-only IObjectCollection view over a non-generic ICollection, as returned by
		/// AsCollection. Queries read the wrapped collection on each call, so later changes to that
		/// collection show through the adapter.
		/// </summary>
		private sealed class NonGenericCollectionAdapter : IObjectCollection
		{
			/// <summary>
			/// Held by reference, so the adapter and the caller see the same underlying collection.
			/// </summary>
			private readonly ICollection collection;

			internal NonGenericCollectionAdapter(ICollection source)
			{
				this.collection = source;
			}

			/// <summary>
			/// Every mutator on this adapter throws NotImplementedException, including the explicit
			/// ICollection&lt;object&gt;.Add below.
			/// </summary>
			public bool Add(object item)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public bool AddAll(IObjectCollection other)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public void Clear()
			{
				throw new NotImplementedException("Read-only collection");
			}

			/// <summary>
			/// Does a linear scan using item.Equals(current), so the probe item's Equals decides
			/// equality. A null item takes the second loop, which matches only null elements. Each
			/// enumerator is disposed in a finally block when it implements IDisposable, which a
			/// non-generic IEnumerator is not required to do.
			/// </summary>
			public bool Contains(object item)
			{
				if (item != null)
				{
					IEnumerator enumerator = this.collection.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							object current = enumerator.Current;
							if (item.Equals(current))
							{
								return true;
							}
						}
						return false;
					}
					finally
					{
						IDisposable disposable = enumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}
				IEnumerator enumerator2 = this.collection.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						object current2 = enumerator2.Current;
						if (current2 == null)
						{
							return true;
						}
					}
				}
				finally
				{
					IDisposable disposable2 = enumerator2 as IDisposable;
					if (disposable2 != null)
					{
						disposable2.Dispose();
					}
				}
				return false;
			}

			/// <summary>
			/// Probes each element of other with Contains, which is a full scan each time, so the
			/// cost is the product of the two sizes. An empty other returns true.
			/// </summary>
			public bool ContainsAll(IObjectCollection other)
			{
				IObjectIterator iterator = other.GetIterator();
				while (iterator.HasNext)
				{
					if (!this.Contains(iterator.Next()))
					{
						return false;
					}
				}
				return true;
			}

			public bool Empty
			{
				get
				{
					return this.collection.Count == 0;
				}
			}

			/// <summary>
			/// EnumeratorAdapter turns the MoveNext/Current protocol into HasNext/Next, and its
			/// Remove throws.
			/// </summary>
			public IObjectIterator GetIterator()
			{
				return new EnumeratorAdapter(this.collection.GetEnumerator());
			}

			public bool Remove(object item)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public bool RetainAll(IObjectCollection other)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public bool RemoveAll(IObjectCollection other)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public int GetCount()
			{
				return this.collection.Count;
			}

			/// <summary>
			/// The array is sized from Count before enumeration starts, so enumeration must yield
			/// exactly Count elements.
			/// </summary>
			public object[] ToArray()
			{
				object[] array = new object[this.collection.Count];
				int nextIndex = 0;
				foreach (object current in this.collection)
				{
					array[nextIndex++] = current;
				}
				return array;
			}

			/// <summary>
			/// Reuses target when it is long enough and otherwise allocates a new array of target's
			/// element type with exactly Count slots. If room remains after the last element, that
			/// one slot is set to null and any later slots keep their old values. For a target of
			/// length 5 and 3 elements, slots 0 to 2 are filled, slot 3 becomes null and slot 4 is
			/// untouched.
			/// </summary>
			public Array CopyToTypedArray(Array target)
			{
				if (this.collection.Count > target.Length)
				{
					Type elementType = target.GetType().GetElementType();
					target = UtilityHelpers.CreateJaggedArrayByLengths(elementType, new int[] { this.collection.Count });
				}
				int nextIndex = 0;
				foreach (object current in this.collection)
				{
					target.SetValue(current, nextIndex++);
				}
				if (nextIndex < target.Length)
				{
					target.SetValue(null, nextIndex);
				}
				return target;
			}

			public void CopyTo(Array array, int index)
			{
				this.collection.CopyTo(array, index);
			}

			public int Count
			{
				get
				{
					return this.collection.Count;
				}
			}

			/// <summary>
			/// Reports true to match the throwing mutators.
			/// </summary>
			public bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			public IEnumerator GetEnumerator()
			{
				return this.collection.GetEnumerator();
			}

			/// <summary>
			/// Typed enumeration goes through NonGenericEnumeratorAdapter, while the untyped
			/// GetEnumerator above hands back the wrapped enumerator directly.
			/// </summary>
			IEnumerator<object> IEnumerable<object>.GetEnumerator()
			{
				return new NonGenericEnumeratorAdapter(this.collection.GetEnumerator());
			}

			void ICollection<object>.Add(object item)
			{
				throw new NotImplementedException();
			}

			void ICollection<object>.CopyTo(object[] array, int arrayIndex)
			{
				this.collection.CopyTo(array, arrayIndex);
			}

			public object SyncRoot
			{
				get
				{
					return this;
				}
			}

			public bool IsSynchronized
			{
				get
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Same read-only view as NonGenericCollectionAdapter, but over an ICollection&lt;T&gt;.
		/// AsCollection builds it by reflection after closing the generic type over the discovered
		/// T. Elements are boxed to object as they are read.
		/// </summary>
		internal sealed class GenericCollectionAdapter<T> : IObjectCollection
		{
			private readonly ICollection<T> collection;

			public GenericCollectionAdapter(ICollection<T> source)
			{
				this.collection = source;
			}

			/// <summary>
			/// Every mutator here throws NotImplementedException, as in the non-generic adapter.
			/// </summary>
			public bool Add(object item)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public bool AddAll(IObjectCollection other)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public void Clear()
			{
				throw new NotImplementedException("Read-only collection");
			}

			/// <summary>
			/// Uses the same two-branch search as the non-generic adapter, calling item.Equals on
			/// each boxed element. When T is a value type the null branch finds nothing, because
			/// such an element is never null.
			/// </summary>
			public bool Contains(object item)
			{
				if (item != null)
				{
					IEnumerator<T> enumerator = this.collection.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							T current = enumerator.Current;
							if (item.Equals(current))
							{
								return true;
							}
						}
						return false;
					}
					finally
					{
						if (enumerator != null)
						{
							enumerator.Dispose();
						}
					}
				}
				IEnumerator<T> enumerator2 = this.collection.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						T current2 = enumerator2.Current;
						if (current2 == null)
						{
							return true;
						}
					}
				}
				finally
				{
					if (enumerator2 != null)
					{
						enumerator2.Dispose();
					}
				}
				return false;
			}

			public bool ContainsAll(IObjectCollection other)
			{
				IObjectIterator iterator = other.GetIterator();
				while (iterator.HasNext)
				{
					if (!this.Contains(iterator.Next()))
					{
						return false;
					}
				}
				return true;
			}

			public bool Empty
			{
				get
				{
					return this.collection.Count == 0;
				}
			}

			public IObjectIterator GetIterator()
			{
				return new EnumeratorAdapter(this.collection.GetEnumerator());
			}

			public bool Remove(object item)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public bool RetainAll(IObjectCollection other)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public bool RemoveAll(IObjectCollection other)
			{
				throw new NotImplementedException("Read-only collection");
			}

			public int GetCount()
			{
				return this.collection.Count;
			}

			public object[] ToArray()
			{
				object[] array = new object[this.collection.Count];
				int nextIndex = 0;
				foreach (T current in this.collection)
				{
					object value = current;
					array[nextIndex++] = value;
				}
				return array;
			}

			/// <summary>
			/// Follows the non-generic version: it reuses target or allocates a Count-sized array
			/// of target's element type, then sets the slot after the last element to null when
			/// there is room.
			/// </summary>
			public Array CopyToTypedArray(Array target)
			{
				if (this.collection.Count > target.Length)
				{
					Type elementType = target.GetType().GetElementType();
					target = (object[])UtilityHelpers.CreateJaggedArrayByLengths(elementType, new int[] { this.collection.Count });
				}
				int nextIndex = 0;
				foreach (T current in this.collection)
				{
					object value = current;
					target.SetValue(value, nextIndex++);
				}
				if (nextIndex < target.Length)
				{
					target.SetValue(null, nextIndex);
				}
				return target;
			}

			/// <summary>
			/// Copies element by element with Array.SetValue, starting at index. It does not call
			/// the collection's own CopyTo, so each boxed element only has to be assignable to the
			/// target array's element type.
			/// </summary>
			public void CopyTo(Array array, int index)
			{
				foreach (T current in this.collection)
				{
					array.SetValue(current, index++);
				}
			}

			public int Count
			{
				get
				{
					return this.collection.Count;
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			public IEnumerator GetEnumerator()
			{
				return this.collection.GetEnumerator();
			}

			IEnumerator<object> IEnumerable<object>.GetEnumerator()
			{
				return new GenericEnumeratorAdapter<T>(this.collection.GetEnumerator());
			}

			void ICollection<object>.Add(object item)
			{
				throw new NotImplementedException();
			}

			/// <summary>
			/// Uses the same SetValue loop as CopyTo above, for the typed ICollection&lt;object&gt;
			/// form.
			/// </summary>
			void ICollection<object>.CopyTo(object[] array, int arrayIndex)
			{
				foreach (T current in this.collection)
				{
					array.SetValue(current, arrayIndex++);
				}
			}

			public object SyncRoot
			{
				get
				{
					return this;
				}
			}

			public bool IsSynchronized
			{
				get
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Shared empty instances, created once by the static constructor and also handed out by
		/// GetEmptyList, GetEmptySet and GetEmptyMap.
		/// </summary>
		public static readonly IObjectList EmptyList;

		public static readonly IObjectSet EmptySet;

		public static readonly IMap EmptyMap;

		private CollectionUtils()
		{
		}

		/// <summary>
		/// EmptySet is assigned before EmptyMap, and EmptyMapImpl's key, value and entry views
		/// return EmptySet when they are called.
		/// </summary>
		static CollectionUtils()
		{
			CollectionUtils.EmptyList = new EmptyListImpl();
			CollectionUtils.EmptySet = new EmptySetImpl();
			CollectionUtils.EmptyMap = new EmptyMapImpl();
		}

		/// <summary>
		/// Converts an arbitrary object to an IObjectCollection by checking in this order. An
		/// existing IObjectCollection is returned unchanged. Any non-generic ICollection gets a
		/// NonGenericCollectionAdapter. Otherwise an implemented ICollection&lt;T&gt; is looked up
		/// by reflection. A type such as List&lt;int&gt;, which implements both ICollection and
		/// ICollection&lt;int&gt;, therefore gets the non-generic adapter. Null input, and objects
		/// implementing neither interface, yield null. The null test can come after the two casts
		/// because 'as' yields null for null input.
		/// </summary>
		public static IObjectCollection AsCollection(object source)
		{
			IObjectCollection objectCollection = source as IObjectCollection;
			if (objectCollection != null)
			{
				return objectCollection;
			}
			ICollection collection = source as ICollection;
			if (collection != null)
			{
				return new NonGenericCollectionAdapter(collection);
			}
			if (source == null)
			{
				return null;
			}
			Type type = source.GetType();
			Type collectionInterface = CollectionUtils.FindGenericCollectionInterface(type);
			if (collectionInterface == null)
			{
				return null;
			}
			Type[] genericArguments = collectionInterface.GetGenericArguments();
			Type adapterType = typeof(GenericCollectionAdapter<>).MakeGenericType(genericArguments);
			// The adapter's constructor is found by its single parameter type, the closed
			// ICollection<T>, and is then invoked through reflection.
			ConstructorInfo constructor = adapterType.GetConstructor(new Type[]
			{
				collectionInterface
			});
			return constructor.Invoke(new object[]
			{
				source
			}) as IObjectCollection;
		}

		/// <summary>
		/// Scans interfaces in the order GetInterfaces reports them and returns the first whose
		/// generic definition is ICollection&lt;&gt;, or null if there is none. When a type
		/// implements ICollection&lt;T&gt; for several T, that order decides which T is chosen.
		/// </summary>
		private static Type FindGenericCollectionInterface(Type type)
		{
			Type[] interfaces = type.GetInterfaces();
			for (int i = 0; i < interfaces.Length; i++)
			{
				Type candidate = interfaces[i];
				if (candidate.IsGenericType)
				{
					if (candidate.IsGenericTypeDefinition)
					{
						if (candidate == typeof(ICollection<>))
						{
							return candidate;
						}
					}
					else if (candidate.GetGenericTypeDefinition() == typeof(ICollection<>))
					{
						return candidate;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Searches a list assumed to be sorted ascending by its elements' IComparable order. It
		/// returns the index of a match, or minus the insertion point minus 1 when the key is
		/// absent, so any negative result means not found. The elements, not the key, are cast to
		/// IComparable, and a non-comparable element throws InvalidCastException.
		/// </summary>
		public static int BinarySearch(IObjectList list, object key)
		{
			// An empty list gives -1, which encodes insertion point 0.
			if (list.Empty)
			{
				return -1;
			}
			// Indexed lists get a halving search, while other lists are scanned in order from the
			// front.
			if (list is IRandomAccessList)
			{
				int low = 0;
				int mid = list.Count;
				int high = mid - 1;
				int cmp = -1;
				while (low <= high)
				{
					mid = low + high >> 1;
					// cmp holds the negated element-to-key comparison, so cmp > 0 means the
					// element is smaller than the key and the search moves right.
					if ((cmp = -((IComparable)list.GetElementAt(mid)).CompareTo(key)) > 0)
					{
						low = mid + 1;
					}
					else
					{
						if (cmp == 0)
						{
							return mid;
						}
						high = mid - 1;
					}
				}
				// On exit cmp holds the last comparison at mid. If that element was larger (cmp <
				// 0), the key belongs at mid, giving -mid - 1. If it was smaller, the key belongs
				// at mid + 1, giving -mid - 2. For [10 20 30] and key 25, mid 1 (20) moves low to
				// 2, then mid 2 (30) moves high to 1. The loop ends with cmp < 0 and returns -3,
				// which is insertion point 2.
				return -mid - ((cmp < 0) ? 1 : 2);
			}
			// The sequential path stops at the first element that is not smaller than the key.
			// PreviousIndex is then that element's index, which is either the match or the
			// insertion point.
			IListIterator iterator = list.GetListIterator();
			while (iterator.HasNext)
			{
				int result;
				if ((result = -((IComparable)iterator.Next()).CompareTo(key)) <= 0)
				{
					if (result == 0)
					{
						return iterator.PreviousIndex();
					}
					return -iterator.PreviousIndex() - 1;
				}
			}
			// Every element was smaller than the key, so the insertion point is Count. For 4
			// elements the result is -5.
			return -list.Count - 1;
		}

		/// <summary>
		/// Has the same result contract as BinarySearch, with the order taken from
		/// comparer.Compare(element, key). A null comparer falls back to the elements' IComparable
		/// order.
		/// </summary>
		public static int BinarySearchWithComparer(IObjectList list, object key, IComparer comparer)
		{
			if (comparer == null)
			{
				return CollectionUtils.BinarySearch(list, key);
			}
			if (list.Empty)
			{
				return -1;
			}
			if (list is IRandomAccessList)
			{
				int low = 0;
				int mid = list.Count;
				int high = mid - 1;
				int cmp = -1;
				while (low <= high)
				{
					mid = low + high >> 1;
					if ((cmp = -comparer.Compare(list.GetElementAt(mid), key)) > 0)
					{
						low = mid + 1;
					}
					else
					{
						if (cmp == 0)
						{
							return mid;
						}
						high = mid - 1;
					}
				}
				return -mid - ((cmp < 0) ? 1 : 2);
			}
			IListIterator iterator = list.GetListIterator();
			while (iterator.HasNext)
			{
				int result;
				if ((result = -comparer.Compare(iterator.Next(), key)) <= 0)
				{
					if (result == 0)
					{
						return iterator.PreviousIndex();
					}
					return -iterator.PreviousIndex() - 1;
				}
			}
			return -list.Count - 1;
		}

		/// <summary>
		/// Overwrites the first source.Count positions of destination with source's elements in
		/// order, and positions beyond that keep their values. A shorter destination is rejected up
		/// front with IndexOutOfRangeException.
		/// </summary>
		public static void CopyElements(IObjectList destination, IObjectList source)
		{
			if (destination.Count < source.Count)
			{
				throw new IndexOutOfRangeException();
			}
			IObjectIterator sourceIterator = source.GetIterator();
			IListIterator destinationIterator = destination.GetListIterator();
			while (sourceIterator.HasNext)
			{
				try
				{
					// If the destination iterator runs out anyway, its InvalidOperationException
					// is reported as IndexOutOfRangeException, the same error as the length check.
					destinationIterator.Next();
				}
				catch (InvalidOperationException)
				{
					throw new IndexOutOfRangeException();
				}
				destinationIterator.SetCurrent(sourceIterator.Next());
			}
		}

		/// <summary>
		/// Every slot receives the same reference, so a mutable value ends up shared by all
		/// positions. An empty list is left as it is.
		/// </summary>
		public static void FillWith(IObjectList list, object value)
		{
			IListIterator iterator = list.GetListIterator();
			while (iterator.HasNext)
			{
				iterator.Next();
				iterator.SetCurrent(value);
			}
		}

		/// <summary>
		/// Does a linear scan in the elements' IComparable order. The first element is taken with
		/// no emptiness check, so an empty collection fails with whatever its iterator's Next
		/// throws. best is replaced only by a strictly greater candidate, so among equal maxima the
		/// first one met is returned.
		/// </summary>
		public static object Maximum(IObjectCollection collection)
		{
			IObjectIterator iterator = collection.GetIterator();
			object best = iterator.Next();
			while (iterator.HasNext)
			{
				object candidate = iterator.Next();
				if (((IComparable)best).CompareTo(candidate) < 0)
				{
					best = candidate;
				}
			}
			return best;
		}

		/// <summary>
		/// Runs the same scan as Maximum, using comparer.Compare to order the elements.
		/// </summary>
		public static object MaximumWithComparer(IObjectCollection collection, IComparer comparer)
		{
			IObjectIterator iterator = collection.GetIterator();
			object best = iterator.Next();
			while (iterator.HasNext)
			{
				object candidate = iterator.Next();
				if (comparer.Compare(best, candidate) < 0)
				{
					best = candidate;
				}
			}
			return best;
		}

		/// <summary>
		/// Mirrors Maximum: best is replaced only when it compares strictly greater than the
		/// candidate, so among equal minima the first one met is kept. An empty collection fails on
		/// the first Next.
		/// </summary>
		public static object Minimum(IObjectCollection collection)
		{
			IObjectIterator iterator = collection.GetIterator();
			object best = iterator.Next();
			while (iterator.HasNext)
			{
				object candidate = iterator.Next();
				if (((IComparable)best).CompareTo(candidate) > 0)
				{
					best = candidate;
				}
			}
			return best;
		}

		/// <summary>
		/// Comparer form of Minimum, with the same behaviour on empty input and on ties.
		/// </summary>
		public static object MinimumWithComparer(IObjectCollection collection, IComparer comparer)
		{
			IObjectIterator iterator = collection.GetIterator();
			object best = iterator.Next();
			while (iterator.HasNext)
			{
				object candidate = iterator.Next();
				if (comparer.Compare(best, candidate) > 0)
				{
					best = candidate;
				}
			}
			return best;
		}

		/// <summary>
		/// The returned list reports count slots that all read as element. A negative count throws
		/// ArgumentException from the RepeatedList constructor.
		/// </summary>
		public static IObjectList CreateRepeatedList(int count, object element)
		{
			return new RepeatedList(count, element);
		}

		/// <summary>
		/// Swaps pairs from both ends using two list iterators that meet in the middle, and each
		/// SetCurrent follows the Next or Previous that read that slot. For count 5 there are two
		/// swaps (0 with 4, then 1 with 3) and the middle element stays. For 0 or 1 elements
		/// nothing happens. RotateList calls this on range views as well as on whole lists.
		/// </summary>
		public static void ReverseList(IObjectList list)
		{
			int count = list.Count;
			IListIterator forward = list.GetListIterator();
			IListIterator backward = list.GetListIteratorAt(count);
			for (int i = 0; i < count / 2; i++)
			{
				object front = forward.Next();
				object back = backward.Previous();
				forward.SetCurrent(back);
				backward.SetCurrent(front);
			}
		}

		/// <summary>
		/// Orders by y.CompareTo(x), which reverses natural order, so y must implement IComparable.
		/// </summary>
		public static IComparer CreateReverseComparer()
		{
			return new DefaultReverseComparer();
		}

		/// <summary>
		/// A null comparer gives the reversed natural order. Otherwise the arguments are swapped
		/// before the given comparer is called.
		/// </summary>
		public static IComparer ReverseComparerOf(IComparer comparer)
		{
			if (comparer == null)
			{
				return CollectionUtils.CreateReverseComparer();
			}
			return new ReversedComparer(comparer);
		}

		/// <summary>
		/// Shuffles with a freshly constructed LcgRandom. Passing a generator to ShuffleWith puts
		/// the sequence under the caller's control.
		/// </summary>
		public static void Shuffle(IObjectList list)
		{
			CollectionUtils.ShuffleWith(list, new LcgRandom());
		}

		/// <summary>
		/// Runs a Fisher-Yates shuffle from the back, swapping each position i, from Count - 1 down
		/// to 1, with a position drawn from NextInt(i + 1). Indexed lists are swapped in place.
		/// Other lists are copied to an array, shuffled there and written back in one iterator
		/// pass, so a sequential list is never accessed by position.
		/// </summary>
		public static void ShuffleWith(IObjectList list, LcgRandom random)
		{
			if (list is IRandomAccessList)
			{
				IObjectList randomAccess = list;
				for (int i = randomAccess.Count - 1; i > 0; i--)
				{
					int swapIndex = random.NextInt(i + 1);
					// A negative draw is negated before it is used as an index.
					if (swapIndex < 0)
					{
						swapIndex = -swapIndex;
					}
					// SetAt returns the value it replaced. The inner call puts element swapIndex at i
					// and yields the old element i, and the outer call stores that at swapIndex, which
					// swaps the two.
					randomAccess.SetAt(swapIndex, randomAccess.SetAt(i, randomAccess.GetElementAt(swapIndex)));
				}
				return;
			}
			object[] elements = list.ToArray();
			for (int j = elements.Length - 1; j > 0; j--)
			{
				int swapIndex = random.NextInt(j + 1);
				if (swapIndex < 0)
				{
					swapIndex = -swapIndex;
				}
				object element = elements[j];
				elements[j] = elements[swapIndex];
				elements[swapIndex] = element;
			}
			// Writes the shuffled array back in order through the iterator, replacing values slot
			// by slot without changing the list's length.
			int nextIndex = 0;
			IListIterator iterator = list.GetListIterator();
			while (iterator.HasNext)
			{
				iterator.Next();
				iterator.SetCurrent(elements[nextIndex++]);
			}
		}

		/// <summary>
		/// The returned set holds exactly the given element, which may be null.
		/// </summary>
		public static IObjectSet CreateSingletonSet(object element)
		{
			return new SingletonSet(element);
		}

		public static IObjectList CreateSingletonList(object element)
		{
			return new SingletonList(element);
		}

		public static IMap CreateSingletonMap(object key, object value)
		{
			return new SingletonMap(key, value);
		}

		/// <summary>
		/// Sorts a copy in natural order with ArraySorter, then overwrites the list front to back
		/// through its iterator, so a sequential list is not accessed by index.
		/// </summary>
		public static void SortList(IObjectList list)
		{
			object[] array = list.ToArray();
			ArraySorter.Sort(array);
			int nextIndex = 0;
			IListIterator iterator = list.GetListIterator();
			while (iterator.HasNext)
			{
				iterator.Next();
				iterator.SetCurrent(array[nextIndex++]);
			}
		}

		/// <summary>
		/// Uses the same copy, sort and write-back scheme as SortList. The copy is made with
		/// CopyToTypedArray into an object array of exactly Count slots, and the order comes from
		/// comparer.
		/// </summary>
		public static void SortListWith(IObjectList list, IComparer comparer)
		{
			object[] array = (object[])list.CopyToTypedArray(new object[list.Count]);
			ArraySorter.Sort(array, comparer);
			int nextIndex = 0;
			IListIterator iterator = list.GetListIterator();
			while (iterator.HasNext)
			{
				iterator.Next();
				iterator.SetCurrent(array[nextIndex++]);
			}
		}

		/// <summary>
		/// Swaps with nested SetAt calls, as ShuffleWith does. Equal indices return at once without
		/// touching the list. Out-of-range indices surface as errors from the list's own
		/// GetElementAt or SetAt.
		/// </summary>
		public static void SwapElements(IObjectList list, int first, int second)
		{
			if (list == null)
			{
				throw new ArgumentNullException();
			}
			if (first == second)
			{
				return;
			}
			IObjectList target = list;
			target.SetAt(second, target.SetAt(first, target.GetElementAt(second)));
		}

		public static bool ReplaceAll(IObjectList list, object oldValue, object newValue)
		{
			bool result = false;
			// One pass over the list replaces every occurrence in place. The result is
			// true if at least one replacement was made.
			IListIterator iterator = list.GetListIterator();
			while (iterator.HasNext)
			{
				object element = iterator.Next();
				// A null oldValue matches only null elements. Otherwise oldValue.Equals decides,
				// so the element's own Equals is not consulted.
				if ((oldValue != null) ? oldValue.Equals(element) : (element == null))
				{
					result = true;
					iterator.SetCurrent(newValue);
				}
			}
			return result;
		}

		/// <summary>
		/// Rotates right by distance, so the element at i moves to (i + distance) mod Count, and a
		/// negative distance rotates left. An empty list returns at once, before the modulo, which
		/// would otherwise divide by zero.
		/// </summary>
		public static void RotateList(IObjectList list, int distance)
		{
			IObjectList target = list;
			int count = target.Count;
			if (count == 0)
			{
				return;
			}
			int shift;
			if (distance > 0)
			{
				// For count 5 and distance 7, shift is 2.
				shift = distance % count;
			}
			else
			{
				// C# % keeps the sign of the dividend, so a negative distance gives a non-positive
				// remainder. Negating it and subtracting from count turns it into the equivalent
				// right rotation. For count 5 and distance -2: -2 % 5 = -2, then 2, then shift = 3.
				shift = count - distance % count * -1;
			}
			// A shift of 0 or Count leaves the list unchanged, so nothing is written. A distance
			// of 0 reaches this point as shift == Count.
			if (shift != 0 && shift != count)
			{
				if (target is IRandomAccessList)
				{
					// This is the cycle-following rotation. Each element is carried shift places
					// forward, and SetAt hands back the displaced element to carry next. Exactly
					// count writes are made in total.
					object carried = target.GetElementAt(0);
					int index = 0;
					int cycleStart = 0;
					for (int i = 0; i < count; i++)
					{
						index = (index + shift) % count;
						carried = target.SetAt(index, carried);
						// The cycle closed back at its start, so the next cycle begins one index
						// further on. For count 6 and shift 2 there are two cycles, starting at 0
						// and 1.
						if (index == cycleStart)
						{
							index = (cycleStart = cycleStart + 1);
							carried = target.GetElementAt(cycleStart);
						}
					}
				}
				else
				{
					// This is the reversal rotation. Reverse [0, split), reverse [split, count),
					// then reverse the whole list. For [a b c d e] and shift 2, split is 3, giving c
					// b a e d and then d e a b c. It relies on GetRange returning views that write
					// through to target.
					int split = (count - shift) % count;
					IObjectList head = target.GetRange(0, split);
					IObjectList tail = target.GetRange(split, count);
					CollectionUtils.ReverseList(head);
					CollectionUtils.ReverseList(tail);
					CollectionUtils.ReverseList(target);
				}
			}
		}

		/// <summary>
		/// Finds the first position where target occurs in source as a contiguous run, using Equals
		/// with null matching null. An empty target gives 0, and a target longer than source gives
		/// -1. IndexOf locates the first candidate start, and after that the start advances one
		/// position at a time.
		/// </summary>
		public static int IndexOfSublist(IObjectList source, IObjectList target)
		{
			int sourceCount = source.Count;
			int targetCount = target.Count;
			if (targetCount > sourceCount)
			{
				return -1;
			}
			if (targetCount == 0)
			{
				return 0;
			}
			object first = target.GetElementAt(0);
			// If target's first element occurs nowhere in source, no match is possible.
			int start = source.IndexOf(first);
			if (start == -1)
			{
				return -1;
			}
			while (start < sourceCount)
			{
				// A match needs targetCount elements from start onward. Once fewer than that remain, no
				// later start can match either.
				if (sourceCount - start < targetCount)
				{
					break;
				}
				IListIterator sourceIterator = source.GetListIteratorAt(start);
				// A fresh iterator at start checks the first element and is then left in place to
				// compare the remaining elements.
				if ((first == null) ? (sourceIterator.Next() == null) : first.Equals(sourceIterator.Next()))
				{
					// The target iterator starts at 1 because element 0 was already compared. For
					// source [a b a b c] and target [b c], start 1 matches b but then a differs
					// from c, and start 2 fails on a. Start 3 matches both b and c and returns 3.
					IListIterator targetIterator = target.GetListIteratorAt(1);
					bool mismatch = false;
					while (targetIterator.HasNext)
					{
						object expected = targetIterator.Next();
						if (!sourceIterator.HasNext)
						{
							return -1;
						}
						if ((expected == null) ? (sourceIterator.Next() != null) : !expected.Equals(sourceIterator.Next()))
						{
							mismatch = true;
							break;
						}
					}
					if (!mismatch)
					{
						return start;
					}
				}
				start++;
			}
			return -1;
		}

		/// <summary>
		/// Finds the last position where target occurs in source as a contiguous run, searching
		/// backwards from the last occurrence of target's final element. An empty target gives
		/// source.Count, the end position, and a longer target gives -1. A LastIndexOf result of -1
		/// skips the loop and returns -1.
		/// </summary>
		public static int LastIndexOfSublist(IObjectList source, IObjectList target)
		{
			int targetCount = target.Count;
			int sourceCount = source.Count;
			if (targetCount > sourceCount)
			{
				return -1;
			}
			if (targetCount == 0)
			{
				return sourceCount;
			}
			object last = target.GetElementAt(targetCount - 1);
			int end = source.LastIndexOf(last);
			while (end > -1)
			{
				// Candidate end is where target's last element would sit. The match would begin at
				// end - targetCount + 1, which must not be negative.
				if (end + 1 < targetCount)
				{
					break;
				}
				// The iterator is placed just after end, so Previous reads element end. Walking
				// back then leaves it at the match's start.
				IListIterator sourceIterator = source.GetListIteratorAt(end + 1);
				if ((last == null) ? (sourceIterator.Previous() == null) : last.Equals(sourceIterator.Previous()))
				{
					// Starting at targetCount - 1 makes Previous yield target's elements from the
					// second-to-last down to the first.
					IListIterator targetIterator = target.GetListIteratorAt(targetCount - 1);
					bool mismatch = false;
					while (targetIterator.HasPrevious())
					{
						object expected = targetIterator.Previous();
						if (!sourceIterator.HasPrevious())
						{
							return -1;
						}
						if ((expected == null) ? (sourceIterator.Previous() != null) : !expected.Equals(sourceIterator.Previous()))
						{
							mismatch = true;
							break;
						}
					}
					if (!mismatch)
					{
						// After matching backwards, the source iterator sits just before the
						// match's first element, so NextIndex is the match start. For source [a b
						// c b c] and target [b c], end is 4, c and then b match, and the result is
						// 3.
						return sourceIterator.NextIndex();
					}
				}
				end--;
			}
			return -1;
		}

		/// <summary>
		/// The wrapper locks on itself for each call. Passing null throws ArgumentNullException.
		/// </summary>
		public static IObjectCollection WrapSynchronizedCollection(IObjectCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException();
			}
			return new SynchronizedCollection(collection);
		}

		/// <summary>
		/// A random-access list gets a wrapper that also implements IRandomAccessList, so the
		/// algorithms here that test for that marker keep their indexed path.
		/// </summary>
		public static IObjectList WrapSynchronizedList(IObjectList list)
		{
			if (list == null)
			{
				throw new ArgumentNullException();
			}
			if (list is IRandomAccessList)
			{
				return new SynchronizedRandomAccessList(list);
			}
			return new SynchronizedList(list);
		}

		public static IMap WrapSynchronizedMap(IMap map)
		{
			if (map == null)
			{
				throw new ArgumentNullException();
			}
			return new SynchronizedMap(map);
		}

		public static IObjectSet WrapSynchronizedSet(IObjectSet set)
		{
			if (set == null)
			{
				throw new ArgumentNullException();
			}
			return new SynchronizedSet(set);
		}

		public static ISortedMap WrapSynchronizedSortedMap(ISortedMap map)
		{
			if (map == null)
			{
				throw new ArgumentNullException();
			}
			return new SynchronizedSortedMap(map);
		}

		public static ISortedSet WrapSynchronizedSortedSet(ISortedSet set)
		{
			if (set == null)
			{
				throw new ArgumentNullException();
			}
			return new SynchronizedSortedSet(set);
		}

		/// <summary>
		/// Mutators on the wrapper throw NotSupportedException, while reads are forwarded, so later
		/// changes to collection are visible through it.
		/// </summary>
		public static IObjectCollection WrapReadOnlyCollection(IObjectCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException();
			}
			return new ReadOnlyCollection(collection);
		}

		/// <summary>
		/// As with the synchronized form, an IRandomAccessList input keeps that marker on the
		/// wrapper.
		/// </summary>
		public static IObjectList WrapReadOnlyList(IObjectList list)
		{
			if (list == null)
			{
				throw new ArgumentNullException();
			}
			if (list is IRandomAccessList)
			{
				return new ReadOnlyRandomAccessList(list);
			}
			return new ReadOnlyList(list);
		}

		/// <summary>
		/// Put, PutAll, Remove and Clear throw NotSupportedException, and the value and entry views
		/// are wrapped read-only too.
		/// </summary>
		public static IMap WrapReadOnlyMap(IMap map)
		{
			if (map == null)
			{
				throw new ArgumentNullException();
			}
			return new ReadOnlyMap(map);
		}

		public static IObjectSet WrapReadOnlySet(IObjectSet set)
		{
			if (set == null)
			{
				throw new ArgumentNullException();
			}
			return new ReadOnlySet(set);
		}

		public static ISortedMap WrapReadOnlySortedMap(ISortedMap map)
		{
			if (map == null)
			{
				throw new ArgumentNullException();
			}
			return new ReadOnlySortedMap(map);
		}

		public static ISortedSet WrapReadOnlySortedSet(ISortedSet set)
		{
			if (set == null)
			{
				throw new ArgumentNullException();
			}
			return new ReadOnlySortedSet(set);
		}

		/// <summary>
		/// Counts the elements equal to value, with null matching only null elements. A null
		/// collection throws ArgumentNullException, and an empty one returns 0 without creating an
		/// iterator.
		/// </summary>
		public static int CountOccurrences(IObjectCollection collection, object value)
		{
			if (collection == null)
			{
				throw new ArgumentNullException();
			}
			if (collection.Empty)
			{
				return 0;
			}
			int occurrences = 0;
			IObjectIterator iterator = collection.GetIterator();
			while (iterator.HasNext)
			{
				object element = iterator.Next();
				if ((value != null) ? value.Equals(element) : (element == null))
				{
					occurrences++;
				}
			}
			return occurrences;
		}

		/// <summary>
		/// These internal accessors return the same shared instances as the public static fields.
		/// </summary>
		internal static IObjectList GetEmptyList()
		{
			return CollectionUtils.EmptyList;
		}

		internal static IObjectSet GetEmptySet()
		{
			return CollectionUtils.EmptySet;
		}

		internal static IMap GetEmptyMap()
		{
			return CollectionUtils.EmptyMap;
		}

		/// <summary>
		/// The non-short-circuit |= calls Add for every item, even after a change has already been
		/// seen. The result is true if any Add reported a change.
		/// </summary>
		public static bool AddAll(IObjectCollection collection, object[] items)
		{
			bool changed = false;
			for (int i = 0; i < items.Length; i++)
			{
				changed |= collection.Add(items[i]);
			}
			return changed;
		}

		/// <summary>
		/// Returns true when no element of one collection is contained in the other, and also when
		/// either collection is empty. The loop iterates first and probes second with Contains.
		/// </summary>
		public static bool AreDisjoint(IObjectCollection first, IObjectCollection second)
		{
			// When only first is a set, the swap puts that set on the probed side. Otherwise it
			// makes first the larger collection. For first of 3 elements and second of 10, the 10
			// elements are iterated and each one is looked up in the 3-element collection.
			if ((first is IObjectSet && !(second is IObjectSet)) || second.Count > first.Count)
			{
				IObjectCollection temp = first;
				first = second;
				second = temp;
			}
			IObjectIterator iterator = first.GetIterator();
			while (iterator.HasNext)
			{
				if (second.Contains(iterator.Next()))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// List of count slots that all hold the same element. No storage grows with count, because
		/// GetElementAt returns the one stored field for any valid index.
		/// </summary>
		private sealed class RepeatedList : ListBase
		{
			private readonly int count;

			private readonly object element;

			internal RepeatedList(int count, object element)
			{
				if (count < 0)
				{
					throw new ArgumentException();
				}
				this.count = count;
				this.element = element;
			}

			/// <summary>
			/// Every slot holds the same element, so membership is a single equality test. A zero
			/// count contains nothing.
			/// </summary>
			public override bool Contains(object item)
			{
				if (this.count == 0)
				{
					return false;
				}
				if (this.element != null)
				{
					return this.element.Equals(item);
				}
				return item == null;
			}

			public override int Count
			{
				get
				{
					return this.count;
				}
			}

			/// <summary>
			/// Valid indices run from 0 to count - 1, and anything else throws
			/// IndexOutOfRangeException.
			/// </summary>
			public override object GetElementAt(int index)
			{
				if (0 > index || index >= this.count)
				{
					throw new IndexOutOfRangeException();
				}
				return this.element;
			}
		}

		/// <summary>
		/// Backing type for EmptyList: Count is 0, no element is contained and every index is out
		/// of range.
		/// </summary>
		private sealed class EmptyListImpl : ListBase
		{
			public override bool Contains(object item)
			{
				return false;
			}

			public override int Count
			{
				get
				{
					return 0;
				}
			}

			public override object GetElementAt(int index)
			{
				throw new IndexOutOfRangeException();
			}

			private object GetSelf()
			{
				return CollectionUtils.EmptyList;
			}
		}

		/// <summary>
		/// Backing type for EmptySet. Its iterator reports no elements, and both Next and Remove
		/// throw.
		/// </summary>
		private sealed class EmptySetImpl : SetBase
		{
			private sealed class EmptySetEnumerator : IObjectIterator
			{
				public bool HasNext
				{
					get
					{
						return false;
					}
				}

				public object Next()
				{
					throw new InvalidOperationException();
				}

				public void Remove()
				{
					throw new NotSupportedException();
				}
			}

			public override bool Contains(object item)
			{
				return false;
			}

			public override int Count
			{
				get
				{
					return 0;
				}
			}

			public override IObjectIterator GetIterator()
			{
				return new EmptySetImpl.EmptySetEnumerator();
			}

			private object GetSelf()
			{
				return CollectionUtils.EmptySet;
			}
		}

		/// <summary>
		/// Backing type for EmptyMap. Get returns null for every key, and the key, value and entry
		/// views are all the shared EmptySet.
		/// </summary>
		private sealed class EmptyMapImpl : MapBase
		{
			public override bool ContainsKey(object key)
			{
				return false;
			}

			public override bool ContainsValue(object value)
			{
				return false;
			}

			public override IObjectCollection GetEntries()
			{
				return CollectionUtils.EmptySet;
			}

			public override object Get(object key)
			{
				return null;
			}

			public override IObjectSet GetKeys()
			{
				return CollectionUtils.EmptySet;
			}

			public override IObjectSet GetValues()
			{
				return CollectionUtils.EmptySet;
			}

			private object GetSelf()
			{
				return CollectionUtils.EmptyMap;
			}
		}

		/// <summary>
		/// Reverses natural order by calling CompareTo on the second argument, so a null y throws
		/// NullReferenceException.
		/// </summary>
		private sealed class DefaultReverseComparer : IComparer
		{
			int IComparer.Compare(object x, object y)
			{
				IComparable comparable = (IComparable)y;
				return comparable.CompareTo(x);
			}
		}

		/// <summary>
		/// Swaps the arguments before delegating, which flips the sign of the wrapped comparer's
		/// result.
		/// </summary>
		private sealed class ReversedComparer : IComparer
		{
			private readonly IComparer comparer;

			internal ReversedComparer(IComparer comparer)
			{
				this.comparer = comparer;
			}

			int IComparer.Compare(object x, object y)
			{
				return this.comparer.Compare(y, x);
			}
		}

		/// <summary>
		/// One-element set whose element may be null. Membership uses the element's Equals, or a
		/// null test when the element is null.
		/// </summary>
		private sealed class SingletonSet : SetBase
		{
			internal readonly object element;

			internal SingletonSet(object element)
			{
				this.element = element;
			}

			public override bool Contains(object item)
			{
				if (this.element != null)
				{
					return this.element.Equals(item);
				}
				return item == null;
			}

			public override int Count
			{
				get
				{
					return 1;
				}
			}

			public override IObjectIterator GetIterator()
			{
				return new SingletonSet.SingletonSetEnumerator(this);
			}

			/// <summary>
			/// Yields the owner's element once. After that Next throws InvalidOperationException,
			/// and Remove always throws NotSupportedException.
			/// </summary>
			private sealed class SingletonSetEnumerator : IObjectIterator
			{
				/// <summary>
				/// Stays true until the single element has been returned.
				/// </summary>
				internal bool pending;

				private readonly SingletonSet owner;

				public SingletonSetEnumerator(SingletonSet owner)
				{
					this.owner = owner;
					this.pending = true;
				}

				public bool HasNext
				{
					get
					{
						return this.pending;
					}
				}

				public object Next()
				{
					if (this.pending)
					{
						this.pending = false;
						return this.owner.element;
					}
					throw new InvalidOperationException();
				}

				public void Remove()
				{
					throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// One-element list in which only index 0 is valid.
		/// </summary>
		private sealed class SingletonList : ListBase
		{
			internal readonly object element;

			internal SingletonList(object element)
			{
				this.element = element;
			}

			public override bool Contains(object item)
			{
				if (this.element != null)
				{
					return this.element.Equals(item);
				}
				return item == null;
			}

			public override object GetElementAt(int index)
			{
				if (index != 0)
				{
					throw new IndexOutOfRangeException();
				}
				return this.element;
			}

			public override int Count
			{
				get
				{
					return 1;
				}
			}
		}

		/// <summary>
		/// One-entry map in which the key and the value may each be null. Key and value tests use
		/// the stored object's Equals, or a null test when it is null.
		/// </summary>
		private sealed class SingletonMap : MapBase
		{
			internal readonly object key;

			internal readonly object value;

			internal SingletonMap(object key, object value)
			{
				this.key = key;
				this.value = value;
			}

			public override bool ContainsKey(object candidate)
			{
				if (this.key != null)
				{
					return this.key.Equals(candidate);
				}
				return candidate == null;
			}

			public override bool ContainsValue(object candidate)
			{
				if (this.value != null)
				{
					return this.value.Equals(candidate);
				}
				return candidate == null;
			}

			/// <summary>
			/// Returns null both for an absent key and when the stored value is null, so
			/// ContainsKey is needed to tell the two apart.
			/// </summary>
			public override object Get(object candidate)
			{
				if (this.ContainsKey(candidate))
				{
					return this.value;
				}
				return null;
			}

			public override int Size()
			{
				return 1;
			}

			public override IObjectCollection GetEntries()
			{
				return new SingletonMap.SingletonEntrySet(this);
			}

			private sealed class SingletonEntrySet : SetBase
			{
				private readonly SingletonMap map;

				public SingletonEntrySet(SingletonMap map)
				{
					this.map = map;
				}

				/// <summary>
				/// An item counts as contained only when it is an IMapEntry whose key and value
				/// both match the map's single pair.
				/// </summary>
				public override bool Contains(object item)
				{
					if (item is IMapEntry)
					{
						IMapEntry entry = (IMapEntry)item;
						return this.map.ContainsKey(entry.Key) && this.map.ContainsValue(entry.Value);
					}
					return false;
				}

				public override int Count
				{
					get
					{
						return 1;
					}
				}

				public override IObjectIterator GetIterator()
				{
					return new SingletonEntrySet.SingletonEntryEnumerator(this);
				}

				private sealed class SingletonEntryEnumerator : IObjectIterator
				{
					/// <summary>
					/// The entry reads the map through its enumerator and entry set on every
					/// access, so it holds no copy of the key or the value.
					/// </summary>
					private sealed class SingletonEntry : IMapEntry
					{
						private readonly SingletonEntryEnumerator owner;

						public SingletonEntry(SingletonEntryEnumerator owner)
						{
							this.owner = owner;
						}

						/// <summary>
						/// Equality delegates to the entry set's Contains, so this entry equals any
						/// IMapEntry with an equal key and value.
						/// </summary>
						public override bool Equals(object obj)
						{
							return this.owner.owner.Contains(obj);
						}

						public object Key
						{
							get
							{
								return this.owner.owner.map.key;
							}
						}

						public object Value
						{
							get
							{
								return this.owner.owner.map.value;
							}
						}

						/// <summary>
						/// The hash is the XOR of the key and value hashes, with null counting as
						/// 0. A pair whose key and value have the same hash therefore hashes to 0.
						/// </summary>
						public override int GetHashCode()
						{
							return ((this.owner.owner.map.key == null) ? 0 : this.owner.owner.map.key.GetHashCode()) ^ ((this.owner.owner.map.value == null) ? 0 : this.owner.owner.map.value.GetHashCode());
						}

						public object SetValue(object newValue)
						{
							throw new NotSupportedException();
						}
					}

					internal bool pending;

					private readonly SingletonEntrySet owner;

					public SingletonEntryEnumerator(SingletonEntrySet owner)
					{
						this.owner = owner;
						this.pending = true;
					}

					public bool HasNext
					{
						get
						{
							return this.pending;
						}
					}

					/// <summary>
					/// Creates the entry on the first call only, and later calls throw
					/// InvalidOperationException.
					/// </summary>
					public object Next()
					{
						if (this.pending)
						{
							this.pending = false;
							return new SingletonEntryEnumerator.SingletonEntry(this);
						}
						throw new InvalidOperationException();
					}

					public void Remove()
					{
						throw new NotSupportedException();
					}
				}
			}
		}

		/// <summary>
		/// Wrapper that runs its IObjectCollection members on inner while holding Monitor on
		/// lockObject. lockObject is the wrapper itself, or a lock handed in by a parent wrapper so
		/// that a view and its parent exclude each other.
		/// </summary>
		internal class SynchronizedCollection : IObjectCollection
		{
			internal readonly IObjectCollection inner;

			internal readonly object lockObject;

			internal SynchronizedCollection(IObjectCollection inner)
			{
				this.inner = inner;
				this.lockObject = this;
			}

			internal SynchronizedCollection(IObjectCollection inner, object lockObject)
			{
				this.inner = inner;
				this.lockObject = lockObject;
			}

			public virtual bool Add(object item)
			{
				object syncRoot;
				bool result;
				// Enter comes before the try and Exit sits in the finally, so the lock is released
				// even when inner throws. The local syncRoot makes Exit run on the same object
				// that was entered.
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.Add(item);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual bool AddAll(IObjectCollection other)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.AddAll(other);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual void Clear()
			{
				object syncRoot;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					this.inner.Clear();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
			}

			public virtual bool Contains(object item)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.Contains(item);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual bool ContainsAll(IObjectCollection other)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.ContainsAll(other);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual bool Empty
			{
				get
				{
					object syncRoot;
					bool empty;
					Monitor.Enter(syncRoot = this.lockObject);
					try
					{
						empty = this.inner.Empty;
					}
					finally
					{
						Monitor.Exit(syncRoot);
					}
					return empty;
				}
			}

			/// <summary>
			/// Only the creation of the iterator is locked. Its HasNext and Next calls run on
			/// inner's iterator without taking lockObject.
			/// </summary>
			public virtual IObjectIterator GetIterator()
			{
				object syncRoot;
				IObjectIterator result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.GetIterator();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual bool Remove(object item)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.Remove(item);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual bool RetainAll(IObjectCollection other)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.RetainAll(other);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual bool RemoveAll(IObjectCollection other)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.RemoveAll(other);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual int Count
			{
				get
				{
					object syncRoot;
					int count;
					Monitor.Enter(syncRoot = this.lockObject);
					try
					{
						count = this.inner.Count;
					}
					finally
					{
						Monitor.Exit(syncRoot);
					}
					return count;
				}
			}

			public virtual object[] ToArray()
			{
				object syncRoot;
				object[] result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.ToArray();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public override string ToString()
			{
				object syncRoot;
				string result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.ToString();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual Array CopyToTypedArray(Array target)
			{
				object syncRoot;
				Array result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.CopyToTypedArray(target);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			/// <summary>
			/// Enumeration is built on GetIterator, so it shares that method's locking, which
			/// covers only the iterator's creation.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				return new CollectionHelper.ObjectEnumerator<object>(this.GetIterator());
			}

			public void CopyTo(Array array, int index)
			{
				CollectionHelper.CopyToArray(this, array, index);
			}

			public object SyncRoot
			{
				get
				{
					return this;
				}
			}

			public bool IsSynchronized
			{
				get
				{
					return false;
				}
			}

			public virtual bool IsReadOnly
			{
				get
				{
					return false;
				}
			}

			IEnumerator<object> IEnumerable<object>.GetEnumerator()
			{
				return new CollectionHelper.ObjectEnumerator<object>(this.GetIterator());
			}

			void ICollection<object>.Add(object item)
			{
				this.Add(item);
			}

			void ICollection<object>.CopyTo(object[] array, int arrayIndex)
			{
				CollectionHelper.CopyToArray(this, array, arrayIndex);
			}
		}

		/// <summary>
		/// Adds the IObjectList members to the synchronized wrapper. innerList holds the same
		/// object as inner, typed as a list.
		/// </summary>
		internal class SynchronizedList : SynchronizedCollection, IObjectList
		{
			internal readonly IObjectList innerList;

			internal SynchronizedList(IObjectList list) : base(list)
			{
				this.innerList = list;
			}

			internal SynchronizedList(IObjectList list, object lockObject) : base(list, lockObject)
			{
				this.innerList = list;
			}

			public virtual void Add(int index, object item)
			{
				object syncRoot;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					this.innerList.Add(index, item);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
			}

			public virtual bool InsertAllAt(int index, IObjectCollection other)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerList.InsertAllAt(index, other);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public override bool Equals(object obj)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerList.Equals(obj);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual object GetElementAt(int index)
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerList.GetElementAt(index);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public override int GetHashCode()
			{
				object syncRoot;
				int hashCode;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					hashCode = this.innerList.GetHashCode();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return hashCode;
			}

			/// <summary>
			/// Copies the list into a snapshot under the lock, then searches the snapshot with the
			/// lock released, so the result reflects the list at the time of the copy. A null item
			/// matches null slots, and otherwise item.Equals decides.
			/// </summary>
			public virtual int IndexOf(object item)
			{
				int count;
				object[] snapshot;
				object syncRoot;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					count = this.innerList.Count;
					snapshot = new object[count];
					this.innerList.CopyToTypedArray(snapshot);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				int index;
				if (item != null)
				{
					for (index = 0; index < count; index++)
					{
						if (item.Equals(snapshot[index]))
						{
							return index;
						}
					}
				}
				else
				{
					for (index = 0; index < count; index++)
					{
						if (snapshot[index] == null)
						{
							return index;
						}
					}
				}
				return -1;
			}

			/// <summary>
			/// Uses the same snapshot scheme as IndexOf, scanning from the end.
			/// </summary>
			public virtual int LastIndexOf(object item)
			{
				int count;
				object[] snapshot;
				object syncRoot;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					count = this.innerList.Count;
					snapshot = new object[count];
					this.innerList.CopyToTypedArray(snapshot);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				int index;
				if (item != null)
				{
					for (index = count - 1; index >= 0; index--)
					{
						if (item.Equals(snapshot[index]))
						{
							return index;
						}
					}
				}
				else
				{
					for (index = count - 1; index >= 0; index--)
					{
						if (snapshot[index] == null)
						{
							return index;
						}
					}
				}
				return -1;
			}

			public virtual IListIterator GetListIterator()
			{
				object syncRoot;
				IListIterator result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerList.GetListIterator();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual IListIterator GetListIteratorAt(int index)
			{
				object syncRoot;
				IListIterator result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerList.GetListIteratorAt(index);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual object Remove(int index)
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerList.Remove(index);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual object SetAt(int index, object item)
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerList.SetAt(index, item);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			/// <summary>
			/// The range view is wrapped with this wrapper's lockObject, so calls on the view and
			/// on the parent lock the same object.
			/// </summary>
			public virtual IObjectList GetRange(int fromIndex, int toIndex)
			{
				object syncRoot;
				IObjectList result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedList(this.innerList.GetRange(fromIndex, toIndex), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			private object AsRandomAccessWrapper()
			{
				if (this.innerList is IRandomAccessList)
				{
					return new SynchronizedRandomAccessList(this.innerList, this.lockObject);
				}
				return this;
			}

			/// <summary>
			/// Returns Count - 1 after adding, which is the item's index when Add appends at the
			/// end.
			/// </summary>
			int IList.Add(object value)
			{
				this.Add(value);
				return this.Count - 1;
			}

			public void Insert(int index, object item)
			{
				this.Add(index, item);
			}

			void IList.Remove(object value)
			{
				this.Remove(value);
			}

			public void RemoveAt(int index)
			{
				this.Remove(index);
			}

			public object this[int index]
			{
				get
				{
					return this.GetElementAt(index);
				}
				set
				{
					this.SetAt(index, value);
				}
			}

			public override bool IsReadOnly
			{
				get
				{
					return false;
				}
			}

			public bool IsFixedSize
			{
				get
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Synchronized list that also carries the IRandomAccessList marker. Its range views keep
		/// both the marker and the shared lock.
		/// </summary>
		internal class SynchronizedRandomAccessList : SynchronizedList, IRandomAccessList
		{
			internal SynchronizedRandomAccessList(IObjectList list) : base(list)
			{
			}

			internal SynchronizedRandomAccessList(IObjectList list, object lockObject) : base(list, lockObject)
			{
			}

			public override IObjectList GetRange(int fromIndex, int toIndex)
			{
				object syncRoot;
				IObjectList result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedRandomAccessList(this.innerList.GetRange(fromIndex, toIndex), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			private object AsPlainList()
			{
				return new SynchronizedList(this.innerList);
			}
		}

		/// <summary>
		/// Map counterpart of SynchronizedCollection: each IMap member shown runs on inner under
		/// Monitor on lockObject, and the key, value and entry views it returns share that lock.
		/// </summary>
		internal class SynchronizedMap : IMap
		{
			private readonly IMap inner;

			internal readonly object lockObject;

			internal SynchronizedMap(IMap inner)
			{
				this.inner = inner;
				this.lockObject = this;
			}

			internal SynchronizedMap(IMap inner, object lockObject)
			{
				this.inner = inner;
				this.lockObject = lockObject;
			}

			public virtual void Clear()
			{
				object syncRoot;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					this.inner.Clear();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
			}

			public virtual bool ContainsKey(object key)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.ContainsKey(key);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual bool ContainsValue(object value)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.ContainsValue(value);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			/// <summary>
			/// The key set is wrapped with this map's lockObject, so calls on the set and on the
			/// map exclude each other.
			/// </summary>
			public virtual IObjectSet GetKeys()
			{
				object syncRoot;
				IObjectSet result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedSet(this.inner.GetKeys(), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public override bool Equals(object obj)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.Equals(obj);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual object Get(object key)
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.Get(key);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public override int GetHashCode()
			{
				object syncRoot;
				int hashCode;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					hashCode = this.inner.GetHashCode();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return hashCode;
			}

			public virtual bool Empty
			{
				get
				{
					object syncRoot;
					bool empty;
					Monitor.Enter(syncRoot = this.lockObject);
					try
					{
						empty = this.inner.Empty;
					}
					finally
					{
						Monitor.Exit(syncRoot);
					}
					return empty;
				}
			}

			public virtual IObjectSet GetValues()
			{
				object syncRoot;
				IObjectSet result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedSet(this.inner.GetValues(), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual object Put(object key, object value)
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.Put(key, value);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual void PutAll(IMap other)
			{
				object syncRoot;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					this.inner.PutAll(other);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
			}

			public virtual object Remove(object key)
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.Remove(key);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual int Size()
			{
				object syncRoot;
				int result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.Size();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual IObjectCollection GetEntries()
			{
				object syncRoot;
				IObjectCollection result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedCollection(this.inner.GetEntries(), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public override string ToString()
			{
				object syncRoot;
				string result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.ToString();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}
		}

		/// <summary>
		/// Set wrapper in which Equals and GetHashCode are forwarded to the inner set under the
		/// lock.
		/// </summary>
		internal class SynchronizedSet : SynchronizedCollection, IObjectSet
		{
			internal SynchronizedSet(IObjectSet set) : base(set)
			{
			}

			internal SynchronizedSet(IObjectSet set, object lockObject) : base(set, lockObject)
			{
			}

			public override bool Equals(object obj)
			{
				object syncRoot;
				bool result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.inner.Equals(obj);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public override int GetHashCode()
			{
				object syncRoot;
				int hashCode;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					hashCode = this.inner.GetHashCode();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return hashCode;
			}
		}

		/// <summary>
		/// Sorted-map wrapper in which every derived sorted map it returns is wrapped again with
		/// the same lockObject.
		/// </summary>
		internal class SynchronizedSortedMap : SynchronizedMap, ISortedMap
		{
			private readonly ISortedMap innerSortedMap;

			internal SynchronizedSortedMap(ISortedMap map) : base(map)
			{
				this.innerSortedMap = map;
			}

			internal SynchronizedSortedMap(ISortedMap map, object lockObject) : base(map, lockObject)
			{
				this.innerSortedMap = map;
			}

			public virtual IComparer GetComparer()
			{
				object syncRoot;
				IComparer result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerSortedMap.GetComparer();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual object GetKey()
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerSortedMap.GetKey();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual ISortedMap WithKey(object key)
			{
				object syncRoot;
				ISortedMap result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedSortedMap(this.innerSortedMap.WithKey(key), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual object GetValue()
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerSortedMap.GetValue();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual ISortedMap WithEntry(object fromKey, object toKey)
			{
				object syncRoot;
				ISortedMap result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedSortedMap(this.innerSortedMap.WithEntry(fromKey, toKey), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual ISortedMap WithoutKey(object key)
			{
				object syncRoot;
				ISortedMap result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedSortedMap(this.innerSortedMap.WithoutKey(key), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}
		}

		/// <summary>
		/// Sorted-set wrapper in which every derived sorted set is wrapped again with the same
		/// lockObject.
		/// </summary>
		internal class SynchronizedSortedSet : SynchronizedSet, ISortedSet
		{
			private readonly ISortedSet innerSortedSet;

			internal SynchronizedSortedSet(ISortedSet set) : base(set)
			{
				this.innerSortedSet = set;
			}

			internal SynchronizedSortedSet(ISortedSet set, object lockObject) : base(set, lockObject)
			{
				this.innerSortedSet = set;
			}

			public virtual IComparer GetComparer()
			{
				object syncRoot;
				IComparer result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerSortedSet.GetComparer();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual object GetItem()
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerSortedSet.GetItem();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual ISortedSet WithItem(object item)
			{
				object syncRoot;
				ISortedSet result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedSortedSet(this.innerSortedSet.WithItem(item), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual object GetFirst()
			{
				object syncRoot;
				object result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = this.innerSortedSet.GetFirst();
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual ISortedSet WithRange(object fromItem, object toItem)
			{
				object syncRoot;
				ISortedSet result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedSortedSet(this.innerSortedSet.WithRange(fromItem, toItem), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}

			public virtual ISortedSet WithoutItem(object item)
			{
				object syncRoot;
				ISortedSet result;
				Monitor.Enter(syncRoot = this.lockObject);
				try
				{
					result = new SynchronizedSortedSet(this.innerSortedSet.WithoutItem(item), this.lockObject);
				}
				finally
				{
					Monitor.Exit(syncRoot);
				}
				return result;
			}
		}

		/// <summary>
		/// Read-only view whose queries forward to inner, while each mutator throws
		/// NotSupportedException. Iteration goes through a wrapper, so removal through the iterator
		/// is refused as well.
		/// </summary>
		private class ReadOnlyCollection : IObjectCollection
		{
			internal readonly IObjectCollection inner;

			public IEnumerator GetEnumerator()
			{
				return new CollectionHelper.ObjectEnumerator<object>(this.GetIterator());
			}

			public void CopyTo(Array array, int index)
			{
				CollectionHelper.CopyToArray(this, array, index);
			}

			public object SyncRoot
			{
				get
				{
					return this;
				}
			}

			public bool IsSynchronized
			{
				get
				{
					return false;
				}
			}

			internal ReadOnlyCollection(IObjectCollection inner)
			{
				this.inner = inner;
			}

			public virtual bool Add(object item)
			{
				throw new NotSupportedException();
			}

			public virtual bool AddAll(IObjectCollection other)
			{
				throw new NotSupportedException();
			}

			public virtual void Clear()
			{
				throw new NotSupportedException();
			}

			public virtual bool Contains(object item)
			{
				return this.inner.Contains(item);
			}

			public virtual bool ContainsAll(IObjectCollection other)
			{
				return this.inner.ContainsAll(other);
			}

			public virtual bool Empty
			{
				get
				{
					return this.inner.Empty;
				}
			}

			public virtual IObjectIterator GetIterator()
			{
				return new ReadOnlyCollection.ReadOnlyCollectionEnumerator(this);
			}

			public virtual bool Remove(object item)
			{
				throw new NotSupportedException();
			}

			public virtual bool RetainAll(IObjectCollection other)
			{
				throw new NotSupportedException();
			}

			public virtual bool RemoveAll(IObjectCollection other)
			{
				throw new NotSupportedException();
			}

			public virtual int Count
			{
				get
				{
					return this.inner.Count;
				}
			}

			public virtual object[] ToArray()
			{
				return this.inner.ToArray();
			}

			public virtual Array CopyToTypedArray(Array target)
			{
				return this.inner.CopyToTypedArray(target);
			}

			public override string ToString()
			{
				return this.inner.ToString();
			}

			public virtual bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			IEnumerator<object> IEnumerable<object>.GetEnumerator()
			{
				return new CollectionHelper.ObjectEnumerator<object>(this.GetIterator());
			}

			void ICollection<object>.Add(object item)
			{
				this.Add(item);
			}

			void ICollection<object>.CopyTo(object[] array, int arrayIndex)
			{
				CollectionHelper.CopyToArray(this, array, arrayIndex);
			}

			/// <summary>
			/// Forwards HasNext and Next to inner's iterator, which is created once in the
			/// constructor, and throws on Remove.
			/// </summary>
			private sealed class ReadOnlyCollectionEnumerator : IObjectIterator
			{
				internal IObjectIterator iterator;

				private readonly ReadOnlyCollection owner;

				public ReadOnlyCollectionEnumerator(ReadOnlyCollection owner)
				{
					this.owner = owner;
					this.iterator = this.owner.inner.GetIterator();
				}

				public bool HasNext
				{
					get
					{
						return this.iterator.HasNext;
					}
				}

				public object Next()
				{
					return this.iterator.Next();
				}

				public void Remove()
				{
					throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// Read-only list view. Its list iterators are wrapped so that Add, Remove and SetCurrent
		/// throw, and its range views are wrapped again.
		/// </summary>
		private class ReadOnlyList : ReadOnlyCollection, IObjectList
		{
			internal readonly IObjectList innerList;

			internal ReadOnlyList(IObjectList list) : base(list)
			{
				this.innerList = list;
			}

			public virtual void Add(int index, object item)
			{
				throw new NotSupportedException();
			}

			public virtual bool InsertAllAt(int index, IObjectCollection other)
			{
				throw new NotSupportedException();
			}

			public override bool Equals(object obj)
			{
				return this.innerList.Equals(obj);
			}

			public virtual object GetElementAt(int index)
			{
				return this.innerList.GetElementAt(index);
			}

			public override int GetHashCode()
			{
				return this.innerList.GetHashCode();
			}

			public virtual int IndexOf(object item)
			{
				return this.innerList.IndexOf(item);
			}

			public virtual int LastIndexOf(object item)
			{
				return this.innerList.LastIndexOf(item);
			}

			/// <summary>
			/// Delegates to GetListIteratorAt(0), so both paths return the blocking iterator.
			/// </summary>
			public virtual IListIterator GetListIterator()
			{
				return this.GetListIteratorAt(0);
			}

			public virtual IListIterator GetListIteratorAt(int index)
			{
				return new ReadOnlyList.ReadOnlyListIterator(this, index);
			}

			public virtual object Remove(int index)
			{
				throw new NotSupportedException();
			}

			public virtual object SetAt(int index, object item)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Wraps the inner range as a plain ReadOnlyList, and ReadOnlyRandomAccessList
			/// overrides this to keep the random-access marker.
			/// </summary>
			public virtual IObjectList GetRange(int fromIndex, int toIndex)
			{
				return new ReadOnlyList(this.innerList.GetRange(fromIndex, toIndex));
			}

			private object AsRandomAccessReadOnly()
			{
				if (this.innerList is IRandomAccessList)
				{
					return new ReadOnlyRandomAccessList(this.innerList);
				}
				return this;
			}

			/// <summary>
			/// This goes through the read-only Add(object), which throws before Count is read.
			/// </summary>
			int IList.Add(object value)
			{
				this.Add(value);
				return this.Count - 1;
			}

			public void Insert(int index, object item)
			{
				this.Add(index, item);
			}

			void IList.Remove(object value)
			{
				this.Remove(value);
			}

			public void RemoveAt(int index)
			{
				this.Remove(index);
			}

			public object this[int index]
			{
				get
				{
					return this.GetElementAt(index);
				}
				set
				{
					this.SetAt(index, value);
				}
			}

			public override bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			public bool IsFixedSize
			{
				get
				{
					return this.innerList.IsFixedSize;
				}
			}

			/// <summary>
			/// Forwards navigation to an iterator on the inner list opened at startIndex, while its
			/// three mutating methods throw NotSupportedException.
			/// </summary>
			private sealed class ReadOnlyListIterator : IListIterator
			{
				internal IListIterator iterator;

				private readonly int startIndex;

				private readonly ReadOnlyList owner;

				public ReadOnlyListIterator(ReadOnlyList owner, int startIndex)
				{
					this.owner = owner;
					this.startIndex = startIndex;
					this.iterator = this.owner.innerList.GetListIteratorAt(startIndex);
				}

				public void Add(object item)
				{
					throw new NotSupportedException();
				}

				public bool HasNext
				{
					get
					{
						return this.iterator.HasNext;
					}
				}

				public bool HasPrevious()
				{
					return this.iterator.HasPrevious();
				}

				public object Next()
				{
					return this.iterator.Next();
				}

				public int NextIndex()
				{
					return this.iterator.NextIndex();
				}

				public object Previous()
				{
					return this.iterator.Previous();
				}

				public int PreviousIndex()
				{
					return this.iterator.PreviousIndex();
				}

				public void Remove()
				{
					throw new NotSupportedException();
				}

				public void SetCurrent(object item)
				{
					throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// Read-only list that keeps the IRandomAccessList marker, including on its range views.
		/// </summary>
		private class ReadOnlyRandomAccessList : ReadOnlyList, IRandomAccessList
		{
			internal ReadOnlyRandomAccessList(IObjectList list) : base(list)
			{
			}

			public override IObjectList GetRange(int fromIndex, int toIndex)
			{
				return new ReadOnlyRandomAccessList(this.innerList.GetRange(fromIndex, toIndex));
			}

			private object AsPlainReadOnly()
			{
				return new ReadOnlyList(this.innerList);
			}
		}

		/// <summary>
		/// Read-only map view in which Clear, Put, PutAll and Remove throw, while lookups forward
		/// to inner.
		/// </summary>
		private class ReadOnlyMap : IMap
		{
			private readonly IMap inner;

			internal ReadOnlyMap(IMap inner)
			{
				this.inner = inner;
			}

			public virtual void Clear()
			{
				throw new NotSupportedException();
			}

			public virtual bool ContainsKey(object key)
			{
				return this.inner.ContainsKey(key);
			}

			public virtual bool ContainsValue(object value)
			{
				return this.inner.ContainsValue(value);
			}

			public virtual IObjectSet GetKeys()
			{
				return new ReadOnlyMap.ReadOnlyEntrySet(this.inner.GetKeys());
			}

			public override bool Equals(object obj)
			{
				return this.inner.Equals(obj);
			}

			public virtual object Get(object key)
			{
				return this.inner.Get(key);
			}

			public override int GetHashCode()
			{
				return this.inner.GetHashCode();
			}

			public virtual bool Empty
			{
				get
				{
					return this.inner.Empty;
				}
			}

			/// <summary>
			/// Values are wrapped in ReadOnlySet, so they cannot be changed through this view.
			/// </summary>
			public virtual IObjectSet GetValues()
			{
				return new ReadOnlySet(this.inner.GetValues());
			}

			public virtual object Put(object key, object value)
			{
				throw new NotSupportedException();
			}

			public virtual void PutAll(IMap other)
			{
				throw new NotSupportedException();
			}

			public virtual object Remove(object key)
			{
				throw new NotSupportedException();
			}

			public virtual int Size()
			{
				return this.inner.Size();
			}

			/// <summary>
			/// Entries are wrapped in ReadOnlyCollection, so removal through the entry view throws.
			/// </summary>
			public virtual IObjectCollection GetEntries()
			{
				return new ReadOnlyCollection(this.inner.GetEntries());
			}

			public override string ToString()
			{
				return this.inner.ToString();
			}

			/// <summary>
			/// Read-only set whose iterator wraps each element in ReadOnlyEntry, so SetValue on an
			/// entry taken from it throws. Every element of the wrapped set must be an IMapEntry,
			/// or the cast in Next throws InvalidCastException.
			/// </summary>
			private class ReadOnlyEntrySet : ReadOnlySet
			{
				/// <summary>
				/// Forwards Key, Value, Equals, GetHashCode and ToString to the wrapped entry, and
				/// refuses SetValue.
				/// </summary>
				private class ReadOnlyEntry : IMapEntry
				{
					internal IMapEntry entry;

					internal ReadOnlyEntry(IMapEntry entry)
					{
						this.entry = entry;
					}

					public override bool Equals(object obj)
					{
						return this.entry.Equals(obj);
					}

					public virtual object Key
					{
						get
						{
							return this.entry.Key;
						}
					}

					public virtual object Value
					{
						get
						{
							return this.entry.Value;
						}
					}

					public override int GetHashCode()
					{
						return this.entry.GetHashCode();
					}

					public virtual object SetValue(object newValue)
					{
						throw new NotSupportedException();
					}

					public override string ToString()
					{
						return this.entry.ToString();
					}
				}

				private sealed class ReadOnlyEntryEnumerator : IObjectIterator
				{
					internal IObjectIterator iterator;

					private readonly ReadOnlyEntrySet owner;

					public ReadOnlyEntryEnumerator(ReadOnlyEntrySet owner)
					{
						this.owner = owner;
						this.iterator = this.owner.inner.GetIterator();
					}

					public bool HasNext
					{
						get
						{
							return this.iterator.HasNext;
						}
					}

					public object Next()
					{
						return new ReadOnlyMap.ReadOnlyEntrySet.ReadOnlyEntry((IMapEntry)this.iterator.Next());
					}

					public void Remove()
					{
						throw new NotSupportedException();
					}
				}

				internal ReadOnlyEntrySet(IObjectSet set) : base(set)
				{
				}

				public override IObjectIterator GetIterator()
				{
					return new ReadOnlyEntryEnumerator(this);
				}

				/// <summary>
				/// Built from GetIterator rather than inner.ToArray, so the array holds the
				/// ReadOnlyEntry wrappers and not the inner set's own entries.
				/// </summary>
				public override object[] ToArray()
				{
					int count = this.inner.Count;
					object[] array = new object[count];
					IObjectIterator iterator = this.GetIterator();
					// The array is filled from the first slot onwards, so element order is
					// iteration order.
					int nextIndex = 0;
					while (nextIndex < count)
					{
						array[nextIndex++] = iterator.Next();
					}
					return array;
				}

				/// <summary>
				/// Uses the same wrapped entries as ToArray. It reuses target when it holds count
				/// elements and otherwise allocates an array of target's element type. A spare slot
				/// after the last entry is set to null.
				/// </summary>
				public override Array CopyToTypedArray(Array target)
				{
					int count = this.inner.Count;
					int nextIndex = 0;
					IObjectIterator iterator = this.GetIterator();
					if (count > target.Length)
					{
						Type elementType = target.GetType().GetElementType();
						target = (object[])UtilityHelpers.CreateJaggedArrayByLengths(elementType, new int[] { count });
					}
					while (nextIndex < count)
					{
						target.SetValue(iterator.Next(), nextIndex++);
					}
					if (nextIndex < target.Length)
					{
						target.SetValue(null, nextIndex);
					}
					return target;
				}
			}
		}

		/// <summary>
		/// Read-only set in which Equals and GetHashCode forward to the inner set.
		/// </summary>
		private class ReadOnlySet : ReadOnlyCollection, IObjectSet
		{
			internal ReadOnlySet(IObjectSet set) : base(set)
			{
			}

			public override bool Equals(object obj)
			{
				return this.inner.Equals(obj);
			}

			public override int GetHashCode()
			{
				return this.inner.GetHashCode();
			}
		}

		/// <summary>
		/// Read-only sorted map in which derived sorted maps are wrapped read-only again.
		/// </summary>
		private class ReadOnlySortedMap : ReadOnlyMap, ISortedMap
		{
			private readonly ISortedMap innerSortedMap;

			internal ReadOnlySortedMap(ISortedMap map) : base(map)
			{
				this.innerSortedMap = map;
			}

			public virtual IComparer GetComparer()
			{
				return this.innerSortedMap.GetComparer();
			}

			public virtual object GetKey()
			{
				return this.innerSortedMap.GetKey();
			}

			public virtual ISortedMap WithKey(object key)
			{
				return new ReadOnlySortedMap(this.innerSortedMap.WithKey(key));
			}

			public virtual object GetValue()
			{
				return this.innerSortedMap.GetValue();
			}

			public virtual ISortedMap WithEntry(object fromKey, object toKey)
			{
				return new ReadOnlySortedMap(this.innerSortedMap.WithEntry(fromKey, toKey));
			}

			public virtual ISortedMap WithoutKey(object key)
			{
				return new ReadOnlySortedMap(this.innerSortedMap.WithoutKey(key));
			}
		}

		/// <summary>
		/// Read-only sorted set in which derived sorted sets are wrapped read-only again.
		/// </summary>
		private class ReadOnlySortedSet : ReadOnlySet, ISortedSet
		{
			private readonly ISortedSet innerSortedSet;

			internal ReadOnlySortedSet(ISortedSet set) : base(set)
			{
				this.innerSortedSet = set;
			}

			public virtual IComparer GetComparer()
			{
				return this.innerSortedSet.GetComparer();
			}

			public virtual object GetItem()
			{
				return this.innerSortedSet.GetItem();
			}

			public virtual ISortedSet WithItem(object item)
			{
				return new ReadOnlySortedSet(this.innerSortedSet.WithItem(item));
			}

			public virtual object GetFirst()
			{
				return this.innerSortedSet.GetFirst();
			}

			public virtual ISortedSet WithRange(object fromItem, object toItem)
			{
				return new ReadOnlySortedSet(this.innerSortedSet.WithRange(fromItem, toItem));
			}

			public virtual ISortedSet WithoutItem(object item)
			{
				return new ReadOnlySortedSet(this.innerSortedSet.WithoutItem(item));
			}
		}

		/// <summary>
		/// Adapts an IEnumerator to IObjectIterator with one-step look-ahead. needsAdvance says
		/// whether MoveNext must be called before the next answer, and hasNextValue caches that
		/// answer.
		/// </summary>
		private sealed class EnumeratorAdapter : IObjectIterator
		{
			private readonly IEnumerator enumerator;

			private bool needsAdvance;

			private bool hasNextValue;

			internal EnumeratorAdapter(IEnumerator enumerator)
			{
				this.enumerator = enumerator;
				this.needsAdvance = true;
				this.hasNextValue = false;
			}

			/// <summary>
			/// MoveNext runs only when a fresh answer is needed, so repeated HasNext calls do not
			/// skip elements. For a two-element source, the sequence HasNext, HasNext, Next returns
			/// the first element after a single MoveNext.
			/// </summary>
			public bool HasNext
			{
				get
				{
					if (this.needsAdvance)
					{
						this.hasNextValue = this.enumerator.MoveNext();
						this.needsAdvance = false;
					}
					return this.hasNextValue;
				}
			}

			/// <summary>
			/// Next checks HasNext first, so it works without a preceding HasNext call. Setting
			/// needsAdvance defers the next MoveNext until an answer is asked for. Past the end it
			/// throws InvalidOperationException.
			/// </summary>
			public object Next()
			{
				if (this.HasNext)
				{
					this.needsAdvance = true;
					return this.enumerator.Current;
				}
				throw new InvalidOperationException();
			}

			/// <summary>
			/// Removal is not supported through this adapter and throws InvalidOperationException.
			/// </summary>
			public void Remove()
			{
				throw new InvalidOperationException();
			}
		}
	}
}
