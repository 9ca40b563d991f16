/*
 * Places the nodes of a layout graph on a circle around a center point. Apply takes the radius
 * from the farthest node center or from a set value and generates candidate points on a circle
 * widened by Gap. Each candidate is given to the node with the lowest distance-and-angle penalty
 * that has not been placed yet. Unless Frozen is set, nodes are then moved to their points, sorted
 * by angle and passed to a balloon layout with a fixed radius. ResultNodes keeps the placed nodes,
 * and an optional listener map has every placed node flagged true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Graph.Styling;
namespace GraphLayout
{
	
	internal class RadialLayouter : ILayoutStep
	{
		internal bool AutoRadius = true;

		/// <summary>
		/// When true, Apply still picks points and fills ResultNodes but leaves node positions
		/// unchanged.
		/// </summary>
		internal bool Frozen;

		internal double Gap;

		/// <summary>
		/// Radius Apply uses when AutoRadius is false; set through SetFallbackRadius.
		/// </summary>
		private double fallbackRadius;

		private IMutableStore listener;

		private Point2 center;

		private NodeList resultNodes;

		internal double CurrentRadius;

		[System.Runtime.CompilerServices.SpecialName]
		public virtual Point2 Center()
		{
			return this.center;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Center(Point2 value)
		{
			this.center = value;
		}

		internal virtual bool GetAutoRadius()
		{
			return this.AutoRadius;
		}

		internal virtual void SetAutoRadius(bool value)
		{
			this.AutoRadius = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Margin()
		{
			return this.Gap;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Margin(double value)
		{
			this.Gap = value;
		}

		internal virtual void SetFallbackRadius(double value)
		{
			this.fallbackRadius = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual NodeList ResultNodes()
		{
			return this.resultNodes;
		}

		private ObjectLinkedList CreateCandidatePoints(LayoutGraph graph, double radius, double centerX, double centerY)
		{
			ObjectLinkedList points = new ObjectLinkedList();
			points.Add(this.PointOnCircle(centerX, centerY, radius, 0, 0));
			Vertex[] nodes = graph.GetNodeArray();
			// Halves the angle step each round until i reaches twice the node count: first angle
			// 0, then π, then π/2 and 3π/2, then odd multiples of π/4, and so on. Three nodes give
			// i = 1, 2, 4, so 1+1+2+4 = 8 points.
			for (int i = 1; i < nodes.Length * 2; i <<= 1)
			{
				for (int j = 1; j < i * 2; j += 2)
				{
					Point2 point = this.PointOnCircle(centerX, centerY, radius, j, i);
					points.Add(point);
				}
			}
			return points;
		}

		private double AngleBetween(double originX, double originY, double firstX, double firstY, double secondX, double secondY)
		{
			double dx1 = firstX - originX;
			double dy1 = firstY - originY;
			double dx2 = secondX - originX;
			double dy2 = secondY - originY;
			double dot = dx1 * dx2 + dy1 * dy2;
			double lengthProduct = Math.Sqrt(dx1 * dx1 + dy1 * dy1) * Math.Sqrt(dx2 * dx2 + dy2 * dy2);
			// The angle is in 0..π and falls back to 0 when either vector has zero length, which
			// avoids dividing by zero.
			return (lengthProduct != 0.0) ? Math.Acos(dot / lengthProduct) : 0.0;
		}

		private Vertex FindClosestNode(Point2 point, LayoutGraph graph, Vertex[] nodes, IMutableStore assigned, double centerX, double centerY)
		{
			// All nodes are scored, placed or not, so Apply must still reject a result that is
			// already assigned.
			Vertex result = null;
			double bestPenalty = double.MaxValue;
			for (int i = 0; i < nodes.Length; i++)
			{
				Vertex node = nodes[i];
				double nodeX = graph.GetCenterX(node);
				double nodeY = graph.GetCenterY(node);
				// The angle is measured at the candidate point, between the direction to the node
				// and the direction to the center.
				double angle = this.AngleBetween(point.XCoord, point.YCoord, nodeX, nodeY, centerX, centerY);
				double penalty = this.Penalty(point.XCoord, point.YCoord, nodeX, nodeY, angle);
				if (penalty < bestPenalty)
				{
					bestPenalty = penalty;
					result = node;
				}
			}
			return result;
		}

		private double DistanceToNode(LayoutGraph graph, Vertex node, Point2 point)
		{
			return point.DistanceTo(graph.GetCenterX(node), graph.GetCenterY(node));
		}

		internal virtual double Penalty(double x1, double y1, double x2, double y2, double angle)
		{
			double distance = Point2.Distance(x1, y1, x2, y2);
			// Distance is scaled by 1 + (4·angle/π)^8: angle 0 keeps the distance, π/4 doubles it,
			// π/2 multiplies it by 257, so nodes lying off the line toward the center are strongly
			// avoided. A zero distance scores 0.
			return (distance != 0.0) ? (distance * (1.0 + Math.Pow(4.0 * angle / Math.PI, 8.0))) : distance;
		}

		private Point2 PointOnCircle(double centerX, double centerY, double radius, int numerator, int denominator)
		{
			double angle = (numerator != 0) ? (Math.PI * numerator / denominator) : 0.0;
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			return new Point2(centerX + cos * radius, centerY + sin * radius);
		}

		public virtual bool TryApply(LayoutGraph graph)
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Radius()
		{
			return this.CurrentRadius;
		}

		public RadialLayouter()
		{
			this.center = new Point2();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool Locked()
		{
			return this.Frozen;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Locked(bool value)
		{
			this.Frozen = value;
		}

		public virtual void Apply(LayoutGraph graph)
		{
			double centerX = this.center.X;
			double centerY = this.center.Y;
			if (this.AutoRadius)
			{
				// With AutoRadius, the radius reaches the node farthest from the center, so every
				// node lies inside the circle.
				this.CurrentRadius = this.MaxDistanceFromCenter(graph, centerX, centerY);
			}
			else
			{
				this.CurrentRadius = this.fallbackRadius;
			}
			// Candidates lie Gap beyond the radius.
			GraphAlgorithms.ICursor cursor = this.CreateCandidatePoints(graph, this.CurrentRadius + this.Gap, centerX, centerY).GetCursor();
			IMutableStore assigned = graph.CreateNodeMap();
			IMutableStore positions = graph.CreateNodeMap();
			Vertex[] nodes = graph.GetNodeArray();
			int placedCount = 0;
			this.resultNodes = new NodeList();
			IComparer comparer = new RadialLayouter.AngleComparer(positions);
			while (cursor.IsValid)
			{
				if (placedCount > nodes.Length)
				{
					break;
				}
				Point2 point = (Point2)cursor.Current;
				Vertex node = this.FindClosestNode(point, graph, nodes, assigned, centerX, centerY);
				// A point whose best node is already placed is skipped rather than offered to the
				// next best node, so some nodes can remain unplaced.
				if (node != null && !assigned.GetBoolValue(node))
				{
					positions.SetObject(node, point);
					this.resultNodes.Add(node);
					if (this.listener != null)
					{
						this.listener.SetBool(node, true);
					}
					placedCount++;
					assigned.SetBool(node, true);
				}
				cursor.Advance();
			}
			if (!this.Frozen && nodes.Length > 0)
			{
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex current = nodeCursor.Node;
					Point2 position = (Point2)positions.GetValue(current);
					if (position != null)
					{
						graph.SetCenter(current, position);
					}
					nodeCursor.Advance();
				}
				// Orders placed nodes by the Atan2 angle of their assigned points, taken around
				// the coordinate origin, in the range -π..π.
				this.resultNodes.SortWith(comparer);
				LayoutAlgorithmBase balloon = new LayoutAlgorithmBase();
				balloon.AutomaticRadius = false;
				// The balloon pass uses CurrentRadius without Gap.
				balloon.FixedRadius = this.CurrentRadius;
				Vertex first = this.resultNodes.GetFirstNode();
				// The start angle comes from the first node in sorted order, read after SetCenter
				// has moved the placed nodes.
				double startAngle = Math.Atan2(graph.GetY(first), graph.GetX(first));
				balloon.InitialAngle = startAngle;
				balloon.ApplyLayout(this.resultNodes.GetNodeCursor(), startAngle);
			}
			// Both maps are registered after use whether or not nodes were moved.
			graph.RegisterNodeMap(positions);
			graph.RegisterNodeMap(assigned);
		}

		/// <summary>
		/// Half of the largest distance between two node centers, comparing each pair once; 0 for
		/// fewer than two nodes.
		/// </summary>
		private double HalfMaxDistance(LayoutGraph graph)
		{
			double maxDistance = 0.0;
			Vertex[] nodes = graph.GetNodeArray();
			for (int i = 0; i < nodes.Length; i++)
			{
				Vertex node = nodes[i];
				Point2 point = graph.GetCenter(node);
				for (int j = i + 1; j < nodes.Length; j++)
				{
					Vertex other = nodes[j];
					maxDistance = Math.Max(maxDistance, this.DistanceToNode(graph, other, point));
				}
			}
			return maxDistance / 2.0;
		}

		private double MaxDistanceFromCenter(LayoutGraph graph, double centerX, double centerY)
		{
			// Starts at 0, so an empty graph yields radius 0.
			double maxDistance = 0.0;
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Point2 point = graph.GetCenter(cursor.Node);
				maxDistance = Math.Max(maxDistance, point.DistanceTo(centerX, centerY));
				cursor.Advance();
			}
			return maxDistance;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Listener(IMutableStore store)
		{
			this.listener = store;
		}

		private sealed class AngleComparer : IComparer
		{
			private readonly IMutableStore positions;

			public AngleComparer(IMutableStore positions)
			{
				this.positions = positions;
			}

			int IComparer.Compare(object x, object y)
			{
				// Both nodes must have a stored position; only placed nodes appear in the sorted
				// list.
				Point2 first = (Point2)this.positions.GetValue(x);
				Point2 second = (Point2)this.positions.GetValue(y);
				double firstAngle = Math.Atan2(first.YCoord, first.XCoord);
				double secondAngle = Math.Atan2(second.YCoord, second.XCoord);
				if (firstAngle > secondAngle)
				{
					return 1;
				}
				if (firstAngle < secondAngle)
				{
					return -1;
				}
				return 0;
			}
		}
	}
}
