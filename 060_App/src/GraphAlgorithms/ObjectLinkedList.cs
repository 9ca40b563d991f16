/*
 * A doubly linked list of object values held in ChainLink cells between Head and Tail, exposed
 * through this library's list, iterator and cursor interfaces and through the .NET collection
 * interfaces. The link fields are mirrored: a cell's Previous points toward the Tail, which is the
 * following element, and its Next points toward the Head, so every forward walk follows Previous.
 * In the same way, InsertAfter and LinkAfter place a cell ahead of the reference in Head-to-Tail
 * order, while InsertBefore and LinkBefore place it behind. Adds, links, removals, clears,
 * reversals and appends increment Version, which both iterator classes check on every call to
 * throw ModificationConflictException; the cell cursor does no such check.
 */
using System;
using System.Collections;
using GraphLayout;
using Collections;

namespace GraphAlgorithms
{
	
	internal class ObjectLinkedList : IObjectList
	{
		/// <summary>
		/// Walks from a starting cell toward the Tail, returning Info and stepping with
		/// GetPrevious. It fails fast once the owner's Version differs from the value it last
		/// recorded.
		/// </summary>
		internal sealed class ForwardIterator : IObjectIterator
		{
			private ChainLink current;
			private readonly ObjectLinkedList owner;
			private int expectedVersion;
			internal ForwardIterator(ObjectLinkedList list, ChainLink start)
			{
				this.current = start;
				this.owner = list;
				this.expectedVersion = list.Version;
			}
			private void CheckVersion()
			{
				if (this.expectedVersion != this.owner.Version)
				{
					throw new ModificationConflictException();
				}
			}
			public bool HasNext
			{
				get
				{
					this.CheckVersion();
					return this.current != null;
				}
			}
			/// <summary>
			/// Removes the element that Next returned most recently: at the end of the walk that is
			/// the Tail, otherwise it is current.Next, the cell one step back toward the Head. When
			/// that cell is missing, InvalidOperationException is thrown. Afterwards
			/// expectedVersion is resynced so the walk can continue.
			/// </summary>
			public void Remove()
			{
				this.CheckVersion();
				if (this.current == null)
				{
					if (this.owner.Tail != null)
					{
						this.owner.RemoveCell(this.owner.Tail);
						this.expectedVersion = this.owner.Version;
						return;
					}
					throw new InvalidOperationException();
				}
				else
				{
					if (this.current.Next != null)
					{
						this.owner.RemoveCell(this.current.Next);
						this.expectedVersion = this.owner.Version;
						return;
					}
					throw new InvalidOperationException();
				}
			}
			public object Next()
			{
				this.CheckVersion();
				if (this.current != null)
				{
					object info = this.current.Info;
					this.current = this.current.GetPrevious();
					return info;
				}
				throw new InvalidOperationException();
			}
		}
		/// <summary>
		/// Bidirectional iterator whose cursor sits between elements. nextCell is what Next would
		/// return and is null past the end, index is that cell's position, and lastReturned is the
		/// cell that SetCurrent and Remove act on; Add and Remove clear it so neither can act on
		/// the same cell twice.
		/// </summary>
		internal sealed class ObjectListIterator : IListIterator
		{
			internal readonly ObjectLinkedList Owner;
			private int index;
			private int expectedVersion;
			private ChainLink lastReturned;
			private ChainLink nextCell;
			internal ObjectListIterator(ObjectLinkedList list, int startIndex, ChainLink start)
			{
				this.Owner = list;
				this.index = startIndex;
				this.nextCell = start;
				this.expectedVersion = list.Version;
			}
			private void CheckVersion()
			{
				if (this.expectedVersion != this.Owner.Version)
				{
					throw new ModificationConflictException();
				}
			}
			/// <summary>
			/// Valid only after Next or Previous with no Add or Remove since; it changes the value
			/// in place and leaves Version alone.
			/// </summary>
			public void SetCurrent(object value)
			{
				this.CheckVersion();
				if (this.lastReturned != null)
				{
					this.lastReturned.Info = value;
					return;
				}
				throw new InvalidOperationException();
			}
			/// <summary>
			/// Inserts ahead of nextCell, because InsertAfter places the value in front of its
			/// reference, or appends past the end. The new element is therefore behind the cursor
			/// and index moves past it: at index 1 in [a,b], Add(x) gives [a,x,b] with index 2, and
			/// Next still returns b.
			/// </summary>
			public void Add(object value)
			{
				this.CheckVersion();
				if (this.nextCell != null)
				{
					this.Owner.InsertAfter(value, this.nextCell);
				}
				else
				{
					this.Owner.Add(value);
				}
				this.expectedVersion = this.Owner.Version;
				this.index++;
				this.lastReturned = null;
			}
			/// <summary>
			/// If lastReturned came from Next, nextCell is the cell after it (its Previous), so
			/// index drops by one. If it came from Previous, nextCell is that same cell and must
			/// move on to the following cell before the removal unlinks it.
			/// </summary>
			public void Remove()
			{
				this.CheckVersion();
				if (this.lastReturned != null)
				{
					if (this.lastReturned.Previous == this.nextCell)
					{
						this.index--;
					}
					if (this.lastReturned == this.nextCell)
					{
						this.nextCell = this.lastReturned.Previous;
					}
					this.Owner.RemoveCell(this.lastReturned);
					this.lastReturned = null;
					this.expectedVersion = this.Owner.Version;
					return;
				}
				throw new InvalidOperationException();
			}
			public int PreviousIndex()
			{
				this.CheckVersion();
				return this.index - 1;
			}
			/// <summary>
			/// Steps one cell back toward the Head and makes that cell both nextCell and
			/// lastReturned, so a following Next returns the same element again; from past the end
			/// it starts at the Tail. It throws when there is no cell to step to.
			/// </summary>
			public object Previous()
			{
				this.CheckVersion();
				if (this.nextCell != null)
				{
					if (this.nextCell.Next != null)
					{
						this.nextCell = this.nextCell.Next;
						this.lastReturned = this.nextCell;
						this.index--;
						return this.nextCell.InfoValue;
					}
					throw new InvalidOperationException();
				}
				else
				{
					this.nextCell = this.Owner.Tail;
					if (this.nextCell != null)
					{
						this.lastReturned = this.nextCell;
						this.index--;
						return this.nextCell.InfoValue;
					}
					throw new InvalidOperationException();
				}
			}
			public int NextIndex()
			{
				this.CheckVersion();
				return this.index;
			}
			/// <summary>
			/// Returns the element at nextCell, records it for SetCurrent and Remove, and moves the
			/// cursor one cell toward the Tail.
			/// </summary>
			public object Next()
			{
				this.CheckVersion();
				if (this.nextCell != null)
				{
					object info = this.nextCell.Info;
					this.lastReturned = this.nextCell;
					this.index++;
					this.nextCell = this.nextCell.GetPrevious();
					return info;
				}
				throw new InvalidOperationException();
			}
			/// <summary>
			/// Past the end, an element lies behind the cursor whenever the list has a Tail;
			/// otherwise the answer depends on whether nextCell has a cell toward the Head.
			/// </summary>
			public bool HasPrevious()
			{
				this.CheckVersion();
				return (this.nextCell == null && this.Owner.Tail != null) || (this.nextCell != null && this.nextCell.Next != null);
			}
			public bool HasNext
			{
				get
				{
					this.CheckVersion();
					return this.nextCell != null;
				}
			}
		}
		/// <summary>
		/// A cursor over cells with no version check. Construction and Initialize start it at Head,
		/// Reset jumps to Tail, Advance steps toward the Tail, and Remove2 steps one cell back
		/// toward the Head without removing anything. Advance and Current read through Position, so
		/// callers check IsValid first.
		/// </summary>
		public class CellCursor : ICursor
		{
			internal ChainLink Position;
			private readonly ObjectLinkedList owner;
			protected internal CellCursor(ObjectLinkedList _enclosing)
			{
				this.owner = _enclosing;
				this.Initialize();
			}
			public virtual bool IsValid
			{
				get
				{
					return this.Position != null;
				}
			}
			public virtual void Advance()
			{
				this.Position = this.Position.Previous;
			}
			public virtual void Remove2()
			{
				this.Position = this.Position.Next;
			}
			public virtual void Initialize()
			{
				this.Position = this.owner.Head;
			}
			public virtual void Reset()
			{
				this.Position = this.owner.Tail;
			}
			public virtual int Size
			{
				get
				{
					return this.owner.ItemCount;
				}
			}
			public virtual object Current
			{
				get
				{
					return this.Position.InfoValue;
				}
			}
		}
		/// <summary>
		/// Head is the first element and Tail the last. ItemCount is kept by hand in every linking
		/// and unlinking method, and Version counts modifications for the iterators.
		/// </summary>
		internal int ItemCount;
		internal ChainLink Head;
		internal ChainLink Tail;
		internal int Version;
		public ObjectLinkedList()
		{
			// A new list always starts from the same Version.
			this.Version = int.MinValue;
		}
		public ObjectLinkedList(IObjectCollection c) : this(c.GetIterator())
		{
		}
		/// <summary>
		/// Filling uses AddLast, which raises Version, so Version is reset to int.MinValue after
		/// the loop and a new list starts at the same value however many items it received.
		/// </summary>
		public ObjectLinkedList(IObjectIterator it)
		{
			while (it.HasNext)
			{
				this.AddLast(it.Next());
			}
			this.Version = int.MinValue;
		}
		public ObjectLinkedList(IEnumerator e)
		{
			while (e.MoveNext())
			{
				this.AddLast(e.Current);
			}
			this.Version = int.MinValue;
		}
		/// <summary>
		/// Calls Initialize on the cursor first, so the whole cursor is copied from its start;
		/// AddFromCursor instead continues from wherever the cursor stands.
		/// </summary>
		public ObjectLinkedList(ICursor c)
		{
			c.Initialize();
			while (c.IsValid)
			{
				this.AddLast(c.Current);
				c.Advance();
			}
			this.Version = int.MinValue;
		}
		/// <summary>
		/// Only the items for which the predicate's boolean value is true are copied, and they keep
		/// the cursor's order.
		/// </summary>
		public ObjectLinkedList(ICursor c, ITypedAccessor predicate)
		{
			c.Initialize();
			while (c.IsValid)
			{
				if (predicate.GetBoolValue(c.Current))
				{
					this.AddLast(c.Current);
				}
				c.Advance();
			}
			this.Version = int.MinValue;
		}
		/// <summary>
		/// Walks the array backward with AddFirst so the list ends up in array order; e.g. {a,b,c}
		/// adds c, then b, then a in front, giving [a,b,c].
		/// </summary>
		public ObjectLinkedList(object[] a)
		{
			for (int i = a.Length - 1; i >= 0; i--)
			{
				this.AddFirst(a[i]);
			}
			this.Version = int.MinValue;
		}
		public static ObjectLinkedList FromCollection(System.Collections.ICollection collection)
		{
			return new ObjectLinkedList(collection.GetEnumerator());
		}
		public static ObjectLinkedList FromGenericCollection<T>(System.Collections.Generic.ICollection<T> collection)
		{
			return new ObjectLinkedList(collection.GetEnumerator());
		}
		/// <summary>
		/// The new cell goes in front of Head: the old Head's Next points back to it, and its
		/// Previous points forward to the old Head.
		/// </summary>
		public virtual ChainLink AddFirst(object value)
		{
			ChainLink cell = this.CreateCell(value);
			if (this.Head == null)
			{
				this.Head = (this.Tail = cell);
			}
			else
			{
				this.Head.Next = cell;
				cell.Previous = this.Head;
				this.Head = cell;
			}
			this.ItemCount++;
			this.Version++;
			return cell;
		}
		public virtual ChainLink AddLast(object value)
		{
			ChainLink cell = this.CreateCell(value);
			if (this.Tail == null)
			{
				this.Head = (this.Tail = cell);
			}
			else
			{
				this.Tail.Previous = cell;
				cell.Next = this.Tail;
				this.Tail = cell;
			}
			this.ItemCount++;
			this.Version++;
			return cell;
		}
		/// <summary>
		/// Reuses an existing cell object instead of creating one and clears its links first.
		/// Because ItemCount is increased unconditionally, the cell must not already be linked into
		/// this list.
		/// </summary>
		public virtual void RelinkLast(ChainLink cell)
		{
			cell.Next = null;
			cell.Previous = null;
			if (this.Tail == null)
			{
				this.Head = (this.Tail = cell);
			}
			else
			{
				this.Tail.Previous = cell;
				cell.Next = this.Tail;
				this.Tail = cell;
			}
			this.Version++;
			this.ItemCount++;
		}
		public virtual void RelinkFirst(ChainLink cell)
		{
			cell.Next = null;
			cell.Previous = null;
			if (this.Head == null)
			{
				this.Head = (this.Tail = cell);
			}
			else
			{
				this.Head.Next = cell;
				cell.Previous = this.Head;
				this.Head = cell;
			}
			this.Version++;
			this.ItemCount++;
		}
		public virtual bool Add(object value)
		{
			this.AddLast(value);
			return true;
		}
		/// <summary>
		/// For another ObjectLinkedList the cells are walked directly instead of through a
		/// version-checked iterator. Since Add as written always returns true, the result is true
		/// exactly when the source yields at least one item.
		/// </summary>
		public virtual bool AddAll(IObjectCollection collection)
		{
			bool result = false;
			if (collection is ObjectLinkedList)
			{
				for (ChainLink cell = ((ObjectLinkedList)collection).FirstCell; cell != null; cell = cell.GetPrevious())
				{
					if (this.Add(cell.Info))
					{
						result = true;
					}
				}
			}
			else
			{
				IObjectIterator iterator = collection.GetIterator();
				while (iterator.HasNext)
				{
					if (this.Add(iterator.Next()))
					{
						result = true;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// The cursor is not rewound, so only the items from its current position onward are
		/// appended.
		/// </summary>
		public virtual void AddFromCursor(ICursor cursor)
		{
			while (cursor.IsValid)
			{
				this.AddLast(cursor.Current);
				cursor.Advance();
			}
		}
		/// <summary>
		/// The value lands immediately ahead of reference in Head-to-Tail order, because LinkAfter
		/// splices between reference and reference.Next, the cell toward the Head. A Head reference
		/// becomes AddFirst and a null reference appends; e.g. with reference holding b in [a,b,c],
		/// the result is [a,x,b,c].
		/// </summary>
		public virtual ChainLink InsertAfter(object value, ChainLink reference)
		{
			if (reference == this.Head)
			{
				return this.AddFirst(value);
			}
			if (reference == null)
			{
				return this.AddLast(value);
			}
			ChainLink cell = this.CreateCell(value);
			this.LinkAfter(cell, reference);
			return cell;
		}
		/// <summary>
		/// Null and Head references both delegate to RelinkFirst, which does its own counting, so
		/// the early returns keep the count from rising twice. Otherwise the cell is wired to
		/// reference on its Previous side and to reference.Next on its Next side, and an empty list
		/// simply takes the cell as its only element.
		/// </summary>
		public virtual void LinkAfter(ChainLink cell, ChainLink reference)
		{
			if (reference == null)
			{
				this.RelinkFirst(cell);
				return;
			}
			if (reference == this.Head)
			{
				this.RelinkFirst(cell);
				return;
			}
			if (this.Tail == null)
			{
				cell.Next = null;
				cell.Previous = null;
				this.Head = (this.Tail = cell);
			}
			else
			{
				ChainLink neighbor = reference.Next;
				reference.Next = cell;
				cell.Previous = reference;
				neighbor.Previous = cell;
				cell.Next = neighbor;
			}
			this.ItemCount++;
			this.Version++;
		}
		/// <summary>
		/// Mirror of LinkAfter: the cell goes right behind reference in Head-to-Tail order, between
		/// reference and reference.Previous, and a null or Tail reference becomes RelinkLast.
		/// </summary>
		public virtual void LinkBefore(ChainLink cell, ChainLink reference)
		{
			if (reference == null)
			{
				this.RelinkLast(cell);
				return;
			}
			if (reference == this.Tail)
			{
				this.RelinkLast(cell);
				return;
			}
			if (this.Head == null)
			{
				cell.Next = null;
				cell.Previous = null;
				this.Head = (this.Tail = cell);
			}
			else
			{
				ChainLink neighbor = reference.Previous;
				reference.Previous = cell;
				cell.Previous = neighbor;
				neighbor.Next = cell;
				cell.Next = reference;
			}
			this.ItemCount++;
			this.Version++;
		}
		/// <summary>
		/// Places the value right after reference in Head-to-Tail order; a Tail reference appends
		/// and a null reference prepends, the reverse of how InsertAfter handles null.
		/// </summary>
		public virtual ChainLink InsertBefore(object value, ChainLink reference)
		{
			if (reference == this.Tail)
			{
				return this.AddLast(value);
			}
			if (reference == null)
			{
				return this.AddFirst(value);
			}
			ChainLink cell = this.CreateCell(value);
			this.LinkBefore(cell, reference);
			return cell;
		}
		public virtual int Count
		{
			get
			{
				return this.ItemCount;
			}
		}
		public virtual bool Empty
		{
			get
			{
				return this.ItemCount == 0;
			}
		}
		/// <summary>
		/// Drops Head and Tail without unlinking individual cells; Version changes only when there
		/// was something to clear.
		/// </summary>
		public virtual void Clear()
		{
			if (this.ItemCount > 0)
			{
				this.Tail = null;
				this.Head = null;
				this.ItemCount = 0;
				this.Version++;
			}
		}
		/// <summary>
		/// Reads through Head, so on an empty list this throws NullReferenceException instead of
		/// returning null; PopFirst, PeekFirst, Last and PopLast share that precondition.
		/// </summary>
		public virtual object First
		{
			get
			{
				return this.Head.InfoValue;
			}
		}
		public virtual object PopFirst()
		{
			object first = this.First;
			this.RemoveCell(this.FirstCell);
			return first;
		}
		public virtual ChainLink PushFirst(object value)
		{
			return this.AddFirst(value);
		}
		public virtual object PeekFirst()
		{
			return this.First;
		}
		public virtual object Last
		{
			get
			{
				return this.Tail.InfoValue;
			}
		}
		public virtual object PopLast()
		{
			return this.RemoveCell(this.Tail);
		}
		/// <summary>
		/// Returns null for an index outside 0..Count-1 instead of throwing, unlike GetElementAt
		/// and the indexers, which go through GetCellAt; a null result can also mean a stored null.
		/// </summary>
		public virtual object GetAt(int index)
		{
			if (index >= 0 && index < this.Count)
			{
				int position = 0;
				ChainLink cell = this.Head;
				while (cell != null)
				{
					if (index == position)
					{
						return cell.InfoValue;
					}
					cell = cell.Previous;
					position++;
				}
			}
			return null;
		}
		/// <summary>
		/// Compares by reference first, so a null argument finds the first stored null, and then by
		/// the stored value's Equals; the result is -1 when nothing matches.
		/// </summary>
		public virtual int IndexOf(object @object)
		{
			int position = 0;
			ChainLink cell = this.Head;
			while (cell != null)
			{
				if (cell.InfoValue == @object || (cell.InfoValue != null && cell.InfoValue.Equals(@object)))
				{
					return position;
				}
				cell = cell.Previous;
				position++;
			}
			return -1;
		}
		public virtual ChainLink FirstCell
		{
			get
			{
				return this.Head;
			}
		}
		public virtual ChainLink LastCell
		{
			get
			{
				return this.Tail;
			}
		}
		public virtual ChainLink GetNextCell(ChainLink cell)
		{
			return cell.Previous;
		}
		public virtual ChainLink GetPreviousCell(ChainLink cell)
		{
			return cell.Next;
		}
		/// <summary>
		/// Wraps from the Tail back to Head, and GetPreviousCircular wraps the other way to Tail.
		/// </summary>
		public virtual ChainLink GetNextCircular(ChainLink cell)
		{
			if (cell.Previous == null)
			{
				return this.Head;
			}
			return cell.Previous;
		}
		public virtual ChainLink GetPreviousCircular(ChainLink cell)
		{
			if (cell.Next == null)
			{
				return this.Tail;
			}
			return cell.Next;
		}
		public virtual object GetCellValue(ChainLink cell)
		{
			return cell.InfoValue;
		}
		public virtual void SetCellValue(ChainLink cell, object value)
		{
			cell.InfoValue = value;
		}
		public virtual bool Remove(object @object)
		{
			ChainLink cell = this.FindCell(@object);
			if (cell != null)
			{
				this.RemoveCell(cell);
				return true;
			}
			return false;
		}
		/// <summary>
		/// An argument that is not a set is first copied into a HashSet for lookups. Removing a
		/// cell mid-loop works because RemoveCell rewires only the neighbours and leaves the
		/// removed cell's own links, so the loop can still step on from it. The result tells
		/// whether the count changed.
		/// </summary>
		public virtual bool RetainAll(IObjectCollection collection)
		{
			int count = this.Count;
			IObjectSet set = ((collection is IObjectSet) ? ((IObjectSet)collection) : new HashSet(collection));
			for (ChainLink cell = this.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				if (!set.Contains(cell.Info))
				{
					this.RemoveCell(cell);
				}
			}
			return count != this.Count;
		}
		/// <summary>
		/// Same traversal as RetainAll with the test inverted; e.g. [a,b,a] minus {a} leaves [b]
		/// and returns true.
		/// </summary>
		public virtual bool RemoveAll(IObjectCollection collection)
		{
			int count = this.Count;
			IObjectSet set = ((collection is IObjectSet) ? ((IObjectSet)collection) : new HashSet(collection));
			for (ChainLink cell = this.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				if (set.Contains(cell.Info))
				{
					this.RemoveCell(cell);
				}
			}
			return count != this.Count;
		}
		/// <summary>
		/// Unlinks the cell by pointing its Head-side neighbour (cell.Next) past it and its
		/// Tail-side neighbour (cell.Previous) back over it, and moves Head or Tail instead when
		/// the cell sits at an end. The cell must belong to this list, and it keeps its own links
		/// after removal.
		/// </summary>
		public virtual object RemoveCell(ChainLink cell)
		{
			if (cell != this.Head)
			{
				cell.Next.Previous = cell.Previous;
			}
			else
			{
				this.Head = cell.Previous;
			}
			if (cell != this.Tail)
			{
				cell.Previous.Next = cell.Next;
			}
			else
			{
				this.Tail = cell.Next;
			}
			this.Version++;
			this.ItemCount--;
			return cell.InfoValue;
		}
		/// <summary>
		/// Accepts only a CellCursor; the cell at its Position is removed but the cursor is not
		/// moved.
		/// </summary>
		public virtual object RemoveAt(ICursor cursor)
		{
			return this.RemoveCell(((ObjectLinkedList.CellCursor)cursor).Position);
		}
		public virtual ICursor GetCursor()
		{
			return new ObjectLinkedList.CellCursor(this);
		}
		public virtual IObjectIterator GetIterator()
		{
			return new ObjectLinkedList.ForwardIterator(this, this.Head);
		}
		public virtual IListIterator GetListIterator()
		{
			return new ObjectLinkedList.ObjectListIterator(this, 0, this.Head);
		}
		public virtual bool Contains(object @object)
		{
			return this.FindCell(@object) != null;
		}
		public virtual bool ContainsAll(IObjectCollection collection)
		{
			IObjectIterator iterator = collection.GetIterator();
			while (iterator.HasNext)
			{
				object value = iterator.Next();
				if (!this.Contains(value))
				{
					return false;
				}
			}
			return true;
		}
		public virtual ChainLink FindCell(object value)
		{
			ChainLink cell = this.Head;
			while (cell != null)
			{
				if (cell.InfoValue == value || (cell.InfoValue != null && cell.InfoValue.Equals(value)))
				{
					break;
				}
				cell = cell.Previous;
			}
			return cell;
		}
		/// <summary>
		/// Writes every cell except the Tail followed by a comma, then the Tail, so a list of a, b
		/// and c prints as [a,b,c]; an empty list, where Head and Tail are both null, prints [].
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(80);
			stringBuilder.Append('[');
			for (ChainLink cell = this.Head; cell != this.Tail; cell = cell.Previous)
			{
				stringBuilder.Append(cell.InfoValue);
				stringBuilder.Append(',');
			}
			if (this.Tail != null)
			{
				stringBuilder.Append(this.Tail.InfoValue);
			}
			stringBuilder.Append(']');
			return stringBuilder.ToString();
		}
		public virtual object[] ToArray()
		{
			object[] array = new object[this.Count];
			int position = 0;
			for (ChainLink cell = this.Head; cell != null; cell = cell.Previous)
			{
				array[position] = cell.InfoValue;
				position++;
			}
			return array;
		}
		/// <summary>
		/// A too-short array is replaced by a new one with the same element type and length
		/// ItemCount. A longer array gets null written just past the last copied element and keeps
		/// the rest; e.g. with five slots and three items, slots 0 to 2 are filled, slot 3 is set
		/// to null and slot 4 is left alone.
		/// </summary>
		public virtual System.Array CopyToTypedArray(System.Array array)
		{
			if (array.Length < this.ItemCount)
			{
				Type elementType = array.GetType().GetElementType();
				int[] lengths = new int[1];
				lengths[0] = this.ItemCount;
				array = UtilityHelpers.CreateJaggedArrayByLengths(elementType, lengths);
			}
			int position = 0;
			for (ChainLink cell = this.Head; cell != null; cell = cell.Previous)
			{
				array.SetValue(cell.InfoValue, position++);
			}
			if (array.Length > position)
			{
				array.SetValue(null, position);
			}
			return array;
		}
		/// <summary>
		/// Swaps Previous and Next in every cell, then swaps Head and Tail. The loop steps through
		/// Next because after the swap Next holds the old Previous, which is the following cell in
		/// the original order.
		/// </summary>
		public virtual void Reverse()
		{
			for (ChainLink cell = this.Head; cell != null; cell = cell.Next)
			{
				ChainLink swap = cell.Previous;
				cell.Previous = cell.Next;
				cell.Next = swap;
			}
			ChainLink oldHead = this.Head;
			this.Head = this.Tail;
			this.Tail = oldHead;
			this.Version++;
		}
		/// <summary>
		/// Sorting moves values between the existing cells instead of relinking them, so cell
		/// references held elsewhere now see different values, and Version does not change. Two
		/// elements with a comparer are swapped directly if they are out of order; every other case
		/// sorts a copy with ArraySorter and writes it back starting from Head.
		/// </summary>
		public virtual void SortWith(IComparer comparer)
		{
			if (this.ItemCount > 1)
			{
				if (this.ItemCount == 2 && comparer != null)
				{
					if (comparer.Compare(this.Head.InfoValue, this.Tail.InfoValue) > 0)
					{
						object swap = this.Head.InfoValue;
						this.Head.InfoValue = this.Tail.InfoValue;
						this.Tail.InfoValue = swap;
					}
				}
				else
				{
					object[] array = this.ToArray();
					ArraySorter.Sort(array, comparer);
					int position = 0;
					for (ChainLink cell = this.Head; cell != null; cell = cell.Previous)
					{
						cell.InfoValue = array[position];
						position++;
					}
				}
			}
		}
		/// <summary>
		/// Same copy, sort and write-back as SortWith, using ArraySorter's overload without a
		/// comparer; lists of zero or one element are left as they are.
		/// </summary>
		public virtual void SortNatural()
		{
			if (this.ItemCount > 1)
			{
				object[] array = this.ToArray();
				ArraySorter.Sort(array);
				int position = 0;
				for (ChainLink cell = this.Head; cell != null; cell = cell.Previous)
				{
					cell.InfoValue = array[position];
					position++;
				}
			}
		}
		/// <summary>
		/// Splices all of other's cells onto this list's Tail without copying them, then empties
		/// other and raises both versions, so iterators on either list fail afterwards.
		/// </summary>
		public virtual void AppendList(ObjectLinkedList other)
		{
			if (other.ItemCount > 0)
			{
				if (this.Head == null)
				{
					this.Head = other.Head;
					this.Tail = other.Tail;
				}
				else if (other.Head != null)
				{
					this.Tail.Previous = other.Head;
					other.Head.Next = this.Tail;
					this.Tail = other.Tail;
				}
				this.ItemCount += other.ItemCount;
				other.Head = (other.Tail = null);
				other.ItemCount = 0;
				other.Version++;
				this.Version++;
			}
		}
		private ChainLink CreateCell(object value)
		{
			return new ChainLink(value);
		}
		public virtual bool InsertAllAt(int index, IObjectCollection collection)
		{
			// An index above the count reaches GetCellAt and throws IndexOutOfRangeException; the
			// result reports only whether the collection was non-empty.
			ChainLink cell = ((index == this.ItemCount) ? null : this.GetCellAt(index));
			// A null cell means the index equals the count. In that case the items are
			// appended at the end.
			if (cell == null)
			{
				IObjectIterator iterator = collection.GetIterator();
				while (iterator.HasNext)
				{
					this.Add(iterator.Next());
				}
			}
			else
			{
				IObjectIterator iterator2 = collection.GetIterator();
				while (iterator2.HasNext)
				{
					// Each item goes just before the cell at the index, after the items already inserted.
					this.InsertAfter(iterator2.Next(), cell);
				}
			}
			return !collection.Empty;
		}
		/// <summary>
		/// Walks from whichever end is nearer: indices up to ItemCount/2 start at Head and the rest
		/// at Tail. E.g. with ten items and index 7, the walk starts at Tail with position 9 and
		/// takes two steps toward Head. An index out of range throws IndexOutOfRangeException
		/// carrying the index.
		/// </summary>
		public ChainLink GetCellAt(int index)
		{
			if (index >= 0 && index < this.ItemCount)
			{
				if (index <= this.ItemCount / 2)
				{
					ChainLink cell = this.Head;
					while (index > 0)
					{
						cell = cell.Previous;
						index--;
					}
					return cell;
				}
				int position = this.ItemCount - 1;
				ChainLink cell2 = this.Tail;
				while (position > index)
				{
					cell2 = cell2.Next;
					position--;
				}
				return cell2;
			}
			throw new IndexOutOfRangeException(Convert.ToString(index));
		}
		/// <summary>
		/// Scans from the Tail toward the Head with the same matching rule as IndexOf, so it
		/// returns the highest matching position or -1.
		/// </summary>
		public virtual int LastIndexOf(object value)
		{
			int position = this.ItemCount - 1;
			ChainLink cell = this.Tail;
			while (cell != null)
			{
				if (cell.InfoValue == value || (cell.InfoValue != null && cell.InfoValue.Equals(value)))
				{
					return position;
				}
				cell = cell.Next;
				position--;
			}
			return -1;
		}
		/// <summary>
		/// Returns the value that was replaced; an index out of range throws through GetCellAt.
		/// </summary>
		public virtual object SetAt(int index, object value)
		{
			ChainLink cell = this.GetCellAt(index);
			object result = cell.InfoValue;
			cell.InfoValue = value;
			return result;
		}
		public virtual object Remove(int index)
		{
			return this.RemoveCell(this.GetCellAt(index));
		}
		/// <summary>
		/// For index equal to Count, the iterator is created on the Tail at Count-1 and advanced
		/// once, which leaves it past the end with index Count. That Next also makes the Tail its
		/// lastReturned, so an immediate Remove or SetCurrent acts on the last element. An empty
		/// list gets an iterator with no next cell.
		/// </summary>
		public virtual IListIterator GetListIteratorAt(int index)
		{
			if (index == this.ItemCount)
			{
				if (this.Tail == null)
				{
					return new ObjectLinkedList.ObjectListIterator(this, index, null);
				}
				IListIterator iterator = new ObjectLinkedList.ObjectListIterator(this, index - 1, this.Tail);
				iterator.Next();
				return iterator;
			}
			return new ObjectLinkedList.ObjectListIterator(this, index, this.GetCellAt(index));
		}
		public virtual object GetElementAt(int index)
		{
			return this.GetCellAt(index).InfoValue;
		}
		/// <summary>
		/// An index equal to Count appends; any other index puts the value in front of the cell
		/// currently there through InsertAfter, so it ends up at that index; e.g. Add(1, x) on
		/// [a,b,c] gives [a,x,b,c].
		/// </summary>
		public virtual void Add(int index, object value)
		{
			if (index == this.ItemCount)
			{
				this.AddLast(value);
				return;
			}
			this.InsertAfter(value, this.GetCellAt(index));
		}
		public virtual IObjectList GetRange(int fromIndex, int toIndex)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Any IObjectList with the same count and pairwise equal elements in order counts as
		/// equal, whatever its implementation; elements are compared by reference first, then with
		/// the other list's element's Equals.
		/// </summary>
		public override bool Equals(object other)
		{
			if (!(other is IObjectList))
			{
				return false;
			}
			if (other == this)
			{
				return true;
			}
			IObjectList otherList = (IObjectList)other;
			if (otherList.Count != this.ItemCount)
			{
				return false;
			}
			ChainLink cell = this.Head;
			IObjectIterator iterator = otherList.GetIterator();
			while (iterator.HasNext)
			{
				object element = iterator.Next();
				if (cell.InfoValue != element && (element == null || !element.Equals(cell.InfoValue)))
				{
					return false;
				}
				cell = cell.Previous;
			}
			return true;
		}
		/// <summary>
		/// Folds each value as hash*31 plus the value's hash, starting from 1, with null counting
		/// as 0; e.g. [null] gives 31 and [x] gives 31 + x.GetHashCode(). Overflow wraps under C#'s
		/// default unchecked arithmetic.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 1;
			for (ChainLink cell = this.Head; cell != null; cell = cell.GetPrevious())
			{
				object value = cell.InfoValue;
				if (value == null)
				{
					hash *= 31;
				}
				else
				{
					hash = hash * 31 + value.GetHashCode();
				}
			}
			return hash;
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		public virtual void CopyTo(System.Array array, int index)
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
		/// <summary>
		/// Enumeration runs on the forward iterator, so changing the list during a foreach is
		/// caught by its version check.
		/// </summary>
		public System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new CollectionHelper.ObjectEnumerator<object>(this.GetIterator());
		}
		void System.Collections.Generic.ICollection<object>.Add(object item)
		{
			this.Add(item);
		}
		public void CopyTo(object[] array, int arrayIndex)
		{
			this.CopyTo((System.Array)array, arrayIndex);
		}
		bool System.Collections.Generic.ICollection<object>.IsReadOnly
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Always appends, so the new item's index is Count - 1.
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
		void IList.RemoveAt(int index)
		{
			this.Remove(index);
		}
		object IList.this[int index]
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
		bool IList.IsReadOnly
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
		void System.Collections.Generic.IList<object>.Insert(int index, object item)
		{
			this.Insert(index, item);
		}
		void System.Collections.Generic.IList<object>.RemoveAt(int index)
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
	}
}
