/*
 * Runs a balloon layout on the context's input graph. Each Apply builds a fresh layouter and
 * copies in the minimal edge length and compactness factor read from the algorithm object given at
 * construction.
 */
using App.Maps;
using Graph.Styling;

namespace Animation
{
	internal class BalloonLayoutStep : LayoutStep, IUpdateSink
	{
		private readonly BalloonLayout algorithm;

		public BalloonLayoutStep(BalloonLayout algorithm)
		{
			this.algorithm = algorithm;
		}

		public override void Apply(LayoutContext context)
		{
			GraphBuilder inputYGraph = context.InputYGraph;
			new GraphLayouter(new BalloonLayouterCore
			{
				BalloonLayouter = 
				{
					MinimalEdgeLength = algorithm.MinimalEdgeLength,
					CompactnessFactor = algorithm.CompactnessFactor
				}
			}).Apply(inputYGraph);
		}
	}
}
