using System;
using App.Geometry;
using GraphAlgorithms;

namespace App.Maps {
	/// <summary>
	/// Puts a node's label on the side facing away from its neighbours, using their average
	/// direction.
	/// </summary>
	internal class DegreeAwareLabelModel : IEdgeLabelModel {
		private LayoutGraph graph;

		private Vertex node;

		private bool isComputing;

		public DegreeAwareLabelModel(LayoutGraph g, Vertex n)
		{
			this.graph = g;
			this.node = n;
		}

		public virtual object DefaultParameter
		{
			get
			{
				return null;
			}
		}

		public virtual Point2 GetPosition(Extent labelSize, IRectangle nodeBox, object parameter)
		{
			double num = nodeBox.X + (nodeBox.Width - labelSize.Width) / 2.0;
			double num2 = nodeBox.Y + (nodeBox.Height - labelSize.Height) / 2.0;
			Vertex current = this.node;
			// The isComputing flag stops reentrant calls from recursing; a reentrant call, or a
			// node without edges, gets the centered position.
			if (!this.isComputing && current != null && current.Degree > 0)
			{
				this.isComputing = true;
				try
				{
					double num3 = 0.0;
					double num4 = 0.0;
					IEdgeCursor cursor = current.EnumerateIncidentEdges();
					while (cursor.IsValid)
					{
						Edge edge = cursor.Edge;
						Vertex other = edge.GetOpposite(current);
						// Sums the offsets from each neighbour toward this node, for example
						// neighbours at (-10,0) and (0,-10) around (0,0) give an average of (5,5).
						num3 += this.graph.GetCenterX(current) - this.graph.GetCenterX(other);
						num4 += this.graph.GetCenterY(current) - this.graph.GetCenterY(other);
						cursor.Advance();
					}
					num3 /= (double)current.Degree;
					num4 /= (double)current.Degree;
					// When the neighbours balance out exactly there is no direction, so the label
					// stays centered.
					if (num3 != 0.0 || num4 != 0.0)
					{
						double num5 = Math.Sqrt(num3 * num3 + num4 * num4);
						double num6 = Math.Sqrt(this.graph.GetHeight(current) * this.graph.GetHeight(current) + this.graph.GetWidth(current) * this.graph.GetWidth(current));
						// Rescales the direction to the node diagonal plus 10, so the label clears
						// the node box in every direction.
						num3 = num3 * (num6 + 10.0) / num5;
						num4 = num4 * (num6 + 10.0) / num5;
						return new Point2(num + num3, num2 + num4);
					}
				}
				finally
				{
					this.isComputing = false;
				}
			}
			return new Point2(num, num2);
		}

		public virtual object GetModelParameter(Rectangle2 labelBounds, IRectangle nodeBox)
		{
			return null;
		}

		public virtual ObjectLinkedList GetCandidates(ILabelHolder label, IRectangle nodeBox)
		{
			ObjectLinkedList candidates = new ObjectLinkedList();
			candidates.Add(new OwnedLabel(this.GetPosition(label.Box, nodeBox, null), label.Box, null, label));
			return candidates;
		}
	}
}
