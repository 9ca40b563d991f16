using System;
using System.Collections.Generic;
using App.Geometry;
using App.Maps;
using Collections;
using GraphAlgorithms;

namespace OrthogonalRouting
{
	/// <summary>
	/// Routes the edges in its sphere of action as orthogonal polylines around the node boxes. Each
	/// edge is found by a shortest-path search on a grid of lines through the node borders (kept
	/// MinimumDistanceToNode away), the node centers and the middles of the free channels between
	/// them; a bend, a crossing (CrossingCost) and a run on top of another edge each cost extra, and
	/// a run along a node border costs CenterToSpaceRatio more than one in a channel's middle. The
	/// core layouter is not run here: subclasses run it themselves before routing.
	/// </summary>
	internal class OrthogonalEdgeRouter : LayoutStageBase
	{
		private double crossingCost = 1.0;

		private Stroke sphereOfAction = Stroke.Cross;

		private double minimumDistance = 4.0;

		private double minimumDistanceToNode = 4.0;

		private double centerToSpaceRatio = 0.5;

		private bool localCrossingMinimization = true;

		private bool innerPorts;

		private Shape2 routingStyle = Shape2.Center;

		private readonly Dictionary<string, bool> booleanOptions = new Dictionary<string, bool>();

		/// <summary>
		/// The cost of one crossing, counted in bends; zero or less lets edges cross freely.
		/// </summary>
		public virtual double CrossingCost
		{
			get { return crossingCost; }
			set { crossingCost = value; }
		}

		/// <summary>
		/// Cross routes every edge, Parallel the edges of the selected-edges provider, Completed
		/// the edges at a node of the selected-nodes provider.
		/// </summary>
		public virtual Stroke SphereOfAction
		{
			get { return sphereOfAction; }
			set { sphereOfAction = value; }
		}

		/// <summary>
		/// The distance kept between edges: a channel narrower than twice this gets no middle line.
		/// </summary>
		public virtual double MinimumDistance
		{
			get { return minimumDistance; }
			set { minimumDistance = value; }
		}

		public virtual double MinimumDistanceToNode
		{
			get { return minimumDistanceToNode; }
			set { minimumDistanceToNode = value; }
		}

		public virtual double CenterToSpaceRatio
		{
			get { return centerToSpaceRatio; }
			set { centerToSpaceRatio = value; }
		}

		/// <summary>
		/// When set, every edge is routed a second time with all the others in place, which can only
		/// lower its cost (its first route is still open to it).
		/// </summary>
		public virtual bool LocalCrossingMinimization
		{
			get { return localCrossingMinimization; }
			set { localCrossingMinimization = value; }
		}

		/// <summary>
		/// When set, edges end at the node centers; otherwise on the node borders.
		/// </summary>
		public virtual bool InnerPorts
		{
			get { return innerPorts; }
			set { innerPorts = value; }
		}

		/// <summary>
		/// Where the router's own line in each free gap lies: Minimum keeps MinimumDistance from
		/// the gap's lower (left/top) side, Center takes its middle, Maximum keeps MinimumDistance
		/// from its upper side.
		/// </summary>
		public virtual Shape2 RoutingStyle
		{
			get { return routingStyle; }
			set { routingStyle = value; }
		}

		/// <summary>
		/// "AllowRigModification" (on unless set): the runs of the edges left as they are add their
		/// lines to the grid; off, the grid is built from the nodes alone and those runs count only
		/// where they lie on its lines.
		/// </summary>
		public virtual void SetBooleanOption(string name, bool value)
		{
			booleanOptions[name] = value;
		}

		public override bool TryApply(LayoutGraph graph)
		{
			return GetSphereProvider(graph) != null || sphereOfAction == Stroke.Cross;
		}

		public override void Apply(LayoutGraph graph)
		{
			ITypedAccessor sphere = GetSphereProvider(graph);
			if (sphere == null && sphereOfAction != Stroke.Cross)
			{
				object key = sphereOfAction == Stroke.Parallel ? LayouterKeys.SelectedEdgesKey : LayouterKeys.SelectedNodesKey;
				throw new InvalidOperationException($"No DataProvider {key} registered with graph!");
			}
			List<Edge> edges = new List<Edge>();
			foreach (Edge edge in graph.GetEdgeArray())
			{
				if (!edge.SelfLoop && InSphere(edge, sphere))
				{
					edges.Add(edge);
				}
			}
			if (edges.Count == 0)
			{
				return;
			}
			RoutingGrid grid = new RoutingGrid(this, graph, edges);
			// Short edges first: they have the fewest ways round and leave the wide detours to
			// the long ones.
			edges.Sort((a, b) => grid.Span(a).CompareTo(grid.Span(b)));
			int[][] routes = new int[edges.Count][];
			for (int i = 0; i < edges.Count; i++)
			{
				routes[i] = grid.Route(edges[i]);
				grid.Occupy(routes[i], 1);
			}
			if (localCrossingMinimization)
			{
				for (int i = 0; i < edges.Count; i++)
				{
					grid.Occupy(routes[i], -1);
					routes[i] = grid.Route(edges[i]);
					grid.Occupy(routes[i], 1);
				}
			}
			for (int i = 0; i < edges.Count; i++)
			{
				grid.Write(edges[i], routes[i]);
			}
		}

