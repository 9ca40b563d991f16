using System.Collections.Generic;

namespace Animation
{
	/// <summary>
	/// The frames of one animation in playing order; GraphAnimator takes them from the front.
	/// </summary>
	public class FrameQueue : List<GraphFrame>
	{
	}
}
