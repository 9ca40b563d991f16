/*
 * Copies a layout graph into a new GraphBuilder, keeping node bounds, edge paths and copies of
 * labels, and falls back to a DefaultGraphCopier when the source is not a LayoutGraph. The nested
 * builder wraps a copy factory and also carries group flags and node ids across. OnBeginCopy finds
 * or creates the target maps, OnCopyNode fills them per node, and OnEndCopy points each copied
 * node's parent id at its copied parent. OnCopyNode uses fields that OnBeginCopy sets, and
 * OnEndCopy clears them, so the hooks must run in that order within one copy.
 */
using GraphLayout;
using GraphAlgorithms;
using Ranking;
using Algorithms;
using App.Geometry;
using zaldaNia.yFiles.Util;

namespace App.Maps
{
	internal class LabelAwareGraphFactory : GraphCopier.ICopyFactory
	{
		public class LabelAwareGraphBuilder : GraphCopier.DelegatingCopyFactory
		{
			/// <summary>
			/// These are the source-graph providers and target-graph maps for the group flag, node
			/// id and parent node id; they stay set only for the duration of one copy.
			/// </summary>
			private ITypedAccessor groupData;

			private ITypedAccessor nodeIdData;

			private ITypedAccessor parentNodeIdData;

			private IBackingMap groupMap;

			private IBackingMap nodeIdMap;

			private IBackingMap parentNodeIdMap;

			public LabelAwareGraphBuilder()
				: this(new LabelAwareGraphFactory())
			{
			}

			public LabelAwareGraphBuilder(GraphCopier.ICopyFactory delegatingFactory)
				: base(delegatingFactory)
			{
			}

			protected override void OnBeginCopy(Graph2 g, Graph2 newGraph)
			{
				base.OnBeginCopy(g, newGraph);
				groupData = g.GetDataProvider(DataKeys.GroupDpKey);
				nodeIdData = g.GetDataProvider(DataKeys.NodeIdDpKey);
				parentNodeIdData = g.GetDataProvider(DataKeys.ParentNodeIdDpKey);
				// Unless all three source providers exist, the maps stay unset, so node copying
				// and the end pass skip the id work entirely.
				if (groupData == null || nodeIdData == null || parentNodeIdData == null)
				{
					return;
				}
				groupMap = (IBackingMap)newGraph.GetDataProvider(DataKeys.GroupDpKey);
				nodeIdMap = (IBackingMap)newGraph.GetDataProvider(DataKeys.NodeIdDpKey);
				parentNodeIdMap = (IBackingMap)newGraph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
				// Maps the target graph already has are reused; new node maps are registered only
				// for the missing ones.
				if (groupMap == null)
				{
					newGraph.SetDataProvider(DataKeys.GroupDpKey, groupMap = newGraph.CreateNodeMap());
				}
				if (nodeIdMap == null)
				{
					newGraph.SetDataProvider(DataKeys.NodeIdDpKey, nodeIdMap = newGraph.CreateNodeMap());
				}
				if (parentNodeIdMap == null)
				{
					newGraph.SetDataProvider(DataKeys.ParentNodeIdDpKey, parentNodeIdMap = newGraph.CreateNodeMap());
				}
			}

			protected override void OnEndCopy(Graph2 g1, Graph2 g2, IMap nodeMap, IMap edgeMap)
			{
				base.OnEndCopy(g1, g2, nodeMap, edgeMap);
				if (nodeIdMap != null)
				{
					// An index from id to original node is built first, so that each child's
					// parent id can be resolved to its parent node.
					HashMap idToNode = new HashMap();
					HashMap nodeToParent = new HashMap();
					INodeCursor nodeCursor = g1.GetNodeCursor();
					while (nodeCursor.IsValid)
					{
						Vertex node = nodeCursor.Node;
						idToNode.Put(nodeIdData.GetValue(node), node);
						nodeCursor.Advance();
					}
					INodeCursor parentCursor = g1.GetNodeCursor();
					while (parentCursor.IsValid)
					{
						Vertex child = parentCursor.Node;
						object key = parentNodeIdData.GetValue(child);
						// The keys are the copies of the children; the values are the original
						// parents, which are mapped to their copies below.
						nodeToParent.Put(nodeMap.Get(child), idToNode.Get(key));
						parentCursor.Advance();
					}
					INodeCursor targetCursor = g2.GetNodeCursor();
					while (targetCursor.IsValid)
					{
						Vertex targetNode = targetCursor.Node;
						// The lookup uses a target node as the key; nodeToParent is keyed by the
						// copied nodes.
						Vertex parent = (Vertex)nodeToParent.Get(targetNode);
						// A null parent means no parent was found for this node, so it gets no
						// parent id.
						if (parent != null)
						{
							Vertex copiedParent = (Vertex)nodeMap.Get(parent);
							// Stores the copied parent's new id, so parent ids in the copy refer
							// to ids in the copy.
							parentNodeIdMap.SetObject(targetNode, nodeIdMap.GetValue(copiedParent));
						}
						targetCursor.Advance();
					}
				}
				// Clearing the fields makes a later copy without these providers skip the id work
				// instead of reusing stale maps.
				groupMap = (nodeIdMap = (parentNodeIdMap = null));
				groupData = (nodeIdData = (parentNodeIdData = null));
			}

