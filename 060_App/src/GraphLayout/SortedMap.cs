/*
 * Stores key/value pairs in key order as a red-black tree whose nodes are chunks of up to 64
 * sorted pairs, and also links every chunk to its in-order neighbours through PreviousChunk and
 * NextChunk. A lookup descends the tree by comparing the key with a chunk's first and last keys,
 * then binary-searches inside one chunk. An insertion fills or shifts within a chunk, pushes one
 * pair into a neighbour, or adds a new chunk and rebalances; a removal can merge a sparse chunk
 * into a neighbour and delete it from the tree. Structural changes bump Version, which the cursors
 * and the cached bounds of SortedSubMap compare against. SortedSubMap and the nested set classes
 * hold a reference to the map and read its tree directly.
 */
using System;
using System.Collections;
using Collections;

namespace GraphLayout
{
	/// <summary>
	/// The map itself. Keys are ordered by Comparer when it is set, otherwise by casting each key
	/// to IComparable.
	/// </summary>
	[Serializable]
	internal class SortedMap : MapBase, ICloneable, ISortedMap
	{
		/// <summary>
		/// Number of pairs across all chunks, kept in step by Put, AddToNode, the remove methods
		/// and Clear; Size and the views' Count return it directly.
		/// </summary>
		[NonSerialized]
		internal int Size2;

		/// <summary>
		/// Ordering used for every key comparison. When it is null, keys must implement IComparable
		/// or the cast in AsComparable throws InvalidCastException. Unlike the other fields here,
		/// it carries no NonSerialized attribute.
		/// </summary>
		internal IComparer Comparer;

		/// <summary>
		/// Bumped on each insertion of a new key, each removal and Clear, but not when Put only
		/// replaces the value of an existing key. Cursors and sub-map caches compare against it.
		/// </summary>
		[NonSerialized]
		internal int Version;

		/// <summary>
		/// Lazily created view returned by GetKeys, cached so repeated calls return the same
		/// object.
		/// </summary>
		[NonSerialized]
		internal IObjectSet EntrySetView;

		/// <summary>
		/// Root of the chunk tree; null when the map is empty.
		/// </summary>
		[NonSerialized]
		internal ChunkNode Root;

		/// <summary>
		/// A plain cast, so a key that is not IComparable fails with InvalidCastException before
		/// any comparison is made.
		/// </summary>
		internal static IComparable AsComparable(object key)
		{
			return (IComparable)key;
		}

		public SortedMap()
		{
		}

		public SortedMap(IComparer comparer)
		{
			this.Comparer = comparer;
		}

		/// <summary>
		/// Fills the map through PutAll; the comparer stays null, so the keys are ordered by their
		/// own IComparable implementation.
		/// </summary>
		public SortedMap(zaldaNia.yFiles.Util.IMap map)
		{
			this.PutAll(map);
		}

		/// <summary>
		/// Bulk-loads from another sorted map and takes over its comparer. Each item from the
		/// source's GetKeys iterator is cast to an entry and appended behind the previous one with
		/// AddToNode, which makes no comparisons and so relies on the items arriving in ascending
		/// key order.
		/// </summary>
		public SortedMap(ISortedMap map) : this(map.GetComparer())
		{
			ChunkNode node = null;
			IObjectIterator iterator = map.GetKeys().GetIterator();
			while (iterator.HasNext)
			{
				IMapEntry entry = (IMapEntry)iterator.Next();
				node = this.AddToNode(node, entry.Key, entry.Value);
			}
		}

		/// <summary>
		/// Appends one pair behind everything already in the map and returns the chunk that now
		/// holds the last pair, ready for the next call. A null node starts a fresh root. A full
		/// chunk (Count2 of 64) gets a new chunk linked as its right child and rebalanced.
		/// Otherwise the pair goes to the back of node. Version is not touched.
		/// </summary>
		internal virtual ChunkNode AddToNode(ChunkNode node, object key, object value)
		{
			if (node == null)
			{
				node = this.NewChunk(key, value);
				this.Root = node;
				this.Size2 = 1;
			}
			else if (node.Count2 == 64)
			{
				ChunkNode chunk = this.NewChunk(key, value);
				this.LinkRightChunk(node, chunk);
				this.Rebalance(chunk);
				this.Size2++;
				node = chunk;
			}
			else
			{
				this.InsertAtBack(node, key, value);
				this.Size2++;
			}
			return node;
		}

		/// <summary>
		/// Drops the whole tree at once; the Version bump makes open cursors throw on their next
		/// step.
		/// </summary>
		public override void Clear()
		{
			this.Root = null;
			this.Size2 = 0;
			this.Version++;
		}

		/// <summary>
		/// Builds the copy from fresh chunks. DeepCopy duplicates each chunk's arrays and children
		/// but leaves the chunk links null, so the loop walks the copied tree in order with
		/// Successor and relinks each chunk to the next. EntrySetView is cleared so the copy
		/// creates its own view over itself. Keys and values are copied as references, not cloned.
		/// </summary>
		public override object Clone()
		{
			SortedMap copy = (SortedMap)base.Clone();
			copy.EntrySetView = null;
			if (this.Root != null)
			{
				copy.Root = this.Root.DeepCopy(null);
				// The walk starts at the smallest chunk. Each pass links node and its successor
				// both ways, so once the walk ends every chunk is linked to its neighbours.
				ChunkNode node = SortedMap.Leftmost(copy.Root);
				while (node != null)
				{
					ChunkNode next = SortedMap.Successor(node);
					if (next != null)
					{
						next.PreviousChunk = node;
						node.NextChunk = next;
					}
					node = next;
				}
			}
			return copy;
		}

		/// <summary>
		/// In-order successor found from tree pointers alone: the leftmost chunk of the right
		/// subtree if there is one, otherwise the first ancestor reached from a left subtree.
		/// Returns null for the rightmost chunk. Using only tree pointers lets Clone call it before
		/// the chunk links exist.
		/// </summary>
		private static ChunkNode Successor(ChunkNode node)
		{
			if (node.RightChild != null)
			{
				return SortedMap.Leftmost(node.RightChild);
			}
			ChunkNode parent = node.Parent;
			while (parent != null)
			{
				if (node != parent.RightChild)
				{
					break;
				}
				node = parent;
				parent = parent.Parent;
			}
			return parent;
		}

		public virtual IComparer GetComparer()
		{
			return this.Comparer;
		}

		/// <summary>
		/// Descends one chunk at a time. A key below the chunk's first key goes left, and one above
		/// its last key goes right. A key between them can only be in this chunk, so a binary
		/// search over the inner slots First+1 to Last-1 settles it there. Returns false once the
		/// descent falls off the tree.
		/// </summary>
		public override bool ContainsKey(object key)
		{
			// Cast once per lookup. When Comparer is set this stays null and CompareKeys uses the
			// comparer instead.
			IComparable comparable = (this.Comparer == null) ? SortedMap.AsComparable(key) : null;
			ChunkNode node = this.Root;
			while (node != null)
			{
				object[] keys = node.Keys;
				int first = node.First;
				int cmp = this.CompareKeys(comparable, key, keys[first]);
				if (cmp < 0)
				{
					node = node.LeftChild;
					continue;
				}
				if (cmp == 0)
				{
					return true;
				}
				int last = node.Last;
				// With a single pair, first equals last, so cmp keeps its positive result against
				// the first key and the search continues to the right.
				if (first != last)
				{
					cmp = this.CompareKeys(comparable, key, keys[last]);
				}
				if (cmp <= 0)
				{
					if (cmp == 0)
					{
						return true;
					}
					int low = first + 1;
					int high = last - 1;
					while (low <= high)
					{
						// Addition binds tighter than the shift, so this is (low + high) / 2 for
						// the non-negative indices used here; low 1 and high 6 give mid 3.
						int mid = low + high >> 1;
						cmp = this.CompareKeys(comparable, key, keys[mid]);
						if (cmp > 0)
						{
							low = mid + 1;
						}
						else
						{
							if (cmp == 0)
							{
								return true;
							}
							high = mid - 1;
						}
					}
					return false;
				}
				node = node.RightChild;
			}
			return false;
		}

