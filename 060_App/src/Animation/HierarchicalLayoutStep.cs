using App.Grid.Layout;
using App.Maps;

namespace Animation
{
	internal class HierarchicalLayoutStep : LayoutStep
	{
		private readonly HierarchicalLayout algorithm;

		public HierarchicalLayoutStep(HierarchicalLayout algorithm)
		{
			this.algorithm = algorithm;
		}

		/// <summary>
		/// Lays the graph out in layers, each object above the objects it depends on; a new
		/// layouter is built on every call.
		/// </summary>
		public override void Apply(LayoutContext context)
		{
			GraphBuilder inputYGraph = context.InputYGraph;
			new HierarchicLayouter().Apply(inputYGraph);
		}
	}
}
