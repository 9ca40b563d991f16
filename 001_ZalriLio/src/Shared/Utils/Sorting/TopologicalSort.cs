using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Shared.Utils.Sorting
{
    /// <summary>
    /// Sorts a graph of items using topological sorting. See http://en.wikipedia.org/wiki/Topological_sorting.
    /// Also orders the graph by the values returned by an IComparer if specified.
    /// </summary>
    public static class TopologicalSort
    {
        /// <summary>
        /// Sorts a graph of items using topological sorting. See http://en.wikipedia.org/wiki/Topological_sorting.
        /// Also orders the graph by the values returned by an IComparer if specified.
        /// </summary>
        /// <param name="items">A graph of items to sort</param>
        /// <param name="comparer">The <see cref="ITopologicalComparer{T}"/> to use for the sorting.</param>
        public static List<T> Sort<T>(IEnumerable<T> items, ITopologicalComparer<T> comparer)
        {
            // Edges point from a node to its children. Incoming edges count the unsorted parents
            // still waiting.
            var incomingEdges = new UniqueMultiDictionary<T, T>();
            var outgoingEdges = new UniqueMultiDictionary<T, T>();
            var order = new List<T>(items);
            // Sorting by the comparer first gives the order among nodes that have no dependency
            // between them.
            order.Sort(comparer);

            var reversedOrder = new List<T>(order);
            reversedOrder.Reverse();

            // Every pair is tested with IsChildOf, so the cost is n squared calls.
            foreach (T node in reversedOrder)
            {
                incomingEdges.AddKey(node);
                outgoingEdges.AddKey(node);
                foreach (T node2 in reversedOrder)
                {
                    // When node2 is a child of node, node must come before node2.
                    if (comparer.IsChildOf(node2, node))
                    {
                        incomingEdges.Add(node2, node);
                        outgoingEdges.Add(node, node2);
                    }
                }
            }

            var sortedNodes = new List<T>();
            Queue<T> taskQueue = new Queue<T>();

            foreach (T item in order)
            {
                if (incomingEdges[item].Count == 0)
                {
                    taskQueue.Enqueue(item);
                }
            }

            int nodeCount = incomingEdges.Count;
            // Every node must be dequeued exactly once. An empty queue before that point means the
            // remaining nodes depend on each other in a cycle.
            for (int i = 0; i < nodeCount; ++i)
            {
                if (taskQueue.Count == 0)
                {
                    throw new InvalidOperationException("The graph contains a circular reference.");
                }

                T node = taskQueue.Dequeue();
                sortedNodes.Add(node);

                // The loop runs backwards so that RemoveAt leaves the indexes still to be visited
                // unchanged.
                for (int j = outgoingEdges[node].Count - 1; j >= 0; j--)
                {
                    T successor = outgoingEdges[node][j];
                    outgoingEdges[node].RemoveAt(j);
                    incomingEdges[successor].Remove(node);
                    if (incomingEdges[successor].Count == 0)
                    {
                        taskQueue.Enqueue(successor);
                    }
                }
            }

            return sortedNodes;
        }
    }
}
