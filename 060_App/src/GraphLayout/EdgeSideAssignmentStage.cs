/*
 * After the wrapped step runs, makes each backward edge leave its source from the south side and
 * enter its target from the north side. A backward edge is one whose source lies in a later layer
 * than its target. Layer indices are gathered first, then each non-self-loop edge is checked, and
 * ends already constrained to a specific side are left as they are.
 */
namespace GraphLayout
{
	internal class EdgeSideAssignmentStage : App.Grid.Layout.IRouteStep
	{
		/// <summary>
		/// Wrapped step; when null, Execute only assigns sides and Finish does nothing.
		/// </summary>
		internal App.Grid.Layout.IRouteStep inner;
		[System.Runtime.CompilerServices.SpecialName]
		public virtual App.Grid.Layout.IRouteStep Inner() => inner;
		internal EdgeSideAssignmentStage(App.Grid.Layout.IRouteStep innerStep)
		{
			this.inner = innerStep;
		}
		public virtual void Execute(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor)
		{
			if (this.inner != null)
			{
				this.inner.Execute(graph, layers, lookup, editor);
			}
			GraphLayout.EdgeSideAssignmentStage.AssignBackEdgeSides(graph, layers, lookup, editor);
		}
		public virtual void Finish(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor)
		{
			if (this.inner != null)
			{
				this.inner.Finish(graph, layers, lookup, editor);
				return;
			}
		}
		private static void AssignBackEdgeSides(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor)
		{
			GraphAlgorithms.IMutableStore layerIndex = Algorithms.MapFactory.CreateDefaultNodeMap();
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				App.Grid.Layout.ILayerList layer = layers.GetLayer(i);
				GraphAlgorithms.INodeCursor layerNodes = layer.List.GetNodeCursor();
				while (layerNodes.IsValid)
				{
					GraphAlgorithms.Vertex node = layerNodes.Node;
					layerIndex.SetInt(node, i);
					layerNodes.Advance();
				}
			}
			// One south and one north side object are shared by every descriptor created below.
			App.Maps.PortSide sourceSide = App.Maps.PortSide.ForSide(App.Maps.SideKind.South);
			App.Maps.PortSide targetSide = App.Maps.PortSide.ForSide(App.Maps.SideKind.North);
			GraphAlgorithms.IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				GraphAlgorithms.Edge edge = edges.Edge;
				App.Grid.Layout.IEdgeDescriptor info = lookup.GetEdgeInfo(edge);
				if (!edge.SelfLoop && GraphLayout.EdgeSideAssignmentStage.IsBackward(edge, layerIndex))
				{
					// An end is free when it has no constraint or one that allows any side. Each
					// free end gets its own descriptor, true paired with the source side and false
					// with the target side.
					if (info.SourcePortConstraint == null || info.SourcePortConstraint.AtAnySide)
					{
						editor.CreatePortEdgeDescriptor(edge, true, sourceSide);
					}
					if (info.TargetPortConstraint == null || info.TargetPortConstraint.AtAnySide)
					{
						editor.CreatePortEdgeDescriptor(edge, false, targetSide);
					}
				}
				edges.Advance();
			}
		}
		/// <summary>
		/// Edges within one layer are not backward, so they keep their ports.
		/// </summary>
		private static bool IsBackward(GraphAlgorithms.Edge edge, GraphAlgorithms.IMutableStore layerIndex)
		{
			return layerIndex.GetIntValue(edge.Source) > layerIndex.GetIntValue(edge.Target);
		}
	}
}
