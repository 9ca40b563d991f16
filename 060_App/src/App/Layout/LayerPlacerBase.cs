/*
 * Provides pieces of a layered layout pipeline. EdgeSplitter breaks long edges into chains of
 * small proxy nodes and runs a core layouter on that graph. Afterwards it rebuilds each original
 * edge's path from its chain and deletes the proxies. LayerPlacerBase gives each layer a y band
 * and prepares per-node horizontal coordinates plus margins for a subclass's ArrangeLayers;
 * AlignmentDecorator runs another ILayoutSettings and then re-aligns every layer on a common line.
 * NodeBandAssigner and SourceFirstLayerer compute layer ids, from vertical overlap or from
 * breadth-first distance to source nodes, and reverse edges that point to an earlier layer.
 */
using System.Collections;
using App.Grid.Layout;
using GraphAlgorithms;
using App.Geometry;
using GraphLayout;
using Algorithms;
using App.Maps;
using App.Layout;
using Hierarchic.Layering;
using System;

namespace App.Layout
{
	internal class EdgeSplitter : ICoreLayouterHolder
	{
		/// <summary>
		/// Width and height given to every proxy node; it stays 0 unless ProxyNodeSize is set.
		/// </summary>
		internal double ProxyNodeSizeValue;

		/// <summary>
		/// While this is null, Apply leaves the graph untouched.
		/// </summary>
		internal ILayoutStep coreLayouter;

		/// <summary>
		/// Target distance along an edge path between consecutive proxy nodes; SplitEdge rounds it
		/// so the proxies divide each edge evenly.
		/// </summary>
		internal double SplitSegmentLengthValue = 100d;

		public EdgeSplitter()
		{
		}

		public virtual double SplitSegmentLength
		{
			get
			{
				return this.SplitSegmentLengthValue;
			}
			set
			{
				this.SplitSegmentLengthValue = value;
			}
		}

		public virtual double ProxyNodeSize
		{
			get
			{
				return this.ProxyNodeSizeValue;
			}
			set
			{
				this.ProxyNodeSizeValue = value;
			}
		}

		/// <summary>
		/// Returns true without examining the graph.
		/// </summary>
		public virtual bool TryApply(LayoutGraph graph)
		{
			return true;
		}

		/// <summary>
		/// The order is required: split, swap the selected-nodes provider for the proxy-aware
		/// filter, lay out, put the previous provider back, then rebuild the original edges from
		/// the proxy chains.
		/// </summary>
		public virtual void Apply(LayoutGraph graph)
		{
			if (this.coreLayouter != null)
			{
				// nodeOrigins maps each proxy to the original edge it was cut from, and
				// edgeOrigins does the same for each segment edge; unmapped entries read as null,
				// which is how real nodes are told apart from proxies.
				IMutableStore nodeOrigins = graph.CreateNodeMap();
				IMutablePropertyStore edgeOrigins = graph.CreateEdgeMap();
				this.SplitEdges(graph, nodeOrigins, edgeOrigins, this.SplitSegmentLength);
				// Edge selection is read here so that a proxy can answer "selected" with the
				// selection state of the edge it belongs to.
				ITypedAccessor proxyAccessor = graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
				ITypedAccessor originalAccessor = graph.GetDataProvider(LayouterKeys.SelectedNodesKey);
				ITypedAccessor filter = new EdgeSplitter.SplitNodeFilter(nodeOrigins, proxyAccessor, originalAccessor);
				graph.SetDataProvider(LayouterKeys.SelectedNodesKey, filter);
				this.coreLayouter.Apply(graph);
				// Restored before RestoreEdges, so nodes outside the split are again answered by
				// the original provider.
				graph.SetDataProvider(LayouterKeys.SelectedNodesKey, originalAccessor);
				this.RestoreEdges(graph, nodeOrigins);
				graph.RegisterNodeMap(nodeOrigins);
				graph.RegisterEdgeMap(edgeOrigins);
			}
		}

		/// <summary>
		/// Iterates a snapshot array, so segment edges created while splitting are not split again
		/// in the same pass.
		/// </summary>
		private void SplitEdges(LayoutGraph graph, IMutableStore nodeOrigins, IMutablePropertyStore edgeOrigins, double segmentLength)
		{
			Edge[] array = graph.GetEdgeArray();
			for (int i = 0; i < array.Length; i++)
			{
				this.SplitEdge(graph, array[i], nodeOrigins, edgeOrigins, segmentLength);
			}
		}

