/*
 * Computes rectangular free channels ("sight patches") between obstacles by sweeping a line across
 * a bounding box, along one or both axes depending on the sweep mode. Nodes become box obstacles
 * and vertical path segments of the chosen edges become thin obstacles; each obstacle yields an
 * open and a close SweepEvent that share one id, sorted by coordinate and then by interval. During
 * a sweep, openTree holds the free channels and closeTree holds the obstacles the line currently
 * crosses, both ordered by interval start. Each obstacle that opens or closes cuts or rebuilds
 * channels, and a channel that ends becomes a Segment2 patch; after every batch LinkBuckets
 * records which channels lie beside each node. The horizontal pass transposes the graph and box,
 * sweeps, then transposes them back, and RunSweep drives all of it, in mode 8 also intersecting
 * the two patch sets into SegmentAdjacency.
 */
using System;
using Algorithms;
using App.Geometry;
using App.Maps;
using Collections;
using Geometry;
using GraphAlgorithms;
using OrthogonalRouting;

namespace GraphLayout
{
	internal class SweeplineVisibility
	{
		/// <summary>
		/// Node of ScanTree, holding one key/value pair and two child links.
		/// </summary>
		internal class ScanNode
		{
			private readonly SweeplineVisibility owner;

			internal SweeplineVisibility.ScanNode left;

			internal SweeplineVisibility.ScanNode right;

			internal double key;

			internal object value;

			public ScanNode(SweeplineVisibility owner, double key, object value)
			{
				this.owner = owner;
				this.left = null;
				this.right = null;
				this.key = key;
				this.value = value;
			}
		}

		/// <summary>
		/// Unbalanced binary search tree keyed by double; equal keys are allowed and always go to
		/// the right subtree, and the equality object picks which value among equal keys Remove
		/// targets.
		/// </summary>
		internal class ScanTree
		{
			private SweeplineVisibility.ScanNode root;

			private int count;

			private SweeplineVisibility.ScanKeyEquality equality;

			private readonly SweeplineVisibility owner;

			public ScanTree(SweeplineVisibility owner, SweeplineVisibility.ScanKeyEquality equality)
			{
				this.owner = owner;
				this.root = null;
				this.count = 0;
				this.equality = equality;
			}

			/// <summary>
			/// Descends from the root, going left only on a strictly smaller key, so a repeated key
			/// lands in the right subtree: inserting 5 then 5 makes the second a right child of the
			/// first.
			/// </summary>
			public virtual bool Insert(double key, object value)
			{
				bool inserted = false;
				if (this.count == 0)
				{
					this.root = new SweeplineVisibility.ScanNode(this.owner, key, value);
					if (this.root != null)
					{
						inserted = true;
						this.count++;
					}
					return inserted;
				}
				SweeplineVisibility.ScanNode parent = this.root;
				SweeplineVisibility.ScanNode node = this.root;
				while (node != null)
				{
					parent = node;
					if (key < node.key)
					{
						node = node.left;
					}
					else
					{
						node = node.right;
					}
				}
				SweeplineVisibility.ScanNode created = new SweeplineVisibility.ScanNode(this.owner, key, value);
				if (created != null)
				{
					inserted = true;
					if (key < parent.key)
					{
						parent.left = created;
					}
					else
					{
						parent.right = created;
					}
				}
				this.count++;
				return inserted;
			}

			/// <summary>
			/// Returns {parent, node} for the first node from start whose key equals key exactly;
			/// when start itself matches, both entries are start, and when nothing matches both are
			/// null.
			/// </summary>
			private SweeplineVisibility.ScanNode[] FindNode(SweeplineVisibility.ScanNode start, double key)
			{
				SweeplineVisibility.ScanNode[] result = new SweeplineVisibility.ScanNode[2];
				SweeplineVisibility.ScanNode parent = start;
				SweeplineVisibility.ScanNode node = start;
				bool found = false;
				while (node != null && !found)
				{
					if (key == node.key)
					{
						found = true;
					}
					else
					{
						parent = node;
						node = ((key < node.key) ? node.left : node.right);
					}
				}
				if (!found)
				{
					result[0] = null;
					result[1] = null;
				}
				else
				{
					result[0] = parent;
					result[1] = node;
				}
				return result;
			}

			/// <summary>
			/// Finds a node with the key and then checks its value with the equality object; on a
			/// mismatch it keeps searching in that node's right subtree, where the other equal keys
			/// sit. Returns the removed value, or null when the tree is empty or no value matches.
			/// </summary>
			public virtual object Remove(double key, object value)
			{
				if (this.count == 0)
				{
					return null;
				}
				bool found = false;
				SweeplineVisibility.ScanNode parent = this.root;
				SweeplineVisibility.ScanNode node = this.root;
				while (node != null && !found)
				{
					SweeplineVisibility.ScanNode[] pair = this.FindNode(node, key);
					if (pair[0] == null && pair[1] == null)
					{
						break;
					}
					// When the match is start itself, parent keeps the node above start from the
					// previous round instead of pointing at the match.
					if (pair[0] != pair[1])
					{
						parent = pair[0];
					}
					node = pair[1];
					if (this.equality.AreEqual(value, node.value))
					{
						found = true;
					}
					else
					{
						parent = node;
						node = node.right;
					}
				}
				if (found)
				{
					SweeplineVisibility.ScanNode removed = node;
					// Standard unlink: no right child lets the left child move up, and a right
					// child without a left child takes the removed node's place and adopts its
					// left subtree.
					if (removed.right == null)
					{
						node = node.left;
					}
					else if (removed.right.left == null)
					{
						node = node.right;
						node.left = removed.left;
					}
					else
					{
						// Otherwise the in-order successor (leftmost node of the right subtree) is
						// detached, its right child takes its old spot, and it replaces the
						// removed node.
						SweeplineVisibility.ScanNode successorParent = node.right;
						while (successorParent.left.left != null)
						{
							successorParent = successorParent.left;
						}
						node = successorParent.left;
						successorParent.left = node.right;
						node.left = removed.left;
						node.right = removed.right;
					}
					// parent and node both start at the root, so parent equals removed only when
					// the root itself was removed.
					if (parent == removed)
					{
						this.root = node;
					}
					else if (removed.key < parent.key)
					{
						parent.left = node;
					}
					else
					{
						parent.right = node;
					}
					this.count--;
					return removed.value;
				}
				return null;
			}

			/// <summary>
			/// In-order traversal with an explicit stack, giving values ascending by key. The
			/// result is a fresh list, so callers can Remove from the tree while walking it, as
			/// ProcessCloseEvents and ProcessOpenEvents do.
			/// </summary>
			public virtual ObjectLinkedList Items
			{
				get
				{
					ObjectLinkedList result = new ObjectLinkedList();
					ObjectStack stack = new ObjectStack(this.count);
					SweeplineVisibility.ScanNode node = this.root;
					while (true)
					{
						while (node != null)
						{
							stack.Push(node);
							node = node.left;
						}
						if (stack.IsEmpty())
						{
							break;
						}
						node = (SweeplineVisibility.ScanNode)stack.Pop();
						result.Add(node.value);
						node = node.right;
					}
					return result;
				}
			}
		}

		/// <summary>
		/// Decides which value among nodes with the same key ScanTree.Remove should take out.
		/// </summary>
		internal abstract class ScanKeyEquality
		{
			private readonly SweeplineVisibility owner;

			public abstract bool AreEqual(object first, object second);

			internal ScanKeyEquality(SweeplineVisibility owner)
			{
				this.owner = owner;
			}
		}

		internal class SameLineEquality : SweeplineVisibility.ScanKeyEquality
		{
			private readonly SweeplineVisibility sweepline;

			/// <summary>
			/// Matches by event Id; because an obstacle's open and close events share one id,
			/// removing with the close event finds the open event stored in closeTree.
			/// </summary>
			public override bool AreEqual(object first, object second)
			{
				bool result;
				return result = (((SweepEvent)first).Id() == ((SweepEvent)second).Id());
			}

			internal SameLineEquality(SweeplineVisibility owner) : base(owner)
			{
				this.sweepline = owner;
			}
		}

