/*
 * Reassigns the tracks that orthogonal edge segments use next to each node side, after an optional
 * core layouter has produced the paths. Apply splits long self loops through helper nodes and runs
 * a sweepline visibility pass to get channel patches. It links adjacent patches into a segment
 * graph and registers every line of every edge path with the patch it runs in. Node sides are then
 * handled in descending port-count order through SidePlan and a priority queue: AssignSide builds
 * a bipartite sweep graph between movable port edges and candidate track slots, and
 * ResolveConflicts matches them with a capacity/demand list before moving edge ends. Per-edge
 * SideState, the line-to-register map and the patch maps are shared by all these steps, and most
 * are dropped again at the end of Apply.
 */
using System;
using System.Text;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using FlowSupport;
using Geometry;
namespace GraphLayout
{
	/// <summary>
	/// Runs the wrapped core layouter first and then post-processes its orthogonal edge paths; the
	/// fields below are working state that each Apply call builds again.
	/// </summary>
	internal class OrthogonalRouter4 : LayoutStageBase
	{
		/// <summary>
		/// Groups a node's incident edges by the side their end leg leaves from (index 0 north, 1
		/// south, 2 west, 3 east, matching the direction tables {1, 2, 8, 4} used elsewhere) and
		/// walks the four sides in order of descending port count; currentIndex is the cursor into
		/// sequence.
		/// </summary>
		internal class SidePlan
		{
			/// <summary>
			/// One edge list per side index; an edge whose end leg is neither vertical nor
			/// horizontal is in none of them.
			/// </summary>
			private EdgeList2[] sidePorts;
			/// <summary>
			/// Side indices in visiting order, filled by ComputeSequence; always a permutation of
			/// 0..3.
			/// </summary>
			private int[] sequence;
			private int currentIndex;
			private Vertex node;
			private LayoutGraph graph;
			private readonly OrthogonalRouter4 router;

			/// <summary>
			/// A null selection keeps every incident edge, a non-null one keeps only the sides that
			/// hold at least one selected edge. The sequence is computed last, so it reflects the
			/// filtered lists.
			/// </summary>
			public SidePlan(OrthogonalRouter4 router, Vertex node, ITypedAccessor selection)
			{
				this.router = router;
				this.sidePorts = new EdgeList2[4];
				this.sequence = new int[4];
				for (int i = 0; i < 4; i++)
				{
					this.sidePorts[i] = new EdgeList2();
				}
				this.node = node;
				this.graph = (LayoutGraph)this.node.Graph;
				if (selection != null)
				{
					this.CollectSelectedPorts(selection);
				}
				else
				{
					this.CollectPorts();
				}
				this.ComputeSequence();
			}

			/// <summary>
			/// Fixed edges are skipped. A side keeps all of its non-fixed edges, selected or not,
			/// as long as one of them is selected; sides without one are cleared afterwards, so
			/// they report zero ports and end queue processing for the node.
			/// </summary>
			private void CollectSelectedPorts(ITypedAccessor selection)
			{
				bool[] selected = new bool[4];
				IEdgeCursor cursor = this.node.EnumerateIncidentEdges();
				while (cursor.IsValid)
				{
					Edge edge = cursor.Edge;
					if (!this.router.fixedEdges.GetBoolValue(edge))
					{
						// The end leg is made of the first two path points at the source end and
						// the last two at the target end; for a self loop the node is its source,
						// so the source end is used.
						bool atSource = this.node == edge.Source;
						ObjectLinkedList points = this.graph.GetPathList(edge);
						int count = points.Count;
						Point2 endPoint;
						Point2 nextPoint;
						if (atSource)
						{
							endPoint = (Point2)points.GetAt(0);
							nextPoint = (Point2)points.GetAt(1);
						}
						else
						{
							endPoint = (Point2)points.GetAt(count - 1);
							nextPoint = (Point2)points.GetAt(count - 2);
						}
						// GetSide returns -9 for a diagonal end leg; such an edge joins no side.
						int side = this.GetSide(endPoint, nextPoint);
						if (side != -9)
						{
							this.sidePorts[side].Add(edge);
							if (selection.GetBoolValue(edge))
							{
								selected[side] = true;
							}
						}
					}
					cursor.Advance();
				}
				for (int i = 0; i < 4; i++)
				{
					if (!selected[i])
					{
						this.sidePorts[i].Clear();
					}
				}
			}

			/// <summary>
			/// Same classification as CollectSelectedPorts but without the fixed-edge filter and
			/// without a selection, so every incident edge with an axis-parallel end leg is listed.
			/// </summary>
			private void CollectPorts()
			{
				IEdgeCursor cursor = this.node.EnumerateIncidentEdges();
				while (cursor.IsValid)
				{
					Edge edge = cursor.Edge;
					bool atSource = this.node == edge.Source;
					ObjectLinkedList points = this.graph.GetPathList(edge);
					Point2 endPoint;
					Point2 nextPoint;
					int count = points.Count;
					if (atSource)
					{
						endPoint = (Point2)points.GetAt(0);
						nextPoint = (Point2)points.GetAt(1);
					}
					else
					{
						endPoint = (Point2)points.GetAt(count - 1);
						nextPoint = (Point2)points.GetAt(count - 2);
					}
					int side = this.GetSide(endPoint, nextPoint);
					if (side != -9)
					{
						this.sidePorts[side].Add(edge);
					}
					cursor.Advance();
				}
			}

			/// <summary>
			/// Classifies by the direction of the end leg and by the half of the node the next
			/// point lies in. Example: node y 0, height 40, centre 20; a vertical leg whose next
			/// point has y -30 gives 0, one with y 70 gives 1. A horizontal leg is compared with
			/// the x centre in the same way, giving 2 or 3. A point exactly on the centre gets the
			/// lower index.
			/// </summary>
			private int GetSide(Point2 endPoint, Point2 nextPoint)
			{
				int result;
				// Coordinates closer than Epsilon (0.01) count as equal, so a leg off by rounding
				// noise is still axis-parallel.
				if (Math.Abs(endPoint.XCoord - nextPoint.XCoord) < Epsilon)
				{
					double centerY = this.graph.GetY(this.node) + this.graph.GetHeight(this.node) / 2.0;
					result = ((nextPoint.YCoord <= centerY) ? 0 : 1);
				}
				else if (Math.Abs(endPoint.YCoord - nextPoint.YCoord) < Epsilon)
				{
					double centerX = this.graph.GetX(this.node) + this.graph.GetWidth(this.node) / 2.0;
					result = ((nextPoint.XCoord <= centerX) ? 2 : 3);
				}
				else
				{
					result = -9;
				}
				return result;
			}

			/// <summary>
			/// Puts the fullest side first and the emptiest last, the other two between in
			/// descending count. On ties the maximum takes the earliest index (strict &gt;) and the
			/// minimum the latest (&lt;=), so the two always differ, even when all counts are
			/// equal. Example counts [3, 0, 5, 1]: max 2, min 1, middle {3, 0}; 1 &gt; 3 is false,
			/// so sequence = [2, 0, 3, 1]. Counts never increase along the result, which lets
			/// callers drop a node at its first empty side.
			/// </summary>
			private void ComputeSequence()
			{
				int maxCount = int.MinValue;
				int maxIndex = -1;
				int minCount = int.MaxValue;
				int minIndex = -1;
				for (int i = 0; i < 4; i++)
				{
					if (this.sidePorts[i].Count > maxCount)
					{
						maxIndex = i;
						maxCount = this.sidePorts[i].Count;
					}
					if (this.sidePorts[i].Count <= minCount)
					{
						minIndex = i;
						minCount = this.sidePorts[i].Count;
					}
				}
				this.sequence[0] = maxIndex;
				this.sequence[3] = minIndex;
				// After this loop middle[0] holds the higher of the two remaining indices and
				// middle[1] the lower, so on a tie the lower index is visited first.
				int[] middle = new int[2];
				for (int i = 0; i < 4; i++)
				{
					if (i != minIndex && i != maxIndex)
					{
						middle[1] = middle[0];
						middle[0] = i;
					}
				}
				if (this.sidePorts[middle[0]].Count > this.sidePorts[middle[1]].Count)
				{
					this.sequence[1] = middle[0];
					this.sequence[2] = middle[1];
					return;
				}
				this.sequence[1] = middle[1];
				this.sequence[2] = middle[0];
			}

			public virtual void ResetIndex()
			{
				this.currentIndex = 0;
			}

			/// <summary>
			/// Moves to the next side and returns false once all four have been visited (index 4);
			/// GetSidePorts and GetSideIndex must not be called after that until ResetIndex.
			/// </summary>
			public virtual bool AdvanceSide()
			{
				this.currentIndex++;
				if (this.currentIndex >= 0)
				{
					return this.currentIndex < 4;
				}
				return false;
			}

			/// <summary>
			/// Returns the stored list itself, so sorting it in AssignSide reorders the plan's list
			/// in place.
			/// </summary>
			public virtual EdgeList2 GetSidePorts()
			{
				return this.sidePorts[this.sequence[this.currentIndex]];
			}

			public virtual int GetSideIndex()
			{
				return this.sequence[this.currentIndex];
			}

			/// <summary>
			/// Maps a direction code to its side list: north 1 to 0, south 2 to 1, east 4 to 3,
			/// west 8 to 2. Any other value, including the distant codes, yields null.
			/// </summary>
			public virtual EdgeList2 GetPortsForSide(sbyte direction)
			{
				EdgeList2 result = null;
				switch (direction)
				{
				case 1:
					result = this.sidePorts[0];
					break;
				case 2:
					result = this.sidePorts[1];
					break;
				case 4:
					result = this.sidePorts[3];
					break;
				case 8:
					result = this.sidePorts[2];
					break;
				}
				return result;
			}

			public override string ToString()
			{
				StringBuilder description = new StringBuilder();
				description.Append("[n: ").Append(this.node);
				description.Append("; sequence = (");
				for (int i = 0; i < 3; i++)
				{
					description.Append(this.sequence[i]).Append(", ");
				}
				description.Append(this.sequence[3]).Append(")");
				description.Append("; currIndex = ").Append(this.currentIndex).Append("]");
				return description.ToString();
			}
		}
		/// <summary>
		/// Payload of one vertex of the per-side sweep graph. Direct nodes (IsDirect) stand for a
		/// candidate track slot, carry a TrackEntry and hold in Position the free length estimated
		/// for it; other nodes stand for a port edge, carry the Edge and hold in Position the width
		/// that edge needs. The link field chains the direct nodes, and separately the edge nodes,
		/// in creation order for BoundaryWalker.
		/// </summary>
		internal class SweepNode
		{
			public bool IsDirect;
			private object payload;
			private int count;
			private int index;
			private object link;
			private EdgeList2 edges;
			internal double Position;
			private readonly OrthogonalRouter4 router;

			public virtual object GetPayload()
			{
				return this.payload;
			}

			public virtual void SetPayload(object value)
			{
				this.payload = value;
			}

			public virtual int GetCount()
			{
				return this.count;
			}

			public virtual void SetCount(int value)
			{
				this.count = value;
			}

			public virtual void DecrementCount()
			{
				this.count--;
			}

			public virtual int GetIndex()
			{
				return this.index;
			}

			public virtual void SetIndex(int value)
			{
				this.index = value;
			}

			public virtual object GetLink()
			{
				return this.link;
			}

			public virtual void SetLink(object value)
			{
				this.link = value;
			}

			/// <summary>
			/// The list is created on the first AddEdge, so GetEdgeCursor returns null until then.
			/// </summary>
			public virtual void AddEdge(Edge edge)
			{
				if (this.edges == null)
				{
					this.edges = new EdgeList2();
				}
				this.edges.Add(edge);
			}

			public virtual IEdgeCursor GetEdgeCursor()
			{
				if (this.edges != null)
				{
					return this.edges.GetCursor2();
				}
				return null;
			}

			public virtual double GetPosition()
			{
				return this.Position;
			}

			public virtual void SetPosition(double value)
			{
				this.Position = value;
			}

			public virtual void PrintEdges()
			{
				if (this.edges == null)
				{
					System.Console.Out.WriteLine("  no real edges here");
					return;
				}
				for (IEdgeCursor cursor = this.edges.GetCursor2(); cursor.IsValid; cursor.Advance())
				{
					System.Console.Out.WriteLine("  dec.edge() = " + cursor.Edge);
				}
			}

			internal SweepNode(OrthogonalRouter4 router)
			{
				this.router = router;
			}
		}
		/// <summary>
		/// A candidate track: the register (channel patch) it lies in and its coordinate across
		/// that patch, for example an x value for a vertical patch.
		/// </summary>
		internal class TrackEntry
		{
			public readonly SegmentRegister Segment;
			public readonly double Offset;
			private readonly OrthogonalRouter4 router;

