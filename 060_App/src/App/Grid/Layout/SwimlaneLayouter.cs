/*
 * Runs a core layouter with top-level group nodes treated as swimlanes. Apply finds the group
 * nodes whose parent id names no node in the graph, gives each an InsetLane keyed by its sketch
 * center, and hands them to a GraphMutator. Every other node gets the lane of its nearest swimlane
 * ancestor, or a shared default lane. That assignment is published under
 * IncrementalLayouter.SwimlaneDescriptorKey, and the parent-id provider is swapped for
 * GroupRepresentativeMapper while the core layouter runs; both are restored afterwards. The
 * swimlane boxes are then resized and moved onto the computed lanes, spanning the laid-out height
 * plus insets.
 */
using GraphLayout;
using Collections;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using Geometry;
using Ranking;
using Hierarchic.Layering;
using App.Geometry;
using zaldaNia.yFiles.Util;
namespace App.Grid.Layout
{
	internal class SwimlaneLayouter : LayoutStageBase
	{
		/// <summary>
		/// Reports a child of a swimlane with the swimlane's own parent id, which names no node, so
		/// the swimlane level disappears from the group hierarchy seen by the core layouter.
		/// </summary>
		private sealed class GroupRepresentativeMapper : DataProviderBase2
		{
			private readonly ITypedAccessor parentIds;

			private readonly IMap idToNode;

			private readonly NodeList swimlanes;

			public GroupRepresentativeMapper(ITypedAccessor parentIds, IMap idToNode, NodeList swimlanes)
			{
				this.parentIds = parentIds;
				this.idToNode = idToNode;
				this.swimlanes = swimlanes;
			}

			public override object GetValue(object item)
			{
				object parentId = parentIds.GetValue(item);
				object parent = idToNode.Get(parentId);
				if (swimlanes.Contains(parent))
				{
					return parentIds.GetValue(parent);
				}
				return parentId;
			}
		}

		/// <summary>
		/// Orders keys by the IComparable values the map holds for them; Apply uses it to sort
		/// swimlane nodes by their lanes.
		/// </summary>
		private sealed class MapValueComparer : global::System.Collections.IComparer
		{
			private readonly IMap map;

			public MapValueComparer(IMap map)
			{
				this.map = map;
			}

			int global::System.Collections.IComparer.Compare(object x, object y)
			{
				global::System.IComparable xValue = (global::System.IComparable)map.Get(x);
				global::System.IComparable yValue = (global::System.IComparable)map.Get(y);
				return xValue.CompareTo(yValue);
			}
		}

		/// <summary>
		/// Keeps the insets a lane had before spacing and empty-lane widths were added, so those
		/// extras can be taken off when the swimlane box is sized.
		/// </summary>
		private class InsetLane : SwimlaneLane
		{
			internal double originalLeftInset;

			internal double originalRightInset;

			public InsetLane(global::System.IComparable key)
				: base(key)
			{
			}
		}

		private class NodeCenterKey : global::System.IComparable
		{
			private readonly LayoutGraph graph;

			private readonly Vertex node;

			private int index;

			public NodeCenterKey(LayoutGraph graph, Vertex node, int index)
			{
				this.graph = graph;
				this.node = node;
				this.index = index;
			}

			/// <summary>
			/// Orders by the horizontal center of each node's current box, with ties broken by
			/// creation index. A key with no node sorts before any other key.
			/// </summary>
			public virtual int CompareTo(object o)
			{
				NodeCenterKey other = (NodeCenterKey)o;
				if (node == null)
				{
					if (o != this)
					{
						return -1;
					}
					return 0;
				}
				if (other.node == null)
				{
					return 1;
				}
				IRectangle box = graph.GetNodeLayout(node);
				IRectangle otherBox = graph.GetNodeLayout(other.node);
				double center = box.X + box.Width * 0.5;
				double otherCenter = otherBox.X + otherBox.Width * 0.5;
				double difference = center - otherCenter;
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				return index - other.index;
			}
		}

		private bool orderSwimlanesFromSketch;

		private double spacing;

		public virtual double Spacing
		{
			get
			{
				return spacing;
			}
			set
			{
				spacing = value;
			}
		}

		public virtual bool OrderSwimlanesFromSketch
		{
			get
			{
				return orderSwimlanesFromSketch;
			}
			set
			{
				orderSwimlanesFromSketch = value;
			}
		}

