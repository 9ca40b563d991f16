/*
 * Candidate group for a single edge label. When the group is active, Apply fills the inherited
 * items list with the one label at its current model position. When it is not active, Apply fills
 * the list with the candidates the label model allows. Reset returns the label to its model's
 * default parameter.
 */
using App.Geometry;
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class LabelGroup : RouteGroup
	{
		internal IEdgeLabelHolder labelHolder;

		public LabelGroup(int groupIndex, IEdgeLabelHolder holder) : base(groupIndex)
		{
			// Priority 1, compared with the base default of 0.
			priority = 1;
			labelHolder = holder;
		}

		public override void Apply(LayoutGraph graph)
		{
			INodeLabelModel LabelModel = labelHolder.LabelModel;
			object ModelParameter = labelHolder.ModelParameter;
			Edge edge = graph.GetEdgeOfLabel(labelHolder);
			if (Active)
			{
				// With no model, an active group leaves items as they were.
				if (LabelModel != null)
				{
					// The default is used only in this local copy; the holder's stored parameter
					// is not changed here.
					if (ModelParameter == null)
					{
						ModelParameter = LabelModel.DefaultParameter;
					}

					IPathLayout pathLayout = graph.GetEdgeLayout(edge);
					IRectangle sourceBounds = graph.GetNodeLayout(edge.Source);
					IRectangle targetBounds = graph.GetNodeLayout(edge.Target);
					Point2 location = LabelModel.ComputePosition(labelHolder.Box, pathLayout, sourceBounds, targetBounds, ModelParameter);
					EdgePlacedLabel label = new EdgePlacedLabel(location, labelHolder.Box, ModelParameter, labelHolder);
					items = new ObjectLinkedList();
					items.Add(label);
				}
			}
			else
			{
				items = LabelModel.FilterCandidates(labelHolder, graph.GetEdgeLayout(edge), graph.GetNodeLayout(edge.Source), graph.GetNodeLayout(edge.Target));
			}
		}

		public override void Reset()
		{
			labelHolder.ModelParameter = labelHolder.LabelModel.DefaultParameter;
		}

		public override string ToString() => labelHolder.ToString();
	}
}
