/*
 * Grows nodes by grid-aligned margins during layout and afterwards shrinks them back while keeping
 * edges attached. CreateRoute builds a NodeMargins, stores it in a node map published under
 * MinDistKey, and sets the node size to include the margins. ResolveRoutes first records, for
 * every edge, the direction of the first path step at each end and the absolute end points. It
 * then lets each NodeMargins restore its original size, shift its location and move the recorded
 * end points, and finally hands the maps back to the graph and removes the provider. The edge data
 * are recorded before any node moves, so the two loops in ResolveRoutes must keep that order.
 */
using App.Geometry;
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout
{
	internal class SpacingRouter
	{
		/// <summary>
		/// Assigned in the static constructor; the margins map is registered under this key as a
		/// data provider while routing runs.
		/// </summary>
		public static readonly string MinDistKey;

		private App.Maps.LayoutGraph graph;

		/// <summary>
		/// Grid unit that every margin is rounded up to. NodeMargins divides by it, so it must not
		/// be zero.
		/// </summary>
		private int gridSpacing;

		private GraphAlgorithms.IMutableStore marginsMap;

		/// <summary>
		/// These four edge maps are filled by ResolveRoutes and read by NodeMargins.ApplyMargins.
		/// </summary>
		private GraphAlgorithms.IMutablePropertyStore sourceDirections;

		private GraphAlgorithms.IMutablePropertyStore targetDirections;

		private GraphAlgorithms.IMutablePropertyStore sourcePoints;

		private GraphAlgorithms.IMutablePropertyStore targetPoints;

		public SpacingRouter(App.Maps.LayoutGraph layoutGraph, int spacing)
		{
			graph = layoutGraph;
			gridSpacing = spacing;
			sourceDirections = layoutGraph.CreateEdgeMap();
			targetDirections = layoutGraph.CreateEdgeMap();
			sourcePoints = layoutGraph.CreateEdgeMap();
			targetPoints = layoutGraph.CreateEdgeMap();
			marginsMap = layoutGraph.CreateNodeMap();
			// Publishing the map lets other code look up margins by node until ReleaseMaps removes
			// it.
			layoutGraph.SetDataProvider(SpacingRouter.MinDistKey, marginsMap);
			return;
		}

		public virtual SpacingRouter.NodeMargins CreateRoute(GraphAlgorithms.Vertex node, double top, double bottom, double right, double left)
		{
			SpacingRouter.NodeMargins margins;
			if (marginsMap == null)
			{
				return (SpacingRouter.NodeMargins)null;
			}
			// The constructor reads the node's current size as its original size, so it must run
			// before SetSize below enlarges the node.
			margins = new SpacingRouter.NodeMargins(this, node, top, bottom, right, left);
			marginsMap.SetObject((object)node, (object)margins);
			graph.SetSize(node, margins.ComputeBounds());
			return margins;
		}

		/// <summary>
		/// Called only at the end of ResolveRoutes; after it runs, MinDistKey no longer has a
		/// provider.
		/// </summary>
		private void ReleaseMaps()
		{
			graph.RegisterEdgeMap(sourceDirections);
			graph.RegisterEdgeMap(targetDirections);
			graph.RegisterEdgeMap(sourcePoints);
			graph.RegisterEdgeMap(targetPoints);
			graph.RemoveDataProvider(SpacingRouter.MinDistKey);
			graph.RegisterNodeMap(marginsMap);
			return;
		}

		/// <summary>
		/// Reads the first two points of the edge path, or of the reversed path for the target end,
		/// so the path must hold at least two points. Equal X means a vertical step, where growing
		/// Y is Down and otherwise Up; any other step is Right when X grows and otherwise Left.
		/// </summary>
		private Direction GetDirection(GraphAlgorithms.Edge edge, bool fromSource)
		{
			GraphAlgorithms.ObjectLinkedList points;
			App.Geometry.Point2 first;
			App.Geometry.Point2 second;
			points = graph.GetPathList(edge);
			if (!fromSource)
			{
				points.Reverse();
			}
			first = (App.Geometry.Point2)points.PopFirst();
			second = (App.Geometry.Point2)points.PopFirst();
			if (first.X == second.X)
			{
				if (first.Y < second.Y)
				{
					return Direction.Down;
				}
				return Direction.Up;
			}
			if (first.X < second.X)
			{
				return Direction.Right;
			}
			return Direction.Left;
		}

		public virtual void ResolveRoutes()
		{
			GraphAlgorithms.IEdgeCursor edgeCursor;
			GraphAlgorithms.INodeCursor nodeCursor;
			// Without a margins map, there is nothing to undo.
			if (marginsMap == null)
			{
				return;
			}
			edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				GraphAlgorithms.Edge edge;
				edge = ((GraphAlgorithms.Edge)edgeCursor.Edge);
				sourceDirections.SetObject((object)edge, (object)this.GetDirection(edge, true));
				targetDirections.SetObject((object)edge, (object)this.GetDirection(edge, false));
				sourcePoints.SetObject((object)edge, (object)this.graph.GetSourcePointAbs(edge));
				targetPoints.SetObject((object)edge, (object)this.graph.GetTargetPointAbs(edge));
				edgeCursor.Advance();
			}
			nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				GraphAlgorithms.Vertex node;
				SpacingRouter.NodeMargins margins;
				node = nodeCursor.Node;
				margins = (SpacingRouter.NodeMargins)marginsMap.GetValue((object)node);
				// Nodes without margins are left as they are.
				if (margins != null)
				{
					margins.ApplyMargins();
				}
				nodeCursor.Advance();
			}
			this.ReleaseMaps();
			return;
		}

		static SpacingRouter()
		{
			SpacingRouter.MinDistKey = "MIN_DIST_DP_KEY";
			return;
		}

		/// <summary>
		/// Margins for one node, stored by index 0 top, 1 bottom, 2 right and 3 left. Each one is a
		/// multiple of the router's grid spacing.
		/// </summary>
		public class NodeMargins
		{
			private const sbyte TopIndex = (sbyte)0;

			private const sbyte BottomIndex = (sbyte)1;

			private const sbyte RightIndex = (sbyte)2;

			private const sbyte LeftIndex = (sbyte)3;

			private GraphAlgorithms.Vertex node;

			private int[] margins;

			private App.Geometry.Extent originalSize;

			private readonly SpacingRouter router;

			public NodeMargins(SpacingRouter owner, GraphAlgorithms.Vertex vertex, double top, double bottom, double right, double left)
			{
				router = owner;
				node = vertex;
				margins = new int[4];
				// Inputs are rounded up and then clamped to non-negative integers, so 13.2 gives
				// 14 and -3 gives 0.
				int topSpace = System.Math.Max(0, (int)System.Math.Ceiling(top));
				int bottomSpace = System.Math.Max(0, (int)System.Math.Ceiling(bottom));
				int rightSpace = System.Math.Max(0, (int)System.Math.Ceiling(right));
				int leftSpace = System.Math.Max(0, (int)System.Math.Ceiling(left));
				// Pads each side up to the next multiple of gridSpacing.
				int topPad = (topSpace % router.gridSpacing == 0 ? 0 : router.gridSpacing - topSpace % router.gridSpacing);
				int bottomPad = (bottomSpace % router.gridSpacing == 0 ? 0 : router.gridSpacing - bottomSpace % router.gridSpacing);
				// If the two vertical margins add up to an odd number of grid units, one extra
				// unit goes to the side with the smaller pad, and to top on a tie. Example with
				// spacing 10: top 13.2 becomes 14 plus pad 6, and bottom 5 becomes 5 plus pad 5.
				// The total of 30 is 3 units, which is odd, and since 6 > 5 bottom gets 10 more,
				// giving top 20 and bottom 20.
				if ((topSpace + topPad + bottomSpace + bottomPad) / router.gridSpacing % 2 == 1)
				{
					if (topPad <= bottomPad)
					{
						topPad = topPad + router.gridSpacing;
					}
					else
					{
						bottomPad = bottomPad + router.gridSpacing;
					}
				}
				int rightPad = (rightSpace % router.gridSpacing == 0 ? 0 : router.gridSpacing - rightSpace % router.gridSpacing);
				int leftPad = (leftSpace % router.gridSpacing == 0 ? 0 : router.gridSpacing - leftSpace % router.gridSpacing);
				// Same rule for right and left, with right taking the extra unit on a tie.
				if ((rightSpace + rightPad + leftSpace + leftPad) / router.gridSpacing % 2 == 1)
				{
					if (rightPad <= leftPad)
					{
						rightPad = rightPad + router.gridSpacing;
					}
					else
					{
						leftPad = leftPad + router.gridSpacing;
					}
				}
				this.margins[0] = topSpace + topPad;
				this.margins[1] = bottomSpace + bottomPad;
				this.margins[2] = rightSpace + rightPad;
				this.margins[3] = leftSpace + leftPad;
				// Captured before CreateRoute enlarges the node; ApplyMargins restores this size.
				this.originalSize = this.router.graph.GetSize(vertex);
				return;
			}

			public virtual int TopMargin()
			{
				return this.margins[0];
			}

			public virtual int BottomMargin()
			{
				return this.margins[1];
			}

			public virtual int RightMargin()
			{
				return this.margins[2];
			}

			public virtual int LeftMargin()
			{
				return this.margins[3];
			}

			/// <summary>
			/// Height grows by the top and bottom margins and width by the right and left margins,
			/// added to the node's current size.
			/// </summary>
			public virtual App.Geometry.Extent ComputeBounds()
			{
				double width;
				double height;
				App.Maps.LayoutGraph layoutGraph;
				layoutGraph = (App.Maps.LayoutGraph)this.node.Graph;
				width = layoutGraph.GetWidth(this.node);
				height = layoutGraph.GetHeight(this.node);
				for (int i = 0; i < this.margins.Length; i++)
				{
					if (i == 0 || i == 1)
					{
						height = height + this.margins[i];
					}
					else
					{
						width = width + this.margins[i];
					}
				}
				return new App.Geometry.Extent(width, height);
			}

			/// <summary>
			/// Restores the original size and moves the stored location by the right margin in X
			/// and the top margin in Y.
			/// </summary>
			public virtual void ApplyMargins()
			{
				App.Geometry.Point2 position;
				App.Geometry.Point2 shifted;
				if (!HasMargin())
				{
					return;
				}
				position = this.router.graph.GetLocation(this.node);
				shifted = new App.Geometry.Point2(position.X + (double)this.RightMargin(), position.Y + (double)this.TopMargin());
				this.router.graph.SetSize(this.node, this.originalSize);
				this.router.graph.SetLocation(this.node, shifted);
				// For each in-edge, takes the point and direction recorded for the edge's source
				// end and moves the point by the margin that matches the direction. Up adds the
				// top margin to Y, Down subtracts the bottom margin, Left adds the right margin to
				// X and Right subtracts the left margin.
				GraphAlgorithms.IEdgeCursor inCursor = node.EnumerateInEdgeList();
				while (inCursor.IsValid)
				{
					GraphAlgorithms.Edge edge = inCursor.Edge;
					App.Geometry.Point2 point =
						(App.Geometry.Point2)this.router.sourcePoints.GetValue(edge);
					Direction direction = (Direction)this.router.sourceDirections.GetValue(edge);
					if (direction.IsSameAs(Direction.Up))
					{
						this.router.graph.SetSourcePointAbs(edge, new App.Geometry.Point2(point.X, point.Y + (double)this.TopMargin()));
					}
					else if (direction.IsSameAs(Direction.Down))
					{
						this.router.graph.SetSourcePointAbs(edge, new App.Geometry.Point2(point.X, point.Y - (double)this.BottomMargin()));
					}
					else if (direction.IsSameAs(Direction.Left))
					{
						this.router.graph.SetSourcePointAbs(edge, new App.Geometry.Point2(point.X + (double)this.RightMargin(), point.Y));
					}
					else if (direction.IsSameAs(Direction.Right))
					{
						this.router.graph.SetSourcePointAbs(edge, new App.Geometry.Point2(point.X - (double)this.LeftMargin(), point.Y));
					}
					inCursor.Advance();
				}
				// Out-edges get the same shift, using the recorded target point and target-end
				// direction.
				GraphAlgorithms.IEdgeCursor outCursor = node.EnumerateOutEdgeList();
				while (outCursor.IsValid)
				{
					GraphAlgorithms.Edge edge = outCursor.Edge;
					App.Geometry.Point2 point =
						(App.Geometry.Point2)this.router.targetPoints.GetValue(edge);
					Direction direction = (Direction)this.router.targetDirections.GetValue(edge);
					if (direction.IsSameAs(Direction.Up))
					{
						this.router.graph.SetTargetPointAbs(edge, new App.Geometry.Point2(point.X, point.Y + (double)this.TopMargin()));
					}
					else if (direction.IsSameAs(Direction.Down))
					{
						this.router.graph.SetTargetPointAbs(edge, new App.Geometry.Point2(point.X, point.Y - (double)this.BottomMargin()));
					}
					else if (direction.IsSameAs(Direction.Left))
					{
						this.router.graph.SetTargetPointAbs(edge, new App.Geometry.Point2(point.X + (double)this.RightMargin(), point.Y));
					}
					else if (direction.IsSameAs(Direction.Right))
					{
						this.router.graph.SetTargetPointAbs(edge, new App.Geometry.Point2(point.X - (double)this.LeftMargin(), point.Y));
					}
					outCursor.Advance();
				}
				return;
			}

			/// <summary>
			/// Returns the size captured in the constructor, not a position.
			/// </summary>
			public virtual App.Geometry.Extent OriginalPosition()
			{
				return this.originalSize;
			}

			/// <summary>
			/// True if any side has a positive margin; otherwise ApplyMargins leaves the node and
			/// its edges unchanged.
			/// </summary>
			public virtual bool HasMargin()
			{
				for (int i = 0; i < this.margins.Length; i++)
				{
					if (this.margins[i] > 0)
					{
						return true;
					}
				}
				return false;
			}
		}
	}
}
