/*
 * Moves the graph panel's view from its current centre and zoom to a target through precomputed
 * frames, one per timer tick. ScrollTo builds the frame list and starts a one-shot timer. Each
 * tick reposts itself to the panel's UI thread, applies a frame, repaints at once and restarts the
 * timer, until the list empties or repaintRequested is set. Shared state is touched only under
 * syncRoot.
 */
using System;
using System.Drawing;

namespace App.Graph
{
	/// <summary>
	/// Animates the view towards a target location and zoom.
	/// </summary>
	internal class AnimatedViewUpdater : ScrollAnimator
	{
		private ViewFrameCollection pendingFrames;

		/// <summary>
		/// With lastZoomPercent, this is the view recorded after the previous tick; frames are
		/// applied only while the panel still shows it.
		/// </summary>
		private Point lastCenter;

		private float lastZoomPercent;

		private readonly System.Timers.Timer frameTimer;

		private readonly object syncRoot = new object();

		private bool finished = true;

		/// <summary>
		/// Gets or sets the frame interval, in milliseconds.
		/// </summary>
		public override int FrameIntervalMilliseconds {
			get {return base.FrameIntervalMilliseconds;}
			set {
				base.FrameIntervalMilliseconds = value;
				if (frameTimer != null) {
					frameTimer.Interval = value;
				}
			}
		}

		public AnimatedViewUpdater()
		{
			frameTimer = new System.Timers.Timer();
			frameTimer.Interval = FrameIntervalMilliseconds;
			frameTimer.Enabled = false;
			frameTimer.AutoReset = false;
			frameTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnFrameTimerElapsed);	// Don't unhook as there's no Dispose()
		}

		public override void ScrollTo(Point target, float zoomPercent)
		{
			lock (syncRoot) {
				GraphScroller start = new GraphScroller(GraphPanel.VisibleCenterLocationGraphCoords, GraphPanel.ZoomPercent);
				GraphScroller finish = new GraphScroller(target, zoomPercent);
				double phaseRange = 3.1415926535897931;
				double phaseOffset = -3.1415926535897931 / 2.0;
				ViewFrameCollection frames = new ViewFrameCollection();
				Rectangle entityBounds = GraphPanel.GetCanvasVisibleRect();
				for (int i = 1; i < FrameCount; i++) {
					// The eased position is (sin(-π/2 + π·i/N) + 1) / 2 with N = FrameCount; for N
					// 4 the frames sit at 0.146, 0.5 and 0.854, then the exact finish follows.
					frames.Add(new GraphScroller(entityBounds, start, finish, (float)((Math.Sin(phaseOffset + phaseRange * (double)i / (double)FrameCount) + 1.0) / 2.0)));
				}
				frames.Add(finish);
				pendingFrames = frames;
				// Unless the panel happens to show exactly this view, the first tick applies no
				// frame; it only records the current view and repaints.
				lastCenter = new Point(-1, -1);
				lastZoomPercent = -1f;
				repaintRequested = false;
				finished = false;
				OnScrollStarted();
				frameTimer.Start();
			}
		}

		protected virtual void OnFrameTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			frameTimer.Stop();
			if (GraphPanel.InvokeRequired) {
				GraphPanel.BeginInvoke(new System.Timers.ElapsedEventHandler(OnFrameTimerElapsed), new object[] {
					sender,
					e
				});
				return;
			}
			bool restartTimer = true;
			lock (syncRoot) {
				if (!finished) {
					if (pendingFrames != null && pendingFrames.Count > 0) {
						if (!repaintRequested) {
							// This normally applies one frame per tick, since each frame changes
							// the view. A frame equal to the current view lets the next one apply
							// too, and a view moved elsewhere since the last tick skips
							// application for that tick.
							while (pendingFrames.Count > 0 && !(lastCenter != GraphPanel.VisibleCenterLocationGraphCoords) && lastZoomPercent == GraphPanel.ZoomPercent)
							{
								GraphScroller frame = pendingFrames[0];

								pendingFrames.RemoveAt(0);
								GraphPanel.VisibleCenterLocationGraphCoords = frame.VisibleCenterLocationGraphCoords;
								try {
									GraphPanel.ZoomPercent = frame.ZoomPercent;
								} catch (ArgumentOutOfRangeException) { }
							}
							lastCenter = GraphPanel.VisibleCenterLocationGraphCoords;
							lastZoomPercent = GraphPanel.ZoomPercent;
							GraphPanel.Canvas.Invalidate();
							GraphPanel.Canvas.Update();
						}
						if (repaintRequested || pendingFrames.Count == 0) {
							restartTimer = false;
							finished = true;
							pendingFrames = null;
							OnScrollFinished();
						}
					} else {
						restartTimer = false;
					}
				} else {
					restartTimer = false;
				}
			}
			if (restartTimer)
			{
				frameTimer.Start();
			}
		}
	}
}
