/*
 * Chooses among candidate label positions by turning them into a conflict graph and letting a
 * subclass pick one node per item. ApplyPlacements first creates one conflict node per candidate.
 * It then sweeps the candidates together with layout nodes and edge segments. Overlapping
 * candidates get a conflict edge that carries their gap as its cost, and overlaps with other nodes
 * or segments are fed into the profit model. When splitting is on, the graph is narrowed to one
 * connected component at a time, and SelectNodes and PlaceItems run per component. The maps
 * itemToNode, nodeLabels and nodeItemIndex link candidates, conflict nodes and item positions, and
 * the nested classes read and write them too.
 */
using Algorithms;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;
using GraphLayout;
using Ranking;
using System.Text;
using zaldaNia.yFiles.Util;

namespace LabelPlacement
{
	internal abstract class ConflictGraphPlacer : AbstractLabelingAlgorithm
	{
		/// <summary>
		/// Holds the nodes, edges and items of one connected component, so the shared conflict
		/// graph can be cut down to that component before selection.
		/// </summary>
		internal class ComponentGroup : object
		{
			private NodeList nodes;
			private EdgeList2 edges;
			private ObjectLinkedList items;

			private readonly ConflictGraphPlacer owner;

			public ComponentGroup(ConflictGraphPlacer placer) : base()
			{
				owner = placer;
				nodes = new NodeList();
				edges = new EdgeList2();
				items = new ObjectLinkedList();
				return;
			}

			public virtual void AddNode(Vertex node)
			{
				nodes.Add(node);
			}

			public virtual void AddEdge(Edge edge)
			{
				edges.Add(edge);
			}

			public virtual void AddItem(RouteGroup item)
			{
				items.Add(item);
			}

			public override string ToString()
			{
				RouteGroup[] array = GetItems();
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < array.Length; i++)
				{
					sb.Append(array[i].ToString() + "\n");
				}
				return sb.ToString();
			}

			public virtual RouteGroup[] GetItems()
			{
				RouteGroup[] array = new RouteGroup[items.Count];
				int index = 0;
				for (GraphAlgorithms.ICursor cursor = items.GetCursor(); cursor.IsValid; cursor.Advance())
				{
					array[index++] = (RouteGroup)cursor.Current;
				}
				return array;
			}

			/// <summary>
			/// Renumbers nodeItemIndex so every candidate points at its item's position in this
			/// group's list, the order GetItems returns and SelectNodes and PlaceItems index with.
			/// For example, all candidates of the group's third item get 2. After this, the
			/// full-array indices written by CreateConflictNodes no longer hold for these nodes.
			/// </summary>
			public virtual void AssignIndices()
			{
				int index = 0;
				GraphAlgorithms.ICursor cursor = items.GetCursor();
				while (cursor.IsValid)
				{
					RouteGroup item = (RouteGroup)cursor.Current;
					GraphAlgorithms.ICursor labels = item.Items.GetCursor();
					while (labels.IsValid)
					{
						PlacedLabel label = (PlacedLabel)labels.Current;
						Vertex node = (Vertex)owner.itemToNode.Get(label);
						owner.nodeItemIndex.SetInt(node, index);
						labels.Advance();
					}
					index++;
					cursor.Advance();
				}
				return;
			}

