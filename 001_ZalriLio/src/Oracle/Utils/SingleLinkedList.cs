using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// A singly linked list whose nodes callers keep, to insert after one later or change its
    /// value in place.
    /// </summary>
    public sealed class SingleLinkedList<T> : IEnumerable<T>
    {
        public sealed class Node
        {
            internal Node(T value)
            {
                Value = value;
            }

            public T Value { get; set; }

            internal Node Next { get; set; }
        }

        private Node m_First;
        private Node m_Last;

        public int Count { get; private set; }

        public Node AddLast(T value)
        {
            var node = new Node(value);
            if (m_Last == null)
                m_First = node;
            else
                m_Last.Next = node;
            m_Last = node;
            Count++;
            return node;
        }

        public Node AddAfter(Node node, T value)
        {
            var added = new Node(value) { Next = node.Next };
            node.Next = added;
            if (m_Last == node)
                m_Last = added;
            Count++;
            return added;
        }

        /// <summary>
        /// Unlinks every node whose value matches; returns how many went.
        /// </summary>
        public int RemoveAll(Predicate<T> match)
        {
            var removed = 0;
            Node previous = null;
            for (var node = m_First; node != null; node = node.Next)
            {
                if (match(node.Value))
                {
                    if (previous == null)
                        m_First = node.Next;
                    else
                        previous.Next = node.Next;
                    if (m_Last == node)
                        m_Last = previous;
                    removed++;
                }
                else
                    previous = node;
            }
            Count -= removed;
            return removed;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (var node = m_First; node != null; node = node.Next)
                yield return node.Value;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
