/*
 * Pulls the end points of edge paths back inside the boxes of their end nodes. Apply visits every
 * node and each edge that the node's incident-edge cursor yields. At the edge's source node it
 * checks the path's first point, and at the target node it checks the last point. Any such point
 * outside that node's layout rectangle is moved by ClampToBounds, and the path is then written
 * back with SetPath.
 */
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using Geometry;
namespace OrthogonalRouting
{
	internal class EndpointClamper : LayoutStageBase
	{
		public override bool TryApply(LayoutGraph graph)
		{
			ILayoutStep coreLayouter = this.CoreLayouter;
			// With no core layouter set, the step reports that it can run.
			if (coreLayouter != null)
			{
				return coreLayouter.TryApply(graph);
			}
			return true;
		}

		public override void Apply(LayoutGraph graph)
		{
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				IEdgeCursor edges = node.EnumerateIncidentEdges();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					ObjectLinkedList path = graph.GetPathList(edge);
					if (edge.Source == node)
					{
						ChainLink firstCell = path.GetCellAt(0);
						Point2 firstPoint = (Point2)firstCell.Info;
						IRectangle sourceBox = graph.GetNodeLayout(node);
						// The bounds are inclusive: a point lying exactly on the rectangle's
						// border is left as it is.
						if (firstPoint.YCoord < sourceBox.Y || firstPoint.YCoord > sourceBox.Y + sourceBox.Height || firstPoint.XCoord < sourceBox.X || firstPoint.XCoord > sourceBox.X + sourceBox.Width)
						{
							this.ClampToBounds(sourceBox, firstCell);
						}
					}
					if (edge.Target == node)
					{
						ChainLink lastCell = path.GetCellAt(path.Count - 1);
						Point2 lastPoint = (Point2)lastCell.Info;
						IRectangle targetBox = graph.GetNodeLayout(node);
						if (lastPoint.YCoord < targetBox.Y || lastPoint.YCoord > targetBox.Y + targetBox.Height || lastPoint.XCoord < targetBox.X || lastPoint.XCoord > targetBox.X + targetBox.Width)
						{
							this.ClampToBounds(targetBox, lastCell);
						}
					}
					// The path is written back on every visit, even when no point moved.
					graph.SetPath(edge, path);
					edges.Advance();
				}
				nodes.Advance();
			}
		}

		/// <summary>
		/// Clamps each axis on its own, and each check sees the point as already changed by the
		/// check before it. Example: with a box at X 0, Y 0, width 10, height 10, the point (15,
		/// -3) first becomes (15, 0) and then (10, 0), a corner of the box.
		/// </summary>
		private void ClampToBounds(IRectangle bounds, ChainLink cell)
		{
			Point2 point = (Point2)cell.Info;
			if (point.YCoord < bounds.Y)
			{
				point = new Point2(point.XCoord, bounds.Y);
				cell.Info = point;
			}
			if (point.XCoord < bounds.X)
			{
				point = new Point2(bounds.X, point.YCoord);
				cell.Info = point;
			}
			if (point.YCoord > bounds.Y + bounds.Height)
			{
				point = new Point2(point.XCoord, bounds.Y + bounds.Height);
				cell.Info = point;
			}
			if (point.XCoord > bounds.X + bounds.Width)
			{
				point = new Point2(bounds.X + bounds.Width, point.YCoord);
				cell.Info = point;
			}
		}
	}
}
