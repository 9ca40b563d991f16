/*
 * Stores objects in a doubly linked ring closed by one sentinel node, so insertions and removals
 * at the head, tail or middle are all the same splice with no null checks at the ends. Indexed
 * operations walk from the sentinel in whichever direction is shorter, and Size is kept equal to
 * the number of non-sentinel nodes. Each structural change increments the inherited modCount,
 * which ListCursor compares with its own ExpectedModCount to detect changes made outside it. The
 * cursor's own Add and Remove bump both counts so that cursor stays usable. The deque-style
 * members such as AddFirst, PollFirst, Pop and OfferLast work on the two nodes next to the
 * sentinel.
 */
namespace GraphLayout {
    internal class CircularLinkedList : ListBase, System.ICloneable, Collections.IObjectList {
        /// <summary>
        /// Count of element nodes, not including the Sentinel; the index walks use Size / 2 to
        /// choose a direction, so it must stay in step with the links.
        /// </summary>
        [System.NonSerialized]
        internal int Size;
        [System.NonSerialized]
        internal CircularLinkedList.ListNode Sentinel;
        /// <summary>
        /// Builds the empty ring: the Sentinel links to itself in both directions, which the other
        /// methods rely on instead of null checks.
        /// </summary>
        public CircularLinkedList() {
            Sentinel = new CircularLinkedList.ListNode((object)null, (CircularLinkedList.ListNode)null, (CircularLinkedList.ListNode)null);
            Sentinel.Previous = Sentinel;
            Sentinel.Next = Sentinel;
        }
        /// <summary>
        /// Fills the new list through AddAll, so the elements keep the order of the collection's
        /// iterator.
        /// </summary>
        public CircularLinkedList(Collections.IObjectCollection collection)
          : this() => this.AddAll(collection);
        /// <summary>
        /// Inserts value so it ends up at index, shifting the element that was there one place
        /// toward the tail; index == Size appends. The walk finds the node currently at index, or
        /// the Sentinel when index == Size, and splices the new node in before it. For Size 4 and
        /// index 1, 1 &lt; 2, so it steps forward twice from the Sentinel to element 1; for index 4
        /// the backward loop runs zero times and node stays the Sentinel.
        /// </summary>
        public override void Add(int index, object value) {
            if (0 > index || index > this.Size)
                throw new System.IndexOutOfRangeException();
            CircularLinkedList.ListNode node = this.Sentinel;
            if (index < this.Size / 2) {
                for (int i = 0; i <= index; ++i)
                    node = node.Next;
            }
            else {
                for (int i = this.Size; i > index; --i)
                    node = node.Previous;
            }
            CircularLinkedList.ListNode previous = node.Previous;
            CircularLinkedList.ListNode newNode = new CircularLinkedList.ListNode(value, previous, node);
            previous.Next = newNode;
            node.Previous = newNode;
            ++this.Size;
            // Every structural change bumps modCount, so any open ListCursor sees a mismatch and
            // throws ModificationConflictException.
            ++this.modCount;
        }
        /// <summary>
        /// Appends before the Sentinel, that is after the current last node, and always returns
        /// true.
        /// </summary>
        public override bool Add(object value) {
            CircularLinkedList.ListNode last = this.Sentinel.Previous;
            CircularLinkedList.ListNode newNode = new CircularLinkedList.ListNode(value, last, this.Sentinel);
            this.Sentinel.Previous = newNode;
            last.Next = newNode;
            ++this.Size;
            ++this.modCount;
            return true;
        }
        /// <summary>
        /// Splices the whole collection in so its first element lands at index. Unlike Add(int,
        /// object), the walk stops one node earlier, at the node before index (the Sentinel when
        /// index is 0): forward takes index steps, backward takes Size - index + 1 steps. For Size
        /// 4 and index 4 the backward loop runs once and stops at element 3. Size then grows by the
        /// Count read before iterating.
        /// </summary>
        public override bool InsertAllAt(int index, Collections.IObjectCollection collection) {
            if (index < 0 || index > this.Size)
                throw new System.IndexOutOfRangeException();
            int count = collection.Count;
            // An empty collection returns false before any walk, leaving the links and modCount
            // untouched.
            if (count == 0)
                return false;
            CircularLinkedList.ListNode node = this.Sentinel;
            if (index < this.Size / 2) {
                for (int i = 0; i < index; ++i)
                    node = node.Next;
            }
            else {
                for (int i = this.Size; i >= index; --i)
                    node = node.Previous;
            }
            // following must be saved before the loop, because the first iteration overwrites
            // node.Next.
            CircularLinkedList.ListNode following = node.Next;
            Collections.IObjectIterator iterator = collection.GetIterator();
            while (iterator.HasNext) {
                object value = iterator.Next();
                CircularLinkedList.ListNode newNode = new CircularLinkedList.ListNode(value, node, (CircularLinkedList.ListNode)null);
                node.Next = newNode;
                node = newNode;
            }
            node.Next = following;
            following.Previous = node;
            this.Size += count;
            ++this.modCount;
            return true;
        }
        public override bool AddAll(Collections.IObjectCollection collection) {
            // An empty collection returns false and leaves modCount unchanged, so open cursors stay
            // valid.
            int count = collection.Count;
            if (count == 0)
                return false;
            // Starts from the current last node (the Sentinel when empty) and chains each new node
            // after the one before it; the link back to the Sentinel is closed only after the
            // loop.
            CircularLinkedList.ListNode node = this.Sentinel.Previous;
            Collections.IObjectIterator iterator = collection.GetIterator();
            while (iterator.HasNext) {
                object value = iterator.Next();
                CircularLinkedList.ListNode newNode = new CircularLinkedList.ListNode(value, node, (CircularLinkedList.ListNode)null);
                node.Next = newNode;
                node = newNode;
            }
            node.Next = this.Sentinel;
            this.Sentinel.Previous = node;
            this.Size += count;
            ++this.modCount;
            return true;
        }
        /// <summary>
        /// Links the new node between the Sentinel and the old first node; on an empty list first
        /// is the Sentinel itself, so both Sentinel links end up on the new node.
        /// </summary>
        public virtual void AddFirst(object value) {
            CircularLinkedList.ListNode first = this.Sentinel.Next;
            CircularLinkedList.ListNode newNode = new CircularLinkedList.ListNode(value, this.Sentinel, first);
            this.Sentinel.Next = newNode;
            first.Previous = newNode;
            ++this.Size;
            ++this.modCount;
        }
        /// <summary>
        /// Same splice as Add(object), without the return value.
        /// </summary>
        public virtual void AddLast(object value) {
            CircularLinkedList.ListNode last = this.Sentinel.Previous;
            CircularLinkedList.ListNode newNode = new CircularLinkedList.ListNode(value, last, this.Sentinel);
            this.Sentinel.Previous = newNode;
            last.Next = newNode;
            ++this.Size;
            ++this.modCount;
        }
        public override void Clear() {
            // Clearing an already empty list does not bump modCount, so cursors over it are not
            // invalidated. The old nodes are dropped by relinking the Sentinel only, without
            // walking them.
            if (this.Size <= 0)
                return;
            this.Size = 0;
            this.Sentinel.Next = this.Sentinel;
            this.Sentinel.Previous = this.Sentinel;
            ++this.modCount;
        }
        /// <summary>
        /// MemberwiseClone would leave the copy pointing at this list's Sentinel, so the copy gets
        /// its own Sentinel and a zero Size before AddAll; otherwise AddAll would splice into this
        /// list's nodes and add to a stale Size. AddAll re-adds the values, so both lists refer to
        /// the same element objects.
        /// </summary>
        public virtual object Clone() {
            CircularLinkedList copy = (CircularLinkedList)this.MemberwiseClone();
            copy.Size = 0;
            copy.Sentinel = new CircularLinkedList.ListNode((object)null, (CircularLinkedList.ListNode)null, (CircularLinkedList.ListNode)null);
            copy.Sentinel.Previous = copy.Sentinel;
            copy.Sentinel.Next = copy.Sentinel;
            copy.AddAll((Collections.IObjectCollection)this);
            return (object)copy;
        }
        /// <summary>
        /// Uses item.Equals for a non-null item and a null test otherwise, so a null item matches
        /// only null elements and Equals is never called on a null item.
        /// </summary>
        public override bool Contains(object item) {
            CircularLinkedList.ListNode node = this.Sentinel.Next;
            if (item != null) {
                for (; node != this.Sentinel; node = node.Next) {
                    if (item.Equals(node.Value))
                        return true;
                }
            }
            else {
                for (; node != this.Sentinel; node = node.Next) {
                    if (node.Value == null)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Uses the same shorter-direction walk as Add(int, object) but rejects index == Size. For
        /// Size 5 and index 3, 3 is not below 2, so it steps back 5 - 3 = 2 times from the
        /// Sentinel: element 4, then element 3.
        /// </summary>
        public override object GetElementAt(int index) {
            if (0 > index || index >= this.Size)
                throw new System.IndexOutOfRangeException();
            CircularLinkedList.ListNode node = this.Sentinel;
            if (index < this.Size / 2) {
                for (int i = 0; i <= index; ++i)
                    node = node.Next;
            }
            else {
                for (int i = this.Size; i > index; --i)
                    node = node.Previous;
            }
            return node.Value;
        }
        /// <summary>
        /// Throws InvalidOperationException on an empty list instead of returning null, unlike
        /// PeekFirstOrDefault.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual object PeekFirst() {
            CircularLinkedList.ListNode first = this.Sentinel.Next;
            if (first == this.Sentinel)
                throw new System.InvalidOperationException();
            return first.Value;
        }
        /// <summary>
        /// Mirrors PeekFirst at the tail end.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual object PeekLast() {
            CircularLinkedList.ListNode last = this.Sentinel.Previous;
            if (last == this.Sentinel)
                throw new System.InvalidOperationException();
            return last.Value;
        }
        public override int IndexOf(object item) {
            int index = 0;
            CircularLinkedList.ListNode node = this.Sentinel.Next;
            if (item != null) {
                // index counts the nodes already passed, so it is the zero-based index of node.
                for (; node != this.Sentinel; ++index) {
                    if (item.Equals(node.Value))
                        return index;
                    node = node.Next;
                }
            }
            else {
                for (; node != this.Sentinel; ++index) {
                    if (node.Value == null)
                        return index;
                    node = node.Next;
                }
            }
            return -1;
        }
        /// <summary>
        /// index starts at Size and is decremented before each comparison, so it is already the
        /// index of the node being tested. For Size 3, the last node is checked with index 2.
        /// </summary>
        public override int LastIndexOf(object item) {
            int index = this.Size;
            CircularLinkedList.ListNode node = this.Sentinel.Previous;
            if (item != null) {
                for (; node != this.Sentinel; node = node.Previous) {
                    --index;
                    if (item.Equals(node.Value))
                        return index;
                }
            }
            else {
                for (; node != this.Sentinel; node = node.Previous) {
                    --index;
                    if (node.Value == null)
                        return index;
                }
            }
            return -1;
        }
        /// <summary>
        /// The cursor is placed so that its first Next() returns the element at index; see
        /// ListCursor.
        /// </summary>
        public override Collections.IListIterator GetListIteratorAt(int index) => (Collections.IListIterator)new CircularLinkedList.ListCursor(this, index);
        /// <summary>
        /// Unlinks the node found by the shared walk and returns its value; the removed node's own
        /// links are not cleared.
        /// </summary>
        public override object Remove(int index) {
            if (0 > index || index >= this.Size)
                throw new System.IndexOutOfRangeException();
            CircularLinkedList.ListNode node = this.Sentinel;
            if (index < this.Size / 2) {
                for (int i = 0; i <= index; ++i)
                    node = node.Next;
            }
            else {
                for (int i = this.Size; i > index; --i)
                    node = node.Previous;
            }
            CircularLinkedList.ListNode previous = node.Previous;
            CircularLinkedList.ListNode next = node.Next;
            previous.Next = next;
            next.Previous = previous;
            --this.Size;
            ++this.modCount;
            return node.Value;
        }
        /// <summary>
        /// Removes only the first matching node, with the same null-aware matching as Contains;
        /// when the scan reaches the Sentinel nothing matched, and it returns false without
        /// touching modCount.
        /// </summary>
        public override bool Remove(object item) {
            CircularLinkedList.ListNode node;
            if (item != null) {
                node = this.Sentinel.Next;
                while (node != this.Sentinel && !item.Equals(node.Value))
                    node = node.Next;
            }
            else {
                node = this.Sentinel.Next;
                while (node != this.Sentinel && node.Value != null)
                    node = node.Next;
            }
            if (node == this.Sentinel)
                return false;
            CircularLinkedList.ListNode next = node.Next;
            CircularLinkedList.ListNode previous = node.Previous;
            previous.Next = next;
            next.Previous = previous;
            --this.Size;
            ++this.modCount;
            return true;
        }
        /// <summary>
        /// Throws on an empty list; PollFirst is the variant that returns null instead.
        /// </summary>
        public virtual object RemoveFirst() {
            CircularLinkedList.ListNode first = this.Sentinel.Next;
            if (first == this.Sentinel)
                throw new System.InvalidOperationException();
            CircularLinkedList.ListNode next = first.Next;
            this.Sentinel.Next = next;
            next.Previous = this.Sentinel;
            --this.Size;
            ++this.modCount;
            return first.Value;
        }
        /// <summary>
        /// Mirror of RemoveFirst at the tail.
        /// </summary>
        public virtual object RemoveLast() {
            CircularLinkedList.ListNode last = this.Sentinel.Previous;
            if (last == this.Sentinel)
                throw new System.InvalidOperationException();
            CircularLinkedList.ListNode previous = last.Previous;
            this.Sentinel.Previous = previous;
            previous.Next = this.Sentinel;
            --this.Size;
            ++this.modCount;
            return last.Value;
        }
        /// <summary>
        /// Replaces the value at the index found by the shared walk and returns the value it held.
        /// </summary>
        public override object SetAt(int index, object value) {
            if (0 > index || index >= this.Size)
                throw new System.IndexOutOfRangeException();
            CircularLinkedList.ListNode node = this.Sentinel;
            if (index < this.Size / 2) {
                for (int i = 0; i <= index; ++i)
                    node = node.Next;
            }
            else {
                for (int i = this.Size; i > index; --i)
                    node = node.Previous;
            }
            // Replacing a value is not a structural change, so modCount is left alone and open
            // cursors stay valid.
            object oldValue = node.Value;
            node.Value = value;
            return oldValue;
        }
        public override int Count => this.Size;

        /// <summary>
        /// Appends through Add(object) and always reports success.
        /// </summary>
        public virtual bool OfferLast(object value) {
            this.Add(value);
            return true;
        }

        /// <summary>
        /// Returns null on an empty list, so a caller cannot tell an empty list from a null first
        /// element.
        /// </summary>
        public virtual object PollFirst() => this.Size != 0 ? this.RemoveFirst() : (object)null;

        /// <summary>
        /// Removes from the head, so together with AddFirst the list behaves as a stack; throws on
        /// an empty list.
        /// </summary>
        public virtual object Pop() => this.RemoveFirst();

        /// <summary>
        /// Non-throwing peek: null on empty, which looks the same as a stored null.
        /// </summary>
        public virtual object PeekFirstOrDefault() {
            CircularLinkedList.ListNode first = this.Sentinel.Next;
            return first != this.Sentinel ? first.Value : (object)null;
        }

        /// <summary>
        /// Delegates to PeekFirst and so throws when the list is empty.
        /// </summary>
        public virtual object FirstElement() => this.PeekFirst();

        /// <summary>
        /// Copies values in head-to-tail order into a new array of exactly Size slots.
        /// </summary>
        public override object[] ToArray() {
            int nextIndex = 0;
            object[] elements = new object[this.Size];
            for (CircularLinkedList.ListNode node = this.Sentinel.Next; node != this.Sentinel; node = node.Next)
                elements[nextIndex++] = node.Value;
            return elements;
        }

        /// <summary>
        /// Fills the given array when it has room for Size elements; otherwise a new array is built
        /// from its element type and Size and filled instead, so callers must use the returned
        /// array. When the array is longer than the list, only the slot right after the last
        /// element is set to null. For a length-5 array and 3 elements, slots 0 to 2 get values,
        /// slot 3 becomes null and slot 4 keeps its old content.
        /// </summary>
        public override System.Array CopyToTypedArray(System.Array array) {
            int index1 = 0;
            if (this.Size > array.Length)
                array = UtilityHelpers.CreateJaggedArrayByLengths(array.GetType().GetElementType(), new int[1] {
                    this.Size
                });
            for (CircularLinkedList.ListNode node = this.Sentinel.Next; node != this.Sentinel; node = node.Next)
                array.SetValue(node.Value, index1++);
            if (index1 < array.Length)
                array.SetValue((object)null, index1);
            return array;
        }

        /// <summary>
        /// One link of the ring; once spliced in, every node, the Sentinel included, has non-null
        /// Previous and Next.
        /// </summary>
        internal sealed class ListNode {
            internal object Value;
            internal CircularLinkedList.ListNode Previous;
            internal CircularLinkedList.ListNode Next;

            internal ListNode(
              object value,
              CircularLinkedList.ListNode previous,
              CircularLinkedList.ListNode next) {
                this.Value = value;
                this.Previous = previous;
                this.Next = next;
            }
        }

        /// <summary>
        /// Bidirectional cursor whose position lies between Cursor and Cursor.Next: Cursor is the
        /// last node passed going forward (the Sentinel at the start) and Index is that node's
        /// position, -1 for the Sentinel. LastReturned is the node the last Next or Previous
        /// returned; Add and Remove clear it, so Remove and SetCurrent need a fresh move after
        /// either of them.
        /// </summary>
        private sealed class ListCursor : Collections.IListIterator {
            internal int Index;
            internal int ExpectedModCount;
            internal readonly CircularLinkedList Owner;
            internal CircularLinkedList.ListNode Cursor;
            internal CircularLinkedList.ListNode LastReturned;

            /// <summary>
            /// ExpectedModCount is captured first, then the walk leaves Cursor on the node before
            /// index, so the first Next() returns element index. Forward walks start at the
            /// Sentinel with Index -1; backward walks treat the Sentinel as position Size. For Size
            /// 4 and index 3, the backward loop steps to element 3 and then element 2, ending with
            /// Index 2.
            /// </summary>
            internal ListCursor(CircularLinkedList owner, int index) {
                this.Owner = owner;
                this.ExpectedModCount = this.Owner.modCount;
                if (0 > index || index > this.Owner.Size)
                    throw new System.IndexOutOfRangeException();
                this.Cursor = this.Owner.Sentinel;
                if (index < this.Owner.Size / 2) {
                    this.Index = -1;
                    while (this.Index + 1 < index) {
                        this.Cursor = this.Cursor.Next;
                        ++this.Index;
                    }
                }
                else {
                    this.Index = this.Owner.Size;
                    while (this.Index >= index) {
                        this.Cursor = this.Cursor.Previous;
                        --this.Index;
                    }
                }
            }

            /// <summary>
            /// Inserts after Cursor and moves past the new node, so a following Next() returns the
            /// same element it would have returned before. Both ExpectedModCount and the owner's
            /// modCount are incremented, keeping this cursor valid while invalidating any other
            /// open cursor.
            /// </summary>
            public void Add(object value) {
                if (this.ExpectedModCount != this.Owner.modCount)
                    throw new ModificationConflictException();
                CircularLinkedList.ListNode next = this.Cursor.Next;
                CircularLinkedList.ListNode newNode = new CircularLinkedList.ListNode(value, this.Cursor, next);
                this.Cursor.Next = newNode;
                next.Previous = newNode;
                this.Cursor = newNode;
                this.LastReturned = (CircularLinkedList.ListNode)null;
                ++this.Index;
                ++this.ExpectedModCount;
                ++this.Owner.Size;
                ++this.Owner.modCount;
            }

            /// <summary>
            /// There is a next element unless the node after Cursor is the Sentinel.
            /// </summary>
            public bool HasNext => this.Cursor.Next != this.Owner.Sentinel;

            /// <summary>
            /// Cursor is the Sentinel only before the first element, so any other node means
            /// Previous() has an element to return.
            /// </summary>
            public bool HasPrevious() => this.Cursor != this.Owner.Sentinel;

            /// <summary>
            /// Moves Cursor onto the next node and returns its value; LastReturned then equals
            /// Cursor.
            /// </summary>
            public object Next() {
                if (this.ExpectedModCount != this.Owner.modCount)
                    throw new ModificationConflictException();
                CircularLinkedList.ListNode next = this.Cursor.Next;
                if (next == this.Owner.Sentinel)
                    throw new System.InvalidOperationException();
                this.Cursor = this.LastReturned = next;
                ++this.Index;
                return this.Cursor.Value;
            }

            public int NextIndex() => this.Index + 1;

            /// <summary>
            /// Returns Cursor's value and steps Cursor back; LastReturned is then the node just
            /// after Cursor.
            /// </summary>
            public object Previous() {
                if (this.ExpectedModCount != this.Owner.modCount)
                    throw new ModificationConflictException();
                if (this.Cursor == this.Owner.Sentinel)
                    throw new System.InvalidOperationException();
                this.LastReturned = this.Cursor;
                this.Cursor = this.Cursor.Previous;
                --this.Index;
                return this.LastReturned.Value;
            }

            public int PreviousIndex() => this.Index;

            /// <summary>
            /// Unlinks LastReturned and leaves the cursor between its old neighbours. After Next(),
            /// LastReturned is Cursor, so the removed element stood before the position and Index
            /// drops by one; after Previous(), Cursor already is the previous node and Index stays.
            /// With Index 2 after Next() returned element 2, Remove leaves Cursor on element 1 with
            /// Index 1, so NextIndex() is 2 again and points at the old element 3.
            /// </summary>
            public void Remove() {
                if (this.ExpectedModCount != this.Owner.modCount)
                    throw new ModificationConflictException();
                if (this.LastReturned == null)
                    throw new System.InvalidOperationException();
                CircularLinkedList.ListNode next = this.LastReturned.Next;
                CircularLinkedList.ListNode previous = this.LastReturned.Previous;
                next.Previous = previous;
                previous.Next = next;
                if (this.LastReturned == this.Cursor)
                    --this.Index;
                this.Cursor = previous;
                this.LastReturned = (CircularLinkedList.ListNode)null;
                ++this.ExpectedModCount;
                --this.Owner.Size;
                ++this.Owner.modCount;
            }

            /// <summary>
            /// Overwrites the value of the last returned node; this is not a structural change, so
            /// neither count moves.
            /// </summary>
            public void SetCurrent(object value) {
                if (this.ExpectedModCount != this.Owner.modCount)
                    throw new ModificationConflictException();
                if (this.LastReturned == null)
                    throw new System.InvalidOperationException();
                this.LastReturned.Value = value;
            }
        }
    }
}
