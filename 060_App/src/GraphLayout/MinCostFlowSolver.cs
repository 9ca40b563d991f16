/*
 * Computes orthogonal edge routing data for a graph layout and solves the min-cost flow problems
 * behind it. The edge layouter measures each edge's current angle and groups the edges around
 * every node into bend paths, each with a turn direction and a bend budget. It hands these paths
 * to a bend assigner, then picks whichever of four rotations of the result deviates least from the
 * measured angles. The node models either size flat nodes on a grid or leave nodes unchanged. The
 * solver pushes flow along successive shortest paths, using node potentials and a binary heap. It
 * then repeatedly zeroes capacities along chains of bundles until no bundle has both segments
 * carrying flow.
 */
using System;
using App.Geometry;

namespace GraphLayout
{
	internal class GridNodeModel : IItemCollection
	{
		/// <summary>
		/// Set by Add. Contains and Clear dereference it, so Add must run first.
		/// </summary>
		private OrthogonalRepresentation representation;

		/// <summary>
		/// Holds one Extent per flat node and is filled in Add. IndexOf and CountOf cast its value
		/// to Extent, so they expect a node that Add gave an extent.
		/// </summary>
		private GraphAlgorithms.IMutableStore nodeExtents;

		private int gridSize;

		/// <summary>
		/// For each flat node, derives a grid extent from its per-side direction counts and resizes
		/// the node to match. When every count is at most one, the extent is 0 by 0. Otherwise
		/// width is the larger of counts[0] and counts[2], and height the larger of counts[1] and
		/// counts[3], each lowered by one if positive. Example: counts {3,1,2,0} give width 2 and
		/// height 0. With grid size 10 the node becomes 25 by 5, since each side is extent times
		/// grid plus half a grid, using integer division.
		/// </summary>
		public virtual void Add(OrthogonalRepresentation orthogonalRepresentation)
		{
			Algorithms.Logger.TraceLine(this, "Big Node Model !");
			representation = orthogonalRepresentation;
			App.Maps.LayoutGraph layoutGraph = (App.Maps.LayoutGraph)orthogonalRepresentation.Graph();
			nodeExtents = orthogonalRepresentation.Graph().CreateNodeMap();
			GraphAlgorithms.INodeCursor cursor = orthogonalRepresentation.Graph().GetNodeCursor();
			while (cursor.IsValid)
			{
				GraphAlgorithms.Vertex node = cursor.Node;
				if (orthogonalRepresentation.IsFlat(node))
				{
					Extent extent = null;
					int[] counts = orthogonalRepresentation.CountDirections(node);
					if (counts[0] <= 1 && counts[1] <= 1 && counts[2] <= 1 && counts[3] <= 1)
					{
						extent = new Extent(0, 0);
					}
					else
					{
						int height = ((counts[1] > counts[3]) ? counts[1] : counts[3]);
						int width = ((counts[0] > counts[2]) ? counts[0] : counts[2]);
						if (height > 0)
						{
							height--;
						}
						if (width > 0)
						{
							width--;
						}
						extent = new Extent(width, height);
					}
					nodeExtents.SetObject(node, extent);
					// The added half grid keeps a 0-extent node nonzero in size whenever the grid
					// size is at least 2.
					layoutGraph.SetSize(node, (int)extent.Width * gridSize + gridSize / 2, (int)extent.Height * gridSize + gridSize / 2);
				}
				cursor.Advance();
			}
		}

		public virtual bool IsEmpty()
		{
			return false;
		}

		public virtual bool Contains(GraphAlgorithms.Vertex node)
		{
			return representation.IsFlat(node);
		}

		/// <summary>
		/// Returns the extent's width, not a position. CountOf returns its height.
		/// </summary>
		public virtual int IndexOf(GraphAlgorithms.Vertex node)
		{
			Extent extent = (Extent)nodeExtents.GetValue(node);
			return (int)extent.Width;
		}

		public virtual int CountOf(GraphAlgorithms.Vertex node)
		{
			Extent extent = (Extent)nodeExtents.GetValue(node);
			return (int)extent.Height;
		}

		public virtual bool ContainsAny(GraphAlgorithms.Vertex node)
		{
			return Contains(node);
		}

		public virtual double GetLoad()
		{
			return 1.0;
		}

		public virtual int GetSize()
		{
			return 1;
		}

		public virtual bool IsFull()
		{
			return false;
		}

		public virtual int Degree(GraphAlgorithms.Vertex node)
		{
			return 0;
		}

		public virtual int Rank(GraphAlgorithms.Vertex node)
		{
			return 0;
		}

		/// <summary>
		/// Passes the extent map created in Add back to the graph's RegisterNodeMap. Calling this
		/// before Add fails because representation is still null.
		/// </summary>
		public virtual void Clear()
		{
			representation.Graph().RegisterNodeMap(nodeExtents);
		}

		/// <summary>
		/// The grid size drives node sizes in Add. A size of zero would make every flat node
		/// zero-sized.
		/// </summary>
		public GridNodeModel(int size)
		{
			gridSize = size;
		}
	}

	/// <summary>
	/// Has the same interface as GridNodeModel but reports itself empty, returns zero for every
	/// index, count, degree and rank, and never resizes nodes. Only Contains consults the
	/// representation.
	/// </summary>
	internal class PassThroughModel : IItemCollection
	{
		private OrthogonalRepresentation representation;

		public virtual bool IsEmpty()
		{
			return true;
		}

		public virtual void Add(OrthogonalRepresentation orthogonalRepresentation)
		{
			representation = orthogonalRepresentation;
		}

		public virtual bool Contains(GraphAlgorithms.Vertex node)
		{
			return representation.IsFlat(node);
		}

		public virtual int IndexOf(GraphAlgorithms.Vertex node)
		{
			return 0;
		}

		public virtual int CountOf(GraphAlgorithms.Vertex node)
		{
			return 0;
		}

		public virtual bool ContainsAny(GraphAlgorithms.Vertex node)
		{
			return false;
		}

		public virtual double GetLoad()
		{
			return 1.0;
		}

