using System.Drawing;
using App.Graph;
using App.Maps;
using GraphAlgorithms;

namespace Animation;

/// <summary>
/// Copies the visible part of a diagram model into a layout graph, keeping maps back to the model
/// objects and the starting geometry.
/// </summary>
internal class LayoutContext
{
	private GraphBuilder outputLayoutGraph;

	private readonly GraphBuilder inputYGraph;

	private readonly NodeLookup nodeMap;

	private readonly EdgeMap edgeMap;

	private readonly GraphFrame startFrame;

	private readonly bool onlyEdgesToOrFromSelection;

	internal GraphBuilder InputYGraph => inputYGraph;

	internal GraphBuilder OutputLayoutGraph
	{
		get
		{
			// Until an output graph is assigned, the input graph is reported as the output.
			return outputLayoutGraph ?? InputYGraph;
		}
		set
		{
			outputLayoutGraph = value;
		}
	}

	internal NodeLookup NodeMap => nodeMap;

	internal EdgeMap EdgeMap => edgeMap;

	internal GraphFrame StartFrame => startFrame;

	internal bool OnlyEdgesToOrFromSelection => onlyEdgesToOrFromSelection;

	internal LayoutContext(IGraph model, bool onlyEdgesToOrFromSelection)
	{
		inputYGraph = new GraphBuilder();
		IMutablePropertyStore properties = inputYGraph.CreateEdgeMap();
		inputYGraph.SetDataProvider(LayouterKeys.SelectedEdgesKey, properties);
		nodeMap = new NodeLookup();
		edgeMap = new EdgeMap();
		startFrame = new GraphFrame();
		this.onlyEdgesToOrFromSelection = onlyEdgesToOrFromSelection;
		// Nodes are added before edges so that every visible edge endpoint already has a vertex in
		// the map.
		foreach (INode nonGroupNode in model.NonGroupNodes)
		{
			if (nonGroupNode.IsVisible)
			{
				Vertex vertex = inputYGraph.CreateNode();
				nodeMap.Add(nonGroupNode, vertex);
				Rectangle bounds = nonGroupNode.Bounds;
				// Position and size are copied from the node's bounds, so the layout starts from
				// the current diagram.
				inputYGraph.SetLocation(vertex, bounds.X, bounds.Y);
				inputYGraph.SetSize(vertex, bounds.Width, bounds.Height);
				startFrame.SetNodeBounds(nonGroupNode, bounds);
			}
		}
		foreach (IEdge allEdge in model.AllEdges)
		{
			// An edge is copied only when it and both of its ends are visible; the other endpoints
			// were never mapped.
			if (allEdge.IsVisible && allEdge.SourceNode.IsVisible && allEdge.TargetNode.IsVisible)
			{
				Edge edge = inputYGraph.CreateEdge(nodeMap.GetYNode(allEdge.SourceNode), nodeMap.GetYNode(allEdge.TargetNode));
				// With the selection option on, the flag is true only for edges with exactly one
				// selected end. Edges inside or wholly outside the selection get false.
				if (onlyEdgesToOrFromSelection)
				{
					if ((allEdge.SourceNode.IsSelected && allEdge.TargetNode.IsSelected) || (!allEdge.SourceNode.IsSelected && !allEdge.TargetNode.IsSelected))
					{
						properties.SetBool(edge, false);
					}
					else
					{
						properties.SetBool(edge, true);
					}
				}
				else
				{
					properties.SetBool(edge, false);
				}
				// Every copied edge is recorded in the edge map and the start frame, so both hold
				// exactly the edges in the graph.
				edgeMap.Add(allEdge, edge);
				startFrame.SetEdgePath(allEdge, allEdge.Path);
			}
		}
	}
}
