/*
 * Label holder whose LabelModel is typed IEdgeLabelModel, the model that works against a single
 * rectangle.
 */
namespace App.Maps
{
	internal interface ILabelHolder : ILabelBoxHolder
	{
		IEdgeLabelModel LabelModel
		{
			get;
		}
	}
}
