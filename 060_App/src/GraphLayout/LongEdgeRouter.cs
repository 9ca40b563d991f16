using System;

namespace GraphLayout {
	/// <summary>
	/// Splits edges that span several layers into chains of helper nodes and
	/// joins them again.
	/// </summary>
    internal sealed class LongEdgeRouter {

        /// <summary>
        /// For each edge that spans more than one layer, insert helper nodes to
        /// ensure that only edges of length one remain.
        /// </summary>
        /// <param name="graph">the graph to operate on</param>
        /// <param name="lookup">the data used for the computed layout</param>
		public void SplitLongEdges(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor) {
			// Takes a snapshot of the edges, because splitting removes and adds edges during the
			// loop.
			foreach (GraphAlgorithms.Edge edge in graph.GetEdgeArray()) {
				App.Grid.Layout.INodeDescriptor sourceData = lookup.GetNodeInfo(edge.Source);
				App.Grid.Layout.INodeDescriptor targetData = lookup.GetNodeInfo(edge.Target);
				
				// Only edges pointing to a later layer by more than one are split. Edges within a
				// layer and edges pointing backwards are left as they are.
				if (targetData.Layer - sourceData.Layer > 1) {
					this.CreateDummyChain(graph, edge, layers, lookup, editor, false);
				}
			}
		}

		/// <summary>
		/// Removes helper nodes from the graph, restoring their original edges with
		/// the path points collected along the helper chain.
		/// </summary>
		/// <param name="graph">the input graph</param>
		/// <param name="lookup">the data to use</param>
        public void RestoreEdgePaths(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup) {

			GraphAlgorithms.INodeCursor nit = graph.GetNodeCursor();
			while (nit.IsValid) {
				GraphAlgorithms.Vertex node = nit.Node;
				App.Grid.Layout.INodeDescriptor nodeData = lookup.GetNodeInfo(node);
				// A chain is handled once. After its original edge is restored, its other helpers
				// fail the Contains check.
				if (nodeData.Type == App.Grid.Layout.NodeKind.Bend && !graph.Contains(nodeData.AssociatedEdge)) {

					GraphAlgorithms.Vertex previousHelper = node.FirstInEdge.Source;
					// Walks back to the first helper of the chain so that points are collected in
					// path order.
					while (lookup.GetNodeInfo(previousHelper).Type == App.Grid.Layout.NodeKind.Bend) {
						// find first dummy
						node = previousHelper;
						previousHelper = node.FirstInEdge.Source;
					}

					// restore the original edge
					graph.AddEdgeSilently(nodeData.AssociatedEdge);

					GraphAlgorithms.Edge edge = node.FirstInEdge;
					GraphAlgorithms.ObjectLinkedList bends = new GraphAlgorithms.ObjectLinkedList();

					while (lookup.GetNodeInfo(edge.Target).Type == App.Grid.Layout.NodeKind.Bend) {
						
	                    App.Geometry.Point2 pos = graph.GetSourcePointAbs(edge);
						
						bends.Add(pos);
						bends.AppendList(graph.GetPointList(edge));						
						App.Geometry.Point2 pos2 = graph.GetTargetPointAbs(edge);
						// The target point is added only when it differs from the source point,
						// which avoids a duplicate point where the ports meet.
						if (!pos2.Equals(pos)) {
							bends.Add(pos2);
						}
						
						edge = edge.Target.FirstOutEdge;
					}
					// The loop stops at the edge into the real target, so that last segment is
					// added here.
					App.Geometry.Point2 pos3 = graph.GetSourcePointAbs(edge);
					bends.Add(pos3);
					bends.AppendList(graph.GetPointList(edge));						
					App.Geometry.Point2 pos4 = graph.GetTargetPointAbs(edge);
					if (!pos4.Equals(pos3)) {
						bends.Add(pos4);
					}

					graph.SetPath(nodeData.AssociatedEdge, bends);
				}
				nit.Advance();
			}

			// Helpers are removed in a second pass, because the first pass walks chains through
			// helpers that may come later in node order.
			GraphAlgorithms.INodeCursor nit2 = graph.GetNodeCursor();
			while(nit2.IsValid) {
				if (lookup.GetNodeInfo(nit2.Node).Type == App.Grid.Layout.NodeKind.Bend) {
					graph.RemoveNode(nit2.Node);	
				}
				nit2.Advance();
			}
		}

