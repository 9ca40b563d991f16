/*
 * Holds the two tuning values for a balloon layout, a minimal edge length that starts at 20 and a
 * compactness factor that starts at 0.1. Its name and description come from the MSG_NAME and
 * MSG_DESCRIPTION resource strings looked up for this type.
 */
using System.Resources;

namespace Animation
{
	internal class BalloonLayout : BaseLayoutAlgorithm
	{
		private static readonly ResourceManager resourceManager = new ResourceManager(typeof(global::Animation.BalloonLayout));

		private int minimalEdgeLength = 20;

		private double compactnessFactor = 0.1;

		public int MinimalEdgeLength
		{
			get
			{
				return minimalEdgeLength;
			}
			set
			{
				minimalEdgeLength = value;
			}
		}

		public double CompactnessFactor
		{
			get
			{
				return compactnessFactor;
			}
			set
			{
				compactnessFactor = value;
			}
		}

		internal BalloonLayout()
			: base(resourceManager.GetString("MSG_NAME"), resourceManager.GetString("MSG_DESCRIPTION"))
		{
		}
	}
}
