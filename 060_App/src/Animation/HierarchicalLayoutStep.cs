using App.Grid.Layout;
using App.Maps;

namespace Animation
{
	internal class HierarchicalLayoutStep : LayoutStep
	{
		/// <summary>
		/// Lays the graph out in layers, each object above the objects it depends on; the choice
		/// has no settings of its own.
		/// </summary>
		public override void Apply(LayoutContext context)
		{
			GraphBuilder inputYGraph = context.InputYGraph;
			new HierarchicLayouter().Apply(inputYGraph);
		}
	}
}