		private ITypedAccessor GetSphereProvider(LayoutGraph graph)
		{
			switch (sphereOfAction)
			{
			case Stroke.Parallel:
				return graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
			case Stroke.Completed:
				return graph.GetDataProvider(LayouterKeys.SelectedNodesKey);
			default:
				return null;
			}
		}

		/// <summary>
		/// Whether the node is one of the selected nodes whose edges the sphere of action
		/// (Completed) routes; false in the other modes. (FlowSupport's EdgeCostComparer puts the
		/// edges at such nodes first.)
		/// </summary>
		internal virtual bool IsFirstNodeType(Vertex node)
		{
			ITypedAccessor sphere = sphereOfAction == Stroke.Completed ? GetSphereProvider((LayoutGraph)node.Graph) : null;
			return sphere != null && sphere.GetBoolValue(node);
		}

		private bool InSphere(Edge edge, ITypedAccessor sphere)
		{
			switch (sphereOfAction)
			{
			case Stroke.Parallel:
				return sphere.GetBoolValue(edge);
			case Stroke.Completed:
				return sphere.GetBoolValue(edge.Source) || sphere.GetBoolValue(edge.Target);
			default:
				return true;
			}
		}

		/// <summary>
		/// The search grid of one run: the line coordinates, the node boxes over them and what the
		/// routed edges (and the fixed ones outside the sphere) already hold.
		/// </summary>
		private sealed class RoutingGrid
		{
			private readonly OrthogonalEdgeRouter router;

			private readonly LayoutGraph graph;

			private readonly Dictionary<Vertex, int> boxOf = new Dictionary<Vertex, int>();

			private readonly double[] xs;

			private readonly double[] ys;

			private readonly bool[] xPreferred;

			private readonly bool[] yPreferred;

			private readonly int nx;

			private readonly int ny;

			private readonly int[] centerI;

			private readonly int[] centerJ;

			// Boxes holding the middle of the grid edge to the right of / above each point.
			private readonly List<int>[] hOwners;

			private readonly List<int>[] vOwners;

			// Routed horizontal / vertical runs over the grid edge to the right of / above a point.
			private readonly int[] hOccupied;

			private readonly int[] vOccupied;

			// Routed horizontal / vertical runs passing through a point.
			private readonly int[] hThrough;

			private readonly int[] vThrough;

			private readonly double bendCost;

			private readonly double crossCost;

			/// <summary>
			/// One state of a search: a grid point reached in one direction (0 right, 1 left,
			/// 2 up, 3 down).
			/// </summary>
			private sealed class SearchState
			{
				internal int State;

				internal double Cost;

				internal SearchState Previous;

				internal GraphLayout.DoublePriorityQueue.HeapNode Handle;
			}

