/*
 * Implements a set on top of HashMap. Each element is stored as a key whose value is the set
 * itself, so a present element always has a non-null value. Add, Remove and Contains map onto Put,
 * Remove and ContainsKey, and iteration uses the map's key view.
 */
using System;
using Collections;


namespace GraphLayout
{
	internal class HashSet : SetBase, ICloneable , IObjectSet
	{
		[NonSerialized]
		internal HashMap map;

		public HashSet() : 
			this(new HashMap())
		{
		}

		public HashSet(int initialCapacity) : 
			this(new HashMap(initialCapacity))
		{
		}

		public HashSet(int initialCapacity, float loadFactor) : 
			this(new HashMap(initialCapacity, loadFactor))
		{
		}

		/// <summary>
		/// Duplicates in the source collection collapse into a single element.
		/// </summary>
		public HashSet(IObjectCollection collection) : 
			this(new HashMap((collection.Count < 6) ? 11 : collection.Count * 2))
		{
			IObjectIterator iterator;
			iterator = collection.GetIterator();
			while (iterator.HasNext) {
				this.Add(iterator.Next());
			}
		}

		internal HashSet(HashMap map)
		{
			this.map = map;
		}

		public override bool Add(object element)
		{
			// Put returns null only for a newly added key, because every stored value is this set;
			// re-adding an existing element returns false.
			return this.map.Put(element, this) == null;
		}

		public override void Clear()
		{
			this.map.Clear();
		}

		public virtual object Clone()
		{
			HashSet copy = (HashSet)this.MemberwiseClone();
			// Every value in the copied map still refers to the original set, which is harmless
			// because only whether a value is non-null is checked.
			copy.map = (HashMap)this.map.Clone();
			return copy;
		}

		public override bool Contains(object @object)
		{
			return this.map.ContainsKey(@object);
		}

		public override bool Empty {
			
			get
			{
				return this.map.Empty;
			}
		}

		public override IObjectIterator GetIterator()
		{
			return this.map.GetValues().GetIterator();
		}

		public override bool Remove(object @object)
		{
			return this.map.Remove(@object) != null;
		}

		public override int Count {
			
			get
			{
				return this.map.Size();
			}
		}

		internal virtual HashMap CreateMap(int initialCapacity, float loadFactor)
		{
			return new HashMap(initialCapacity, loadFactor);
		}
	}
}
