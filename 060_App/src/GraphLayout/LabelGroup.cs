using App.Geometry;
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// Groups the placement candidates of one edge label.
	/// </summary>
	internal class LabelGroup : RouteGroup
	{
		internal IEdgeLabelHolder labelHolder;

		public LabelGroup(int groupIndex, IEdgeLabelHolder holder) : base(groupIndex)
		{
			priority = 1;
			labelHolder = holder;
		}

		public override void Apply(LayoutGraph graph)
		{
			INodeLabelModel LabelModel = labelHolder.LabelModel;
			object ModelParameter = labelHolder.ModelParameter;
			Edge edge = graph.vmethod_54(labelHolder);
			// An active group holds only the label's current position; an inactive one holds every
			// candidate the model yields.
			if (Active)
			{
				if (LabelModel != null)
				{
					if (ModelParameter == null)
					{
						// A missing parameter falls back to the model default so ComputePosition
						// still gets a value.
						ModelParameter = LabelModel.DefaultParameter;
					}

					IPathLayout pathLayout = graph.imethod_6(edge);
					IRectangle sourceBounds = graph.imethod_5(edge.Source);
					IRectangle targetBounds = graph.imethod_5(edge.Target);
					Point2 location = LabelModel.ComputePosition(labelHolder.Box, pathLayout, sourceBounds, targetBounds, ModelParameter);
					EdgePlacedLabel label = new EdgePlacedLabel(location, labelHolder.Box, ModelParameter, labelHolder);
					items = new ObjectLinkedList();
					items.Add(label);
				}
			}
			else
			{
				items = LabelModel.FilterCandidates(labelHolder, graph.vmethod_50(edge), graph.vmethod_49(edge.Source), graph.vmethod_49(edge.Target));
			}
		}

		public override void Reset()
		{
			labelHolder.ModelParameter = labelHolder.LabelModel.DefaultParameter;
		}

		public override string ToString() => labelHolder.ToString();
	}
}