		/// <summary>
		/// Replaces one edge by a chain source, proxy, ..., proxy, target along its current path.
		/// Example: length 350 and segment length 100 give parts = 3, spacing 116.67, and proxies
		/// at 116.67 and 233.33, so there are three segments. Any edge shorter than twice the
		/// segment length gives parts &lt;= 1 and is left alone.
		/// </summary>
		private void SplitEdge(LayoutGraph graph, Edge edge, IMutableStore nodeOrigins, IMutablePropertyStore edgeOrigins, double segmentLength)
		{
			double length = LayoutUtilities.EdgeLength(graph, edge);
			// Truncation toward zero: 199 / 100 gives 1, so such an edge is not split.
			int parts = (int)(length / segmentLength);
			if (parts <= 1)
			{
				return;
			}
			// Stretches the spacing so that the whole length is divided into exactly parts equal
			// pieces.
			segmentLength = length / parts;
			ObjectLinkedList points = graph.GetPathList(edge);
			Point2 current = (Point2)points.PopFirst();
			Point2 previous = null;
			Vertex source = edge.Source;
			Edge original;
			// A segment edge already mapped keeps pointing at its first original; an unmapped edge
			// is its own original.
			if (edgeOrigins.GetValue(edge) == null)
			{
				original = edge;
			}
			else
			{
				original = (Edge)edgeOrigins.GetValue(edge);
			}
			// Path distance since the last proxy (or since the source), carried over from one bend
			// segment into the next.
			double covered = 0.0;
			while (!points.Empty)
			{
				previous = current;
				current = (Point2)points.PopFirst();
				double bendLength = Point2.Distance(previous, current);
				// Unit direction of this piece of the path, so offset times dir gives a point at
				// that distance from previous.
				double dirX = (current.XCoord - previous.XCoord) / bendLength;
				double dirY = (current.YCoord - previous.YCoord) / bendLength;
				// Distance into this piece at which the next proxy falls.
				double offset = segmentLength - covered;
				double nextCovered;
				if (offset < bendLength)
				{
					for (; offset < bendLength; offset += segmentLength)
					{
						double x = previous.XCoord + offset * dirX;
						double y = previous.YCoord + offset * dirY;
						Vertex proxy = graph.CreateNode();
						graph.SetSize(proxy, this.ProxyNodeSizeValue, this.ProxyNodeSizeValue);
						graph.SetCenter(proxy, x, y);
						nodeOrigins.SetObject(proxy, original);
						Edge segment = graph.CreateEdge(source, proxy);
						edgeOrigins.SetObject(segment, original);
						source = proxy;
					}
					// After the loop, offset - segmentLength is where the last proxy sits.
					// Example: piece length 250, spacing 100, carried 0 gives proxies at 100 and
					// 200, and 50 is carried on.
					nextCovered = bendLength - (offset - segmentLength);
				}
				else
				{
					// No proxy falls on this piece, so its whole length is added to the carried
					// distance.
					nextCovered = covered + bendLength;
				}
				covered = nextCovered;
			}
			// The final segment joins the last proxy to the real target and is mapped to the
			// original like the others.
			Edge lastSegment = graph.CreateEdge(source, edge.Target);
			edgeOrigins.SetObject(lastSegment, original);
			// Removed silently so that RestoreEdges can add the same edge object back later.
			graph.RemoveEdgeSilently(edge);
		}

		/// <summary>
		/// Rebuilds each split edge from the laid-out chain and then deletes all proxy nodes.
		/// </summary>
		private void RestoreEdges(LayoutGraph graph, IMutableStore nodeOrigins)
		{
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				Edge original = (Edge)nodeOrigins.GetValue(node);
				// Once the original has been re-added it is contained in the graph, so every
				// further proxy of the same chain skips this block and each original is rebuilt
				// once.
				if (original != null && !graph.Contains(original))
				{
					for (Vertex predecessor = node.EnumerateOutEdgeList().Edge.Source; nodeOrigins.GetValue(predecessor) != null; predecessor = node.EnumerateOutEdgeList().Edge.Source)
					{
						node = predecessor;
					}
					graph.AddEdgeSilently(original);
					// Starts from the segment that enters this node and follows FirstOutEdge until
					// the segment whose target is not a proxy.
					Edge segment = node.FirstInEdge;
					ObjectLinkedList points = new ObjectLinkedList();
					Point2 last = null;
					while (nodeOrigins.GetValue(segment.Target) != null)
					{
						Point2 first = graph.GetSourcePointAbs(segment);
						// Skips a point equal to the one just added, so a shared endpoint of two
						// consecutive segments is not listed twice.
						if (!first.Equals(last))
						{
							points.Add(first);
						}
						points.AppendList(graph.GetPointList(segment));
						last = graph.GetTargetPointAbs(segment);
						if (!last.Equals(first))
						{
							points.Add(last);
						}
						segment = segment.Target.FirstOutEdge;
					}
					// The last segment, which ends at the real target, is collected the same way
					// after the loop.
					Point2 lastFirst = graph.GetSourcePointAbs(segment);
					if (!lastFirst.Equals(last))
					{
						points.Add(lastFirst);
					}
					points.AppendList(graph.GetPointList(segment));
					last = graph.GetTargetPointAbs(segment);
					if (!last.Equals(lastFirst))
					{
						points.Add(last);
					}
					graph.SetPath(original, points);
				}
				cursor.Advance();
			}
			// Proxies are deleted in a separate pass, after every original path is built, because
			// path collection reads the proxy segments.
			INodeCursor proxies = graph.GetNodeCursor();
			while (proxies.IsValid)
			{
				if (nodeOrigins.GetValue(proxies.Node) != null)
				{
					graph.RemoveNode(proxies.Node);
				}
				proxies.Advance();
			}
		}

