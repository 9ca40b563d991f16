/*
 * A label box as a Rectangle2, with a settable model parameter object.
 */
namespace App.Maps
{
	using App.Geometry;
	
	internal interface ILabelBoxHolder
	{
		Rectangle2 Box
		{
			get;
		}
		
		object ModelParameter
		{
			get; set;
		}
	}
}
