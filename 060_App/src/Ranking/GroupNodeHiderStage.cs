namespace Ranking
{
	using System;
	using Algorithms;
	using App.Maps;
	using Geometry;
	using GraphAlgorithms;

	/// <summary>
	/// Takes the group nodes (GroupDpKey) and their edges out of the graph while the core layout runs,
	/// puts them back afterwards and fits each group around its children (GroupBoundsCalculator, by
	/// default the children's box plus the group's insets), innermost groups first. Written from its
	/// callers (the class was in no file): the canonical multi-stage layouter's stage chain, the
	/// fixed-group stage, the organic layouter and the hierarchic layouter's snapshot (Hide before,
	/// Unhide after).
	/// </summary>
	internal class GroupNodeHiderStage : LayoutStageBase
	{
		private GraphMutator mutator;

		private NodeList hiddenGroups;

		public GroupNodeHiderStage()
		{
		}

		public GroupNodeHiderStage(ILayoutStep core)
			: base(core)
		{
		}

		public override bool TryApply(LayoutGraph graph)
		{
			return CoreLayouter == null || CoreLayouter.TryApply(graph);
		}

		public override void Apply(LayoutGraph graph)
		{
			Hide(graph);
			try
			{
				LayoutCore(graph);
			}
			finally
			{
				Unhide(graph);
			}
		}

		public virtual void Hide(LayoutGraph graph)
		{
			mutator = new GraphMutator(graph);
			hiddenGroups = new NodeList();
			if (GroupTree.IsFlat(graph))
			{
				return;
			}
			ITypedAccessor groupFlags = graph.GetDataProvider(DataKeys.GroupDpKey);
			GroupTree tree = new GroupTree(graph);
			// Deepest first, so Unhide fits inner groups before the groups that hold them.
			NodeList descendants = tree.GetDescendants(tree.Root);
			for (ChainLink cell = descendants.LastCell; cell != null; cell = cell.GetNext())
			{
				Vertex node = (Vertex)cell.Info;
				if (groupFlags.GetBoolValue(node))
				{
					hiddenGroups.Add(node);
				}
			}
			groupTree = tree;
			for (INodeCursor cursor = hiddenGroups.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				mutator.AddVertex(cursor.Node);
			}
		}

		private GroupTree groupTree;

		private IRanker groupBoundsCalculator = new GraphLayout.DefaultGroupBoundsCalculator();

		/// <summary>
		/// Gives each group with children its bounds when the groups are put back.
		/// </summary>
		public virtual IRanker GroupBoundsCalculator
		{
			get
			{
				return groupBoundsCalculator;
			}
			set
			{
				groupBoundsCalculator = value;
			}
		}

		public virtual void Unhide(LayoutGraph graph)
		{
			if (mutator == null)
			{
				return;
			}
			mutator.ProcessPending();
			mutator = null;
			for (INodeCursor cursor = hiddenGroups.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex group = cursor.Node;
				NodeList children = groupTree.GetChildren(group);
				if (children.Empty)
				{
					continue;
				}
				RectangleBase bounds = groupBoundsCalculator.Rank(graph, group, children);
				graph.SetLocation(group, bounds.X, bounds.Y);
				graph.SetSize(group, bounds.Width, bounds.Height);
			}
			groupTree?.Dispose();
			groupTree = null;
		}
	}
}
