/*
 * Keeps a sorted set of objects in an ISortedMap that stores each item as both its key and its
 * value. Ordering, lookup and removal all go through the map's comparer or, when the map has none,
 * the items' own IComparable. WithItem, WithRange and WithoutItem wrap whatever ISortedMap the
 * backing map's WithKey, WithEntry or WithoutKey returns, while Clone and the copy constructors
 * give the new set a map of its own.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Collections;

namespace GraphLayout
{
	[Serializable]
	internal class ObjectSet : SetBase, ICloneable, ISortedSet
	{
		[NonSerialized]
		private ISortedMap map;

		private ObjectSet(ISortedMap map)
		{
			this.map = map;
		}

		public ObjectSet()
		{
			this.map = new SortedMap();
		}

		public ObjectSet(IObjectCollection items) : this()
		{
			this.AddAll(items);
		}

		public ObjectSet(IComparer comparer)
		{
			this.map = new SortedMap(comparer);
		}

		/// <summary>
		/// Takes the source's comparer first so the copied items keep the source's order, then adds
		/// each item through Add.
		/// </summary>
		public ObjectSet(ISortedSet source) : this(source.GetComparer())
		{
			IObjectIterator iterator = source.GetIterator();
			while (iterator.HasNext)
			{
				this.Add(iterator.Next());
			}
		}

		/// <summary>
		/// A null result from Put is taken to mean the item was not already present, so the return
		/// is true only for a new item.
		/// </summary>
		public override bool Add(object item)
		{
			return this.map.Put(item, item) == null;
		}

		public override bool AddAll(IObjectCollection items)
		{
			return base.AddAll(items);
		}

		public override void Clear()
		{
			this.map.Clear();
		}

		/// <summary>
		/// MemberwiseClone alone would leave both sets sharing one map, so the map is replaced:
		/// cloned when it is a SortedMap, otherwise copied into a new SortedMap.
		/// </summary>
		public virtual object Clone()
		{
			ObjectSet @class = (ObjectSet)this.MemberwiseClone();
			if (this.map is SortedMap)
			{
				@class.map = (ISortedMap)((SortedMap)this.map).Clone();
			}
			else
			{
				@class.map = new SortedMap(this.map);
			}
			return @class;
		}

		public virtual IComparer GetComparer()
		{
			return this.map.GetComparer();
		}

		public override bool Contains(object @object)
		{
			return this.map.ContainsKey(@object);
		}

		public virtual object GetItem()
		{
			return this.map.GetKey();
		}

		/// <summary>
		/// Comparing the item with itself checks that it can be ordered before the map is touched;
		/// with no comparer, the cast throws InvalidCastException for an item that is not
		/// IComparable.
		/// </summary>
		public virtual ISortedSet WithItem(object item)
		{
			IComparer comparer = this.map.GetComparer();
			if (comparer == null)
			{
				((IComparable)item).CompareTo(item);
			}
			else
			{
				comparer.Compare(item, item);
			}
			return new ObjectSet(this.map.WithKey(item));
		}

		public override bool Empty
		{
			get
			{
				return this.map.Empty;
			}
		}

		public override IObjectIterator GetIterator()
		{
			return this.map.GetValues().GetIterator();
		}

		public virtual object GetFirst()
		{
			return this.map.GetValue();
		}

		public override bool Remove(object @object)
		{
			return this.map.Remove(@object) != null;
		}

		public override int Count
		{
			get
			{
				return this.map.Size();
			}
		}

		/// <summary>
		/// A lower bound above the upper bound throws ArgumentException; equal bounds are accepted.
		/// </summary>
		public virtual ISortedSet WithRange(object from, object to)
		{
			IComparer comparer = this.map.GetComparer();
			if (comparer == null)
			{
				if (((IComparable)from).CompareTo(to) > 0)
				{
					throw new ArgumentException();
				}
			}
			else if (comparer.Compare(from, to) > 0)
			{
				throw new ArgumentException();
			}
			return new ObjectSet(this.map.WithEntry(from, to));
		}

		public virtual ISortedSet WithoutItem(object item)
		{
			IComparer comparer = this.map.GetComparer();
			if (comparer == null)
			{
				((IComparable)item).CompareTo(item);
			}
			else
			{
				comparer.Compare(item, item);
			}
			return new ObjectSet(this.map.WithoutKey(item));
		}
	}
}
