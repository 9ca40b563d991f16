/*
 * Scrolls a GraphPanel to a target point and zoom, configured by a frame count and a frame
 * interval in milliseconds. It has events for start and finish and a RequestRepaint call.
 */
namespace  App.Graph
{
	using System;
	using System.Drawing;
	
	public interface IScrollAnimator
	{
		ZalriLio.DependencyViewer.Graph.GraphPanel GraphPanel
		{
			get; set;
		}

		int FrameCount
		{
			get; set;
		}
		
		int FrameIntervalMilliseconds
		{
			get; set;
		}
		event EventHandler ScrollStarted;
		event EventHandler ScrollFinished;
		void ScrollTo(Point target, float zoom);
		void RequestRepaint();
	}
}
