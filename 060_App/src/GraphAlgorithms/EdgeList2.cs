/*
 * A linked list of Edge objects built on ObjectLinkedList that adds typed access, typed array
 * copies and generic enumeration. It can be filled from an array, a single edge, an edge cursor
 * (optionally filtered by a predicate), an object iterator or another list. The nested cursor
 * walks the list's cells and casts each current item to Edge.
 */
using System.Collections;
using System.Collections.Generic;
using GraphLayout;
using Collections;

namespace GraphAlgorithms
{
    internal class EdgeList2 : ObjectLinkedList, IEnumerable<Edge>
    {
        public EdgeList2()
        {
        }

        /// <summary>
        /// Appends the items in index order, so the list order matches the array; an empty array
        /// leaves the list empty.
        /// </summary>
        public EdgeList2(Edge[] edges)
        {
            int index = 0;
            while (true)
            {
                if (index >= edges.Length)
                {
                    break;
                }
                this.AddLast(edges[index]);
                index = checked(index + 1);
            }
        }

        public EdgeList2(IEdgeCursor c)
            : base(c)
        {
        }

        public EdgeList2(IEdgeCursor ec, ITypedAccessor predicate)
            : base(ec, predicate)
        {
        }

        public EdgeList2(IObjectIterator it)
            : base(it)
        {
        }

        public EdgeList2(Edge e)
        {
            this.AddLast(e);
        }

        /// <summary>
        /// Copies through the source list's GetCursor2, so a subclass that overrides it decides
        /// which edges are copied.
        /// </summary>
        public EdgeList2(EdgeList2 edgeList)
            : this(edgeList.GetCursor2())
        {
        }

        public virtual IEdgeCursor GetCursor2()
        {
            return new EdgeCursor(this);
        }

        public virtual Edge FirstEdge()
        {
            return (Edge)base.First;
        }

        public virtual Edge LastEdge()
        {
            return (Edge)base.Last;
        }

        public virtual Edge RemoveLastEdge()
        {
            return (Edge)this.PopFirst();
        }


        public virtual Edge[] EdgesToArray()
        {
            // The array is sized by Count, so it holds every edge; for example, three edges give
            // Edge[3].
            return (Edge[])this.CopyToTypedArray(new Edge[base.Count]);
        }

        public IEnumerator<Edge> GetEnumerator()
        {
            // Wraps the base iterator so that foreach yields Edge values without casts at the call
            // site.
            return new CollectionHelper.ObjectEnumerator<Edge>(this.GetIterator());
        }

        internal class EdgeCursor : CellCursor, IEdgeCursor
        {
            private readonly EdgeList2 owner;
            public virtual Edge Edge => (Edge)base.Current;

            /// <summary>
            /// When Advance leaves the cursor invalid, Initialize is called so that stepping
            /// continues instead of ending.
            /// </summary>
            public virtual void MoveForwardWrap()
            {
                this.Advance();
                if (!base.IsValid)
                {
                    this.Initialize();
                }
            }

            public virtual void MoveBackwardWrap()
            {
                this.Remove2();
                if (!base.IsValid)
                {
                    this.Reset();
                }
            }

            internal EdgeCursor(EdgeList2 list)
                : base(list)
            {
                this.owner = list;
            }
        }
    }
}