		/// <summary>
		/// Removes the given helper node, joining its incoming and outgoing edge
		/// into one edge that keeps all points of both.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="node">the helper node</param>
		public void MergeNodeEdges(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, GraphAlgorithms.Vertex node, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor) {

	        // rearrange edges
			GraphAlgorithms.Edge firstInEdge = node.FirstInEdge;
			GraphAlgorithms.Edge firstOutEdge = node.FirstOutEdge;

	        // transfer bends of both edges to one common list
			App.Maps.IPathLayout bl = graph.GetEdgeLayout(firstInEdge);
			App.Maps.IPathLayout bl2 = graph.GetEdgeLayout(firstOutEdge);
			// The in-port and out-port of the helper become bends of the merged edge. The out-port
			// is added only if it lies elsewhere. The outgoing edge's bends follow, and then its
			// target point.
			App.Geometry.Point2 pos = graph.GetTargetPointAbs(firstInEdge);
	        // add inportPos
			bl.AddPoint(pos.XCoord, pos.YCoord);
			
			App.Geometry.Point2 pos2 = graph.GetSourcePointAbs(firstOutEdge);
			if (pos2.XCoord != pos.XCoord || pos2.YCoord != pos.YCoord) {
	            // add outPort if unequal to inPort
				bl.AddPoint(pos2.XCoord, pos2.YCoord); 
			}
			for (int i = 0; i < bl2.GetPointCount(); i++) {
	            // add remaining bends
				App.Geometry.Point2 bend = bl2.GetPoint(i);
				bl.AddPoint(bend.XCoord, bend.YCoord);
			}
			bl.TargetPoint = bl2.TargetPoint;
	
	        // reconnect edges
			graph.SetEdgeEnds(firstInEdge, firstInEdge.Source, firstOutEdge.Target);
			
	        // delete edge
			graph.RemoveEdge(firstOutEdge);
	
	        // delete helper node
			graph.RemoveNode(node);
		}

		/// <summary>
		/// Inserts helper nodes for an edge that spans more than one layer.
		/// </summary>
		/// <param name="graph">the graph which contains the edge</param>
		/// <param name="edge">the edge which connects the layers</param>
		/// <param name="layers">the current layer assignment</param>
		/// <param name="lookup">the data used for the computed layout</param>
		/// <param name="asGroup">true if the created edges should be collected and returned</param>
		/// <returns>the created edges, or null if none are collected</returns>
		public GraphAlgorithms.EdgeList2 CreateDummyChain(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor,
			Boolean asGroup) {
			App.Grid.Layout.INodeDescriptor sourceData = lookup.GetNodeInfo(edge.Source);
			App.Grid.Layout.INodeDescriptor targetData = lookup.GetNodeInfo(edge.Target);
	
			// A span of one layer or less needs no helpers, so nothing is changed and null is
			// returned.
			if ((sourceData.Layer + 1) >= targetData.Layer) {
				return null;
			}
			
	        GraphAlgorithms.EdgeList2 tunnelEdges = null;
	        if (asGroup) {
	            tunnelEdges = new GraphAlgorithms.EdgeList2();
	        }
			GraphAlgorithms.Vertex src = edge.Source;
			// Creates one helper per intermediate layer. For example, an edge from layer 1 to
			// layer 6 gets helpers in layers 2 to 5, for 4 helpers and 5 edges.
			for (int i = sourceData.Layer + 1; i < targetData.Layer; i++) {
				// create dummy and insert into layer
				GraphAlgorithms.Vertex dummy = editor.CreateEdgeNode(layers.GetLayer(i), edge);
	            // create new lhs connecting edge
				GraphAlgorithms.Edge lhs = editor.CreateEdge(src, dummy, edge, src == edge.Source, false);
	            if(tunnelEdges != null) {
	                tunnelEdges.AddLast(lhs);
	            }
				
	            // let the src be the source of the new edge
				src = dummy;
			}
	        // connect last node and target
			GraphAlgorithms.Edge rhs = editor.CreateEdge(src, edge.Target,
					edge, false, true);
            if(tunnelEdges != null) {
                tunnelEdges.AddLast(rhs);
            }
			
	        // delete old edge
			if (graph.Contains(edge)) {
				graph.RemoveEdgeSilently(edge);
			}
	
			return tunnelEdges;
		}
	}
}