		/// <summary>
		/// Mean of ComputeEdgeCost over all edges; with no edges this is 0.0 / 0, which gives NaN
		/// in double arithmetic.
		/// </summary>
		internal virtual double ComputeAverageEdgeCost(LayoutGraph graph)
		{
			double totalCost = 0.0;
			for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				totalCost += this.ComputeEdgeCost(graph, cursor.Edge);
			}
			return totalCost / graph.EdgeCount;
		}

		/// <summary>
		/// Cost is the straight distance between the two node centers, ignoring any bends.
		/// </summary>
		internal virtual double ComputeEdgeCost(LayoutGraph graph, Edge edge)
		{
			return LayoutUtilities.NodeCenterDistance(graph, edge.Source, edge.Target);
		}

		public virtual ILayoutStep CoreLayouter
		{
			get
			{
				return this.coreLayouter;
			}
			set
			{
				this.coreLayouter = value;
			}
		}

		/// <summary>
		/// Answers the selected-nodes query while the core layouter runs.
		/// </summary>
		private sealed class SplitNodeFilter : DataProviderBase2
		{
			private readonly IMutableStore nodeOrigins;
			private readonly ITypedAccessor proxyAccessor;
			private readonly ITypedAccessor originalAccessor;

			public SplitNodeFilter(IMutableStore nodeOrigins, ITypedAccessor proxyAccessor, ITypedAccessor originalAccessor)
			{
				this.nodeOrigins = nodeOrigins;
				this.proxyAccessor = proxyAccessor;
				this.originalAccessor = originalAccessor;
			}

			/// <summary>
			/// A proxy reports the selection of its original edge, or false when there is no edge
			/// provider; any other node is passed to the previous node provider.
			/// </summary>
			public override bool GetBoolValue(object item)
			{
				object origin = this.nodeOrigins.GetValue(item);
				if (origin != null)
				{
					if (this.proxyAccessor != null)
					{
						return this.proxyAccessor.GetBoolValue(origin);
					}
					return false;
				}
				else
				{
					return this.originalAccessor.GetBoolValue(item);
				}
			}
		}
	}

}

namespace Hierarchic.Layering {

	/// <summary>
	/// Base for layer placers. Defaults are node spacing 20, layer spacing 60, edge spacing 5 and
	/// multi-edge spacing 0.
	/// </summary>
	internal abstract class LayerPlacerBase : ILayoutSettings
	{
		protected double NodeSpacingValue = 20d;
		protected double LayerSpacingValue = 60d;
		protected double EdgeSpacingValue = 5d;
		protected double MultiEdgeSpacingValue;
		/// <summary>
		/// Queried by every margin getter without a null check, so DummyMap must be set before any
		/// border, extent or margin is requested.
		/// </summary>
		protected IMutableStore dummyMap;
		/// <summary>
		/// Data provider key for per-edge lengths that can widen the gap below a layer; when null,
		/// only MinimalLayerDistance is used.
		/// </summary>
		protected object EdgeLengthKeyValue;
		/// <summary>
		/// Set only by ApplySettings; every border, extent and margin getter reads the graph from
		/// here.
		/// </summary>
		protected LayoutGraph CurrentGraph;
		/// <summary>
		/// Per-node horizontal value filled by InitializeLayerData and cleared by Dispose.
		/// </summary>
		protected IMutableStore nodeCoordinates;

		protected LayerPlacerBase()
		{
		}

		/// <summary>
		/// Implemented by subclasses; called from ApplySettings after InitializeLayerData and
		/// before Dispose.
		/// </summary>
		protected abstract void ArrangeLayers(NodeList[] layers, ITypedAccessor layerData);

		/// <summary>
		/// Minimal distance between two consecutive edge segments.
		/// Default value is 5
		/// </summary>
		public virtual double MinimalEdgeDistance
		{
			get
			{
				return this.EdgeSpacingValue;
			}
			set
			{
				this.EdgeSpacingValue = value;
			}
		}

		/// <summary>
		/// Minimal distance between two consecutive parallel edge segments.
		/// Default value is 0
		/// </summary>
		public virtual double MinimalMultiEdgeDistance
		{
			get
			{
				return this.MultiEdgeSpacingValue;
			}
			set
			{
				this.MultiEdgeSpacingValue = value;
			}
		}

		/// <summary>
		/// The minimal horizontal distance between two neighbored nodes.
		/// </summary>
		public virtual double MinimalNodeDistance
		{
			get
			{
				return this.NodeSpacingValue;
			}
			set
			{
				this.NodeSpacingValue = value;
			}
		}

		/// <summary>
		/// The minimal vertical distance between two consecutive layers.
		/// </summary>
		public virtual double MinimalLayerDistance
		{
			get
			{
				return this.LayerSpacingValue;
			}
			set
			{
				this.LayerSpacingValue = value;
			}
		}

