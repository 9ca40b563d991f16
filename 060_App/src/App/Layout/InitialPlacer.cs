namespace App.Layout
{
	using App.Maps;
	using GraphAlgorithms;
	using Ranking;

	/// <summary>
	/// The leading stage of the group-aware organic layouter's multilevel start layout. That layout
	/// knows nothing of groups, so while it runs each grouped node is tied to its group node by a
	/// temporary edge: the members of a group start close together around it, and the group bounds
	/// fitted afterwards stay small. A graph without groups goes to the core layout as it is. Written
	/// from its caller (GroupAwareOrganicLayouter); the class was in no file.
	/// </summary>
	internal class InitialPlacer : LayoutStageBase
	{
		public override bool TryApply(LayoutGraph graph)
		{
			return CoreLayouter == null || CoreLayouter.TryApply(graph);
		}

		public override void Apply(LayoutGraph graph)
		{
			if (GroupTree.IsFlat(graph))
			{
				LayoutCore(graph);
				return;
			}
			EdgeList2 links = new EdgeList2();
			GroupTree groups = new GroupTree(graph);
			try
			{
				for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node = cursor.Node;
					Vertex group = groups.GetParent(node);
					if (group != null && group != groups.Root && node.FindEdgeBetween(group) == null)
					{
						links.Add(graph.CreateEdge(group, node));
					}
				}
			}
			finally
			{
				groups.Dispose();
			}
			try
			{
				LayoutCore(graph);
			}
			finally
			{
				for (IEdgeCursor cursor = links.GetCursor2(); cursor.IsValid; cursor.Advance())
				{
					graph.RemoveEdge(cursor.Edge);
				}
			}
		}
	}
}
