/*
 * Assigns every node of a graph to a layer through the configured router and then reverses each
 * edge that points from a higher layer to a lower one. Measure builds a temporary node lookup in
 * which each node holds a plain LayoutNodeInfo, and passes it with an empty LayerList to the
 * router. It then copies each layered node's layer index into the caller's map, reverses the
 * offending edges, records them, and returns the layer count. The nested classes provide the node
 * descriptors, the lookup and the layer collection that the router fills. LayerEntry.Add binds a
 * node's descriptor to its layer and position, and layer indices are recomputed lazily after
 * insertions or removals in the middle of the list.
 */
using System;
using Algorithms;
using App.Geometry;
using App.Grid.Layout;
using App.Maps;
using Collections;
using GraphAlgorithms;
using Hierarchic.Layering;

namespace GraphLayout
{
	internal class FeedbackEdgeReverser : IDistanceCalculator
	{
		/// <summary>
		/// Never null: the constructor and SetRouter both reject null.
		/// </summary>
		private IRouter router;

		public FeedbackEdgeReverser(IRouter router)
		{
			if (router == null)
			{
				throw new System.ArgumentNullException();
			}
			this.router = router;
		}

		public virtual int Measure(LayoutGraph graph, IMutableStore layerMap, EdgeList2 reversedEdges)
		{
			// Node descriptors live in nodeStore; the lookup reads both stores and casts the
			// stored objects to the descriptor interfaces.
			IMutableStore nodeStore = MapFactory.CreateDefaultNodeMap();
			IMutablePropertyStore edgeStore = MapFactory.CreateDefaultWritableNodeMap();
			App.Grid.Layout.INodeLookup lookup = new LayoutDataProvider(nodeStore, edgeStore);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				// Every node needs a descriptor before layering, because LayerEntry.Add casts it
				// to IMutableNodeInfo to bind layer and position; a null hint becomes the default
				// hint.
				nodeStore.SetObject(node, new LayoutNodeInfo(null, null, null));
				nodeCursor.Advance();
			}
			ILayerCollection layers = new LayerList(lookup);
			// The router fills the empty layer collection; the layer index of each node is taken
			// from its position in that collection afterwards.
			this.router.Layer2(graph, layers, lookup);
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				INodeCursor layerCursor = layer.List.GetNodeCursor();
				while (layerCursor.IsValid)
				{
					Vertex layerNode = layerCursor.Node;
					layerMap.SetInt(layerNode, i);
					layerCursor.Advance();
				}
			}
			// Cleared first so that the list holds only the edges reversed by this call.
			reversedEdges.Clear();
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				// Only edges whose source layer is strictly greater are reversed, e.g. source in
				// layer 3 and target in layer 1; edges within one layer stay as they are.
				if (layerMap.GetIntValue(edge.Source) > layerMap.GetIntValue(edge.Target))
				{
					graph.ReverseEdge(edge);
					reversedEdges.Add(edge);
				}
				edgeCursor.Advance();
			}
			// Number of layers the router produced.
			return layers.GetLayerCount();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual IRouter GetRouter()
		{
			return router;
		}

		/// <summary>
		/// Rejects null with an ArgumentException, unlike the constructor, which throws
		/// ArgumentNullException.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetRouter(IRouter value)
		{
			if (value == null)
			{
				throw new System.ArgumentException("null");
			}
			router = value;
		}

		/// <summary>
		/// Default descriptor: edge and node association calls and edge-cell changes throw
		/// NotSupportedException, group and side-line queries return null or 0, and layer and
		/// position come from BindLayerEntry and SetPosition.
		/// </summary>
		internal abstract class LayoutNodeInfoBase : IMutableNodeInfo
		{
			internal ILayerList layerEntry;

			internal int nodePosition;

			internal readonly LayeringSettings layoutDescriptor;

			internal SwimlaneLane laneDescriptor;

			internal Vertex groupNodeRef;

			public abstract NodeKind Type { get; }

			internal LayoutNodeInfoBase(LayeringSettings layoutDescriptor, SwimlaneLane laneDescriptor)
			{
				this.layoutDescriptor = layoutDescriptor;
				this.laneDescriptor = laneDescriptor;
			}

			public virtual HierarchicLayouter.IncrementalHint IncrementalHint
			{
				get
				{
					return HierarchicLayouter.IncrementalHint.Default;
				}
			}

			public SwimlaneLane SwimLaneDescriptor
			{
				get
				{
					return this.laneDescriptor;
				}
			}

			public LayeringSettings NodeLayoutDescriptor
			{
				get
				{
					return this.layoutDescriptor;
				}
			}

			public virtual Edge AssociatedEdge
			{
				get
				{
					throw new System.NotSupportedException();
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void SetAssociatedEdge(Edge edge)
			{
				throw new System.NotSupportedException();
			}

			public virtual Vertex AssociatedNode
			{
				get
				{
					throw new System.NotSupportedException();
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void SetAssociatedNode(Vertex node)
			{
				throw new System.NotSupportedException();
			}

			/// <summary>
			/// layerEntry is null until BindLayerEntry runs, so this getter needs the node to have
			/// been added to a layer first.
			/// </summary>
			public virtual int Layer
			{
				get
				{
					return this.layerEntry.Index;
				}
			}

			public virtual Vertex ParentGroupNode
			{
				get
				{
					return null;
				}
			}

			public virtual int Position
			{
				get
				{
					return this.nodePosition;
				}
			}

			public virtual void BindLayerEntry(ILayerList layer)
			{
				this.layerEntry = layer;
			}

			public virtual void SetPosition(int position)
			{
				this.nodePosition = position;
			}

			public virtual ILayerCollection GroupLayers
			{
				get
				{
					return null;
				}
			}

			public virtual object GroupId
			{
				get
				{
					return null;
				}
			}

			public virtual Vertex GroupNode
			{
				get
				{
					return this.groupNodeRef;
				}
			}

			public virtual void SetGroupNode(Vertex groupNode)
			{
				this.groupNodeRef = groupNode;
			}

			public virtual ChainLink FirstSameLayerEdgeCell
			{
				get
				{
					return null;
				}
			}

			public virtual ChainLink AddEdgeCell(Edge edge)
			{
				throw new System.NotSupportedException();
			}

			public virtual void RemoveEdgeCell(ChainLink cell)
			{
				throw new System.NotSupportedException();
			}

			public virtual int CountSameLayerEdges()
			{
				return 0;
			}

			public virtual PiecewiseFunction GetSideLine(int side)
			{
				return null;
			}

			public virtual PiecewiseFunction CreateSideLine(int side, IRectangle bounds)
			{
				throw new System.NotSupportedException();
			}

			public virtual void SetSwimLane(SwimlaneLane lane)
			{
				this.laneDescriptor = lane;
			}
		}

		/// <summary>
		/// Descriptor for an ordinary node; same-layer edge cells and side lines are created lazily
		/// on first use.
		/// </summary>
		internal class LayoutNodeInfo : LayoutNodeInfoBase, IMutableNodeInfo
		{
			internal ObjectLinkedList edgeCellList;

			internal PiecewiseFunction[] sideLines;

			internal readonly HierarchicLayouter.IncrementalHint defaultHint;

			internal LayoutNodeInfo(LayeringSettings layoutDescriptor, SwimlaneLane laneDescriptor, HierarchicLayouter.IncrementalHint hint) : base(layoutDescriptor, laneDescriptor)
			{
				if (hint == null)
				{
					hint = HierarchicLayouter.IncrementalHint.Default;
				}
				this.defaultHint = hint;
			}

			public override HierarchicLayouter.IncrementalHint IncrementalHint
			{
				get
				{
					return this.defaultHint;
				}
			}

			public override NodeKind Type
			{
				get
				{
					return NodeKind.Normal;
				}
			}

			public override ChainLink FirstSameLayerEdgeCell
			{
				get
				{
					if (this.edgeCellList == null)
					{
						return null;
					}
					return this.edgeCellList.FirstCell;
				}
			}

			public override ChainLink AddEdgeCell(Edge edge)
			{
				if (this.edgeCellList == null)
				{
					this.edgeCellList = new ObjectLinkedList();
				}
				return this.edgeCellList.AddLast(edge);
			}

			/// <summary>
			/// Expects a cell returned by AddEdgeCell, since the list exists only after the first
			/// add.
			/// </summary>
			public override void RemoveEdgeCell(ChainLink cell)
			{
				this.edgeCellList.RemoveCell(cell);
			}

			public override int CountSameLayerEdges()
			{
				if (this.edgeCellList == null)
				{
					return 0;
				}
				return this.edgeCellList.Count;
			}

			/// <summary>
			/// Side indices 0 to 3 give the top, right, bottom and left lines of a box at the
			/// origin. Each line spans the side's length and holds the fixed coordinate 0, the
			/// width, the height or 0; for bounds 40 by 20, side 1 spans 0 to 20 at 40. A line is
			/// built once, and later calls return it whatever bounds they pass.
			/// </summary>
			public override PiecewiseFunction CreateSideLine(int side, IRectangle bounds)
			{
				if (this.sideLines == null)
				{
					this.sideLines = new PiecewiseFunction[4];
				}
				if (this.sideLines[side] == null)
				{
					switch (side)
					{
						case 0:
						this.sideLines[side] = new PiecewiseFunction(0.0, bounds.Width, 0.0);
						break;
						case 1:
						this.sideLines[side] = new PiecewiseFunction(0.0, bounds.Height, bounds.Width);
						break;
						case 2:
						this.sideLines[side] = new PiecewiseFunction(0.0, bounds.Width, bounds.Height);
						break;
						case 3:
						this.sideLines[side] = new PiecewiseFunction(0.0, bounds.Height, 0.0);
						break;
					}
				}
				return this.sideLines[side];
			}

			/// <summary>
			/// Returns null while no side line has been created yet.
			/// </summary>
			public override PiecewiseFunction GetSideLine(int side)
			{
				if (this.sideLines == null)
				{
					return null;
				}
				return this.sideLines[side];
			}
		}

		internal sealed class LayoutDataProvider : App.Grid.Layout.INodeLookup
		{
			internal IMutableStore nodeStore;

			internal IMutablePropertyStore edgeStore;

			public LayoutDataProvider(IMutableStore nodeStore, IMutablePropertyStore edgeStore)
			{
				this.nodeStore = nodeStore;
				this.edgeStore = edgeStore;
			}

			public IEdgeDescriptor GetEdgeInfo(Edge edge)
			{
				return (IEdgeDescriptor)this.edgeStore.GetValue(edge);
			}

			public INodeDescriptor GetNodeInfo(Vertex node)
			{
				return (INodeDescriptor)this.nodeStore.GetValue(node);
			}
		}

		/// <summary>
		/// Layer collection backed by a list of LayerEntry objects; each entry caches its own
		/// index, which may go stale until RefreshIndices runs.
		/// </summary>
		internal sealed class LayerList : ILayerCollection
		{
			internal readonly IObjectList layers;

			internal readonly App.Grid.Layout.INodeLookup nodeLookup;

			internal bool needsReindex;

			internal LayerList(App.Grid.Layout.INodeLookup nodeLookup)
			{
				this.layers = new ObjectList();
				this.nodeLookup = nodeLookup;
			}

			/// <summary>
			/// Returns a new, empty collection that shares the node lookup; the layers are not
			/// copied.
			/// </summary>
			public ILayerCollection Clone()
			{
				return new LayerList(this.nodeLookup);
			}

			public ILayerList GetLayer(int index)
			{
				return (ILayerList)this.layers.GetElementAt(index);
			}

			/// <summary>
			/// Inserting before the end shifts the later entries, so their cached indices go stale
			/// and needsReindex is set; e.g. with 3 layers, an insert at 1 leaves the old layers at
			/// 1 and 2 still caching 1 and 2. Appending at index == count keeps every cached index
			/// correct, and a larger index throws.
			/// </summary>
			public ILayerList Insert(Level level, int index)
			{
				if (this.layers.Count > index)
				{
					ILayerList inserted = new LayerList.LayerEntry(this, (sbyte)level, index);
					this.layers.Add(index, inserted);
					this.needsReindex = true;
					return inserted;
				}
				if (this.layers.Count == index)
				{
					ILayerList appended = new LayerList.LayerEntry(this, (sbyte)level, index);
					this.layers.Add(appended);
					return appended;
				}
				throw new System.IndexOutOfRangeException();
			}

			/// <summary>
			/// Removing the last layer shifts nothing, so only earlier removals need a reindex; the
			/// removed entry gets -1 so that its own Remove call then throws.
			/// </summary>
			public void Remove(int index)
			{
				if (index < this.layers.Count - 1)
				{
					this.needsReindex = true;
				}
				LayerList.LayerEntry removed = (LayerList.LayerEntry)this.layers.Remove(index);
				removed.cachedIndex = -1;
			}

			public int GetLayerCount()
			{
				return this.layers.Count;
			}

			/// <summary>
			/// Rewrites each entry's cached index from its list position and clears the flag.
			/// </summary>
			internal void RefreshIndices()
			{
				if (this.needsReindex)
				{
					for (int i = 0; i < this.layers.Count; i++)
					{
						LayerList.LayerEntry entry = (LayerList.LayerEntry)this.layers.GetElementAt(i);
						entry.cachedIndex = i;
					}
					this.needsReindex = false;
				}
			}

			internal sealed class LayerEntry : ILayerList
			{
				internal int cachedIndex;

				internal NodeList nodeList;

				internal sbyte layerKind;

				internal EdgeList2 sameLayerEdgeList;

				private readonly LayerList owner;

				public void Remove()
				{
					if (this.cachedIndex < 0)
					{
						throw new System.InvalidOperationException();
					}
					this.owner.Remove(this.Index);
				}

				public LayerEntry(LayerList owner, sbyte layerKind, int index)
				{
					this.owner = owner;
					this.nodeList = new NodeList();
					this.sameLayerEdgeList = new EdgeList2();
					this.cachedIndex = index;
					this.layerKind = layerKind;
				}

				/// <summary>
				/// The position is the count before adding, so nodes added in turn get 0, 1, 2 and
				/// so on.
				/// </summary>
				public void Add(Vertex node)
				{
					IMutableNodeInfo info = (IMutableNodeInfo)this.owner.nodeLookup.GetNodeInfo(node);
					info.BindLayerEntry(this);
					info.SetPosition(this.nodeList.Count);
					this.nodeList.Add(node);
				}

				/// <summary>
				/// Refreshes every index first if an insertion or removal left them stale.
				/// </summary>
				public int Index
				{
					get
					{
						if (this.owner.needsReindex)
						{
							this.owner.RefreshIndices();
						}
						return this.cachedIndex;
					}
				}

				public LayoutSlot Row
				{
					get
					{
						return null;
					}
					set
					{
					}
				}

				public NodeList List
				{
					get
					{
						return this.nodeList;
					}
				}

				public Level Type
				{
					get
					{
						return (Level)this.layerKind;
					}
				}

				/// <summary>
				/// The order must hold exactly as many nodes as the layer; cell contents are
				/// overwritten in place and positions are renumbered from 0 in the new order.
				/// </summary>
				public void ReorderTo(ObjectLinkedList order)
				{
					if (order.Count != this.nodeList.Count)
					{
						throw new System.ArgumentException();
					}
					ChainLink sourceCell = order.FirstCell;
					ChainLink targetCell = this.nodeList.FirstCell;
					int position = 0;
					while (sourceCell != null)
					{
						Vertex node = (Vertex)sourceCell.Info;
						targetCell.Info = node;
						IMutableNodeInfo info = (IMutableNodeInfo)this.owner.nodeLookup.GetNodeInfo(node);
						info.SetPosition(position);
						position++;
						sourceCell = sourceCell.GetPrevious();
						targetCell = targetCell.GetPrevious();
					}
				}

				/// <summary>
				/// Drops every cell holding the node and renumbers the rest contiguously; with A,
				/// B, C at 0, 1, 2, removing B leaves A at 0 and C at 1.
				/// </summary>
				public void Remove(Vertex node)
				{
					int position = 0;
					ChainLink cell = this.nodeList.FirstCell;
					while (cell != null)
					{
						Vertex current = (Vertex)cell.Info;
						if (current == node)
						{
							this.nodeList.RemoveCell(cell);
						}
						else
						{
							IMutableNodeInfo info = (IMutableNodeInfo)this.owner.nodeLookup.GetNodeInfo(current);
							info.SetPosition(position);
							position++;
						}
						cell = cell.GetPrevious();
					}
				}

				public ObjectLinkedList SameLayerEdges
				{
					get
					{
						return this.sameLayerEdgeList;
					}
				}

				public void RegisterSameLayerEdge(Edge edge)
				{
					this.sameLayerEdgeList.Add(edge);
				}
			}
		}

		/// <summary>
		/// The mutators that the layer structures and layering need on top of the read-only node
		/// descriptor.
		/// </summary>
		internal interface IMutableNodeInfo : INodeDescriptor
		{
			void BindLayerEntry(ILayerList layer);

			void SetPosition(int position);

			void SetGroupNode(Vertex groupNode);

			void SetSwimLane(SwimlaneLane lane);

			ChainLink AddEdgeCell(Edge edge);

			void RemoveEdgeCell(ChainLink cell);
		}
	}
}