		/// <summary>
		/// Orders events by coordinate, then interval start, then interval end; for example (5, 0,
		/// 10) &lt; (5, 2, 3) &lt; (6, 0, 1), and all three equal gives 0.
		/// </summary>
		internal class SweepEventComparer : System.Collections.IComparer
		{
			int System.Collections.IComparer.Compare(object x, object y)
			{
				SweepEvent first = (SweepEvent)x;
				SweepEvent second = (SweepEvent)y;
				double difference = first.Coord() - second.Coord();
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				difference = first.From() - second.From();
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				difference = first.To() - second.To();
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Wraps a patch as a rectangle spanning from its start point to its end point, so
		/// IntervalSweep can test patches for overlap.
		/// </summary>
		internal class SegmentBox : Rectangle2
		{
			internal Segment2 segment;

			public override Rectangle2 BoundingBox
			{
				get
				{
					return this;
				}
			}

			internal SegmentBox(Segment2 segment) : base(segment.Start.XCoord, segment.Start.YCoord, segment.End.XCoord - segment.Start.XCoord, segment.End.YCoord - segment.Start.YCoord)
			{
				this.segment = segment;
			}
		}

		/// <summary>
		/// Receives pairs of patch boxes and links a vertical patch with a horizontal one when
		/// their rectangles overlap by more than minOverlap in both width and height, adding each
		/// segment to the other's segmentAdjacency list.
		/// </summary>
		private sealed class SightIntersectionHandler : IntervalSweep.IIntervalVisitor
		{
			private readonly RectangleBase.FrameRectangle first;

			private readonly RectangleBase.FrameRectangle second;

			private readonly RectangleBase.FrameRectangle overlap;

			private readonly double minOverlap;

			private readonly SweeplineVisibility owner;

			public SightIntersectionHandler(SweeplineVisibility owner, RectangleBase.FrameRectangle first, RectangleBase.FrameRectangle second, RectangleBase.FrameRectangle overlap, double minOverlap)
			{
				this.owner = owner;
				this.first = first;
				this.second = second;
				this.overlap = overlap;
				this.minOverlap = minOverlap;
			}

			public void Report(object firstItem, object secondItem)
			{
				SweeplineVisibility.SegmentBox firstBox = (SweeplineVisibility.SegmentBox)firstItem;
				SweeplineVisibility.SegmentBox secondBox = (SweeplineVisibility.SegmentBox)secondItem;
				// Pairs of the same orientation are ignored; only crossings between the two passes
				// are recorded.
				if (firstBox.segment.GetVertical() != secondBox.segment.GetVertical())
				{
					// The three rectangles are shared across calls and overwritten on each Report,
					// so none of them outlives a single pair.
					this.first.SetBounds(firstBox.Left, firstBox.Top, firstBox.widthValue, firstBox.heightValue);
					this.second.SetBounds(secondBox.Left, secondBox.Top, secondBox.widthValue, secondBox.heightValue);
					RectangleBase.IntersectInto(this.first, this.second, this.overlap);
					// The strict comparison with minOverlap (0.01) means patches that only touch
					// along an edge give an overlap near zero and are not linked.
					if (this.overlap.width > this.minOverlap && this.overlap.height > this.minOverlap)
					{
						ObjectLinkedList crossing = (ObjectLinkedList)this.owner.segmentAdjacency.GetValue(firstBox.segment);
						crossing.Add(secondBox.segment);
						crossing = (ObjectLinkedList)this.owner.segmentAdjacency.GetValue(secondBox.segment);
						crossing.Add(firstBox.segment);
						this.owner.intersectionCount++;
					}
				}
			}
		}

		public const sbyte BottomFlag = 2;

		public const sbyte LeftFlag = 4;

		public const sbyte TopFlag = 8;

		/// <summary>
		/// Tolerance for treating a path segment as vertical and the minimum overlap for linking
		/// crossing patches.
		/// </summary>
		private const double Epsilon = 0.01;

		private LayoutGraph graph;

		/// <summary>
		/// 8 runs both passes plus intersections, 4 runs only the horizontal pass, any other value
		/// only the vertical pass; the default is 2.
		/// </summary>
		private sbyte sweepMode;

		/// <summary>
		/// Half-width of edge-segment obstacles and how far they extend past segment ends; without
		/// a custom halo it also sets the box margin.
		/// </summary>
		private double halo;

		private bool useBendSegments;

		private bool useTerminalSegments;

		private RectangleBase boundingBox;

		private bool hasBoundingBox;

		private double customHalo;

		private bool hasCustomHalo;

		/// <summary>
		/// Shared id counter, pre-incremented before each use; an obstacle's open and close events
		/// get the same id, while every channel gets its own.
		/// </summary>
		private long nextEventId;

		/// <summary>
		/// Free channels currently open, keyed by interval start; each is an open SweepEvent whose
		/// coordinate is where the channel began.
		/// </summary>
		private SweeplineVisibility.ScanTree openTree;

		/// <summary>
		/// Obstacles the sweep line currently crosses, stored as their open events keyed by
		/// interval start until their close event arrives.
		/// </summary>
		private SweeplineVisibility.ScanTree closeTree;

		/// <summary>
		/// Obstacle events at the current coordinate, collected until the coordinate advances and
		/// then processed as one batch.
		/// </summary>
		private ObjectLinkedList pendingOpens;

		private ObjectLinkedList pendingCloses;

		private SweeplineVisibility.SameLineEquality sameLineEquality;

		private ObjectLinkedList events;

		private NodeList nodes;

		private EdgeList2 edges;

		private ObjectLinkedList verticalPatches;

		private ObjectLinkedList horizontalPatches;

		/// <summary>
		/// Filled only when both passes run (mode 8).
		/// </summary>
		private SegmentFilter segmentAdjacency;

		/// <summary>
		/// Maps each patch to the buckets of its first neighbor event.
		/// </summary>
		private SegmentFilter patchAdjacency;

		/// <summary>
		/// Per node DirectionalBuckets; filled with channel events during a sweep and converted to
		/// patches by CollectPatchBuckets.
		/// </summary>
		private NodeValueStore vertexPatches;

		/// <summary>
		/// Per event DirectionalBuckets for node open events and for channels, the latter created
		/// lazily by LinkBuckets.
		/// </summary>
		private GroupFilter eventBuckets;

		private int edgeObstacleCount;

		/// <summary>
		/// Counts crossing pairs accepted by SightIntersectionHandler.
		/// </summary>
		private int intersectionCount;

		/// <summary>
		/// True while the vertical pass runs; CreatePatch and the link methods use it to pick the
		/// axis.
		/// </summary>
		private bool vertical;

		public virtual ObjectLinkedList VerticalSightPatches
		{
			get
			{
				return this.verticalPatches;
			}
		}

		public virtual ObjectLinkedList HorizontalSightPatches
		{
			get
			{
				return this.horizontalPatches;
			}
		}

		public virtual ITypedAccessor PatchAdjacency
		{
			get
			{
				return this.patchAdjacency;
			}
		}

		public virtual ITypedAccessor VertexPatches
		{
			get
			{
				return this.vertexPatches;
			}
		}

		public virtual ITypedAccessor SegmentAdjacency
		{
			get
			{
				return this.segmentAdjacency;
			}
		}

		public SweeplineVisibility(LayoutGraph graph)
		{
			this.graph = graph;
			this.nodes = new NodeList(graph.GetNodeCursor());
			this.edges = new EdgeList2(graph.GetEdgeCursor());
			this.InitializeDefaults();
		}

		public SweeplineVisibility(LayoutGraph graph, EdgeList2 edges)
		{
			this.graph = graph;
			this.nodes = new NodeList(graph.GetNodeCursor());
			this.edges = edges;
			this.InitializeDefaults();
		}

		/// <summary>
		/// A null key keeps all nodes or edges; otherwise only those whose data provider value is
		/// true are kept.
		/// </summary>
		public SweeplineVisibility(LayoutGraph graph, object nodeKey, object edgeKey)
		{
			this.graph = graph;
			if (nodeKey != null)
			{
				ITypedAccessor nodeSelection = graph.GetDataProvider(nodeKey);
				this.nodes = new NodeList();
				for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
				{
					if (nodeSelection.GetBoolValue(nodeCursor.Node))
					{
						this.nodes.Add(nodeCursor.Node);
					}
				}
			}
			else
			{
				this.nodes = new NodeList(graph.GetNodeCursor());
			}
			if (edgeKey != null)
			{
				ITypedAccessor edgeSelection = graph.GetDataProvider(edgeKey);
				this.edges = new EdgeList2();
				for (IEdgeCursor edgeCursor = graph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					if (edgeSelection.GetBoolValue(edgeCursor.Edge))
					{
						this.edges.Add(edgeCursor.Edge);
					}
				}
			}
			else
			{
				this.edges = new EdgeList2(graph.GetEdgeCursor());
			}
			this.InitializeDefaults();
		}

		private void InitializeDefaults()
		{
			this.nextEventId = 0L;
			this.sweepMode = 2;
			this.halo = 3.0;
			this.hasBoundingBox = false;
			this.hasCustomHalo = false;
			this.useBendSegments = false;
			this.useTerminalSegments = false;
		}

		public virtual sbyte SweepMode
		{
			set
			{
				this.sweepMode = value;
			}
		}

		/// <summary>
		/// Coordinates are truncated to ints; once set, ComputeBoundingBox no longer derives the
		/// box from the graph.
		/// </summary>
		public virtual RectangleBase BoundingBox
		{
			set
			{
				if (this.boundingBox == null)
				{
					this.boundingBox = new RectangleBase.FrameRectangle(0.0, 0.0, 0.0, 0.0);
				}
				this.boundingBox.SetBounds((int)value.X, (int)value.Y, (int)value.Width, (int)value.Height);
				this.hasBoundingBox = true;
			}
		}

		/// <summary>
		/// Replaces only the margin that ComputeBoundingBox adds around the graph bounds, not the
		/// obstacle halo.
		/// </summary>
		public virtual double CustomHalo
		{
			set
			{
				this.customHalo = value;
				this.hasCustomHalo = true;
			}
		}

		/// <summary>
		/// Stores the absolute value, so -4 becomes 4; a zero becomes 0.5.
		/// </summary>
		public virtual double Halo
		{
			set
			{
				if (System.Math.Abs(value) > 0.0)
				{
					this.halo = System.Math.Abs(value);
					return;
				}
				this.halo = 0.5;
			}
		}

		public virtual bool UseBendSegments
		{
			set
			{
				this.useBendSegments = value;
			}
		}

		public virtual bool UseTerminalSegments
		{
			set
			{
				this.useTerminalSegments = value;
			}
		}

		/// <summary>
		/// coord and length run along the sweep axis, from and extent across it. In the horizontal
		/// pass the graph is transposed, so the arguments are swapped back to put the patch in
		/// original coordinates. The class chosen is SegmentRegister for terminal segments,
		/// LinkedSegment for bend segments, else Segment2, and the patch is appended to this axis'
		/// list.
		/// </summary>
		private Segment2 CreatePatch(double coord, double from, double length, double extent)
		{
			Segment2 patch;
			if (this.vertical)
			{
				if (this.useTerminalSegments)
				{
					patch = new SegmentRegister(coord, from, coord + length, from + extent, true);
				}
				else if (this.useBendSegments)
				{
					patch = new LinkedSegment(coord, from, coord + length, from + extent, true);
				}
				else
				{
					patch = new Segment2(coord, from, coord + length, from + extent, true);
				}
				this.verticalPatches.Add(patch);
			}
			else
			{
				if (this.useTerminalSegments)
				{
					patch = new SegmentRegister(from, coord, from + extent, coord + length, false);
				}
				else if (this.useBendSegments)
				{
					patch = new LinkedSegment(from, coord, from + extent, coord + length, false);
				}
				else
				{
					patch = new Segment2(from, coord, from + extent, coord + length, false);
				}
				this.horizontalPatches.Add(patch);
			}
			return patch;
		}

		/// <summary>
		/// Records that a channel lies beside the vertex with space between them, on both sides of
		/// the relation. Direction 1 means the channel is before the vertex across the sweep axis,
		/// 2 after it; the vertical pass files these as north/south, the horizontal (transposed)
		/// pass as west/east.
		/// </summary>
		private void AddDistantLinks(SweepEvent nodeEvent, SweepEvent openEvent, sbyte direction)
		{
			Vertex vertex = (Vertex)nodeEvent.Payload();
			DirectionalBuckets eventBuckets = (DirectionalBuckets)this.eventBuckets.GetValue(openEvent);
			DirectionalBuckets vertexBuckets = (DirectionalBuckets)this.vertexPatches.GetValue(vertex);
			if (this.vertical)
			{
				switch (direction)
				{
				case 1:
					vertexBuckets.AddNorthDistant(openEvent);
					eventBuckets.AddSouthDistant(vertex);
					break;
				case 2:
					vertexBuckets.AddSouthDistant(openEvent);
					eventBuckets.AddNorthDistant(vertex);
					break;
				}
				return;
			}
			switch (direction)
			{
			case 1:
				vertexBuckets.AddWestDistant(openEvent);
				eventBuckets.AddEastDistant(vertex);
				break;
			case 2:
				vertexBuckets.AddEastDistant(openEvent);
				eventBuckets.AddWestDistant(vertex);
				break;
			}
		}

		/// <summary>
		/// Like AddDistantLinks but for a channel that touches the vertex. LinkBuckets runs after
		/// every batch and meets the same pairs again, so the Peek check skips a vertex that is
		/// already the last entry for that channel.
		/// </summary>
		private void AddAdjacentLinks(SweepEvent nodeEvent, SweepEvent openEvent, sbyte direction)
		{
			Vertex vertex = (Vertex)nodeEvent.Payload();
			DirectionalBuckets eventBuckets = (DirectionalBuckets)this.eventBuckets.GetValue(openEvent);
			DirectionalBuckets vertexBuckets = (DirectionalBuckets)this.vertexPatches.GetValue(vertex);
			if (this.vertical)
			{
				switch (direction)
				{
				case 1:
					if ((Vertex)eventBuckets.PeekSouth() != vertex)
					{
						vertexBuckets.AddNorth(openEvent);
						eventBuckets.AddSouth(vertex);
					}
					break;
				case 2:
					if ((Vertex)eventBuckets.PeekNorth() != vertex)
					{
						vertexBuckets.AddSouth(openEvent);
						eventBuckets.AddNorth(vertex);
					}
					break;
				}
				return;
			}
			switch (direction)
			{
			case 1:
				if ((Vertex)eventBuckets.PeekEast() != vertex)
				{
					vertexBuckets.AddWest(openEvent);
					eventBuckets.AddEast(vertex);
				}
				break;
			case 2:
				if ((Vertex)eventBuckets.PeekWest() != vertex)
				{
					vertexBuckets.AddEast(openEvent);
					eventBuckets.AddWest(vertex);
				}
				break;
			}
		}

		/// <summary>
		/// Swaps x and y of ports, bends, node positions and node sizes; a node at (10, 20) sized
		/// 30 by 40 becomes (20, 10) sized 40 by 30. Applying it twice restores the layout, which
		/// SweepHorizontal relies on.
		/// </summary>
		private void TransposeGraph()
		{
			IEdgeCursor edgeCursor = this.graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				this.graph.SetSourcePointRel(edge, Point2.Transpose(this.graph.GetSourcePointRel(edge)));
				this.graph.SetTargetPointRel(edge, Point2.Transpose(this.graph.GetTargetPointRel(edge)));
				IPathLayout path = this.graph.GetEdgeLayout(edge);
				for (int i = 0; i < path.GetPointCount(); i++)
				{
					Point2 point = path.GetPoint(i);
					path.SetPoint(i, point.YCoord, point.XCoord);
				}
				edgeCursor.Advance();
			}
			for (INodeCursor nodeCursor = this.graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				Vertex node = nodeCursor.Node;
				double x = this.graph.GetX(node);
				double y = this.graph.GetY(node);
				double width = this.graph.GetWidth(node);
				double height = this.graph.GetHeight(node);
				this.graph.SetSize(node, height, width);
				this.graph.SetLocation(node, y, x);
			}
		}

