/*
 * Runs a sweep over input segments, with all point arithmetic and ordering delegated to an
 * IExpressionFactory. Sweep takes event points from a SortedMap and finds the segments through
 * each point in a YStructure. It splits those segments there, reorders and inserts segments, and
 * queues new crossing points between segments that have just become adjacent. In ModeCreate it
 * writes one node per event and one edge per segment piece into a graph, mapping nodes to points
 * and edges to segments; Build and BuildFrom then swap the SweepSegment values for the input
 * segments. In ModeReuse, set by Initialize, it only reports segment pairs, and ResolveCrossings
 * only logs mismatches in a built graph.
 */
using System;
using System.Collections;
using Algorithms;
using Collections;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class PlanarSweep
	{
		public interface ISegmentPairVisitor
		{
			void VisitPair(object first, object second);
		}

		public interface IVertexVisitor
		{
			void VisitVertex(SweepVertex vertex);
		}

		/// <summary>
		/// ModeCreate makes Sweep build nodes and edges; ModeReuse makes it report segment pairs
		/// through pairVisitor and leaves the graph alone.
		/// </summary>
		protected const int ModeCreate = 0;

		protected const int ModeReuse = 1;

		protected int Mode;

		/// <summary>
		/// Assigned at the start of Sweep; SweepSegment and the comparers read it through their
		/// owner, some in their constructors, so it must be set before any of them is built.
		/// </summary>
		private IExpressionFactory factory;

		/// <summary>
		/// Optional; when null, events are not reported.
		/// </summary>
		private IVertexVisitor vertexVisitor;

		private Graph2 graph;

		/// <summary>
		/// Maps each edge to its SweepSegment during the sweep and to the input segment afterwards;
		/// written only in ModeCreate.
		/// </summary>
		private IMutablePropertyStore segmentMap;

		/// <summary>
		/// Maps each created node to its event point; written only in ModeCreate.
		/// </summary>
		private IMutableStore pointMap;

		private ISegmentPairVisitor pairVisitor;

		public virtual IVertexVisitor VertexVisitor
		{
			set
			{
				this.vertexVisitor = value;
			}
		}

		/// <summary>
		/// After this call, Sweep only reports pairs: graph and stores are cleared and ModeReuse
		/// keeps Sweep from touching them.
		/// </summary>
		public virtual void Initialize(IExpressionFactory param, IObjectCollection edgeProperties, ISegmentPairVisitor crossingListener)
		{
			this.pairVisitor = crossingListener;
			this.graph = null;
			this.segmentMap = null;
			this.pointMap = null;
			this.Mode = ModeReuse;
		}

		/// <summary>
		/// Clears the embedding's graph, sweeps into it, then gives every sweep edge a reverse twin
		/// and marks one edge of each pair.
		/// </summary>
		public virtual void Build(IExpressionFactory param, IObjectCollection edgeProperties, PlanarEmbedding embedding, IMutableStore pointStore, IMutablePropertyStore segmentStore)
		{
			this.graph = embedding.Graph();
			this.graph.Clear();
			this.pointMap = pointStore;
			this.segmentMap = segmentStore;
			this.Mode = ModeCreate;
			this.Sweep(param, edgeProperties);
			// The edges are copied out before the loop below adds reverse edges, so only sweep
			// edges get twins.
			ObjectList edges = new ObjectList(this.graph.EdgeCount);
			IEdgeCursor edgeCursor = this.graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				edges.Add(edgeCursor.Edge);
				edgeCursor.Advance();
			}
			// Sorting by Key through ReverseSegmentComparer, then by the input segment's hash,
			// fixes the order in which reverse edges are created and linked.
			CollectionUtils.SortListWith(edges, new EdgeOrderComparer(this, segmentStore));
			for (int i = 0; i < edges.Count; i++)
			{
				Edge edge = (Edge) edges.GetElementAt(i);
				Edge reverse = this.graph.CreateEdge(edge.Target, edge.Target.FirstOutEdge, edge.Source, null, Toggle.After, Toggle.After);
				embedding.LinkTwins(edge, reverse);
				SweepSegment segment = (SweepSegment) segmentStore.GetValue(edge);
				// The marked edge of each pair depends on whether the sweep kept the endpoint
				// returned by Square as the segment's start.
				if (segment.IsLeftEndpoint)
				{
					embedding.MarkEdge(edge);
				}
				else
				{
					embedding.MarkEdge(reverse);
				}
				// Both twins end up mapped to the input segment object, which is what
				// ConnectCrossing later compares against by reference.
				segmentStore.SetObject(edge, segment.Segment);
				segmentStore.SetObject(reverse, segment.Segment);
			}
		}

		/// <summary>
		/// Same sweep as Build, but into a given graph, with no twins or marking; each edge's
		/// SweepSegment is then replaced by its input segment.
		/// </summary>
		public virtual void BuildFrom(IExpressionFactory param, IObjectCollection edgeProperties, Graph2 targetGraph, IMutableStore pointStore, IMutablePropertyStore segmentStore)
		{
			this.graph = targetGraph;
			targetGraph.Clear();
			this.pointMap = pointStore;
			this.segmentMap = segmentStore;
			this.Mode = ModeCreate;
			this.Sweep(param, edgeProperties);
			IEdgeCursor edgeCursor = targetGraph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				object inputSegment = ((SweepSegment) segmentStore.GetValue(edge)).Segment;
				segmentStore.SetObject(edge, inputSegment);
				edgeCursor.Advance();
			}
		}

		public virtual void Sweep(IExpressionFactory param, IObjectCollection edgeProperties)
		{
			this.factory = param;
			// AddSplitVertex queues only points that compare greater than the current event, so
			// the sweep never goes back.
			SortedMap eventQueue = new SortedMap(param.GetAddOperator());
			YStructure sweepLine = new YStructure(this);
			this.InitializeEvents(edgeProperties, eventQueue, sweepLine);
			// Filled by GetSegmentsAt: [0] is the closest segment cell above the bundle through
			// the point, [1] the closest below it.
			SweepSegment[] neighbours = new SweepSegment[2];
			ObjectList segmentsAtPoint = new ObjectList();
			// Stays null in ModeReuse, so outgoing segments there get a null Vertex.
			Vertex vertex = null;
			while (!eventQueue.Empty)
			{
				object eventPoint = eventQueue.GetKey();
				SweepVertex sweepVertex = (SweepVertex) eventQueue.Get(eventPoint);
				object point = sweepVertex.Point;
				eventQueue.Remove(eventPoint);
				if (this.vertexVisitor != null)
				{
					this.vertexVisitor.VisitVertex(sweepVertex);
				}
				// Collects every segment, chain members included, whose Key compares equal to the
				// point; ending and passing segments are found, while outgoing ones are not yet on
				// the line.
				sweepLine.GetSegmentsAt(point, segmentsAtPoint, neighbours);
				if (this.Mode == ModeCreate)
				{
					// Each found segment gets an edge from the new node to segment.Vertex, where
					// its current piece began, and then moves its Vertex here; a segment touched
					// by 3 events yields 2 edges.
					vertex = this.graph.CreateNode();
					this.pointMap.SetObject(vertex, point);
					for (int i = 0; i < segmentsAtPoint.Count; i++)
					{
						SweepSegment segment = (SweepSegment) segmentsAtPoint.GetElementAt(i);
						Edge edge = this.graph.CreateEdge(vertex, vertex.FirstOutEdge, segment.Vertex, null, Toggle.After, Toggle.After);
						this.segmentMap.SetObject(edge, segment);
						segment.Vertex = vertex;
					}
				}
				// Ending segments leave the line before the remaining ones at the point are
				// reordered and the new ones are inserted.
				for (int i = 0; i < sweepVertex.Incoming.Count; i++)
				{
					SweepSegment segment = (SweepSegment) sweepVertex.Incoming.GetElementAt(i);
					sweepLine.Remove(segment);
				}
				// The run of cells whose Key is less than the point has its order reversed.
				sweepLine.TakeSegmentsAt(point);
				for (int i = 0; i < sweepVertex.Outgoing.Count; i++)
				{
					SweepSegment segment = (SweepSegment) sweepVertex.Outgoing.GetElementAt(i);
					segment.Vertex = vertex;
					sweepLine.Insert(point, segment);
				}
				if (this.Mode == ModeReuse)
				{
					// Every ordered pair is visited, a segment with itself included, so 2 segments
					// give 4 calls.
					segmentsAtPoint.AddAll(sweepVertex.Outgoing);
					for (int i = 0; i < segmentsAtPoint.Count; i++)
					{
						object first = segmentsAtPoint.GetElementAt(i);
						for (int j = 0; j < segmentsAtPoint.Count; j++)
						{
							object second = segmentsAtPoint.GetElementAt(j);
							this.pairVisitor.VisitPair(first, second);
						}
					}
				}
				// The cell after the upper neighbour is now the top of the bundle (or the lower
				// neighbour if the bundle is empty), and the cell before the lower neighbour is
				// its bottom; only these new adjacencies are tested.
				SweepSegment above = sweepLine.NextSegment(neighbours[0]);
				this.AddSplitVertex(point, eventQueue, neighbours[0], above);
				SweepSegment below = sweepLine.PreviousSegment(neighbours[1]);
				this.AddSplitVertex(point, eventQueue, below, neighbours[1]);
			}
		}

		/// <summary>
		/// Builds one SweepVertex per distinct endpoint and one SweepSegment per input segment
		/// whose two endpoints differ, then puts two sentinels on the line.
		/// </summary>
		private void InitializeEvents(IObjectCollection edgeProperties, SortedMap eventQueue, YStructure sweepLine)
		{
			IComparer comparer = this.factory.GetAddOperator();
			double bound = 1.0;
			IObjectIterator iterator = edgeProperties.GetIterator();
			while (iterator.HasNext)
			{
				object segment = iterator.Next();
				object start = this.factory.Square(segment);
				object end = this.factory.Abs(segment);
				// Ordering the endpoints so that start compares no greater than end makes each
				// segment enter at its start event and leave at its end event.
				if (comparer.Compare(start, end) > 0)
				{
					object swap = end;
					end = start;
					start = swap;
				}
				double startX = this.factory.Negate(start).ToDouble();
				double startY = this.factory.Reciprocal(start).ToDouble();
				double endX = this.factory.Negate(end).ToDouble();
				double endY = this.factory.Reciprocal(end).ToDouble();
				// The four doubles read through Negate and Reciprocal are taken as absolute values
				// before they bound the sentinels.
				if (startX < 0.0)
				{
					startX = -startX;
				}
				if (startY < 0.0)
				{
					startY = -startY;
				}
				if (endX < 0.0)
				{
					endX = -endX;
				}
				if (endY < 0.0)
				{
					endY = -endY;
				}
				// bound persists across segments and doubles until it exceeds every absolute value
				// seen; a largest value of 5.5 gives 1, 2, 4, 8, and a value of exactly 4 also
				// ends at 8 because of >=.
				while (startX >= bound)
				{
					bound *= 2.0;
				}
				while (startY >= bound || endX >= bound || endY >= bound)
				{
					bound *= 2.0;
				}
				// Endpoints shared by several segments reuse one SweepVertex.
				SweepVertex startVertex = (SweepVertex) eventQueue.Get(start);
				if (startVertex == null)
				{
					startVertex = new SweepVertex(start);
					eventQueue.Put(start, startVertex);
				}
				SweepVertex endVertex = (SweepVertex) eventQueue.Get(end);
				if (endVertex == null)
				{
					endVertex = new SweepVertex(end);
					eventQueue.Put(end, endVertex);
				}
				// A zero-length segment still queues its point, so in ModeCreate it becomes a
				// node, but it adds no segment.
				if (!start.Equals(end))
				{
					SweepSegment sweepSegment = new SweepSegment(this, start, end, segment);
					startVertex.Outgoing.Add(sweepSegment);
					endVertex.Incoming.Add(sweepSegment);
				}
			}
			// The sentinel corners are never queued as events, so the sentinels stay on the line
			// for the whole sweep.
			object topLeft = this.factory.Create(-bound, bound);
			object topRight = this.factory.Create(bound, bound);
			object bottomLeft = this.factory.Create(-bound, -bound);
			object bottomRight = this.factory.Create(bound, -bound);
			object topKey = this.factory.Multiply(topLeft, topRight);
			object bottomKey = this.factory.Multiply(bottomLeft, bottomRight);
			SweepSegment top = new SweepSegment(this, topLeft, topRight, topKey);
			SweepSegment bottom = new SweepSegment(this, bottomLeft, bottomRight, bottomKey);
			// Horizontal sentinels at +bound and -bound keep every event between two stored segments,
			// so neighbour lookups always find a segment.
			sweepLine.Insert(topLeft, top);
			sweepLine.Insert(bottomLeft, bottom);
		}

		protected virtual void AddSplitVertex(object point, SortedMap eventQueue, SweepSegment first, SweepSegment second)
		{
			// Max on the two Keys yields the candidate point, or null when there is none.
			object inter = this.factory.Max(first.Key, second.Key);
			if (inter == null)
			{
				return;
			}
			// Only points after the current event count; then each chain, walked through Next,
			// must have some member whose End lies after the point.
			if (this.factory.GetAddOperator().Compare(point, inter) < 0)
			{
				bool beforeFirstEnd = false;
				do
				{
					if (this.factory.GetAddOperator().Compare(inter, first.End) < 0)
					{
						beforeFirstEnd = true;
					}
					first = first.Next;
				}
				while (first != null && !beforeFirstEnd);
				bool beforeSecondEnd = false;
				do
				{
					if (this.factory.GetAddOperator().Compare(inter, second.End) < 0)
					{
						beforeSecondEnd = true;
					}
					second = second.Next;
				}
				while (second != null && !beforeSecondEnd);
				// A point already queued is not added twice; the new vertex has empty Incoming and
				// Outgoing lists, and the segments through it are found later by GetSegmentsAt.
				if (beforeFirstEnd && beforeSecondEnd && !eventQueue.ContainsKey(inter))
				{
					SweepVertex crossing = new SweepVertex(inter);
					eventQueue.Put(inter, crossing);
				}
			}
		}

		/// <summary>
		/// Checks a built graph against the input segments and reports problems only through
		/// Logger; it neither changes the graph nor returns a result.
		/// </summary>
		public virtual void ResolveCrossings(IExpressionFactory param, IObjectCollection edgeProperties, Graph2 targetGraph, IMutableStore pointStore, IMutablePropertyStore segmentStore, bool crossingInfo)
		{
			Triangle reference = new Triangle(new RationalNumber(0L), new RationalNumber(-1L), new RationalNumber(1L));
			IComparer posComparer = param.GetAddOperator();
			INodeCursor nodes = targetGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				object pos = pointStore.GetValue(node);
				// At each node the in-edges are expected in non-decreasing angle, measured by
				// Distance from reference to Add(pos, targetPos); an angle of 0 is moved to 2π so
				// it sorts last.
				double lastAngle = double.MinValue;
				object lastSegment = null;
				IEdgeCursor inEdges = node.EnumerateInEdgeList();
				while (inEdges.IsValid)
				{
					Edge edge = inEdges.Edge;
					object segment = segmentStore.GetValue(edge);
					object targetPos = pointStore.GetValue(edge.Target);
					object direction = param.Add(pos, targetPos);
					double angle = param.Distance(reference, direction);
					if (angle == 0.0)
					{
						angle = 2 * Math.PI;
					}
					if (angle < lastAngle)
					{
						Logger.ErrorLine("Error: Edge: " + edge + " Angle: " + (angle / Math.PI * 2.0) + " !!");
					}
					// Equal angles must be ordered by the segments' hash codes, ascending or
					// descending depending on how pos compares with targetPos.
					if (angle == lastAngle)
					{
						if (posComparer.Compare(pos, targetPos) > 0)
						{
							if (segment.GetHashCode() > lastSegment.GetHashCode())
							{
								Logger.ErrorLine("Error  ....>");
							}
						}
						else if (segment.GetHashCode() < lastSegment.GetHashCode())
						{
							Logger.ErrorLine("Error  ....>");
						}
					}
					lastAngle = angle;
					lastSegment = segment;
					inEdges.Advance();
				}
				nodes.Advance();
			}
			// With crossingInfo, every expected edge count is doubled.
			int multiplicity = crossingInfo ? 2 : 1;
			SortedMap vertices = new SortedMap(param.GetAddOperator());
			INodeCursor enumerator = targetGraph.GetNodeCursor();
			while (enumerator.IsValid)
			{
				Vertex node = enumerator.Node;
				object position = pointStore.GetValue(node);
				// Put hands back any earlier node at the same position, which is logged as a
				// duplicate.
				object previous = vertices.Put(position, node);
				if (previous != null)
				{
					Logger.ErrorLine("Points is double mentioned :" + position);
				}
				enumerator.Advance();
			}
			object[] edges = edgeProperties.ToArray();
			// Each unordered pair of input segments is checked once.
			for (int i = 0; i < edges.Length - 1; i++)
			{
				object first = edges[i];
				for (int j = i + 1; j < edges.Length; j++)
				{
					object second = edges[j];
					object start = param.Square(first);
					object secondStart = param.Square(second);
					object end = param.Abs(first);
					object secondEnd = param.Abs(second);
					// A segment is expected to contribute 0 or 1 edge at its own endpoint,
					// depending on IsZero.
					int firstEndCount = param.IsZero(first) ? 0 : 1;
					int secondEndCount = param.IsZero(second) ? 0 : 1;
					bool hitsEndpoint = false;
					// For each endpoint that passes an IsGreater test against the other segment,
					// the tested segment must have 2 edges at that vertex and the endpoint's own
					// segment its end count.
					if (param.IsGreater(first, secondStart))
					{
						hitsEndpoint = true;
						this.ConnectCrossing(vertices, segmentStore, secondStart, first, second, 2, secondEndCount, multiplicity);
					}
					if (param.IsGreater(first, secondEnd))
					{
						hitsEndpoint = true;
						this.ConnectCrossing(vertices, segmentStore, secondEnd, first, second, 2, secondEndCount, multiplicity);
					}
					if (param.IsGreater(second, start))
					{
						hitsEndpoint = true;
						this.ConnectCrossing(vertices, segmentStore, start, first, second, firstEndCount, 2, multiplicity);
					}
					if (param.IsGreater(second, end))
					{
						hitsEndpoint = true;
						this.ConnectCrossing(vertices, segmentStore, end, first, second, firstEndCount, 2, multiplicity);
					}
					if (!hitsEndpoint)
					{
						// Only when no endpoint test matched: Min gives the crossing, and each
						// segment must have 2 edges there unless the point is an endpoint of both.
						object inter = param.Min(first, second);
						if (inter != null && (!start.Equals(inter) && !end.Equals(inter) || (!secondStart.Equals(inter) && !secondEnd.Equals(inter))))
						{
							this.ConnectCrossing(vertices, segmentStore, inter, first, second, 2, 2, multiplicity);
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks up the node at point and counts its incident edges whose mapped segment is the
		/// same object as first or second; e.g. with multiplicity 2 and counts 2 and 2 it needs 4
		/// edges of each.
		/// </summary>
		protected virtual bool ConnectCrossing(SortedMap vertices, IMutablePropertyStore property, object point, object first, object second, int firstCount, int secondCount, int multiplicity)
		{
			Vertex vertex = (Vertex) vertices.Get(point);
			if (vertex == null)
			{
				Logger.ErrorLine("Crossing not found: ");
				Logger.ErrorLine(first);
				Logger.ErrorLine(second);
				Logger.ErrorLine(point);
				return false;
			}
			int firstFound = 0;
			int secondFound = 0;
			IEdgeCursor edges = vertex.EnumerateIncidentEdges();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				object mappedSegment = property.GetValue(edge);
				if (mappedSegment == first)
				{
					firstFound++;
				}
				if (mappedSegment == second)
				{
					secondFound++;
				}
				edges.Advance();
			}
			if (firstFound == firstCount * multiplicity && secondFound == secondCount * multiplicity)
			{
				return true;
			}
			Logger.ErrorLine("Crossing found, but not for this segments:");
			Logger.ErrorLine("at " + point);
			if (firstFound != firstCount * multiplicity)
			{
				Logger.ErrorLine(string.Concat("Is: ", firstFound, " Should: ", firstCount, " Seg: ", first));
			}
			if (secondFound != secondCount * multiplicity)
			{
				Logger.ErrorLine(string.Concat("Is: ", secondFound, " Should: ", secondCount, " Seg: ", second));
			}
			return false;
		}

		/// <summary>
		/// One input segment on the sweep line; segments that compare equal at insertion share one
		/// list cell as a chain linked by Next.
		/// </summary>
		public class SweepSegment
		{
			/// <summary>
			/// The node where the segment's current piece began; the next event on the segment adds
			/// an edge back to it.
			/// </summary>
			internal Vertex Vertex;

			internal object Start;

			internal object End;

			internal object Segment;

			/// <summary>
			/// Multiply(Start, End), the value GetSegmentsAt, TakeSegmentsAt, AddSplitVertex and
			/// the Key comparers work on.
			/// </summary>
			internal object Key;

			private readonly PlanarSweep owner;

			public SweepSegment(PlanarSweep owner, object start, object end, object segment)
			{
				this.owner = owner;
				this.Start = start;
				this.End = end;
				this.Segment = segment;
				this.Key = this.owner.factory.Multiply(this.Start, this.End);
				this.Next = null;
			}

			public virtual SweepSegment Next { get; set; }

			public virtual bool HasNext()
			{
				return this.Next != null;
			}

			/// <summary>
			/// The YStructure cell that holds this segment's chain.
			/// </summary>
			public virtual ChainLink Cell { get; set; }

			public override string ToString()
			{
				return this.Start + " " + this.End;
			}

			/// <summary>
			/// True when Start is the point Square returns for Segment, i.e. InitializeEvents did
			/// not swap the endpoints.
			/// </summary>
			public virtual bool IsLeftEndpoint
			{
				get
				{
					return this.Start.Equals(this.owner.factory.Square(this.Segment));
				}
			}
		}

		/// <summary>
		/// An event point; Outgoing holds segments starting here and Incoming those ending here,
		/// and both stay empty for queued crossings.
		/// </summary>
		public class SweepVertex
		{
			public ObjectList Outgoing;

			public ObjectList Incoming;

			public SweepVertex(object point)
			{
				this.Point = point;
				this.Outgoing = new ObjectList();
				this.Incoming = new ObjectList();
			}

			public virtual object Point { get; private set; }

			public override string ToString()
			{
				return this.Point.ToString();
			}
		}

		/// <summary>
		/// The sweep line as an ordered list of cells, each holding a chain of SweepSegments; every
		/// chain member's Cell points to its cell.
		/// </summary>
		private class YStructure
		{
			private ObjectLinkedList segments;

			private SegmentComparer comparer;

			private readonly PlanarSweep owner;

			public YStructure(PlanarSweep owner)
			{
				this.owner = owner;
				this.segments = new ObjectLinkedList();
				this.comparer = new SegmentComparer(this.owner);
			}

			/// <summary>
			/// The list must read: cells above the point, then cells through it, then cells below
			/// it; an equal cell after a lower one throws. above keeps the last higher cell and
			/// below the first lower one.
			/// </summary>
			internal virtual void GetSegmentsAt(object point, ObjectList found, SweepSegment[] neighbours)
			{
				found.Clear();
				ChainLink sweep = this.segments.FirstCell;
				ChainLink above = null;
				ChainLink below = null;
				bool passedBelow = false;
				while (sweep != null)
				{
					SweepSegment segment = (SweepSegment) this.segments.GetCellValue(sweep);
					int side = this.owner.factory.Compare(segment.Key, point);
					if (side > 0)
					{
						above = sweep;
					}
					if (side == 0)
					{
						if (passedBelow)
						{
							throw new Exception("YStruct not correct on get !");
						}
						do
						{
							found.Add(segment);
							segment = segment.Next;
						}
						while (segment != null);
					}
					if (side < 0)
					{
						if (!passedBelow)
						{
							below = sweep;
						}
						passedBelow = true;
					}
					sweep = this.segments.GetNextCell(sweep);
				}
				neighbours[0] = (SweepSegment) this.segments.GetCellValue(above);
				neighbours[1] = (SweepSegment) this.segments.GetCellValue(below);
			}

			/// <summary>
			/// Walks from the first cell; on a tie the segment joins that cell's chain in ascending
			/// order of its input segment's hash, and on the first greater result it goes after
			/// that cell.
			/// </summary>
			internal virtual void Insert(object point, SweepSegment segment)
			{
				ChainLink cell = this.segments.FirstCell;
				this.comparer.SetSweepPoint(point);
				int order = -1;
				while (cell != null)
				{
					SweepSegment current = (SweepSegment) this.segments.GetCellValue(cell);
					order = ((IComparer) this.comparer).Compare(segment, current);
					if (order == 0)
					{
						SweepSegment previous = null;
						while (current.Segment.GetHashCode() < segment.Segment.GetHashCode())
						{
							previous = current;
							current = current.Next;
							if (current == null)
							{
								break;
							}
						}
						if (previous != null)
						{
							segment.Next = previous.Next;
							previous.Next = segment;
						}
						else
						{
							current = (SweepSegment) this.segments.GetCellValue(cell);
							segment.Next = current;
							this.segments.SetCellValue(cell, segment);
						}
						segment.Cell = cell;
						return;
					}
					if (order > 0)
					{
						ChainLink inserted = this.segments.InsertAfter(segment, cell);
						segment.Cell = inserted;
						return;
					}
					cell = this.segments.GetNextCell(cell);
				}
				ChainLink appended = this.segments.InsertBefore(segment, null);
				segment.Cell = appended;
			}

			/// <summary>
			/// A head without a chain removes the whole cell and a head with one hands the cell to
			/// its Next; any other member is unlinked from its predecessor, so the segment must be
			/// in the chain of its Cell.
			/// </summary>
			internal virtual void Remove(SweepSegment segment)
			{
				SweepSegment current = (SweepSegment) this.segments.GetCellValue(segment.Cell);
				if (current == segment)
				{
					if (segment.Next == null)
					{
						this.segments.RemoveCell(current.Cell);
						return;
					}
					this.segments.SetCellValue(segment.Cell, segment.Next);
					return;
				}
				while (current.Next != segment)
				{
					current = current.Next;
				}
				current.Next = segment.Next;
			}

			/// <summary>
			/// Collects the cells whose Key is less than the point; they must be contiguous, or an
			/// exception is thrown.
			/// </summary>
			internal virtual void TakeSegmentsAt(object point)
			{
				ObjectList pool = new ObjectList();
				ChainLink cell = this.segments.FirstCell;
				ChainLink lastFound = null;
				bool runEnded = false;
				while (cell != null)
				{
					SweepSegment segment = (SweepSegment) this.segments.GetCellValue(cell);
					if (this.owner.factory.IsLess(segment.Key, point))
					{
						if (runEnded)
						{
							throw new Exception("YStruct not correct on swap !");
						}
						lastFound = cell;
						pool.Add(segment);
					}
					else if (lastFound != null)
					{
						runEnded = true;
					}
					cell = this.segments.GetNextCell(cell);
				}
				this.ReverseSegments(pool);
			}

			/// <summary>
			/// Reverses the cell values in place: pool [A,B,C] in cells c1..c3 becomes C,B,A, with
			/// each cell checked to still hold the pool in forward order and each moved chain
			/// updating its Cell.
			/// </summary>
			internal virtual void ReverseSegments(ObjectList pool)
			{
				if (pool.Count == 0)
				{
					return;
				}
				ChainLink cell = this.segments.FirstCell;
				for (object first = pool.GetElementAt(0);
					this.segments.GetCellValue(cell) != first;
					cell = this.segments.GetNextCell(cell))
				{
				}
				for (int i = pool.Count - 1; i >= 0; i--)
				{
					if (!this.segments.GetCellValue(cell).Equals(pool.GetElementAt(pool.Count - 1 - i)))
					{
						throw new Exception("Cannot swap segments");
					}
					SweepSegment segment = (SweepSegment) pool.GetElementAt(i);
					this.segments.SetCellValue(cell, segment);
					do
					{
						segment.Cell = cell;
						segment = segment.Next;
					}
					while (segment != null);
					cell = this.segments.GetNextCell(cell);
				}
			}

			/// <summary>
			/// Returns the segment in the adjacent cell, or null at the end of the list.
			/// </summary>
			internal virtual SweepSegment NextSegment(SweepSegment segment)
			{
				ChainLink cell = this.segments.GetNextCell(segment.Cell);
				if (cell == null)
				{
					return null;
				}
				return (SweepSegment) this.segments.GetCellValue(cell);
			}

			internal virtual SweepSegment PreviousSegment(SweepSegment segment)
			{
				ChainLink cell = this.segments.GetPreviousCell(segment.Cell);
				if (cell == null)
				{
					return null;
				}
				return (SweepSegment) this.segments.GetCellValue(cell);
			}
		}

		internal class SegmentComparer : IComparer
		{
			internal object SweepPoint;

			internal IComparer Comparer;

			private readonly PlanarSweep owner;

			internal SegmentComparer(PlanarSweep owner)
			{
				this.owner = owner;
				this.Comparer = new ReverseSegmentComparer(this.owner);
			}

			internal virtual void SetSweepPoint(object point)
			{
				this.SweepPoint = point;
			}

			/// <summary>
			/// Orders by which side of second's line the sweep point lies, reading only second's
			/// geometry; if Clamp gives 0, the Keys decide in reverse order.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				SweepSegment first = (SweepSegment) x;
				SweepSegment second = (SweepSegment) y;
				int side = this.owner.factory.Clamp(second.Start, second.End, this.SweepPoint);
				if (side != 0)
				{
					return -side;
				}
				return this.Comparer.Compare(first, second);
			}
		}

		internal class EdgeOrderComparer : IComparer
		{
			private IMutablePropertyStore segmentMap;

			private ReverseSegmentComparer comparer;

			private readonly PlanarSweep owner;

			public EdgeOrderComparer(PlanarSweep owner, IMutablePropertyStore segmentMap)
			{
				this.owner = owner;
				this.segmentMap = segmentMap;
				this.comparer = new ReverseSegmentComparer(this.owner);
			}

			/// <summary>
			/// Orders edges by their SweepSegments' Keys in reverse, and on a tie by descending
			/// hash of the input segments.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				if (x == y)
				{
					return 0;
				}
				int order = ((IComparer) this.comparer).Compare(this.segmentMap.GetValue(x), this.segmentMap.GetValue(y));
				if (order != 0)
				{
					return order;
				}
				SweepSegment first = (SweepSegment) this.segmentMap.GetValue(x);
				SweepSegment second = (SweepSegment) this.segmentMap.GetValue(y);
				return second.Segment.GetHashCode() - first.Segment.GetHashCode();
			}
		}

		internal class ForwardSegmentComparer : IComparer
		{
			internal IComparer Comparer;

			private readonly PlanarSweep owner;

			int IComparer.Compare(object x, object y)
			{
				if (x == y)
				{
					return 0;
				}
				SweepSegment first = (SweepSegment) x;
				SweepSegment second = (SweepSegment) y;
				// Compares the Keys with the factory's divide operator, in argument order.
				return this.Comparer.Compare(first.Key, second.Key);
			}

			public ForwardSegmentComparer(PlanarSweep owner)
			{
				this.owner = owner;
				this.Comparer = this.owner.factory.GetDivideOperator();
			}
		}

		internal class ReverseSegmentComparer : IComparer
		{
			internal IComparer Comparer;

			private readonly PlanarSweep owner;

			int IComparer.Compare(object x, object y)
			{
				if (x == y)
				{
					return 0;
				}
				SweepSegment first = (SweepSegment) x;
				SweepSegment second = (SweepSegment) y;
				// Same as ForwardSegmentComparer with the arguments swapped, giving descending Key
				// order.
				return this.Comparer.Compare(second.Key, first.Key);
			}

			public ReverseSegmentComparer(PlanarSweep owner)
			{
				this.owner = owner;
				this.Comparer = this.owner.factory.GetDivideOperator();
			}
		}
	}
}