		public virtual int GetSize()
		{
			return 1;
		}

		public virtual bool IsFull()
		{
			return false;
		}

		public virtual int Degree(GraphAlgorithms.Vertex node)
		{
			return 0;
		}

		public virtual int Rank(GraphAlgorithms.Vertex node)
		{
			return 0;
		}

		public virtual void Clear()
		{
		}
	}

	internal class OrthogonalEdgeLayouter : IStateReader
	{
		/// <summary>
		/// An edge filter that treats no edge as skipped. It is the default until SetSkippedEdges
		/// replaces it.
		/// </summary>
		private sealed class NoopEdgeFilter : Algorithms.DataProviderBase2
		{
			public override bool GetBoolValue(object item)
			{
				return false;
			}
		}

		/// <summary>
		/// Static, so it is shared by every layouter. Exit forwards it to the bend assigner.
		/// </summary>
		private static bool bendsDisabled;

		protected GraphAlgorithms.Graph2 graph;

		protected OrthogonalRepresentation representation;

		/// <summary>
		/// Edges for which GetBoolValue is true are left out of angle measuring, bend-path turns
		/// and the deviation sum.
		/// </summary>
		protected GraphAlgorithms.ITypedAccessor skippedEdges;

		/// <summary>
		/// Copied from the bend assigner at the end of Exit and returned by GetIndex.
		/// </summary>
		private int resultIndex;

		private int maxBends;

		private int primaryCost;

		private int secondaryCost;

		/// <summary>
		/// Defaults are at most 10 bends per path, primary cost 5 and secondary cost 2. These feed
		/// both the per-edge cost in Exit and the reflex-node bend limits in BuildBendPaths.
		/// </summary>
		public OrthogonalEdgeLayouter()
		{
			skippedEdges = new NoopEdgeFilter();
			maxBends = 10;
			primaryCost = 5;
			secondaryCost = 2;
		}

		/// <summary>
		/// Must be called before Exit, which reads both graph and representation.
		/// </summary>
		public virtual void SetState(OrthogonalRepresentation orthogonalRepresentation)
		{
			representation = orthogonalRepresentation;
			graph = orthogonalRepresentation.Graph();
		}

		public virtual int GetIndex()
		{
			return resultIndex;
		}

		public virtual void SetSkippedEdges(GraphAlgorithms.IMutablePropertyStore edges)
		{
			skippedEdges = edges;
		}

		public virtual int GetMaxBends()
		{
			return maxBends;
		}

		public virtual void SetMaxBends(int value)
		{
			maxBends = value;
		}

		public virtual int GetPrimaryCost()
		{
			return primaryCost;
		}

		public virtual void SetPrimaryCost(int value)
		{
			primaryCost = value;
		}

		public virtual int GetSecondaryCost()
		{
			return secondaryCost;
		}

		public virtual void SetSecondaryCost(int value)
		{
			secondaryCost = value;
		}

		/// <summary>
		/// Runs the whole routing pass, and the order matters. Bend paths and edge angles must
		/// exist before the assigner runs, and the shapes it fills are needed by
		/// ChooseBestOrientation. Every edge gets the same cost, 2 × (primary + secondary), which
		/// is 14 with the defaults. The temporary maps go to RegisterEdgeMap and RegisterNodeMap
		/// only after their last use.
		/// </summary>
		public virtual void Exit()
		{
			App.Maps.LayoutGraph layoutGraph = (App.Maps.LayoutGraph)graph;
			GraphAlgorithms.IMutableStore nodePaths = graph.CreateNodeMap();
			GraphAlgorithms.IMutablePropertyStore edgeAngles = graph.CreateEdgeMap();
			BuildBendPaths(layoutGraph, edgeAngles, skippedEdges, nodePaths);
			GraphAlgorithms.IMutablePropertyStore selectedEdges = graph.CreateEdgeMap();
			MarkEdgesAtReflexNodes(selectedEdges);
			int edgeCost = 2 * (primaryCost + secondaryCost);
			GraphAlgorithms.IMutablePropertyStore costs = layoutGraph.CreateEdgeMap();
			GraphAlgorithms.IEdgeCursor edgeCursor = layoutGraph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				costs.SetInt(edgeCursor.Edge, edgeCost);
				edgeCursor.Advance();
			}
			KandinskyBendAssigner assigner = new KandinskyBendAssigner();
			assigner.SetState(representation);
			assigner.SetNodeData(nodePaths);
			assigner.SetSelectedEdges(selectedEdges);
			assigner.SetCostProvider(costs);
			assigner.SetBendsDisabled(bendsDisabled);
			GraphAlgorithms.IMutablePropertyStore shapes = graph.CreateEdgeMap();
			assigner.SetWeights(shapes);
			assigner.Exit();
			ChooseBestOrientation(shapes, edgeAngles);
			representation.RemoveReversedBends();
			graph.RegisterEdgeMap(shapes);
			graph.RegisterEdgeMap(edgeAngles);
			graph.RegisterNodeMap(nodePaths);
			graph.RegisterEdgeMap(selectedEdges);
			resultIndex = assigner.GetIndex();
			layoutGraph.RegisterEdgeMap(costs);
		}

