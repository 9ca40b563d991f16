/*
 * Wraps another ILayoutSettings and adds zero-size dummy nodes around its ApplySettings call.
 * Every node with an even number, two or more, of edges into a neighbouring layer gains one more
 * edge, to a dummy placed between its two middle neighbours. ApplySettings requires a mutable
 * layer map, builds a map from each node to its cell in its layer list, creates the dummies, runs
 * the wrapped settings, then removes the dummies and clears its working state. The distance
 * setters only forward to the wrapped object, while DummyMap is also kept locally.
 */
using System;
using System.Collections;
using GraphLayout;
using GraphAlgorithms;
using App.Maps;
using Tuple = zaldaNia.yFiles.Algorithms.Util.Tuple;

namespace Hierarchic.Layering
{
    internal class LayouterDecorator : ILayoutSettings
    {
	    protected internal ILayoutSettings decorated;
	    protected IMutableStore dummyMap;
	    /// <summary>
	    /// Each created dummy is held here paired with the layer list it was inserted into, which
	    /// RestoreBendDummies needs for removal.
	    /// </summary>
	    private NodeList dummyNodes;
	    /// <summary>
	    /// Maps each node to its cell in its layer list; it exists only during ApplySettings.
	    /// </summary>
	    private IMutableStore cellMap;
	    private IMutableStore layerMap;

	    public LayouterDecorator(ILayoutSettings drawerDelegate)
	    {
		    decorated = drawerDelegate;
	    }

	    public virtual void ApplySettings(LayoutGraph graph, NodeList[] layers, ITypedAccessor layerIds)
	    {
		    // Dummies need their layer written, so a read-only layer accessor is rejected.
		    if (layerIds is IMutableStore)
		    {
			    layerMap = (IMutableStore)layerIds;
			    cellMap = graph.CreateNodeMap();
			    dummyNodes = new NodeList();
			    CreateBendDummies(graph, layers, layerMap);
			    decorated.ApplySettings(graph, layers, layerMap);
			    // Dummies are removed only after the wrapped settings ran, so it sees them as
			    // ordinary nodes in the layers.
			    RestoreBendDummies(graph, layers, layerMap);
			    if (layerMap != layerIds)
			    {
				    throw new InvalidOperationException("Expected NodeMap layerID!");
			    }
			    graph.RegisterNodeMap(cellMap);
			    cellMap = null;
			    dummyNodes = null;
			    dummyMap = null;
		    }
		    else
		    {
			    throw new InvalidOperationException("Expected NodeMap layerID!");
		    }
	    }

	    public virtual IMutableStore DummyMap
	    {
		    set
		    {
			    dummyMap = value;
			    decorated.DummyMap = value;
		    }
	    }

	    public virtual double MinimalEdgeDistance
	    {
		    set
		    {
			    decorated.MinimalEdgeDistance = value;
		    }
	    }

	    public virtual double MinimalLayerDistance
	    {
		    set
		    {
			    decorated.MinimalLayerDistance = value;
		    }
	    }

	    public virtual double MinimalMultiEdgeDistance
	    {
		    set
		    {
			    decorated.MinimalMultiEdgeDistance = value;
		    }
	    }

	    public virtual double MinimalNodeDistance
	    {
		    set
		    {
			    decorated.MinimalNodeDistance = value;
		    }
	    }

