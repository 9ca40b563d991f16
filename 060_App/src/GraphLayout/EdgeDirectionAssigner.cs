/*
 * Takes self-loops out of the graph before the orthogonal embedding and puts them back into the
 * finished representation with shapes and angles. RemoveSelfLoops stores and silently removes
 * every self-loop. SetRepresentation then derives the network and its graph, which ProcessNodes
 * uses to group the stored loops by source node. For each such node, ChooseDirection picks a side,
 * and InsertSelfLoops attaches the first loop beside the node's existing edges and nests each
 * further loop on the previous loop's twin.
 */
namespace GraphLayout {
	using GraphAlgorithms;
	using System;

	/// <remarks>
	/// Removes self-loops from the graph and inserts them later.
	/// </remarks>
	internal class EdgeDirectionAssigner {
		private EdgeList2 selfLoops;
		private EdgeRecoverer network;
		private OrthogonalRepresentation representation;
		private Graph2 graph;
		private readonly static int upIndex;
		private readonly static int rightIndex;
		private readonly static int downIndex;
		private readonly static int leftIndex;
		/// <summary>
		/// Each entry is the cycle "^&gt;_&lt;" rotated so that it starts with the character in its
		/// own direction's slot, and a loop takes the entry of its chosen direction.
		/// </summary>
		private static string[] shapes;

		static EdgeDirectionAssigner ()
		{
			upIndex = Direction.Up.Index();
			rightIndex = Direction.Right.Index();
			downIndex = Direction.Down.Index();
			leftIndex = Direction.Left.Index();
			shapes = new string[4];
			shapes[upIndex] = "^>_<";
			shapes[rightIndex] = ">_<^";
			shapes[downIndex] = "_<^>";
			shapes[leftIndex] = "<^>_";
			return;
		}

		public EdgeDirectionAssigner() : base()
		{
			selfLoops = new EdgeList2();
			return;
		}

		public virtual void RemoveSelfLoops(Graph2 sourceGraph)
		{
			IEdgeCursor cursor;
			cursor = sourceGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				if (cursor.Edge.SelfLoop)
				{
					selfLoops.AddLast(cursor.Edge);
					sourceGraph.RemoveEdgeSilently(cursor.Edge);
				}
				cursor.Advance();
			}
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetRepresentation(OrthogonalRepresentation value)
		{
			representation = value;
			network = (EdgeRecoverer)representation.BaseGraph();
			graph = network.Graph();
			return;
		}

		/// <summary>
		/// Scores each direction D as the kind-0 count at D plus the kind-2 count at the next
		/// direction clockwise (up, right, down, left, back to up), using the direction counts of
		/// the same pair as a tie-breaker. The lowest score wins, and on a full tie the earlier of
		/// up, right, down and left is kept because the comparisons are strict. Example: scores 2,
		/// 1, 1, 3 with equal tie-breakers pick right.
		/// </summary>
		private Direction ChooseDirection(Vertex node)
		{
			int[][] a;
			int[] b;
			int c;
			int d;
			int e;
			int g;
			int i;
			int k;
			int l;
			int m;
			int n;
			int o;
			int p;
			a = representation.CountEdgeKinds(node);
			b = representation.CountDirections(node);
			c = a[upIndex][0] + a[rightIndex][2];
			d = b[upIndex] + b[rightIndex];
			e = a[rightIndex][0] + a[downIndex][2];
			g = b[rightIndex] + b[downIndex];
			i = a[downIndex][0] + a[leftIndex][2];
			k = b[downIndex] + b[leftIndex];
			l = a[leftIndex][0] + a[upIndex][2];
			m = b[leftIndex] + b[upIndex];
			n = c;
			o = d;
			p = upIndex;
			if (e < n || e == n && g < o)
			{
				n = e;
				o = g;
				p = rightIndex;
			}
			if (i < n || i == n && k < o)
			{
				n = i;
				o = k;
				p = downIndex;
			}
			if (l < n || l == n && m < o)
			{
				n = l;
				o = m;
				p = leftIndex;
			}
			return Direction.FromIndex(p);
		}