		/// <summary>
		/// For each reflex node, looks at its in-edge list. For every edge whose target is neither
		/// convex nor reflex, it marks the opposite edge in selectedEdges. The bend assigner
		/// receives this map as its selected edges.
		/// </summary>
		private void MarkEdgesAtReflexNodes(GraphAlgorithms.IMutablePropertyStore selectedEdges)
		{
			GraphAlgorithms.INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = nodeCursor.Node;
				if (representation.IsReflex(node))
				{
					GraphAlgorithms.IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
					while (edgeCursor.IsValid)
					{
						GraphAlgorithms.Edge edge = edgeCursor.Edge;
						if (!IsConvexOrReflex(edge.Target))
						{
							selectedEdges.SetBool(representation.OppositeEdge(edge), true);
						}
						edgeCursor.Advance();
					}
				}
				nodeCursor.Advance();
			}
		}

		/// <summary>
		/// Tries each of the four directions for the first edge, recomputing all shapes from it
		/// each time. Each try is scored by the summed angle between every edge's routed direction
		/// and its measured angle. The routed angle is the edge direction turned by two quarter
		/// turns, times π/2. The lowest total wins, and on a tie the earlier direction stays.
		/// Shapes are then recomputed for the winner, because the map still holds the last try.
		/// </summary>
		private void ChooseBestOrientation(GraphAlgorithms.IMutablePropertyStore shapes, GraphAlgorithms.IMutablePropertyStore edgeAngles)
		{
			Direction bestDirection = null;
			double bestDeviation = double.MaxValue;
			GraphAlgorithms.Edge firstEdge = graph.GetEdgeCursor().Edge;
			for (int i = 0; i < 4; i++)
			{
				Direction direction = Direction.FromIndex(i);
				representation.ComputeShapes(shapes, firstEdge, direction);
				double deviation = 0.0;
				GraphAlgorithms.IEdgeCursor cursor = graph.GetEdgeCursor();
				while (cursor.IsValid)
				{
					GraphAlgorithms.Edge edge = cursor.Edge;
					if (!skippedEdges.GetBoolValue(edge) && !skippedEdges.GetBoolValue(representation.OppositeEdge(edge)))
					{
						int quarterTurns = representation.GetDirectionOf(edge).Rotate(2).Value();
						double routedAngle = (double)quarterTurns * Math.PI / 2.0;
						double originalAngle = edgeAngles.GetDoubleValue(edge);
						// A NaN angle adds nothing to the score.
						if (!double.IsNaN(originalAngle))
						{
							double difference = AngleMath.AddAngles(routedAngle, -originalAngle);
							// Folds the difference to at most π, so a difference of 3π/2 counts as
							// π/2.
							if (difference > Math.PI)
							{
								difference = Math.PI * 2.0 - difference;
							}
							deviation += difference;
						}
					}
					cursor.Advance();
				}
				if (deviation < bestDeviation)
				{
					bestDeviation = deviation;
					bestDirection = direction;
				}
			}
			representation.ComputeShapes(shapes, firstEdge, bestDirection);
			representation.CheckConsistency();
		}

		private bool IsConvexOrReflex(GraphAlgorithms.Vertex node)
		{
			if (!representation.IsConvex(node))
			{
				return representation.IsReflex(node);
			}
			return true;
		}

		/// <summary>
		/// First measures each non-skipped edge's angle against the vector (0, 1) and records it in
		/// a local array by edge index and in edgeAngles. Then, for every node with at least two
		/// non-skipped edges in its list, it walks the list cyclically and closes a BendPath at
		/// each non-skipped edge. Each path holds the edges from the previous non-skipped edge up
		/// to this one, including any skipped edges between them, and gets a turn direction and a
		/// bend budget. Nodes with fewer such edges get an empty list.
		/// </summary>
		private void BuildBendPaths(App.Maps.LayoutGraph layoutGraph, GraphAlgorithms.IMutablePropertyStore edgeAngles, GraphAlgorithms.ITypedAccessor skipped, GraphAlgorithms.IMutableStore nodePaths)
		{
			double[] angles = new double[layoutGraph.EdgeCount];
			App.Geometry.Vector reference = new App.Geometry.Vector(0.0, 1.0);
			GraphAlgorithms.IEdgeCursor cursor = layoutGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				if (!skipped.GetBoolValue(edge))
				{
					App.Geometry.Vector edgeVector = new App.Geometry.Vector(layoutGraph.GetTargetPointAbs(edge), layoutGraph.GetSourcePointAbs(edge));
					double angle = App.Geometry.Vector.AngleBetween(reference, edgeVector);
					angles[edge.Index] = angle;
					edgeAngles.SetDouble(edge, angle);
				}
				cursor.Advance();
			}
			GraphAlgorithms.INodeCursor nodeCursor = layoutGraph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = nodeCursor.Node;
				GraphAlgorithms.ObjectLinkedList paths = new GraphAlgorithms.ObjectLinkedList();
				int usedEdges = 0;
				GraphAlgorithms.IEdgeCursor countCursor = node.EnumerateInEdgeList();
				while (countCursor.IsValid)
				{
					if (!skipped.GetBoolValue(countCursor.Edge))
					{
						usedEdges++;
					}
					countCursor.Advance();
				}
				// Counting is needed because a single usable edge has no neighbour to form a turn
				// with.
				if (usedEdges >= 2)
				{
					GraphAlgorithms.IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
					// Cannot run off the list, since at least two edges here are not skipped.
					while (skipped.GetBoolValue(edgeCursor.Edge))
					{
						edgeCursor.Advance();
					}
					BendPath path = new BendPath();
					path.AddEdge(edgeCursor.Edge);
					GraphAlgorithms.Edge[] pair = new GraphAlgorithms.Edge[2];
					pair[0] = edgeCursor.Edge;
					edgeCursor.Advance();
					for (int i = 0; i < node.OutDegree; i++)
					{
						pair[1] = edgeCursor.Edge;
						path.AddEdge(pair[1]);
						if (!skipped.GetBoolValue(pair[1]))
						{
							// A zero turn means the two measured angles are equal, so a
							// counter-clockwise test of their relative source points decides the
							// direction. The result is -1 when counter-clockwise, otherwise 3.
							double turn = AngleMath.AddAngles(angles[pair[1].Index], -angles[pair[0].Index]);
							int direction;
							if (turn == 0.0)
							{
								App.Geometry.Vector first = new App.Geometry.Vector(layoutGraph.GetSourcePointRel(pair[0]));
								App.Geometry.Vector second = new App.Geometry.Vector(layoutGraph.GetSourcePointRel(pair[1]));
								direction = ((!App.Geometry.Vector.IsCounterClockwise(first, second)) ? 3 : (-1));
							}
							else
							{
								// Rounds the turn to the nearest quarter turn and shifts it down
								// by one. A turn of π/2 gives 0, π gives 1 and 3π/2 gives 2.
								int quarterTurns = (int)Math.Floor(turn * 2.0 / Math.PI + 0.5);
								direction = quarterTurns - 1;
							}
							path.SetDirection(direction);
							// At reflex nodes the budget depends on the direction. Direction 0
							// gets max(0, 2 × (primary − secondary)), which is 6 with the
							// defaults. Direction 2 gets max(0, 2 × (secondary − primary)), which
							// is 0 with the defaults. Any other direction gets maxBends.
							if (representation.IsReflex(node))
							{
								if (direction == 0)
								{
									path.SetMaxBends(Math.Max(0, 2 * (primaryCost - secondaryCost)));
								}
								else
								{
									path.SetMaxBends((direction != 2) ? maxBends : Math.Max(0, 2 * (secondaryCost - primaryCost)));
								}
							}
							else
							{
								path.SetMaxBends(maxBends);
							}
							paths.Add(path);
							// The closing edge also opens the next path, so neighbouring paths
							// share one edge.
							path = new BendPath();
							path.AddEdge(pair[1]);
							pair[0] = pair[1];
						}
						// Wraps to the start of the list so the last edge pairs back with the
						// first.
						edgeCursor.MoveForwardWrap();
					}
				}
				nodePaths.SetObject(node, paths);
				nodeCursor.Advance();
			}
		}
	}

	/// <summary>
	/// Holds the edges around a node from one non-skipped edge to the next, with a turn direction
	/// code and an optional bend limit that starts at 10.
	/// </summary>
	internal class BendPath
	{
		private GraphAlgorithms.EdgeList2 edges;

		private int direction;

		private int? maxBends;

		public virtual int? GetMaxBends()
		{
			return maxBends;
		}

		public virtual void SetMaxBends(int? value)
		{
			maxBends = value;
		}

		public virtual int GetDirection()
		{
			return direction;
		}

		public virtual void SetDirection(int value)
		{
			direction = value;
		}

		public virtual void AddEdge(GraphAlgorithms.Edge edge)
		{
			edges.Add(edge);
		}

		public virtual GraphAlgorithms.IEdgeCursor GetEdges()
		{
			return edges.GetCursor2();
		}

		/// <summary>
		/// The two end edges are not counted, so a path of two edges gives 0 and an empty path
		/// gives -2.
		/// </summary>
		public virtual int GetBendCount()
		{
			return edges.Count - 2;
		}

		/// <summary>
		/// Lists the edges separated by spaces, then "=", the direction and the bend limit in
		/// brackets.
		/// </summary>
		public override string ToString()
		{
			string text = string.Empty;
			GraphAlgorithms.IEdgeCursor cursor = GetEdges();
			while (cursor.IsValid)
			{
				text = text + cursor.Edge + " ";
				cursor.Advance();
			}
			return text + "=" + direction + "[" + maxBends + "]";
		}

		public BendPath()
		{
			maxBends = 10;
			edges = new GraphAlgorithms.EdgeList2();
		}
	}

	/// <summary>
	/// An orthogonal representation whose per-edge data carries a mark flag. It flags nodes as
	/// fixed through the node flag value 3.
	/// </summary>
	internal class MarkedNodeModel : OrthogonalRepresentation
	{
		public class MarkState : EdgeData
		{
			private bool marked;

			private readonly MarkedNodeModel owner;

			public virtual bool Marked
			{
				get
				{
					return marked;
				}
				set
				{
					marked = value;
				}
			}

			internal MarkState(MarkedNodeModel model)
				: base(model)
			{
				owner = model;
			}
		}

		private const int FixedFlag = 3;

		/// <summary>
		/// The cast to MarkState holds because CreateEdgeData builds that type for this model.
		/// </summary>
		public virtual bool IsMarked(GraphAlgorithms.Edge edge)
		{
			return ((MarkState)GetEdgeData(edge)).Marked;
		}

		public virtual void Mark(GraphAlgorithms.Edge edge)
		{
			((MarkState)GetEdgeData(edge)).Marked = true;
		}

		protected override EdgeData CreateEdgeData()
		{
			return new MarkState(this);
		}

		/// <summary>
		/// A node counts as fixed only while its flag equals FixedFlag. FixNode overwrites any
		/// earlier flag.
		/// </summary>
		public virtual bool IsNodeFixed(GraphAlgorithms.Vertex node)
		{
			return GetNodeFlag(node) == FixedFlag;
		}

		public virtual void FixNode(GraphAlgorithms.Vertex node)
		{
			SetNodeFlag(node, FixedFlag);
		}

		public MarkedNodeModel(GraphAlgorithms.Graph2 graph)
			: base(graph)
		{
		}
	}

	/// <summary>
	/// Describes a bend between two route chains, with a kind (Convex or Concave), an orientation
	/// and an index. After construction, only the kind and the selected and locked flags can
	/// change.
	/// </summary>
	internal class BendDescriptor
	{
		public const int Convex = 0;

		public const int Concave = 1;

		public const int First = 0;

		public const int Second = 1;

		public const int Third = 2;

		private RouteChain source;

		private RouteChain target;

		private int kind;

		private Direction orientation;

		private int index;

		private bool selected;

		private bool locked;

		public virtual int GetKind()
		{
			return kind;
		}

		public virtual void SetKind(int value)
		{
			kind = value;
		}

		public virtual int GetIndex()
		{
			return index;
		}

		public virtual Direction GetOrientation()
		{
			return orientation;
		}

		public virtual RouteChain GetSource()
		{
			return source;
		}

		public virtual RouteChain GetTarget()
		{
			return target;
		}

		public virtual bool IsSelected()
		{
			return selected;
		}

		public virtual void SetSelected(bool value)
		{
			selected = value;
		}

		public virtual bool IsLocked()
		{
			return locked;
		}

		public virtual void SetLocked(bool value)
		{
			locked = value;
		}

		public override string ToString()
		{
			// Any kind other than 1 prints as convex.
			string text = ((kind == 1) ? "KONKAVE" : "KONVEX");
			return "type=" + text + " dir=" + orientation;
		}

		public BendDescriptor(RouteChain sourceChain, RouteChain targetChain, int bendKind, Direction bendOrientation, int bendIndex)
		{
			source = sourceChain;
			target = targetChain;
			kind = bendKind;
			orientation = bendOrientation;
			index = bendIndex;
		}
	}

	/// <summary>
	/// A min-heap of HeapEntry objects stored in a 1-based array. Each entry keeps its own slot in
	/// HeapPosition, so DecreaseKey and Remove can find it without searching. Slot 0 is a sentinel
	/// and SiftDown writes one slot past the end, which is why the array has capacity plus 2 slots.
	/// </summary>
	internal class BinaryHeap
	{
		private HeapEntry[] entries;

		private int count;

		/// <summary>
		/// The caller must not push more entries than the capacity, nor push the same entry twice
		/// while it is in the heap.
		/// </summary>
		public virtual void Push(int key, HeapEntry entry)
		{
			count++;
			entry.Key = key;
			entry.HeapPosition = count;
			SiftUp(count, entry);
		}

		public virtual void Clear()
		{
			for (int i = 1; i <= count; i++)
			{
				entries[i] = null;
			}
			count = 0;
		}

		/// <summary>
		/// Puts the moving entry into slot 0 first, so the climb stops at the root without a bounds
		/// check: the sentinel's key equals the entry's and is not greater. Example: with keys 2,
		/// 5, 7 in slots 1 to 3, pushing key 1 at slot 4 moves 5 to slot 4 and 2 to slot 2, then
		/// the new entry lands in slot 1.
		/// </summary>
		public virtual void SiftUp(int position, HeapEntry entry)
		{
			entries[0] = entry;
			int parent = position >> 1;
			HeapEntry current = entries[parent];
			while (current.Key > entry.Key)
			{
				entries[position] = current;
				current.HeapPosition = position;
				position = parent;
				parent >>= 1;
				current = entries[parent];
			}
			entries[position] = entry;
			entry.HeapPosition = position;
		}

		/// <summary>
		/// Moves the entry down from position, each step taking the smaller child. It stops once
		/// the entry's key is at most that child's, so equal keys do not move.
		/// </summary>
		public virtual void SiftDown(int position, HeapEntry entry)
		{
			int child = position << 1;
			entries[count + 1] = entries[count];
			while (child <= count)
			{
				HeapEntry current = entries[child];
				if (child < count && entries[child + 1].Key < current.Key)
				{
					current = entries[++child];
				}
				if (entry.Key <= current.Key)
				{
					break;
				}
				entries[position] = current;
				current.HeapPosition = position;
				position = child;
				child <<= 1;
			}
			entries[position] = entry;
			entry.HeapPosition = position;
		}

		/// <summary>
		/// Fills the freed slot with the last entry. That entry moves down if its key is larger
		/// than the removed one's, otherwise up. The removed entry's HeapPosition is left
		/// unchanged.
		/// </summary>
		public virtual void Remove(HeapEntry entry)
		{
			HeapEntry last = entries[count];
			entries[count] = null;
			count--;
			if (entry != last)
			{
				if (last.Key > entry.Key)
				{
					SiftDown(entry.HeapPosition, last);
				}
				else
				{
					SiftUp(entry.HeapPosition, last);
				}
			}
		}

		/// <summary>
		/// Only moves the entry up, so the new key must not exceed the old one.
		/// </summary>
		public virtual void DecreaseKey(HeapEntry entry, int key)
		{
			entry.Key = key;
			SiftUp(entry.HeapPosition, entry);
		}

		/// <summary>
		/// Returns slot 1, which holds the smallest key. Callers check IsEmpty first.
		/// </summary>
		public virtual HeapEntry Peek()
		{
			return entries[1];
		}

		public virtual bool IsEmpty()
		{
			return count == 0;
		}

		public virtual int Count()
		{
			return count;
		}

		public BinaryHeap(int capacity)
		{
			entries = new HeapEntry[capacity + 2];
			count = 0;
		}
	}

	/// <summary>
	/// A heap item for one graph node. Key is its tentative distance and HeapPosition its current
	/// slot in the BinaryHeap.
	/// </summary>
	internal class HeapEntry
	{
		internal int Key;

		internal GraphAlgorithms.Vertex Node;

		internal int NodeIndex;

		internal int HeapPosition;

		internal HeapEntry(GraphAlgorithms.Vertex node, int nodeIndex)
		{
			Node = node;
			NodeIndex = nodeIndex;
		}
	}
}

