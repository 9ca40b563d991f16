/*
 * Returns a double cost for a PlacedLabel.
 */
namespace App.Maps
{
	internal interface ILabelMeasurer
	{
		double GetCost
			(PlacedLabel label);
	}
}