			public RoutingGrid(OrthogonalEdgeRouter router, LayoutGraph graph, List<Edge> routed)
			{
				this.router = router;
				this.graph = graph;
				Vertex[] nodes = graph.GetNodeArray();
				double margin = Math.Max(0.0, router.MinimumDistanceToNode);
				double[] x1 = new double[nodes.Length], x2 = new double[nodes.Length];
				double[] y1 = new double[nodes.Length], y2 = new double[nodes.Length];
				List<double> xList = new List<double>(), yList = new List<double>();
				List<double> xCenters = new List<double>(), yCenters = new List<double>();
				double size = 0.0;
				for (int b = 0; b < nodes.Length; b++)
				{
					Vertex node = nodes[b];
					boxOf[node] = b;
					x1[b] = graph.GetX(node) - margin;
					y1[b] = graph.GetY(node) - margin;
					x2[b] = graph.GetX(node) + graph.GetWidth(node) + margin;
					y2[b] = graph.GetY(node) + graph.GetHeight(node) + margin;
					xList.Add(x1[b]);
					xList.Add(x2[b]);
					yList.Add(y1[b]);
					yList.Add(y2[b]);
					xCenters.Add(graph.GetCenterX(node));
					yCenters.Add(graph.GetCenterY(node));
					size += (graph.GetWidth(node) + graph.GetHeight(node)) / 2.0;
				}
				double unit = nodes.Length > 0 && size > 0.0 ? size / nodes.Length : 1.0;
				bendCost = unit;
				crossCost = Math.Max(0.0, router.CrossingCost) * unit;
				// The runs of edges left as they are join the grid, so crossing them is counted.
				HashSet<Edge> routedSet = new HashSet<Edge>(routed);
				List<double[]> fixedRuns = new List<double[]>();
				foreach (Edge edge in graph.GetEdgeArray())
				{
					if (routedSet.Contains(edge))
					{
						continue;
					}
					Point2 last = null;
					for (IObjectIterator it = graph.GetPathList(edge).GetIterator(); it.HasNext;)
					{
						Point2 point = (Point2)it.Next();
						if (last != null && (last.XCoord == point.XCoord || last.YCoord == point.YCoord))
						{
							fixedRuns.Add(new double[] { last.XCoord, last.YCoord, point.XCoord, point.YCoord });
						}
						bool rigModification;
						if (last != null && (last.XCoord == point.XCoord || last.YCoord == point.YCoord)
							&& (!router.booleanOptions.TryGetValue("AllowRigModification", out rigModification) || rigModification))
						{
							xList.Add(point.XCoord);
							xList.Add(last.XCoord);
							yList.Add(point.YCoord);
							yList.Add(last.YCoord);
						}
						last = point;
					}
				}
				double frame = margin + Math.Max(router.MinimumDistance, 1.0);
				xs = Lines(xList, xCenters, frame, router.MinimumDistance, router.RoutingStyle, out xPreferred);
				ys = Lines(yList, yCenters, frame, router.MinimumDistance, router.RoutingStyle, out yPreferred);
				nx = xs.Length;
				ny = ys.Length;
				int points = nx * ny;
				hOwners = new List<int>[points];
				vOwners = new List<int>[points];
				hOccupied = new int[points];
				vOccupied = new int[points];
				hThrough = new int[points];
				vThrough = new int[points];
				centerI = new int[nodes.Length];
				centerJ = new int[nodes.Length];
				for (int b = 0; b < nodes.Length; b++)
				{
					centerI[b] = Array.BinarySearch(xs, xCenters[b]);
					centerJ[b] = Array.BinarySearch(ys, yCenters[b]);
					int i1 = Array.BinarySearch(xs, x1[b]), i2 = Array.BinarySearch(xs, x2[b]);
					int j1 = Array.BinarySearch(ys, y1[b]), j2 = Array.BinarySearch(ys, y2[b]);
					// A grid edge runs through the inside of the box when its middle does.
					for (int i = i1; i < i2; i++)
					{
						for (int j = j1 + 1; j < j2; j++)
						{
							Own(hOwners, Index(i, j), b);
						}
					}
					for (int i = i1 + 1; i < i2; i++)
					{
						for (int j = j1; j < j2; j++)
						{
							Own(vOwners, Index(i, j), b);
						}
					}
				}
				foreach (double[] run in fixedRuns)
				{
					Mark(Array.BinarySearch(xs, run[0]), Array.BinarySearch(ys, run[1]), Array.BinarySearch(xs, run[2]), Array.BinarySearch(ys, run[3]), 1);
				}
			}

			/// <summary>
			/// The sorted distinct line coordinates: the given ones, the node centers, a line in each
			/// gap wider than twice the edge distance (placed by the routing style), and a frame line
			/// outside all of them. Centers and the gap lines are the preferred lines.
			/// </summary>
			private static double[] Lines(List<double> coordinates, List<double> centers, double frame, double distance, Shape2 style, out bool[] preferred)
			{
				SortedDictionary<double, bool> lines = new SortedDictionary<double, bool>();
				foreach (double c in coordinates)
				{
					lines[c] = false;
				}
				List<double> sorted = new List<double>(lines.Keys);
				for (int k = 1; k < sorted.Count; k++)
				{
					if (sorted[k] - sorted[k - 1] > 2.0 * distance)
					{
						lines[style == Shape2.Minimum ? sorted[k - 1] + distance : style == Shape2.Maximum ? sorted[k] - distance : (sorted[k] + sorted[k - 1]) / 2.0] = true;
					}
				}
				foreach (double c in centers)
				{
					lines[c] = true;
				}
				if (lines.Count > 0)
				{
					double min = double.MaxValue, max = double.MinValue;
					foreach (double c in lines.Keys)
					{
						min = Math.Min(min, c);
						max = Math.Max(max, c);
					}
					lines[min - frame] = false;
					lines[max + frame] = false;
				}
				double[] result = new double[lines.Count];
				preferred = new bool[lines.Count];
				int n = 0;
				foreach (KeyValuePair<double, bool> line in lines)
				{
					result[n] = line.Key;
					preferred[n++] = line.Value;
				}
				return result;
			}

