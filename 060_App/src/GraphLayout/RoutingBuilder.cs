/*
 * Enlarges nodes so that their label boxes fit inside them, and later splits a node back into its
 * node and label regions. Build creates a SpacingRouter, measures how far each node's labels reach
 * past its rectangle, and has the router record margins and grow the node; the same margins are
 * also kept here per node. ComputeRegions reads those margins to cut a node's rectangle back into
 * the inner node box plus its label boxes. Release lets the router restore sizes and edge ends and
 * then drops it, so Build must run before Release.
 */
using Algorithms;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout
{
	internal class RoutingBuilder
	{
		private SpacingRouter router;

		/// <summary>
		/// Maps a node to its NodeMargins and is filled only for nodes whose labels reach outside
		/// them. It is kept after Release, so ComputeRegions still works then.
		/// </summary>
		private GraphAlgorithms.IMutableStore marginsMap;

		public virtual void Build(App.Maps.LayoutGraph layoutGraph, int spacing)
		{
			GraphAlgorithms.ITypedAccessor labelAccessor;
			this.router = new SpacingRouter(layoutGraph, spacing);
			// Without a label provider, no node gets margins and the router only holds its empty
			// maps.
			labelAccessor = layoutGraph.GetDataProvider(App.Maps.LabelLayoutKeys.NodeLabelLayoutKey);
			this.marginsMap = Algorithms.MapFactory.CreateDefaultNodeMap();
			if (labelAccessor != null)
			{
				GraphAlgorithms.INodeCursor nodeCursor = layoutGraph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					GraphAlgorithms.Vertex node;
					App.Geometry.Rectangle2 enclosing;
					node = nodeCursor.Node;
					enclosing = layoutGraph.GetRectangle(node);
					// Label bounds are stored relative to the node center (see OffsetBounds), and
					// enclosing grows to cover every label.
					App.Maps.LabelCandidate2[] labels = (App.Maps.LabelCandidate2[])labelAccessor.GetValue(nodeCursor.Node);
					if (labels != null && labels.Length > 0)
					{
						for (int i = 0; i < labels.Length; i++)
						{
							App.Maps.LabelCandidate2 label = labels[i];
							App.Geometry.Rectangle2 labelBounds =
								this.OffsetBounds(label.Bounds, layoutGraph.GetCenter(node));
							enclosing = this.Union(enclosing, labelBounds);
						}
					}
					App.Geometry.Rectangle2 nodeBounds;
					nodeBounds = layoutGraph.GetRectangle(node);
					// Nodes whose labels lie fully inside their rectangle get no margins.
					if (!nodeBounds.Equals(enclosing))
					{
						// Each value is how far enclosing reaches past one side of the node. The
						// value passed as right is measured on the low-X side and left on the
						// high-X side. Example: a node at X 10 with width 20 and a label spanning
						// X 4 to 34 gives right 6 and left 4.
						double top = nodeBounds.Y - enclosing.Y;
						double bottom = enclosing.Y + enclosing.Height - nodeBounds.Y - nodeBounds.Height;
						double right = nodeBounds.X - enclosing.X;
						double left = enclosing.X + enclosing.Width - nodeBounds.X - nodeBounds.Width;
						// CreateRoute also resizes the node in the layout graph so that it
						// includes the margins.
						SpacingRouter.NodeMargins margins =
							this.router.CreateRoute(node, top, bottom, right, left);
						this.marginsMap.SetObject(node, margins);
					}
					nodeCursor.Advance();
				}
			}
			return;
		}

		public virtual GraphAlgorithms.ObjectLinkedList ComputeRegions(App.Maps.LayoutGraph layoutGraph, GraphAlgorithms.Vertex node)
		{
			GraphAlgorithms.ObjectLinkedList regions = new GraphAlgorithms.ObjectLinkedList();
			GraphAlgorithms.ITypedAccessor labelAccessor = layoutGraph.GetDataProvider(App.Maps.LabelLayoutKeys.NodeLabelLayoutKey);
			App.Geometry.Rectangle2 nodeBounds = layoutGraph.GetRectangle(node);
			SpacingRouter.NodeMargins margins =
				this.marginsMap != null ? (SpacingRouter.NodeMargins)this.marginsMap.GetValue(node) : null;
			// With margins, the node rectangle is taken as already grown, so the margins are cut
			// off to get the inner box. Labels are then placed around that inner box's center.
			if (labelAccessor != null && margins != null)
			{
				double top = margins.TopMargin();
				double bottom = margins.BottomMargin();
				double right = margins.RightMargin();
				double left = margins.LeftMargin();
				App.Geometry.Rectangle2 innerBounds = new App.Geometry.Rectangle2(nodeBounds.X + right, nodeBounds.Y + top, nodeBounds.Width - right - left, nodeBounds.Height - top - bottom);
				regions.Add(innerBounds);
				App.Maps.LabelCandidate2[] labels = (App.Maps.LabelCandidate2[])labelAccessor.GetValue(node);
				if (labels != null && labels.Length > 0)
				{
					for (int i = 0; i < labels.Length; i++)
					{
						App.Maps.LabelCandidate2 label = labels[i];
						App.Geometry.Rectangle2 labelBounds = this.OffsetBounds(label.Bounds, GetCenter(innerBounds));
						regions.Add(labelBounds);
					}
				}
			}
			else
			{
				// Without a label provider or margins, the only region is the node rectangle as it
				// stands.
				regions.Add(nodeBounds);
			}
			return regions;
		}

		private App.Geometry.Point2 GetCenter(App.Geometry.Rectangle2 bounds)
		{
			return new App.Geometry.Point2(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height * 0.5);
		}

		/// <summary>
		/// Treats bounds.Left and bounds.Top as offsets from the given point and keeps the size.
		/// </summary>
		private App.Geometry.Rectangle2 OffsetBounds(App.Geometry.Rectangle2 bounds, App.Geometry.Point2 offset)
		{
			return new App.Geometry.Rectangle2(offset.XCoord + bounds.Left, offset.YCoord + bounds.Top, bounds.Width, bounds.Height);
		}

		public virtual void Release()
		{
			// ResolveRoutes must run before the router is dropped, because it restores the
			// original sizes and moves edge ends.
			if (this.router != null)
			{
				this.router.ResolveRoutes();
			}
			this.router = (SpacingRouter)null;
			return;
		}

		/// <summary>
		/// Returns the smallest axis-aligned box covering both rectangles; for example, (0,0,10,10)
		/// and (5,5,10,10) give (0,0,15,15).
		/// </summary>
		private App.Geometry.Rectangle2 Union(App.Geometry.Rectangle2 first, App.Geometry.Rectangle2 second)
		{
			double minX = System.Math.Min(first.X, second.X);
			double maxX = System.Math.Max(first.X + first.Width, second.X + second.Width);
			double minY = System.Math.Min(first.Y, second.Y);
			double maxY = System.Math.Max(first.Y + first.Height, second.Y + second.Height);
			return new App.Geometry.Rectangle2(minX, minY, maxX - minX, maxY - minY);
		}

		public RoutingBuilder()
		{
			this.router = (SpacingRouter)null;
			this.marginsMap = (GraphAlgorithms.IMutableStore)null;
			return;
		}
	}
}