		/// <summary>
		/// Sets a map which assigns an edge to each dummy node and <c>null</c> to each other node.
		/// </summary>
		public virtual IMutableStore DummyMap
		{
			set
			{
				this.dummyMap = value;
			}
		}

		public virtual object EdgeLengthKey
		{
			set
			{
				this.EdgeLengthKeyValue = value;
			}
		}

		/// <summary>
		/// Wraps each layer's node list in a cursor and delegates to ComputeLayerCoordinates.
		/// </summary>
		public virtual void ArrangeGroups(LayoutGraph graph, NodeList[] layers)
		{
			INodeCursor[] array = new INodeCursor[layers.Length];
			for (int i = 0; i < layers.Length; i++)
			{
				array[i] = layers[i].GetNodeCursor();
			}
			this.ComputeLayerCoordinates(graph, array);
		}

		/// <summary>
		/// Assigns the y coordinates to each node of the graph.
		/// </summary>
		/// <param name="graph">the graph.</param>
		/// <param name="layers">the layers of nodes.</param>
		public virtual void ComputeLayerCoordinates(LayoutGraph graph, INodeCursor[] layers)
		{
			// Each layer's band is as tall as its tallest node, and shorter nodes are centered
			// vertically in it while keeping their x. Example: heights 30 and 50 with layer
			// distance 60 give a 50 band, the 30 node at top 10, and the next layer starting at
			// 110.
			double[] layerHeights = new double[layers.Length];
			double layerTop = 0.0;
			for (int i = 0; i < layers.Length; i++)
			{
				double tallest = 0.0;
				INodeCursor cursor = layers[i];
				// Rewinds the cursor, which is walked several times per layer.
				cursor.Initialize();
				while (cursor.IsValid)
				{
					tallest = System.Math.Max(tallest, graph.GetHeight(cursor.Node));
					cursor.Advance();
				}
				layerHeights[i] = tallest;
				cursor.Initialize();
				while (cursor.IsValid)
				{
					double centeringOffset = (layerHeights[i] - graph.GetHeight(cursor.Node)) / 2.0;
					graph.SetLocation(cursor.Node, new Point2(graph.GetX(cursor.Node), layerTop + centeringOffset));
					cursor.Advance();
				}
				double gap = this.MinimalLayerDistance;
				if (this.EdgeLengthKeyValue != null)
				{
					ITypedAccessor edgeLengths = graph.GetDataProvider(this.EdgeLengthKeyValue);
					if (edgeLengths != null)
					{
						// The gap under this layer grows to the largest length given for an edge
						// entering any node of this layer.
						cursor.Initialize();
						while (cursor.IsValid)
						{
							Vertex node = cursor.Node;
							IEdgeCursor edges = node.EnumerateInEdgeList();
							while (edges.IsValid)
							{
								gap = System.Math.Max(gap, edgeLengths.GetDoubleValue(edges.Edge));
								edges.Advance();
							}
							cursor.Advance();
						}
					}
				}
				layerTop += layerHeights[i] + gap;
				// Leaves the caller's cursor rewound.
				cursor.Initialize();
			}
		}

		/// <summary>
		/// CurrentGraph must be set first because InitializeLayerData reads it; Dispose afterwards
		/// means GetNodeCoordinate only works inside ArrangeLayers.
		/// </summary>
		public virtual void ApplySettings(LayoutGraph graph, NodeList[] layers, ITypedAccessor layerData)
		{
			this.CurrentGraph = graph;
			this.InitializeLayerData(layers);
			this.ArrangeLayers(layers, layerData);
			this.Dispose();
		}

		/// <summary>
		/// x and y are the node's top-left corner, so left and top borders subtract the margin, and
		/// right and bottom borders add size plus margin.
		/// </summary>
		public virtual double GetLeftBorder(Vertex node)
		{
			return this.CurrentGraph.GetX(node) - this.GetLeftMargin(node);
		}

		public virtual double GetRightBorder(Vertex node)
		{
			return this.CurrentGraph.GetX(node) + this.CurrentGraph.GetWidth(node) + this.GetRightMargin(node);
		}

		public virtual double GetTopBorder(Vertex node)
		{
			return this.CurrentGraph.GetY(node) - this.GetTopMargin(node);
		}

		public virtual double GetBottomBorder(Vertex node)
		{
			return this.CurrentGraph.GetY(node) + this.CurrentGraph.GetHeight(node) + this.GetBottomMargin(node);
		}

		public virtual double GetHorizontalExtent(Vertex node)
		{
			return this.CurrentGraph.GetWidth(node) + this.GetLeftMargin(node) + this.GetRightMargin(node);
		}

		public virtual double GetVerticalExtent(Vertex node)
		{
			return this.CurrentGraph.GetHeight(node) + this.GetTopMargin(node) + this.GetBottomMargin(node);
		}

