/*
 * Static entry points that forward to two solvers. The overloads taking lower and upper bound
 * accessors create a NetworkSimplex and call its Rank. The min-cost overloads hand integer arrays
 * to LayoutRanker.SolveWithLimit. Overloads without a limit pass null edge values, a null root and
 * false for useGivenRanks, or long.MaxValue as the limit. Each call builds a new solver, so no
 * solver state carries over between calls.
 */
namespace GraphAlgorithms
{
    using GraphLayout;

    internal class FlowSolver
    {
        internal static int ComputeMaxFlow(Graph2 graph, IMutableStore nodeValues, ITypedAccessor lowerBounds, ITypedAccessor upperBounds)
        {
            return ComputeFlow(graph, nodeValues, lowerBounds, upperBounds, null, null, false);
        }

        internal static int ComputeMaxFlowWithLimit(Graph2 graph, IMutableStore nodeValues, ITypedAccessor lowerBounds, ITypedAccessor upperBounds, long limit)
        {
            return ComputeFlowWithLimit(graph, nodeValues, lowerBounds, upperBounds, null, null, false, limit);
        }

        /// <summary>
        /// root, edgeValues and useGivenRanks go to NetworkSimplex.Rank unchanged; the overload
        /// below differs only in passing limit as an extra argument.
        /// </summary>
        internal static int ComputeFlow(Graph2 graph, IMutableStore nodeValues, ITypedAccessor lowerBounds, ITypedAccessor upperBounds, IMutablePropertyStore edgeValues, Vertex root, bool useGivenRanks)
        {
            NetworkSimplex simplex = new NetworkSimplex();
            return simplex.Rank(graph, nodeValues, lowerBounds, upperBounds, edgeValues, root, useGivenRanks);
        }

        internal static int ComputeFlowWithLimit(Graph2 graph, IMutableStore nodeValues, ITypedAccessor lowerBounds, ITypedAccessor upperBounds, IMutablePropertyStore edgeValues, Vertex root, bool useGivenRanks, long limit)
        {
            NetworkSimplex simplex = new NetworkSimplex();
            return simplex.Rank(graph, nodeValues, lowerBounds, upperBounds, edgeValues, root, useGivenRanks, limit);
        }

        internal static int ComputeMinCostFlow(Graph2 graph, IMutableStore nodeValues, IMutablePropertyStore edgeCosts)
        {
            return ComputeMinCostFlowWithLimit(graph, nodeValues, edgeCosts, long.MaxValue);
        }

        internal static int ComputeMinCostFlowWithLimit(Graph2 graph, IMutableStore nodeValues, IMutablePropertyStore edgeCosts, long limit)
        {
            LayoutRanker ranker = new LayoutRanker();
            // Both arrays are filled by node or edge Index, so every Index must be below NodeCount
            // or EdgeCount; a larger one throws IndexOutOfRangeException before the solver runs.
            int[] nodeArray = new int[graph.NodeCount];
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                nodeArray[node.Index] = nodeValues.GetIntValue(node);
                nodeCursor.Advance();
            }
            int[] edgeArray = new int[graph.EdgeCount];
            IEdgeCursor edgeCursor = graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;
                edgeArray[edge.Index] = edgeCosts.GetIntValue(edge);
                edgeCursor.Advance();
            }
            // The solver receives nodeArray itself, and the loop below copies nodeArray back into
            // nodeValues, which is the only way the caller's store sees any values the solver
            // wrote.
            int result = ranker.SolveWithLimit(graph, nodeArray, edgeArray, limit);
            nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                nodeValues.SetInt(node, nodeArray[node.Index]);
                nodeCursor.Advance();
            }
            return result;
        }

        internal static int ComputeMinCostFlowByArrays(Graph2 graph, int[] nodeValues, int[] edgeCosts)
        {
            // 0x7fffffffffffffffL equals long.MaxValue, the same no-limit value that
            // ComputeMinCostFlow passes.
            return ComputeMinCostFlowByArraysWithLimit(graph, nodeValues, edgeCosts, 0x7fffffffffffffffL);
        }

        internal static int ComputeMinCostFlowByArraysWithLimit(Graph2 graph, int[] nodeValues, int[] edgeCosts, long limit)
        {
            LayoutRanker ranker = new LayoutRanker();
            // Unlike the store-based overload, the caller's arrays go straight to the solver with
            // no copy, so anything it writes into them stays in nodeValues and edgeCosts.
            return ranker.SolveWithLimit(graph, nodeValues, edgeCosts, limit);
        }
    }
}
