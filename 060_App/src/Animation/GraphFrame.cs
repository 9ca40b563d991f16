/*
 * Stores one picture of a graph's layout: node bounds and edge paths in hashtables keyed by node
 * or edge. Lists kept beside the tables let Nodes and Edges enumerate in the order items were
 * first added. The interpolating constructor builds an in-between frame from two frames. The Apply
 * methods write stored values onto the live nodes and edges. The Get methods fall back to the live
 * values when the frame holds none.
 */
using App.Graph;
using System;
using System.Collections;
using System.Drawing;

namespace Animation
{
	public class GraphFrame
	{
		private readonly IList edges;

		private readonly IDictionary edgePaths;

		private readonly IList nodes;

		private readonly IDictionary nodeBounds;

		private GraphScroller scrollerFrame;

		public ICollection Nodes => nodes;

		public ICollection Edges => edges;

		public GraphScroller ScrollerFrame
		{
			get
			{
				return scrollerFrame;
			}
			set
			{
				scrollerFrame = value;
			}
		}

		public GraphFrame()
		{
			nodes = new ArrayList();
			edges = new ArrayList();
			nodeBounds = new Hashtable();
			edgePaths = new Hashtable();
		}

		/// <summary>
		/// Each value is first + position × (final − first), truncated to int; for example, X going
		/// from 100 to 200 at position 0.25 gives 125. Only items in the first frame are included,
		/// and an item missing from the final frame takes its live bounds or path.
		/// </summary>
		public GraphFrame(GraphFrame firstFrame, GraphFrame finalFrame, float sequencePosition, bool includeEdges)
			: this()
		{
			foreach (INode node in firstFrame.Nodes)
			{
				Rectangle rectangle = firstFrame.GetNodeBounds(node);
				Rectangle rectangle2 = finalFrame.GetNodeBounds(node);
				SetNodeBounds(node, new Rectangle((int)((float)rectangle.X + sequencePosition * (float)(rectangle2.X - rectangle.X)), (int)((float)rectangle.Y + sequencePosition * (float)(rectangle2.Y - rectangle.Y)), (int)((float)rectangle.Width + sequencePosition * (float)(rectangle2.Width - rectangle.Width)), (int)((float)rectangle.Height + sequencePosition * (float)(rectangle2.Height - rectangle.Height))));
			}
			// Without edges the frame stores no paths, so ApplyEdgePath leaves every edge
			// unchanged.
			if (!includeEdges)
			{
				return;
			}
			foreach (IEdge edge in firstFrame.Edges)
			{
				Point[] path = firstFrame.GetEdgePath(edge);
				Point[] path2 = finalFrame.GetEdgePath(edge);
				// Two paths of different lengths are evened by repeating the last point of the
				// shorter one. A 2-point path set against a 4-point path becomes p0, p1, p1, p1,
				// so the extra bends grow out of the end point.
				if (path.Length > path2.Length)
				{
					path2 = PadPath(path2, path.Length);
				}
				else if (path2.Length > path.Length)
				{
					path = PadPath(path, path2.Length);
				}
				int length = path.Length;
				Point[] array = new Point[length];
				for (int i = 0; i < length; i++)
				{
					array[i] = new Point((int)((float)path[i].X + sequencePosition * (float)(path2[i].X - path[i].X)), (int)((float)path[i].Y + sequencePosition * (float)(path2[i].Y - path[i].Y)));
				}
				SetEdgePath(edge, array);
			}
		}

		public void SetNodeBounds(INode node, Rectangle bounds)
		{
			// The node joins the list only the first time, so setting it again replaces the bounds
			// without listing it twice.
			if (!nodeBounds.Contains(node))
			{
				nodes.Add(node);
			}
			nodeBounds[node] = bounds;
		}

		public void SetEdgePath(IEdge edge, Point[] path)
		{
			if (!edgePaths.Contains(edge))
			{
				edges.Add(edge);
			}
			edgePaths[edge] = path;
		}

