/*
 * Places a label at a fixed offset from the node box's top-left corner, ignoring the label's size;
 * the offset is an OffsetParameter holding dx and dy.
 */
using App.Geometry;
using GraphAlgorithms;

namespace App.Maps {
	internal class OffsetLabelModel : IEdgeLabelModel {
		/// <summary>
		/// Shared mutable default: DefaultParameter and GetCandidates hand out this instance, so
		/// SetOffset also changes parameters already given out.
		/// </summary>
		internal OffsetLabelModel.OffsetParameter offset = new OffsetLabelModel.OffsetParameter(-20.0, -20.0);

		public OffsetLabelModel()
		{
		}

		public virtual object DefaultParameter
		{
			get
			{
				return this.offset;
			}
		}

		public virtual Point2 GetPosition(Extent labelSize, IRectangle nodeBox, object parameter)
		{
			// A parameter that is not an OffsetParameter throws InvalidCastException.
			OffsetLabelModel.OffsetParameter offsetParameter = (OffsetLabelModel.OffsetParameter)parameter;
			return new Point2(nodeBox.X + offsetParameter.dx, nodeBox.Y + offsetParameter.dy);
		}

		public virtual ObjectLinkedList GetCandidates(ILabelHolder label, IRectangle nodeBox)
		{
			ObjectLinkedList candidates = new ObjectLinkedList();
			candidates.Add(new OwnedLabel(this.GetPosition(label.Box, nodeBox, this.offset), label.Box, this.offset, label));
			return candidates;
		}

		public virtual void SetOffset(double dx, double dy)
		{
			this.offset.Set(dx, dy);
		}

		public virtual object GetModelParameter(Rectangle2 labelBounds, IRectangle nodeBox)
		{
			// Inverse of GetPosition: a label at (30,15) on a node at (10,5) gives (20,10), which
			// GetPosition maps back to (30,15).
			return new OffsetLabelModel.OffsetParameter(labelBounds.Left - nodeBox.X, labelBounds.Top - nodeBox.Y);
		}

		public class OffsetParameter
		{
			internal double dx;

			internal double dy;

			public OffsetParameter()
			{
			}

			public OffsetParameter(double dx, double dy)
			{
				this.dx = dx;
				this.dy = dy;
			}

			public virtual Point2 Point
			{
				get
				{
					return new Point2(this.dx, this.dy);
				}
			}

			public virtual void Set(double dx, double dy)
			{
				this.dx = dx;
				this.dy = dy;
			}
		}
	}
}