		/// <summary>
		/// Dummy nodes (those with a non-null dummyMap value) get no margin; others take the border
		/// provider's value, or 0 when no provider exists.
		/// </summary>
		public virtual double GetLeftMargin(Vertex node)
		{
			if (this.dummyMap.GetValue(node) != null)
			{
				return 0.0;
			}
			ITypedAccessor accessor = this.CurrentGraph.GetDataProvider(NodeBorderKeys.NodeBorderLeftKey);
			if (accessor == null)
			{
				return 0.0;
			}
			return accessor.GetDoubleValue(node);
		}

		public virtual double GetRightMargin(Vertex node)
		{
			if (this.dummyMap.GetValue(node) != null)
			{
				return 0.0;
			}
			ITypedAccessor accessor = this.CurrentGraph.GetDataProvider(NodeBorderKeys.NodeBorderRightKey);
			if (accessor == null)
			{
				return 0.0;
			}
			return accessor.GetDoubleValue(node);
		}

		public virtual double GetTopMargin(Vertex node)
		{
			if (this.dummyMap.GetValue(node) != null)
			{
				return 0.0;
			}
			ITypedAccessor accessor = this.CurrentGraph.GetDataProvider(NodeBorderKeys.NodeBorderTopKey);
			if (accessor == null)
			{
				return 0.0;
			}
			return accessor.GetDoubleValue(node);
		}

		public virtual double GetBottomMargin(Vertex node)
		{
			if (this.dummyMap.GetValue(node) != null)
			{
				return 0.0;
			}
			ITypedAccessor accessor = this.CurrentGraph.GetDataProvider(NodeBorderKeys.NodeBorderBottomKey);
			if (accessor == null)
			{
				return 0.0;
			}
			return accessor.GetDoubleValue(node);
		}

		/// <summary>
		/// Half spans measure from the node's center outward and include the margin on that side.
		/// </summary>
		public virtual double GetLeftHalfSpan(Vertex node)
		{
			return this.CurrentGraph.GetWidth(node) / 2.0 + this.GetLeftMargin(node);
		}

		public virtual double GetRightHalfSpan(Vertex node)
		{
			return this.CurrentGraph.GetWidth(node) / 2.0 + this.GetRightMargin(node);
		}

		public virtual double GetTopHalfSpan(Vertex node)
		{
			return this.CurrentGraph.GetHeight(node) / 2.0 + this.GetTopMargin(node);
		}

		public virtual double GetBottomHalfSpan(Vertex node)
		{
			return this.CurrentGraph.GetHeight(node) / 2.0 + this.GetBottomMargin(node);
		}

		/// <summary>
		/// Without a node distance provider, a Compactor computes the values using edge spacing as
		/// weak and node spacing as strong spacing; otherwise each node's value is read from the
		/// provider.
		/// </summary>
		protected virtual void InitializeLayerData(NodeList[] layers)
		{
			ITypedAccessor rightBorders = this.CurrentGraph.GetDataProvider(NodeBorderKeys.NodeBorderRightKey);
			ITypedAccessor leftBorders = this.CurrentGraph.GetDataProvider(NodeBorderKeys.NodeBorderLeftKey);
			ITypedAccessor distances = this.CurrentGraph.GetDataProvider(NodeBorderKeys.NodeDistanceKey);
			this.nodeCoordinates = MapFactory.NodeMapFromDoubles(new double[this.CurrentGraph.NodeCount]);
			if (distances == null)
			{
				Compactor compactor = new Compactor();
				compactor.SetWeakSpacing(this.MinimalEdgeDistance);
				compactor.SetStrongSpacing(this.MinimalNodeDistance);
				compactor.Compact(this.CurrentGraph, layers, this.dummyMap, this.nodeCoordinates);
			}
			else
			{
				INodeCursor nodes = this.CurrentGraph.GetNodeCursor();
				while (nodes.IsValid)
				{
					Vertex node = nodes.Node;
					this.nodeCoordinates.SetDouble(node, (double)distances.GetDoubleValue(node));
					nodes.Advance();
				}
			}
			// For each adjacent pair in a layer, the left node's value grows by its own right
			// border plus the next node's left border. Example: 20 with borders 5 and 3 becomes
			// 28. The last node of a layer is never changed.
			for (int i = 0; i < layers.Length; i++)
			{
				INodeCursor cursor = layers[i].GetNodeCursor();
				if (cursor.IsValid)
				{
					Vertex current = cursor.Node;
					cursor.Advance();
					while (cursor.IsValid)
					{
						Vertex next = cursor.Node;
						double coordinate = this.nodeCoordinates.GetDoubleValue(current);
						if (rightBorders != null)
						{
							coordinate += rightBorders.GetDoubleValue(current);
						}
						if (leftBorders != null)
						{
							coordinate += leftBorders.GetDoubleValue(next);
						}
						this.nodeCoordinates.SetDouble(current, coordinate);
						current = next;
						cursor.Advance();
					}
				}
			}
		}

