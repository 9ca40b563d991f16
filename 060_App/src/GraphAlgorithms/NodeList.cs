using System.Collections.Generic;

using Collections;
using GraphLayout;

namespace GraphAlgorithms
{
	/// <summary>
	///  A linked list holding Vertex elements.
	/// </summary>
	internal class NodeList : ObjectLinkedList, System.Collections.Generic.IEnumerable<Vertex>
	{
		/// <summary>
		///  Creates an empty list of vertices.
		/// </summary>

		public NodeList() : base()
		{
		}
		/// <summary>
		///  Creates a list from the vertices reachable through a cursor.
		/// </summary>
		/// <param name="c">Cursor over the vertices to be added to this list.</param>
		public NodeList(INodeCursor c) : base((ICursor)c)
		{
		}
		/// <summary>
		///  Creates a list from the vertices reachable through a cursor, using an accessor
		/// to select them.
		/// </summary>
		/// <param name="nc">  Cursor over the vertices to be added to this list.</param>
		/// <param name="predicate">Accessor used to select the vertices to be added to this list</param>
		public NodeList(INodeCursor nc, ITypedAccessor predicate) : base((ICursor)nc, predicate)
		{
		}
		/// <summary>
		///  Creates a list from the vertices returned by an iterator.
		/// </summary>
		/// <param name="it">Iterator of vertices</param>
		public NodeList(IObjectIterator it) : base(it)
		{
		}
		/// <summary>
		///  Creates a list from an array of vertices.
		/// </summary>
		/// <param name="a">Array of vertices to be added to this list.</param>
		public NodeList(Vertex[] a)
		{
		    // Elements are appended in array order, so the list keeps the array's order. An empty
		    // array gives an empty list, and a null array throws when its length is read.
		    for (int i = 0; i < a.Length; i++) AddLast(a[i]);
		}
		/// <summary>
		///  Creates a list with a single vertex.
		/// </summary>
		/// <param name="v">The element to be added to the list.</param>
		public NodeList(Vertex v)
		{
			AddLast(v);
		}
		/// <summary>
		///  Copy the contents of the list into a new list.
		/// </summary>
		/// <param name="list">List to be copied.</param>
		public NodeList(NodeList list)
			: this(list.GetNodeCursor())
		{
		}

		/// <summary>
		///  Gets a new cursor over the list.
		/// </summary>
		public virtual INodeCursor GetNodeCursor()
		{
            // Each call returns a new cursor, so callers never share a position.
            return new Cursor(this);
		}

        /// <summary>
        ///  Gets the first element in the list.
        /// </summary>
        public virtual Vertex GetFirstNode() => (Vertex) First;
        /// <summary>
        ///  Gets the last element in the list.
        /// </summary>
		public virtual Vertex GetLastNode() => (Vertex) Last;
        /// <summary>
        ///  Removes and returns the first element in the list.
        /// </summary>
		public virtual Vertex PopNode() => (Vertex) PopFirst();


        /// <summary>
        ///  Gets all the elements in the list.
        /// </summary>
        public virtual Vertex[] ToArray2() => (Vertex[]) CopyToTypedArray(new Vertex[Count]);
		/// <summary>
		///  Gets an enumerator on the items of the list.
		/// </summary>

		public IEnumerator<Vertex> GetEnumerator()
		{
			return new CollectionHelper.ObjectEnumerator<Vertex>(GetIterator());
		}

		/// <summary>
		/// Typed cursor over the list's cells. Every element must be a Vertex, or the casts in this
		/// class throw InvalidCastException.
		/// </summary>
		internal class Cursor : ObjectLinkedList.CellCursor, INodeCursor
		{
		    private readonly NodeList list;

            internal Cursor(NodeList list) : base (list)
            {
                this.list = list;
            }

            public virtual Vertex Node => (Vertex) Current;

            public virtual void MoveForwardWrap()
            {
                Advance();
                // Advancing past the last element leaves the cursor invalid. Re-initializing it
                // here lets a forward walk wrap around instead of stopping at the end.
                if (IsValid == false) Initialize();
            }

            public virtual void MoveBackwardWrap()
            {
                Remove2();
                if (IsValid == false) Reset();
            }
        }
	}
}
