using System;
using System.Drawing;

public partial class StripeViewer
{
	/// <summary>
	/// Fit lays the stripes out as wide as the view; Limit uses the row length last set.
	/// </summary>
	enum MaximumRowLengthInBytes_Options
	{
		Fit,
		Limit
	}

	MaximumRowLengthInBytes_Options m_maximumRowLengthInBytes_limit;

	/// <summary>
	/// Stripe units per row: the set row length, or in fit mode as many units as the view's width
	/// holds at the current zoom, at least one.
	/// </summary>
	int WidthBytes
	{
		get
		{
			if (m_maximumRowLengthInBytes_limit == MaximumRowLengthInBytes_Options.Limit)
			{
				return m_maximumRowLengthInBytes;
			}
			float viewWidth = ClientSize.Width + 2 * offsetToCenter.X;
			return Math.Max(1, (int)(viewWidth / GetUnitWidth() / zoomFactor));
		}
	}
}