		/// <summary>
		/// Valid only between InitializeLayerData and Dispose; afterwards nodeCoordinates is null.
		/// </summary>
		protected virtual double GetNodeCoordinate(Vertex node)
		{
			return this.nodeCoordinates.GetDoubleValue(node);
		}

		protected virtual void Dispose()
		{
			this.nodeCoordinates = null;
		}
	}
}

namespace Hierarchic.Layering {

	/// <summary>
	///<para>
	/// Middleman for wrapping.
	/// </para>
	/// </summary>
	internal class AlignmentDecorator : ILayoutSettings
	{
		/// <summary>
		/// Data provider key for each node's alignment offset, read by GetAlignmentOffset.
		/// </summary>
		public static readonly object NodeAlignmentPointKey = "y.layout.hierarchic.AlignmentDrawer.NODE_ALIGNMENT_POINT_DPKEY";

		/// <summary>
		/// The wrapped settings object; all layout work and every setter below is passed to it.
		/// </summary>
		private ILayoutSettings inner;

		/// <summary>
		/// A null inner object is rejected at construction.
		/// </summary>
		public AlignmentDecorator(ILayoutSettings inner)
		{
			if (inner == null)
			{
				throw new System.ArgumentNullException();
			}
			this.inner = inner;
		}

		/// <summary>
		/// Puts each layer's nodes so that their alignment points share one horizontal line. Above
		/// and below are the largest extents of the nodes over and under that line. Example: nodes
		/// of height 40 (offset 0) and 20 (offset 15) give above 25, below 20, and a needed height
		/// of 45; if the layer first spanned 40, later layers move down by a further 5.
		/// </summary>
		protected virtual void AlignLayers(LayoutGraph graph, NodeList[] layers)
		{
			double shift = 0.0;
			for (int i = 0; i < layers.Length; i++)
			{
				INodeCursor cursor = layers[i].GetNodeCursor();
				double above = 0.0;
				double below = 0.0;
				double layerTop = double.MaxValue;
				double layerBottom = double.MinValue;
				cursor.Initialize();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					IRectangle bounds = graph.GetNodeLayout(node);
					layerTop = System.Math.Min(layerTop, bounds.Y);
					layerBottom = System.Math.Max(layerBottom, bounds.Y + bounds.Height);
					double alignmentOffset = AlignmentDecorator.GetAlignmentOffset(node);
					above = System.Math.Max(above, bounds.Height * 0.5 + alignmentOffset);
					below = System.Math.Max(below, bounds.Height * 0.5 - alignmentOffset);
					cursor.Advance();
				}
				double neededHeight = above + below;
				double alignmentY = layerTop + shift + above;
				cursor.Initialize();
				while (cursor.IsValid)
				{
					Vertex node2 = cursor.Node;
					// Center y is the line minus the offset, so a positive offset lifts the node
					// and its alignment point lands on the line.
					Point2 location = new Point2(graph.GetCenterX(node2), alignmentY - AlignmentDecorator.GetAlignmentOffset(node2));
					graph.SetCenter(node2, location.XCoord, location.YCoord);
					cursor.Advance();
				}
				// Accumulates how much taller the aligned layers have become than their original
				// span, so later layers are pushed below them.
				shift += neededHeight - (layerBottom - layerTop);
			}
		}

		/// <summary>
		/// Reads the offset from the node's own graph, so it returns 0 when that graph has no
		/// provider under NodeAlignmentPointKey.
		/// </summary>
		private static double GetAlignmentOffset(Vertex node)
		{
			ITypedAccessor accessor = node.Graph.GetDataProvider(AlignmentDecorator.NodeAlignmentPointKey);
			if (accessor == null)
			{
				return 0.0;
			}
			return accessor.GetDoubleValue(node);
		}

		/// <summary>
		/// The inner settings run first, and alignment then adjusts the y positions they produced.
		/// </summary>
		public virtual void ApplySettings(LayoutGraph graph, NodeList[] layers, ITypedAccessor layerData)
		{
			this.inner.ApplySettings(graph, layers, layerData);
			this.AlignLayers(graph, layers);
		}

		/// <summary>
		/// Write-only forwarders; the decorator keeps no copy of these values.
		/// </summary>
		public virtual IMutableStore DummyMap
		{
			set
			{
				this.inner.DummyMap = value;
			}
		}

		public virtual double MinimalEdgeDistance
		{
			set
			{
				this.inner.MinimalEdgeDistance = value;
			}
		}

		public virtual double MinimalLayerDistance
		{
			set
			{
				this.inner.MinimalLayerDistance = value;
			}
		}

		public virtual double MinimalMultiEdgeDistance
		{
			set
			{
				this.inner.MinimalMultiEdgeDistance = value;
			}
		}

		public virtual double MinimalNodeDistance
		{
			set
			{
				this.inner.MinimalNodeDistance = value;
			}
		}