			private static void Own(List<int>[] owners, int index, int box)
			{
				if (owners[index] == null)
				{
					owners[index] = new List<int>(1);
				}
				owners[index].Add(box);
			}

			private int Index(int i, int j)
			{
				return i * ny + j;
			}

			public double Span(Edge edge)
			{
				int s = boxOf[edge.Source], t = boxOf[edge.Target];
				return Math.Abs(xs[centerI[s]] - xs[centerI[t]]) + Math.Abs(ys[centerJ[s]] - ys[centerJ[t]]);
			}

			/// <summary>
			/// A grid edge is open unless it runs through a box other than the edge's own two; through
			/// its own boxes it may run only along their center lines, so routes leave a node straight
			/// from its center.
			/// </summary>
			private bool Open(List<int> owners, int s, int t, int line, bool horizontal)
			{
				if (owners == null)
				{
					return true;
				}
				foreach (int box in owners)
				{
					if (box != s && box != t)
					{
						return false;
					}
					if (line != (horizontal ? centerJ[box] : centerI[box]))
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// The cheapest route from the source's center to the target's center, as its corner
			/// points; a straight L when the grid holds none.
			/// </summary>
			public int[] Route(Edge edge)
			{
				int s = boxOf[edge.Source], t = boxOf[edge.Target];
				int start = Index(centerI[s], centerJ[s]);
				int goal = Index(centerI[t], centerJ[t]);
				double gx = xs[centerI[t]], gy = ys[centerJ[t]];
				Dictionary<int, SearchState> states = new Dictionary<int, SearchState>();
				GraphLayout.DoublePriorityQueue queue = new GraphLayout.DoublePriorityQueue(1024);
				for (int d = 0; d < 4; d++)
				{
					SearchState first = new SearchState { State = start * 4 + d };
					first.Handle = queue.Enqueue(Heuristic(start, gx, gy), first);
					states[first.State] = first;
				}
				SearchState found = null;
				while (!queue.IsEmpty())
				{
					GraphLayout.DoublePriorityQueue.HeapNode top = queue.Peek();
					queue.Remove(top);
					SearchState current = (SearchState)top.Value;
					current.Handle = null;
					int point = current.State / 4, dir = current.State % 4;
					if (point == goal)
					{
						found = current;
						break;
					}
					int i = point / ny, j = point % ny;
					for (int nd = 0; nd < 4; nd++)
					{
						if (point != start && nd == (dir ^ 1))
						{
							continue;
						}
						int ni = i, nj = j;
						List<int> owners;
						int occupied;
						double length;
						bool preferred;
						switch (nd)
						{
						case 0:
							if (++ni >= nx) continue;
							owners = hOwners[point];
							occupied = hOccupied[point];
							length = xs[ni] - xs[i];
							preferred = yPreferred[j];
							break;
						case 1:
							if (--ni < 0) continue;
							owners = hOwners[Index(ni, j)];
							occupied = hOccupied[Index(ni, j)];
							length = xs[i] - xs[ni];
							preferred = yPreferred[j];
							break;
						case 2:
							if (++nj >= ny) continue;
							owners = vOwners[point];
							occupied = vOccupied[point];
							length = ys[nj] - ys[j];
							preferred = xPreferred[i];
							break;
						default:
							if (--nj < 0) continue;
							owners = vOwners[Index(i, nj)];
							occupied = vOccupied[Index(i, nj)];
							length = ys[j] - ys[nj];
							preferred = xPreferred[i];
							break;
						}
						bool horizontal = nd < 2;
						if (!Open(owners, s, t, horizontal ? j : i, horizontal))
						{
							continue;
						}
						int next = Index(ni, nj);
						int through = horizontal ? vThrough[next] : hThrough[next];
						double cost = current.Cost + length * (preferred ? 1.0 : 1.0 + router.CenterToSpaceRatio) + occupied * length + through * crossCost;
						if (point != start && nd != dir)
						{
							cost += bendCost;
						}
						SearchState reached;
						if (states.TryGetValue(next * 4 + nd, out reached))
						{
							// A state taken off the queue is settled: the heuristic never
							// overestimates, so no later way to it is cheaper.
							if (cost >= reached.Cost || reached.Handle == null)
							{
								continue;
							}
							reached.Cost = cost;
							reached.Previous = current;
							queue.DecreasePriority(reached.Handle, cost + Heuristic(next, gx, gy));
						}
						else
						{
							reached = new SearchState { State = next * 4 + nd, Cost = cost, Previous = current };
							reached.Handle = queue.Enqueue(cost + Heuristic(next, gx, gy), reached);
							states[reached.State] = reached;
						}
					}
				}
				List<int> corners = new List<int>();
				if (found == null)
				{
					corners.Add(goal);
					if (centerI[t] != centerI[s] && centerJ[t] != centerJ[s])
					{
						corners.Add(Index(centerI[t], centerJ[s]));
					}
					if (start != goal)
					{
						corners.Add(start);
					}
				}
				else
				{
					for (SearchState state = found; state != null; state = state.Previous)
					{
						int point = state.State / 4;
						if (corners.Count >= 2 && Straight(corners[corners.Count - 2], corners[corners.Count - 1], point))
						{
							corners[corners.Count - 1] = point;
						}
						else if (corners.Count == 0 || corners[corners.Count - 1] != point)
						{
							corners.Add(point);
						}
					}
				}
				corners.Reverse();
				return corners.ToArray();
			}

			private bool Straight(int a, int b, int c)
			{
				return (a / ny == b / ny && b / ny == c / ny) || (a % ny == b % ny && b % ny == c % ny);
			}

			private double Heuristic(int point, double gx, double gy)
			{
				return Math.Abs(xs[point / ny] - gx) + Math.Abs(ys[point % ny] - gy);
			}

			/// <summary>
			/// Adds (delta 1) or takes away (-1) a route's runs from what the grid holds.
			/// </summary>
			public void Occupy(int[] corners, int delta)
			{
				for (int k = 1; k < corners.Length; k++)
				{
					Mark(corners[k - 1] / ny, corners[k - 1] % ny, corners[k] / ny, corners[k] % ny, delta);
				}
			}

			private void Mark(int i1, int j1, int i2, int j2, int delta)
			{
				if (i1 < 0 || j1 < 0 || i2 < 0 || j2 < 0)
				{
					return;
				}
				if (j1 == j2)
				{
					int from = Math.Min(i1, i2), to = Math.Max(i1, i2);
					for (int i = from; i < to; i++)
					{
						hOccupied[Index(i, j1)] += delta;
						if (i > from)
						{
							hThrough[Index(i, j1)] += delta;
						}
					}
				}
				else if (i1 == i2)
				{
					int from = Math.Min(j1, j2), to = Math.Max(j1, j2);
					for (int j = from; j < to; j++)
					{
						vOccupied[Index(i1, j)] += delta;
						if (j > from)
						{
							vThrough[Index(i1, j)] += delta;
						}
					}
				}
			}

			/// <summary>
			/// Sets the route on the edge: the inner corners become its bends, and its ends lie where
			/// the route leaves the node boxes (or at the centers with inner ports).
			/// </summary>
			public void Write(Edge edge, int[] corners)
			{
				ObjectLinkedList bends = new ObjectLinkedList();
				for (int k = 1; k < corners.Length - 1; k++)
				{
					bends.Add(new Point2(xs[corners[k] / ny], ys[corners[k] % ny]));
				}
				graph.SetPoints(edge, bends);
				if (router.InnerPorts || corners.Length < 2)
				{
					graph.SetSourcePointRel(edge, new Point2(0.0, 0.0));
					graph.SetTargetPointRel(edge, new Point2(0.0, 0.0));
					return;
				}
				graph.SetSourcePointRel(edge, Port(edge.Source, corners[0], corners[1]));
				graph.SetTargetPointRel(edge, Port(edge.Target, corners[corners.Length - 1], corners[corners.Length - 2]));
			}

			/// <summary>
			/// The point, relative to the node's center, where the run from its center towards the
			/// next corner crosses the node's border.
			/// </summary>
			private Point2 Port(Vertex node, int center, int toward)
			{
				double dx = xs[toward / ny] - xs[center / ny];
				double dy = ys[toward % ny] - ys[center % ny];
				double halfWidth = graph.GetWidth(node) / 2.0, halfHeight = graph.GetHeight(node) / 2.0;
				return new Point2(Math.Sign(dx) * Math.Min(Math.Abs(dx), halfWidth), Math.Sign(dy) * Math.Min(Math.Abs(dy), halfHeight));
			}
		}
	}
}
