/*
 * Plays a queue of graph frames on a one-shot timer in three phases: an edge fade-out, a
 * transition that applies one frame per tick and moves the zoom and scroll to follow it, and an
 * edge fade-in. Start loads the queue, resets the state and starts the timer. Each tick moves onto
 * the panel's UI thread, advances one step under the lock and repaints the canvas. The tick
 * restarts the timer until the fade-in ends, then raises AnimationFinished. When edges are not
 * animated, they fade out, stay hidden while the nodes move and fade back in at their final paths.
 */
using System;
using System.Collections;
using System.Timers;
using ZalriLio.DependencyViewer.Graph;
using ZalriLio.Util;
using App.Graph;

namespace Animation
{
	internal class GraphAnimator : IDisposable, IAnimation
	{
		private enum AnimationPhase
		{
			FadeOut,
			Transition,
			FadeIn
		}

		private readonly object syncRoot = new object();

		private static readonly object AnimationStartedKey;

		private static readonly object AnimationFinishedKey;

		private bool animateEdges;

		private bool isDisposed;

		private bool enabled = true;

		private readonly EventHandlerSet eventHandlers = EventHandlerSet.Synchronized(new EventHandlerSet());

		private int frameIntervalMillis = 20;

		/// <summary>
		/// The final frame's edges, kept for the fade-in and cleared once alpha is back at 255.
		/// </summary>
		private ICollection fadingInEdges;

		private bool isFirstTransitionFrame;

		private bool isFinished = true;

		private FrameQueue frames;

		private bool isStopped;

		/// <summary>
		/// Relative alpha for fading edges, moved by 26 per tick and clamped to 0..255. A full fade
		/// therefore takes 10 ticks: 255, 229, and so on down to 21, then 0.
		/// </summary>
		private int edgeAlpha = 255;

		private readonly GraphPanel graphPanel;

		private readonly EventHandler scrollFinishedHandler;

		private AnimationPhase phase;

		private readonly System.Timers.Timer frameTimer;

