/*
 * Jumps straight to the target centre and zoom between the scroll started and finished
 * notifications; an out-of-range zoom is ignored and a null panel does nothing.
 */
using System;
using System.Drawing;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class ImmediateViewUpdater : ScrollAnimator
	{
		public override void ScrollTo(Point target, float zoomPercent)
		{
			GraphPanel graphPanel = GraphPanel;

			if (graphPanel != null)
			{
				OnScrollStarted();
				graphPanel.VisibleCenterLocationGraphCoords = target;
				try
				{
					graphPanel.ZoomPercent = zoomPercent;
				}
				catch (ArgumentOutOfRangeException)
				{ }
				OnScrollFinished();
			}
		}
	}
}
