/*
 * Places nodes horizontally layer by layer. Nodes with exactly one incoming and one outgoing edge
 * are grouped into vertical chains, and each chain gets one shared center x. A few median sweeps
 * then shift the remaining nodes right toward their neighbours. ArrangeLayers drives the work:
 * AssignPaths builds a graph whose nodes are chains and whose edges record left-to-right order
 * inside layers, and a topological sort of it fixes the placement order. BalanceX then sorts each
 * node's edges by the x of the far end before sweeping with MedianX.
 */
using System;
using System.Collections;
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;

namespace Hierarchic.Layering
{
    internal class BalancedLayouter : LayerPlacerBase
    {
	    protected override void ArrangeLayers(NodeList[] layers, ITypedAccessor layerIds)
	    {
		    ArrangeGroups(CurrentGraph, layers);
		    Graph2 pathGraph = new Graph2();
		    IMutableStore pathMembers = pathGraph.CreateNodeMap();
		    AssignPaths(CurrentGraph, layers, pathGraph, pathMembers);
		    // Order edges point from a path to the path right of it in some layer, so the sort
		    // visits each path only after every path that must lie to its left.
		    NodeList sortedPaths = GraphSorting.TopologicalSort(pathGraph);
		    // For each layer index, layerLimits holds the leftmost x still free for a node's left
		    // edge; it starts at 0 for every layer.
		    double[] layerLimits = new double[layers.Length];
		    for (INodeCursor pathCursor = sortedPaths.GetNodeCursor(); pathCursor.IsValid; pathCursor.Advance())
		    {
			    Vertex pathNode = pathCursor.Node;
			    NodeList members = (NodeList)pathMembers.GetValue(pathNode);
			    // A path's center is the smallest x that clears the free limit in every layer it
			    // touches; e.g. a width-20 member where the limit is 0 and a width-40 member where
			    // the limit is 50 give max(10, 70) = 70.
			    double centerX = 0.0;
			    for (INodeCursor memberCursor = members.GetNodeCursor(); memberCursor.IsValid; memberCursor.Advance())
			    {
				    Vertex member = memberCursor.Node;
				    centerX = Math.Max(centerX, layerLimits[layerIds.GetIntValue(member)] + CurrentGraph.GetWidth(member) / 2.0);
			    }
			    // Every member gets that same center, which keeps the chain vertically straight,
			    // and each touched layer's limit moves to the member's right edge plus
			    // NodeSpacingValue.
			    for (INodeCursor placeCursor = members.GetNodeCursor(); placeCursor.IsValid; placeCursor.Advance())
			    {
				    Vertex placed = placeCursor.Node;
				    CurrentGraph.SetCenter(placed, centerX, CurrentGraph.GetCenterY(placed));
				    layerLimits[layerIds.GetIntValue(placed)] = centerX + CurrentGraph.GetWidth(placed) / 2.0 + NodeSpacingValue;
			    }
		    }
		    BalanceX(layers);
	    }