		/// <summary>
		/// Same swap for the box, truncating to ints.
		/// </summary>
		private void TransposeBoundingBox()
		{
			int x = (int)this.boundingBox.X;
			int y = (int)this.boundingBox.Y;
			int width = (int)this.boundingBox.Width;
			int height = (int)this.boundingBox.Height;
			this.boundingBox.SetBounds(y, x, height, width);
		}

		/// <summary>
		/// Without a given box, takes the graph bounds and widens them by a margin on every side:
		/// halo 3 gives margin 30, so bounds (0, 0, 100, 50) become (-30, -30, 160, 110).
		/// </summary>
		private void ComputeBoundingBox()
		{
			if (this.hasBoundingBox)
			{
				return;
			}
			this.boundingBox = this.CalculateGraphBounds();
			int margin;
			if (this.hasCustomHalo)
			{
				margin = (int)this.customHalo;
			}
			else
			{
				margin = (int)(10.0 * this.halo);
			}
			this.boundingBox.SetBounds(this.boundingBox.X - margin, this.boundingBox.Y - margin, this.boundingBox.Width + 2 * margin, this.boundingBox.Height + 2 * margin);
		}

		/// <summary>
		/// An empty graph gives a zero box; otherwise the bounds of the selected nodes and edges
		/// are truncated to ints.
		/// </summary>
		private RectangleBase CalculateGraphBounds()
		{
			if (this.graph.Empty)
			{
				return new RectangleBase.FrameRectangle(0.0, 0.0, 0.0, 0.0);
			}
			RectangleBase bounds = LayoutUtilities.GetGraphBounds(this.graph, this.nodes.GetNodeCursor(), this.edges.GetCursor2());
			return new RectangleBase.FrameRectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
		}