/// <summary>
/// Solves min-cost flow over a network whose edges are grouped into bundles and linked into chains
/// by next/previous edge maps. ComputeCost tries this solver first. If a shortest-path search
/// leaves a node without an edge predecessor, it falls back to MinCostFlowSolver2 with the same
/// arguments. Because edgeFlows is written only after a successful run, this solver leaves it
/// untouched before the fallback starts.
/// </summary>
internal class MinCostFlowSolver : GraphLayout.IPathCost
{
	[Serializable]
	internal class UnknownPredecessorException : Exception
	{
		private readonly MinCostFlowSolver solver;

		internal UnknownPredecessorException(MinCostFlowSolver owner)
			: base("Unknown predecessor type !")
		{
			solver = owner;
		}
	}

	/// <summary>
	/// Maps each edge index to the bundle that owns it; edges outside every bundle stay null. The
	/// chain walks read GetOtherSegment from this array, so they expect bundle edges only.
	/// </summary>
	protected GraphLayout.PathBundle[] EdgeOwners;

	private GraphAlgorithms.Graph2 graph;

	/// <summary>
	/// Per-edge capacity. It is copied into residuals at the start of each augmentation round, so
	/// zeroes written by the saturate methods carry over to every later round.
	/// </summary>
	private int[] capacities;