	    protected virtual void CreateBendDummies(LayoutGraph graph, NodeList[] layers, IMutableStore layerIds)
	    {
		    // The edges array is reused as scratch space for one node's edges at a time; positions
		    // gives each node's index inside its layer, counted along GetPrevious from FirstCell.
		    Edge[] edges = new Edge[graph.EdgeTally];
		    int[] positions = new int[graph.NodeTally];
		    for (int i = 0; i < layers.Length; i++)
		    {
			    int position = 0;
			    for (ChainLink cell = layers[i].FirstCell; cell != null; cell = cell.GetPrevious())
			    {
				    cellMap.SetObject(cell.Info, cell);
				    positions[((Vertex)cell.Info).Index] = position;
				    position++;
			    }
		    }
		    IComparer sourceComparer = new SourceIndexComparer(positions);
		    IComparer targetComparer = new TargetIndexComparer(positions);
		    for (int j = 0; j < layers.Length - 1; j++)
		    {
			    NodeList nextLayer = layers[j + 1];
			    for (ChainLink layerCell = layers[j].FirstCell; layerCell != null; layerCell = layerCell.GetPrevious())
			    {
				    Vertex node = (Vertex)layerCell.Info;
				    // Only even out-degrees of 2 or more qualify; after one edge is added the
				    // degree is odd, so a single middle neighbour exists.
				    if (node.OutDegree <= 1 || node.OutDegree % 2 != 0)
				    {
					    continue;
				    }
				    int outCount = 0;
				    for (Edge nextOutEdge = node.FirstOutEdge; nextOutEdge != null; nextOutEdge = nextOutEdge.NextOutEdge)
				    {
					    edges[outCount] = nextOutEdge;
					    outCount++;
				    }
				    ArraySorter.Sort(edges, 0, outCount, targetComparer);
				    // Once sorted by position, middle and middle + 1 are the two central targets;
				    // e.g. out-degree 4 gives indices 1 and 2.
				    int middle = node.OutDegree / 2 - 1;
				    Edge middleEdge = edges[middle];
				    ChainLink leftCell = (ChainLink)cellMap.GetValue(edges[middle].Target);
				    ChainLink rightCell = (ChainLink)cellMap.GetValue(edges[middle + 1].Target);
				    // When both middle edges reach the same node there is no gap to fill.
				    if (leftCell == rightCell)
				    {
					    continue;
				    }
				    bool moveLeft = true;
				    // The two cells step toward each other in turn, left along GetPrevious and
				    // right along GetNext, matching the order positions were counted in, until
				    // they meet; targets at 2 and 5 meet at 4, and targets at 2 and 3 meet at 3.
				    while (leftCell != rightCell)
				    {
					    if (moveLeft)
					    {
						    moveLeft = false;
						    leftCell = leftCell.GetPrevious();
					    }
					    else
					    {
						    moveLeft = true;
						    rightCell = rightCell.GetNext();
					    }
				    }
				    // The dummy is inserted at the meeting cell of the next layer, gets layer j +
				    // 1, is linked from node with middleEdge passed as the reference edge, and has
				    // zero size.
				    Vertex dummy = graph.CreateNode();
				    dummyNodes.Add(Tuple.Of(dummy, nextLayer));
				    cellMap.SetObject(dummy, nextLayer.InsertBefore(dummy, leftCell));
				    layerIds.SetInt(dummy, j + 1);
				    graph.CreateEdge(node, middleEdge, dummy, null, Toggle.After, Toggle.After);
				    graph.SetSize(dummy, 0.0, 0.0);
			    }
		    }
		    // The mirror sweep handles even in-degrees from the bottom up, using sources; dummies
		    // from the first sweep have in-degree 1 and are skipped here.
		    for (int k = layers.Length - 1; k >= 1; k--)
		    {
			    NodeList previousLayer = layers[k - 1];
			    for (ChainLink layerCell2 = layers[k].FirstCell; layerCell2 != null; layerCell2 = layerCell2.GetPrevious())
			    {
				    Vertex node2 = (Vertex)layerCell2.Info;
				    if (node2.InDegree <= 1 || node2.InDegree % 2 != 0)
				    {
					    continue;
				    }
				    int inCount = 0;
				    for (Edge nextInEdge = node2.FirstInEdge; nextInEdge != null; nextInEdge = nextInEdge.NextInEdge)
				    {
					    edges[inCount] = nextInEdge;
					    inCount++;
				    }
				    ArraySorter.Sort(edges, 0, inCount, sourceComparer);
				    int middle2 = node2.InDegree / 2 - 1;
				    Edge middleEdge2 = edges[middle2];
				    ChainLink leftCell2 = (ChainLink)cellMap.GetValue(edges[middle2].Source);
				    ChainLink rightCell2 = (ChainLink)cellMap.GetValue(edges[middle2 + 1].Source);
				    if (leftCell2 == rightCell2)
				    {
					    continue;
				    }
				    bool moveLeft2 = true;
				    while (leftCell2 != rightCell2)
				    {
					    if (moveLeft2)
					    {
						    moveLeft2 = false;
						    leftCell2 = leftCell2.GetPrevious();
					    }
					    else
					    {
						    moveLeft2 = true;
						    rightCell2 = rightCell2.GetNext();
					    }
				    }
				    Vertex dummy2 = graph.CreateNode();
				    dummyNodes.Add(Tuple.Of(dummy2, previousLayer));
				    cellMap.SetObject(dummy2, previousLayer.InsertBefore(dummy2, leftCell2));
				    layerIds.SetInt(dummy2, k - 1);
				    graph.CreateEdge(dummy2, null, node2, middleEdge2, Toggle.After, Toggle.After);
				    graph.SetSize(dummy2, 0.0, 0.0);
			    }
		    }
	    }

	    /// <summary>
	    /// Each dummy's cell is taken out of the layer recorded with it before the node is removed
	    /// from the graph.
	    /// </summary>
	    protected virtual void RestoreBendDummies(LayoutGraph graph, NodeList[] layers, IMutableStore layerIds)
	    {
		    for (ChainLink cell = dummyNodes.FirstCell; cell != null; cell = cell.GetPrevious())
		    {
			    Tuple tuple = (Tuple)cell.Info;
			    Vertex node = (Vertex)tuple.o1;
			    NodeList layer = (NodeList)tuple.o2;
			    layer.RemoveCell((ChainLink)cellMap.GetValue(node));
			    graph.RemoveNode(node);
		    }
	    }

	    public virtual ILayoutSettings Delegate
	    {
		    get
		    {
			    return decorated;
		    }
		    set
		    {
			    decorated = value;
		    }
	    }

	    private sealed class SourceIndexComparer : IComparer
	    {
		    private readonly int[] positions;

		    public SourceIndexComparer(int[] positions)
		    {
			    this.positions = positions;
		    }

		    int IComparer.Compare(object x, object y)
		    {
			    // Edges compare by the position of their source inside its layer.
			    return positions[((Edge)x).Source.Index] - positions[((Edge)y).Source.Index];
		    }
	    }

	    private sealed class TargetIndexComparer : IComparer
	    {
		    private readonly int[] positions;

		    public TargetIndexComparer(int[] positions)
		    {
			    this.positions = positions;
		    }

		    int IComparer.Compare(object x, object y)
		    {
			    return positions[((Edge)x).Target.Index] - positions[((Edge)y).Target.Index];
		    }
	    }
    }
}