		/// <summary>
		/// Fresh per pass; both trees share one equality object.
		/// </summary>
		private void InitializeSweepState()
		{
			this.sameLineEquality = new SweeplineVisibility.SameLineEquality(this);
			this.events = new ObjectLinkedList();
			this.openTree = new SweeplineVisibility.ScanTree(this, this.sameLineEquality);
			this.closeTree = new SweeplineVisibility.ScanTree(this, this.sameLineEquality);
			this.pendingOpens = new ObjectLinkedList();
			this.pendingCloses = new ObjectLinkedList();
		}

		/// <summary>
		/// Runs once per RunSweep, so both passes fill the same stores; every selected node gets
		/// empty buckets up front.
		/// </summary>
		private void InitializeStores()
		{
			this.eventBuckets = new GroupFilter();
			this.patchAdjacency = new SegmentFilter();
			this.vertexPatches = new NodeValueStore();
			for (INodeCursor nodeCursor = this.nodes.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				this.vertexPatches.Store((Vertex)nodeCursor.Current, new DirectionalBuckets());
			}
		}

		/// <summary>
		/// Gives every patch of both axes an empty list, so both passes must have run before
		/// FindIntersections.
		/// </summary>
		private void InitializeSegmentAdjacency()
		{
			this.segmentAdjacency = new SegmentFilter();
			for (GraphAlgorithms.ICursor cursor = this.horizontalPatches.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				this.segmentAdjacency.Store((Segment2)cursor.Current, new ObjectLinkedList());
			}
			for (GraphAlgorithms.ICursor cursor = this.verticalPatches.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				this.segmentAdjacency.Store((Segment2)cursor.Current, new ObjectLinkedList());
			}
		}