	    internal virtual void AssignPaths(Graph2 graph, NodeList[] layers, Graph2 pathGraph, IMutableStore pathMembers)
	    {
		    // pathOf maps every node of graph to the path node that contains it.
		    IMutableStore pathOf = graph.CreateNodeMap();
		    for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
		    {
			    Vertex node = cursor.Node;
			    if (IsPathNode(node))
			    {
				    // A path node not yet assigned starts a maximal chain: the walks follow the
				    // single in and out edges until they reach a node that is not a path node, so
				    // each chain is built once, from whichever member the cursor meets first.
				    if (pathOf.GetValue(node) == null)
				    {
					    NodeList chain = new NodeList();
					    chain.Add(node);
					    Vertex chainNode = pathGraph.CreateNode();
					    pathOf.SetObject(node, chainNode);
					    for (Vertex source = node.FirstInEdge.Source; IsPathNode(source); source = source.FirstInEdge.Source)
					    {
						    pathOf.SetObject(source, chainNode);
						    chain.AddFirst(source);
					    }
					    for (Vertex target = node.FirstOutEdge.Target; IsPathNode(target); target = target.FirstOutEdge.Target)
					    {
						    pathOf.SetObject(target, chainNode);
						    chain.Add(target);
					    }
					    pathMembers.SetObject(chainNode, chain);
				    }
			    }
			    else
			    {
				    // Any other node becomes a path of its own.
				    Vertex singleNode = pathGraph.CreateNode();
				    NodeList single = new NodeList();
				    single.Add(node);
				    pathMembers.SetObject(singleNode, single);
				    pathOf.SetObject(node, singleNode);
			    }
		    }
		    // Indexed by path, positions holds the path's 1-based order in the last layer that
		    // contained it; 0 means not yet seen.
		    int[] positions = new int[graph.NodeCount];
		    for (int i = 0; i < layers.Length; i++)
		    {
			    NodeList layer = layers[i];
			    int lastPosition = 0;
			    for (INodeCursor layerCursor = layer.GetNodeCursor(); layerCursor.IsValid; layerCursor.Advance())
			    {
				    Vertex layerNode = layerCursor.Node;
				    Vertex layerPath = (Vertex)pathOf.GetValue(layerNode);
				    int position = positions[layerPath.Index];
				    // A path that now comes after a path it used to precede would reverse an order
				    // already recorded, so its part from this layer on is split into a new path
				    // with no order edges yet; e.g. A at 1 and B at 2, met here as B then A, set
				    // lastPosition to 2, and A's 1 < 2 splits A.
				    if (position != 0)
				    {
					    if (position < lastPosition)
					    {
						    Vertex splitNode = pathGraph.CreateNode();
						    NodeList oldChain = (NodeList)pathMembers.GetValue(layerPath);
						    NodeList newChain = new NodeList();
						    pathMembers.SetObject(splitNode, newChain);
						    for (Vertex member = layerNode; IsPathNode(member); member = member.FirstOutEdge.Target)
						    {
							    pathOf.SetObject(member, splitNode);
							    newChain.Add(member);
							    // The moved members form the tail of the old chain, so one entry
							    // is popped from its end for each member moved.
							    oldChain.PopLast();
						    }
					    }
					    else
					    {
						    lastPosition = position;
					    }
				    }
			    }
			    // Positions are then renumbered 1, 2, ... in this layer's order, and consecutive
			    // paths are linked left to right unless that edge already exists.
			    INodeCursor orderCursor = layer.GetNodeCursor();
			    orderCursor.Initialize();
			    Vertex previous = (Vertex)pathOf.GetValue(orderCursor.Node);
			    lastPosition = 1;
			    positions[previous.Index] = lastPosition++;
			    orderCursor.Advance();
			    while (orderCursor.IsValid)
			    {
				    Vertex orderNode = orderCursor.Node;
				    Vertex current = (Vertex)pathOf.GetValue(orderNode);
				    if (previous.FindOutEdgeTo(current) == null)
				    {
					    pathGraph.CreateEdge(previous, current);
				    }
				    positions[current.Index] = lastPosition++;
				    previous = current;
				    orderCursor.Advance();
			    }
		    }
		    graph.RegisterNodeMap(pathOf);
	    }

	    /// <summary>
	    /// True only for a node with exactly one incoming and one outgoing edge.
	    /// </summary>
	    private bool IsPathNode(Vertex node)
	    {
		    if (node.InDegree == 1)
		    {
			    return node.OutDegree == 1;
		    }
		    return false;
	    }