		/// <summary>
		/// Returns minus half of the node's height. The node's graph is cast to LayoutGraph, so an
		/// item from any other graph type fails the cast.
		/// </summary>
		public sealed class NegativeHalfHeightProvider : DataProviderBase2
		{
			public override double GetDoubleValue(object item)
			{
				Vertex node = (Vertex)item;
				LayoutGraph graph = (LayoutGraph)(object)node.Graph;
				double num = graph.GetHeight(node);
				return -0.5 * num;
			}
		}

		/// <summary>
		/// Returns minus half of the node's width.
		/// </summary>
		public sealed class NegativeHalfWidthProvider : DataProviderBase2
		{
			public override double GetDoubleValue(object item)
			{
				Vertex node = (Vertex)item;
				LayoutGraph graph = (LayoutGraph)(object)node.Graph;
				double num = graph.GetWidth(node);
				return -0.5 * num;
			}
		}

		/// <summary>
		/// Performs the same computation as NegativeHalfWidthProvider.
		/// </summary>
		public sealed class NegativeHalfWidthAltProvider : DataProviderBase2
		{
			public override double GetDoubleValue(object item)
			{
				Vertex node = (Vertex)item;
				LayoutGraph graph = (LayoutGraph)(object)node.Graph;
				double num = graph.GetWidth(node);
				return -0.5 * num;
			}
		}

		/// <summary>
		/// Returns plus half of the node's height.
		/// </summary>
		public sealed class PositiveHalfHeightProvider : DataProviderBase2
		{
			public override double GetDoubleValue(object item)
			{
				Vertex node = (Vertex)item;
				LayoutGraph graph = (LayoutGraph)(object)node.Graph;
				double num = graph.GetHeight(node);
				return 0.5 * num;
			}
		}
	}

}

namespace Hierarchic.Layering {

	/// <summary>
	/// Assigns layers from the nodes' current vertical positions. Each node gets a band centered on
	/// it, of height 2 * halo + height * scale clamped to the min and max size. A band that starts
	/// below the running bottom of the current layer opens a new layer.
	/// </summary>
	internal class NodeBandAssigner : IDistanceCalculator, IRouter
	{
		private double scalingFactor = 1.0;

		/// <summary>
		/// Defaults to 0, so by default bands have no lower size limit.
		/// </summary>
		private double minimumNodeSize;

		/// <summary>
		/// Equal to double.MaxValue, so by default bands have no upper size limit.
		/// </summary>
		private double maximumNodeSize = 1.7976931348623157E+308;

		/// <summary>
		/// Added on both sides of the scaled node height when the band is sized.
		/// </summary>
		private double nodeHalo;

		public virtual double NodeScalingFactor
		{
			get
			{
				return this.scalingFactor;
			}
			set
			{
				if (value < 0.0)
				{
					throw new System.ArgumentException();
				}
				this.scalingFactor = value;
			}
		}

		public virtual double MaximumNodeSize
		{
			get
			{
				return this.maximumNodeSize;
			}
			set
			{
				if (value < 0.0)
				{
					throw new System.ArgumentException();
				}
				this.maximumNodeSize = value;
			}
		}

		public virtual double MinimumNodeSize
		{
			get
			{
				return this.minimumNodeSize;
			}
			set
			{
				if (this.maximumNodeSize < 0.0)
				{
					throw new System.ArgumentException();
				}
				this.minimumNodeSize = value;
			}
		}

	    public virtual double NodeHalo
		{
			get
			{
				return this.nodeHalo;
			}
			set
			{
				this.nodeHalo = value;
			}
		}

		/// <summary>
		/// Example with scale 1 and halo 0: A (y 0, h 30), B (y 20, h 30), C (y 100, h 20). A
		/// starts layer 0 with bottom 30. B's top 20 overlaps, so B joins and the bottom becomes
		/// 50. C's top 100 opens layer 1, and the method returns 2. An empty graph returns 0 and
		/// touches neither layerIds nor reversedEdges.
		/// </summary>
		public virtual int Measure(LayoutGraph graph, IMutableStore layerIds, EdgeList2 reversedEdges)
		{
			if (graph.Empty)
			{
				return 0;
			}
			Vertex[] array = graph.GetNodeArray();
			NodeBandAssigner.BandTopComparer comparer = new NodeBandAssigner.BandTopComparer(this, graph);
			ArraySorter.Sort(array, comparer);
			int layer = 0;
			// The first layer's bottom comes from the first node's actual bounds, not its band.
			double layerBottom = graph.GetY(array[0]) + graph.GetHeight(array[0]);
			layerIds.SetInt(array[0], 0);
			for (int i = 1; i < array.Length; i++)
			{
				Vertex node = array[i];
				double bandTop = this.GetBandTop(graph, node);
				double bandBottom = this.GetBandBottom(graph, node);
				if (bandTop > layerBottom)
				{
					layer++;
					layerBottom = bandBottom;
				}
				else if (bandBottom > layerBottom)
				{
					layerBottom = bandBottom;
				}
				layerIds.SetInt(node, layer);
			}
			// The edges that EdgeReversal.RemoveBackwardEdges returns for these ids are appended
			// to the caller's list.
			reversedEdges.AppendList(EdgeReversal.RemoveBackwardEdges(graph, layerIds));
			return layer + 1;
		}