		public override bool TryApply(LayoutGraph graph)
		{
			if (CoreLayouter != null)
			{
				return CoreLayouter.TryApply(graph);
			}
			return false;
		}

		public override void Apply(LayoutGraph graph)
		{
			if (graph.Empty)
			{
				return;
			}
			ITypedAccessor groupProvider = graph.GetDataProvider(DataKeys.GroupDpKey);
			ITypedAccessor idProvider = graph.GetDataProvider(DataKeys.NodeIdDpKey);
			ITypedAccessor parentIdProvider = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
			// Without the group, id and parent-id providers there are no swimlanes to find, so the
			// core layouter runs alone.
			if (groupProvider == null || idProvider == null || parentIdProvider == null)
			{
				CoreLayouter.Apply(graph);
				return;
			}
			// A parent id missing from this set marks a node as top-level.
			HashSet nodeIds = new HashSet();
			INodeCursor idCursor = graph.GetNodeCursor();
			while (idCursor.IsValid)
			{
				Vertex node = idCursor.Node;
				nodeIds.Add(idProvider.GetValue(node));
				idCursor.Advance();
			}
			NodeList swimlaneNodes = new NodeList();
			IMap laneMap = new HashMap();
			IMap idToNode = new HashMap();
			int laneCount = 0;
			ITypedAccessor insetsProvider = graph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
			INodeCursor groupCursor = graph.GetNodeCursor();
			while (groupCursor.IsValid)
			{
				Vertex groupNode = groupCursor.Node;
				idToNode.Put(idProvider.GetValue(groupNode), groupNode);
				if (groupProvider.GetBoolValue(groupNode))
				{
					object parentId = parentIdProvider.GetValue(groupNode);
					// A group is a swimlane when its parent id names no node in the graph.
					if (!nodeIds.Contains(parentId) && !swimlaneNodes.Contains(groupNode))
					{
						swimlaneNodes.Add(groupNode);
						NodeCenterKey key = new NodeCenterKey(graph, groupNode, laneCount++);
						InsetLane lane = new InsetLane(key);
						lane.RightLaneInset = 0.0;
						lane.LeftLaneInset = 0.0;
						if (insetsProvider != null)
						{
							Insets insets = UtilityHelpers.AsSyncToken(insetsProvider.GetValue(groupNode));
							if (insets != null)
							{
								lane.LeftLaneInset = insets.left;
								lane.RightLaneInset = insets.right;
							}
						}
						// Original insets are saved before spacing is added on the right, so each
						// lane carries the gap to its right neighbour.
						lane.originalLeftInset = lane.LeftLaneInset;
						lane.originalRightInset = lane.RightLaneInset;
						lane.RightLaneInset += spacing;
						lane.IndexFixed = orderSwimlanesFromSketch;
						laneMap.Put(groupNode, lane);
					}
				}
				groupCursor.Advance();
			}
			GraphMutator mutator = new GraphMutator(graph);
			MapValueComparer comparer = new MapValueComparer(laneMap);
			mutator.AddVertices(swimlaneNodes);
			IEdgeCursor edgeCursor = mutator.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				LayoutUtilities.ResetEdgeRoute(graph, edgeCursor.Edge);
				edgeCursor.Advance();
			}
			// An empty graph here means only swimlanes were present. They are restored, optionally
			// sorted by sketch center, given the tallest height and lined up from x = 0; for
			// example, widths 100 and 80 with spacing 20 start at 0 and 120.
			if (graph.Empty)
			{
				mutator.ProcessPending();
				if (orderSwimlanesFromSketch)
				{
					swimlaneNodes.SortWith(comparer);
				}
				double maxHeight = 0.0;
				INodeCursor heightCursor = swimlaneNodes.GetNodeCursor();
				while (heightCursor.IsValid)
				{
					Vertex node3 = heightCursor.Node;
					maxHeight = System.Math.Max(maxHeight, graph.GetNodeLayout(node3).Height);
					heightCursor.Advance();
				}
				double x = 0.0;
				INodeCursor placeCursor = swimlaneNodes.GetNodeCursor();
				while (placeCursor.IsValid)
				{
					Vertex node4 = placeCursor.Node;
					IRectangle box = graph.GetNodeLayout(node4);
					box.SetSize(box.Width, maxHeight);
					box.SetLocation(x, 0.0);
					x += box.Width + spacing;
					placeCursor.Advance();
				}
			}
			else
			{
				// Nodes outside every swimlane share this lane. Its key has no node, so it sorts
				// before every swimlane key, and its index is not fixed.
				SwimlaneLane defaultLane = new SwimlaneLane((global::System.IComparable)new NodeCenterKey(graph, null, laneCount + 1));
				defaultLane.IndexFixed = false;
				defaultLane.LeftLaneInset = 0.0;
				defaultLane.RightLaneInset = spacing;
				// While the core layouter runs, parent ids skip the swimlane level.
				GroupRepresentativeMapper parentMapper = new GroupRepresentativeMapper(parentIdProvider, idToNode, swimlaneNodes);
				graph.RemoveDataProvider(DataKeys.ParentNodeIdDpKey);
				graph.SetDataProvider(DataKeys.ParentNodeIdDpKey, parentMapper);
				IMutableStore laneStore = graph.CreateNodeMap();
				IObjectSet usedSwimlanes = new HashSet();
				INodeCursor assignCursor = graph.GetNodeCursor();
				while (assignCursor.IsValid)
				{
					Vertex node5 = assignCursor.Node;
					SwimlaneLane assignedLane = defaultLane;
					// Walks up through parent ids while they name nodes. The first swimlane
					// ancestor supplies the lane and is marked used; a chain that leaves the graph
					// without one keeps the default lane.
					object id = parentIdProvider.GetValue(node5);
					while (nodeIds.Contains(id))
					{
						Vertex parent = (Vertex)idToNode.Get(id);
						if (swimlaneNodes.Contains(parent))
						{
							assignedLane = (SwimlaneLane)laneMap.Get(parent);
							usedSwimlanes.Add(parent);
							break;
						}
						id = parentIdProvider.GetValue(parent);
					}
					laneStore.SetObject(node5, assignedLane);
					assignCursor.Advance();
				}
				// With sketch ordering, each empty swimlane's width plus spacing is reserved
				// beside a used lane. It is added to the right inset of the last used lane before
				// it, or, if none precedes it, collected into the left inset of the next used
				// lane. Example: an empty lane 50 wide with spacing 10 before the first used lane
				// adds 60 there.
				if (usedSwimlanes.Count != swimlaneNodes.Count && orderSwimlanesFromSketch)
				{
					swimlaneNodes.SortWith(comparer);
					double pendingWidth = 0.0;
					SwimlaneLane previousLane = null;
					INodeCursor orderCursor = swimlaneNodes.GetNodeCursor();
					while (orderCursor.IsValid)
					{
						Vertex node6 = orderCursor.Node;
						SwimlaneLane lane2 = (SwimlaneLane)laneMap.Get(node6);
						if (!usedSwimlanes.Contains(node6))
						{
							double width = graph.GetNodeLayout(node6).Width;
							if (previousLane == null)
							{
								pendingWidth += width + spacing;
							}
							else
							{
								previousLane.RightLaneInset = previousLane.RightLaneInset + width + spacing;
							}
						}
						else
						{
							lane2.LeftLaneInset += pendingWidth;
							pendingWidth = 0.0;
							previousLane = lane2;
						}
						orderCursor.Advance();
					}
				}
				// Any existing lane-descriptor provider is set aside and put back after the core
				// layout.
				ITypedAccessor previousDescriptors = graph.GetDataProvider(IncrementalLayouter.SwimlaneDescriptorKey);
				if (previousDescriptors != null)
				{
					graph.RemoveDataProvider(previousDescriptors);
				}
				graph.SetDataProvider(IncrementalLayouter.SwimlaneDescriptorKey, laneStore);
				CoreLayouter.Apply(graph);
				graph.RemoveDataProvider(DataKeys.ParentNodeIdDpKey);
				graph.SetDataProvider(DataKeys.ParentNodeIdDpKey, parentIdProvider);
				graph.RemoveDataProvider(IncrementalLayouter.SwimlaneDescriptorKey);
				if (previousDescriptors != null)
				{
					graph.SetDataProvider(IncrementalLayouter.SwimlaneDescriptorKey, previousDescriptors);
				}
				graph.RegisterNodeMap(laneStore);
				// Bounds are read before the mutator processes its pending work, so they cover the
				// nodes the core layouter placed.
				GraphBounds bounds = graph.GetBounds();
				mutator.ProcessPending();
				double top = bounds.Y;
				double bottom = bounds.Y + bounds.Height;
				// Lanes extend past the bounds by the largest top and bottom insets among the
				// swimlanes, or by 10 each way without an insets provider; a provider returning no
				// insets adds nothing.
				if (insetsProvider != null)
				{
					INodeCursor insetsCursor = swimlaneNodes.GetNodeCursor();
					while (insetsCursor.IsValid)
					{
						Insets groupInsets = UtilityHelpers.AsSyncToken(insetsProvider.GetValue(insetsCursor.Node));
						if (groupInsets != null)
						{
							top = System.Math.Min(bounds.Y - groupInsets.top, top);
							bottom = System.Math.Max(bounds.Y + bounds.Height + groupInsets.bottom, bottom);
						}
						insetsCursor.Advance();
					}
				}
				else
				{
					top -= 10.0;
					bottom += 10.0;
				}
				bool placed = false;
				double lastRight = double.NaN;
				double maxRight = double.MinValue;
				// With no used swimlane, only the default lane was laid out, so placement
				// continues from its right edge.
				if (usedSwimlanes.Empty)
				{
					placed = true;
					lastRight = (maxRight = defaultLane.ComputedLanePosition + defaultLane.ComputedLaneWidth);
				}
				INodeCursor laneCursor = swimlaneNodes.GetNodeCursor();
				while (laneCursor.IsValid)
				{
					Vertex node9 = laneCursor.Node;
					SwimlaneLane lane3 = (SwimlaneLane)laneMap.Get(node9);
					IRectangle laneBox = graph.GetNodeLayout(node9);
					// A lane with a computed index received nodes. Its box takes the computed
					// position and width minus the insets added by this stage; for example,
					// position 100, width 200, left extra 60 and right extra 10 give x = 160 and
					// width 130.
					if (lane3.ComputedLaneIndex >= 0)
					{
						double leftExtra = 0.0;
						double rightExtra = 0.0;
						if (lane3 is InsetLane)
						{
							InsetLane insetLane = (InsetLane)lane3;
							leftExtra = lane3.LeftLaneInset - insetLane.originalLeftInset;
							rightExtra = lane3.RightLaneInset - insetLane.originalRightInset;
						}
						laneBox.SetSize(lane3.ComputedLaneWidth - (leftExtra + rightExtra), bottom - top);
						laneBox.SetLocation(lane3.ComputedLanePosition + leftExtra, top);
						lastRight = laneBox.X + laneBox.Width;
						maxRight = System.Math.Max(lastRight, maxRight);
						// At the first placed lane in sketch order, each swimlane backCursor
						// visits is laid out right to left into the reserved left space, spacing
						// apart, and removed from swimlaneNodes. With the numbers above, a 50 wide
						// lane lands at x = 100.
						if (!placed && orderSwimlanesFromSketch)
						{
							INodeCursor backCursor = swimlaneNodes.GetNodeCursor();
							while (backCursor.IsValid && backCursor.Current != (object)node9)
							{
								backCursor.Advance();
							}
							backCursor.Remove2();
							double left = laneBox.X;
							while (backCursor.IsValid)
							{
								Vertex node10 = backCursor.Node;
								IRectangle previousBox = graph.GetNodeLayout(node10);
								previousBox.SetSize(previousBox.Width, bottom - top);
								previousBox.SetLocation(left - previousBox.Width - spacing, top);
								left -= previousBox.Width + spacing;
								backCursor.Remove2();
							}
						}
						placed = true;
					}
					else if (placed && orderSwimlanesFromSketch)
					{
						laneBox.SetSize(laneBox.Width, bottom - top);
						laneBox.SetLocation(lastRight + spacing, top);
						lastRight = laneBox.X + laneBox.Width;
					}
					laneCursor.Advance();
				}
				// Without sketch ordering, empty swimlanes are appended to the right of everything
				// placed, in list order.
				if (!orderSwimlanesFromSketch)
				{
					INodeCursor unusedCursor = swimlaneNodes.GetNodeCursor();
					while (unusedCursor.IsValid)
					{
						Vertex node11 = unusedCursor.Node;
						if (((SwimlaneLane)laneMap.Get(node11)).ComputedLaneIndex < 0)
						{
							IRectangle unusedBox = graph.GetNodeLayout(node11);
							unusedBox.SetSize(unusedBox.Width, bottom - top);
							unusedBox.SetLocation(maxRight + spacing, top);
							maxRight = unusedBox.X + unusedBox.Width;
						}
						unusedCursor.Advance();
					}
				}
			}
		}
	}
}