	private int[] costs;

	private int[] distances;

	/// <summary>
	/// Node potentials used for reduced costs. They are reset to zero at the start of each
	/// augmentation round and shifted after each shortest-path search.
	/// </summary>
	private int[] potentials;

	private int[] flows;

	private int edgeCount;

	private int nodeCount;

	private GraphLayout.BinaryHeap heap;

	private GraphLayout.ObjectList settledNodes;

	private GraphAlgorithms.Edge[] previousEdges;

	private GraphAlgorithms.Edge[] nextEdges;

	private int[] residuals;

	/// <summary>
	/// For each node, the edge used to reach it in the latest search, or null if the node was not
	/// reached.
	/// </summary>
	internal object[] predecessors;

	internal int requiredFlow;

	internal GraphAlgorithms.Vertex sourceNode;

	internal GraphAlgorithms.Vertex sinkNode;

	internal GraphAlgorithms.IMutablePropertyStore costMap;

	internal GraphLayout.HeapEntry[] heapEntries;

	public virtual int ComputeCost(GraphAlgorithms.Graph2 network, GraphAlgorithms.Vertex source, GraphAlgorithms.Vertex sink, GraphAlgorithms.IMutablePropertyStore edgeCosts, GraphAlgorithms.IMutablePropertyStore edgeFlows, int flow, GraphLayout.ObjectList bundles, GraphLayout.ObjectList bundleGroups, GraphAlgorithms.IMutablePropertyStore nextEdgeMap, GraphAlgorithms.IMutablePropertyStore previousEdgeMap)
	{
		try
		{
			return ComputeMinCostFlow(network, source, sink, edgeCosts, edgeFlows, flow, bundles, bundleGroups, nextEdgeMap, previousEdgeMap);
		}
		catch (UnknownPredecessorException)
		{
			GraphLayout.MinCostFlowSolver2 fallback = new GraphLayout.MinCostFlowSolver2();
			return fallback.ComputeCost(network, source, sink, edgeCosts, edgeFlows, flow, bundles, bundleGroups, nextEdgeMap, previousEdgeMap);
		}
	}