		/// <summary>
		/// Maps each patch of the current axis to the buckets of its first neighbor event, then
		/// turns the node buckets for this axis from lists of channel events into lists of patches.
		/// </summary>
		private void CollectPatchBuckets()
		{
			ObjectLinkedList patches;
			if (this.vertical)
			{
				patches = this.verticalPatches;
			}
			else
			{
				patches = this.horizontalPatches;
			}
			for (GraphAlgorithms.ICursor cursor = patches.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				Segment2 segment = (Segment2)cursor.Current;
				SweepEvent firstEvent = segment.GetFirstNeighbor();
				DirectionalBuckets buckets = (DirectionalBuckets)this.eventBuckets.GetValue(firstEvent);
				this.patchAdjacency.Store(segment, buckets);
			}
			if (this.vertical)
			{
				for (INodeCursor nodeCursor = this.nodes.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
				{
					DirectionalBuckets buckets = (DirectionalBuckets)this.vertexPatches.GetValue((Vertex)nodeCursor.Current);
					buckets.North = this.ToSegmentList(buckets.North);
					buckets.NorthDistant = this.ToSegmentList(buckets.NorthDistant);
					buckets.South = this.ToSegmentList(buckets.South);
					buckets.SouthDistant = this.ToSegmentList(buckets.SouthDistant);
				}
				return;
			}
			for (INodeCursor nodeCursor = this.nodes.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				DirectionalBuckets buckets = (DirectionalBuckets)this.vertexPatches.GetValue((Vertex)nodeCursor.Current);
				buckets.West = this.ToSegmentList(buckets.West);
				buckets.WestDistant = this.ToSegmentList(buckets.WestDistant);
				buckets.East = this.ToSegmentList(buckets.East);
				buckets.EastDistant = this.ToSegmentList(buckets.EastDistant);
			}
		}

		/// <summary>
		/// Replaces events by their patch payloads, dropping null payloads (channels that never
		/// became a patch) and consecutive repeats: payloads A, A, null, B give A, B.
		/// </summary>
		private ObjectLinkedList ToSegmentList(ObjectLinkedList sweepEvents)
		{
			ObjectLinkedList result = new ObjectLinkedList();
			Segment2 previous = null;
			for (GraphAlgorithms.ICursor cursor = sweepEvents.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				Segment2 segment = (Segment2)((SweepEvent)cursor.Current).Payload();
				if (segment != previous && segment != null)
				{
					result.Add(segment);
				}
				previous = segment;
			}
			return result;
		}

		/// <summary>
		/// Runs only with bend segments, so patches are cast to LinkedSegment; every segment in a
		/// patch's Forward list gets the patch as a backward link, making the links go both ways.
		/// </summary>
		private void LinkBackwardSegments()
		{
			if (this.vertical)
			{
				for (GraphAlgorithms.ICursor cursor = this.verticalPatches.GetCursor(); cursor.IsValid; cursor.Advance())
				{
					LinkedSegment segment = (LinkedSegment)cursor.Current;
					ObjectLinkedList forward = segment.Forward;
					for (GraphAlgorithms.ICursor linkCursor = forward.GetCursor(); linkCursor.IsValid; linkCursor.Advance())
					{
						LinkedSegment link = (LinkedSegment)linkCursor.Current;
						link.AddLink(false, segment);
					}
				}
				return;
			}
			for (GraphAlgorithms.ICursor cursor = this.horizontalPatches.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				LinkedSegment segment = (LinkedSegment)cursor.Current;
				ObjectLinkedList forward = segment.Forward;
				for (GraphAlgorithms.ICursor linkCursor = forward.GetCursor(); linkCursor.IsValid; linkCursor.Advance())
				{
					LinkedSegment link = (LinkedSegment)linkCursor.Current;
					link.AddLink(false, segment);
				}
			}
		}

		/// <summary>
		/// Drops per-pass structures; patches and bucket stores stay available through the
		/// properties.
		/// </summary>
		private void ReleaseSweepState()
		{
			this.sameLineEquality = null;
			this.events = null;
			this.openTree = null;
			this.closeTree = null;
			this.pendingOpens = null;
			this.pendingCloses = null;
		}

		/// <summary>
		/// Patch counts read 0 for an axis that was not swept.
		/// </summary>
		public virtual string BuildReport()
		{
			return string.Concat(new object[]
			{
				"\n===Orthogonal Sweepline===\nNumber of obstacles (nodes) = ",
				this.graph.NodeCount,
				"\nNumber of additional obstacles (edge segments) = ",
				this.edgeObstacleCount,
				"\nBoundingBox = ",
				this.boundingBox,
				"\nHalo = ",
				this.halo,
				"\nNumber of vertical sight patches = ",
				(this.verticalPatches != null) ? this.verticalPatches.Count : 0,
				"\nNumber of horizontal sight patches = ",
				(this.horizontalPatches != null) ? this.horizontalPatches.Count : 0,
				"\nNumber of sight patch intersections = ",
				this.intersectionCount,
				"\n===Orthogonal Sweepline===\n"
			});
		}

		/// <summary>
		/// The bounding box and stores must exist before any pass, and segment adjacency must be
		/// built after both passes and before intersecting.
		/// </summary>
		public virtual void RunSweep()
		{
			this.ComputeBoundingBox();
			this.InitializeStores();
			// Terminal segments imply bend-segment linking.
			if (this.useTerminalSegments)
			{
				this.useBendSegments = true;
			}
			if (this.sweepMode == 8)
			{
				this.SweepVertical();
				this.SweepHorizontal();
				this.InitializeSegmentAdjacency();
				this.FindIntersections();
				return;
			}
			if (this.sweepMode == 4)
			{
				this.SweepHorizontal();
				return;
			}
			this.SweepVertical();
		}

		/// <summary>
		/// Wraps all patches of both axes as boxes and lets IntervalSweep report overlapping pairs
		/// to the handler.
		/// </summary>
		internal virtual void FindIntersections()
		{
			ObjectLinkedList boxes = new ObjectLinkedList();
			for (GraphAlgorithms.ICursor cursor = this.horizontalPatches.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				boxes.Add(new SweeplineVisibility.SegmentBox((Segment2)cursor.Current));
			}
			for (GraphAlgorithms.ICursor cursor = this.verticalPatches.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				boxes.Add(new SweeplineVisibility.SegmentBox((Segment2)cursor.Current));
			}
			RectangleBase.FrameRectangle first = new RectangleBase.FrameRectangle();
			RectangleBase.FrameRectangle second = new RectangleBase.FrameRectangle();
			RectangleBase.FrameRectangle overlap = new RectangleBase.FrameRectangle();
			double minOverlap = Epsilon;
			IntervalSweep.SweepIntersections(boxes, new SweeplineVisibility.SightIntersectionHandler(this, first, second, overlap, minOverlap));
		}

		/// <summary>
		/// Returns true when some incident edge outside routedEdges has a strong port constraint,
		/// or a fixed port candidate, on the side the segment from-to leaves toward and lying
		/// within 1.0 of the segment's line. side becomes 1, 2, 4 or 8 from the direction and
		/// current axis, and stays 0 when the points share neither x nor y.
		/// </summary>
		internal virtual bool IsSightBlocked(Vertex vertex, Point2 from, Point2 to, ITypedAccessor routedEdges)
		{
			sbyte side = 0;
			if (this.vertical)
			{
				if (from.XCoord == to.XCoord && from.YCoord < to.YCoord)
				{
					side = 2;
				}
				else if (from.XCoord == to.XCoord && from.YCoord > to.YCoord)
				{
					side = 1;
				}
				else if (from.YCoord == to.YCoord && from.XCoord < to.XCoord)
				{
					side = 4;
				}
				else if (from.YCoord == to.YCoord && from.XCoord > to.XCoord)
				{
					side = 8;
				}
			}
			else if (from.XCoord == to.XCoord && from.YCoord < to.YCoord)
			{
				side = 4;
			}
			else if (from.XCoord == to.XCoord && from.YCoord > to.YCoord)
			{
				side = 8;
			}
			else if (from.YCoord == to.YCoord && from.XCoord < to.XCoord)
			{
				side = 2;
			}
			else if (from.YCoord == to.YCoord && from.XCoord > to.XCoord)
			{
				side = 1;
			}
			int direction = (int)PortCandidate.ForSide(PortSide.ForSide((SideKind)side)).Direction;
			this.graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
			this.graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
			for (IEdgeCursor edgeCursor = vertex.EnumerateIncidentEdges(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				Edge edge = edgeCursor.Edge;
				// Only edges not marked in routedEdges count, i.e. edges outside this.edges.
				if (!routedEdges.GetBoolValue(edge))
				{
					if (edge.Source == vertex)
					{
						PortSide sourceConstraint = PortSide.GetSourceConstraint(this.graph, edge);
						// A constraint at any side matches every side.
						if (sourceConstraint != null && sourceConstraint.Strong && (sourceConstraint.AtAnySide || (sbyte)sourceConstraint.Side == side))
						{
							Point2 sourcePort = this.graph.GetSourcePointAbs(edge);
							if (from.XCoord == to.XCoord && Math.Abs(from.XCoord - sourcePort.XCoord) < 1.0)
							{
								return true;
							}
							if (from.YCoord == to.YCoord && Math.Abs(from.YCoord - sourcePort.YCoord) < 1.0)
							{
								return true;
							}
						}
					}
					if (edge.Target == vertex)
					{
						PortSide targetConstraint = PortSide.GetTargetConstraint(this.graph, edge);
						if (targetConstraint != null && targetConstraint.Strong && (targetConstraint.AtAnySide || (sbyte)targetConstraint.Side == side))
						{
							Point2 targetPort = this.graph.GetTargetPointAbs(edge);
							if (from.XCoord == to.XCoord && Math.Abs(from.XCoord - targetPort.XCoord) < 1.0)
							{
								return true;
							}
							if (from.YCoord == to.YCoord && Math.Abs(from.YCoord - targetPort.YCoord) < 1.0)
							{
								return true;
							}
						}
					}
					if (this.HasFixedPortOnLine(edge, true, direction, vertex, from, to))
					{
						return true;
					}
					if (this.HasFixedPortOnLine(edge, false, direction, vertex, from, to))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Checks the edge's port candidates at one end: a fixed candidate with the wanted
		/// direction blocks when its position, vertex center plus offset, lies within 1.0 of the
		/// segment's line. No candidates means no block.
		/// </summary>
		private bool HasFixedPortOnLine(Edge edge, bool source, int direction, Vertex vertex, Point2 from, Point2 to)
		{
			IObjectCollection candidates = EdgeRouter4.LookupPortSet(this.graph, edge, source);
			if (candidates != null && !candidates.Empty)
			{
				IObjectIterator iterator = candidates.GetIterator();
				while (iterator.HasNext)
				{
					PortCandidate candidate = (PortCandidate)iterator.Next();
					if (candidate.Fixed && candidate.HasDirection((PortFlags)direction))
					{
						Point2 port = Point2.Add(this.graph.GetCenter(vertex), new Point2(candidate.XOffset, candidate.YOffset));
						if (from.XCoord == to.XCoord && Math.Abs(from.XCoord - port.XCoord) < 1.0)
						{
							return true;
						}
						if (from.YCoord == to.YCoord && Math.Abs(from.YCoord - port.YCoord) < 1.0)
						{
							return true;
						}
					}
				}
				return false;
			}
			return false;
		}

		private void SweepVertical()
		{
			this.vertical = true;
			this.verticalPatches = new ObjectLinkedList();
			this.Sweep();
		}

		private void SweepHorizontal()
		{
			this.vertical = false;
			this.horizontalPatches = new ObjectLinkedList();
			// Transposing first lets the horizontal pass reuse the vertical sweep unchanged; the
			// reverse order afterwards restores the layout.
			this.TransposeBoundingBox();
			this.TransposeGraph();
			this.Sweep();
			this.TransposeGraph();
			this.TransposeBoundingBox();
		}

		/// <summary>
		/// Starts one channel covering the whole box height at the box's left edge; it goes
		/// straight into openTree rather than the sorted event list.
		/// </summary>
		private void AddInitialOpenEvent()
		{
			this.nextEventId += 1L;
			SweepEvent initialEvent = new SweepEvent(this.boundingBox.X, this.boundingBox.Y, this.boundingBox.Y + this.boundingBox.Height, 8, this.nextEventId);
			this.openTree.Insert(this.boundingBox.Y, initialEvent);
		}

		/// <summary>
		/// Every channel still open after the last batch becomes a patch reaching the box's right
		/// edge, with its extent running from the channel's start to the box's bottom edge.
		/// </summary>
		private void CloseRemainingEvents()
		{
			for (GraphAlgorithms.ICursor cursor = this.openTree.Items.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				SweepEvent openEvent = (SweepEvent)cursor.Current;
				double coord = openEvent.Coord();
				double from = openEvent.From();
				SweepEvent removed = (SweepEvent)this.openTree.Remove(from, openEvent);
				Segment2 patch = this.CreatePatch(coord, from, this.boundingBox.X + this.boundingBox.Width - coord, this.boundingBox.Y + this.boundingBox.Height - from);
				removed.SetPayload(patch);
				openEvent.SetPayload(patch);
				patch.SetNeighbors(removed, openEvent);
				if (this.useBendSegments)
				{
					((LinkedSegment)patch).SetLinkList(true, removed.starts);
				}
			}
		}

		/// <summary>
		/// Events are handled in batches per coordinate. When the coordinate advances, the previous
		/// batch's closes run before its opens, so a channel freed by one obstacle can be split by
		/// the next one at the same spot. With no node or edge events, the sweep starts at the
		/// box's left edge and only the initial channel remains.
		/// </summary>
		private void Sweep()
		{
			this.InitializeSweepState();
			this.AddNodeEvents();
			this.AddEdgeEvents();
			this.events.SortWith(new SweeplineVisibility.SweepEventComparer());
			ObjectLinkedList sortedEvents = this.events;
			this.AddInitialOpenEvent();
			GraphAlgorithms.ICursor cursor = sortedEvents.GetCursor();
			// With no events, coord falls back to the box's left edge.
			double coord = cursor.IsValid ? ((SweepEvent)cursor.Current).Coord() : this.boundingBox.X;
			while (cursor.IsValid)
			{
				SweepEvent sweepEvent = (SweepEvent)cursor.Current;
				// A larger coordinate ends the previous batch; events with equal coordinates stay
				// in one batch.
				if (sweepEvent.Coord() > coord)
				{
					coord = sweepEvent.Coord();
					this.ProcessCloseEvents();
					this.ProcessOpenEvents();
					this.pendingOpens.Clear();
					this.pendingCloses.Clear();
				}
				if (sweepEvent.Kind() == 8)
				{
					this.pendingOpens.Add(sweepEvent);
				}
				if (sweepEvent.Kind() == -8)
				{
					this.pendingCloses.Add(sweepEvent);
				}
				cursor.Advance();
			}
			// Flushes the last batch, which the loop never closes itself.
			this.ProcessCloseEvents();
			this.ProcessOpenEvents();
			this.pendingOpens.Clear();
			this.pendingCloses.Clear();
			this.CloseRemainingEvents();
			this.CollectPatchBuckets();
			if (this.useBendSegments)
			{
				this.LinkBackwardSegments();
			}
			this.ReleaseSweepState();
		}

		/// <summary>
		/// For each closing obstacle, removes every open channel that overlaps or touches its
		/// interval and turns it into a patch, then removes the obstacle from closeTree. Afterwards
		/// new channels are opened at this coordinate for the gaps between remaining obstacles, and
		/// LinkBuckets refreshes neighbors.
		/// </summary>
		private void ProcessCloseEvents()
		{
			if (this.pendingCloses.Empty)
			{
				return;
			}
			ObjectLinkedList newPatches = null;
			if (this.useBendSegments)
			{
				newPatches = new ObjectLinkedList();
			}
			GraphAlgorithms.ICursor closeCursor = this.pendingCloses.GetCursor();
			GraphAlgorithms.ICursor openCursor;
			SweepEvent current = null;
			SweepEvent open;
			SweepEvent added;
			double from;
			double to;
			double openFrom;
			double openTo;
			while (closeCursor.IsValid)
			{
				current = (SweepEvent)closeCursor.Current;
				from = current.From();
				to = current.To();
				openCursor = this.openTree.Items.GetCursor();
				bool done = false;
				while (openCursor.IsValid)
				{
					if (done)
					{
						break;
					}
					open = (SweepEvent)openCursor.Current;
					openFrom = open.From();
					openTo = open.To();
					// Items is sorted by start, so a channel starting past to ends the scan;
					// touching counts as overlap.
					if (!(openTo < from))
					{
						if (openFrom > to)
						{
							done = true;
						}
						else
						{
							SweepEvent removed = (SweepEvent)this.openTree.Remove(openFrom, open);
							// A channel opened at this very coordinate has zero length and yields
							// no patch.
							if (current.Coord() > open.Coord())
							{
								Segment2 patch = this.CreatePatch(open.Coord(), openFrom, current.Coord() - open.Coord(), openTo - openFrom);
								if (removed.Payload() is Edge)
								{
									patch.Lock();
								}
								removed.SetPayload(patch);
								open.SetPayload(patch);
								patch.SetNeighbors(removed, open);
								if (this.useBendSegments)
								{
									// Patches closed in this batch are collected so the new
									// channels can list them as their starting patches.
									newPatches.Add(patch);
									((LinkedSegment)patch).SetLinkList(true, removed.starts);
								}
							}
						}
					}
					openCursor.Advance();
				}
				// Matches the stored open event by shared id.
				this.closeTree.Remove(current.From(), current);
				closeCursor.Advance();
			}
			double gapStart = 0.0;
			double gapEnd = 0.0;
			// All pending closes share one coordinate, so the last one's coordinate serves for the
			// new channels.
			double coord = current.Coord();
			double reach = this.boundingBox.Y;
			closeCursor = this.closeTree.Items.GetCursor();
			openCursor = this.openTree.Items.GetCursor();
			// With no obstacles left, one channel spanning the whole box opens.
			if (closeCursor.Size == 0)
			{
				this.nextEventId += 1L;
				added = new SweepEvent(coord, this.boundingBox.Y, this.boundingBox.Y + this.boundingBox.Height, 8, this.nextEventId);
				this.openTree.Insert(this.boundingBox.Y, added);
				if (this.useBendSegments)
				{
					for (GraphAlgorithms.ICursor patchCursor = newPatches.GetCursor(); patchCursor.IsValid; patchCursor.Advance())
					{
						added.AddItem(true, (Segment2)patchCursor.Current);
					}
				}
				this.LinkBuckets();
				return;
			}
			// With no channels left, every gap between obstacles opens a channel. With box 0..100
			// and obstacles [10,30], [20,50], [70,80], reach runs 0, 30, 50, 80 and channels
			// [0,10], [50,70] and [80,100] open.
			if (openCursor.Size == 0)
			{
				to = 0.0;
				while (closeCursor.IsValid)
				{
					current = (SweepEvent)closeCursor.Current;
					from = current.From();
					to = current.To();
					if (from <= reach)
					{
						if (to > reach)
						{
							reach = to;
						}
					}
					else
					{
						this.nextEventId += 1L;
						added = new SweepEvent(coord, reach, from, 8, this.nextEventId);
						this.openTree.Insert(reach, added);
						if (this.useBendSegments)
						{
							for (GraphAlgorithms.ICursor patchCursor = newPatches.GetCursor(); patchCursor.IsValid; patchCursor.Advance())
							{
								added.AddItem(true, (Segment2)patchCursor.Current);
							}
						}
						reach = to;
					}
					closeCursor.Advance();
				}
				this.nextEventId += 1L;
				added = new SweepEvent(coord, reach, this.boundingBox.Y + this.boundingBox.Height, 8, this.nextEventId);
				this.openTree.Insert(reach, added);
				if (this.useBendSegments)
				{
					for (GraphAlgorithms.ICursor patchCursor = newPatches.GetCursor(); patchCursor.IsValid; patchCursor.Advance())
					{
						added.AddItem(true, (Segment2)patchCursor.Current);
					}
				}
				this.LinkBuckets();
				return;
			}
			// Both obstacles and channels remain: gaps are found the same way, and each gap is
			// checked against the next surviving channel.
			while (reach < this.boundingBox.Y + this.boundingBox.Height)
			{
				bool gapFound = false;
				while (closeCursor.IsValid)
				{
					if (gapFound)
					{
						break;
					}
					current = (SweepEvent)closeCursor.Current;
					from = current.From();
					to = current.To();
					if (from <= reach)
					{
						if (to > reach)
						{
							reach = to;
						}
					}
					else
					{
						gapFound = true;
						gapStart = reach;
						gapEnd = from;
						reach = to;
					}
					closeCursor.Advance();
				}
				if (!gapFound)
				{
					gapStart = reach;
					gapEnd = this.boundingBox.Y + this.boundingBox.Height;
					reach = gapEnd;
				}
				bool handled = false;
				while (openCursor.IsValid)
				{
					if (handled)
					{
						break;
					}
					open = (SweepEvent)openCursor.Current;
					openFrom = open.From();
					// A channel starting after the gap means the gap is uncovered, so a new
					// channel opens; otherwise that channel is consumed and the gap gets none.
					if (openFrom > gapEnd)
					{
						this.nextEventId += 1L;
						added = new SweepEvent(coord, gapStart, gapEnd, 8, this.nextEventId);
						this.openTree.Insert(gapStart, added);
						if (this.useBendSegments)
						{
							for (GraphAlgorithms.ICursor patchCursor = newPatches.GetCursor(); patchCursor.IsValid; patchCursor.Advance())
							{
								added.AddItem(true, (Segment2)patchCursor.Current);
							}
						}
					}
					else
					{
						openCursor.Advance();
					}
					handled = true;
				}
				// No surviving channel is left to check, so the gap opens a new channel.
				if (!handled)
				{
					this.nextEventId += 1L;
					added = new SweepEvent(coord, gapStart, gapEnd, 8, this.nextEventId);
					this.openTree.Insert(gapStart, added);
					if (this.useBendSegments)
					{
						for (GraphAlgorithms.ICursor patchCursor = newPatches.GetCursor(); patchCursor.IsValid; patchCursor.Advance())
						{
							added.AddItem(true, (Segment2)patchCursor.Current);
						}
					}
				}
			}
			this.LinkBuckets();
		}

		/// <summary>
		/// Each opening obstacle cuts every channel it overlaps or touches: the channel is removed,
		/// the parts below and above the obstacle reopen at the current coordinate, and the removed
		/// channel becomes a patch. The obstacle then enters closeTree, and LinkBuckets runs once
		/// for the batch.
		/// </summary>
		private void ProcessOpenEvents()
		{
			if (this.pendingOpens.Empty)
			{
				return;
			}
			GraphAlgorithms.ICursor pendingCursor = this.pendingOpens.GetCursor();
			while (pendingCursor.IsValid)
			{
				SweepEvent current = (SweepEvent)pendingCursor.Current;
				double from = current.From();
				double to = current.To();
				GraphAlgorithms.ICursor openCursor = this.openTree.Items.GetCursor();
				bool done = false;
				while (openCursor.IsValid)
				{
					if (done)
					{
						break;
					}
					SweepEvent open = (SweepEvent)openCursor.Current;
					double openFrom = open.From();
					double openTo = open.To();
					if (!(openTo < from))
					{
						if (openFrom > to)
						{
							done = true;
						}
						else
						{
							SweepEvent removed = (SweepEvent)this.openTree.Remove(openFrom, open);
							SweepEvent below = null;
							// Example: channel [0,100] opened at x 0, obstacle [40,60] at x 25
							// gives pieces [0,40] and [60,100] starting at 25, and a patch 25 long
							// across 0..100.
							if (openFrom < from)
							{
								this.nextEventId += 1L;
								below = new SweepEvent(current.Coord(), openFrom, from, 8, this.nextEventId);
								this.openTree.Insert(openFrom, below);
							}
							SweepEvent above = null;
							if (openTo > to)
							{
								this.nextEventId += 1L;
								above = new SweepEvent(current.Coord(), to, openTo, 8, this.nextEventId);
								this.openTree.Insert(to, above);
							}
							// Each obstacle reads a fresh Items list, so a later obstacle in the
							// same batch can hit a piece opened at this coordinate; that piece has
							// zero length and gives no patch.
							if (current.Coord() > open.Coord())
							{
								Segment2 patch = this.CreatePatch(open.Coord(), openFrom, current.Coord() - open.Coord(), openTo - openFrom);
								if (removed.Payload() is Edge)
								{
									patch.Lock();
								}
								removed.SetPayload(patch);
								open.SetPayload(patch);
								patch.SetNeighbors(removed, open);
								if (this.useBendSegments)
								{
									if (below != null)
									{
										below.AddItem(true, patch);
									}
									if (above != null)
									{
										above.AddItem(true, patch);
									}
									((LinkedSegment)patch).SetLinkList(true, removed.starts);
								}
							}
							else if (this.useBendSegments)
							{
								if (below != null)
								{
									for (GraphAlgorithms.ICursor itemCursor = open.starts.GetCursor(); itemCursor.IsValid; itemCursor.Advance())
									{
										below.AddItem(true, (Segment2)itemCursor.Current);
									}
								}
								if (above != null)
								{
									for (GraphAlgorithms.ICursor itemCursor = open.starts.GetCursor(); itemCursor.IsValid; itemCursor.Advance())
									{
										above.AddItem(true, (Segment2)itemCursor.Current);
									}
								}
							}
						}
					}
					openCursor.Advance();
				}
				this.closeTree.Insert(current.From(), current);
				pendingCursor.Advance();
			}
			this.LinkBuckets();
		}

		/// <summary>
		/// Walks channels pairwise (lower, upper) in order and the obstacles in closeTree in order,
		/// linking each node obstacle to the channel just before or after it, as adjacent when
		/// touching and distant when a gap lies between. Edge obstacles are never linked but can
		/// block distant links.
		/// </summary>
		private void LinkBuckets()
		{
			GraphAlgorithms.ICursor closeCursor = this.closeTree.Items.GetCursor();
			GraphAlgorithms.ICursor openCursor = this.openTree.Items.GetCursor();
			if (closeCursor.Size == 0)
			{
				return;
			}
			if (openCursor.Size == 0)
			{
				return;
			}
			ObjectLinkedList edgeEvents = new ObjectLinkedList();
			closeCursor.Initialize();
			while (closeCursor.IsValid)
			{
				SweepEvent closeEvent = (SweepEvent)closeCursor.Current;
				if (closeEvent.Payload() is Edge)
				{
					edgeEvents.Add(closeEvent);
				}
				closeCursor.Advance();
			}
			closeCursor.Initialize();
			// The open cursor holds at least one channel here, so Current is valid.
			SweepEvent lower = (SweepEvent)openCursor.Current;
			double lowerFrom = lower.From();
			double lowerTo = lower.To();
			if (this.eventBuckets.GetValue(lower) == null)
			{
				this.eventBuckets.Store(lower, new DirectionalBuckets());
			}
			openCursor.Advance();
			while (openCursor.IsValid)
			{
				SweepEvent upper = (SweepEvent)openCursor.Current;
				double upperFrom = upper.From();
				double upperTo = upper.To();
				if (this.eventBuckets.GetValue(upper) == null)
				{
					this.eventBuckets.Store(upper, new DirectionalBuckets());
				}
				bool done = false;
				while (closeCursor.IsValid)
				{
					if (done)
					{
						break;
					}
					SweepEvent closeEvent = (SweepEvent)closeCursor.Current;
					double closeFrom = closeEvent.From();
					double closeTo = closeEvent.To();
					if (closeEvent.Payload() is Edge)
					{
						closeCursor.Advance();
					}
					else if (closeTo <= lowerFrom)
					{
						if (closeTo == lowerFrom)
						{
							this.AddAdjacentLinks(closeEvent, lower, 2);
						}
						else
						{
							this.AddDistantLinksIfUnblocked(edgeEvents, closeEvent, lower, 2);
						}
						closeCursor.Advance();
					}
					else if (closeFrom >= lowerTo && closeTo <= upperFrom)
					{
						if (closeFrom == lowerTo)
						{
							this.AddAdjacentLinks(closeEvent, lower, 1);
						}
						if (closeFrom > lowerTo)
						{
							this.AddDistantLinksIfUnblocked(edgeEvents, closeEvent, lower, 1);
						}
						if (closeTo == upperFrom)
						{
							this.AddAdjacentLinks(closeEvent, upper, 2);
						}
						if (closeTo < upperFrom)
						{
							this.AddDistantLinksIfUnblocked(edgeEvents, closeEvent, upper, 2);
						}
						closeCursor.Advance();
					}
					else
					{
						done = true;
					}
				}
				lower = upper;
				lowerFrom = upperFrom;
				lowerTo = upperTo;
				openCursor.Advance();
			}
			// Obstacles left after the last channel are compared with that last channel only.
			while (closeCursor.IsValid)
			{
				SweepEvent closeEvent = (SweepEvent)closeCursor.Current;
				double closeFrom = closeEvent.From();
				double closeTo = closeEvent.To();
				if (!(closeEvent.Payload() is Edge))
				{
					if (closeFrom >= lowerTo)
					{
						if (closeFrom == lowerTo)
						{
							this.AddAdjacentLinks(closeEvent, lower, 1);
						}
						else
						{
							this.AddDistantLinksIfUnblocked(edgeEvents, closeEvent, lower, 1);
						}
					}
					if (closeTo <= lowerFrom)
					{
						if (closeTo == lowerFrom)
						{
							this.AddAdjacentLinks(closeEvent, lower, 2);
						}
						else
						{
							this.AddDistantLinksIfUnblocked(edgeEvents, closeEvent, lower, 2);
						}
					}
				}
				closeCursor.Advance();
			}
		}

		/// <summary>
		/// Skips the distant link when an edge obstacle sits in the space between node and channel:
		/// for direction 2 an edge end in [nodeTo, openFrom], for direction 1 an edge start in
		/// [openTo, nodeFrom].
		/// </summary>
		private void AddDistantLinksIfUnblocked(ObjectLinkedList edgeEvents, SweepEvent nodeEvent, SweepEvent openEvent, sbyte direction)
		{
			bool blocked = false;
			double nodeFrom = nodeEvent.From();
			double nodeTo = nodeEvent.To();
			double openFrom = openEvent.From();
			double openTo = openEvent.To();
			if (direction == 2)
			{
				for (GraphAlgorithms.ICursor cursor = edgeEvents.GetCursor(); cursor.IsValid; cursor.Advance())
				{
					if (blocked)
					{
						break;
					}
					SweepEvent edgeEvent = (SweepEvent)cursor.Current;
					double edgeTo = edgeEvent.To();
					if (edgeTo >= nodeTo && edgeTo <= openFrom)
					{
						blocked = true;
					}
				}
			}
			else
			{
				for (GraphAlgorithms.ICursor cursor = edgeEvents.GetCursor(); cursor.IsValid; cursor.Advance())
				{
					if (blocked)
					{
						break;
					}
					SweepEvent edgeEvent = (SweepEvent)cursor.Current;
					double edgeFrom = edgeEvent.From();
					if (edgeFrom <= nodeFrom && edgeFrom >= openTo)
					{
						blocked = true;
					}
				}
			}
			if (!blocked)
			{
				this.AddDistantLinks(nodeEvent, openEvent, direction);
			}
		}

		/// <summary>
		/// Each selected node yields an open event at its left and a close event at its right, both
		/// spanning its top to bottom and sharing one id.
		/// </summary>
		private void AddNodeEvents()
		{
			ITypedAccessor groupBorderNodes = this.graph.GetDataProvider(GroupNodeRouterStage.GroupBorderNodeKey);
			for (INodeCursor nodeCursor = this.nodes.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				Vertex node = nodeCursor.Node;
				Rectangle2 box = this.graph.GetRectangle(node);
				if (groupBorderNodes != null && groupBorderNodes.GetBoolValue(node))
				{
					// Group border nodes shrink to a 1 by 1 box at their center.
					box = new Rectangle2(this.graph.GetCenterX(node) - 0.5, this.graph.GetCenterY(node) - 0.5, 1.0, 1.0);
				}
				double left = box.X;
				double right = left + box.Width;
				double top = box.Y;
				double bottom = top + box.Height;
				this.nextEventId += 1L;
				SweepEvent openEvent = this.AddOpenEvent(this.events, left, top, bottom, this.nextEventId, node);
				this.eventBuckets.Store(openEvent, new DirectionalBuckets());
				this.AddCloseEvent(this.events, right, top, bottom, this.nextEventId, node);
			}
		}

		/// <summary>
		/// Turns each vertical path segment of the selected edges into an obstacle 2 times offset
		/// wide around the segment's x, extended by extension past both ends. Horizontal segments
		/// are skipped here and become vertical in the transposed pass.
		/// </summary>
		private void AddEdgeEvents()
		{
			IMutablePropertyStore routedEdges = MapFactory.EdgeMapFromBools(new bool[this.graph.EdgeCount]);
			for (IEdgeCursor edgeCursor = this.edges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				routedEdges.SetBool(edgeCursor.Edge, true);
			}
			ITypedAccessor groupBorderNodes = this.graph.GetDataProvider(GroupNodeRouterStage.GroupBorderNodeKey);
			for (IEdgeCursor edgeCursor = this.edges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				Edge edge = edgeCursor.Edge;
				double extension = this.halo;
				double offset = this.halo;
				// Edges leaving a group border node use 1.0 for both offset and extension.
				if (groupBorderNodes != null && groupBorderNodes.GetBoolValue(edge.Source))
				{
					double groupHalo = 1.0;
					offset = 1.0;
					extension = groupHalo;
				}
				ObjectLinkedList path = this.graph.GetPathList(edge);
				if (!path.Empty)
				{
					ChainLink cell = path.FirstCell;
					Point2 previous = (Point2)cell.Info;
					int index = 0;
					// Walks consecutive point pairs; index counts segments, so 0 is the first and
					// Count - 2 the last.
					for (cell = cell.GetPrevious(); cell != null; cell = cell.GetPrevious(), index++)
					{
						Point2 next = (Point2)cell.Info;
						if (Math.Abs(previous.XCoord - next.XCoord) < Epsilon)
						{
							// A first or last segment whose end node has a blocked port line there
							// adds no obstacle.
							if (index == 0 && this.IsSightBlocked(edge.Source, previous, next, routedEdges))
							{
								previous = next;
								continue;
							}
							if (index == path.Count - 2 && this.IsSightBlocked(edge.Target, next, previous, routedEdges))
							{
								previous = next;
								continue;
							}
							double low = Math.Min(previous.YCoord, next.YCoord);
							double high = Math.Max(previous.YCoord, next.YCoord);
							// When the segment after this one ends at a blocked target line, the
							// obstacle shrinks instead of growing, but at most to its midpoint:
							// low 0, high 10, halo 3 gives [3, 7]; high 4 gives [2, 2]. The
							// changed extension stays for the rest of this edge's segments.
							if (index == path.Count - 3)
							{
								Point2 last = (Point2)cell.GetPrevious().Info;
								if (this.IsSightBlocked(edge.Target, last, next, routedEdges))
								{
									extension = -extension;
									extension = Math.Max(extension, 0.5 * (low - high));
								}
							}
							this.nextEventId += 1L;
							this.AddOpenEvent(this.events, previous.XCoord - offset, low - extension, high + extension, this.nextEventId, edge);
							this.AddCloseEvent(this.events, previous.XCoord + offset, low - extension, high + extension, this.nextEventId, edge);
							this.edgeObstacleCount++;
						}
						previous = next;
					}
				}
			}
		}

		private SweepEvent AddOpenEvent(ObjectLinkedList target, double coord, double from, double to, long id, object payload)
		{
			SweepEvent sweepEvent = new SweepEvent(coord, from, to, 8, id);
			sweepEvent.SetPayload(payload);
			target.Add(sweepEvent);
			return sweepEvent;
		}

		private SweepEvent AddCloseEvent(ObjectLinkedList target, double coord, double from, double to, long id, object payload)
		{
			SweepEvent sweepEvent = new SweepEvent(coord, from, to, -8, id);
			sweepEvent.SetPayload(payload);
			target.Add(sweepEvent);
			return sweepEvent;
		}
	}
}