			public TrackEntry(OrthogonalRouter4 router, SegmentRegister segment, double offset)
			{
				this.router = router;
				this.Segment = segment;
				this.Offset = offset;
			}
		}
		/// <summary>
		/// Checks a tentative pairing in ResolveConflicts against the nodes that come later in the
		/// link chains, using its own capacity list: Trace adds demand for the later edge nodes,
		/// TryBalance adds capacity for the later slots and then tests feasibility.
		/// </summary>
		internal class BoundaryWalker
		{
			private ObjectLinkedList capacities;
			private readonly OrthogonalRouter4 router;

			public BoundaryWalker(OrthogonalRouter4 router)
			{
				this.router = router;
				this.capacities = new ObjectLinkedList();
			}

			/// <summary>
			/// Given an edge node, follows its link chain (itself excluded) and records one demand
			/// unit at the width of each later edge node not yet removed. On a direct node it does
			/// nothing.
			/// </summary>
			public virtual void Trace(Vertex node)
			{
				SweepNode info = (SweepNode)this.router.sweepNodes.GetValue(node);
				if (info.IsDirect)
				{
					return;
				}
				bool done = false;
				while (!done)
				{
					node = (Vertex)info.GetLink();
					if (node != null)
					{
						info = (SweepNode)this.router.sweepNodes.GetValue(node);
						if (!this.router.removedNodes.GetBoolValue(node))
						{
							this.router.AddCapacity(this.capacities, info.Position);
						}
					}
					else
					{
						done = true;
					}
				}
			}

			/// <summary>
			/// Given a slot node, adds capacity for every later slot in its chain that is not
			/// removed and reports feasibility; a non-direct node returns false at once. Capacity
			/// added here stays in the list, so several calls on one walker add up.
			/// </summary>
			public virtual bool TryBalance(Vertex node)
			{
				SweepNode info = (SweepNode)this.router.sweepNodes.GetValue(node);
				if (!info.IsDirect)
				{
					return false;
				}
				bool done = false;
				while (!done)
				{
					node = (Vertex)info.GetLink();
					if (node != null)
					{
						info = (SweepNode)this.router.sweepNodes.GetValue(node);
						if (!this.router.removedNodes.GetBoolValue(node))
						{
							this.router.IncrementDemandUpTo(this.capacities, info.Position);
						}
					}
					else
					{
						done = true;
					}
				}
				return this.IsFeasible();
			}

			/// <summary>
			/// Visits entries from the end that Reset selects, stepping with Remove2, and keeps a
			/// running sum of Demand. It fails where an entry with demand has Capacity below that
			/// sum, or where any Capacity is below its own Demand. Example: entries (2: cap 1, dem
			/// 1) and (5: cap 1, dem 1); in either visiting order the second entry sees a sum of 2
			/// against capacity 1, so the result is false.
			/// </summary>
			private bool IsFeasible()
			{
				bool result = true;
				int demandSum = 0;
				GraphAlgorithms.ICursor cursor = this.capacities.GetCursor();
				cursor.Reset();
				while (cursor.IsValid)
				{
					if (!result)
					{
						break;
					}
					CapacityEntry entry = (CapacityEntry)cursor.Current;
					demandSum += entry.Demand;
					if (entry.Demand > 0 && entry.Capacity < demandSum)
					{
						result = false;
					}
					if (entry.Capacity < entry.Demand)
					{
						result = false;
					}
					cursor.Remove2();
				}
				return result;
			}
		}
		/// <summary>
		/// One point of the width scale: Demand counts edge nodes whose required width equals
		/// Coordinate, Capacity counts slots whose length is at least Coordinate. AddCapacity
		/// raises the first counter and IncrementDemandUpTo the second.
		/// </summary>
		internal class CapacityEntry
		{
			internal double Coordinate;
			internal int Capacity;
			internal int Demand;
			private readonly OrthogonalRouter4 router;

			public CapacityEntry(OrthogonalRouter4 router, double coordinate, int capacity, int demand)
			{
				this.router = router;
				this.Coordinate = coordinate;
				this.Capacity = capacity;
				this.Demand = demand;
			}
		}
		/// <summary>
		/// Values for Mode: 0 uses every node, 4 only nodes marked in the SelectedNodesKey
		/// provider, 2 only nodes with marked edges in the SelectedEdgesKey provider; Apply treats
		/// any other value like 0.
		/// </summary>
		public const sbyte ModeDefault = 0;
		public const sbyte ModeSubset = 4;
		public const sbyte ModePorts = 2;
		/// <summary>
		/// Direction codes used by the switch statements below; side index i maps to {1, 2, 8,
		/// 4}[i], that is north, south, west, east.
		/// </summary>
		private const sbyte DirectionNorth = 1;
		private const sbyte DirectionNorthDistant = 10;
		private const sbyte DirectionSouth = 2;
		private const sbyte DirectionSouthDistant = 20;
		private const sbyte DirectionWest = 8;
		private const sbyte DirectionWestDistant = 80;
		private const sbyte DirectionEast = 4;
		private const sbyte DirectionEastDistant = 40;
		private const double Epsilon = 0.01;
		private LayoutGraph graph;
		/// <summary>
		/// Maps each LineSegment of a registered edge path to the SegmentRegister (channel patch)
		/// holding it; MoveEdgeEnd and RemapEdgeLines keep it in step when the path geometry
		/// changes.
		/// </summary>
		private PortFilter lineRegisters;
		/// <summary>
		/// Sweep vertices already settled by ResolveConflicts, either as a paired edge node or as a
		/// used slot.
		/// </summary>
		private IMutableStore removedNodes;
		/// <summary>
		/// Sweep edges chosen as final slot pairings; the last pass of ResolveConflicts reads them
		/// back.
		/// </summary>
		private IMutablePropertyStore keptEdges;
		private IMutableStore sweepNodes;
		/// <summary>
		/// Scratch bipartite graph for one node side, built by AssignSide and cleared after each
		/// side.
		/// </summary>
		private Graph2 sweepGraph;
		/// <summary>
		/// Edges that could not be mapped onto channel patches, or whose first line lies inside the
		/// source box; they keep their path and take no part in track assignment.
		/// </summary>
		private IMutablePropertyStore fixedEdges;
		/// <summary>
		/// Per-edge SideState: strong-port flags, marks, the chain of registered lines and the
		/// flagged state set once an edge's single line has been moved.
		/// </summary>
		private IMutablePropertyStore sideStates;
		/// <summary>
		/// Channel patches from the visibility sweep; each one with a non-zero axis range becomes a
		/// vertex of the segment graph.
		/// </summary>
		private ObjectLinkedList verticalPatches;
		private ObjectLinkedList horizontalPatches;
		/// <summary>
		/// Maps a patch to DirectionalBuckets of the nodes bounding it; .First of a bucket is read
		/// as the node on that side.
		/// </summary>
		private ITypedAccessor patchAdjacency;
		/// <summary>
		/// Maps a layout node to DirectionalBuckets of the patch registers touching each of its
		/// sides.
		/// </summary>
		private ITypedAccessor vertexPatches;
		private ITypedAccessor segmentAdjacency;
		/// <summary>
		/// segmentNodes maps a patch to its segment-graph vertex and nodeSegments maps back; both
		/// are filled together in BuildSegmentGraph.
		/// </summary>
		private SegmentFilter segmentNodes;
		private IMutableStore nodeSegments;
		private IMutableStore sidePlans;
		/// <summary>
		/// Capacity list of the side that ResolveConflicts is currently matching.
		/// </summary>
		private ObjectLinkedList capacities;
		/// <summary>
		/// When set, EstimateSegment adds spacer candidates (empty tracks) before, after or across
		/// the occupied tracks of a register.
		/// </summary>
		internal bool AddSpacers;
		/// <summary>
		/// When set, every track assignment pass is run a second time after clearing the first
		/// pass's estimates.
		/// </summary>
		internal bool BalanceTracks;
		/// <summary>
		/// Selects grid positions (Origin, GridStep) and Spacing for spacers and gaps instead of
		/// PreferredPitch.
		/// </summary>
		internal bool UseFixedSpacing;
		internal Point2 Origin;
		internal int Spacing;
		internal int GridStep;
		internal double PreferredPitch;
		internal sbyte Mode;
		/// <summary>
		/// Helper nodes created by SplitSelfLoops, consumed by RestoreSelfLoops.
		/// </summary>
		internal IObjectSet splitNodes;
		public OrthogonalRouter4()
		{
		}

		/// <summary>
		/// Mode 2 needs the SelectedEdgesKey data provider and mode 4 needs the SelectedNodesKey provider. They are
		/// checked before any work is done. The order of the steps matters. Strong ports are marked
		/// before self loops are split, so the split halves inherit the flags. Visibility is
		/// computed after the split, so the helper nodes act as obstacles. Segments are registered
		/// before tracks are assigned, and loops are restored last.
		/// </summary>
		public override void Apply(LayoutGraph layoutGraph)
		{
			// The provider checks run before the core layouter, so a missing provider aborts
			// before the graph is changed.
			if (this.Mode == 2)
			{
				ITypedAccessor provider = layoutGraph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
				if (provider == null)
				{
					throw new System.InvalidOperationException("No DataProvider " + LayouterKeys.SelectedEdgesKey + " registered with graph!");
				}
			}
			else if (this.Mode == 4)
			{
				ITypedAccessor provider = layoutGraph.GetDataProvider(LayouterKeys.SelectedNodesKey);
				if (provider == null)
				{
					throw new System.InvalidOperationException("No DataProvider " + LayouterKeys.SelectedNodesKey + " registered with graph!");
				}
			}
			ILayoutStep coreLayouter = this.CoreLayouter;
			if (coreLayouter != null)
			{
				coreLayouter.Apply(layoutGraph);
			}
			// Without edges there is nothing to route, and no working state is created.
			if (layoutGraph.EdgeCount == 0)
			{
				return;
			}
			this.graph = layoutGraph;
			// A SideState is created for every edge before MarkStrongPorts, which reads them
			// without null checks.
			this.sideStates = layoutGraph.CreateEdgeMap();
			for (IEdgeCursor cursor = layoutGraph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				this.sideStates.SetObject(cursor.Edge, new SideState());
			}
			this.MarkStrongPorts();
			// The sweep structures are created once and reused for every side; AssignSide fills
			// the graph and the queue loops clear it.
			this.sweepGraph = new Graph2();
			this.sweepNodes = this.sweepGraph.CreateNodeMap();
			this.removedNodes = this.sweepGraph.CreateNodeMap();
			this.keptEdges = this.sweepGraph.CreateEdgeMap();
			this.lineRegisters = new PortFilter();
			this.fixedEdges = layoutGraph.CreateEdgeMap();
			this.SplitSelfLoops(layoutGraph);
			this.ComputeVisibility();
			this.BuildSegmentGraph();
			this.RouteUnfixedEdges();
			switch (this.Mode)
			{
			case 2:
				this.AssignTracksByPortGroup();
				break;
			case 4:
				this.AssignSelectedTracks();
				break;
			case 0:
			default:
				this.AssignTracksByPriority();
				break;
			}
			this.RestoreSelfLoops();
			layoutGraph.RegisterEdgeMap(this.fixedEdges);
			layoutGraph.RegisterEdgeMap(this.sideStates);
			// Patch and segment-graph references are cleared here; the next Apply rebuilds them.
			this.segmentNodes = null;
			this.vertexPatches = null;
			this.patchAdjacency = null;
			this.segmentAdjacency = null;
			this.vertexPatches = null;
			this.horizontalPatches = null;
			this.verticalPatches = null;
			this.nodeSegments = null;
		}

		public override bool TryApply(LayoutGraph layoutGraph)
		{
			ILayoutStep coreLayouter = this.CoreLayouter;
			// Only the core layouter is consulted; with none set the result is true.
			return coreLayouter == null || coreLayouter.TryApply(layoutGraph);
		}

		/// <summary>
		/// Any value other than 2 or 4 behaves like the default mode in Apply.
		/// </summary>
		public virtual void SetMode(sbyte mode)
		{
			this.Mode = mode;
		}

