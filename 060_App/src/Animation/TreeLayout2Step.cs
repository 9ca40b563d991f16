using App.Maps;
using TreeLayout;

namespace Animation
{
	internal class TreeLayout2Step : LayoutStep
	{
		private readonly TreeLayout2 algorithm;

		public TreeLayout2Step(TreeLayout2 algorithm)
		{
			this.algorithm = algorithm;
		}

		/// <summary>
		/// A new layouter is built on every call, so changes to the algorithm's settings take
		/// effect on the next apply. The tree layouter takes trees only: with the reduction stage
		/// on, the edges outside a spanning tree are set aside while it runs and get straight
		/// routes afterwards. The input graph is already the layout's own copy of the diagram, so
		/// the layouter works on it directly.
		/// </summary>
		public override void Apply(LayoutContext context)
		{
			GraphBuilder inputYGraph = context.InputYGraph;
			TreeLayouter2 layouter = new TreeLayouter2();
			if (algorithm.UseReductionStage)
			{
				NonTreeEdgeStage treeReduction = new NonTreeEdgeStage();
				treeReduction.NonTreeEdgeRouter = treeReduction.CreateRouter();
				treeReduction.NonTreeEdgeSelectionKey = NonTreeEdgeStage.NonTreeEdgesKey;
				layouter.AddLeadingStage(treeReduction);
			}
			layouter.Apply(inputYGraph);
		}
	}
}