		/// <summary>
		/// Linear scan over every pair in key order along the chunk list. With a non-null argument
		/// it compares using the argument's Equals; with null it tests each slot for null, so no
		/// Equals call is made on a null.
		/// </summary>
		public override bool ContainsValue(object value)
		{
			if (this.Root == null)
			{
				return false;
			}
			ChunkNode node = SortedMap.Leftmost(this.Root);
			if (value != null)
			{
				while (node != null)
				{
					int last = node.Last;
					object[] values = node.Values;
					for (int i = node.First; i <= last; i++)
					{
						if (value.Equals(values[i]))
						{
							return true;
						}
					}
					node = node.NextChunk;
				}
			}
			else
			{
				while (node != null)
				{
					int last = node.Last;
					object[] values = node.Values;
					for (int i = node.First; i <= last; i++)
					{
						if (values[i] == null)
						{
							return true;
						}
					}
					node = node.NextChunk;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the cached entry view; its iterator yields MapEntry objects.
		/// </summary>
		public override IObjectSet GetKeys()
		{
			if (this.EntrySetView == null)
			{
				this.EntrySetView = new SortedMap.EntrySet(this);
			}
			return this.EntrySetView;
		}

		/// <summary>
		/// Smallest key, taken from the first occupied slot of the leftmost chunk. Throws
		/// InvalidOperationException on an empty map.
		/// </summary>
		public virtual object GetKey()
		{
			if (this.Root != null)
			{
				ChunkNode node = SortedMap.Leftmost(this.Root);
				return node.Keys[node.First];
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Same descent as ContainsKey, returning the stored value. Null comes back both for a
		/// missing key and for a key whose value is null; ContainsKey tells the two apart.
		/// </summary>
		public override object Get(object key)
		{
			IComparable comparable = (this.Comparer == null) ? SortedMap.AsComparable(key) : null;
			ChunkNode node = this.Root;
			while (node != null)
			{
				object[] keys = node.Keys;
				int first = node.First;
				int cmp = this.CompareKeys(comparable, key, keys[first]);
				if (cmp < 0)
				{
					node = node.LeftChild;
					continue;
				}
				if (cmp == 0)
				{
					return node.Values[first];
				}
				int last = node.Last;
				if (first != last)
				{
					cmp = this.CompareKeys(comparable, key, keys[last]);
				}
				if (cmp <= 0)
				{
					if (cmp == 0)
					{
						return node.Values[last];
					}
					int low = first + 1;
					int high = last - 1;
					while (low <= high)
					{
						int mid = low + high >> 1;
						cmp = this.CompareKeys(comparable, key, keys[mid]);
						if (cmp > 0)
						{
							low = mid + 1;
						}
						else
						{
							if (cmp == 0)
							{
								return node.Values[mid];
							}
							high = mid - 1;
						}
					}
					return null;
				}
				node = node.RightChild;
			}
			return null;
		}

		/// <summary>
		/// Uses the comparer when no IComparable was prepared, otherwise compares the prepared key
		/// with other. The sign gives the order of key relative to other.
		/// </summary>
		internal int CompareKeys(IComparable comparable, object key, object other)
		{
			if (comparable == null)
			{
				return this.Comparer.Compare(key, other);
			}
			return comparable.CompareTo(other);
		}

		/// <summary>
		/// Returns a view bounded above by toKey with no lower bound. Comparing toKey with itself
		/// first makes a key that the ordering cannot handle fail here rather than on the view's
		/// first use.
		/// </summary>
		public virtual ISortedMap WithKey(object toKey)
		{
			if (this.Comparer == null)
			{
				SortedMap.AsComparable(toKey).CompareTo(toKey);
			}
			else
			{
				this.Comparer.Compare(toKey, toKey);
			}
			return new SortedMap.SortedSubMap(this, toKey);
		}

		/// <summary>
		/// Returns the cached key view, whose iterator yields keys in ascending order.
		/// </summary>
		public override IObjectSet GetValues()
		{
			if (this.KeySetView == null)
			{
				this.KeySetView = new SortedMap.KeySet(this);
			}
			return this.KeySetView;
		}

		/// <summary>
		/// Largest key, taken from the last occupied slot of the rightmost chunk. Throws
		/// InvalidOperationException on an empty map.
		/// </summary>
		public virtual object GetValue()
		{
			if (this.Root != null)
			{
				ChunkNode node = SortedMap.Rightmost(this.Root);
				return node.Keys[node.Last];
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Returns null for an empty subtree, otherwise follows left children down to the smallest
		/// chunk. Rightmost mirrors it for the largest chunk.
		/// </summary>
		internal static ChunkNode Leftmost(ChunkNode node)
		{
			if (node != null)
			{
				while (node.LeftChild != null)
				{
					node = node.LeftChild;
				}
			}
			return node;
		}

		internal static ChunkNode Rightmost(ChunkNode node)
		{
			if (node != null)
			{
				while (node.RightChild != null)
				{
					node = node.RightChild;
				}
			}
			return node;
		}

		/// <summary>
		/// Inserts or replaces. The descent matches ContainsKey; a match overwrites the value in
		/// place and returns the old value without changing Size2 or Version. Otherwise position
		/// records where the key belongs: negative or positive when the descent fell off the left
		/// or right of parent, or the slot of the first larger key when the key falls inside a
		/// chunk. Returns null after any insertion.
		/// </summary>
		public override object Put(object key, object value)
		{
			// Empty map: the first pair becomes a one-pair root chunk.
			if (this.Root == null)
			{
				this.Root = this.NewChunk(key, value);
				this.Size2 = 1;
				this.Version++;
				return null;
			}
			IComparable comparable = (this.Comparer == null) ? SortedMap.AsComparable(key) : null;
			ChunkNode node = this.Root;
			ChunkNode parent = null;
			int position = 0;
			while (node != null)
			{
				parent = node;
				object[] keys = node.Keys;
				int first = node.First;
				position = this.CompareKeys(comparable, key, keys[first]);
				if (position < 0)
				{
					node = node.LeftChild;
					continue;
				}
				if (position == 0)
				{
					object old = node.Values[first];
					node.Values[first] = value;
					return old;
				}
				int last = node.Last;
				if (first != last)
				{
					position = this.CompareKeys(comparable, key, keys[last]);
				}
				if (position <= 0)
				{
					if (position == 0)
					{
						object old = node.Values[last];
						node.Values[last] = value;
						return old;
					}
					int low = first + 1;
					int high = last - 1;
					while (low <= high)
					{
						int mid = low + high >> 1;
						position = this.CompareKeys(comparable, key, keys[mid]);
						if (position > 0)
						{
							low = mid + 1;
						}
						else
						{
							if (position == 0)
							{
								object old = node.Values[mid];
								node.Values[mid] = value;
								return old;
							}
							high = mid - 1;
						}
					}
					// low is now the slot of the first key greater than key, and the new pair goes
					// just before it. Example: slots 0..4 hold 10, 20, 30, 40, 50; key 35 ends the
					// search with low 3.
					position = low;
					break;
				}
				node = node.RightChild;
			}
			// From here on the key is new, so both counters change before the placement cases
			// below.
			this.Size2++;
			this.Version++;
			// The descent fell off the tree. The key is below parent's first key (position < 0) or
			// above its last (position > 0), so it goes to that end of parent, or into a new child
			// chunk on that side when parent is full.
			if (node == null)
			{
				if (parent == null)
				{
					this.Root = this.NewChunk(key, value);
				}
				else if (parent.Count2 < 64)
				{
					if (position < 0)
					{
						this.InsertAtFront(parent, key, value);
					}
					else
					{
						this.InsertAtBack(parent, key, value);
					}
				}
				else
				{
					ChunkNode chunk = this.NewChunk(key, value);
					if (position < 0)
					{
						this.LinkLeftChunk(parent, chunk);
					}
					else
					{
						this.LinkRightChunk(parent, chunk);
					}
					this.Rebalance(chunk);
				}
			}
			else if (node.Count2 < 64)
			{
				int first = node.First;
				int last = node.Last;
				if (first != 0 && (last == 63 || last - position > position - first))
				{
					int newFirst = first - 1;
					global::System.Array.Copy(node.Keys, first, node.Keys, newFirst, position - first);
					global::System.Array.Copy(node.Values, first, node.Values, newFirst, position - first);
					node.First = newFirst;
					// Shifting the front moved the pairs before position down by one, so the gap
					// is at position - 1.
					node.Keys[position - 1] = key;
					node.Values[position - 1] = value;
				}
				else
				{
					int newLast = last + 1;
					global::System.Array.Copy(node.Keys, position, node.Keys, position + 1, newLast - position);
					global::System.Array.Copy(node.Values, position, node.Values, position + 1, newLast - position);
					node.Last = newLast;
					node.Keys[position] = key;
					node.Values[position] = value;
				}
				node.Count2++;
			}
			else
			{
				ChunkNode previous = node.PreviousChunk;
				ChunkNode next = node.NextChunk;
				bool shiftToPrevious = false;
				bool linkLeft = false;
				ChunkNode linkTarget = null;
				// No previous chunk: the last pair goes into next if it has room; otherwise the
				// first pair goes into a new chunk linked as this chunk's left child.
				if (previous == null)
				{
					if (next != null && next.Count2 < 64)
					{
						shiftToPrevious = false;
					}
					else
					{
						shiftToPrevious = true;
						linkLeft = true;
						linkTarget = node;
					}
				}
				else if (next == null)
				{
					if (previous.Count2 < 64)
					{
						shiftToPrevious = true;
					}
					else
					{
						shiftToPrevious = false;
						linkLeft = false;
						linkTarget = node;
					}
				}
				else if (previous.Count2 < 64)
				{
					if (next.Count2 < 64)
					{
						shiftToPrevious = (previous.Count2 < next.Count2);
					}
					else
					{
						shiftToPrevious = true;
					}
				}
				else if (next.Count2 < 64)
				{
					shiftToPrevious = false;
				}
				else if (node.RightChild == null)
				{
					linkTarget = node;
					linkLeft = false;
					shiftToPrevious = false;
				}
				else
				{
					linkTarget = next;
					linkLeft = true;
					shiftToPrevious = false;
				}
				object movedKey;
				object movedValue;
				// Evicts slot 0, moves slots 1..position-1 down one and stores the new pair at
				// position - 1. Example: position 10 sends slot 0 out, moves 1..9 to 0..8 and
				// stores at slot 9.
				if (shiftToPrevious)
				{
					movedKey = node.Keys[0];
					movedValue = node.Values[0];
					int target = position - 1;
					global::System.Array.Copy(node.Keys, 1, node.Keys, 0, target);
					global::System.Array.Copy(node.Values, 1, node.Values, 0, target);
					node.Keys[target] = key;
					node.Values[target] = value;
				}
				else
				{
					movedKey = node.Keys[63];
					movedValue = node.Values[63];
					global::System.Array.Copy(node.Keys, position, node.Keys, position + 1, 63 - position);
					global::System.Array.Copy(node.Values, position, node.Values, position + 1, 63 - position);
					node.Keys[position] = key;
					node.Values[position] = value;
				}
				// The evicted pair is the smallest or largest in this chunk, so it belongs at the
				// back of previous or the front of next, which keeps the chunk list in key order.
				if (linkTarget == null)
				{
					if (shiftToPrevious)
					{
						this.InsertAtBack(previous, movedKey, movedValue);
					}
					else
					{
						this.InsertAtFront(next, movedKey, movedValue);
					}
				}
				else
				{
					ChunkNode chunk = this.NewChunk(movedKey, movedValue);
					if (linkLeft)
					{
						this.LinkLeftChunk(linkTarget, chunk);
					}
					else
					{
						this.LinkRightChunk(linkTarget, chunk);
					}
					this.Rebalance(chunk);
				}
			}
			return null;
		}

		/// <summary>
		/// Puts a pair before First. When slot 0 is taken, the whole run first shifts right by one,
		/// which needs Last below 63; each call in Put checks that the chunk has fewer than 64
		/// pairs first.
		/// </summary>
		private void InsertAtFront(ChunkNode node, object key, object value)
		{
			if (node.First == 0)
			{
				int newLast = node.Last + 1;
				global::System.Array.Copy(node.Keys, 0, node.Keys, 1, newLast);
				global::System.Array.Copy(node.Values, 0, node.Values, 1, newLast);
				node.Last = newLast;
			}
			else
			{
				node.First--;
			}
			node.Count2++;
			node.Keys[node.First] = key;
			node.Values[node.First] = value;
		}

		/// <summary>
		/// Makes chunk the left child of node and splices it into the chunk list directly before
		/// node. It overwrites node's left slot, so that slot must be empty, and the caller runs
		/// Rebalance afterwards.
		/// </summary>
		private void LinkLeftChunk(ChunkNode node, ChunkNode chunk)
		{
			chunk.Parent = node;
			node.LeftChild = chunk;
			ChunkNode previous = node.PreviousChunk;
			chunk.PreviousChunk = previous;
			chunk.NextChunk = node;
			if (previous != null)
			{
				previous.NextChunk = chunk;
			}
			node.PreviousChunk = chunk;
		}

		/// <summary>
		/// Puts a pair after Last. When Last is already 63, the run first shifts left by one into
		/// the free slot before First, which a chunk with fewer than 64 pairs must have.
		/// </summary>
		private void InsertAtBack(ChunkNode node, object key, object value)
		{
			if (node.Last == 63)
			{
				int first = node.First;
				int newFirst = first - 1;
				global::System.Array.Copy(node.Keys, first, node.Keys, newFirst, 64 - first);
				global::System.Array.Copy(node.Values, first, node.Values, newFirst, 64 - first);
				node.First = newFirst;
			}
			else
			{
				node.Last++;
			}
			node.Count2++;
			node.Keys[node.Last] = key;
			node.Values[node.Last] = value;
		}

		/// <summary>
		/// Mirror of LinkLeftChunk: chunk becomes node's right child and follows node in the chunk
		/// list.
		/// </summary>
		private void LinkRightChunk(ChunkNode node, ChunkNode chunk)
		{
			chunk.Parent = node;
			node.RightChild = chunk;
			chunk.PreviousChunk = node;
			ChunkNode next = node.NextChunk;
			chunk.NextChunk = next;
			if (next != null)
			{
				next.PreviousChunk = chunk;
			}
			node.NextChunk = chunk;
		}

		/// <summary>
		/// A new chunk holding one pair in slot 0. IsRed starts false; Rebalance colours it red
		/// when it joins the tree under a parent.
		/// </summary>
		private ChunkNode NewChunk(object key, object value)
		{
			ChunkNode node = new ChunkNode();
			node.Keys[0] = key;
			node.Values[0] = value;
			node.First = 0;
			node.Last = 0;
			node.Count2 = 1;
			return node;
		}

		/// <summary>
		/// Red-black insertion fix-up for a chunk just linked under a parent. The chunk is coloured
		/// red. While its parent is red, either a red uncle is recoloured and the check moves up
		/// two levels, or one or two rotations end the loop. The code relies on the root being
		/// black, so that a red parent always has a parent.
		/// </summary>
		internal virtual void Rebalance(ChunkNode node)
		{
			node.IsRed = true;
			while (node != this.Root && node.Parent.IsRed)
			{
				if (node.Parent == node.Parent.Parent.LeftChild)
				{
					ChunkNode uncle = node.Parent.Parent.RightChild;
					if (uncle != null && uncle.IsRed)
					{
						node.Parent.IsRed = false;
						uncle.IsRed = false;
						node.Parent.Parent.IsRed = true;
						node = node.Parent.Parent;
					}
					else
					{
						if (node == node.Parent.RightChild)
						{
							node = node.Parent;
							this.RotateLeft(node);
						}
						node.Parent.IsRed = false;
						node.Parent.Parent.IsRed = true;
						this.RotateRight(node.Parent.Parent);
					}
				}
				else
				{
					ChunkNode uncle = node.Parent.Parent.LeftChild;
					if (uncle != null && uncle.IsRed)
					{
						node.Parent.IsRed = false;
						uncle.IsRed = false;
						node.Parent.Parent.IsRed = true;
						node = node.Parent.Parent;
					}
					else
					{
						if (node == node.Parent.LeftChild)
						{
							node = node.Parent;
							this.RotateRight(node);
						}
						node.Parent.IsRed = false;
						node.Parent.Parent.IsRed = true;
						this.RotateLeft(node.Parent.Parent);
					}
				}
			}
			this.Root.IsRed = false;
		}

		/// <summary>
		/// Right rotation about node: its left child takes node's place under node's parent, or
		/// becomes Root, and node becomes that child's right child, taking over the child's former
		/// right subtree. Key order and the chunk list are unchanged.
		/// </summary>
		private void RotateRight(ChunkNode node)
		{
			ChunkNode pivot = node.LeftChild;
			node.LeftChild = pivot.RightChild;
			if (pivot.RightChild != null)
			{
				pivot.RightChild.Parent = node;
			}
			pivot.Parent = node.Parent;
			if (node.Parent == null)
			{
				this.Root = pivot;
			}
			else if (node == node.Parent.RightChild)
			{
				node.Parent.RightChild = pivot;
			}
			else
			{
				node.Parent.LeftChild = pivot;
			}
			pivot.RightChild = node;
			node.Parent = pivot;
		}

		/// <summary>
		/// Mirror of RotateRight: the right child moves up and node becomes its left child.
		/// </summary>
		private void RotateLeft(ChunkNode node)
		{
			ChunkNode pivot = node.RightChild;
			node.RightChild = pivot.LeftChild;
			if (pivot.LeftChild != null)
			{
				pivot.LeftChild.Parent = node;
			}
			pivot.Parent = node.Parent;
			if (node.Parent == null)
			{
				this.Root = pivot;
			}
			else if (node == node.Parent.LeftChild)
			{
				node.Parent.LeftChild = pivot;
			}
			else
			{
				node.Parent.RightChild = pivot;
			}
			pivot.LeftChild = node;
			node.Parent = pivot;
		}

		public override void PutAll(zaldaNia.yFiles.Util.IMap map)
		{
			base.PutAll(map);
		}

		/// <summary>
		/// Same descent as Get. A hit is removed with RemoveFirst, RemoveLast or RemoveInChunk,
		/// depending on where the key sits in its chunk, and the removed value is returned. A miss
		/// returns null, and an empty map returns null before any comparison.
		/// </summary>
		public override object Remove(object key)
		{
			if (this.Size2 == 0)
			{
				return null;
			}
			IComparable comparable = (this.Comparer == null) ? SortedMap.AsComparable(key) : null;
			ChunkNode node = this.Root;
			while (node != null)
			{
				object[] keys = node.Keys;
				int first = node.First;
				int cmp = this.CompareKeys(comparable, key, keys[first]);
				if (cmp < 0)
				{
					node = node.LeftChild;
					continue;
				}
				if (cmp == 0)
				{
					object old = node.Values[first];
					this.RemoveFirst(node);
					return old;
				}
				int last = node.Last;
				if (first != last)
				{
					cmp = this.CompareKeys(comparable, key, keys[last]);
				}
				if (cmp <= 0)
				{
					if (cmp == 0)
					{
						object old = node.Values[last];
						this.RemoveLast(node);
						return old;
					}
					int low = first + 1;
					int high = last - 1;
					while (low <= high)
					{
						int mid = low + high >> 1;
						cmp = this.CompareKeys(comparable, key, keys[mid]);
						if (cmp > 0)
						{
							low = mid + 1;
						}
						else
						{
							if (cmp == 0)
							{
								object old = node.Values[mid];
								this.RemoveInChunk(node, mid);
								return old;
							}
							high = mid - 1;
						}
					}
					return null;
				}
				node = node.RightChild;
			}
			return null;
		}

		/// <summary>
		/// Removes node's first pair. A one-pair chunk is deleted outright. Otherwise the remaining
		/// pairs are moved into previous (if more than Count2 slots are free after its Last) or
		/// into next (if more than Count2 are free before its First), and node is deleted. Failing
		/// both, only the slot is cleared, and a one-pair previous chunk is pulled into the freed
		/// slot.
		/// </summary>
		internal virtual void RemoveFirst(ChunkNode node)
		{
			int first = node.First;
			if (node.Count2 == 1)
			{
				this.DeleteNode(node);
			}
			else if (node.PreviousChunk != null && 63 - node.PreviousChunk.Last > node.Count2)
			{
				ChunkNode previous = node.PreviousChunk;
				// The pairs after the removed one, Count2 - 1 in all. Example: Count2 10 at slots
				// 0..9 with previous Last 50: 63 - 50 = 13 > 10, so slots 1..9 go to previous
				// slots 51..59.
				int count = node.Last - first;
				global::System.Array.Copy(node.Keys, first + 1, previous.Keys, previous.Last + 1, count);
				global::System.Array.Copy(node.Values, first + 1, previous.Values, previous.Last + 1, count);
				previous.Last += count;
				previous.Count2 += count;
				this.DeleteNode(node);
			}
			else if (node.NextChunk != null && node.NextChunk.First > node.Count2)
			{
				ChunkNode next = node.NextChunk;
				int count = node.Last - first;
				int start = next.First - count;
				next.First = start;
				global::System.Array.Copy(node.Keys, first + 1, next.Keys, start, count);
				global::System.Array.Copy(node.Values, first + 1, next.Values, start, count);
				next.Count2 += count;
				this.DeleteNode(node);
			}
			else
			{
				// Nulling the vacated slot drops the map's references to the removed key and
				// value.
				node.Keys[first] = null;
				node.Values[first] = null;
				node.First++;
				node.Count2--;
				ChunkNode previous = node.PreviousChunk;
				if (previous != null && previous.Count2 == 1)
				{
					node.Count2++;
					node.First--;
					node.Keys[node.First] = previous.Keys[previous.First];
					node.Values[node.First] = previous.Values[previous.First];
					this.DeleteNode(previous);
				}
			}
			this.Version++;
			this.Size2--;
		}

		/// <summary>
		/// Mirror of RemoveFirst for the last pair: the survivors are slots First..Last-1, and a
		/// one-pair next chunk is pulled into the freed last slot.
		/// </summary>
		internal virtual void RemoveLast(ChunkNode node)
		{
			int last = node.Last;
			if (node.Count2 == 1)
			{
				this.DeleteNode(node);
			}
			else if (node.PreviousChunk != null && 63 - node.PreviousChunk.Last > node.Count2)
			{
				ChunkNode previous = node.PreviousChunk;
				int first = node.First;
				int count = last - first;
				global::System.Array.Copy(node.Keys, first, previous.Keys, previous.Last + 1, count);
				global::System.Array.Copy(node.Values, first, previous.Values, previous.Last + 1, count);
				previous.Last += count;
				previous.Count2 += count;
				this.DeleteNode(node);
			}
			else if (node.NextChunk != null && node.NextChunk.First > node.Count2)
			{
				ChunkNode next = node.NextChunk;
				int first = node.First;
				int count = last - first;
				int start = next.First - count;
				next.First = start;
				global::System.Array.Copy(node.Keys, first, next.Keys, start, count);
				global::System.Array.Copy(node.Values, first, next.Values, start, count);
				next.Count2 += count;
				this.DeleteNode(node);
			}
			else
			{
				node.Keys[last] = null;
				node.Values[last] = null;
				node.Last--;
				node.Count2--;
				ChunkNode next = node.NextChunk;
				if (next != null && next.Count2 == 1)
				{
					node.Count2++;
					node.Last++;
					node.Keys[node.Last] = next.Keys[next.First];
					node.Values[node.Last] = next.Values[next.First];
					this.DeleteNode(next);
				}
			}
			this.Version++;
			this.Size2--;
		}

		/// <summary>
		/// Removes the pair at index; Remove only passes a slot strictly between First and Last.
		/// Merging into a neighbour copies the pairs before index and those after it as two runs,
		/// skipping index. Otherwise the shorter side moves one slot over the hole. The freed end
		/// slot is then refilled from a one-pair neighbour on that side, which is deleted, or
		/// cleared with First or Last and Count2 adjusted.
		/// </summary>
		internal virtual void RemoveInChunk(ChunkNode node, int index)
		{
			if (node.PreviousChunk != null && 63 - node.PreviousChunk.Last > node.Count2)
			{
				ChunkNode previous = node.PreviousChunk;
				int first = node.First;
				int count = index - first;
				global::System.Array.Copy(node.Keys, first, previous.Keys, previous.Last + 1, count);
				global::System.Array.Copy(node.Values, first, previous.Values, previous.Last + 1, count);
				previous.Last += count;
				count = node.Last - index;
				global::System.Array.Copy(node.Keys, index + 1, previous.Keys, previous.Last + 1, count);
				global::System.Array.Copy(node.Values, index + 1, previous.Values, previous.Last + 1, count);
				previous.Last += count;
				previous.Count2 += node.Count2 - 1;
				this.DeleteNode(node);
			}
			else if (node.NextChunk != null && node.NextChunk.First > node.Count2)
			{
				ChunkNode next = node.NextChunk;
				int first = node.First;
				// The Count2 - 1 survivors end just before next's old First. Example: next.First
				// 20 and Count2 8 give start 13 and fill slots 13..19.
				int start = next.First - node.Count2 + 1;
				next.First = start;
				int count = index - first;
				global::System.Array.Copy(node.Keys, first, next.Keys, start, count);
				global::System.Array.Copy(node.Values, first, next.Values, start, count);
				start += count;
				count = node.Last - index;
				global::System.Array.Copy(node.Keys, index + 1, next.Keys, start, count);
				global::System.Array.Copy(node.Values, index + 1, next.Values, start, count);
				next.Count2 += node.Count2 - 1;
				this.DeleteNode(node);
			}
			else
			{
				// Example: First 0, Last 9 and index 7 give after 2 and before 7, so slots 8..9
				// move to 7..8.
				int after = node.Last - index;
				int first = node.First;
				int before = index - first;
				if (after <= before)
				{
					global::System.Array.Copy(node.Keys, index + 1, node.Keys, index, after);
					global::System.Array.Copy(node.Values, index + 1, node.Values, index, after);
					ChunkNode next = node.NextChunk;
					if (next != null && next.Count2 == 1)
					{
						// Count2 and Last stay unchanged here: one pair left and one arrived from
						// next.
						node.Keys[node.Last] = next.Keys[next.First];
						node.Values[node.Last] = next.Values[next.First];
						this.DeleteNode(next);
					}
					else
					{
						node.Keys[node.Last] = null;
						node.Values[node.Last] = null;
						node.Last--;
						node.Count2--;
					}
				}
				else
				{
					global::System.Array.Copy(node.Keys, first, node.Keys, first + 1, before);
					global::System.Array.Copy(node.Values, first, node.Values, first + 1, before);
					ChunkNode previous = node.PreviousChunk;
					if (previous != null && previous.Count2 == 1)
					{
						node.Keys[first] = previous.Keys[previous.First];
						node.Values[first] = previous.Values[previous.First];
						this.DeleteNode(previous);
					}
					else
					{
						node.Keys[first] = null;
						node.Values[first] = null;
						node.First++;
						node.Count2--;
					}
				}
			}
			this.Version++;
			this.Size2--;
		}

		/// <summary>
		/// Removal used by MapCursor.Remove. It never merges this chunk into a neighbour; the only
		/// neighbour touched is a one-pair previous chunk, pulled into a vacated first slot. Each
		/// branch keeps the pairs after index at the same distance from Last, which is how cursors
		/// count positions, so the cursor still finds its next pair.
		/// </summary>
		internal virtual void RemoveInChunkAt(ChunkNode node, int index)
		{
			if (node.Count2 == 1)
			{
				this.DeleteNode(node);
			}
			else
			{
				int first = node.First;
				if (index == first)
				{
					ChunkNode previous = node.PreviousChunk;
					if (previous != null && previous.Count2 == 1)
					{
						node.Keys[first] = previous.Keys[previous.First];
						node.Values[first] = previous.Values[previous.First];
						this.DeleteNode(previous);
					}
					else
					{
						node.Keys[first] = null;
						node.Values[first] = null;
						node.First++;
						node.Count2--;
					}
				}
				else if (index == node.Last)
				{
					node.Keys[index] = null;
					node.Values[index] = null;
					node.Last--;
					node.Count2--;
				}
				else
				{
					int after = node.Last - index;
					int before = index - first;
					if (after <= before)
					{
						global::System.Array.Copy(node.Keys, index + 1, node.Keys, index, after);
						global::System.Array.Copy(node.Values, index + 1, node.Values, index, after);
						node.Keys[node.Last] = null;
						node.Values[node.Last] = null;
						node.Last--;
						node.Count2--;
					}
					else
					{
						global::System.Array.Copy(node.Keys, first, node.Keys, first + 1, before);
						global::System.Array.Copy(node.Values, first, node.Values, first + 1, before);
						node.Keys[first] = null;
						node.Values[first] = null;
						node.First++;
						node.Count2--;
					}
				}
			}
			this.Version++;
			this.Size2--;
		}

		/// <summary>
		/// Removes a chunk from the tree and the chunk list. With at most one child, that child (or
		/// nothing) takes its place, with a fix-up if the removed chunk was black. With two
		/// children, its in-order successor, read from NextChunk, is detached from its own
		/// position. It then takes over the removed chunk's place, children and colour.
		/// </summary>
		private void DeleteNode(ChunkNode node)
		{
			if (node.RightChild == null)
			{
				if (node.LeftChild != null)
				{
					this.ReplaceAndFix(node, node.LeftChild);
				}
				else
				{
					this.DetachLeaf(node);
				}
				this.UnlinkChunk(node);
			}
			else if (node.LeftChild == null)
			{
				this.ReplaceAndFix(node, node.RightChild);
				this.UnlinkChunk(node);
			}
			else
			{
				ChunkNode successor = node.NextChunk;
				this.UnlinkChunk(node);
				if (successor.RightChild == null)
				{
					this.DetachLeaf(successor);
				}
				else
				{
					this.ReplaceAndFix(successor, successor.RightChild);
				}
				successor.LeftChild = node.LeftChild;
				if (node.LeftChild != null)
				{
					node.LeftChild.Parent = successor;
				}
				successor.RightChild = node.RightChild;
				if (node.RightChild != null)
				{
					node.RightChild.Parent = successor;
				}
				this.ReplaceInParent(node, successor);
				successor.IsRed = node.IsRed;
			}
		}

		/// <summary>
		/// Puts replacement where node was: under node's parent on the same side, or as Root.
		/// node's own pointers are left as they are.
		/// </summary>
		private void ReplaceInParent(ChunkNode node, ChunkNode replacement)
		{
			ChunkNode parent = node.Parent;
			replacement.Parent = parent;
			if (parent == null)
			{
				this.Root = replacement;
			}
			else if (node == parent.LeftChild)
			{
				parent.LeftChild = replacement;
			}
			else
			{
				parent.RightChild = replacement;
			}
		}

		/// <summary>
		/// Splices node out in favour of its only child. A black node's removal shortens one path,
		/// so the fix-up then starts at the replacement.
		/// </summary>
		private void ReplaceAndFix(ChunkNode node, ChunkNode replacement)
		{
			this.ReplaceInParent(node, replacement);
			if (!node.IsRed)
			{
				this.FixAfterDelete(replacement);
			}
		}

		/// <summary>
		/// Unhooks a childless chunk from its parent, or empties the tree when it was the root.
		/// There are no sentinel leaves, so for a black chunk the fix-up starts at the parent.
		/// </summary>
		private void DetachLeaf(ChunkNode node)
		{
			ChunkNode parent = node.Parent;
			if (parent == null)
			{
				this.Root = null;
			}
			else
			{
				if (node == parent.LeftChild)
				{
					parent.LeftChild = null;
				}
				else
				{
					parent.RightChild = null;
				}
				if (!node.IsRed)
				{
					this.FixAfterDelete(parent);
				}
			}
		}

		/// <summary>
		/// Joins node's neighbours in the chunk list to each other; node's own links are left
		/// untouched.
		/// </summary>
		private void UnlinkChunk(ChunkNode node)
		{
			if (node.PreviousChunk != null)
			{
				node.PreviousChunk.NextChunk = node.NextChunk;
			}
			if (node.NextChunk != null)
			{
				node.NextChunk.PreviousChunk = node.PreviousChunk;
			}
		}

		/// <summary>
		/// Red-black delete fix-up without sentinel leaves; node marks the side that lost one
		/// black. A missing sibling moves the check up to the parent, and a red sibling is rotated
		/// up first. A sibling with a red child ends the loop after one or two rotations by setting
		/// node to Root. Otherwise the sibling turns red and the check moves up. On exit, node is
		/// coloured black.
		/// </summary>
		private void FixAfterDelete(ChunkNode node)
		{
			while (node != this.Root && !node.IsRed)
			{
				if (node == node.Parent.LeftChild)
				{
					ChunkNode sibling = node.Parent.RightChild;
					if (sibling == null)
					{
						node = node.Parent;
					}
					else
					{
						if (sibling.IsRed)
						{
							sibling.IsRed = false;
							node.Parent.IsRed = true;
							this.RotateLeft(node.Parent);
							sibling = node.Parent.RightChild;
							if (sibling == null)
							{
								node = node.Parent;
								continue;
							}
						}
						if ((sibling.LeftChild != null && sibling.LeftChild.IsRed) || (sibling.RightChild != null && sibling.RightChild.IsRed))
						{
							if (sibling.RightChild == null || !sibling.RightChild.IsRed)
							{
								sibling.LeftChild.IsRed = false;
								sibling.IsRed = true;
								this.RotateRight(sibling);
								sibling = node.Parent.RightChild;
							}
							sibling.IsRed = node.Parent.IsRed;
							node.Parent.IsRed = false;
							sibling.RightChild.IsRed = false;
							this.RotateLeft(node.Parent);
							node = this.Root;
						}
						else
						{
							sibling.IsRed = true;
							node = node.Parent;
						}
					}
				}
				else
				{
					ChunkNode sibling = node.Parent.LeftChild;
					if (sibling == null)
					{
						node = node.Parent;
					}
					else
					{
						if (sibling.IsRed)
						{
							sibling.IsRed = false;
							node.Parent.IsRed = true;
							this.RotateRight(node.Parent);
							sibling = node.Parent.LeftChild;
							if (sibling == null)
							{
								node = node.Parent;
								continue;
							}
						}
						if ((sibling.LeftChild != null && sibling.LeftChild.IsRed) || (sibling.RightChild != null && sibling.RightChild.IsRed))
						{
							if (sibling.LeftChild == null || !sibling.LeftChild.IsRed)
							{
								sibling.RightChild.IsRed = false;
								sibling.IsRed = true;
								this.RotateLeft(sibling);
								sibling = node.Parent.LeftChild;
							}
							sibling.IsRed = node.Parent.IsRed;
							node.Parent.IsRed = false;
							sibling.LeftChild.IsRed = false;
							this.RotateRight(node.Parent);
							node = this.Root;
						}
						else
						{
							sibling.IsRed = true;
							node = node.Parent;
						}
					}
				}
			}
			node.IsRed = false;
		}

		/// <summary>
		/// Constant time, read from the counter kept by insertions and removals.
		/// </summary>
		public override int Size()
		{
			return this.Size2;
		}

		/// <summary>
		/// Range view from fromKey up to toKey. Throws ArgumentException when fromKey orders after
		/// toKey; equal bounds are accepted.
		/// </summary>
		public virtual ISortedMap WithEntry(object fromKey, object toKey)
		{
			if (this.Comparer == null)
			{
				if (SortedMap.AsComparable(fromKey).CompareTo(toKey) <= 0)
				{
					return new SortedMap.SortedSubMap(fromKey, this, toKey);
				}
			}
			else if (this.Comparer.Compare(fromKey, toKey) <= 0)
			{
				return new SortedMap.SortedSubMap(fromKey, this, toKey);
			}
			throw new ArgumentException();
		}

		/// <summary>
		/// Tail view bounded below by fromKey. As in WithKey, the self-comparison makes a key the
		/// ordering cannot handle fail here.
		/// </summary>
		public virtual ISortedMap WithoutKey(object fromKey)
		{
			if (this.Comparer == null)
			{
				SortedMap.AsComparable(fromKey).CompareTo(fromKey);
			}
			else
			{
				this.Comparer.Compare(fromKey, fromKey);
			}
			return new SortedMap.SortedSubMap(fromKey, this);
		}

		/// <summary>
		/// Cached values view; its iterator walks the values in key order.
		/// </summary>
		public override IObjectCollection GetEntries()
		{
			if (this.ValuesView == null)
			{
				this.ValuesView = new SortedMap.ValueSet(this);
			}
			return this.ValuesView;
		}

		/// <summary>
		/// Entry handed out by EntryCursor; it keeps the chunk, slot and key it had at creation.
		/// </summary>
		internal class MapEntry : ICloneable, IMapEntry
		{
			internal readonly int Index;

			internal readonly ChunkNode Chunk;

			internal readonly object StoredKey;

			private readonly SortedMap owner;

			internal MapEntry(SortedMap map, ChunkNode chunk, int index)
			{
				this.owner = map;
				this.Chunk = chunk;
				this.Index = index;
				this.StoredKey = chunk.Keys[index];
			}

			public virtual object Clone()
			{
				return base.MemberwiseClone();
			}

			/// <summary>
			/// Equal to any IMapEntry with an equal key and an equal value, with null matching
			/// null. The value comes from the Value getter, so the call can throw once the key has
			/// been removed.
			/// </summary>
			public override bool Equals(object @object)
			{
				if (this == @object)
				{
					return true;
				}
				if (@object is IMapEntry)
				{
					IMapEntry entry = (IMapEntry)@object;
					object value = this.Value;
					if ((this.StoredKey == null) ? (entry.Key == null) : this.StoredKey.Equals(entry.Key))
					{
						if (value != null)
						{
							return value.Equals(entry.Value);
						}
						return entry.Value == null;
					}
					return false;
				}
				return false;
			}

			public virtual object Key
			{
				get
				{
					return this.StoredKey;
				}
			}

			public virtual object Value
			{
				get
				{
					// The slot is used only while it still holds the same key object, compared by
					// reference. After pairs have shifted, the value is looked up by key instead,
					// and InvalidOperationException is thrown if the key is gone.
					if (this.Chunk.Keys[this.Index] == this.StoredKey)
					{
						return this.Chunk.Values[this.Index];
					}
					if (this.owner.ContainsKey(this.StoredKey))
					{
						return this.owner.Get(this.StoredKey);
					}
					throw new InvalidOperationException();
				}
			}

			/// <summary>
			/// XOR of the key and value hashes, with null contributing 0, matching how Equals
			/// treats nulls.
			/// </summary>
			public override int GetHashCode()
			{
				object value = this.Value;
				return ((this.StoredKey == null) ? 0 : this.StoredKey.GetHashCode()) ^ ((value == null) ? 0 : value.GetHashCode());
			}

			/// <summary>
			/// Writes into the kept slot while it still holds the key; otherwise calls Put on the
			/// owner, which for an existing key replaces the value without a structural change.
			/// Throws if the key is gone.
			/// </summary>
			public virtual object SetValue(object value)
			{
				if (this.Chunk.Keys[this.Index] == this.StoredKey)
				{
					object old = this.Chunk.Values[this.Index];
					this.Chunk.Values[this.Index] = value;
					return old;
				}
				if (this.owner.ContainsKey(this.StoredKey))
				{
					return this.owner.Put(this.StoredKey, value);
				}
				throw new InvalidOperationException();
			}

			public override string ToString()
			{
				return this.StoredKey + "=" + this.Value;
			}
		}

		/// <summary>
		/// One tree node holding a run of sorted pairs in fixed 64-slot arrays. The occupied slots
		/// are First..Last with no gaps, so Count2 equals Last - First + 1.
		/// </summary>
		internal class ChunkNode : ICloneable
		{
			internal const int ChunkSize = 64;

			internal ChunkNode PreviousChunk;

			internal ChunkNode NextChunk;

			internal ChunkNode Parent;

			internal ChunkNode LeftChild;

			internal ChunkNode RightChild;

			internal object[] Values;

			internal object[] Keys;

			internal int First;

			internal int Count2;

			/// <summary>
			/// Red-black colour; false means black and is the default.
			/// </summary>
			internal bool IsRed;

			/// <summary>
			/// -1 marks an empty run; NewChunk sets it to 0 when it stores the first pair.
			/// </summary>
			internal int Last = -1;

			public ChunkNode()
			{
				this.Keys = new object[ChunkSize];
				this.Values = new object[ChunkSize];
			}

			public virtual object Clone()
			{
				return base.MemberwiseClone();
			}

			/// <summary>
			/// Recursively copies this chunk and its subtree under the given parent, with new
			/// arrays holding the same key and value references. The chunk links are set to null
			/// because they would still point into the source tree; Clone rebuilds them.
			/// </summary>
			internal virtual ChunkNode DeepCopy(ChunkNode parent)
			{
				ChunkNode copy = (ChunkNode)base.MemberwiseClone();
				copy.Keys = new object[ChunkSize];
				copy.Values = new object[ChunkSize];
				global::System.Array.Copy(this.Keys, 0, copy.Keys, 0, this.Keys.Length);
				global::System.Array.Copy(this.Values, 0, copy.Values, 0, this.Values.Length);
				copy.First = this.First;
				copy.Last = this.Last;
				copy.Parent = parent;
				if (this.LeftChild != null)
				{
					copy.LeftChild = this.LeftChild.DeepCopy(copy);
				}
				if (this.RightChild != null)
				{
					copy.RightChild = this.RightChild.DeepCopy(copy);
				}
				copy.PreviousChunk = null;
				copy.NextChunk = null;
				return copy;
			}
		}

		/// <summary>
		/// Position logic shared by the iterators. NextIndex counts back from NextNode's Last: the
		/// next pair is at slot Last - NextIndex. A chunk spanning First..Last is entered with
		/// NextIndex = Last - First and left when it reaches 0. Example: First 3 and Last 7 start
		/// at 4 and yield slots 3, 4, 5, 6, 7. LastNode and LastIndex keep the pair returned most
		/// recently, for Remove.
		/// </summary>
		internal class MapCursor
		{
			internal SortedMap Map;

			internal int ExpectedVersion;

			internal ChunkNode NextNode;

			internal ChunkNode LastNode;

			internal int NextIndex;

			internal int LastIndex;

			/// <summary>
			/// Captures Version now. A later structural change made other than through this cursor
			/// makes Advance and Remove throw ModificationConflictException.
			/// </summary>
			internal MapCursor(SortedMap map, ChunkNode node, int index)
			{
				this.Map = map;
				this.ExpectedVersion = map.Version;
				this.NextNode = node;
				this.NextIndex = index;
			}

			internal MapCursor(SortedMap map, ChunkNode node) : this(map, node, (node != null) ? (node.Last - node.First) : 0)
			{
			}

			internal MapCursor(SortedMap map) : this(map, SortedMap.Leftmost(map.Root))
			{
			}

			public virtual bool HasNext
			{
				get
				{
					return this.NextNode != null;
				}
			}

			/// <summary>
			/// Steps to the next pair and records it as the last returned. Throws when the map has
			/// changed or no pair is left.
			/// </summary>
			internal void Advance()
			{
				if (this.ExpectedVersion != this.Map.Version)
				{
					throw new ModificationConflictException();
				}
				if (this.NextNode == null)
				{
					throw new InvalidOperationException();
				}
				this.LastNode = this.NextNode;
				this.LastIndex = this.NextIndex;
				if (this.NextIndex != 0)
				{
					this.NextIndex--;
					return;
				}
				this.NextNode = this.NextNode.NextChunk;
				if (this.NextNode != null)
				{
					this.NextIndex = this.NextNode.Last - this.NextNode.First;
				}
			}

			/// <summary>
			/// Removes the pair returned most recently, then clears LastNode so a second Remove
			/// without another step throws InvalidOperationException. RemoveInChunkAt bumps Version
			/// once, and ExpectedVersion follows it so this cursor can keep going.
			/// </summary>
			public void Remove()
			{
				if (this.ExpectedVersion != this.Map.Version)
				{
					throw new ModificationConflictException();
				}
				if (this.LastNode == null)
				{
					throw new InvalidOperationException();
				}
				int index = this.LastNode.Last - this.LastIndex;
				this.Map.RemoveInChunkAt(this.LastNode, index);
				this.LastNode = null;
				this.ExpectedVersion++;
			}
		}

		/// <summary>
		/// Each step yields a new MapEntry pointing at the slot just passed.
		/// </summary>
		internal class EntryCursor : MapCursor, IObjectIterator
		{
			internal EntryCursor(SortedMap map, ChunkNode node, int index) : base(map, node, index)
			{
			}

			internal EntryCursor(SortedMap map) : base(map)
			{
			}

			public virtual object Next()
			{
				this.Advance();
				int index = this.LastNode.Last - this.LastIndex;
				return new SortedMap.MapEntry(this.Map, this.LastNode, index);
			}
		}

		internal class KeyCursor : MapCursor, IObjectIterator
		{
			internal KeyCursor(SortedMap map, ChunkNode node, int index) : base(map, node, index)
			{
			}

			internal KeyCursor(SortedMap map) : base(map)
			{
			}

			public virtual object Next()
			{
				this.Advance();
				return this.LastNode.Keys[this.LastNode.Last - this.LastIndex];
			}
		}

		internal class ValueCursor : MapCursor, IObjectIterator
		{
			internal ValueCursor(SortedMap map, ChunkNode node, int index) : base(map, node, index)
			{
			}

			internal ValueCursor(SortedMap map) : base(map)
			{
			}

			public virtual object Next()
			{
				this.Advance();
				return this.LastNode.Values[this.LastNode.Last - this.LastIndex];
			}
		}

		/// <summary>
		/// Cursor that stops after the pair at EndNode and EndIndex. EndIndex uses the same
		/// counted-back-from-Last form as NextIndex. A null endNode means the range is empty, so
		/// the cursor starts with no next node.
		/// </summary>
		internal class RangeCursor : MapCursor
		{
			internal ChunkNode EndNode;

			internal int EndIndex;

			internal RangeCursor(ChunkNode startNode, int startIndex, SortedMap map, ChunkNode endNode, int endIndex) : base(map, (endNode == null) ? null : startNode, startIndex)
			{
				this.EndNode = endNode;
				this.EndIndex = endIndex;
			}

			internal RangeCursor(ChunkNode startNode, SortedMap map, ChunkNode endNode, int endIndex) : this(startNode, (startNode != null) ? (startNode.Last - startNode.First) : 0, map, endNode, endIndex)
			{
			}

			internal RangeCursor(ChunkNode startNode, int startIndex, SortedMap map, ChunkNode endNode) : this(startNode, startIndex, map, endNode, endNode.Last - endNode.First)
			{
			}

			/// <summary>
			/// A match with the end position clears NextNode, so HasNext turns false right after
			/// the last pair in range is returned.
			/// </summary>
			internal virtual void AdvanceBounded()
			{
				this.Advance();
				if (this.LastNode == this.EndNode && this.LastIndex == this.EndIndex)
				{
					this.NextNode = null;
				}
			}
		}

		internal class RangeEntryCursor : RangeCursor, IObjectIterator
		{
			public RangeEntryCursor(ChunkNode startNode, int startIndex, SortedMap map, ChunkNode endNode, int endIndex) : base(startNode, startIndex, map, endNode, endIndex)
			{
			}

			public virtual object Next()
			{
				this.AdvanceBounded();
				int index = this.LastNode.Last - this.LastIndex;
				return new SortedMap.MapEntry(this.Map, this.LastNode, index);
			}
		}

		internal class RangeKeyCursor : RangeCursor, IObjectIterator
		{
			public RangeKeyCursor(ChunkNode startNode, int startIndex, SortedMap map, ChunkNode endNode, int endIndex) : base(startNode, startIndex, map, endNode, endIndex)
			{
			}

			public virtual object Next()
			{
				this.AdvanceBounded();
				return this.LastNode.Keys[this.LastNode.Last - this.LastIndex];
			}
		}

		internal class RangeValueCursor : RangeCursor, IObjectIterator
		{
			public RangeValueCursor(ChunkNode startNode, int startIndex, SortedMap map, ChunkNode endNode, int endIndex) : base(startNode, startIndex, map, endNode, endIndex)
			{
			}

			public virtual object Next()
			{
				this.AdvanceBounded();
				return this.LastNode.Values[this.LastNode.Last - this.LastIndex];
			}
		}

		/// <summary>
		/// Bounded view over a SortedMap: reads and writes go to the backing map after a range
		/// check, with the lower bound inclusive and the upper bound exclusive. The positions of
		/// the first and last pairs in range are cached and found again only when the backing map's
		/// Version has changed.
		/// </summary>
		[Serializable]
		internal sealed class SortedSubMap : MapBase, ISortedMap
		{
			internal SortedMap Map;

			internal bool HasLowerBound;

			internal bool HasUpperBound;

			internal object LowerBound;

			internal object UpperBound;

			[NonSerialized]
			internal IObjectSet EntrySetView;

			/// <summary>
			/// Cached chunk and slot of the first pair in range, valid while FirstVersion equals
			/// the backing map's Version; null means there is no such pair.
			/// </summary>
			[NonSerialized]
			internal ChunkNode FirstNode;

			[NonSerialized]
			internal int FirstIndex;

			/// <summary>
			/// Cached chunk and slot of the last pair in range, valid while LastVersion equals the
			/// backing map's Version.
			/// </summary>
			[NonSerialized]
			internal ChunkNode LastNode;

			[NonSerialized]
			internal int LastIndex;

			/// <summary>
			/// -1 differs from the initial Version of 0, so the first UpdateFirst or UpdateLast
			/// call runs a search.
			/// </summary>
			[NonSerialized]
			internal int FirstVersion = -1;

			[NonSerialized]
			internal int LastVersion = -1;

			internal SortedSubMap(object lowerBound, SortedMap map)
			{
				this.EntrySetView = null;
				this.Map = map;
				this.HasLowerBound = true;
				this.LowerBound = lowerBound;
			}

			internal SortedSubMap(object lowerBound, SortedMap map, object upperBound)
			{
				this.EntrySetView = null;
				this.Map = map;
				this.HasUpperBound = true;
				this.HasLowerBound = true;
				this.LowerBound = lowerBound;
				this.UpperBound = upperBound;
			}

			internal SortedSubMap(SortedMap map, object upperBound)
			{
				this.EntrySetView = null;
				this.Map = map;
				this.HasUpperBound = true;
				this.UpperBound = upperBound;
			}

			/// <summary>
			/// Checks a bound given for a narrower view. Both bounds count as inclusive here, so a
			/// new bound equal to the current upper bound is accepted, which InRange would reject.
			/// Throws ArgumentException when the key lies outside.
			/// </summary>
			private void CheckRange(object key)
			{
				IComparer comparer = this.Map.Comparer;
				if (comparer == null)
				{
					IComparable comparable = SortedMap.AsComparable(key);
					if (this.HasLowerBound && comparable.CompareTo(this.LowerBound) < 0)
					{
						throw new ArgumentException();
					}
					if (this.HasUpperBound && comparable.CompareTo(this.UpperBound) > 0)
					{
						throw new ArgumentException();
					}
				}
				else
				{
					if (this.HasLowerBound && this.Map.GetComparer().Compare(key, this.LowerBound) < 0)
					{
						throw new ArgumentException();
					}
					if (this.HasUpperBound && this.Map.GetComparer().Compare(key, this.UpperBound) > 0)
					{
						throw new ArgumentException();
					}
				}
			}

			/// <summary>
			/// Key membership: at or above LowerBound and strictly below UpperBound, each test
			/// applying only when that bound exists.
			/// </summary>
			internal bool InRange(object key)
			{
				IComparer comparer = this.Map.Comparer;
				if (comparer == null)
				{
					IComparable comparable = SortedMap.AsComparable(key);
					if (this.HasLowerBound && comparable.CompareTo(this.LowerBound) < 0)
					{
						return false;
					}
					return !(this.HasUpperBound && comparable.CompareTo(this.UpperBound) >= 0);
				}
				if (this.HasLowerBound && comparer.Compare(key, this.LowerBound) < 0)
				{
					return false;
				}
				return !(this.HasUpperBound && comparer.Compare(key, this.UpperBound) >= 0);
			}

			/// <summary>
			/// True when there is no upper bound or key is strictly below it; AtOrAboveLower is the
			/// inclusive check against the lower bound.
			/// </summary>
			private bool BelowUpper(object key)
			{
				if (this.HasUpperBound)
				{
					IComparer comparer = this.Map.Comparer;
					if (comparer == null)
					{
						return SortedMap.AsComparable(key).CompareTo(this.UpperBound) < 0;
					}
					return comparer.Compare(key, this.UpperBound) < 0;
				}
				return true;
			}

			private bool AtOrAboveLower(object key)
			{
				if (this.HasLowerBound)
				{
					IComparer comparer = this.Map.Comparer;
					if (comparer == null)
					{
						return SortedMap.AsComparable(key).CompareTo(this.LowerBound) >= 0;
					}
					return comparer.Compare(key, this.LowerBound) >= 0;
				}
				return true;
			}

			public IComparer GetComparer()
			{
				return this.Map.GetComparer();
			}

			/// <summary>
			/// Keys out of range report false without searching the tree.
			/// </summary>
			public override bool ContainsKey(object key)
			{
				return this.InRange(key) && this.Map.ContainsKey(key);
			}

			/// <summary>
			/// Clears by delegating to the key view that GetValues returns.
			/// </summary>
			public override void Clear()
			{
				this.GetValues().Clear();
			}

			/// <summary>
			/// Scans through the iterator of GetEntries, which here is the values view, so only
			/// values in range are checked.
			/// </summary>
			public override bool ContainsValue(object value)
			{
				IObjectIterator iterator = this.GetEntries().GetIterator();
				if (value != null)
				{
					while (iterator.HasNext)
					{
						if (value.Equals(iterator.Next()))
						{
							return true;
						}
					}
					return false;
				}
				while (iterator.HasNext)
				{
					if (iterator.Next() == null)
					{
						return true;
					}
				}
				return false;
			}

			public override IObjectSet GetKeys()
			{
				if (this.EntrySetView == null)
				{
					this.EntrySetView = new SortedMap.SubMapEntrySet(this);
				}
				return this.EntrySetView;
			}

			/// <summary>
			/// Finds the smallest key at or above LowerBound and caches its chunk and slot. The
			/// descent records each chunk whose first key is above the bound as a candidate before
			/// going left. In a chunk that brackets the bound, the binary search keeps the lowest
			/// slot not below it. If that key is not below UpperBound, the view is empty and
			/// FirstNode becomes null.
			/// </summary>
			internal void UpdateFirst()
			{
				if (this.FirstVersion == this.Map.Version)
				{
					return;
				}
				IComparable comparable = (this.Map.Comparer == null) ? SortedMap.AsComparable(this.LowerBound) : null;
				object key = this.LowerBound;
				ChunkNode node = this.Map.Root;
				ChunkNode candidate = null;
				int index = -1;
				while (node != null)
				{
					object[] keys = node.Keys;
					int first = node.First;
					int cmp = this.Map.CompareKeys(comparable, key, keys[first]);
					if (cmp < 0)
					{
						candidate = node;
						index = first;
						node = node.LeftChild;
						continue;
					}
					if (cmp == 0)
					{
						candidate = node;
						index = first;
						break;
					}
					int last = node.Last;
					if (first != last)
					{
						cmp = this.Map.CompareKeys(comparable, key, keys[last]);
					}
					if (cmp <= 0)
					{
						candidate = node;
						index = last;
						if (cmp != 0)
						{
							int low = first + 1;
							int high = last - 1;
							while (low <= high)
							{
								int mid = low + high >> 1;
								cmp = this.Map.CompareKeys(comparable, key, keys[mid]);
								if (cmp > 0)
								{
									low = mid + 1;
								}
								else
								{
									index = mid;
									if (cmp == 0)
									{
										break;
									}
									high = mid - 1;
								}
							}
						}
						break;
					}
					node = node.RightChild;
				}
				if (candidate != null && !this.BelowUpper(candidate.Keys[index]))
				{
					candidate = null;
				}
				this.FirstNode = candidate;
				this.FirstIndex = index;
				this.FirstVersion = this.Map.Version;
			}

			/// <summary>
			/// Smallest key in range. Without a lower bound this is the map's smallest key, if it
			/// lies below UpperBound. Throws InvalidOperationException when the view is empty.
			/// </summary>
			public object GetKey()
			{
				if (this.Map.Size2 > 0)
				{
					if (!this.HasLowerBound)
					{
						ChunkNode node = SortedMap.Leftmost(this.Map.Root);
						if (node != null && this.BelowUpper(node.Keys[node.First]))
						{
							return node.Keys[node.First];
						}
					}
					else
					{
						this.UpdateFirst();
						if (this.FirstNode != null)
						{
							return this.FirstNode.Keys[this.FirstIndex];
						}
					}
				}
				throw new InvalidOperationException();
			}

			/// <summary>
			/// Keys out of range read as absent.
			/// </summary>
			public override object Get(object key)
			{
				if (this.InRange(key))
				{
					return this.Map.Get(key);
				}
				return null;
			}

			/// <summary>
			/// Moves the upper bound to toKey and keeps the current lower bound; toKey must pass
			/// CheckRange.
			/// </summary>
			public ISortedMap WithKey(object toKey)
			{
				this.CheckRange(toKey);
				if (this.HasLowerBound)
				{
					return new SortedMap.SortedSubMap(this.LowerBound, this.Map, toKey);
				}
				return new SortedMap.SortedSubMap(this.Map, toKey);
			}

			/// <summary>
			/// Uses the cached first position when there is a lower bound, otherwise the cached
			/// last one. Each cache already rejects a candidate that falls outside the other bound.
			/// </summary>
			public override bool Empty
			{
				get
				{
					if (this.HasLowerBound)
					{
						this.UpdateFirst();
						return this.FirstNode == null;
					}
					this.UpdateLast();
					return this.LastNode == null;
				}
			}

			public override IObjectSet GetValues()
			{
				if (this.KeySetView == null)
				{
					this.KeySetView = new SortedMap.SubMapKeySet(this);
				}
				return this.KeySetView;
			}

			/// <summary>
			/// Finds the largest key strictly below UpperBound and caches its chunk and slot. A
			/// chunk whose first key is at or above the bound sends the search left. A chunk whose
			/// last key is below it becomes the candidate at its last slot before going right. A
			/// chunk bracketing the bound is binary-searched for its highest slot below it. A
			/// candidate below LowerBound leaves the view empty.
			/// </summary>
			internal void UpdateLast()
			{
				if (this.LastVersion == this.Map.Version)
				{
					return;
				}
				IComparable comparable = (this.Map.Comparer == null) ? SortedMap.AsComparable(this.UpperBound) : null;
				object key = this.UpperBound;
				ChunkNode node = this.Map.Root;
				ChunkNode candidate = null;
				int index = -1;
				while (node != null)
				{
					object[] keys = node.Keys;
					int first = node.First;
					int cmp = this.Map.CompareKeys(comparable, key, keys[first]);
					if (cmp <= 0)
					{
						node = node.LeftChild;
						continue;
					}
					int last = node.Last;
					if (first != last)
					{
						cmp = this.Map.CompareKeys(comparable, key, keys[last]);
					}
					if (cmp <= 0)
					{
						if (cmp == 0)
						{
							if (node.First == node.Last)
							{
								candidate = node.PreviousChunk;
								if (candidate != null)
								{
									index = candidate.Last - 1;
								}
							}
							else
							{
								candidate = node;
								index = last - 1;
							}
						}
						else
						{
							candidate = node;
							index = first;
							int low = first + 1;
							int high = last - 1;
							while (low <= high)
							{
								int mid = low + high >> 1;
								cmp = this.Map.CompareKeys(comparable, key, keys[mid]);
								if (cmp > 0)
								{
									candidate = node;
									index = mid;
									low = mid + 1;
								}
								else
								{
									if (cmp == 0)
									{
										candidate = node;
										index = mid - 1;
										break;
									}
									high = mid - 1;
								}
							}
						}
						break;
					}
					candidate = node;
					index = last;
					node = node.RightChild;
				}
				if (candidate != null && !this.AtOrAboveLower(candidate.Keys[index]))
				{
					candidate = null;
				}
				this.LastNode = candidate;
				this.LastIndex = index;
				this.LastVersion = this.Map.Version;
			}

			/// <summary>
			/// Largest key in range. Without an upper bound this is the map's largest key, if it
			/// lies at or above LowerBound. Throws InvalidOperationException when the view is
			/// empty.
			/// </summary>
			public object GetValue()
			{
				if (this.Map.Size2 > 0)
				{
					if (!this.HasUpperBound)
					{
						ChunkNode node = SortedMap.Rightmost(this.Map.Root);
						if (node != null && this.AtOrAboveLower(node.Keys[node.Last]))
						{
							return node.Keys[node.Last];
						}
					}
					else
					{
						this.UpdateLast();
						if (this.LastNode != null)
						{
							return this.LastNode.Keys[this.LastIndex];
						}
					}
				}
				throw new InvalidOperationException();
			}

			/// <summary>
			/// A key out of range throws ArgumentException instead of reaching the backing map.
			/// </summary>
			public override object Put(object key, object value)
			{
				if (this.InRange(key))
				{
					return this.Map.Put(key, value);
				}
				throw new ArgumentException();
			}

			/// <summary>
			/// A key out of range is ignored and null is returned.
			/// </summary>
			public override object Remove(object key)
			{
				if (this.InRange(key))
				{
					return this.Map.Remove(key);
				}
				return null;
			}

			/// <summary>
			/// Both bounds must lie within this view and be in order. The new view is built on the
			/// backing map, not on this view.
			/// </summary>
			public ISortedMap WithEntry(object fromKey, object toKey)
			{
				this.CheckRange(fromKey);
				this.CheckRange(toKey);
				IComparer comparer = this.Map.GetComparer();
				if (comparer == null)
				{
					if (SortedMap.AsComparable(fromKey).CompareTo(toKey) <= 0)
					{
						return new SortedMap.SortedSubMap(fromKey, this.Map, toKey);
					}
				}
				else if (comparer.Compare(fromKey, toKey) <= 0)
				{
					return new SortedMap.SortedSubMap(fromKey, this.Map, toKey);
				}
				throw new ArgumentException();
			}

			/// <summary>
			/// Keeps the current upper bound, if any, and sets the lower one to fromKey.
			/// </summary>
			public ISortedMap WithoutKey(object fromKey)
			{
				this.CheckRange(fromKey);
				if (this.HasUpperBound)
				{
					return new SortedMap.SortedSubMap(fromKey, this.Map, this.UpperBound);
				}
				return new SortedMap.SortedSubMap(fromKey, this.Map);
			}

			public override IObjectCollection GetEntries()
			{
				if (this.ValuesView == null)
				{
					this.ValuesView = new SortedMap.SubMapValueSet(this);
				}
				return this.ValuesView;
			}

			/// <summary>
			/// Counts the pairs between the first and last positions in range by walking the chunk
			/// list, so the cost grows with the number of chunks spanned. Example: starting at slot
			/// 60 of a chunk with Last 63 and ending at slot 5 of the next chunk with First 0 gives
			/// 4 + 6 = 10. Without bounds, the ends come from the leftmost and rightmost chunks.
			/// </summary>
			public override int Size()
			{
				ChunkNode startNode;
				int startIndex;
				if (this.HasLowerBound)
				{
					this.UpdateFirst();
					startNode = this.FirstNode;
					startIndex = this.FirstIndex;
				}
				else
				{
					startNode = SortedMap.Leftmost(this.Map.Root);
					startIndex = (startNode == null) ? 0 : startNode.First;
				}
				if (startNode == null)
				{
					return 0;
				}
				ChunkNode endNode;
				int endIndex;
				if (this.HasUpperBound)
				{
					this.UpdateLast();
					endNode = this.LastNode;
					endIndex = this.LastIndex;
				}
				else
				{
					endNode = SortedMap.Rightmost(this.Map.Root);
					endIndex = (endNode == null) ? 0 : endNode.Last;
				}
				if (endNode == null)
				{
					return 0;
				}
				if (startNode == endNode)
				{
					return endIndex - startIndex + 1;
				}
				int count = 0;
				// The step moves to the next chunk and resets startIndex to its First, so each
				// chunk after the first one is counted in full.
				for (; startNode != endNode; startNode = startNode.NextChunk, startIndex = startNode.First)
				{
					count += startNode.Last - startIndex + 1;
				}
				return count + endIndex - startIndex + 1;
			}
		}

		/// <summary>
		/// Entry view of a SortedSubMap, with membership, counting and removal limited to its
		/// range.
		/// </summary>
		internal class SubMapEntrySet : SetBase, IObjectSet
		{
			internal SortedMap.SortedSubMap SubMap;

			internal SubMapEntrySet(SortedMap.SortedSubMap subMap)
			{
				this.SubMap = subMap;
			}

			public override bool Empty
			{
				get
				{
					return this.SubMap.Empty;
				}
			}

			/// <summary>
			/// Turns the cached slot positions into the counted-back-from-Last form the cursors
			/// use: Last - startIndex for the start and Last - endIndex for the end. Without an
			/// upper bound, a plain cursor runs to the end of the map.
			/// </summary>
			public override IObjectIterator GetIterator()
			{
				ChunkNode startNode;
				int startIndex;
				if (this.SubMap.HasLowerBound)
				{
					this.SubMap.UpdateFirst();
					startNode = this.SubMap.FirstNode;
					startIndex = this.SubMap.FirstIndex;
				}
				else
				{
					startNode = SortedMap.Leftmost(this.SubMap.Map.Root);
					startIndex = (startNode != null) ? startNode.First : 0;
				}
				if (!this.SubMap.HasUpperBound)
				{
					return new SortedMap.EntryCursor(this.SubMap.Map, startNode, (startNode == null) ? 0 : (startNode.Last - startIndex));
				}
				this.SubMap.UpdateLast();
				ChunkNode endNode = this.SubMap.LastNode;
				int endIndex = this.SubMap.LastIndex;
				return new SortedMap.RangeEntryCursor(startNode, (startNode == null) ? 0 : (startNode.Last - startIndex), this.SubMap.Map, endNode, (endNode == null) ? 0 : (endNode.Last - endIndex));
			}

			public override int Count
			{
				get
				{
					return this.SubMap.Size();
				}
			}

			/// <summary>
			/// An entry counts as contained when its key is in range and the stored value equals
			/// its value. A null value counts only when the key is actually present, since Get also
			/// returns null for absent keys.
			/// </summary>
			public override bool Contains(object @object)
			{
				if (@object is IMapEntry)
				{
					IMapEntry entry = (IMapEntry)@object;
					object key = entry.Key;
					if (this.SubMap.InRange(key))
					{
						object stored = this.SubMap.Get(key);
						object value = entry.Value;
						if (stored != null)
						{
							return stored.Equals(value);
						}
						if (value == null)
						{
							return this.SubMap.ContainsKey(key);
						}
						return false;
					}
				}
				return false;
			}

			/// <summary>
			/// Removes by the entry's key only after Contains has matched both key and value.
			/// </summary>
			public override bool Remove(object @object)
			{
				if (this.Contains(@object))
				{
					IMapEntry entry = (IMapEntry)@object;
					object key = entry.Key;
					this.SubMap.Remove(key);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Key view of a SortedSubMap; Contains and Remove go through the range-checked
		/// ContainsKey.
		/// </summary>
		internal class SubMapKeySet : SetBase, IObjectSet
		{
			internal SortedMap.SortedSubMap SubMap;

			internal SubMapKeySet(SortedMap.SortedSubMap subMap)
			{
				this.SubMap = subMap;
			}

			public override bool Contains(object @object)
			{
				return this.SubMap.ContainsKey(@object);
			}

			public override bool Empty
			{
				get
				{
					return this.SubMap.Empty;
				}
			}

			public override int Count
			{
				get
				{
					return this.SubMap.Size();
				}
			}

			public override bool Remove(object @object)
			{
				if (this.SubMap.ContainsKey(@object))
				{
					this.SubMap.Remove(@object);
					return true;
				}
				return false;
			}

			public override IObjectIterator GetIterator()
			{
				ChunkNode startNode;
				int startIndex;
				if (this.SubMap.HasLowerBound)
				{
					this.SubMap.UpdateFirst();
					startNode = this.SubMap.FirstNode;
					startIndex = this.SubMap.FirstIndex;
				}
				else
				{
					startNode = SortedMap.Leftmost(this.SubMap.Map.Root);
					startIndex = (startNode != null) ? startNode.First : 0;
				}
				if (!this.SubMap.HasUpperBound)
				{
					return new SortedMap.KeyCursor(this.SubMap.Map, startNode, (startNode == null) ? 0 : (startNode.Last - startIndex));
				}
				this.SubMap.UpdateLast();
				ChunkNode endNode = this.SubMap.LastNode;
				int endIndex = this.SubMap.LastIndex;
				return new SortedMap.RangeKeyCursor(startNode, (startNode == null) ? 0 : (startNode.Last - startIndex), this.SubMap.Map, endNode, (endNode == null) ? 0 : (endNode.Last - endIndex));
			}
		}

		/// <summary>
		/// Values view of a SortedSubMap, using the same start and end logic as the key view.
		/// </summary>
		internal class SubMapValueSet : CollectionHelper
		{
			internal SortedMap.SortedSubMap SubMap;

			public SubMapValueSet(SortedMap.SortedSubMap subMap)
			{
				this.SubMap = subMap;
			}

			public override bool Empty
			{
				get
				{
					return this.SubMap.Empty;
				}
			}

			public override IObjectIterator GetIterator()
			{
				ChunkNode startNode;
				int startIndex;
				if (this.SubMap.HasLowerBound)
				{
					this.SubMap.UpdateFirst();
					startNode = this.SubMap.FirstNode;
					startIndex = this.SubMap.FirstIndex;
				}
				else
				{
					startNode = SortedMap.Leftmost(this.SubMap.Map.Root);
					startIndex = (startNode != null) ? startNode.First : 0;
				}
				if (!this.SubMap.HasUpperBound)
				{
					return new SortedMap.ValueCursor(this.SubMap.Map, startNode, (startNode == null) ? 0 : (startNode.Last - startIndex));
				}
				this.SubMap.UpdateLast();
				ChunkNode endNode = this.SubMap.LastNode;
				int endIndex = this.SubMap.LastIndex;
				return new SortedMap.RangeValueCursor(startNode, (startNode == null) ? 0 : (startNode.Last - startIndex), this.SubMap.Map, endNode, (endNode == null) ? 0 : (endNode.Last - endIndex));
			}

			public override int Count
			{
				get
				{
					return this.SubMap.Size();
				}
			}
		}

		/// <summary>
		/// Entry view of the whole map, returned by GetKeys; Clear empties the map.
		/// </summary>
		private sealed class EntrySet : SetBase
		{
			private readonly SortedMap map;

			public EntrySet(SortedMap map)
			{
				this.map = map;
			}

			public override int Count
			{
				get
				{
					return this.map.Size2;
				}
			}

			public override void Clear()
			{
				this.map.Clear();
			}

			/// <summary>
			/// Same null handling as SubMapEntrySet.Contains, without the range test.
			/// </summary>
			public override bool Contains(object @object)
			{
				if (@object is IMapEntry)
				{
					IMapEntry entry = (IMapEntry)@object;
					object key = entry.Key;
					object stored = this.map.Get(key);
					object value = entry.Value;
					if (stored != null)
					{
						return stored.Equals(value);
					}
					if (value == null)
					{
						return this.map.ContainsKey(key);
					}
					return false;
				}
				return false;
			}

			public override bool Remove(object @object)
			{
				if (this.Contains(@object))
				{
					IMapEntry entry = (IMapEntry)@object;
					object key = entry.Key;
					this.map.Remove(key);
					return true;
				}
				return false;
			}

			public override IObjectIterator GetIterator()
			{
				return new SortedMap.EntryCursor(this.map);
			}
		}

		/// <summary>
		/// Key view of the whole map, returned by GetValues; Remove first checks the key with
		/// ContainsKey.
		/// </summary>
		private sealed class KeySet : SetBase
		{
			private readonly SortedMap map;

			public KeySet(SortedMap map)
			{
				this.map = map;
			}

			public override bool Contains(object @object)
			{
				return this.map.ContainsKey(@object);
			}

			public override int Count
			{
				get
				{
					return this.map.Size2;
				}
			}

			public override void Clear()
			{
				this.map.Clear();
			}

			public override bool Remove(object @object)
			{
				if (this.Contains(@object))
				{
					this.map.Remove(@object);
					return true;
				}
				return false;
			}

			public override IObjectIterator GetIterator()
			{
				return new SortedMap.KeyCursor(this.map);
			}
		}

		/// <summary>
		/// Values view of the whole map, returned by GetEntries. Contains goes through
		/// ContainsValue, so it scans every pair.
		/// </summary>
		private sealed class ValueSet : CollectionHelper
		{
			private readonly SortedMap map;

			public ValueSet(SortedMap map)
			{
				this.map = map;
			}

			public override bool Contains(object @object)
			{
				return this.map.ContainsValue(@object);
			}

			public override int Count
			{
				get
				{
					return this.map.Size2;
				}
			}

			public override void Clear()
			{
				this.map.Clear();
			}

			public override IObjectIterator GetIterator()
			{
				return new SortedMap.ValueCursor(this.map);
			}
		}
	}
}
