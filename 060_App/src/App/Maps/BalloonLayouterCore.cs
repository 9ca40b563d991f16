namespace App.Maps
{
	using TreeLayout;

	/// <summary>
	/// The balloon layout of any graph: each child is placed on a circle around its parent, in a
	/// wedge sized by its subtree (BalloonLayouter, the radial tree layouter, with its minimal edge
	/// length and compactness). The graph is cut down to a spanning tree for the run
	/// (NonTreeEdgeStage): the edges left out get straight routes afterwards. Nodes that carry the
	/// same value under NodeGroupKey are tied together by temporary edges first
	/// (GraphLayout.NodeGroupJoiner), so they end up in one subtree, next to each other. Written
	/// from its callers (BalloonLayoutStep, NodeGroupJoiner); the class was in no file.
	/// </summary>
	internal class BalloonLayouterCore : ILayoutStep
	{
		/// <summary>
		/// Per node: a value shared by the nodes to be kept together, or null.
		/// </summary>
		public static readonly object NodeGroupKey = "BalloonLayouterCore.NodeGroupKey";

		private readonly RadialTreeLayouter balloonLayouter = new RadialTreeLayouter();

		public virtual RadialTreeLayouter BalloonLayouter
		{
			get
			{
				return balloonLayouter;
			}
		}

		public virtual bool TryApply(LayoutGraph graph)
		{
			return graph.NodeCount > 0;
		}

		public virtual void Apply(LayoutGraph graph)
		{
			if (graph.NodeCount == 0)
			{
				return;
			}
			NonTreeEdgeStage treeReduction = new NonTreeEdgeStage();
			treeReduction.NonTreeEdgeRouter = treeReduction.CreateRouter();
			treeReduction.NonTreeEdgeSelectionKey = NonTreeEdgeStage.NonTreeEdgesKey;
			GraphLayout.NodeGroupJoiner grouping = new GraphLayout.NodeGroupJoiner(treeReduction);
			grouping.CoreLayouter = balloonLayouter;
			grouping.Apply(graph);
		}
	}
}