	/// <summary>
	/// Builds the index-based arrays and takes each bundle edge's capacity from its bundle's Index
	/// value, throwing on a negative one. It copies the chain links, then alternates a full flow
	/// computation with capacity cuts. After each computation, every grouped bundle whose two
	/// segments both carry flow 1 has partner-segment costs summed along the chain after each
	/// segment. The loop ends when a round finds no such bundle, and the last total cost is
	/// returned.
	/// </summary>
	protected virtual int ComputeMinCostFlow(GraphAlgorithms.Graph2 network, GraphAlgorithms.Vertex source, GraphAlgorithms.Vertex sink, GraphAlgorithms.IMutablePropertyStore edgeCosts, GraphAlgorithms.IMutablePropertyStore edgeFlows, int flow, GraphLayout.ObjectList bundles, GraphLayout.ObjectList bundleGroups, GraphAlgorithms.IMutablePropertyStore nextEdgeMap, GraphAlgorithms.IMutablePropertyStore previousEdgeMap)
	{
		requiredFlow = flow;
		sourceNode = source;
		sinkNode = sink;
		// Edge and node indexes are used directly as array positions, so they must run from 0 to
		// count − 1.
		edgeCount = network.EdgeCount;
		nodeCount = network.NodeCount;
		graph = network;
		capacities = new int[edgeCount];
		costs = new int[edgeCount];
		distances = new int[nodeCount];
		potentials = new int[nodeCount];
		flows = new int[edgeCount];
		predecessors = new object[nodeCount];
		residuals = new int[edgeCount];
		previousEdges = new GraphAlgorithms.Edge[edgeCount];
		nextEdges = new GraphAlgorithms.Edge[edgeCount];
		costMap = edgeCosts;
		EdgeOwners = new GraphLayout.PathBundle[edgeCount];
		settledNodes = new GraphLayout.ObjectList(network.NodeCount);
		heap = new GraphLayout.BinaryHeap(nodeCount);
		// Edges not in any bundle keep capacity 0, so no flow can use them.
		for (int i = 0; i < bundles.Count; i++)
		{
			GraphLayout.PathBundle bundle = (GraphLayout.PathBundle)bundles.GetElementAt(i);
			GraphAlgorithms.IEdgeCursor bundleCursor = bundle.Enumerate();
			while (bundleCursor.IsValid)
			{
				GraphAlgorithms.Edge bundleEdge = bundleCursor.Edge;
				int index = bundleEdge.Index;
				EdgeOwners[bundleEdge.Index] = bundle;
				capacities[index] = bundle.Index;
				if (capacities[index] < 0)
				{
					throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("found negative capacity");
				}
				bundleCursor.Advance();
			}
		}
		GraphAlgorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor();
		while (edgeCursor.IsValid)
		{
			GraphAlgorithms.Edge linkEdge = edgeCursor.Edge;
			previousEdges[linkEdge.Index] = (GraphAlgorithms.Edge)previousEdgeMap.GetValue(linkEdge);
			nextEdges[linkEdge.Index] = (GraphAlgorithms.Edge)nextEdgeMap.GetValue(linkEdge);
			edgeCursor.Advance();
		}
		heapEntries = new GraphLayout.HeapEntry[nodeCount];
		GraphAlgorithms.INodeCursor nodeCursor = network.GetNodeCursor();
		while (nodeCursor.IsValid)
		{
			GraphAlgorithms.Vertex node = nodeCursor.Node;
			heapEntries[node.Index] = new GraphLayout.HeapEntry(node, node.Index);
			nodeCursor.Advance();
		}
		int totalCost;
		while (true)
		{
			int saturatedPairs = 0;
			totalCost = AugmentShortestPaths();
			int j = 0;
			while (j < bundleGroups.Count)
			{
				GraphLayout.ObjectList group = (GraphLayout.ObjectList)bundleGroups.GetElementAt(j);
				bool resolved = false;
				int leftTotal = 0;
				int rightTotal = 0;
				for (int k = 0; k < group.Count; k++)
				{
					GraphLayout.PathBundle bundle = (GraphLayout.PathBundle)group.GetElementAt(k);
					if (flows[bundle.Segments[0].Index] != 1 || flows[bundle.Segments[1].Index] != 1)
					{
						continue;
					}
					saturatedPairs++;
					GraphAlgorithms.Edge edge = nextEdges[bundle.Segments[0].Index];
					int leftCost = 0;
					// Follows the chain from the edge after segment 0 while flow is 1, adding the
					// cost of each owning bundle's other segment. The first edge without flow is
					// added as well.
					while (flows[edge.Index] == 1)
					{
						leftCost += edgeCosts.GetIntValue(EdgeOwners[edge.Index].GetOtherSegment(edge));
						edge = nextEdges[edge.Index];
					}
					leftCost += edgeCosts.GetIntValue(EdgeOwners[edge.Index].GetOtherSegment(edge));
					int rightCost = 0;
					edge = nextEdges[bundle.Segments[1].Index];
					while (flows[edge.Index] == 1)
					{
						rightCost += edgeCosts.GetIntValue(EdgeOwners[edge.Index].GetOtherSegment(edge));
						edge = nextEdges[edge.Index];
					}
					rightCost += edgeCosts.GetIntValue(EdgeOwners[edge.Index].GetOtherSegment(edge));
					// Example: left 450 and right 120 pass the limit, and right is smaller, so
					// SaturateLeftPath runs. With equal sums, SaturateRightPath runs.
					if (rightCost > 400 || leftCost > 400)
					{
						if (rightCost < leftCost)
						{
							SaturateLeftPath(bundle);
						}
						else
						{
							SaturateRightPath(bundle);
						}
						resolved = true;
					}
					rightTotal += rightCost;
					leftTotal += leftCost;
				}
				// When no pair in the group went over 400, the summed sides of all its pairs
				// decide. The same choice is then applied to every pair still carrying flow on
				// both segments.
				if (!resolved)
				{
					for (int l = 0; l < group.Count; l++)
					{
						GraphLayout.PathBundle pairBundle = (GraphLayout.PathBundle)group.GetElementAt(l);
						if (flows[pairBundle.Segments[0].Index] == 1 && flows[pairBundle.Segments[1].Index] == 1)
						{
							if (rightTotal < leftTotal)
							{
								SaturateLeftPath(pairBundle);
							}
							else
							{
								SaturateRightPath(pairBundle);
							}
						}
					}
				}
				j++;
			}
			// Each round zeroes capacities and recomputes the flow from scratch. Once no bundle
			// has both segments at flow 1, the result is kept.
			if (saturatedPairs <= 0)
			{
				break;
			}
		}
		// Copies the final flows to the caller's map. This is reached only when no exception was
		// thrown.
		GraphAlgorithms.IEdgeCursor flowCursor = graph.GetEdgeCursor();
		while (flowCursor.IsValid)
		{
			GraphAlgorithms.Edge flowEdge = flowCursor.Edge;
			edgeFlows.SetInt(flowEdge, flows[flowEdge.Index]);
			flowCursor.Advance();
		}
		return totalCost;
	}

