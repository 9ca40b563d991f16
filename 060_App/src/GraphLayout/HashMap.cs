/*
 * Implements a chained hash map over a bucket array whose length is a power of two. Each key's
 * hash code is masked with length minus one to pick a bucket, and entries that collide form a
 * singly linked list through Entry.next, with the newest entry at the head. Put2 inserts or
 * replaces, and once size passes threshold (bucket count times load factor) it doubles the array;
 * Resize relinks the existing Entry objects using their cached hash. Null keys live in bucket 0
 * with hash 0. EntrySet, KeySet and Values are live views over the same map, and their iterators
 * throw ModificationConflictException if modCount changes behind them.
 */
using System;
using zaldaNia.yFiles.Util;
using Collections;

namespace GraphLayout
{
	/// <summary>
	/// Keys are matched by cached hash and then Equals, so a key's hash code must not change while
	/// it is stored.
	/// </summary>
	internal class HashMap : MapBase, ICloneable , IMap
	{
		/// <summary>
		/// Sixteen buckets; the same constant also serves as the 16-bit shift in
		/// RoundUpToPowerOfTwo.
		/// </summary>
		private const int DefaultCapacity = 1<<4;
		[NonSerialized]
		internal int size;
		[NonSerialized]
		internal HashMap.Entry[] buckets;
		internal readonly float loadFactor;
		/// <summary>
		/// The next new key that pushes size above this triggers a resize; with 16 buckets and a
		/// load factor of 0.75 it is 12.
		/// </summary>
		internal int threshold;
		[NonSerialized]
		internal int modCount;
		/// <summary>
		/// Lazily created view returned by GetValues and reused on later calls.
		/// </summary>
		private IObjectSet interface145_0;
		/// <summary>
		/// Lazily created view returned by GetEntries and reused on later calls.
		/// </summary>
		private IObjectCollection interface72_0;
		internal virtual HashMap.Entry[] CreateBuckets(int length)
		{
			return new HashMap.Entry[length];
		}

		public HashMap() : 
			this(DefaultCapacity)
		{
		}