			protected override void OnCopyNode(Vertex v, Vertex targetNode)
			{
				base.OnCopyNode(v, targetNode);
				if (nodeIdData != null && nodeIdMap != null)
				{
					object key = nodeIdData.GetValue(v);
					// By default the new id is the target node itself, as returned by
					// ConvertNodeId; subclasses can return another id.
					nodeIdMap.SetObject(targetNode, ConvertNodeId(key, targetNode));
					groupMap.SetBool(targetNode, groupData.GetBoolValue(v));
				}
			}

			protected virtual object ConvertNodeId(object nodeId, Vertex node)
			{
				return node;
			}
		}

		/// <summary>
		/// Handles node and edge creation for source graphs that are not LayoutGraphs.
		/// </summary>
		private static readonly GraphCopier.ICopyFactory defaultFactory;

		/// <summary>
		/// A LayoutGraph source requires the target to be a LayoutGraph too, because the factory is
		/// cast to one.
		/// </summary>
		public virtual Vertex CreateNode(Graph2 factory, Vertex v)
		{
			Graph2 graph = v.Graph;
			if (graph is LayoutGraph)
			{
				LayoutGraph g = (LayoutGraph)graph;
				IRectangle nodeLayout = g.GetNodeLayout(v);
				Vertex newNode = factory.CreateNode();
				LayoutGraph targetGraph = (LayoutGraph)factory;
				IRectangle newNodeLayout = targetGraph.GetNodeLayout(newNode);
				newNodeLayout.SetSize(nodeLayout.Width, nodeLayout.Height);
				newNodeLayout.SetLocation(nodeLayout.X, nodeLayout.Y);
				CopyNodeLabels(g, v, targetGraph, newNode);
				return newNode;
			}
			return defaultFactory.CreateNode(factory, v);
		}

		protected virtual void CopyNodeLabels(LayoutGraph g, Vertex v, LayoutGraph targetGraph, Vertex targetNode)
		{
			// Labels are copied only into a GraphBuilder target; any other target graph gets no
			// labels.
			if (targetGraph is GraphBuilder)
			{
				ILabelHolder[] labels = g.GetNodeLabels(v);
				GraphBuilder builder = (GraphBuilder)targetGraph;
				ILabelHolder[] copies = new ILabelHolder[labels.Length];
				for (int i = 0; i < labels.Length; i++)
				{
					ILabelHolder label = labels[i];
					copies[i] = CopyNodeLabel(label);
				}
				builder.SetNodePorts(targetNode, copies);
			}
		}

		protected virtual ILabelHolder CopyNodeLabel(ILabelHolder label)
		{
			LabelOwner copy = new LabelOwner();
			copy.LabelModel = label.LabelModel;
			copy.ModelParameter = label.ModelParameter;
			copy.Box = label.Box;
			return copy;
		}

		public virtual Edge CreateEdge(Graph2 factory, Vertex sn, Vertex tn, Edge e)
		{
			Graph2 graph = e.Graph;
			if (graph is LayoutGraph)
			{
				LayoutGraph targetGraph = (LayoutGraph)factory;
				Edge newEdge = targetGraph.CreateEdge(sn, tn);
				IPathLayout pathLayout = targetGraph.GetEdgeLayout(newEdge);
				LayoutGraph sourceGraph = (LayoutGraph)graph;
				IPathLayout sourcePathLayout = sourceGraph.GetEdgeLayout(e);
				// Copies both end points and then every bend in order, so the new path matches the
				// source path.
				pathLayout.SourcePoint = sourcePathLayout.SourcePoint;
				pathLayout.TargetPoint = sourcePathLayout.TargetPoint;
				for (int i = 0; i < sourcePathLayout.GetPointCount(); i++)
				{
					Point2 point = sourcePathLayout.GetPoint(i);
					pathLayout.AddPoint(point.X, point.Y);
				}
				CopyEdgeLabels(sourceGraph, e, targetGraph, newEdge);
				return newEdge;
			}
			return defaultFactory.CreateEdge(factory, sn, tn, e);
		}

		/// <summary>
		/// Returning a GraphBuilder is what lets the label-copy methods take effect on graphs this
		/// factory creates.
		/// </summary>
		public virtual Graph2 CreateGraph()
		{
			return new GraphBuilder();
		}

		protected virtual void CopyEdgeLabels(LayoutGraph g, Edge e, LayoutGraph targetGraph, Edge targetEdge)
		{
			if (targetGraph is GraphBuilder)
			{
				IEdgeLabelHolder[] labels = g.GetEdgeLabels(e);
				GraphBuilder builder = (GraphBuilder)targetGraph;
				IEdgeLabelHolder[] copies = new IEdgeLabelHolder[labels.Length];
				for (int i = 0; i < labels.Length; i++)
				{
					IEdgeLabelHolder label = labels[i];
					copies[i] = CopyEdgeLabel(label);
				}
				builder.SetEdgeBends(targetEdge, copies);
			}
		}

		protected virtual IEdgeLabelHolder CopyEdgeLabel(IEdgeLabelHolder label)
		{
			EdgeLabelSlot copy = new EdgeLabelSlot();
			copy.EdgeLabelModel = label.LabelModel;
			copy.ModelParameter = label.ModelParameter;
			copy.PreferredPlacement = label.PreferredPlacement;
			copy.Box = label.Box;
			return copy;
		}

		public virtual void BeginCopy(Graph2 g, Graph2 newGraph)
		{
		}

		public virtual void CopyMappings(Graph2 g, Graph2 targetGraph, IMap nodeMap, IMap edgeMap)
		{
		}

		static LabelAwareGraphFactory()
		{
			defaultFactory = new DefaultGraphCopier();
		}
	}
}
