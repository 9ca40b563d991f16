/*
 * Wraps a core layout step so that it runs on a graph with chosen edges reversed, then restores
 * their direction. Edges flagged true in the ReverseEdgesKey provider are reversed, or every edge
 * when that provider is absent. Apply first swaps the source and target port constraints and group
 * ids of those edges. It then reverses the edges with ReverseCandidateEdges, runs the core,
 * reverses them back and reinstalls the caller's original providers. OrientTreeFromRoot fills such
 * a flag set so that edges point away from a root.
 */
using System;
using Algorithms;
using App.Geometry;
using GraphAlgorithms;
using GraphLayout;
using zaldaNia.yFiles.Util;

namespace App.Maps {
	internal class EdgeReversalStage : LayoutStageBase {
		public static readonly object ReverseEdgesKey = "y.layout.EdgeReversalStage.REVERSE_EDGES_DPKEY";

		public EdgeReversalStage() : this(null)
		{
		}

		public EdgeReversalStage(ILayoutStep core) : base(core)
		{
		}

		public override bool TryApply(LayoutGraph graph)
		{
			// Reports only whether the core step can run; the stage adds no precondition of its
			// own.
			return this.CanLayoutCore(graph);
		}

		public override void Apply(LayoutGraph graph)
		{
			ITypedAccessor sourcePorts = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
			ITypedAccessor targetPorts = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
			ITypedAccessor sourceGroups = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			ITypedAccessor targetGroups = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey);
			// The originals are removed here and kept in locals so they can be put back after the
			// core layout, whatever the swap below installs.
			graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintKey);
			graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintKey);
			graph.RemoveDataProvider(PortConstraintKeys.SourceGroupIdKey);
			graph.RemoveDataProvider(PortConstraintKeys.TargetGroupIdKey);
			ITypedAccessor reverseEdges = graph.GetDataProvider(EdgeReversalStage.ReverseEdgesKey);
			if (reverseEdges != null)
			{
				// Per-edge copies: flagged edges have their source and target entries exchanged
				// and the others keep theirs, so each constraint stays with the same physical end
				// after reversal.
				HashMap newSourcePorts = new HashMap();
				HashMap newTargetPorts = new HashMap();
				HashMap newSourceGroups = new HashMap();
				HashMap newTargetGroups = new HashMap();
				IEdgeCursor cursor = graph.GetEdgeCursor();
				while (cursor.IsValid)
				{
					Edge edge = cursor.Edge;
					if (reverseEdges.GetBoolValue(edge))
					{
						EdgeReversalStage.CopyValue(edge, sourcePorts, newTargetPorts);
						EdgeReversalStage.CopyValue(edge, targetPorts, newSourcePorts);
						EdgeReversalStage.CopyValue(edge, sourceGroups, newTargetGroups);
						EdgeReversalStage.CopyValue(edge, targetGroups, newSourceGroups);
					}
					else
					{
						EdgeReversalStage.CopyValue(edge, sourcePorts, newSourcePorts);
						EdgeReversalStage.CopyValue(edge, targetPorts, newTargetPorts);
						EdgeReversalStage.CopyValue(edge, sourceGroups, newSourceGroups);
						EdgeReversalStage.CopyValue(edge, targetGroups, newTargetGroups);
					}
					cursor.Advance();
				}
				// A new map is registered only if it received an entry, so a key with no values
				// stays unset for the core.
				if (!newSourcePorts.Empty)
				{
					graph.SetDataProvider(PortConstraintKeys.SourcePortConstraintKey, MapFactory.AdaptWritableNodeMap(newSourcePorts));
				}
				if (!newTargetPorts.Empty)
				{
					graph.SetDataProvider(PortConstraintKeys.TargetPortConstraintKey, MapFactory.AdaptWritableNodeMap(newTargetPorts));
				}
				if (!newSourceGroups.Empty)
				{
					graph.SetDataProvider(PortConstraintKeys.SourceGroupIdKey, MapFactory.AdaptWritableNodeMap(newSourceGroups));
				}
				if (!newTargetGroups.Empty)
				{
					graph.SetDataProvider(PortConstraintKeys.TargetGroupIdKey, MapFactory.AdaptWritableNodeMap(newTargetGroups));
				}
			}
			else
			{
				// Without a flag provider every edge is reversed, so whole providers are exchanged
				// instead of copied.
				if (sourcePorts != null)
				{
					graph.SetDataProvider(PortConstraintKeys.TargetPortConstraintKey, sourcePorts);
				}
				if (targetPorts != null)
				{
					graph.SetDataProvider(PortConstraintKeys.SourcePortConstraintKey, targetPorts);
				}
				if (sourceGroups != null)
				{
					graph.SetDataProvider(PortConstraintKeys.TargetGroupIdKey, sourceGroups);
				}
				if (targetGroups != null)
				{
					graph.SetDataProvider(PortConstraintKeys.SourceGroupIdKey, targetGroups);
				}
			}
			// Reversal happens after the constraint swap and is undone before the originals
			// return. The second call relies on the same flags to pick the same edges.
			this.ReverseCandidateEdges(graph);
			this.LayoutCore(graph);
			this.ReverseCandidateEdges(graph);
			// Drops the swapped providers, including any that only this stage installed, before
			// restoring those the caller had.
			graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintKey);
			graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintKey);
			graph.RemoveDataProvider(PortConstraintKeys.SourceGroupIdKey);
			graph.RemoveDataProvider(PortConstraintKeys.TargetGroupIdKey);
			if (sourcePorts != null)
			{
				graph.SetDataProvider(PortConstraintKeys.SourcePortConstraintKey, sourcePorts);
			}
			if (targetPorts != null)
			{
				graph.SetDataProvider(PortConstraintKeys.TargetPortConstraintKey, targetPorts);
			}
			if (sourceGroups != null)
			{
				graph.SetDataProvider(PortConstraintKeys.SourceGroupIdKey, sourceGroups);
			}
			if (targetGroups != null)
			{
				graph.SetDataProvider(PortConstraintKeys.TargetGroupIdKey, targetGroups);
			}
		}

		public virtual void ReverseCandidateEdges(LayoutGraph graph)
		{
			ITypedAccessor reverseEdges = graph.GetDataProvider(EdgeReversalStage.ReverseEdgesKey);
			if (reverseEdges == null)
			{
				for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
				{
					this.ReverseEdge(graph, cursor.Edge);
				}
			}
			else
			{
				for (IEdgeCursor cursor2 = graph.GetEdgeCursor(); cursor2.IsValid; cursor2.Advance())
				{
					if (reverseEdges.GetBoolValue(cursor2.Edge))
					{
						this.ReverseEdge(graph, cursor2.Edge);
					}
				}
			}
		}

		public virtual void ReverseEdge(LayoutGraph graph, Edge edge)
		{
			// Label boxes are captured before reversal because each label's parameter is derived
			// from the edge's source and target. After the ends are swapped and the path is
			// reversed, each parameter is rebuilt from its saved box, so the label keeps its
			// absolute position.
			IEdgeLabelHolder[] labels = graph.GetEdgeLabels(edge);
			Rectangle2[] boxes = new Rectangle2[labels.Length];
			for (int i = 0; i < labels.Length; i++)
			{
				boxes[i] = labels[i].Box;
			}
			graph.ReverseEdge(edge);
			LayoutUtilities.ReverseEdgePath(graph.GetEdgeLayout(edge));
			for (int j = 0; j < labels.Length; j++)
			{
				labels[j].ModelParameter = labels[j].LabelModel.CreateModelParameter(boxes[j], graph.GetEdgeLayout(edge), graph.GetNodeLayout(edge.Source), graph.GetNodeLayout(edge.Target));
			}
		}

		public static void OrientTreeFromRoot(LayoutGraph graph, Vertex root, IPropertySetter reversedEdges)
		{
			// The root must be a node of this graph; otherwise an ArgumentException is thrown.
			if (root != null && root.Graph == graph)
			{
				// Holds each node's breadth-first layer measured from the root, in a fresh map
				// initialised to zero.
				IMutableStore layers = MapFactory.NodeMapFromInts(new int[graph.NodeCount]);
				BreadthFirstLayers.ComputeLayers(graph, new NodeList(root), false, layers);
				// The depth-first walk ignores edge direction. An edge whose source lies in a
				// deeper layer than its target points toward the root and is flagged for reversal.
				// Example: with root r in layer 0, edge b→r with b in layer 1 is flagged, while
				// r→b and edges between nodes of equal layer are not.
				DepthFirstVisitor visitor = new EdgeReversalStage.DirectionalReverser(layers, reversedEdges);
				visitor.DirectedMode = false;
				visitor.LookFurtherMode = false;
				visitor.RunFrom(graph, root);
			}
			else
			{
				throw new ArgumentException("Root node does not belong to graph");
			}
		}

		private static void CopyValue(Edge edge, ITypedAccessor source, IMap target)
		{
			// Absent providers and null values are skipped and leave no entry in the target map.
			if (source != null)
			{
				object obj = source.GetValue(edge);
				if (obj != null)
				{
					target.Put(edge, obj);
				}
			}
		}

		private sealed class DirectionalReverser : DepthFirstVisitor
		{
			private readonly IMutableStore layers;

			private readonly IPropertySetter reversedEdges;

			public DirectionalReverser(IMutableStore layers, IPropertySetter reversedEdges)
			{
				this.layers = layers;
				this.reversedEdges = reversedEdges;
			}

			protected override void OnEdgeTraversed(Edge edge, Vertex node, bool isTreeEdge)
			{
				if (this.layers.GetIntValue(edge.Source) > this.layers.GetIntValue(edge.Target))
				{
					this.reversedEdges.SetFlag(edge, true);
				}
			}
		}
	}
}