		protected virtual double GetBandTop(LayoutGraph graph, Vertex node)
		{
			IRectangle bounds = graph.GetNodeLayout(node);
			// Example: height 30, halo 5, scale 1 gives a band of 40, so the band top is y - 5 and
			// the band bottom is y + 35.
			double val = System.Math.Max(this.minimumNodeSize, System.Math.Min(this.maximumNodeSize, this.nodeHalo * 2.0 + bounds.Height * this.scalingFactor));
			return bounds.Y + 0.5 * (bounds.Height - val);
		}

		protected virtual double GetBandBottom(LayoutGraph graph, Vertex node)
		{
			IRectangle bounds = graph.GetNodeLayout(node);
			double val = System.Math.Max(this.minimumNodeSize, System.Math.Min(this.maximumNodeSize, this.nodeHalo * 2.0 + bounds.Height * this.scalingFactor));
			return bounds.Y + 0.5 * (bounds.Height + val);
		}

		/// <summary>
		/// Delegates layering to a LegacyLayerer built around this instance.
		/// </summary>
		public virtual void Layer2(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			LegacyLayerer intermediateStep = new LegacyLayerer(this);
			intermediateStep.Layer2(graph, layers, lookup);
		}

		/// <summary>
		/// Orders nodes by ascending band top.
		/// </summary>
		private sealed class BandTopComparer : IComparer
		{
			private readonly LayoutGraph graph;
			private readonly NodeBandAssigner owner;

			public BandTopComparer(NodeBandAssigner owner, LayoutGraph graph)
			{
				this.owner = owner;
				this.graph = graph;
			}

			int IComparer.Compare(object x, object y)
			{
				// The difference is turned into -1, 0 or 1 instead of being cast to int, so
				// fractional differences still order correctly.
				double difference = this.owner.GetBandTop(this.graph, (Vertex)x) - this.owner.GetBandTop(this.graph, (Vertex)y);
				if (difference > 0.0)
				{
					return 1;
				}
				if (difference < 0.0)
				{
					return -1;
				}
				return 0;
			}
		}

	}
}

namespace Hierarchic.Layering {

	/// <summary>
	/// Assigns layers by breadth-first distance from a set of source nodes, then reverses every
	/// edge that points back to an earlier layer.
	/// </summary>
	internal class SourceFirstLayerer : IDistanceCalculator, IRouter
	{
		/// <summary>
		/// A fresh object instance, so only providers registered under this exact key are found.
		/// </summary>
		public static readonly object SourceNodeKey = new object();

		public virtual int Measure(LayoutGraph graph, IMutableStore layerIds, EdgeList2 list)
		{
			if (graph.Empty)
			{
				return 0;
			}
			ITypedAccessor sourceMarks = graph.GetDataProvider(SourceFirstLayerer.SourceNodeKey);
			NodeList sources = new NodeList();
			// Marked sources come from a bool provider under SourceNodeKey; with no provider or no
			// marked node, sources are chosen per connected component below.
			if (sourceMarks != null)
			{
				INodeCursor nodes = graph.GetNodeCursor();
				while (nodes.IsValid)
				{
					if (sourceMarks.GetBoolValue(nodes.Node))
					{
						sources.Add(nodes.Node);
					}
					nodes.Advance();
				}
			}
			if (sources.Empty)
			{
				NodeList[] array = ComponentAlgorithms.ConnectedComponents(graph);
				for (int i = 0; i < array.Length; i++)
				{
					NodeList component = array[i];
					bool hasSource = false;
					INodeCursor cursor = component.GetNodeCursor();
					while (cursor.IsValid)
					{
						if (cursor.Node.InDegree == 0)
						{
							sources.Add(cursor.Node);
							hasSource = true;
						}
						cursor.Advance();
					}
					// A component with no in-degree-0 node (every node has an incoming edge)
					// starts from its first node, so every component gets at least one source.
					if (!hasSource)
					{
						sources.Add(component.GetFirstNode());
					}
				}
			}
			// The returned array has one entry per layer, and its length is the method's result.
			NodeList[] result = BreadthFirstLayers.ComputeLayers(graph, sources, layerIds);
			list.Clear();
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				// Only edges from a higher to a lower layer are reversed; edges within one layer
				// stay as they are. Each reversed edge is pushed to the front of the cleared list.
				if (layerIds.GetIntValue(edge.Source) > layerIds.GetIntValue(edge.Target))
				{
					list.PushFirst(edge);
					graph.ReverseEdge(edge);
				}
				edges.Advance();
			}
			return result.Length;
		}

		/// <summary>
		/// Delegates layering to a LegacyLayerer built around this instance.
		/// </summary>
		public virtual void Layer2(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			LegacyLayerer intermediateStep = new LegacyLayerer(this);
			intermediateStep.Layer2(graph, layers, lookup);
		}
	}
}
