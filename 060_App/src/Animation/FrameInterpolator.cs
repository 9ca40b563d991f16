/*
 * Base for animators that turn a first frame and a final frame into a queue of frames. The frame
 * count starts at 40 and must be at least 1.
 */
using System;
using App.Graph;

namespace Animation
{
	internal abstract class FrameInterpolator : IFrameAnimator
	{
		private int frameCount = 40;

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

		protected FrameInterpolator()
		{
		}

		public abstract FrameQueue CreateFrame(GraphFrame firstFrame, GraphFrame finalFrame, bool includeEdges);
	}
}