		public HashMap(int initialCapacity)
		{
			// A negative capacity is rejected, and zero becomes DefaultCapacity inside
			// RoundUpToPowerOfTwo.
			if (initialCapacity >= 0)
			{
				initialCapacity = RoundUpToPowerOfTwo(initialCapacity);
				this.size = 0;
				this.buckets = this.CreateBuckets(initialCapacity);
				this.loadFactor = 0.75f;
				this.UpdateThreshold();
			}
			else
			{
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// Rounds up to a power of two so that masking with length minus one gives a valid index;
		/// it caps at 2^30 and maps 0 to 16. The shifts copy the highest set bit into every lower
		/// bit, and the first decrement keeps an exact power unchanged: 10 becomes 9 (1001), then
		/// 15 (1111), and 16 is returned; 16 becomes 15, then 16 again.
		/// </summary>
		private static int RoundUpToPowerOfTwo(int capacity)
		{
			if (capacity >= 1<<30)
			{
				return 1<<30;
			}
			if (capacity == 0)
			{
				return DefaultCapacity;
			}
			capacity--;
			capacity |= capacity>>1;
			capacity |= capacity>>2;
			capacity |= capacity>>4;
			capacity |= capacity>>8;
			capacity |= capacity>>DefaultCapacity;
			return capacity+1;
		}

		public HashMap(int initialCapacity, float loadFactor)
		{
			// Unlike the other constructor, this one accepts any positive load factor.
			if (initialCapacity >= 0 && loadFactor > 0.0f)
			{
				initialCapacity = RoundUpToPowerOfTwo(initialCapacity);
				this.size = 0;
				this.buckets = this.CreateBuckets((initialCapacity == 0) ? 1 : initialCapacity);
				this.loadFactor = loadFactor;
				this.UpdateThreshold();
			}
			else
			{
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// Presizes to 11 for small maps, or to twice the source size; a 10-entry source gives 20,
		/// which rounds to 32 buckets with a threshold of 24.
		/// </summary>
		public HashMap(IMap map) : 
			this((map.Size() < 6) ? 11 : map.Size() * 2)
		{
			this.PutAllInternal(map);
		}

		public override void Clear()
		{
			// An empty map is left untouched, so its modCount stays the same and open iterators
			// remain valid.
			if (this.size > 0)
			{
				this.size = 0;
				ArraySorter.Fill(this.buckets, null);
				this.modCount++;
			}
		}

		public override object Clone()
		{
			// Entries are re-inserted through Put2 into a fresh bucket array rather than shared,
			// so later changes to either map leave the other's chains intact; the key and value
			// objects themselves are shared.
			HashMap copy = (HashMap)base.Clone();
			copy.size = 0;
			copy.buckets = this.CreateBuckets(this.buckets.Length);
			for (int i = 0; i < this.buckets.Length; i++)
			{
				HashMap.Entry entry = this.buckets[i];
				while (entry != null)
				{
					copy.Put2(entry.Key, entry.Value);
					entry = entry.next;
				}
			}
			return copy;
		}

		private void UpdateThreshold()
		{
			// The cast truncates toward zero: 16 × 0.75 gives 12.
			this.threshold = (int)((float)this.buckets.Length * this.loadFactor);
		}

		public override bool ContainsKey(object key)
		{
			HashMap.Entry entry = this.GetEntry(key);
			return entry != null;
		}

		/// <summary>
		/// Scans every chain linearly; null is searched in a separate loop because it cannot be the
		/// receiver of Equals.
		/// </summary>
		public override bool ContainsValue(object value)
		{
			if (value != null)
			{
				for (int i = this.buckets.Length; --i >= 0; )
				{
					HashMap.Entry entry = this.buckets[i];
					while (entry != null)
					{
						if (value.Equals(entry.value))
						{
							return true;
						}
						entry = entry.next;
					}
				}
				return false;
			}
			for (int i = this.buckets.Length; --i >= 0; )
			{
				for (HashMap.Entry entry = this.buckets[i]; entry != null; entry = entry.next)
				{
					if (entry.value == null)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns a new view on each call whose items are the Entry objects themselves (IMapEntry)
		/// rather than bare keys; PutAllInternal relies on this.
		/// </summary>
		public override IObjectSet GetKeys()
		{
			return new HashMap.EntrySet(this);
		}

		public override object Get(object key)
		{
			HashMap.Entry entry = this.GetEntry(key);
			if (entry != null)
			{
				return entry.value;
			}
			return null;
		}

		internal HashMap.Entry GetEntry(object key)
		{
			HashMap.Entry entry;
			if (key == null)
			{
				entry = this.GetNullKeyEntry();
			}
			else
			{
				int hash = key.GetHashCode();
				// Subtraction binds tighter than &, so this is hash & (Length - 1), which is a
				// valid index even for negative hashes: -7 & 15 gives 9.
				int index = hash & this.buckets.Length - 1;
				entry = this.GetEntry(key, index, hash);
			}
			return entry;
		}

		/// <summary>
		/// Comparing the cached hash first avoids calling Equals on most entries in the chain.
		/// </summary>
		internal HashMap.Entry GetEntry(object key, int index, int hash)
		{
			HashMap.Entry entry = this.buckets[index];
			while (entry != null)
			{
				if (entry.hash == hash && key.Equals(entry.key))
				{
					break;
				}
				entry = entry.next;
			}
			return entry;
		}

		/// <summary>
		/// Null keys are only ever placed in bucket 0, so only that chain is searched.
		/// </summary>
		internal HashMap.Entry GetNullKeyEntry()
		{
			HashMap.Entry entry = this.buckets[0];
			while (entry != null)
			{
				if (entry.key == null)
				{
					break;
				}
				entry = entry.next;
			}
			return entry;
		}

		public override bool Empty
		{
			
			get
			{
				return this.size == 0;
			}
		}

		/// <summary>
		/// The items of this view are keys, produced by KeyIterator; HashSet iterates its elements
		/// through it.
		/// </summary>
		public override IObjectSet GetValues()
		{
			if (this.interface145_0 == null)
			{
				this.interface145_0 = new HashMap.KeySet(this);
			}
			return this.interface145_0;
		}

		public override object Put(object key, object value)
		{
			return this.Put2(key, value);
		}

		/// <summary>
		/// Returns the previous value, or null for a new key (and also when the old value was
		/// null). Replacing the value of an existing key changes neither size nor modCount, so
		/// iterators stay valid.
		/// </summary>
		internal virtual object Put2(object key, object value)
		{
			HashMap.Entry entry;
			if (key == null)
			{
				entry = this.GetNullKeyEntry();
				if (entry == null)
				{
					this.modCount++;
					// Size is raised before the insert, so the 13th new key in a 16-bucket map
					// (threshold 12) first grows it to 32 buckets.
					if (++this.size > this.threshold)
					{
						this.ResizeIfNeeded();
					}
					// The int literal selects the hash overload, which gives the null key bucket 0
					// and hash 0.
					entry = this.CreateEntry(null, 0, 0);
				}
			}
			else
			{
				int hash = key.GetHashCode();
				int index = hash & this.buckets.Length - 1;
				entry = this.GetEntry(key, index, hash);
				if (entry == null)
				{
					this.modCount++;
					if (++this.size > this.threshold)
					{
						this.ResizeIfNeeded();
						// The bucket count has changed, so the index must be recomputed or the
						// entry would land in the wrong chain.
						index = (hash & this.buckets.Length - 1);
					}
					// The new entry starts with a null value, which is assigned just below.
					entry = this.CreateEntry(key, index, hash);
				}
			}
			object result = entry.value;
			entry.value = value;
			return result;
		}

		/// <summary>
		/// This overload takes a value instead of a hash, and Entry computes the hash from the key.
		/// </summary>
		internal virtual HashMap.Entry CreateEntry(object key, int index, object value)
		{
			HashMap.Entry entry = new HashMap.Entry(key, value);
			// Insertion is at the chain head, so a bucket is walked newest first.
			entry.next = this.buckets[index];
			this.buckets[index] = entry;
			return entry;
		}

		internal virtual HashMap.Entry CreateEntry(object key, int index, int hash)
		{
			HashMap.Entry entry = new HashMap.Entry(key, hash);
			entry.next = this.buckets[index];
			this.buckets[index] = entry;
			return entry;
		}

		public override void PutAll(IMap map)
		{
			if (!map.Empty)
			{
				this.PutAllInternal(map);
			}
		}

		private void PutAllInternal(IMap map)
		{
			// Grows once for the worst case in which no incoming key already exists, which avoids
			// repeated doubling. For example, an empty map receiving 20 entries resizes to
			// RoundUpToPowerOfTwo(40), which is 64 buckets.
			int newSize = this.size + map.Size();
			if (newSize > this.threshold)
			{
				this.Resize(newSize);
			}
			IObjectIterator iterator;
			// GetKeys on these maps yields IMapEntry items, hence the cast below.
			iterator = map.GetKeys().GetIterator();
			while (iterator.HasNext)
			{
				IMapEntry mapEntry = (IMapEntry)iterator.Next();
				this.Put2(mapEntry.Key, mapEntry.Value);
			}
		}

		/// <summary>
		/// Allocates twice the requested capacity, rounded up to a power of two. It then moves
		/// every existing Entry into the new array by its cached hash, without calling GetHashCode
		/// again; head insertion reverses the chain order within a bucket.
		/// </summary>
		internal virtual void Resize(int capacity)
		{
			int newLength = RoundUpToPowerOfTwo((capacity == 0) ? 1 : (capacity << 1));
			HashMap.Entry[] newBuckets = this.CreateBuckets(newLength);
			for (int i = 0; i < this.buckets.Length; i++)
			{
				HashMap.Entry entry = this.buckets[i];
				while (entry != null)
				{
					int index = entry.hash & newLength - 1;
					HashMap.Entry following = entry.next;
					entry.next = newBuckets[index];
					newBuckets[index] = entry;
					entry = following;
				}
			}
			this.buckets = newBuckets;
			this.UpdateThreshold();
		}

		internal virtual void ResizeIfNeeded()
		{
			// Passing the current length doubles it, so 16 buckets become 32.
			this.Resize(this.buckets.Length);
		}

		/// <summary>
		/// Null is returned both for a missing key and for a key whose value was null.
		/// </summary>
		public override object Remove(object key)
		{
			HashMap.Entry entry = this.RemoveEntryForKey(key);
			if (entry != null)
			{
				return entry.value;
			}
			return null;
		}

		/// <summary>
		/// The entry must currently be in this map, for example as returned by GetEntry; the code
		/// walks its bucket to find the predecessor.
		/// </summary>
		internal void RemoveEntry(HashMap.Entry entry)
		{
			int index = entry.hash & this.buckets.Length - 1;
			HashMap.Entry current = this.buckets[index];
			if (current == entry)
			{
				this.buckets[index] = entry.next;
			}
			else
			{
				while (current.next != entry && current.next != null)
				{
					current = current.next;
				}
				current.next = entry.next;
			}
			this.modCount++;
			this.size--;
		}

		/// <summary>
		/// Repeats the GetEntry lookup while tracking the predecessor, so a match is unlinked in
		/// one pass. The index stays 0 for a null key because null keys live in bucket 0.
		/// </summary>
		internal HashMap.Entry RemoveEntryForKey(object key)
		{
			int index = 0;
			HashMap.Entry entry;
			HashMap.Entry previous = null;
			if (key != null)
			{
				int hashCode = key.GetHashCode();
				index = (hashCode & this.buckets.Length - 1);
				entry = this.buckets[index];
				while (entry != null)
				{
					if (entry.hash == hashCode && key.Equals(entry.key))
					{
						break;
					}
					previous = entry;
					entry = entry.next;
				}
			}
			else
			{
				entry = this.buckets[0];
				while (entry != null)
				{
					if (entry.key == null)
					{
						break;
					}
					previous = entry;
					entry = entry.next;
				}
			}
			if (entry == null)
			{
				return null;
			}
			if (previous == null)
			{
				this.buckets[index] = entry.next;
			}
			else
			{
				previous.next = entry.next;
			}
			this.modCount++;
			this.size--;
			return entry;
		}
		
		public override int Size()
		{
			return this.size;
		}

		public override IObjectCollection GetEntries()
		{
			if (this.interface72_0 == null)
			{
				this.interface72_0 = new HashMap.Values(this);
			}
			return this.interface72_0;
		}

		internal class Entry : SimpleEntry
		{
			/// <summary>
			/// Cached at insertion and used again for placement on resize and removal.
			/// </summary>
			internal readonly int hash;
			internal HashMap.Entry next;
			internal Entry(object key, int hash) : base(key, (object)null)
			{
				this.hash = hash;
			}

			internal Entry(object key, object value) : base(key, value)
			{
				this.hash = (key == null) ? 0 : key.GetHashCode();
			}

			/// <summary>
			/// Clones the rest of the chain recursively, so the copy gets its own nodes while the
			/// keys and values are shared.
			/// </summary>
			public override object Clone()
			{
				HashMap.Entry copy = (HashMap.Entry)base.Clone();
				if (this.next != null)
				{
					copy.next = (HashMap.Entry)this.next.Clone();
				}
				return copy;
			}
		}
		
		/// <summary>
		/// Walks the buckets in ascending order and each chain from head to tail. index is the next
		/// bucket to start; nextEntry is the rest of the current chain; previous is current's
		/// predecessor, which Remove needs.
		/// </summary>
		private class HashIterator
		{
			private int index;
			internal int expectedModCount;
			internal HashMap.Entry nextEntry;
			internal HashMap.Entry current;
			internal HashMap.Entry previous;
			internal readonly HashMap map;
			internal HashIterator(HashMap map)
			{
				this.map = map;
				this.expectedModCount = map.modCount;
				this.nextEntry = null;
			}

			public virtual bool HasNext
			{
				
				// Only skips empty buckets and consumes nothing; the check for outside changes
				// happens in Advance.
				get
				{
					if (this.nextEntry != null)
					{
						return true;
					}
					while (this.index < this.map.buckets.Length)
					{
						if (this.map.buckets[this.index] != null)
						{
							return true;
						}
						this.index++;
					}
					return false;
				}
			}

			internal void CheckForComodification()
			{
				if (this.expectedModCount != this.map.modCount)
				{
					throw new ModificationConflictException();
				}
			}

			internal void Advance()
			{
				this.CheckForComodification();
				if (!this.HasNext)
				{
					throw new InvalidOperationException();
				}
				if (this.nextEntry == null)
				{
					// HasNext left index on a non-empty bucket, so that bucket's head is taken and
					// index moves past it.
					this.current = this.map.buckets[this.index++];
					this.nextEntry = this.current.next;
					this.previous = null;
					return;
				}
				// After a Remove, current is null, so previous keeps pointing at the still-linked
				// predecessor of the removed entry.
				if (this.current != null)
				{
					this.previous = this.current;
				}
				this.current = this.nextEntry;
				this.nextEntry = this.nextEntry.next;
			}

			public void Remove()
			{
				this.CheckForComodification();
				if (this.current == null)
				{
					throw new InvalidOperationException();
				}
				// With no predecessor, current is the bucket head, so the head is replaced by its
				// successor.
				if (this.previous == null)
				{
					int index = this.current.hash & this.map.buckets.Length - 1;
					this.map.buckets[index] = this.map.buckets[index].next;
				}
				else
				{
					this.previous.next = this.current.next;
				}
				// Clearing current makes a second Remove before the next Next throw.
				this.current = null;
				// Raising both counts keeps this iterator valid, while other open iterators on the
				// map will throw.
				this.expectedModCount++;
				this.map.modCount++;
				this.map.size--;
			}
		}

		private class EntryIterator : HashMap.HashIterator, IObjectIterator
		{
			 
			internal EntryIterator(HashMap map) : base(map)
			{
			}

			public virtual object Next()
			{
				this.Advance();
				return this.current;
			}
		}

		private class KeyIterator : HashMap.HashIterator, IObjectIterator
		{
			 
			internal KeyIterator(HashMap map) : base(map)
			{
			}

			public virtual object Next()
			{
				this.Advance();
				return this.current.key;
			}
		}

		private class ValueIterator : HashMap.HashIterator, IObjectIterator
		{
			 
			internal ValueIterator(HashMap map) : base(map)
			{
			}

			public virtual object Next()
			{
				this.Advance();
				return this.current.value;
			}
		}
		
		/// <summary>
		/// Live view whose items are the map's Entry objects; removals through it act on the map.
		/// </summary>
		internal class EntrySet : SetBase
		{
			private readonly HashMap map;

			public EntrySet(HashMap map)
			{
				this.map = map;
			}

			internal virtual HashMap GetMap()
			{
				return this.map;
			}

			public override int Count {
				
				get
				{
					return this.map.size;
				}
			}

			public override void Clear()
			{
				this.map.Clear();
			}

			/// <summary>
			/// Removes only when the key exists and its value also matches, so an entry with the
			/// right key but a different value stays.
			/// </summary>
			public override bool Remove(object @object)
			{
				if (@object is IMapEntry)
				{
					IMapEntry mapEntry = ((IMapEntry)@object);
					HashMap.Entry entry = this.map.GetEntry(mapEntry.Key);
					if (EntrySet.ValueMatches(entry, mapEntry))
					{
						this.map.RemoveEntry(entry);
						return true;
					}
				}
				return false;
			}

			public override bool Contains(object @object)
			{
				if (@object is IMapEntry)
				{
					IMapEntry mapEntry = ((IMapEntry)@object);
					HashMap.Entry entry = this.map.GetEntry(mapEntry.Key);
					return EntrySet.ValueMatches(entry, mapEntry);
				}
				return false;
			}

			/// <summary>
			/// A null stored value matches only a null value.
			/// </summary>
			private static bool ValueMatches(HashMap.Entry entry, IMapEntry mapEntry)
			{
				if (entry != null)
				{
					if (entry.value != null)
					{
						return entry.value.Equals(mapEntry.Value);
					}
					return mapEntry.Value == null;
				}
				return false;
			}

			public override IObjectIterator GetIterator()
			{
				return new HashMap.EntryIterator(this.map);
			}
		}

		private sealed class KeySet : SetBase
		{
			private readonly HashMap map;
			public KeySet(HashMap map)
			{
				this.map = map;
			}

			public override bool Contains(object @object)
			{
				return this.map.ContainsKey(@object);
			}

			public override int Count {
				
				get
				{
					return this.map.Size();
				}
			}

			public override void Clear()
			{
				this.map.Clear();
			}

			public override bool Remove(object @object)
			{
				// Unlinks the entry directly, so a key mapped to a null value is still reported as
				// removed.
				return this.map.RemoveEntryForKey(@object) != null;
			}

			public override IObjectIterator GetIterator()
			{
				return new HashMap.KeyIterator(this.map);
			}
		}
		
		private sealed class Values : CollectionHelper
		{
			private readonly HashMap map;
			public Values(HashMap map)
			{
				this.map = map;
			}

			public override bool Contains(object @object)
			{
				return this.map.ContainsValue(@object);
			}

			public override int Count {
				
				get
				{
					return this.map.Size();
				}
			}

			public override void Clear()
			{
				this.map.Clear();
			}

			public override IObjectIterator GetIterator()
			{
				return new HashMap.ValueIterator(this.map);
			}
		}
	}
}