			/// <summary>
			/// Empties the shared conflict graph and re-adds only this group's nodes and edges, so
			/// later steps see just this component; ApplyPlacements calls it before AssignIndices
			/// and SelectNodes for the group.
			/// </summary>
			public virtual void RemoveFromGraph()
			{
				for (INodeCursor cursor = owner.conflictGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					owner.conflictGraph.RemoveNodeSilently(cursor.Node);
				}
				for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					owner.conflictGraph.AddNodeSilently(cursor.Node);
				}
				for (IEdgeCursor cursor = edges.GetCursor2(); cursor.IsValid; cursor.Advance())
				{
					owner.conflictGraph.AddEdgeSilently(cursor.Edge);
				}
				return;
			}
		}

		/// <summary>
		/// One participant in the overlap sweep, which is a layout node, an edge segment or a
		/// candidate label, told apart by kind; target is the owning node or edge, or null for a
		/// candidate whose owner is neither.
		/// </summary>
		internal class ConflictItem : IBoundingBoxHolder
		{
			internal const sbyte NodeKind = 0;

			internal const sbyte EdgeKind = 1;

			internal const sbyte ItemKind = 2;

			private PlacedLabel label;
			private object target;
			private IBoundingBoxHolder bounds;
			private sbyte kind;

			private readonly ConflictGraphPlacer owner;

			public ConflictItem(ConflictGraphPlacer placer, object target, IBoundingBoxHolder bounds, sbyte kind) : base()
			{
				owner = placer;
				this.target = target;
				this.bounds = bounds;
				this.kind = kind;
				label = null;
				return;
			}

			public ConflictItem(ConflictGraphPlacer placer, object target, PlacedLabel label, sbyte kind) : base()
			{
				owner = placer;
				this.target = target;
				this.label = label;
				bounds = label.BoundingBox;
				this.kind = kind;
				return;
			}

			public virtual object GetTarget()
			{
				object result = target;
				return result;
			}

			public virtual IBoundingBoxHolder GetBounds()
			{
				IBoundingBoxHolder result = bounds;
				return result;
			}

			public virtual sbyte GetKind()
			{
				sbyte result = kind;
				return result;
			}

			public virtual PlacedLabel GetItem()
			{
				PlacedLabel result = label;
				return result;
			}

			public virtual Rectangle2 BoundingBox
			{
				get
				{
					Rectangle2 result = bounds.BoundingBox;
					return result;
				}
			}
		}

		internal class ConflictItemComparer : IntervalSweep.IIntervalVisitor
		{
			private readonly ConflictGraphPlacer owner;

			/// <summary>
			/// Only pairs with at least one candidate (kind 2) do anything. Two candidates get a
			/// conflict edge whose cost is their gap. A candidate meeting a layout node or an edge
			/// segment adds to the profit model, except when that node or edge is the candidate's
			/// own owner or the candidate has no owner.
			/// </summary>
			public virtual void Report(object first, object second)
			{
				ConflictItem itemA = (ConflictItem)first;
				ConflictItem itemB = (ConflictItem)second;
				ConflictItem labelItem = null;
				ConflictItem otherItem = null;
				if (itemA.GetKind() == 2)
				{
					labelItem = itemA;
					otherItem = itemB;
				}
				else
				{
					if (itemB.GetKind() == 2)
					{
						labelItem = itemB;
						otherItem = itemA;
					}
				}
				if (labelItem != null)
				{
					PlacedLabel label = labelItem.GetItem();
					// When both sides are candidates, the first one reported is treated as
					// labelItem and the second as otherItem.
					if (otherItem.GetKind() == 0)
					{
						if (labelItem.GetTarget() != null && labelItem.GetTarget() != otherItem.GetTarget())
						{
							owner.ApplyNodeProfit(label, (Vertex)otherItem.GetTarget(), otherItem.BoundingBox);
						}
					}
					else
					{
						if (otherItem.GetKind() == 2)
						{
							PlacedLabel otherLabel = otherItem.GetItem();
							Vertex node = (Vertex)owner.itemToNode.Get(label);
							Vertex otherNode = (Vertex)owner.itemToNode.Get(otherLabel);
							Edge value = owner.conflictGraph.CreateEdge(node, otherNode);
							owner.ApplyBoundsCost(label, otherLabel, value);
						}
						else
						{
							if (labelItem.GetTarget() != null && labelItem.GetTarget() != otherItem.GetTarget())
							{
								owner.ApplySegmentProfit(label, (Edge)otherItem.GetTarget(), (LineSegment)otherItem.GetBounds());
							}
						}
					}
				}
			}


			internal ConflictItemComparer(ConflictGraphPlacer placer) : base()
			{
				owner = placer;
				return;
			}
		}

		private bool splitComponents = true;

		/// <summary>
		/// Per conflict edge, the gap between its two candidates, written by ApplyBoundsCost and
		/// read by GreedyPlacer after scaling by EdgeWeight.
		/// </summary>
		internal IMutablePropertyStore edgeCosts;

		/// <summary>
		/// Rows are chosen by the strategy value. In CreateProfitModel the columns feed node
		/// overlap (0), edge overlap (1), area (3), crowding (4), edge distance (5), node distance
		/// (6) and inner model (7); column 2 is used by EdgeWeight.
		/// </summary>
		private static readonly double[][] weights;

		private sbyte strategy;

		private GroupTree groupTree;
		protected LayoutGraph graph;

		protected Graph2 conflictGraph;

		/// <summary>
		/// Conflict node to its PlacedLabel candidate.
		/// </summary>
		protected IMutableStore nodeLabels;

		/// <summary>
		/// Candidate label to its conflict node, the reverse of nodeLabels.
		/// </summary>
		protected IMap itemToNode;

		/// <summary>
		/// Conflict node to the position of its item in the array currently being placed.
		/// </summary>
		protected IMutableStore nodeItemIndex;

		/// <summary>
		/// Returns the chosen conflict nodes. When splitting is on, conflictGraph holds only the
		/// current component, and nodeItemIndex values must be valid indices into items.
		/// </summary>
		internal abstract NodeList SelectNodes(RouteGroup[] items);

		/// <summary>
		/// Choosing Mode.Unused turns off splitting into components, so selection runs once over all
		/// items.
		/// </summary>
		public virtual Mode OptimizationStrategy
		{
			get => (Mode)strategy;
			set
			{
				strategy = (sbyte)value;
				if (value == Mode.Unused)
				{
					splitComponents = false;
					return;
				}
				splitComponents = true;
				return;
			}
		}

		/// <summary>
		/// The order of steps matters. The profit model is swapped in before InitializeGraph
		/// because the sweep there writes overlaps into it, and the previous model is restored in
		/// finally even if a step throws. With splitting, each group narrows the graph, then
		/// renumbers item indices, then selects and places.
		/// </summary>
		internal override void ApplyPlacements(LayoutGraph layoutGraph, RouteGroup[] items)
		{
			graph = layoutGraph;
			itemToNode = new HashMap();
			groupTree = new GroupTree(layoutGraph);
			ILabelMeasurer profitModel = ProfitModel;
			try
			{
				// Under strategy 4 the existing model stays in place, and the Apply methods below
				// skip their updates, because they cast ProfitModel to the calculator built here.
				if (strategy != 4)
				{
					ProfitModel = CreateProfitModel(items);
				}
				InitializeGraph(items);
				if (splitComponents)
				{
					ComponentGroup[] groups = SplitIntoComponents(items);
					for (int i = 0; i < groups.Length; i++)
					{
						groups[i].RemoveFromGraph();
						groups[i].AssignIndices();
						RouteGroup[] groupItems = groups[i].GetItems();
						NodeList selected = SelectNodes(groupItems);
						PlaceItems(groupItems, selected);
					}
				}
				else
				{
					NodeList selected = SelectNodes(items);
					PlaceItems(items, selected);
				}
				conflictGraph.Clear();
				graph = null;
			}
			finally
			{
				ProfitModel = profitModel;
			}
			return;
		}

		internal override void PostprocessLabels(LayoutGraph layoutGraph, ITypedAccessor accessor, int labelCount)
		{
			CompactLayouter layouter = new CompactLayouter();
			// Pass count grows with size. For example, 300 nodes, 400 edges and 500 labels make
			// 1200 elements, which is above 1000 but not above 5000, so 10 passes.
			int elementCount = layoutGraph.NodeCount + layoutGraph.EdgeCount + labelCount;
			if (elementCount > 5000)
			{
				layouter.SetPasses(20.0);
			}
			else
			{
				if (elementCount > 1000)
				{
					layouter.SetPasses(10.0);
				}
				else
				{
					layouter.SetPasses(5.0);
				}
			}
			layouter.SetStepLimit(35.0);
			layouter.SetSpacing(5.0);
			layouter.SetHorizontalEnabled(true);
			layouter.SetVerticalEnabled(true);
			// Strategies 0 and 4 ask the compactor to favor original positions.
			bool preferOriginal = strategy == 0 || strategy == 4;
			layouter.SetPreferOriginal(preferOriginal);
			layouter.Run(layoutGraph, accessor);
			return;
		}

		/// <summary>
		/// The maps are created before the nodes because CreateConflictNodes fills them, and edges
		/// come last because the sweep finds conflict nodes through itemToNode.
		/// </summary>
		internal virtual void InitializeGraph(RouteGroup[] items)
		{
			conflictGraph = new Graph2();
			edgeCosts = conflictGraph.CreateEdgeMap();
			nodeLabels = conflictGraph.CreateNodeMap();
			nodeItemIndex = conflictGraph.CreateNodeMap();
			CreateConflictNodes(items);
			BuildConflictGraph();
			return;
		}

		/// <summary>
		/// Adds one helper node per item and links it to each of that item's candidates, so all
		/// candidates of one item fall into the same component even when no conflict edge joins
		/// them. The helpers are removed again before returning.
		/// </summary>
		private ComponentGroup[] SplitIntoComponents(RouteGroup[] items)
		{
			IMutableStore isHelper = conflictGraph.CreateNodeMap();
			Vertex[] helpers = new Vertex[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				helpers[i] = conflictGraph.CreateNode();
				isHelper.SetBool(helpers[i], true);
			}
			INodeCursor cursor = conflictGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (!isHelper.GetBoolValue(node))
				{
					int itemIndex = nodeItemIndex.GetIntValue(node);
					conflictGraph.CreateEdge(helpers[itemIndex], node);
				}
				cursor.Advance();
			}
			// Components are numbered from 0 to componentCount - 1, and that number is used
			// directly as the index into groups.
			IMutableStore components = MapFactory.NodeMapFromInts(new int[conflictGraph.NodeCount]);
			int componentCount = ComponentAlgorithms.AssignComponents(conflictGraph, components);
			ComponentGroup[] groups = new ComponentGroup[componentCount];
			for (int j = 0; j < componentCount; j++)
			{
				groups[j] = new ComponentGroup(this);
			}
			// An item with no candidate nodes keeps the default 0 here and is added to group 0.
			int[] itemComponents = new int[items.Length];
			cursor = conflictGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (!isHelper.GetBoolValue(node))
				{
					int component = components.GetIntValue(node);
					itemComponents[nodeItemIndex.GetIntValue(node)] = component;
					groups[component].AddNode(node);
					// Only in-edges are read, so each edge is looked at once, from its target.
					IEdgeCursor edges = node.EnumerateInEdgeList();
					while (edges.IsValid)
					{
						Edge edge = edges.Edge;
						if (components.GetIntValue(edge.Target) == component)
						{
							groups[component].AddEdge(edge);
						}
						edges.Advance();
					}
				}
				cursor.Advance();
			}
			conflictGraph.RegisterNodeMap(isHelper);
			for (int k = 0; k < items.Length; k++)
			{
				RouteGroup item = items[k];
				int component = itemComponents[k];
				groups[component].AddItem(item);
			}
			for (int l = 0; l < helpers.Length; l++)
			{
				conflictGraph.RemoveNode(helpers[l]);
			}
			return groups;
		}

		/// <summary>
		/// Propagates each selected candidate and marks its item Active, then resets every item
		/// still inactive. The selected nodes' nodeItemIndex values must be positions in items, as
		/// set by CreateConflictNodes or AssignIndices.
		/// </summary>
		internal virtual void PlaceItems(RouteGroup[] items, NodeList selected)
		{
			INodeCursor cursor = selected.GetNodeCursor();
			while (cursor.IsValid)
			{
				RouteGroup item = items[nodeItemIndex.GetIntValue(cursor.Node)];
				((PlacedLabel)nodeLabels.GetValue(cursor.Node)).Propagate();
				item.Active = true;
				cursor.Advance();
			}
			for (int i = 0; i < items.Length; i++)
			{
				if (!items[i].Active)
				{
					items[i].Reset();
				}
			}
		}

		/// <summary>
		/// Creates one conflict node per candidate, and items whose candidate list is null get
		/// none. Each node stores its item's position i, which SplitIntoComponents and PlaceItems
		/// rely on.
		/// </summary>
		internal virtual void CreateConflictNodes(RouteGroup[] items)
		{
			for (int i = 0; i < items.Length; i++)
			{
				ObjectLinkedList labels = items[i].Items;
				if (labels != null)
				{
					GraphAlgorithms.ICursor cursor = labels.GetCursor();
					while (cursor.IsValid)
					{
						PlacedLabel label = (PlacedLabel)cursor.Current;
						Vertex value = conflictGraph.CreateNode();
						nodeLabels.SetObject(value, label);
						itemToNode.Put(label, value);
						nodeItemIndex.SetInt(value, i);
						cursor.Advance();
					}
				}
			}
		}

		protected virtual void BuildConflictGraph()
		{
			PausableTimer timer = new PausableTimer();
			Logger.TraceLine(this, "create edges in conflict graph");
			CreateConflictEdges(graph);
			Logger.TraceLine(this, "Time: " + timer);
			return;
		}

		/// <summary>
		/// Net profit per node is the candidate profit minus the candidate's overlap penalty. For
		/// example, a profit of 4 and a penalty of 1.5 give 2.5.
		/// </summary>
		protected virtual IMutableStore ComputeProfits()
		{
			IMutableStore result = conflictGraph.CreateNodeMap();
			INodeCursor cursor = conflictGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				PlacedLabel label = (PlacedLabel)nodeLabels.GetValue(node);
				result.SetDouble(node, GetCandidateProfit(label) - label.OverlapPenalty);
				cursor.Advance();
			}
			return result;
		}

		/// <summary>
		/// Builds one sweep list with every layout node (kind 0), every straight segment of each
		/// edge path (kind 1) and every candidate (kind 2) tagged with its owning edge or node.
		/// ConflictItemComparer then handles each pair the sweep reports.
		/// </summary>
		private void CreateConflictEdges(LayoutGraph layoutGraph)
		{
			ObjectLinkedList list = new ObjectLinkedList();
			INodeCursor cursor = layoutGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				IBoundingBoxHolder bounds = layoutGraph.GetRectangle(node);
				list.Add(new ConflictItem(this, node, bounds, 0));
				cursor.Advance();
			}
			IEdgeCursor edgeCursor = layoutGraph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				// The first point is read before the loop, so a path of n points gives n - 1
				// segments, each joining two consecutive points.
				GraphAlgorithms.ICursor points = layoutGraph.GetPath(edge).GetCursor();
				Point2 start = (Point2)points.Current;
				points.Advance();
				while (points.IsValid)
				{
					Point2 end = (Point2)points.Current;
					IBoundingBoxHolder segment = new LineSegment(start, end);
					list.Add(new ConflictItem(this, edge, segment, 1));
					start = end;
					points.Advance();
				}
				edgeCursor.Advance();
			}
			cursor = conflictGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				PlacedLabel label = (PlacedLabel)nodeLabels.GetValue(cursor.Node);
				ILabelBoxHolder labelOwner = label.Owner;
				if (labelOwner is IEdgeLabelHolder)
				{
					Edge ownerEdge = layoutGraph.GetEdgeOfLabel((IEdgeLabelHolder)labelOwner);
					list.Add(new ConflictItem(this, ownerEdge, label, 2));
				}
				else
				{
					if (labelOwner is ILabelHolder)
					{
						Vertex ownerNode = layoutGraph.GetNodeOfLabel((ILabelHolder)labelOwner);
						list.Add(new ConflictItem(this, ownerNode, label, 2));
					}
					else
					{
						list.Add(new ConflictItem(this, null, label, 2));
					}
				}
				cursor.Advance();
			}
			IntervalSweep.SweepIntersections(list, new ConflictItemComparer(this));
			return;
		}

		/// <summary>
		/// Scale that GreedyPlacer applies to conflict-edge costs, taken from column 2 of the
		/// current strategy's row.
		/// </summary>
		internal virtual double EdgeWeight()
		{
			return weights[(int)strategy][2];
		}

		/// <summary>
		/// The new calculator wraps whatever model is in place on entry as its Inner model;
		/// ApplyPlacements puts that model back afterward.
		/// </summary>
		internal virtual ILabelMeasurer CreateProfitModel(RouteGroup[] items)
		{
			LabelCostCalculator calculator = new LabelCostCalculator(items, graph);
			calculator.NodeOverlapWeight = weights[(int)strategy][0];
			calculator.EdgeOverlapWeight = weights[(int)strategy][1];
			calculator.CrowdingWeight = weights[(int)strategy][4];
			calculator.AreaWeight = weights[(int)strategy][3];
			calculator.EdgeDistanceWeight = weights[(int)strategy][5];
			calculator.NodeDistanceWeight = weights[(int)strategy][6];
			calculator.Inner = ProfitModel;
			calculator.InnerWeight = weights[(int)strategy][7];
			return calculator;
		}

		internal protected virtual void ApplyBoundsCost(PlacedLabel label, PlacedLabel otherLabel, Edge edge)
		{
			if (strategy != 4)
			{
				// The edge cost is the gap between the two candidate rectangles as computed by
				// BoundsDistance.RectangleGap.
				double distance = BoundsDistance.RectangleGap(label.BoundingBox, otherLabel.BoundingBox);
				edgeCosts.SetDouble(edge, distance);
			}
		}

		internal protected virtual void ApplyNodeProfit(PlacedLabel label, Vertex node, Rectangle2 bounds)
		{
			if (strategy != 4)
			{
				// Group nodes are skipped, so overlapping a group node never enters the profit
				// model.
				if (groupTree == null || !groupTree.IsGroupNode(node))
				{
					LabelCostCalculator calculator = (LabelCostCalculator)ProfitModel;
					calculator.AddNodeOverlap(label, node, bounds);
				}
			}
		}

		internal protected virtual void ApplySegmentProfit(PlacedLabel label, Edge edge, LineSegment segment)
		{
			if (strategy != 4)
			{
				LabelCostCalculator calculator = (LabelCostCalculator)ProfitModel;
				calculator.AddEdgeOverlap(label, edge, segment);
			}
		}

		public ConflictGraphPlacer() : base()
		{
			groupTree = null;
			return;
		}

		static ConflictGraphPlacer()
		{
			double[][] array = new double[][]
			{
				new double[]
				{
					5,
					1,
					1,
					8,
					3,
					5,
					2,
					1
				},
				new double[]
				{
					5,
					1,
					1,
					1,
					1,
					1,
					1,
					1
				},
				new double[]
				{
					1,
					1,
					1,
					8,
					3,
					1,
					1,
					1
				},
				new double[]
				{
					1,
					5,
					1,
					1,
					1,
					1,
					0,
					1
				}
			};
			weights = array;
			return;
		}
	}
}