		private void InsertSelfLoops(Vertex node, Direction direction, EdgeList2 loops)
		{
			Edge anchor;
			IEdgeCursor inEdges;
			Edge previous;
			Edge next;
			Direction anchorDirection;
			IEdgeCursor cursor;
			int i;
			Edge current;
			Edge first;
			Edge firstTwin;
			IEdgeCursor loopCursor;
			Edge loop;
			Edge loopTwin;
			if (loops != null && loops.Count != 0)
			{
				// The anchor is the first incoming edge with a positive angle; if there is none,
				// the first loop is added through AddReverseEdge instead.
				anchor = null;
				inEdges = node.EnumerateInEdgeList();
				while (inEdges.IsValid)
				{
					if (representation.GetAngle(inEdges.Edge) > 0)
					{
						anchor = inEdges.Edge;
						break;
					}
					inEdges.Advance();
				}
				previous = null;
				next = null;
				if (anchor != null)
				{
					previous = null;
					anchorDirection = representation.GetDirectionOf(anchor);
					cursor = node.EnumerateInEdgeListFrom(anchor);
					i = 0;
					// Walks the circular in-edge list at most once and stops at the first edge
					// lying past the chosen direction when counted from the anchor's direction, so
					// previous and next end up on either side of that gap.
					while (i < cursor.Size)
					{
						current = cursor.Edge;
						if (ComesAfter(anchorDirection, representation.GetDirectionOf(current), direction)) break;
						previous = current;
						cursor.MoveForwardWrap();
						i++;
					}
					cursor = node.EnumerateInEdgeListFrom(previous);
					cursor.MoveForwardWrap();
					next = cursor.Edge;
				}
				first = (GraphAlgorithms.Edge)loops.PopFirst();
				graph.AddEdgeSilently(first);
				if (anchor != null)
				{
					// The first loop goes in front of next, and its angles are the turns from
					// previous to the loop and from the loop's twin to next, as counted by
					// TurnCount.
					network.AttachEdge(next, first);
					firstTwin = representation.OppositeEdge(first);
					representation.SetShape(first, shapes[direction.Index()]);
					representation.MirrorShapeToOpposite(first);
					representation.SetAngle(first, TurnCount(previous, first));
					representation.SetAngle(firstTwin, 1);
					representation.SetAngle(next, TurnCount(firstTwin, next));
					network.RunEmbedding();
				}
				else
				{
					firstTwin = network.AddReverseEdge(first);
					representation.SetShape(first, shapes[direction.Index()]);
					representation.MirrorShapeToOpposite(first);
					// With no anchor, the loop gets angle 3 on its own side and 1 on its twin; the
					// faces are then rebuilt and the first face becomes the outer face.
					representation.SetAngle(first, 3);
					representation.SetAngle(firstTwin, 1);
					network.FindFaces();
					network.SetOuterFace(network.EnumerateFaces().GetEntry());
				}
				previous = first;
				next = firstTwin;
				loopCursor = loops.GetCursor2();
				while (loopCursor.IsValid)
				{
					loop = loopCursor.Edge;
					graph.AddEdgeSilently(loop);
					network.AttachEdge(next, loop);
					loopTwin = representation.OppositeEdge(loop);
					representation.SetShape(loop, shapes[direction.Index()]);
					representation.MirrorShapeToOpposite(loop);
					// Each later loop nests on the previous loop's twin, with angle 0 for the loop
					// and for that twin and 1 for the new twin.
					representation.SetAngle(loop, 0);
					representation.SetAngle(loopTwin, 1);
					representation.SetAngle(next, 0);
					network.RunEmbedding();
					previous = loop;
					next = loopTwin;
					loopCursor.Advance();
				}
			}
			return;
		}

		/// <summary>
		/// Looks up the ToString text of each direction in the cycle written twice, searching
		/// candidate and target from the start's position so the order wraps. Example: start "^",
		/// candidate "_" and target "&gt;" give 2 &gt; 1, so the result is true.
		/// </summary>
		private bool ComesAfter(Direction start, Direction candidate, Direction target)
		{
			string sequence;
			int startIndex;
			int candidateIndex;
			sequence = "^>_<^>_<";
			startIndex = sequence.IndexOf(start.ToString());
			candidateIndex = sequence.IndexOf(candidate.ToString(), startIndex);
			return candidateIndex > sequence.IndexOf(target.ToString(), startIndex);
		}

		/// <summary>
		/// Counts clockwise quarter steps, from 0 to 3, between the first shape characters of two
		/// edges. Example: "&gt;" at 1 and "^" found again at 4 give 3.
		/// </summary>
		private int TurnCount(Edge from, Edge to)
		{
			char fromShape;
			char toShape;
			string sequence;
			int fromIndex;
			int toIndex;
			fromShape = representation.GetShape(from)[0];
			toShape = representation.GetShape(to)[0];
			sequence = "^>_<^>_<";
			fromIndex = sequence.IndexOf(fromShape);
			toIndex = sequence.IndexOf(toShape, fromIndex);
			return toIndex - fromIndex;
		}

		public virtual void ProcessNodes()
		{
			EdgeList2[] loopsByNode;
			IEdgeCursor cursor;
			Edge edge;
			int i;
			INodeCursor nodeCursor;
			Vertex node;
			// Node indexes serve as array slots, so in the network graph they must run from 0 to
			// NodeCount - 1.
			loopsByNode = new EdgeList2[graph.NodeCount];
			cursor = selfLoops.GetCursor2();
			while (cursor.IsValid)
			{
				edge = cursor.Edge;
				i = edge.Source.Index;
				if (loopsByNode[i] == null) loopsByNode[i] = new EdgeList2();
				loopsByNode[i].Add(edge);
				cursor.Advance();
			}
			nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				node = nodeCursor.Node;
				if (loopsByNode[node.Index] != null) InsertSelfLoops(node, ChooseDirection(node), loopsByNode[node.Index]);
				nodeCursor.Advance();
			}
			return;
		}
	}
}
