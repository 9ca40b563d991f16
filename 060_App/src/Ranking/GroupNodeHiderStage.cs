namespace Ranking
{
	using System;
	using Algorithms;
	using App.Maps;
	using Geometry;
	using GraphAlgorithms;

	/// <summary>
	/// Takes the group nodes (GroupDpKey) and their edges out of the graph while the core layout runs,
	/// puts them back afterwards and fits each group around its children (plus its GroupNodeInsetsDpKey
	/// insets), innermost groups first. Written from its callers (the class was in no file): the
	/// canonical multi-stage layouter's stage chain, the fixed-group stage and the hierarchic layouter's
	/// snapshot (Hide before, Unhide after).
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

		/// <summary>
		/// When set, it gives each group's bounds from its children in place of their box plus insets.
		/// </summary>
		public virtual IRanker GroupBoundsCalculator { get; set; }


		public virtual void Unhide(LayoutGraph graph)
		{
			if (mutator == null)
			{
				return;
			}
			mutator.ProcessPending();
			mutator = null;
			ITypedAccessor insets = graph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
			for (INodeCursor cursor = hiddenGroups.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex group = cursor.Node;
				NodeList children = groupTree.GetChildren(group);
				if (children.Empty)
				{
					continue;
				}
				if (GroupBoundsCalculator != null)
				{
					RectangleBase bounds = GroupBoundsCalculator.Rank(graph, group, children);
					graph.SetLocation(group, bounds.X, bounds.Y);
					graph.SetSize(group, bounds.Width, bounds.Height);
					continue;
				}
				double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
				for (INodeCursor child = children.GetNodeCursor(); child.IsValid; child.Advance())
				{
					minX = Math.Min(minX, graph.GetX(child.Node));
					minY = Math.Min(minY, graph.GetY(child.Node));
					maxX = Math.Max(maxX, graph.GetX(child.Node) + graph.GetWidth(child.Node));
					maxY = Math.Max(maxY, graph.GetY(child.Node) + graph.GetHeight(child.Node));
				}
				Insets inset = insets == null ? null : insets.GetValue(group) as Insets;
				if (inset != null)
				{
					minX -= inset.left;
					minY -= inset.top;
					maxX += inset.right;
					maxY += inset.bottom;
				}
				graph.SetLocation(group, minX, minY);
				graph.SetSize(group, maxX - minX, maxY - minY);
			}
			groupTree.Dispose();
			groupTree = null;
		}
	}
}
