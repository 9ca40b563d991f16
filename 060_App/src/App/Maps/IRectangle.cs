/*
 * Rectangle with X, Y, Width and Height doubles; since these have no setters, it changes only
 * through SetLocation and SetSize.
 */
namespace App.Maps
{
	internal interface IRectangle
	{
		double X
		{
			get;
		}
		
		double Y
		{
			get;
		}
		
		double Width
		{
			get;
		}
		
		double Height
		{
			get;
		}
		
		void SetLocation
			(double x,
			 double y);
		
		void SetSize
			(double width,
			 double height);
	}
}
