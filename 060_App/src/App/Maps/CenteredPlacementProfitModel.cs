/*
 * Scores how close a placed edge label sits to its preferred spot along the edge, with 1.0 for an
 * exact match; labels owned by an ILabelHolder score 1.0, and any other owner must be an
 * IEdgeLabelHolder or the cast fails.
 */
using GraphLayout;
using App.Geometry;
using Algorithms;

namespace App.Maps
{
	internal class CenteredPlacementProfitModel : ILabelMeasurer
	{
		public virtual double GetCost(PlacedLabel lmp)
		{
			object owner = lmp.Owner;
			if (owner is ILabelHolder)
			{
				return 1.0;
			}
			IEdgeLabelHolder labelHolder = (IEdgeLabelHolder)owner;
			int lp = (sbyte)labelHolder.PreferredPlacement;
			INodeLabelModel labelModel = labelHolder.LabelModel;
			double ratio = 0.0;
			double preferredRatio = 0.5;
			// The low three bits pick source, target or center; any other value keeps the center
			// ratio 0.5.
			switch (lp & 7)
			{
			case 1:
				preferredRatio = 0.0;
				break;
			case 2:
				preferredRatio = 1.0;
				break;
			case 4:
				preferredRatio = 0.5;
				break;
			}
			if (labelModel is SegmentLabelModel)
			{
				object parameter = lmp.Parameter;
				ratio = ((SegmentLabelModel.SegmentLabelParameter)parameter).AbsRatio;
			}
			if (labelModel is PlacementLabelModel)
			{
				object parameter2 = lmp.Parameter;
				int position = UtilityHelpers.ConvertToInt32((System.IConvertible)parameter2);
				switch (position)
				{
				case 1:
				case 8:
				case 64:
					ratio = 0.05;
					break;
				case 2:
				case 16:
				case 128:
					ratio = 0.5;
					break;
				case 4:
				case 32:
				case 256:
					ratio = 0.95;
					break;
				}
			}
			// For example, a preferred ratio of 0.0 and a ratio of 0.95 give 1 - 1.9 = -0.9.
			return 1.0 - System.Math.Abs((preferredRatio - ratio) * 2.0);
		}
	}
}
