/*
 * Holds a label's absolute bounds as four doubles, plus a preferred placement packed into a signed
 * byte; the placement converts to and from LabelPlacement2 through that byte.
 */
using GraphLayout;
using App.Geometry;

namespace App.Maps
{
	internal class LabelCandidate2
	{
		private sbyte placementValue;

		private double locationX;

		private double locationY;

		private double sizeWidth;

		private double sizeHeight;

		public virtual Rectangle2 Bounds
		{
			get
			{
				// Returns a new rectangle built from the fields; the setter copies all four values
				// in.
				return new Rectangle2(locationX, locationY, sizeWidth, sizeHeight);
			}
			set
			{
				locationX = value.X;
				locationY = value.Y;
				sizeWidth = value.Width;
				sizeHeight = value.Height;
			}
		}

		public virtual double Height
		{
			get => sizeHeight;
		}

		public virtual double Width
		{
			get => sizeWidth;
		}

		public virtual double X
		{
			get => locationX;
		}

		public virtual double Y
		{
			get => locationY;
		}

		public virtual LabelPlacement2 PreferredPlacement
		{
			get
			{
				return (LabelPlacement2)placementValue;
			}
			set
			{
				placementValue = (sbyte)value;
			}
		}

		/// <summary>
		/// Defaults the preferred placement to All combined with AnySide.
		/// </summary>
		public LabelCandidate2(double width, double height)
			: this(width, height, LabelPlacement2.All | LabelPlacement2.AnySide)
		{
		}

		public LabelCandidate2(double width, double height, LabelPlacement2 preferredPlacement)
		{
			SetSize(width, height);
			PreferredPlacement = preferredPlacement;
		}

		public override string ToString()
		{
			return Bounds.ToString() + " " + GetPlacementName();
		}

		/// <summary>
		/// Only the exact values 0, 1, 2 and 4 have names; any combination of bits, such as a
		/// position plus a side flag, prints as ILLEGAL_PLACEMENT followed by the number.
		/// </summary>
		private string GetPlacementName()
		{
			return placementValue switch
			{
				0 => "PLACE_ANYWHERE", 
				1 => "PLACE_AT_SOURCE", 
				2 => "PLACE_AT_TARGET", 
				4 => "PLACE_AT_CENTER", 
				_ => "ILLEGAL_PLACEMENT: " + placementValue, 
			};
		}

		public virtual void SetSize(double width, double height)
		{
			sizeWidth = width;
			sizeHeight = height;
		}

		public virtual void SetPosition(double x, double y)
		{
			locationX = x;
			locationY = y;
		}
	}
}