	/// <summary>
	/// Zeroes the partner-segment capacities along the chain starting at segment 0 itself, and
	/// along the chain after segment 1. Each walk continues only while the edges carry flow 1.
	/// </summary>
	protected virtual void ZeroResidualsAlongLeftPath(GraphLayout.PathBundle bundle)
	{
		GraphAlgorithms.Edge edge = bundle.Segments[0];
		while (flows[edge.Index] == 1)
		{
			capacities[EdgeOwners[edge.Index].GetOtherSegment(edge).Index] = 0;
			edge = nextEdges[edge.Index];
		}
		edge = nextEdges[bundle.Segments[1].Index];
		while (flows[edge.Index] == 1)
		{
			capacities[EdgeOwners[edge.Index].GetOtherSegment(edge).Index] = 0;
			edge = nextEdges[edge.Index];
		}
	}

	/// <summary>
	/// Zeroes partner capacities forward from segment 0 while edges carry flow 1. Then it walks
	/// backward through previousEdges from the edge before segment 0 while the partner segment
	/// carries flow 1. The next flow computation cannot route through those partners.
	/// </summary>
	protected virtual void SaturateLeftPath(GraphLayout.PathBundle bundle)
	{
		GraphAlgorithms.Edge edge = bundle.Segments[0];
		while (flows[edge.Index] == 1)
		{
			capacities[EdgeOwners[edge.Index].GetOtherSegment(edge).Index] = 0;
			edge = nextEdges[edge.Index];
		}
		edge = previousEdges[bundle.Segments[0].Index];
		while (flows[EdgeOwners[edge.Index].GetOtherSegment(edge).Index] == 1)
		{
			capacities[EdgeOwners[edge.Index].GetOtherSegment(edge).Index] = 0;
			edge = previousEdges[edge.Index];
		}
	}

	/// <summary>
	/// Mirrors SaturateLeftPath, starting from segment 1.
	/// </summary>
	protected virtual void SaturateRightPath(GraphLayout.PathBundle bundle)
	{
		GraphAlgorithms.Edge edge = bundle.Segments[1];
		while (flows[edge.Index] == 1)
		{
			capacities[EdgeOwners[edge.Index].GetOtherSegment(edge).Index] = 0;
			edge = nextEdges[edge.Index];
		}
		edge = previousEdges[bundle.Segments[1].Index];
		while (flows[EdgeOwners[edge.Index].GetOtherSegment(edge).Index] == 1)
		{
			capacities[EdgeOwners[edge.Index].GetOtherSegment(edge).Index] = 0;
			edge = previousEdges[edge.Index];
		}
	}

