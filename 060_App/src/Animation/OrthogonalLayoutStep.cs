using App.Maps;

namespace Animation
{
	internal class OrthogonalLayoutStep : LayoutStep
	{
		/// <summary>
		/// The layouter runs with its own settings; the choice has none. The input graph is
		/// already the layout's own copy of the diagram, so the layouter works on it directly.
		/// </summary>
		public override void Apply(LayoutContext context)
		{
			GraphBuilder inputYGraph = context.InputYGraph;
			new Layouts.OrthogonalLayouter().Apply(inputYGraph);
		}
	}
}
