/*
 * Base for animated scrolling of a graph panel: subclasses implement ScrollTo and use the frame
 * count, frame interval and repaint flag kept here. ScrollStarted and ScrollFinished handlers are
 * stored in a synchronized handler set under static keys and raised through the protected On
 * methods.
 */
using System;
using System.Drawing;
using ZalriLio.DependencyViewer.Graph;
using ZalriLio.Util;

namespace App.Graph
{
	internal abstract class ScrollAnimator : IScrollAnimator
	{
		protected ScrollAnimator()
		{
		}

		public virtual event EventHandler ScrollStarted
		{
			add
			{
				handlers.AddHandler(ScrollStartedKey, value);
			}
			remove
			{
				handlers.RemoveHandler(ScrollStartedKey, value);
			}
		}

		public virtual event EventHandler ScrollFinished
		{
			add
			{
				handlers.AddHandler(ScrollFinishedKey, value);
			}
			remove
			{
				handlers.RemoveHandler(ScrollFinishedKey, value);
			}
		}

		public abstract void ScrollTo(Point center, float zoom);

		/// <summary>
		/// Only sets a flag; subclasses read repaintRequested and decide when to repaint.
		/// </summary>
		public void RequestRepaint()
		{
			repaintRequested = true;
		}

		protected virtual void OnScrollStarted()
		{
			handlers.Fire(ScrollStartedKey, this, EventArgs.Empty);
		}

		protected virtual void OnScrollFinished()
		{
			handlers.Fire(ScrollFinishedKey, this, EventArgs.Empty);
		}

		public virtual GraphPanel GraphPanel
		{
			get
			{
				return graphPanel;
			}
			set
			{
				graphPanel = value;
			}
		}

		/// <summary>
		/// Must be at least 1; defaults to 20.
		/// </summary>
		public virtual int FrameCount
		{
			get
			{
				return frameCount;
			}
			set
			{
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				frameCount = value;
			}
		}

		/// <summary>
		/// Must be at least 20 ms, which is also the default, so 20 frames at 20 ms give a 400 ms
		/// animation when one frame is shown per interval.
		/// </summary>
		public virtual int FrameIntervalMilliseconds
		{
			get
			{
				return frameIntervalMilliseconds;
			}
			set
			{
				if (value < 20)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				frameIntervalMilliseconds = value;
			}
		}

		/// <summary>
		/// Wrapped as synchronized, so handlers can be added, removed and fired from different
		/// threads.
		/// </summary>
		private readonly EventHandlerSet handlers = ZalriLio.Util.EventHandlerSet.Synchronized(new EventHandlerSet());

		/// <summary>
		/// Static key objects give the two events separate slots in the shared handler set.
		/// </summary>
		private static readonly object ScrollStartedKey = new object();

		private static readonly object ScrollFinishedKey = new object();

		private int frameCount = 20;

		private int frameIntervalMilliseconds = 20;

		protected bool repaintRequested;

		private GraphPanel graphPanel;
	}
}