		/// <summary>
		/// Sets the flag for each end whose port constraint is strong. For an edge with no bends
		/// and exactly one strong end, the other end is marked too: MoveEdgeEnd moves the opposite
		/// end point of a bendless edge along with the moved end, which would shift the strong end.
		/// Example: strong source, free target, no bends gives a marked target. Flagged or marked
		/// ends are skipped by AssignSide and block slots in EstimateSegment.
		/// </summary>
		private void MarkStrongPorts()
		{
			IEdgeCursor cursor = this.graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				SideState state = (SideState)this.sideStates.GetValue(edge);
				PortSide sourceSide = PortSide.GetSourceConstraint(this.graph, edge);
				PortSide targetSide = PortSide.GetTargetConstraint(this.graph, edge);
				if (sourceSide != null && sourceSide.Strong)
				{
					state.SetFlag(true, true);
				}
				if (targetSide != null && targetSide.Strong)
				{
					state.SetFlag(false, true);
				}
				bool noBends;
				if ((noBends = (this.graph.GetPointList(edge).Count == 0)) && state.GetFlag(true) && !state.GetFlag(false))
				{
					state.SetMark(false, true);
				}
				else if (noBends && !state.GetFlag(true) && state.GetFlag(false))
				{
					state.SetMark(true, true);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Turns a direction by a quarter: north to east, east to south, south to west, west to
		/// north. Distant codes and any other value throw ArgumentException.
		/// </summary>
		internal virtual sbyte RotateDirection(sbyte direction)
		{
			switch (direction)
			{
			case 1:
				return 4;
			case 2:
				return 8;
			case 4:
				return 2;
			case 8:
				return 1;
			default:
				throw new System.ArgumentException(string.Empty + direction);
			}
		}

		/// <summary>
		/// Creates one vertex per patch whose start and end axis differ, since a zero-width patch
		/// holds no track, and records the mapping both ways. Edges are added only while visiting
		/// vertical patches, to adjacent patches that already have a vertex and whose rectangle
		/// intersects the vertical one, so horizontal patches are linked only through vertical
		/// neighbours. FindNextSegment, FindAdjacentSegments and CollectOverlaps walk these edges.
		/// </summary>
		private void BuildSegmentGraph()
		{
			Graph2 segmentGraph = new Graph2();
			if (this.nodeSegments != null)
			{
				segmentGraph.RegisterNodeMap(this.nodeSegments);
			}
			this.nodeSegments = segmentGraph.CreateNodeMap();
			this.segmentNodes = new SegmentFilter();
			GraphAlgorithms.ICursor horizontalCursor = this.horizontalPatches.GetCursor();
			while (horizontalCursor.IsValid)
			{
				Segment2 segment = (Segment2)horizontalCursor.Current;
				if (segment.GetStartAxis() != segment.GetEndAxis())
				{
					Vertex vertex = segmentGraph.CreateNode();
					this.segmentNodes.Store(segment, vertex);
					this.nodeSegments.SetObject(vertex, segment);
				}
				horizontalCursor.Advance();
			}
			GraphAlgorithms.ICursor verticalCursor = this.verticalPatches.GetCursor();
			while (verticalCursor.IsValid)
			{
				Segment2 segment = (Segment2)verticalCursor.Current;
				if (segment.GetStartAxis() != segment.GetEndAxis())
				{
					Vertex vertex = segmentGraph.CreateNode();
					this.segmentNodes.Store(segment, vertex);
					this.nodeSegments.SetObject(vertex, segment);
					// Rectangle spanned by the patch's start and end points, used only for the
					// contact test with its neighbours.
					RectangleBase.FrameRectangle bounds = new RectangleBase.FrameRectangle(segment.Start.XCoord, segment.Start.YCoord, segment.End.XCoord - segment.Start.XCoord, segment.End.YCoord - segment.Start.YCoord);
					GraphAlgorithms.ICursor adjacentCursor = ((ObjectLinkedList)this.segmentAdjacency.GetValue(segment)).GetCursor();
					while (adjacentCursor.IsValid)
					{
						Segment2 adjacent = (Segment2)adjacentCursor.Current;
						if (adjacent.GetStartAxis() != adjacent.GetEndAxis())
						{
							RectangleBase.FrameRectangle adjacentBounds = new RectangleBase.FrameRectangle(adjacent.Start.XCoord, adjacent.Start.YCoord, adjacent.End.XCoord - adjacent.Start.XCoord, adjacent.End.YCoord - adjacent.Start.YCoord);
							Vertex adjacentVertex = (Vertex)this.segmentNodes.GetValue(adjacent);
							if (adjacentVertex != null && bounds.Intersects(adjacentBounds))
							{
								segmentGraph.CreateEdge(vertex, (Vertex)this.segmentNodes.GetValue(adjacent));
							}
						}
						adjacentCursor.Advance();
					}
				}
				verticalCursor.Advance();
			}
		}

		/// <summary>
		/// Runs a sweepline visibility pass with terminal segments included and keeps its patch
		/// lists and adjacency maps. In fixed-spacing mode the halo settings are 5 × Spacing
		/// (CustomHalo) and 0.5; otherwise Halo is PreferredPitch.
		/// </summary>
		private void ComputeVisibility()
		{
			SweeplineVisibility visibility = new SweeplineVisibility(this.graph, new EdgeList2());
			if (this.UseFixedSpacing)
			{
				visibility.CustomHalo = 5 * this.Spacing;
				visibility.Halo = 0.5;
			}
			else
			{
				visibility.Halo = this.PreferredPitch;
			}
			visibility.UseTerminalSegments = true;
			visibility.SweepMode = 8;
			visibility.RunSweep();
			this.verticalPatches = visibility.VerticalSightPatches;
			this.horizontalPatches = visibility.HorizontalSightPatches;
			this.patchAdjacency = visibility.PatchAdjacency;
			this.vertexPatches = visibility.VertexPatches;
			this.segmentAdjacency = visibility.SegmentAdjacency;
		}

		/// <summary>
		/// Recognises only the keys TT (BalanceTracks) and addS (AddSpacers), each with a boolean
		/// value; any other key or a non-boolean value changes nothing and returns false.
		/// </summary>
		internal virtual bool TrySetOption(string key, object value)
		{
			bool result = false;
			if (key.Equals("TT"))
			{
				if (value is bool)
				{
					this.BalanceTracks = UtilityHelpers.ConvertToBoolean((IConvertible)value);
					result = true;
				}
			}
			else if (key.Equals("addS") && value is bool)
			{
				this.AddSpacers = UtilityHelpers.ConvertToBoolean((IConvertible)value);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// When called from Apply, fixedEdges is still empty, so every edge is tried; RegisterEdge
		/// may then mark it fixed.
		/// </summary>
		internal virtual void RouteUnfixedEdges()
		{
			IEdgeCursor cursor = this.graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (!this.fixedEdges.GetBoolValue(edge))
				{
					this.RegisterEdge(edge);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Maps each line of the edge path onto a patch register: the first line through the source
		/// node's side bucket, each later line through the segment-graph neighbours of the previous
		/// register. Each line is stored in its register as a track piece and appended to the
		/// edge's SideState chain. A line that matches no register marks the edge fixed and ends
		/// the walk.
		/// </summary>
		private void RegisterEdge(Edge edge)
		{
			Vertex source = edge.Source;
			SideState state = (SideState)this.sideStates.GetValue(edge);
			if (state == null)
			{
				state = new SideState();
				this.sideStates.SetObject(edge, state);
			}
			ILineSegmentHolder lines = this.graph.GetPath(edge).GetSegments();
			LineSegment lineSegment = lines.LineSegment;
			Point2 firstEndPoint = lineSegment.FirstEndPoint;
			Point2 secondEndPoint = lineSegment.SecondEndPoint;
			// A first line lying wholly inside the source box has no patch to run in, so the edge
			// keeps its path.
			if (this.graph.GetRectangle(source).Contains(firstEndPoint) && this.graph.GetRectangle(source).Contains(secondEndPoint))
			{
				this.fixedEdges.SetBool(edge, true);
				return;
			}
			SegmentRegister lastSegment = this.FindFirstSegment(edge, firstEndPoint, secondEndPoint, source);
			if (lastSegment == null)
			{
				this.fixedEdges.SetBool(edge, true);
				return;
			}
			// For a vertical register the x value is the track coordinate and the y values its
			// extent; a horizontal register swaps the roles.
			if (lastSegment.GetVertical())
			{
				lastSegment.AddSegment(edge, firstEndPoint.XCoord, firstEndPoint.YCoord, secondEndPoint.YCoord);
			}
			else
			{
				lastSegment.AddSegment(edge, firstEndPoint.YCoord, firstEndPoint.XCoord, secondEndPoint.XCoord);
			}
			this.lineRegisters.Store(lineSegment, lastSegment);
			state.AddChainEdge(lineSegment);
			lines.Advance();
			while (lines.IsValid)
			{
				LineSegment nextLine = lines.LineSegment;
				firstEndPoint = nextLine.FirstEndPoint;
				secondEndPoint = nextLine.SecondEndPoint;
				SegmentRegister nextSegment = this.FindNextSegment(edge, firstEndPoint, secondEndPoint, lastSegment);
				if (nextSegment == null)
				{
					this.fixedEdges.SetBool(edge, true);
					return;
				}
				if (nextSegment.GetVertical())
				{
					nextSegment.AddSegment(edge, firstEndPoint.XCoord, firstEndPoint.YCoord, secondEndPoint.YCoord);
				}
				else
				{
					nextSegment.AddSegment(edge, firstEndPoint.YCoord, firstEndPoint.XCoord, secondEndPoint.XCoord);
				}
				this.lineRegisters.Store(nextLine, nextSegment);
				state.AddChainEdge(nextLine);
				lastSegment = nextSegment;
				lines.Advance();
			}
		}

		/// <summary>
		/// Picks, from the source node's bucket for the side the first line leaves from, the first
		/// register whose axis range [start, end) contains the line's start coordinate across that
		/// side: x for north and south, y for east and west. Example: a north leg at x 35 matches a
		/// register spanning [30, 40) but not [40, 50). Returns null when the side is undetermined
		/// or nothing matches.
		/// </summary>
		private SegmentRegister FindFirstSegment(Edge edge, Point2 start, Point2 end, Vertex node)
		{
			sbyte[] directions = new sbyte[]
			{
				1,
				2,
				8,
				4
			};
			SegmentRegister result = null;
			DirectionalBuckets buckets = (DirectionalBuckets)this.vertexPatches.GetValue(node);
			int side = this.GetSide(node, start, end);
			if (side == -9)
			{
				return null;
			}
			ObjectLinkedList candidates = null;
			double coordinate = 0.0;
			switch (directions[side])
			{
			case 1:
				candidates = buckets.North;
				coordinate = start.XCoord;
				break;
			case 2:
				candidates = buckets.South;
				coordinate = start.XCoord;
				break;
			case 4:
				candidates = buckets.East;
				coordinate = start.YCoord;
				break;
			case 8:
				candidates = buckets.West;
				coordinate = start.YCoord;
				break;
			}
			bool found = false;
			GraphAlgorithms.ICursor cursor = candidates.GetCursor();
			while (cursor.IsValid)
			{
				if (found)
				{
					break;
				}
				SegmentRegister candidate = (SegmentRegister)cursor.Current;
				if (coordinate >= candidate.GetStartAxis() && coordinate < candidate.GetEndAxis())
				{
					found = true;
					result = candidate;
				}
				cursor.Advance();
			}
			return result;
		}

		/// <summary>
		/// Searches only the segment-graph neighbours of the previous register. After a vertical
		/// register the next line is horizontal, so its y is tested against the neighbour's axis
		/// range; after a horizontal one, its x. The half-open range means a coordinate on a shared
		/// border matches only the patch that begins there.
		/// </summary>
		private SegmentRegister FindNextSegment(Edge edge, Point2 start, Point2 end, SegmentRegister previous)
		{
			SegmentRegister result = null;
			Vertex vertex = (Vertex)this.segmentNodes.GetValue(previous);
			double coordinate = previous.GetVertical() ? start.YCoord : start.XCoord;
			bool found = false;
			IEdgeCursor cursor = vertex.EnumerateIncidentEdges();
			while (cursor.IsValid)
			{
				if (found)
				{
					break;
				}
				SegmentRegister candidate = (SegmentRegister)this.nodeSegments.GetValue(cursor.Edge.GetOpposite(vertex));
				if (coordinate >= candidate.GetStartAxis() && coordinate < candidate.GetEndAxis())
				{
					found = true;
					result = candidate;
				}
				cursor.Advance();
			}
			return result;
		}

		/// <summary>
		/// Same classification as SidePlan.GetSide, for a line given by its two end points and an
		/// arbitrary node; FindFirstSegment uses it to choose the bucket.
		/// </summary>
		private int GetSide(Vertex node, Point2 start, Point2 end)
		{
			int result;
			if (Math.Abs(start.XCoord - end.XCoord) < Epsilon)
			{
				double centerY = this.graph.GetY(node) + this.graph.GetHeight(node) / 2.0;
				result = ((end.YCoord <= centerY) ? 0 : 1);
			}
			else if (Math.Abs(start.YCoord - end.YCoord) < Epsilon)
			{
				double centerX = this.graph.GetX(node) + this.graph.GetWidth(node) / 2.0;
				result = ((end.XCoord <= centerX) ? 2 : 3);
			}
			else
			{
				result = -9;
			}
			return result;
		}

		/// <summary>
		/// Builds a SidePlan per node and feeds sides through a queue keyed on the negated port
		/// count, so Min is the side with most ports over all nodes. After each side the node is
		/// re-keyed with its next side's count, or removed when that count is zero or its sides run
		/// out; since counts never rise along a sequence, no later side has ports. Example: A [5,
		/// 2, 0, 0], B [3, 3, 1, 0] are handled as A5, B3, B3, A2, B1.
		/// </summary>
		internal virtual void AssignTracksByPriority()
		{
			Algorithms.IntPriorityQueue queue = new Algorithms.IntPriorityQueue(this.graph);
			this.sidePlans = this.graph.CreateNodeMap();
			for (INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				SidePlan plan = new SidePlan(this, node, null);
				this.sidePlans.SetObject(node, plan);
				int count = plan.GetSidePorts().Count;
				if (count > 0)
				{
					queue.Add(node, -count);
				}
			}
			while (!queue.Empty)
			{
				Vertex node = queue.Min;
				SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
				this.AssignSide(node, plan.GetSidePorts());
				// Clears the per-side sweep graph before the next side builds its own.
				this.sweepGraph.Clear();
				if (plan.AdvanceSide())
				{
					int count = plan.GetSidePorts().Count;
					if (count > 0)
					{
						queue.UpdatePriority(node, -count);
					}
					else
					{
						queue.RemoveMin();
					}
				}
				else
				{
					queue.RemoveMin();
				}
			}
			// Clears the estimates of every register bordering each node, with the flag matching
			// the ascending direction AssignSide uses for that side, then reruns the same queue
			// over all sides against the tracks moved in the first pass.
			if (this.BalanceTracks)
			{
				for (INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node = cursor.Node;
					DirectionalBuckets buckets = (DirectionalBuckets)this.vertexPatches.GetValue(node);
					for (GraphAlgorithms.ICursor north = buckets.North.GetCursor(); north.IsValid; north.Advance())
					{
						((SegmentRegister)north.Current).ClearEstimates(false);
					}
					for (GraphAlgorithms.ICursor south = buckets.South.GetCursor(); south.IsValid; south.Advance())
					{
						((SegmentRegister)south.Current).ClearEstimates(true);
					}
					for (GraphAlgorithms.ICursor west = buckets.West.GetCursor(); west.IsValid; west.Advance())
					{
						((SegmentRegister)west.Current).ClearEstimates(false);
					}
					for (GraphAlgorithms.ICursor east = buckets.East.GetCursor(); east.IsValid; east.Advance())
					{
						((SegmentRegister)east.Current).ClearEstimates(true);
					}
					SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
					plan.ResetIndex();
					int count = plan.GetSidePorts().Count;
					if (count > 0)
					{
						queue.Add(node, -count);
					}
				}
				while (!queue.Empty)
				{
					Vertex node = queue.Min;
					SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
					this.AssignSide(node, plan.GetSidePorts());
					this.sweepGraph.Clear();
					if (plan.AdvanceSide())
					{
						int count = plan.GetSidePorts().Count;
						if (count > 0)
						{
							queue.UpdatePriority(node, -count);
						}
						else
						{
							queue.RemoveMin();
						}
					}
					else
					{
						queue.RemoveMin();
					}
				}
			}
			// sidePlans is registered only after both passes, because AssignSide looks plans up in
			// it.
			this.graph.RegisterNodeMap(this.sidePlans);
			queue.Dispose();
		}

		/// <summary>
		/// For each self loop whose path list has at least five points, moves the first leg onto a
		/// new 1×1 helper node centred on the third point: with points p0..p4 the helper edge gets
		/// [p0, p1, p2] and the loop becomes helper to target with [p2, p3, p4]. Both strong-port
		/// flags of the loop are copied to the helper edge. Loops with fewer points stay whole.
		/// </summary>
		internal virtual void SplitSelfLoops(LayoutGraph layoutGraph)
		{
			this.splitNodes = new HashSet();
			IEdgeCursor cursor = layoutGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (edge.SelfLoop)
				{
					ObjectLinkedList points = layoutGraph.GetPathList(edge);
					if (points.Count >= 5)
					{
						ObjectLinkedList firstPoints = new ObjectLinkedList();
						firstPoints.Add(points.PopFirst());
						firstPoints.Add(points.PopFirst());
						firstPoints.Add(points.First);
						Vertex helper = layoutGraph.CreateNode();
						layoutGraph.SetSize(helper, 1.0, 1.0);
						// After the two pops points.First is p2, the point shared by both halves.
						layoutGraph.SetCenter(helper, (Point2)points.First);
						Edge helperEdge = layoutGraph.CreateEdge(edge.Source, helper);
						SideState helperState = new SideState();
						if (((SideState)this.sideStates.GetValue(edge)).GetFlag(true))
						{
							helperState.SetFlag(true, true);
						}
						if (((SideState)this.sideStates.GetValue(edge)).GetFlag(false))
						{
							helperState.SetFlag(false, true);
						}
						this.sideStates.SetObject(helperEdge, helperState);
						layoutGraph.SetPath(helperEdge, firstPoints);
						layoutGraph.SetEdgeEnds(edge, helper, edge.Target);
						layoutGraph.SetPath(edge, points);
						this.splitNodes.Add(helper);
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Undoes SplitSelfLoops. For each helper, the path of the incoming helper edge without its
		/// last point is joined to the loop's path, so [p0, p1, p2] and [q2, q3, q4] become [p0,
		/// p1, q2, q3, q4], keeping whatever position routing left at the shared point on the loop
		/// side. The loop is re-attached to the original source, and the helper edge and node are
		/// removed.
		/// </summary>
		internal virtual void RestoreSelfLoops()
		{
			IObjectIterator iterator = this.splitNodes.GetIterator();
			while (iterator.HasNext)
			{
				Vertex helper = (Vertex)iterator.Next();
				// From SplitSelfLoops each helper has one out-edge (the loop) and one in-edge (the
				// split-off first leg).
				Edge outEdge = helper.FirstOutEdge;
				Edge inEdge = helper.FirstInEdge;
				ObjectLinkedList outPoints = this.graph.GetPathList(outEdge);
				ObjectLinkedList inPoints = this.graph.GetPathList(inEdge);
				inPoints.PopLast();
				inPoints.AppendList(outPoints);
				this.graph.RemoveEdge(inEdge);
				this.graph.SetEdgeEnds(outEdge, inEdge.Source, outEdge.Target);
				this.graph.RemoveNode(helper);
				this.graph.SetPath(outEdge, inPoints);
			}
			this.splitNodes = null;
		}

		/// <summary>
		/// Same two-pass queue as AssignTracksByPriority, restricted to nodes the SelectedNodesKey
		/// provider marks true; plans are built without an edge selection, so every side of a
		/// selected node takes part.
		/// </summary>
		internal virtual void AssignSelectedTracks()
		{
			Algorithms.IntPriorityQueue queue = new Algorithms.IntPriorityQueue(this.graph);
			this.sidePlans = this.graph.CreateNodeMap();
			ITypedAccessor selected = this.graph.GetDataProvider(LayouterKeys.SelectedNodesKey);
			for (INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				if (selected.GetBoolValue(node))
				{
					SidePlan plan = new SidePlan(this, node, null);
					this.sidePlans.SetObject(node, plan);
					int count = plan.GetSidePorts().Count;
					if (count > 0)
					{
						queue.Add(node, -count);
					}
				}
			}
			while (!queue.Empty)
			{
				Vertex node = queue.Min;
				SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
				this.AssignSide(node, plan.GetSidePorts());
				this.sweepGraph.Clear();
				if (plan.AdvanceSide())
				{
					int count = plan.GetSidePorts().Count;
					if (count > 0)
					{
						queue.UpdatePriority(node, -count);
					}
					else
					{
						queue.RemoveMin();
					}
				}
				else
				{
					queue.RemoveMin();
				}
			}
			// The balancing pass clears and reruns only the sides of selected nodes.
			if (this.BalanceTracks)
			{
				for (INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node = cursor.Node;
					if (selected.GetBoolValue(node))
					{
						DirectionalBuckets buckets = (DirectionalBuckets)this.vertexPatches.GetValue(node);
						for (GraphAlgorithms.ICursor north = buckets.North.GetCursor(); north.IsValid; north.Advance())
						{
							((SegmentRegister)north.Current).ClearEstimates(false);
						}
						for (GraphAlgorithms.ICursor south = buckets.South.GetCursor(); south.IsValid; south.Advance())
						{
							((SegmentRegister)south.Current).ClearEstimates(true);
						}
						for (GraphAlgorithms.ICursor west = buckets.West.GetCursor(); west.IsValid; west.Advance())
						{
							((SegmentRegister)west.Current).ClearEstimates(false);
						}
						for (GraphAlgorithms.ICursor east = buckets.East.GetCursor(); east.IsValid; east.Advance())
						{
							((SegmentRegister)east.Current).ClearEstimates(true);
						}
						SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
						plan.ResetIndex();
						int count = plan.GetSidePorts().Count;
						if (count > 0)
						{
							queue.Add(node, -count);
						}
					}
				}
				while (!queue.Empty)
				{
					Vertex node = queue.Min;
					SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
					this.AssignSide(node, plan.GetSidePorts());
					this.sweepGraph.Clear();
					if (plan.AdvanceSide())
					{
						int count = plan.GetSidePorts().Count;
						if (count > 0)
						{
							queue.UpdatePriority(node, -count);
						}
						else
						{
							queue.RemoveMin();
						}
					}
					else
					{
						queue.RemoveMin();
					}
				}
			}
			this.graph.RegisterNodeMap(this.sidePlans);
			queue.Dispose();
		}

		/// <summary>
		/// Only nodes with at least one non-fixed incident edge marked in the SelectedEdgesKey provider
		/// take part. Their side plans also drop the sides that hold no marked edge.
		/// </summary>
		internal virtual void AssignTracksByPortGroup()
		{
			NodeList groupNodes = new NodeList();
			ITypedAccessor portGroups = this.graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
			IMutableStore marked = this.graph.CreateNodeMap();
			// Each node is added once, at its first non-fixed selected incident edge, so
			// groupNodes holds no duplicates.
			for (INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				IEdgeCursor edges = node.EnumerateIncidentEdges();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					if (!this.fixedEdges.GetBoolValue(edge) && portGroups.GetBoolValue(edge) && !marked.GetBoolValue(node))
					{
						groupNodes.Add(node);
						marked.SetBool(node, true);
						break;
					}
					edges.Advance();
				}
			}
			this.graph.RegisterNodeMap(marked);
			Algorithms.IntPriorityQueue queue = new Algorithms.IntPriorityQueue(this.graph);
			this.sidePlans = this.graph.CreateNodeMap();
			for (INodeCursor cursor = groupNodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				// Passing the provider makes the plan keep only sides that contain a selected
				// edge.
				SidePlan plan = new SidePlan(this, node, portGroups);
				this.sidePlans.SetObject(node, plan);
				int count = plan.GetSidePorts().Count;
				if (count > 0)
				{
					queue.Add(node, -count);
				}
			}
			while (!queue.Empty)
			{
				Vertex node = queue.Min;
				SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
				this.AssignSide(node, plan.GetSidePorts());
				this.sweepGraph.Clear();
				if (plan.AdvanceSide())
				{
					int count = plan.GetSidePorts().Count;
					if (count > 0)
					{
						queue.UpdatePriority(node, -count);
					}
					else
					{
						queue.RemoveMin();
					}
				}
				else
				{
					queue.RemoveMin();
				}
			}
			if (this.BalanceTracks)
			{
				// Balancing clears and reruns only the nodes in groupNodes.
				for (INodeCursor cursor = groupNodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node = cursor.Node;
					DirectionalBuckets buckets = (DirectionalBuckets)this.vertexPatches.GetValue(node);
					for (GraphAlgorithms.ICursor north = buckets.North.GetCursor(); north.IsValid; north.Advance())
					{
						((SegmentRegister)north.Current).ClearEstimates(false);
					}
					for (GraphAlgorithms.ICursor south = buckets.South.GetCursor(); south.IsValid; south.Advance())
					{
						((SegmentRegister)south.Current).ClearEstimates(true);
					}
					for (GraphAlgorithms.ICursor west = buckets.West.GetCursor(); west.IsValid; west.Advance())
					{
						((SegmentRegister)west.Current).ClearEstimates(false);
					}
					for (GraphAlgorithms.ICursor east = buckets.East.GetCursor(); east.IsValid; east.Advance())
					{
						((SegmentRegister)east.Current).ClearEstimates(true);
					}
					SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
					plan.ResetIndex();
					int count = plan.GetSidePorts().Count;
					if (count > 0)
					{
						queue.Add(node, -count);
					}
				}
				while (!queue.Empty)
				{
					Vertex node = queue.Min;
					SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
					this.AssignSide(node, plan.GetSidePorts());
					this.sweepGraph.Clear();
					if (plan.AdvanceSide())
					{
						int count = plan.GetSidePorts().Count;
						if (count > 0)
						{
							queue.UpdatePriority(node, -count);
						}
						else
						{
							queue.RemoveMin();
						}
					}
					else
					{
						queue.RemoveMin();
					}
				}
			}
			this.graph.RegisterNodeMap(this.sidePlans);
			queue.Dispose();
		}

		/// <summary>
		/// Re-plans the tracks on one side of one node; a side with fewer than two ports is left as
		/// it is. The ports are sorted, the registers bordering that side are sorted and given
		/// candidate tracks, a direct sweep node is made per candidate and an edge node per movable
		/// port, edge nodes are linked to the candidates they could use, and ResolveConflicts
		/// chooses one candidate per edge.
		/// </summary>
		private void AssignSide(Vertex node, EdgeList2 ports)
		{
			if (ports.Count < 2)
			{
				return;
			}
			EdgeOrderComparer comparer = new EdgeOrderComparer(this.graph, node);
			ports.SortWith(comparer);
			SidePlan plan = (SidePlan)this.sidePlans.GetValue(node);
			sbyte[] directions = new sbyte[]
			{
				1,
				2,
				8,
				4
			};
			DirectionalBuckets buckets = (DirectionalBuckets)this.vertexPatches.GetValue(node);
			ObjectLinkedList segments = null;
			// ascending is true for south and east, where the node side lies at the register's
			// start offset; for north and west it lies at the end offset, so widths and estimates
			// are read from that end.
			bool ascending = false;
			switch (directions[plan.GetSideIndex()])
			{
			case 1:
				segments = buckets.North;
				ascending = false;
				break;
			case 2:
				segments = buckets.South;
				ascending = true;
				break;
			case 4:
				segments = buckets.East;
				ascending = true;
				break;
			case 8:
				segments = buckets.West;
				ascending = false;
				break;
			}
			// The register order from SegmentDistanceComparer, relative to the node's location,
			// fixes the order of the direct nodes and thus their link chain.
			SegmentDistanceComparer distanceComparer = new SegmentDistanceComparer(this.graph.GetLocation(node));
			segments.SortWith(distanceComparer);
			this.ComputeEstimates(segments, ascending);
			SegmentFilter firstNodes = new SegmentFilter();
			SweepNode previous = null;
			GraphAlgorithms.ICursor segmentCursor = segments.GetCursor();
			while (segmentCursor.IsValid)
			{
				SegmentRegister register = (SegmentRegister)segmentCursor.Current;
				ObjectLinkedList estimates = register.GetEstimates(ascending);
				if (estimates != null)
				{
					GraphAlgorithms.ICursor estimateCursor = estimates.GetCursor();
					while (estimateCursor.IsValid)
					{
						SegmentRegister.EstimateCoord estimate = (SegmentRegister.EstimateCoord)estimateCursor.Current;
						// One direct node per estimate; the estimate keeps the vertex so
						// ConnectDirect and ConnectOverlapping can reach it. All direct nodes of
						// the side form one link chain, in register order and then estimate order.
						Vertex sweepVertex = this.sweepGraph.CreateNode();
						estimate.node = sweepVertex;
						if (previous != null)
						{
							previous.SetLink(sweepVertex);
						}
						SweepNode direct = new SweepNode(this);
						direct.IsDirect = true;
						direct.SetPayload(new TrackEntry(this, register, estimate.coord));
						direct.SetPosition(estimate.length);
						this.sweepNodes.SetObject(sweepVertex, direct);
						if (previous == null)
						{
							firstNodes.Store(register, sweepVertex);
						}
						previous = direct;
						estimateCursor.Advance();
					}
				}
				segmentCursor.Advance();
			}
			// Edge nodes start their own link chain, separate from the chain of direct nodes.
			previous = null;
			IEdgeCursor portCursor = ports.GetCursor2();
			while (portCursor.IsValid)
			{
				Edge edge = portCursor.Edge;
				bool atSource = edge.Source == node;
				SideState state = (SideState)this.sideStates.GetValue(edge);
				// Ports whose end here is strong or marked, edges already flagged on an earlier
				// side, and fixed edges get no sweep node and keep their tracks.
				if (!state.GetFlag(atSource) && !state.GetMark(atSource) && !state.GetFlagged() && !this.fixedEdges.GetBoolValue(edge))
				{
					Vertex sweepVertex = this.sweepGraph.CreateNode();
					state.SetNode(sweepVertex);
					if (previous != null)
					{
						previous.SetLink(sweepVertex);
					}
					SweepNode edgeNode = new SweepNode(this);
					previous = edgeNode;
					edgeNode.IsDirect = false;
					edgeNode.SetPayload(edge);
					this.sweepNodes.SetObject(sweepVertex, edgeNode);
					GraphAlgorithms.ICursor chain = state.GetChain();
					// Puts the chain cursor on the line touching this node: the first line at the
					// source end, the last at the target end.
					if (atSource)
					{
						chain.Initialize();
					}
					else
					{
						chain.Reset();
					}
					LineSegment line = (LineSegment)chain.Current;
					SegmentRegister register = (SegmentRegister)this.lineRegisters.GetValue(line);
					// The required width runs along the register from its node-side offset to the
					// far end of the edge's end line. Example, ascending, start offset 10, line
					// from y 10 to 34: lower 10, upper 34, width 24. A single-line edge needs the
					// whole register thickness instead.
					double offset = ascending ? register.GetStartOffset() : register.GetEndOffset();
					double lower;
					double upper;
					double axis;
					if (register.GetVertical())
					{
						lower = Math.Min(line.FirstEndPoint.YCoord, line.SecondEndPoint.YCoord);
						upper = Math.Max(line.FirstEndPoint.YCoord, line.SecondEndPoint.YCoord);
						axis = line.FirstEndPoint.XCoord;
					}
					else
					{
						lower = Math.Min(line.FirstEndPoint.XCoord, line.SecondEndPoint.XCoord);
						upper = Math.Max(line.FirstEndPoint.XCoord, line.SecondEndPoint.XCoord);
						axis = line.FirstEndPoint.YCoord;
					}
					if (ascending)
					{
						lower = offset;
					}
					else
					{
						upper = offset;
					}
					if (chain.Size == 1)
					{
						edgeNode.Position = register.GetThickness();
					}
					else
					{
						edgeNode.Position = upper - lower;
					}
					// Links the edge node to candidates on its own register; axis is the
					// coordinate it occupies now.
					this.ConnectDirect(sweepVertex, register, edgeNode.Position, ascending, axis);
				}
				portCursor.Advance();
			}
			// Second pass over the sweep vertices: each edge node is also linked to candidates on
			// other registers of this side. Straight edges (two path points) look for parallel
			// registers with the same thickness and bounding nodes; bent edges look for registers
			// adjacent to the register of their next line.
			ObjectLinkedList overlapping = null;
			INodeCursor sweepCursor = this.sweepGraph.GetNodeCursor();
			while (sweepCursor.IsValid)
			{
				Vertex sweepVertex = sweepCursor.Node;
				SweepNode info = (SweepNode)this.sweepNodes.GetValue(sweepVertex);
				if (!info.IsDirect)
				{
					Edge edge = (Edge)info.GetPayload();
					if (this.graph.GetPathList(edge).Count == 2)
					{
						overlapping = this.FindParallelSegments(node, edge, segments);
					}
					else
					{
						overlapping = this.FindAdjacentSegments(node, edge, segments);
					}
					GraphAlgorithms.ICursor overlapCursor = overlapping.GetCursor();
					while (overlapCursor.IsValid)
					{
						SegmentRegister register = (SegmentRegister)overlapCursor.Current;
						this.ConnectOverlapping(sweepVertex, register, info.Position, ascending);
						overlapCursor.Advance();
					}
				}
				sweepCursor.Advance();
			}
			// An empty sweep graph means neither candidates nor movable ports, so nothing is
			// matched.
			if (!this.sweepGraph.Empty)
			{
				this.ResolveConflicts(node, ports, ascending);
			}
		}

		/// <summary>
		/// Matches edge nodes to slot nodes in the sweep graph. Demand is recorded for every edge
		/// width; the slot nodes are then scanned in order, adding capacity and settling any edge
		/// node that has the slot as its only option. Remaining edge nodes are taken in port order,
		/// each choosing a slot whose release keeps the capacity list feasible and leaves enough
		/// later slots for later edges. Each kept pairing then moves the edge's end line onto the
		/// slot's register and coordinate.
		/// </summary>
		private void ResolveConflicts(Vertex node, EdgeList2 ports, bool ascending)
		{
			Vertex current = null;
			SweepNode info = null;
			this.capacities = new ObjectLinkedList();
			INodeCursor cursor = this.sweepGraph.GetNodeCursor();
			SweepNode first = (SweepNode)this.sweepNodes.GetValue(cursor.Node);
			// Vertices are visited in creation order, direct nodes first; if the first one is not
			// direct there are no candidate tracks and nothing changes.
			if (!first.IsDirect)
			{
				return;
			}
			double firstOffset = ((TrackEntry)first.GetPayload()).Offset;
			// Skips the direct nodes so that demand is added once per edge node, at its required
			// width.
			while (cursor.IsValid && ((SweepNode)this.sweepNodes.GetValue(cursor.Current)).IsDirect)
			{
				cursor.Advance();
			}
			while (cursor.IsValid)
			{
				current = cursor.Node;
				info = (SweepNode)this.sweepNodes.GetValue(current);
				this.AddCapacity(this.capacities, info.GetPosition());
				cursor.Advance();
			}
			// Restarts at the first vertex for the slot pass, which stops at the first edge node;
			// the cursor stays there for the edge pass below.
			cursor.Initialize();
			bool done = false;
			while (cursor.IsValid && !done)
			{
				current = cursor.Node;
				info = (SweepNode)this.sweepNodes.GetValue(current);
				if (info.IsDirect)
				{
					this.IncrementDemandUpTo(this.capacities, info.GetPosition());
					bool pruned = false;
					IEdgeCursor edges = current.EnumerateIncidentEdges();
					while (edges.IsValid && !pruned)
					{
						Edge edge = edges.Edge;
						Vertex leaf = edge.GetOpposite(current);
						// An edge node of degree one can use only this slot, so it is settled at
						// once: capacity and its demand are released, the pairing edge is kept,
						// and the slot's other edges are removed so no other port can claim it.
						// Only the first such leaf is taken per slot.
						if (leaf.Degree == 1)
						{
							SweepNode leafInfo = (SweepNode)this.sweepNodes.GetValue(leaf);
							this.ReleaseCapacity(this.capacities, info.GetPosition(), leafInfo.GetPosition());
							this.keptEdges.SetBool(edge, true);
							this.removedNodes.SetBool(leaf, true);
							pruned = true;
						}
						edges.Advance();
					}
					if (pruned)
					{
						IEdgeCursor others = current.EnumerateIncidentEdges();
						while (others.IsValid)
						{
							Edge other = others.Edge;
							if (!this.keptEdges.GetBoolValue(other))
							{
								this.sweepGraph.RemoveEdge(other);
							}
							others.Advance();
						}
						this.removedNodes.SetBool(current, true);
					}
					cursor.Advance();
				}
				else
				{
					done = true;
				}
			}
			// limit starts at the offset of the first slot and afterwards holds the largest offset
			// tried or used by earlier edge nodes.
			double limit = firstOffset;
			NodeList leaves = new NodeList();
			Vertex opposite = null;
			SweepNode oppositeInfo = null;
			Edge chosen = null;
			while (cursor.IsValid)
			{
				current = cursor.Node;
				info = (SweepNode)this.sweepNodes.GetValue(current);
				if (!this.removedNodes.GetBoolValue(current))
				{
					EdgeList2 candidates = new EdgeList2();
					// Candidate slots are examined in the order ValueComparer gives for this
					// vertex's edges.
					ValueComparer comparer = new ValueComparer(current, this.sweepNodes);
					EdgeList2 sorted = new EdgeList2(current.EnumerateIncidentEdges());
					sorted.SortWith(comparer);
					bool balanced = false;
					bool reached = false;
					BoundaryWalker walker = new BoundaryWalker(this);
					// Trace records demand for the edge nodes after this one, which TryBalance
					// later weighs against the slots after the tried one.
					walker.Trace(current);
					IEdgeCursor edges = sorted.GetCursor2();
					while (edges.IsValid && !reached)
					{
						Edge edge = edges.Edge;
						opposite = edge.GetOpposite(current);
						oppositeInfo = (SweepNode)this.sweepNodes.GetValue(opposite);
						double offset = ((TrackEntry)oppositeInfo.GetPayload()).Offset;
						// A slot becomes a candidate when pairing this edge with it keeps the
						// shared capacity list feasible.
						if (!this.removedNodes.GetBoolValue(current) && this.CanRelease(this.capacities, oppositeInfo.GetPosition(), info.GetPosition()))
						{
							candidates.Add(edge);
						}
						// reached turns true at the first slot whose offset is at least limit, but
						// only once a candidate exists; until then the scan goes on.
						if ((reached = (offset >= limit)) && candidates.Empty)
						{
							reached = false;
						}
						edges.Advance();
					}
					chosen = null;
					// Candidates are tried from the last collected backwards until TryBalance
					// succeeds; each trial adds capacity to the same walker, and limit grows to
					// the largest offset tried.
					while (!candidates.Empty && !balanced)
					{
						chosen = (Edge)candidates.PopLast();
						opposite = chosen.GetOpposite(current);
						balanced = walker.TryBalance(opposite);
						oppositeInfo = (SweepNode)this.sweepNodes.GetValue(opposite);
						limit = Math.Max(limit, ((TrackEntry)oppositeInfo.GetPayload()).Offset);
					}
					// Returning here also skips the final pass, so none of this side's pairings,
					// including those settled earlier, are applied.
					if (chosen == null)
					{
						return;
					}
					this.ReleaseCapacity(this.capacities, oppositeInfo.GetPosition(), info.GetPosition());
					this.keptEdges.SetBool(chosen, true);
					this.removedNodes.SetBool(current, true);
					this.removedNodes.SetBool(opposite, true);
					// Every other edge node loses this slot; one that is left with a single slot
					// is settled through PruneLeaves, which may cascade.
					IEdgeCursor rest = opposite.EnumerateIncidentEdges();
					while (rest.IsValid)
					{
						Edge other = rest.Edge;
						if (other != chosen)
						{
							Vertex neighbour = other.GetOpposite(opposite);
							this.sweepGraph.RemoveEdge(other);
							if (!this.removedNodes.GetBoolValue(neighbour) && neighbour.Degree == 1)
							{
								leaves.Add(neighbour);
								this.PruneLeaves(leaves);
							}
						}
						rest.Advance();
					}
				}
				else
				{
					// A removed edge node was settled earlier; its first remaining edge leads to
					// its slot, whose offset still raises limit.
					opposite = current.EnumerateIncidentEdges().Edge.GetOpposite(current);
					oppositeInfo = (SweepNode)this.sweepNodes.GetValue(opposite);
					limit = Math.Max(limit, ((TrackEntry)oppositeInfo.GetPayload()).Offset);
				}
				cursor.Advance();
			}
			// Applies each kept pairing: the edge's end piece is re-registered in another register
			// or shifted within the same one, and MoveEdgeEnd rewrites the end point and adjacent
			// bend. A single-line edge is then flagged so later sides leave it alone; for a longer
			// chain the line map is rebuilt and the next line's register entry is updated to its
			// new end points.
			cursor.Initialize();
			while (cursor.IsValid)
			{
				current = cursor.Node;
				info = (SweepNode)this.sweepNodes.GetValue(current);
				Edge keptEdge = null;
				if (info.IsDirect)
				{
					SegmentRegister target = ((TrackEntry)info.GetPayload()).Segment;
					double coordinate = ((TrackEntry)info.GetPayload()).Offset;
					bool found = false;
					IEdgeCursor edges = current.EnumerateIncidentEdges();
					while (edges.IsValid && !found)
					{
						Edge edge = edges.Edge;
						if (this.keptEdges.GetBoolValue(edge))
						{
							keptEdge = edge;
							found = true;
						}
						edges.Advance();
					}
					if (found)
					{
						opposite = keptEdge.GetOpposite(current);
						oppositeInfo = (SweepNode)this.sweepNodes.GetValue(opposite);
						Edge routed = (Edge)oppositeInfo.GetPayload();
						SideState state = (SideState)this.sideStates.GetValue(routed);
						GraphAlgorithms.ICursor chain = state.GetChain();
						bool atSource;
						// The end at this node is the source end when node is the edge's source;
						// this decides which end line and end point move.
						if (atSource = (node == routed.Source))
						{
							chain.Initialize();
						}
						else
						{
							chain.Reset();
						}
						SegmentRegister register = (SegmentRegister)this.lineRegisters.GetValue(chain.Current);
						// FindSegment locates the edge's piece in its current register; when it
						// finds none, no move happens.
						SegmentRegister.Segment segment = register.FindSegment(routed, ascending);
						if (target != register && segment != null)
						{
							register.RemoveSegment(segment);
							target.AddSegment(routed, coordinate, segment.from, segment.to);
							this.MoveEdgeEnd(routed, atSource, coordinate, target);
						}
						else if (segment != null && coordinate != segment.coord)
						{
							target.MoveSegment(segment, coordinate);
							this.MoveEdgeEnd(routed, atSource, coordinate, null);
						}
						if (chain.Size == 1)
						{
							state.SetFlagged(true);
						}
						else
						{
							// MoveEdgeEnd changed the path, so the chain is rebuilt from the
							// path's current line objects before the next line is looked up.
							this.RemapEdgeLines(routed);
							chain = state.GetChain();
							if (atSource)
							{
								chain.Initialize();
								chain.Advance();
							}
							else
							{
								chain.Reset();
								chain.Remove2();
							}
							LineSegment line = (LineSegment)chain.Current;
							SegmentRegister nextRegister = (SegmentRegister)this.lineRegisters.GetValue(line);
							SegmentRegister.Segment lastSegment = nextRegister.FindLastSegment(routed);
							nextRegister.ReplaceSegment(lastSegment, line.FirstEndPoint, line.SecondEndPoint);
						}
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Pairs the stored chain with the path's current lines by position and moves each register
		/// entry from the old line object to the new one; the path must have at least as many lines
		/// as the chain.
		/// </summary>
		private void RemapEdgeLines(Edge edge)
		{
			SideState state = (SideState)this.sideStates.GetValue(edge);
			ILineSegmentHolder lines = this.graph.GetPath(edge).GetSegments();
			GraphAlgorithms.ICursor chain = state.GetChain();
			ObjectLinkedList newChain = new ObjectLinkedList();
			while (chain.IsValid)
			{
				LineSegment oldLine = (LineSegment)chain.Current;
				SegmentRegister register = (SegmentRegister)this.lineRegisters.GetValue(oldLine);
				this.lineRegisters.Store(oldLine, null);
				LineSegment newLine = (LineSegment)lines.Current;
				this.lineRegisters.Store(newLine, register);
				newChain.Add(newLine);
				chain.Advance();
				lines.Advance();
			}
			state.SetChain(newChain);
		}

		/// <summary>
		/// Sets the end point at this node to the new track coordinate (x for a vertical register,
		/// y for a horizontal one) and moves the adjacent bend to the same coordinate, so the end
		/// line stays axis-parallel. With no bends the opposite end point moves instead. Example:
		/// vertical register, coordinate 42, source (40, 10), first bend (40, 60) become (42, 10)
		/// and (42, 60). The old line is unmapped and the new one mapped to newRegister, or to the
		/// old register when null.
		/// </summary>
		private void MoveEdgeEnd(Edge edge, bool atSource, double coordinate, SegmentRegister newRegister)
		{
			SideState state = (SideState)this.sideStates.GetValue(edge);
			GraphAlgorithms.ICursor chain = state.GetChain();
			if (atSource)
			{
				chain.Initialize();
			}
			else
			{
				chain.Reset();
			}
			LineSegment oldLine = (LineSegment)chain.Current;
			SegmentRegister register = (SegmentRegister)this.lineRegisters.GetValue(oldLine);
			IPathLayout path = this.graph.GetEdgeLayout(edge);
			Point2 endPoint = null;
			Point2 bendPoint = null;
			if (atSource)
			{
				if (register.GetVertical())
				{
					endPoint = new Point2(coordinate, this.graph.GetSourcePointAbs(edge).YCoord);
					this.graph.SetSourcePointAbs(edge, endPoint);
					if (path.GetPointCount() > 0)
					{
						bendPoint = new Point2(coordinate, path.GetPoint(0).YCoord);
						path.SetPoint(0, bendPoint.XCoord, bendPoint.YCoord);
					}
					else
					{
						bendPoint = new Point2(coordinate, this.graph.GetTargetPointAbs(edge).YCoord);
						this.graph.SetTargetPointAbs(edge, bendPoint);
					}
				}
				else
				{
					endPoint = new Point2(this.graph.GetSourcePointAbs(edge).XCoord, coordinate);
					this.graph.SetSourcePointAbs(edge, endPoint);
					if (path.GetPointCount() > 0)
					{
						bendPoint = new Point2(path.GetPoint(0).XCoord, coordinate);
						path.SetPoint(0, bendPoint.XCoord, bendPoint.YCoord);
					}
					else
					{
						bendPoint = new Point2(this.graph.GetTargetPointAbs(edge).XCoord, coordinate);
						this.graph.SetTargetPointAbs(edge, bendPoint);
					}
				}
			}
			else if (register.GetVertical())
			{
				endPoint = new Point2(coordinate, this.graph.GetTargetPointAbs(edge).YCoord);
				this.graph.SetTargetPointAbs(edge, endPoint);
				if (path.GetPointCount() > 0)
				{
					bendPoint = new Point2(coordinate, path.GetPoint(path.GetPointCount() - 1).YCoord);
					path.SetPoint(path.GetPointCount() - 1, bendPoint.XCoord, bendPoint.YCoord);
				}
				else
				{
					bendPoint = new Point2(coordinate, this.graph.GetSourcePointAbs(edge).YCoord);
					this.graph.SetSourcePointAbs(edge, bendPoint);
				}
			}
			else
			{
				endPoint = new Point2(this.graph.GetTargetPointAbs(edge).XCoord, coordinate);
				this.graph.SetTargetPointAbs(edge, endPoint);
				if (path.GetPointCount() > 0)
				{
					bendPoint = new Point2(path.GetPoint(path.GetPointCount() - 1).XCoord, coordinate);
					path.SetPoint(path.GetPointCount() - 1, bendPoint.XCoord, bendPoint.YCoord);
				}
				else
				{
					bendPoint = new Point2(this.graph.GetSourcePointAbs(edge).XCoord, coordinate);
					this.graph.SetSourcePointAbs(edge, bendPoint);
				}
			}
			LineSegment newLine = new LineSegment(endPoint, bendPoint);
			this.lineRegisters.Store(oldLine, null);
			this.lineRegisters.Store(newLine, (newRegister != null) ? newRegister : register);
			state.SetChainEnd(atSource, newLine);
		}

		/// <summary>
		/// For a straight edge, returns the side's other registers of equal thickness whose first
		/// bounding nodes on both cross ends match those of the edge's register: north and south
		/// for a vertical register, west and east for a horizontal one. The result is empty when
		/// either bucket of the edge's register is empty. Thickness is compared with exact
		/// floating-point equality.
		/// </summary>
		private ObjectLinkedList FindParallelSegments(Vertex node, Edge edge, ObjectLinkedList segments)
		{
			ObjectLinkedList result = new ObjectLinkedList();
			SideState state = (SideState)this.sideStates.GetValue(edge);
			GraphAlgorithms.ICursor chain = state.GetChain();
			// The first chain line is used whichever end touches node; a straight edge has a
			// single line.
			chain.Initialize();
			Segment2 firstSegment = (Segment2)this.lineRegisters.GetValue(chain.Current);
			double thickness = firstSegment.GetThickness();
			DirectionalBuckets buckets = (DirectionalBuckets)this.patchAdjacency.GetValue(firstSegment);
			Vertex lowNode = null;
			Vertex highNode = null;
			ObjectLinkedList lowList = firstSegment.GetVertical() ? buckets.North : buckets.West;
			ObjectLinkedList highList = firstSegment.GetVertical() ? buckets.South : buckets.East;
			if (!lowList.Empty && !highList.Empty)
			{
				lowNode = (Vertex)lowList.First;
				highNode = (Vertex)highList.First;
				GraphAlgorithms.ICursor cursor = segments.GetCursor();
				while (cursor.IsValid)
				{
					Segment2 candidate = (Segment2)cursor.Current;
					if (candidate != firstSegment && candidate.GetThickness() == thickness)
					{
						DirectionalBuckets candidateBuckets = (DirectionalBuckets)this.patchAdjacency.GetValue(candidate);
						Vertex candidateLow;
						Vertex candidateHigh;
						if (firstSegment.GetVertical())
						{
							candidateLow = (Vertex)candidateBuckets.North.First;
							candidateHigh = (Vertex)candidateBuckets.South.First;
						}
						else
						{
							candidateLow = (Vertex)candidateBuckets.West.First;
							candidateHigh = (Vertex)candidateBuckets.East.First;
						}
						if (lowNode == candidateLow && highNode == candidateHigh)
						{
							result.Add(candidate);
						}
					}
					cursor.Advance();
				}
				return result;
			}
			return result;
		}

		/// <summary>
		/// For a bent edge, takes the register of the line following the end line at this node and
		/// returns the side's other registers whose segment-graph vertex neighbours it.
		/// </summary>
		private ObjectLinkedList FindAdjacentSegments(Vertex node, Edge edge, ObjectLinkedList segments)
		{
			ObjectLinkedList result = new ObjectLinkedList();
			SideState state = (SideState)this.sideStates.GetValue(edge);
			GraphAlgorithms.ICursor chain = state.GetChain();
			LineSegment nextLine;
			Segment2 endSegment;
			if (node == edge.Source)
			{
				chain.Initialize();
				endSegment = (Segment2)this.lineRegisters.GetValue(chain.Current);
				chain.Advance();
				nextLine = (LineSegment)chain.Current;
			}
			else
			{
				chain.Reset();
				endSegment = (Segment2)this.lineRegisters.GetValue(chain.Current);
				chain.Remove2();
				nextLine = (LineSegment)chain.Current;
			}
			Segment2 nextSegment = (Segment2)this.lineRegisters.GetValue(nextLine);
			Vertex nextVertex = (Vertex)this.segmentNodes.GetValue(nextSegment);
			GraphAlgorithms.ICursor cursor = segments.GetCursor();
			while (cursor.IsValid)
			{
				Segment2 candidate = (Segment2)cursor.Current;
				if (candidate != endSegment)
				{
					Vertex candidateVertex = (Vertex)this.segmentNodes.GetValue(candidate);
					INodeCursor neighbours = candidateVertex.EnumerateNeighborNodes();
					while (neighbours.IsValid)
					{
						if (neighbours.Node == nextVertex)
						{
							result.Add(candidate);
						}
						neighbours.Advance();
					}
				}
				cursor.Advance();
			}
			return result;
		}

		/// <summary>
		/// For each register, candidate tracks are built and then the pieces of its segment-graph
		/// neighbours that overlap its axis range are gathered; ConnectOverlapping later checks
		/// candidates against these.
		/// </summary>
		private void ComputeEstimates(ObjectLinkedList segments, bool ascending)
		{
			if (segments.Empty)
			{
				return;
			}
			GraphAlgorithms.ICursor cursor = segments.GetCursor();
			while (cursor.IsValid)
			{
				SegmentRegister register = (SegmentRegister)cursor.Current;
				this.EstimateSegment(register, ascending);
				this.CollectOverlaps(register);
				cursor.Advance();
			}
		}

		/// <summary>
		/// A neighbour piece overlaps when its extent meets this register's axis range as open
		/// intervals: a piece 10..20 overlaps [15, 30) but not [20, 30).
		/// </summary>
		private void CollectOverlaps(SegmentRegister register)
		{
			register.ClearOverlaps();
			Vertex vertex = (Vertex)this.segmentNodes.GetValue(register);
			INodeCursor neighbours = vertex.EnumerateNeighborNodes();
			while (neighbours.IsValid)
			{
				SegmentRegister neighbour = (SegmentRegister)this.nodeSegments.GetValue(neighbours.Node);
				if (neighbour != null)
				{
					GraphAlgorithms.ICursor segments = neighbour.OpenCursor();
					if (segments != null)
					{
						while (segments.IsValid)
						{
							SegmentRegister.Segment segment = (SegmentRegister.Segment)segments.Current;
							if (segment.to > register.GetStartAxis() && segment.from < register.GetEndAxis())
							{
								register.AddOverlap(segment);
							}
							segments.Advance();
						}
					}
				}
				neighbours.Advance();
			}
		}

		/// <summary>
		/// Lists candidate track coordinates on a register, each with the free length available
		/// from the node side; nothing is added when the register has no bounding node in the
		/// chosen direction. With existing pieces, each distinct coordinate becomes a candidate,
		/// narrowed by pieces that do not start at the node side and blocked by a node-side piece
		/// whose end there may not move. Optional spacers are added before the first and after the
		/// last coordinate, or across the whole register when it holds no pieces.
		/// </summary>
		private void EstimateSegment(SegmentRegister register, bool ascending)
		{
			DirectionalBuckets buckets = (DirectionalBuckets)this.patchAdjacency.GetValue(register);
			ObjectLinkedList neighbours;
			if (register.GetVertical())
			{
				neighbours = (ascending ? buckets.North : buckets.South);
			}
			else
			{
				neighbours = (ascending ? buckets.West : buckets.East);
			}
			Vertex owner = null;
			if (!neighbours.Empty)
			{
				owner = (Vertex)neighbours.First;
				GraphAlgorithms.ICursor segments = register.OpenCursor();
				if (segments != null && segments.Size > 0)
				{
					register.Reversed();
					register.SetReversed(true);
					// The walk below expects pieces in ascending coordinate order: a new candidate
					// starts whenever a larger coordinate appears.
					double coordinate = ((SegmentRegister.Segment)segments.Current).coord;
					if (this.AddSpacers)
					{
						if (this.UseFixedSpacing)
						{
							// Grid spacers cover grid lines from the register start up to just
							// below the first occupied coordinate.
							ObjectLinkedList gridCoords = this.GetGridCoords(register.GetStartAxis(), coordinate - 1.0, register.GetVertical());
							if (gridCoords != null)
							{
								for (GraphAlgorithms.ICursor grid = gridCoords.GetCursor(); grid.IsValid; grid.Advance())
								{
									double value = UtilityHelpers.ConvertToDouble((IConvertible)grid.Current);
									register.AddEstimate(value, register.GetThickness(), ascending);
								}
							}
						}
						else
						{
							// Example, pitch 5, start axis 0, no forward coordinate: lastCoord -6
							// is not above -5, so begin is 5; with the first coordinate at 40,
							// floor(35 / 10) = 3 spacers at 30, 20 and 10.
							ObjectLinkedList forward = register.Forward;
							double lowerLimit = register.GetStartAxis() - this.PreferredPitch;
							double lastCoord = lowerLimit - 1.0;
							GraphAlgorithms.ICursor forwardCursor = forward.GetCursor();
							while (forwardCursor.IsValid)
							{
								SegmentRegister other = (SegmentRegister)forwardCursor.Current;
								// lastCoord ends as the value of the last forward register whose
								// LastCoord is a number, raised to at least lowerLimit.
								double otherCoord = other.LastCoord();
								if (!double.IsNaN(otherCoord))
								{
									lastCoord = Math.Max(lowerLimit, otherCoord);
								}
								forwardCursor.Advance();
							}
							double begin;
							if (lastCoord > lowerLimit)
							{
								begin = lastCoord + 2.0 * this.PreferredPitch;
							}
							else
							{
								begin = register.GetStartAxis() + this.PreferredPitch;
							}
							int spacers = (int)Math.Floor((coordinate - begin) / (2.0 * this.PreferredPitch));
							if (spacers > 0)
							{
								for (int i = 1; i <= spacers; i++)
								{
									register.AddEstimate(coordinate - (double)i * 2.0 * this.PreferredPitch, register.GetThickness(), ascending);
								}
							}
						}
					}
					SegmentRegister.Segment segment = null;
					// Starting one below the first coordinate makes the first piece open a group
					// without emitting a candidate, because first is still true.
					coordinate -= 1.0;
					double lower = 0.0;
					double upper = 0.0;
					bool blocked = false;
					bool first = true;
					while (segments.IsValid)
					{
						segment = (SegmentRegister.Segment)segments.Current;
						// A larger coordinate closes the previous group as a candidate unless it
						// was blocked, and resets the free range to the full offset span for the
						// new one.
						if (segment.coord > coordinate)
						{
							if (!first && !blocked)
							{
								SegmentRegister.EstimateCoord estimate = register.AddEstimate(coordinate, upper - lower, ascending);
								estimate.direction = true;
							}
							coordinate = segment.coord;
							lower = register.GetStartOffset();
							upper = register.GetEndOffset();
							blocked = false;
							first = false;
						}
						if (!blocked)
						{
							if (ascending)
							{
								// A piece reaching the node side blocks the candidate when its end
								// at the owner node is strong or marked, or when it spans the
								// whole register and its edge is already flagged.
								if (segment.from == register.GetStartOffset())
								{
									SideState state = (SideState)this.sideStates.GetValue(segment.edge);
									bool atSource = segment.edge.Source == owner;
									blocked = (state.GetFlag(atSource) || state.GetMark(atSource) || (segment.to == register.GetEndOffset() && state.GetFlagged()));
								}
								else
								{
									// A piece starting further out caps the free length, which
									// must end one gap (Spacing, or two pitches) before it.
									// Example, pitch 5, piece from 50: upper becomes at most 40.
									double limit = segment.from;
									limit -= (this.UseFixedSpacing ? this.Spacing : (2.0 * this.PreferredPitch));
									upper = Math.Min(upper, limit);
								}
							}
							else if (segment.to == register.GetEndOffset())
							{
								SideState state = (SideState)this.sideStates.GetValue(segment.edge);
								bool atSource = segment.edge.Source == owner;
								blocked = (state.GetFlag(atSource) || state.GetMark(atSource) || (segment.from == register.GetStartOffset() && state.GetFlagged()));
							}
							else
							{
								// Descending mirror: a piece ending short of the node side raises
								// lower to its end plus the same gap.
								double limit = segment.to;
								limit += (this.UseFixedSpacing ? this.Spacing : (2.0 * this.PreferredPitch));
								lower = Math.Max(lower, limit);
							}
						}
						segments.Advance();
					}
					// Flushes the last group, which the loop itself never closes.
					if (!blocked)
					{
						SegmentRegister.EstimateCoord estimate = register.AddEstimate(coordinate, upper - lower, ascending);
						estimate.direction = true;
					}
					if (this.AddSpacers)
					{
						if (this.UseFixedSpacing)
						{
							// Grid spacers cover grid lines from just above the last occupied
							// coordinate to the register end.
							ObjectLinkedList gridCoords = this.GetGridCoords(segment.coord + 1.0, register.GetEndAxis(), register.GetVertical());
							if (gridCoords != null)
							{
								for (GraphAlgorithms.ICursor grid = gridCoords.GetCursor(); grid.IsValid; grid.Advance())
								{
									double value = UtilityHelpers.ConvertToDouble((IConvertible)grid.Current);
									register.AddEstimate(value, register.GetThickness(), ascending);
								}
							}
						}
						else
						{
							ObjectLinkedList backward = register.Backward;
							double upperLimit = register.GetEndAxis() + this.PreferredPitch;
							double firstCoord = upperLimit + 1.0;
							GraphAlgorithms.ICursor backwardCursor = backward.GetCursor();
							while (backwardCursor.IsValid)
							{
								SegmentRegister other = (SegmentRegister)backwardCursor.Current;
								double otherCoord = other.FirstCoord();
								if (!double.IsNaN(otherCoord))
								{
									firstCoord = Math.Min(upperLimit, otherCoord);
								}
								backwardCursor.Advance();
							}
							double end;
							if (firstCoord < upperLimit)
							{
								end = firstCoord - 2.0 * this.PreferredPitch;
							}
							else
							{
								end = register.GetEndAxis() - this.PreferredPitch;
							}
							// Example, pitch 5, end axis 100, no backward coordinate: end is 95;
							// with the last coordinate at 60, floor(35 / 10) = 3 spacers at 70, 80
							// and 90.
							int spacers = (int)Math.Floor((end - segment.coord) / (2.0 * this.PreferredPitch));
							if (spacers > 0)
							{
								for (int j = 1; j <= spacers; j++)
								{
									register.AddEstimate(segment.coord + (double)j * 2.0 * this.PreferredPitch, register.GetThickness(), ascending);
								}
							}
						}
					}
					return;
				}
				// A bounded register without pieces gets spacers across its whole range.
				if (this.AddSpacers)
				{
					if (this.UseFixedSpacing)
					{
						ObjectLinkedList gridCoords = this.GetSegmentGridCoords(register);
						if (gridCoords != null)
						{
							for (GraphAlgorithms.ICursor grid = gridCoords.GetCursor(); grid.IsValid; grid.Advance())
							{
								double value = UtilityHelpers.ConvertToDouble((IConvertible)grid.Current);
								register.AddEstimate(value, register.GetThickness(), ascending);
							}
						}
					}
					else
					{
						ObjectLinkedList neighbourSegments = register.Forward;
						double lowerLimit = register.GetStartAxis() - this.PreferredPitch;
						double lastCoord = lowerLimit - 1.0;
						GraphAlgorithms.ICursor forwardCursor = neighbourSegments.GetCursor();
						while (forwardCursor.IsValid)
						{
							SegmentRegister other = (SegmentRegister)forwardCursor.Current;
							double otherCoord = other.LastCoord();
							if (!double.IsNaN(otherCoord))
							{
								lastCoord = Math.Max(lowerLimit, otherCoord);
							}
							forwardCursor.Advance();
						}
						double begin;
						if (lastCoord > lowerLimit)
						{
							begin = lastCoord + 2.0 * this.PreferredPitch;
						}
						else
						{
							begin = register.GetStartAxis() + this.PreferredPitch;
						}
						neighbourSegments = register.Backward;
						double upperLimit = register.GetEndAxis() + this.PreferredPitch;
						double firstCoord = upperLimit + 1.0;
						GraphAlgorithms.ICursor backwardCursor = neighbourSegments.GetCursor();
						while (backwardCursor.IsValid)
						{
							SegmentRegister other = (SegmentRegister)backwardCursor.Current;
							double otherCoord = other.FirstCoord();
							if (!double.IsNaN(otherCoord))
							{
								firstCoord = Math.Min(upperLimit, otherCoord);
							}
							backwardCursor.Advance();
						}
						double end;
						if (firstCoord < upperLimit)
						{
							end = firstCoord - 2.0 * this.PreferredPitch;
						}
						else
						{
							end = register.GetEndAxis() - this.PreferredPitch;
						}
						// Example, start 0, end 50, pitch 5, no neighbour coordinates: begin 5,
						// end 45, floor(40 / 10) = 4 spacers at 5, 15, 25 and 35.
						int spacers = (int)Math.Floor((end - begin) / (2.0 * this.PreferredPitch));
						if (spacers > 0)
						{
							for (int k = 0; k < spacers; k++)
							{
								register.AddEstimate(begin + (double)k * 2.0 * this.PreferredPitch, register.GetThickness(), ascending);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Lists the grid lines (origin plus multiples of GridStep) inside [from, to), using the x
		/// origin for vertical registers. Example: origin 0, step 10, from 12, to 40 gives first 20
		/// and last 30, so [20, 30]. When no grid line falls in the range the list is empty.
		/// </summary>
		private ObjectLinkedList GetGridCoords(double from, double to, bool vertical)
		{
			ObjectLinkedList result = null;
			double origin = vertical ? this.Origin.XCoord : this.Origin.YCoord;
			int steps = (int)Math.Floor((from - origin) / (double)this.GridStep);
			double first = (double)steps * (double)this.GridStep + origin;
			if (first < from)
			{
				first += (double)this.GridStep;
			}
			steps = (int)Math.Floor((to - origin) / (double)this.GridStep);
			double last = (double)steps * (double)this.GridStep + origin;
			if (last >= to)
			{
				last -= (double)this.GridStep;
			}
			if (first >= from && last < to)
			{
				result = new ObjectLinkedList();
				for (double value = first; value <= last; value += (double)this.GridStep)
				{
					result.Add(value);
				}
			}
			return result;
		}

		private ObjectLinkedList GetSegmentGridCoords(Segment2 segment)
		{
			return this.GetGridCoords(segment.GetStartAxis(), segment.GetEndAxis(), segment.GetVertical());
		}

		/// <summary>
		/// Links an edge node to candidates on its own register: to the candidate at its current
		/// coordinate, and to any other whose free length is at least the edge's width. Both
		/// vertices must still belong to the sweep graph.
		/// </summary>
		private void ConnectDirect(Vertex sweepVertex, SegmentRegister register, double width, bool ascending, double axis)
		{
			ObjectLinkedList estimates = register.GetEstimates(ascending);
			if (estimates == null)
			{
				return;
			}
			GraphAlgorithms.ICursor cursor = estimates.GetCursor();
			while (cursor.IsValid)
			{
				SegmentRegister.EstimateCoord estimate = (SegmentRegister.EstimateCoord)cursor.Current;
				if (estimate.coord == axis && sweepVertex.Graph == this.sweepGraph && estimate.node.Graph == this.sweepGraph)
				{
					this.sweepGraph.CreateEdge(sweepVertex, estimate.node);
				}
				else if (estimate.length >= width)
				{
					if (sweepVertex.Graph == this.sweepGraph && estimate.node.Graph == this.sweepGraph)
					{
						this.sweepGraph.CreateEdge(sweepVertex, estimate.node);
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Links an edge node to long-enough candidates on another register, unless HasOverlapAt
		/// reports a piece at that coordinate up to the offset the edge would reach (start offset
		/// plus width, or end offset minus width).
		/// </summary>
		private void ConnectOverlapping(Vertex sweepVertex, SegmentRegister register, double width, bool ascending)
		{
			ObjectLinkedList estimates = register.GetEstimates(ascending);
			if (estimates == null)
			{
				return;
			}
			GraphAlgorithms.ICursor cursor = estimates.GetCursor();
			while (cursor.IsValid)
			{
				SegmentRegister.EstimateCoord estimate = (SegmentRegister.EstimateCoord)cursor.Current;
				if (estimate.length >= width)
				{
					double offset = ascending ? (register.GetStartOffset() + width) : (register.GetEndOffset() - width);
					SweepNode info = (SweepNode)this.sweepNodes.GetValue(sweepVertex);
					if (!register.HasOverlapAt(estimate.coord, offset, (Edge)info.GetPayload()) && sweepVertex.Graph == this.sweepGraph && estimate.node.Graph == this.sweepGraph)
					{
						this.sweepGraph.CreateEdge(sweepVertex, estimate.node);
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Records one unit of demand at a width: an entry with the same coordinate is incremented,
		/// otherwise an entry with demand 1 and capacity 0 is inserted where the walk stopped at
		/// the first larger coordinate, or appended after all entries. Coordinates merge only on
		/// exact double equality.
		/// </summary>
		internal void AddCapacity(ObjectLinkedList entries, double coordinate)
		{
			bool done = false;
			ChainLink cell = entries.FirstCell;
			while (cell != null && !done)
			{
				CapacityEntry entry = (CapacityEntry)cell.Info;
				double entryCoordinate = entry.Coordinate;
				if (entryCoordinate < coordinate)
				{
					cell = entries.GetNextCell(cell);
				}
				else if (entryCoordinate == coordinate)
				{
					entry.Demand++;
					done = true;
				}
				else
				{
					entry = new CapacityEntry(this, coordinate, 0, 1);
					cell = entries.InsertAfter(entry, cell);
					done = true;
				}
			}
			if (!done)
			{
				CapacityEntry entry = new CapacityEntry(this, coordinate, 0, 1);
				entries.Add(entry);
			}
		}

		/// <summary>
		/// Adds one unit of capacity to each entry from the front of the list until the first whose
		/// coordinate exceeds the slot length: a slot of length 24 counts for widths 10 and 24 but
		/// not 30.
		/// </summary>
		internal void IncrementDemandUpTo(ObjectLinkedList entries, double coordinate)
		{
			bool done = false;
			ChainLink cell = entries.FirstCell;
			while (cell != null && !done)
			{
				CapacityEntry entry = (CapacityEntry)cell.Info;
				double entryCoordinate = entry.Coordinate;
				if (entryCoordinate <= coordinate)
				{
					entry.Capacity++;
					cell = entries.GetNextCell(cell);
				}
				else
				{
					done = true;
				}
			}
		}

		/// <summary>
		/// Takes away one slot of length upTo and one edge of width at: capacity drops on entries
		/// up to upTo, demand drops at at, and an entry left with zero demand is removed. Example:
		/// (10: cap 2, dem 1), (24: cap 1, dem 1), (30: cap 0, dem 1), release 24 at 10: entry 10
		/// reaches demand 0 and is removed, 24 keeps cap 0, dem 1, and the walk stops after 30.
		/// </summary>
		private void ReleaseCapacity(ObjectLinkedList entries, double upTo, double at)
		{
			bool done = false;
			GraphAlgorithms.ICursor cursor = entries.GetCursor();
			while (cursor.IsValid)
			{
				if (done)
				{
					break;
				}
				CapacityEntry entry = (CapacityEntry)cursor.Current;
				if (entry.Coordinate <= upTo)
				{
					entry.Capacity--;
				}
				if (entry.Coordinate == at)
				{
					entry.Demand--;
				}
				if (entry.Demand == 0)
				{
					entries.RemoveAt(cursor);
				}
				done = (entry.Coordinate > upTo);
				cursor.Advance();
			}
		}

		/// <summary>
		/// Dry run of ReleaseCapacity followed by the IsFeasible test, on local copies of each
		/// entry's counters, so the list stays unchanged. Example: (3: cap 2, dem 1), (6: cap 1,
		/// dem 1), release 6 at 6: entry 6 becomes cap 0, dem 0 and entry 3 cap 1, dem 1, so the
		/// result is true.
		/// </summary>
		private bool CanRelease(ObjectLinkedList entries, double upTo, double at)
		{
			bool result = true;
			int demandSum = 0;
			GraphAlgorithms.ICursor cursor = entries.GetCursor();
			cursor.Reset();
			while (cursor.IsValid)
			{
				if (!result)
				{
					break;
				}
				CapacityEntry entry = (CapacityEntry)cursor.Current;
				int capacity = entry.Capacity;
				int demand = entry.Demand;
				if (entry.Coordinate <= upTo)
				{
					capacity--;
				}
				if (entry.Coordinate == at)
				{
					demand--;
				}
				demandSum += demand;
				if (demand > 0 && capacity < demandSum)
				{
					result = false;
				}
				if (capacity < demand)
				{
					result = false;
				}
				cursor.Remove2();
			}
			return result;
		}

		/// <summary>
		/// Settles edge nodes left with a single slot: each is paired with it, capacity is
		/// released, and the slot's other edges are removed. An edge node that drops to one edge is
		/// appended to the list and handled in the same loop, so the pruning cascades.
		/// </summary>
		private void PruneLeaves(NodeList leaves)
		{
			INodeCursor cursor = leaves.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex leaf = cursor.Node;
				SweepNode leafInfo = (SweepNode)this.sweepNodes.GetValue(leaf);
				Edge edge = leaf.EnumerateIncidentEdges().Edge;
				Vertex partner = edge.GetOpposite(leaf);
				SweepNode partnerInfo = (SweepNode)this.sweepNodes.GetValue(partner);
				this.ReleaseCapacity(this.capacities, partnerInfo.GetPosition(), leafInfo.GetPosition());
				this.keptEdges.SetBool(edge, true);
				this.removedNodes.SetBool(leaf, true);
				this.removedNodes.SetBool(partner, true);
				leaves.RemoveAt(cursor);
				IEdgeCursor edges = partner.EnumerateIncidentEdges();
				while (edges.IsValid)
				{
					Edge other = edges.Edge;
					if (!this.keptEdges.GetBoolValue(other))
					{
						Vertex next = other.GetOpposite(partner);
						this.sweepGraph.RemoveEdge(other);
						if (!this.removedNodes.GetBoolValue(next) && next.Degree == 1)
						{
							leaves.Add(next);
						}
					}
					edges.Advance();
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Overridable factories; each builds its object with this router as owner.
		/// </summary>
		internal virtual SidePlan CreateSidePlan(Vertex node, ITypedAccessor selection)
		{
			return new SidePlan(this, node, selection);
		}

		internal virtual SweepNode CreateSweepNode()
		{
			return new SweepNode(this);
		}

		internal virtual TrackEntry CreateTrackEntry(SegmentRegister segment, double offset)
		{
			return new TrackEntry(this, segment, offset);
		}

		internal virtual BoundaryWalker CreateBoundaryWalker()
		{
			return new BoundaryWalker(this);
		}

		internal virtual CapacityEntry CreateCapacityEntry(double coordinate, int capacity, int demand)
		{
			return new CapacityEntry(this, coordinate, capacity, demand);
		}
	}
}