	/// <summary>
	/// Resets flows, residuals and potentials, then repeatedly finds a cheapest residual path from
	/// source to sink. Along each path it pushes the bottleneck amount, capped by the flow still
	/// required. Example: with 3 units required and a path whose smallest residual is 2, it pushes
	/// 2 and leaves 1 for the next search. Returns the sum of flow times cost over all edges.
	/// </summary>
	protected virtual int AugmentShortestPaths()
	{
		int remaining = requiredFlow;
		GraphAlgorithms.IEdgeCursor cursor = graph.GetEdgeCursor();
		while (cursor.IsValid)
		{
			GraphAlgorithms.Edge edge = cursor.Edge;
			int index = edge.Index;
			costs[index] = costMap.GetIntValue(edge);
			residuals[index] = capacities[index];
			flows[index] = 0;
			cursor.Advance();
		}
		for (int i = 0; i < nodeCount; i++)
		{
			potentials[i] = 0;
		}
		while (remaining >= 1)
		{
			FindShortestPath(sourceNode, sinkNode, costs, residuals, flows, predecessors);
			int augment = remaining;
			GraphAlgorithms.Vertex node = sinkNode;
			while (node != sourceNode)
			{
				object predecessor = predecessors[node.Index];
				// A non-edge predecessor, such as null when the sink was not reached, raises the
				// exception that makes ComputeCost switch solvers.
				if (!(predecessor is GraphAlgorithms.Edge))
				{
					throw new UnknownPredecessorException(this);
				}
				GraphAlgorithms.Edge pathEdge = (GraphAlgorithms.Edge)predecessor;
				int pathIndex = pathEdge.Index;
				int available;
				// Arriving at the edge's target means the edge was used forward, limited by its
				// residual. Otherwise it was used backward, limited by its current flow.
				if (node == pathEdge.Target)
				{
					available = residuals[pathIndex];
					node = pathEdge.Source;
				}
				else
				{
					available = flows[pathIndex];
					node = pathEdge.Target;
				}
				if (available < augment)
				{
					augment = available;
				}
			}
			// This second walk applies the amount. Forward edges gain flow and lose residual, and
			// backward edges do the reverse.
			node = sinkNode;
			while (node != sourceNode)
			{
				int nodeIndex = node.Index;
				GraphAlgorithms.Edge pathEdge = (GraphAlgorithms.Edge)predecessors[nodeIndex];
				int pathIndex = pathEdge.Index;
				if (node == pathEdge.Target)
				{
					flows[pathIndex] += augment;
					residuals[pathIndex] -= augment;
					node = pathEdge.Source;
				}
				else
				{
					flows[pathIndex] -= augment;
					residuals[pathIndex] += augment;
					node = pathEdge.Target;
				}
			}
			remaining -= augment;
		}
		int totalCost = 0;
		GraphAlgorithms.IEdgeCursor costCursor = graph.GetEdgeCursor();
		while (costCursor.IsValid)
		{
			GraphAlgorithms.Edge edge = costCursor.Edge;
			int index = edge.Index;
			totalCost += flows[index] * costs[index];
			costCursor.Advance();
		}
		return totalCost;
	}

	/// <summary>
	/// Runs Dijkstra over the residual network with reduced costs and stops once the target is
	/// settled. Forward arcs need a residual of at least 1 and add their cost; backward arcs need a
	/// flow of at least 1 and subtract it. A node is pushed only while its distance is still
	/// int.MaxValue, so each node enters at most once per search and a heap sized to the node count
	/// suffices.
	/// </summary>
	private void FindShortestPath(GraphAlgorithms.Vertex source, GraphAlgorithms.Vertex target, int[] edgeCosts, int[] residualCapacities, int[] edgeFlows, object[] pathPredecessors)
	{
		heap.Clear();
		for (int i = 0; i < nodeCount; i++)
		{
			distances[i] = int.MaxValue;
			pathPredecessors[i] = null;
		}
		settledNodes.Clear();
		distances[source.Index] = 0;
		heap.Push(0, heapEntries[source.Index]);
		while (!heap.IsEmpty())
		{
			GraphLayout.HeapEntry entry = heap.Peek();
			heap.Remove(entry);
			GraphAlgorithms.Vertex node = entry.Node;
			int nodeIndex = entry.NodeIndex;
			settledNodes.Add(node);
			if (target == node)
			{
				break;
			}
			// Distances are kept in reduced terms: for an arc from u to v, the step adds cost +
			// potential(u) − potential(v).
			int reducedDistance = distances[nodeIndex] + potentials[nodeIndex];
			GraphAlgorithms.Edge edge = node.FirstOutEdge;
			while (edge != null)
			{
				int index = edge.Index;
				if (residualCapacities[index] >= 1)
				{
					GraphAlgorithms.Vertex next = edge.Target;
					int nextIndex = next.Index;
					int distance = reducedDistance - potentials[nextIndex] + edgeCosts[index];
					if (distance < distances[nextIndex])
					{
						if (distances[nextIndex] == int.MaxValue)
						{
							heap.Push(distance, heapEntries[nextIndex]);
						}
						else
						{
							heap.DecreaseKey(heapEntries[nextIndex], distance);
						}
						distances[nextIndex] = distance;
						pathPredecessors[nextIndex] = edge;
					}
				}
				edge = edge.NextOutEdge;
			}
			edge = node.FirstInEdge;
			while (edge != null)
			{
				int index = edge.Index;
				if (edgeFlows[index] >= 1)
				{
					GraphAlgorithms.Vertex previous = edge.Source;
					int previousIndex = previous.Index;
					int distance = reducedDistance - potentials[previousIndex] - edgeCosts[index];
					if (distance < distances[previousIndex])
					{
						if (distances[previousIndex] == int.MaxValue)
						{
							heap.Push(distance, heapEntries[previousIndex]);
						}
						else
						{
							heap.DecreaseKey(heapEntries[previousIndex], distance);
						}
						distances[previousIndex] = distance;
						pathPredecessors[previousIndex] = edge;
					}
				}
				edge = edge.NextInEdge;
			}
		}
		// Only settled nodes get new potentials, each shifted by its distance minus the target's.
		// A node at distance 3 with the target at 7 has its potential lowered by 4. A target
		// distance of 0 leaves all potentials unchanged.
		int targetDistance = distances[target.Index];
		if (targetDistance == 0)
		{
			return;
		}
		for (int j = 0; j < settledNodes.Count; j++)
		{
			int settledIndex = ((GraphAlgorithms.Vertex)settledNodes.GetElementAt(j)).Index;
			potentials[settledIndex] += distances[settledIndex] - targetDistance;
		}
	}
}
