using App.Maps;
using Geometry;
using GraphAlgorithms;

namespace TreeLayout
{
	/// <summary>
	/// Wraps the placer of the tree node that a group hangs below (the deepest node above all of
	/// the group's members, see GenericTreeLayouter.WrapForGroups): the subtree is placed by the
	/// inner placer, and its shape is then widened by the group's insets, so the siblings keep
	/// clear of the group's frame, which is fitted around the members after the layout. Written
	/// from its callers: the class was in no file.
	/// </summary>
	internal class GroupedNodePlacer : ILayoutStage
	{
		private readonly ILayoutStage innerPlacer;

		private readonly Vertex groupNode;

		private readonly NodeList members;

		private readonly IMutableStore shapeMap;

		private readonly IMutableStore groupAncestorMap;

		private readonly Insets insets;

		internal GroupedNodePlacer(ILayoutStage innerPlacer, Vertex groupNode, NodeList members, IMutableStore shapeMap, IMutableStore groupAncestorMap, Insets insets)
		{
			this.innerPlacer = innerPlacer;
			this.groupNode = groupNode;
			this.members = members;
			this.shapeMap = shapeMap;
			this.groupAncestorMap = groupAncestorMap;
			this.insets = insets;
		}

		internal virtual ILayoutStage GetInnerPlacer()
		{
			return innerPlacer;
		}

		public virtual void Prepare(Vertex node, IBackingMap map)
		{
			innerPlacer.Prepare(node, map);
		}

		public virtual GenericTreeLayouter.SubtreeShape Compute(ITypedAccessor nodeShapes, ITypedAccessor edgeShapes, LayoutGraph graph, Vertex node, LayerPlacement placement)
		{
			GenericTreeLayouter.SubtreeShape shape = innerPlacer.Compute(nodeShapes, edgeShapes, graph, node, placement);
			// Only the node the group hangs below widens its subtree for the group.
			if (insets == null || (Vertex)groupAncestorMap.GetValue(groupNode) != node || members.Empty)
			{
				return shape;
			}
			RectangleBase bounds = shape.Bounds;
			shape.SetBounds(bounds.X - insets.left, bounds.Y - insets.top, bounds.Width + insets.left + insets.right, bounds.Height + insets.top + insets.bottom);
			return shape;
		}

		public virtual ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph graph, Vertex node)
		{
			return innerPlacer.CreateContext(layouter, graph, node);
		}
	}
}
