namespace App.Maps
{
	/// <summary>
	/// Runs a layout step on a working copy of a graph (MappedLayoutGraph) and either writes the result
	/// back to the original layout (DoLayout, Apply) or hands it out as a layout seen from the original
	/// elements (CalcLayout), so the original graph's structure is never changed by the step. Written
	/// from its callers (the class was in no file).
	/// </summary>
	internal class GraphLayouter
	{
		private readonly ILayoutStep layouter;

		public GraphLayouter(ILayoutStep layouter)
		{
			this.layouter = layouter;
		}

		public virtual void DoLayout(GraphAlgorithms.IDataProvider graph, ILabelLayoutHost layout)
		{
			MappedLayoutGraph copy = new MappedLayoutGraph(graph, layout);
			layouter.Apply(copy);
			copy.ApplyLayoutBack();
		}

		public virtual ILabelLayoutHost CalcLayout(GraphAlgorithms.IDataProvider graph, ILabelLayoutHost layout)
		{
			MappedLayoutGraph copy = new MappedLayoutGraph(graph, layout);
			layouter.Apply(copy);
			return copy.LayoutForOriginalGraph;
		}

		public virtual void Apply(LayoutGraph graph)
		{
			DoLayout(graph, graph);
		}
	}
}
