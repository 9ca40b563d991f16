using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Finds strongly connected components with Tarjan's algorithm when built. Components are
    /// numbered in the order they finish, which puts children before their parents.
    /// </summary>
    internal class TopologicalSort<T>
    {
        private readonly IDictionary<T, TarjanVertex> m_Vertices;
        private readonly Func<T, IEnumerable<T>> m_Edges;
        private int m_Index;
        private int m_ComponentCount;

        private readonly IDictionary<int, ICollection<T>> m_Cycles = new Dictionary<int, ICollection<T>>();

        private class TarjanVertex
        {
            public readonly T Node;
            public int? Index, Lowlink;
            public bool InStack;
            public int ComponentIndex = -1;
            public TarjanVertex(T node)
            {
                Node = node;
            }
        }

        public static readonly CycleResolutionStrategy ThrowOnCycle = (sortRequired, scc) =>
        {
            throw new CycleDetectedException(sortRequired.Cast<object>());
        };

        public TopologicalSort(IEnumerable<T> nodes, Func<T, IEnumerable<T>> children)
        {
            var S = new Stack<TarjanVertex>();
            m_Vertices = nodes.ToDictionary(n => n, n => new TarjanVertex(n));
            m_Edges = children;

            // Tarjan's algorithm
            foreach (var v in m_Vertices.Values)
            {
                if (v.Index == null)
                    StrongConnect(v, S);
            }
        }

        private void StrongConnect(TarjanVertex v, Stack<TarjanVertex> S)
        {
            // Set the depth index for v to the smallest unused index
            v.Index = m_Index;
            v.Lowlink = m_Index;
            m_Index++;
            S.Push(v);
            v.InStack = true;

            // Consider successors of v
            foreach (var child in m_Edges(v.Node))
            {
                TarjanVertex childVertex;
                // Edges to nodes outside the set are ignored.
                if (!m_Vertices.TryGetValue(child, out childVertex))
                    continue;
                if (childVertex.Index == null) // successor w has not yet been visited; recurse on it
                {
                    StrongConnect(childVertex, S);
                    v.Lowlink = Math.Min(v.Lowlink.Value, childVertex.Lowlink.Value);
                }
                else if (childVertex.InStack) // successor w is in stack S and hence in the current SCC
                {
                    v.Lowlink = Math.Min(v.Lowlink.Value, childVertex.Index.Value);
                }
            }

            // If v is a root node, pop the stack and generate an SCC
            if (v.Lowlink == v.Index)
            {
                List<T> connectedComponent = new List<T>();
                TarjanVertex w;
                do
                {
                    w = S.Pop();
                    w.InStack = false;
                    w.ComponentIndex = m_ComponentCount;

                    connectedComponent.Add(w.Node);
                } while (w != v);

                // Only components with more than one node count as cycles, so a node that links to
                // itself is not reported.
                if (connectedComponent.Count > 1)
                    m_Cycles[m_ComponentCount] = connectedComponent;

                ++m_ComponentCount;
            }
        }

        public IEnumerable<ICollection<T>> Cycles
        {
            get { return m_Cycles.OrderBy(c => c.Key).Select(c => c.Value); }
        }

        private int GetComponentIndex(T node)
        {
            TarjanVertex vertex;
            // Nodes that were not in the graph sort last.
            return m_Vertices.TryGetValue(node, out vertex) ? vertex.ComponentIndex : int.MaxValue;
        }

        ///<summary>Return a sorted list respecting parent/child links, using default cycle resolution.</summary>
        ///<param name="unsorted">Sequence to sort</param>
        ///<returns>Sorted sequence</returns>
        public IEnumerable<T> DepthFirstOrder(IEnumerable<T> unsorted)
        {
            return DepthFirstOrder(unsorted, ThrowOnCycle);
        }

        ///<summary>Return a sorted list respecting parent/child links, using supplied cycle resolution strategy.</summary>
        ///<param name="unsorted">Sequence to sort</param>
        ///<param name="cycleHandler">Strategy for resolving cycles</param>
        ///<returns>Sorted sequence</returns>
        public IEnumerable<T> DepthFirstOrder(IEnumerable<T> unsorted, CycleResolutionStrategy cycleHandler)
        {
            // Ordering by component index gives dependencies first. Only components with several
            // nodes are passed to the handler.
            var groups = unsorted.GroupBy(GetComponentIndex).OrderBy(g => g.Key);
            return groups.SelectMany(group =>
            {
                if (group.Count() <= 1 || !m_Cycles.ContainsKey(group.Key))
                {
                    return group;
                }
                return cycleHandler(group, m_Cycles[group.Key]);
            });
        }

        ///<summary>
        ///A resolution strategy to be used with DepthFirstOrder, using a specific breakableLink method
        ///to determine which links can be broken, and a strategy for resolving cycles that cannot be broken.
        ///</summary>
        ///<param name="breakableLink">Determine if links can be broken</param>
        ///<param name="unbreakableCycleHandler">Strategy for resolving irresolvable cycles</param>
        ///<returns>Sorted sequence</returns>
        public CycleResolutionStrategy AttemptToBreakLinks(Func<T, T, bool> breakableLink, CycleResolutionStrategy unbreakableCycleHandler)
        {
            return (sortRequired, circularComponent) =>
            {
                // Sorts the cycle again without its breakable links. Cycles that are still left go
                // to unbreakableCycleHandler.
                return new TopologicalSort<T>(circularComponent, parent => m_Edges(parent).Where(child => !breakableLink(parent, child)))
                    .DepthFirstOrder(sortRequired, unbreakableCycleHandler);
            };
        }

        public delegate IEnumerable<T> CycleResolutionStrategy(
            IEnumerable<T> requiredNodes,
            IEnumerable<T> stronglyConnectedComponent);
    }
}
