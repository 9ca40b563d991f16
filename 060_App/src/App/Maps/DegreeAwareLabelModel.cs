/*
 * Positions a node label pushed away from the node's neighbours. The label starts centered on the
 * box and is shifted along the average direction from the neighbours' centers to the node's
 * center. The model keeps no parameters, so GetModelParameter and DefaultParameter return null and
 * GetCandidates offers exactly one position.
 */
using System;
using App.Geometry;
using GraphAlgorithms;

namespace App.Maps {
	internal class DegreeAwareLabelModel : IEdgeLabelModel {
		private LayoutGraph graph;

		private Vertex node;

		/// <summary>
		/// Guards GetPosition against re-entry; a nested call returns the plain centered position.
		/// </summary>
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
			double centeredX = nodeBox.X + (nodeBox.Width - labelSize.Width) / 2.0;
			double centeredY = nodeBox.Y + (nodeBox.Height - labelSize.Height) / 2.0;
			Vertex current = this.node;
			// The direction uses the node centers stored in the graph, not nodeBox; a null node or
			// one with no incident edges keeps the label centered.
			if (!this.isComputing && current != null && current.Degree > 0)
			{
				this.isComputing = true;
				try
				{
					double offsetX = 0.0;
					double offsetY = 0.0;
					IEdgeCursor cursor = current.EnumerateIncidentEdges();
					while (cursor.IsValid)
					{
						Edge edge = cursor.Edge;
						Vertex other = edge.GetOpposite(current);
						offsetX += this.graph.GetCenterX(current) - this.graph.GetCenterX(other);
						offsetY += this.graph.GetCenterY(current) - this.graph.GetCenterY(other);
						cursor.Advance();
					}
					offsetX /= current.Degree;
					offsetY /= current.Degree;
					// Example: node center (0,0) with one neighbour at (10,0) averages to (-10,0).
					// A 30 by 40 node has diagonal 50, so the offset is rescaled to length 60,
					// giving (-60,0) from the centered position. Neighbours that cancel out leave
					// the label centered.
					if (offsetX != 0.0 || offsetY != 0.0)
					{
						double offsetLength = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
						double diagonal = Math.Sqrt(this.graph.GetHeight(current) * this.graph.GetHeight(current) + this.graph.GetWidth(current) * this.graph.GetWidth(current));
						offsetX = offsetX * (diagonal + 10.0) / offsetLength;
						offsetY = offsetY * (diagonal + 10.0) / offsetLength;
						return new Point2(centeredX + offsetX, centeredY + offsetY);
					}
				}
				finally
				{
					this.isComputing = false;
				}
			}
			return new Point2(centeredX, centeredY);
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
