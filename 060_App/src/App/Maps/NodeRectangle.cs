/*
 * Mutable rectangle given by its top-left corner and size; the parameterless constructor leaves
 * all four values at zero, and the copy constructor takes another rectangle's four values.
 */
namespace App.Maps
{
	using App.Geometry;

	internal class NodeRectangle : IRectangle
	{
		private double x;
		private double y;
		private double width;
		private double height;

		public NodeRectangle()
		{
		}

		public NodeRectangle(IRectangle layout) : this(layout.X, layout.Y, layout.Width, layout.Height)
		{
		}

		public NodeRectangle(double x, double y, double width, double height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public NodeRectangle(Point2 location, Extent size) : this(location.XCoord, location.YCoord, size.widthValue, size.heightValue)
		{
		}

		public virtual void SetLocation(double newX, double newY)
		{
			x = newX;
			y = newY;
		}

		/// <summary>
		/// Uses the current size, so set the size first: width 10 and height 4 centred at (20, 10)
		/// put the corner at (15, 8).
		/// </summary>
		public virtual void SetCenter(double centerX, double centerY)
		{
			x = centerX - width / 2.0;
			y = centerY - height / 2.0;
		}

		public virtual void SetSize(double newWidth, double newHeight)
		{
			width = newWidth;
			height = newHeight;
		}

		public virtual double Height
		{
			get
			{
				return height;
			}
		}

		public virtual double Width
		{
			get
			{
				return width;
			}
		}

		public virtual double X
		{
			get
			{
				return x;
			}
		}

		public virtual double Y
		{
			get
			{
				return y;
			}
		}
	}
}