		public virtual event EventHandler AnimationStarted
		{
			add
			{
				eventHandlers.AddHandler(AnimationStartedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(AnimationStartedKey, value);
			}
		}

		public virtual event EventHandler AnimationFinished
		{
			add
			{
				eventHandlers.AddHandler(AnimationFinishedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(AnimationFinishedKey, value);
			}
		}

		public bool Enabled => enabled;

		public int FrameIntervalMillis
		{
			get
			{
				CheckNotDisposed();
				return frameIntervalMillis;
			}
			set
			{
				CheckNotDisposed();
				if (value < 20)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				frameIntervalMillis = value;
				if (frameTimer != null)
				{
					frameTimer.Interval = value;
				}
			}
		}

		internal GraphAnimator(GraphPanel owner)
		{
			graphPanel = owner;
			scrollFinishedHandler = GraphPanel_ScrollFinished;
			frameTimer = new System.Timers.Timer();
			// Assigning through the property also copies the default 20 ms into the timer's
			// interval.
			FrameIntervalMillis = frameIntervalMillis;
			frameTimer.Enabled = false;
			// With AutoReset off, the timer fires once per start. The tick handler restarts it
			// only when another step is due, so ticks never overlap.
			frameTimer.AutoReset = false;
			frameTimer.Elapsed += FrameTimer_Elapsed;
		}

		public void Start(FrameQueue frameQueue, bool animateEdges)
		{
			CheckNotDisposed();
			lock (syncRoot)
			{
				// When animation is disabled, only the last frame is kept and edges count as
				// animated. The ticks then skip both fades and apply the final layout, edge paths
				// included, in a single transition step.
				if (!Enabled)
				{
					animateEdges = true;
					while (frameQueue.Count > 1)
					{
						frameQueue.RemoveAt(0);
					}
				}
				frames = frameQueue;
				this.animateEdges = animateEdges;
				isFirstTransitionFrame = true;
				phase = AnimationPhase.FadeOut;
				edgeAlpha = 255;
				isFinished = false;
				isStopped = false;
				OnAnimationStarted();
				frameTimer.Start();
			}
		}

		public void Stop()
		{
			// Only stops the zoom and the visible center from following later frames; the frames
			// still play to the end.
			isStopped = true;
		}

		public void Dispose()
		{
			Dispose(disposing: true);
		}

		protected virtual void OnAnimationStarted()
		{
			eventHandlers.Fire(AnimationStartedKey, this, EventArgs.Empty);
		}

		protected virtual void OnAnimationFinished()
		{
			eventHandlers.Fire(AnimationFinishedKey, this, EventArgs.Empty);
		}

		private void CheckNotDisposed()
		{
			if (isDisposed)
			{
				throw new ObjectDisposedException("DefaultAnimator");
			}
		}

		/// <summary>
		/// Unsubscribes itself so it runs once, then resumes the frame ticks.
		/// </summary>
		private void GraphPanel_ScrollFinished(object sender, EventArgs e)
		{
			graphPanel.ScrollFinished -= scrollFinishedHandler;
			frameTimer.Start();
		}

		private void FrameTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The timer is disabled first so it cannot fire again while this tick runs.
			frameTimer.Enabled = false;
			// System.Timers.Timer raises Elapsed on a pool thread. The call is posted back to the
			// panel's UI thread because the step changes controls.
			if (graphPanel.InvokeRequired)
			{
				graphPanel.BeginInvoke(new ElapsedEventHandler(FrameTimer_Elapsed), new object[2] { sender, e });
				return;
			}
			bool continueAnimation = true;
			lock (syncRoot)
			{
				if (!isFinished)
				{
					switch (phase)
					{
					case AnimationPhase.FadeOut:
					{
						// Only un-animated edges fade. The last frame's edges lose 26 alpha per
						// tick, and the phase moves on once they reach 0.
						if (!animateEdges && edgeAlpha > 0)
						{
							if (edgeAlpha > 0)
							{
								edgeAlpha = Math.Max(0, edgeAlpha - 26);
								foreach (IEdge edge in frames[frames.Count - 1].Edges)
								{
									edge.RelativeAlpha = edgeAlpha;
								}
								if (edgeAlpha <= 0)
								{
									phase = AnimationPhase.Transition;
								}
							}
						}
						else
						{
							phase = AnimationPhase.Transition;
						}
						break;
					}
					case AnimationPhase.Transition:
						if (frames != null && frames.Count > 0)
						{
							if (isFirstTransitionFrame)
							{
								// Un-animated edges are hidden for the whole transition, so only
								// the nodes are seen moving.
								if (!animateEdges)
								{
									foreach (IEdge hiddenEdge in frames[frames.Count - 1].Edges)
									{
										hiddenEdge.IsVisible = false;
									}
								}
								isFirstTransitionFrame = false;
							}
							// Frames are consumed from the front. Taking the last one switches to
							// FadeIn and keeps that frame's edges for the fade.
							GraphFrame frame = frames[0];
							frames.RemoveAt(0);
							if (frames.Count == 0)
							{
								frames = null;
								phase = AnimationPhase.FadeIn;
								fadingInEdges = frame.Edges;
							}
							foreach (INode node in frame.Nodes)
							{
								frame.ApplyNodeBounds(node);
							}
							// Animated edges take each frame's path. Otherwise only the last
							// frame's paths are applied.
							if (animateEdges || frames == null)
							{
								foreach (IEdge movedEdge in frame.Edges)
								{
									frame.ApplyEdgePath(movedEdge);
								}
							}
							// Un-animated edges reappear on the last frame still at alpha 0 from
							// the fade-out, so the fade-in starts from transparent.
							if (frames == null && !animateEdges)
							{
								foreach (IEdge shownEdge in frame.Edges)
								{
									shownEdge.IsVisible = true;
								}
							}
							if (!isStopped)
							{
								GraphScroller scrollerFrame = frame.ScrollerFrame;
								try
								{
									// A zoom value the panel rejects is ignored, and the visible
									// center is still moved.
									graphPanel.ZoomPercent = scrollerFrame.ZoomPercent;
								}
								catch (ArgumentOutOfRangeException)
								{
								}
								graphPanel.VisibleCenterLocationGraphCoords = scrollerFrame.VisibleCenterLocationGraphCoords;
							}
						}
						else
						{
							phase = AnimationPhase.FadeIn;
						}
						break;
					case AnimationPhase.FadeIn:
						// Fade-in raises alpha by 26 per tick. An edge whose source or target node
						// is hidden gets full alpha but is itself hidden, so it does not show up.
						if (!animateEdges && edgeAlpha < 255 && fadingInEdges != null)
						{
							edgeAlpha = Math.Min(255, edgeAlpha + 26);
							foreach (IEdge fadingEdge in fadingInEdges)
							{
								if (fadingEdge.SourceNode.IsVisible && fadingEdge.TargetNode.IsVisible)
								{
									fadingEdge.RelativeAlpha = edgeAlpha;
									continue;
								}
								fadingEdge.RelativeAlpha = 255;
								fadingEdge.IsVisible = false;
							}
							if (edgeAlpha >= 255)
							{
								fadingInEdges = null;
								continueAnimation = false;
								isFinished = true;
							}
						}
						else
						{
							continueAnimation = false;
							isFinished = true;
						}
						break;
					}
					// The canvas is invalidated and updated at once, so each step is painted
					// before the next tick.
					graphPanel.Canvas.Invalidate();
					graphPanel.Canvas.Update();
					if (continueAnimation)
					{
						frameTimer.Start();
					}
					else
					{
						OnAnimationFinished();
					}
				}
			}
		}

		/// <summary>
		/// The timer is disposed only once. isDisposed is set even if that throws, so later
		/// property access throws ObjectDisposedException.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (!isDisposed && frameTimer != null)
					{
						frameTimer.Dispose();
					}
				}
				finally
				{
					isDisposed = true;
				}
			}
		}

		/// <summary>
		/// Two distinct objects serve as the keys for the two events in the handler set.
		/// </summary>
		static GraphAnimator()
		{
			AnimationStartedKey = new object();
			AnimationFinishedKey = new object();
		}
	}
}
