/*
 * Edge label holder whose LabelModel is typed INodeLabelModel, the model that takes a path with
 * source and target nodes, plus a preferred placement.
 */
namespace App.Maps
{
	internal interface IEdgeLabelHolder : ILabelBoxHolder
	{
		INodeLabelModel LabelModel
		{
			get;
		}
		LabelPlacement2 PreferredPlacement
		{
			get;
		}
	}
}