		public void ApplyNodeBounds(INode node)
		{
			object obj = nodeBounds[node];
			if (obj != null)
			{
				Rectangle rectangle = (Rectangle)obj;
				node.Location = rectangle.Location;
				node.Size = rectangle.Size;
			}
		}

		public void ApplyEdgePath(IEdge edge)
		{
			// Nothing happens when the frame has no path for the edge. The edge is cast to
			// EdgeBase to set the path, so it must be one.
			object obj = edgePaths[edge];
			if (obj != null)
			{
				(edge as EdgeBase).SetPath(obj as Point[]);
			}
		}

		public Rectangle GetNodeBounds(INode node)
		{
			object obj = nodeBounds[node];
			if (obj != null)
			{
				return (Rectangle)obj;
			}
			return node.Bounds;
		}

		public Point[] GetEdgePath(IEdge edge)
		{
			if (edgePaths[edge] is Point[] result)
			{
				return result;
			}
			return edge.Path;
		}

		public bool HasNodeBounds(INode node)
		{
			return nodeBounds.Contains(node);
		}

		public bool HasEdgePath(IEdge edge)
		{
			return edgePaths.Contains(edge);
		}

		public Rectangle GetBoundingBox(bool selectedOnly)
		{
			// The extremes start inverted, so the first counted item sets all four of them.
			int left = int.MaxValue;
			int right = int.MinValue;
			int top = int.MaxValue;
			int bottom = int.MinValue;
			int count = 0;
			foreach (INode node in Nodes)
			{
				// Only visible nodes with stored bounds count, and with selectedOnly only selected
				// ones. Edges are filtered the same way.
				if (HasNodeBounds(node) && node.IsVisible && (!selectedOnly || node.IsSelected))
				{
					Rectangle rectangle = GetNodeBounds(node);
					if (rectangle.X < left)
					{
						left = rectangle.X;
					}
					if (rectangle.X + rectangle.Width > right)
					{
						right = rectangle.X + rectangle.Width;
					}
					if (rectangle.Y < top)
					{
						top = rectangle.Y;
					}
					if (rectangle.Y + rectangle.Height > bottom)
					{
						bottom = rectangle.Y + rectangle.Height;
					}
					count++;
				}
			}
			foreach (IEdge edge in Edges)
			{
				if (!HasEdgePath(edge) || !edge.IsVisible || (selectedOnly && !edge.IsSelected))
				{
					continue;
				}
				Point[] array = GetEdgePath(edge);
				foreach (Point point in array)
				{
					if (point.X < left)
					{
						left = point.X;
					}
					if (point.X > right)
					{
						right = point.X;
					}
					if (point.Y < top)
					{
						top = point.Y;
					}
					if (point.Y > bottom)
					{
						bottom = point.Y;
					}
				}
				count++;
			}
			// When nothing is selected, the box falls back to all visible items. If nothing is
			// visible at all, the result is an empty rectangle.
			if (count <= 0 && selectedOnly)
			{
				return GetBoundingBox(selectedOnly: false);
			}
			if (count <= 0)
			{
				return Rectangle.Empty;
			}
			// A node widens the box by its far sides and an edge by each path point. For example,
			// a node at (10,10) sized 20×20 and an edge point at (50,5) give (10,5) sized 40×25.
			return new Rectangle(left, top, right - left, bottom - top);
		}

		public Point GetOrigin()
		{
			return new Point(0, 0);
		}

		/// <summary>
		/// Needs a non-empty path and a target length larger than the path's own, or it throws.
		/// </summary>
		private static Point[] PadPath(Point[] path, int targetLength)
		{
			int length = path.Length;
			if (targetLength <= length)
			{
				throw new ArgumentOutOfRangeException("targetLength");
			}
			Point[] array = new Point[targetLength];
			Array.Copy(path, array, length);
			for (int i = length; i < targetLength; i++)
			{
				array[i] = path[length - 1];
			}
			return array;
		}
	}
}
