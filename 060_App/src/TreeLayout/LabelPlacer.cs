using GraphLayout;
using GraphAlgorithms;
using App.Maps;

namespace TreeLayout
{
	/// <summary>
	/// Keeps the node's shape and only pins the incoming edge's end sides according to the
	/// placement. It needs no context and no preparation.
	/// </summary>
	internal class LabelPlacer : ILayoutStage
	{
		public virtual ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph graph, Vertex node)
		{
			return null;
		}

		public virtual void Prepare(Vertex node, IBackingMap connectorMap)
		{
		}

		public virtual GenericTreeLayouter.SubtreeShape Compute(ITypedAccessor shapeMap, ITypedAccessor connectorMap, LayoutGraph graph, Vertex node, LayerPlacement placement)
		{
			GenericTreeLayouter.SubtreeShape shape = (GenericTreeLayouter.SubtreeShape)shapeMap.GetValue(node);
			LayoutNodeWrapper nodeLayout = new LayoutNodeWrapper(TreeLayoutBase.OrientationMatrix.Identity, shape);
			EdgeRouting.EdgeEndpointPair endpoints = new EdgeRouting.EdgeEndpointPair(nodeLayout, nodeLayout);
			nodeLayout.Commit();
			Edge firstInEdge = node.FirstInEdge;
			PortSide incomingSide;
			// A root, or an edge without a target constraint, falls back to the default port side,
			// so incomingSide is never null below.
			if (firstInEdge == null)
			{
				incomingSide = PortSide.ForSide(Enum85.const_0);
			}
			else
			{
				incomingSide = PortSide.GetTargetConstraint(graph, firstInEdge);
				if (incomingSide == null)
				{
					incomingSide = PortSide.ForSide(Enum85.const_0);
				}
			}
			switch (placement)
			{
			case LayerPlacement.Outermost:
				switch (incomingSide.Side)
				{
				case Enum85.const_2:
					endpoints.vmethod_15(0, true);
					endpoints.vmethod_6(0, true);
					break;
				case Enum85.const_3:
					endpoints.vmethod_6(0, true);
					break;
				case Enum85.const_4:
					endpoints.vmethod_9(0, true);
					break;
				}
				endpoints.vmethod_11(1);
				break;
			case LayerPlacement.const_1:
				switch (incomingSide.Side)
				{
				case Enum85.const_1:
					endpoints.vmethod_12(0, true);
					break;
				case Enum85.const_2:
					endpoints.vmethod_15(0, true);
					break;
				case Enum85.const_4:
					endpoints.vmethod_9(0, true);
					endpoints.vmethod_12(0, true);
					break;
				}
				endpoints.vmethod_5(1);
				break;
			case LayerPlacement.const_2:
				switch (incomingSide.Side)
				{
				case Enum85.const_1:
					endpoints.vmethod_12(0, true);
					endpoints.vmethod_9(1, true);
					break;
				case Enum85.const_3:
					endpoints.vmethod_6(0, true);
					break;
				case Enum85.const_4:
					endpoints.vmethod_9(0, true);
					break;
				}
				endpoints.vmethod_14(1);
				break;
			case LayerPlacement.const_3:
				switch (incomingSide.Side)
				{
				case Enum85.const_1:
					endpoints.vmethod_12(0, true);
					break;
				case Enum85.const_2:
					endpoints.vmethod_15(0, true);
					break;
				case Enum85.const_3:
					endpoints.vmethod_6(0, true);
					endpoints.vmethod_12(0, true);
					break;
				}
				endpoints.vmethod_8(1);
				break;
			}
			nodeLayout.Commit();
			nodeLayout.Apply();
			// Returns the shape the wrapper was built on, after the commit and apply above have
			// updated it.
			return nodeLayout.GetOriginalShape();
		}
	}
}