	    internal virtual void BalanceX(NodeList[] layers)
	    {
		    Logger.TraceLine(this, "balanceLayout");
		    IComparer targetComparer = new TargetXComparer(this);
		    IComparer sourceComparer = new SourceXComparer(this);
		    // Sorting by the x of the far end puts each node's neighbours in left-to-right order
		    // for MedianX.
		    for (INodeCursor cursor = CurrentGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
		    {
			    Vertex node = cursor.Node;
			    node.SortOutEdges(targetComparer);
			    node.SortInEdges(sourceComparer);
		    }
		    // Each of three rounds makes a downward sweep using successors and an upward sweep
		    // using predecessors; the last layer is skipped going down, and layer 0 going up.
		    for (int pass = 0; pass < 3; pass++)
		    {
			    for (int row = 0; row < layers.Length - 1; row++)
			    {
				    double upperLimitX = double.MaxValue;
				    INodeCursor downCursor = layers[row].GetNodeCursor();
				    Logger.TraceLine(this, "ROW : " + row);
				    downCursor.Reset();
				    while (downCursor.IsValid)
				    {
					    Vertex downNode = downCursor.Node;
					    Logger.TraceLine(this, "balancing node " + downNode + " old centerX = " + CurrentGraph.GetCenter(downNode).X);
					    // Path nodes keep the shared x set in ArrangeLayers.
					    if (!IsPathNode(downNode))
					    {
						    // The median neighbour's center minus half the node's width is the
						    // left x that would center the node on it.
						    double medianX = MedianX(downNode, downNode.EnumerateOutTargetNodes()) - CurrentGraph.GetWidth(downNode) / 2.0;
						    Logger.TraceLine(this, "medianX = " + medianX + "  upperLimitX = " + upperLimitX);
						    // The new x is the median target clamped so the right edge stays left
						    // of upperLimitX, and never below the current x, so nodes only move
						    // right; e.g. x 10, width 20, target 50 and limit 45 give max(10,
						    // min(50, 25)) = 25.
						    double freshX = Math.Max(CurrentGraph.GetX(downNode), Math.Min(medianX, upperLimitX - CurrentGraph.GetWidth(downNode)));
						    Logger.TraceLine(this, "node " + downNode + " previous posX = " + CurrentGraph.GetX(downNode) + " freshX = " + freshX);
						    CurrentGraph.SetLocation(downNode, new Point2(freshX, CurrentGraph.GetY(downNode)));
					    }
					    // Every visited node, moved or not, bounds the next one: its x minus
					    // MinimalNodeDistance becomes the new limit.
					    upperLimitX = CurrentGraph.GetX(downNode) - MinimalNodeDistance;
					    downCursor.Remove2();
				    }
			    }
			    for (int row = layers.Length - 1; row > 0; row--)
			    {
				    double upperLimitX = double.MaxValue;
				    INodeCursor upCursor = layers[row].GetNodeCursor();
				    upCursor.Reset();
				    while (upCursor.IsValid)
				    {
					    Vertex upNode = upCursor.Node;
					    if (!IsPathNode(upNode))
					    {
						    double medianX = MedianX(upNode, upNode.EnumerateInSourceNodes()) - CurrentGraph.GetWidth(upNode) / 2.0;
						    double x = Math.Max(CurrentGraph.GetX(upNode), Math.Min(medianX, upperLimitX - CurrentGraph.GetWidth(upNode)));
						    CurrentGraph.SetLocation(upNode, new Point2(x, CurrentGraph.GetY(upNode)));
					    }
					    upperLimitX = CurrentGraph.GetX(upNode) - MinimalNodeDistance;
					    upCursor.Remove2();
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// Returns the node's own center x when there are no neighbours; otherwise it steps (Size -
	    /// 1) / 2 times, so 5 neighbours give the third and 4 give the second, the lower of the two
	    /// middles.
	    /// </summary>
	    internal virtual double MedianX(Vertex node, INodeCursor neighbours)
	    {
		    if (!neighbours.IsValid)
		    {
			    return CurrentGraph.GetCenter(node).X;
		    }
		    for (int steps = (neighbours.Size - 1) / 2; steps > 0; steps--)
		    {
			    neighbours.Advance();
		    }
		    return CurrentGraph.GetCenter(neighbours.Node).X;
	    }

	    private sealed class TargetXComparer : IComparer
	    {
		    private readonly BalancedLayouter owner;

		    public TargetXComparer(BalancedLayouter owner)
		    {
			    this.owner = owner;
		    }

		    /// <summary>
		    /// Differences are truncated to int, so ends less than one unit apart compare as equal.
		    /// </summary>
		    int IComparer.Compare(object x, object y)
		    {
			    Vertex first = ((Edge)x).Target;
			    Vertex second = ((Edge)y).Target;
			    return (int)(owner.CurrentGraph.GetX(first) - owner.CurrentGraph.GetX(second));
		    }
	    }

	    private sealed class SourceXComparer : IComparer
	    {
		    private readonly BalancedLayouter owner;

		    public SourceXComparer(BalancedLayouter owner)
		    {
			    this.owner = owner;
		    }

		    int IComparer.Compare(object x, object y)
		    {
			    Vertex first = ((Edge)x).Source;
			    Vertex second = ((Edge)y).Source;
			    return (int)(owner.CurrentGraph.GetX(first) - owner.CurrentGraph.GetX(second));
		    }
	    }
    }
}
