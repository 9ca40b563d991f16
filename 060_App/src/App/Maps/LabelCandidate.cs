/*
 * Holds one possible label placement: the edge label model and parameter that produce it, its box
 * and the node it relates to; only ModelParameter can change after construction.
 */
namespace App.Maps
{
	using App.Geometry;
	using GraphAlgorithms;

	internal class LabelCandidate : ILabelHolder
	{
		private IEdgeLabelModel labelModel;
		private object modelParameter;
		private Rectangle2 box;
		private Vertex node;

		public LabelCandidate(IEdgeLabelModel model, object param, Rectangle2 box, Vertex node)
		{
			labelModel = model;
			modelParameter = param;
			this.box = box;
			this.node = node;
		}

		public virtual Rectangle2 Box
		{
			get
			{
				return box;
			}
		}

		public virtual IEdgeLabelModel LabelModel
		{
			get
			{
				return labelModel;
			}
		}

		public virtual object ModelParameter
		{
			get
			{
				return modelParameter;
			}
			set
			{
				modelParameter = value;
			}
		}

		public virtual Vertex Node
		{
			get
			{
				return node;
			}
		}
	}
}
