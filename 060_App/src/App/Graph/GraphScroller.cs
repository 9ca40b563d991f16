/*
 * Stores one immutable view state, a centre point in graph coordinates plus a zoom percent, and
 * builds in-between states from a start and a finish. Centres are interpolated linearly by a
 * 0-to-1 position and truncated to integers. The constructor taking the visible rectangle also
 * decides whether the zoom change spreads across the whole move or happens near one end.
 */
using System;
using System.Drawing;

namespace App.Graph
{
	public class GraphScroller
	{
		private const float ZoomPhaseFraction = 0.2f;

		private readonly Point visibleCenterLocationGraphCoords;

		private readonly float zoomPercent;

		public GraphScroller(GraphScroller start, GraphScroller finish, float locationSequencePosition, float zoomSequencePosition)
		{
			Point visibleCenterLocationGraphCoords = start.VisibleCenterLocationGraphCoords;
			Point visibleCenterLocationGraphCoords2 = finish.VisibleCenterLocationGraphCoords;

			this.visibleCenterLocationGraphCoords = new Point(
				(int)((float)visibleCenterLocationGraphCoords.X + (float)(visibleCenterLocationGraphCoords2.X - visibleCenterLocationGraphCoords.X) * locationSequencePosition),
				(int)((float)visibleCenterLocationGraphCoords.Y + (float)(visibleCenterLocationGraphCoords2.Y - visibleCenterLocationGraphCoords.Y) * locationSequencePosition)
				);
			zoomPercent = start.ZoomPercent + (finish.ZoomPercent - start.ZoomPercent) * zoomSequencePosition;
		}

		public GraphScroller(Rectangle entityBounds, GraphScroller start, GraphScroller finish, float sequencePosition)
		{
			Point visibleCenterLocationGraphCoords = start.VisibleCenterLocationGraphCoords;
			Point visibleCenterLocationGraphCoords2 = finish.VisibleCenterLocationGraphCoords;

			this.visibleCenterLocationGraphCoords = new Point(
				(int)((float)visibleCenterLocationGraphCoords.X + (float)(visibleCenterLocationGraphCoords2.X - visibleCenterLocationGraphCoords.X) * sequencePosition),
				(int)((float)visibleCenterLocationGraphCoords.Y + (float)(visibleCenterLocationGraphCoords2.Y - visibleCenterLocationGraphCoords.Y) * sequencePosition)
				);

			// Gives the move size as a percentage of the visible width and height, in integer
			// arithmetic: 300 across a width of 1000 gives 30. Both width and height must be
			// nonzero.
			int specialWidth = Math.Abs((visibleCenterLocationGraphCoords2.X - visibleCenterLocationGraphCoords.X) * 100 / entityBounds.Width);
			int specialHeight = Math.Abs((visibleCenterLocationGraphCoords2.Y - visibleCenterLocationGraphCoords.Y) * 100 / entityBounds.Height);
			// A move averaging under 20 percent zooms linearly alongside the pan.
			if ((specialWidth + specialHeight) / 2 < 20)
			{
				zoomPercent = start.ZoomPercent + (finish.ZoomPercent - start.ZoomPercent) * sequencePosition;
			}
			else if (finish.ZoomPercent < start.ZoomPercent)
			{
				if (sequencePosition < GraphScroller.ZoomPhaseFraction)
				{
					// Zooming out finishes in the first fifth at five times the rate: at 0.1 the
					// zoom is halfway, and from 0.2 on it is final, so the pan happens zoomed out.
					zoomPercent = start.ZoomPercent + (finish.ZoomPercent - start.ZoomPercent) * 5f * sequencePosition;
				}
				else
				{
					zoomPercent = finish.ZoomPercent;
				}
			}
			else if (finish.ZoomPercent > start.ZoomPercent)
			{
				if (sequencePosition > 0.8f)
				{
					// Zooming in holds the start zoom until 0.8, then closes the gap in the last
					// fifth: at 0.9 it is halfway.
					zoomPercent = finish.ZoomPercent - (finish.ZoomPercent - start.ZoomPercent) * 5f * (1f - sequencePosition);
				}
				else
				{
					zoomPercent = start.ZoomPercent;
				}
			}
			else
			{
				zoomPercent = finish.ZoomPercent;
			}
		}

		public GraphScroller(Point visibleCenterLocationGraphCoords, float zoomPercent)
		{
			this.visibleCenterLocationGraphCoords = visibleCenterLocationGraphCoords;
			this.zoomPercent = zoomPercent;
		}

		public Point VisibleCenterLocationGraphCoords { get {return visibleCenterLocationGraphCoords;} }

		public float ZoomPercent { get {return zoomPercent;} }
	}
}
