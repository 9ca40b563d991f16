/*
 * Layout stage that creates no context and prepares nothing; its Compute method only sets the end
 * of a node's incoming edge. It wraps the node's stored subtree shape without any orientation
 * change and finds the side that the first incoming edge must enter. It then anchors the edge end
 * according to the placement and that side, and extends the shape in one compass direction per
 * placement. Finally it returns the resulting shape.
 */
using GraphLayout;
using GraphAlgorithms;
using App.Maps;

namespace TreeLayout
{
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
			// The identity matrix keeps the shape in its stored coordinates.
			LayoutNodeWrapper nodeLayout = new LayoutNodeWrapper(TreeLayoutBase.OrientationMatrix.Identity, shape);
			// The same wrapper serves as both ends of the pair.
			EdgeRouting.EdgeEndpointPair endpoints = new EdgeRouting.EdgeEndpointPair(nodeLayout, nodeLayout);
			nodeLayout.Commit();
			Edge firstInEdge = node.FirstInEdge;
			App.Maps.PortSide incomingSide;
			// The side falls back to Any both for a node with no incoming edge and for an edge
			// without a target constraint, so incomingSide is never null at the switch.
			if (firstInEdge == null)
			{
				incomingSide = App.Maps.PortSide.ForSide(SideKind.Any);
			}
			else
			{
				incomingSide = App.Maps.PortSide.GetTargetConstraint(graph, firstInEdge);
				if (incomingSide == null)
				{
					incomingSide = App.Maps.PortSide.ForSide(SideKind.Any);
				}
			}
			// Each placement extends toward one direction: Outermost north, Next east, Beyond
			// south, Farthest west; a side with no case only gets that extension.
			switch (placement)
			{
			case LayerPlacement.Outermost:
				switch (incomingSide.Side)
				{
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtCenter(0, true);
					break;
				case SideKind.East:
					endpoints.AnchorAtCenter(0, true);
					break;
				case SideKind.West:
					endpoints.AnchorAtBorder(0, true);
					break;
				}
				endpoints.ExtendNorth(1);
				break;
			case LayerPlacement.Next:
				switch (incomingSide.Side)
				{
				case SideKind.North:
					endpoints.AnchorAtConnector(0, true);
					break;
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					break;
				case SideKind.West:
					endpoints.AnchorAtBorder(0, true);
					endpoints.AnchorAtConnector(0, true);
					break;
				}
				endpoints.ExtendEast(1);
				break;
			case LayerPlacement.Beyond:
				switch (incomingSide.Side)
				{
				case SideKind.North:
					endpoints.AnchorAtConnector(0, true);
					endpoints.AnchorAtBorder(1, true);
					break;
				case SideKind.East:
					endpoints.AnchorAtCenter(0, true);
					break;
				case SideKind.West:
					endpoints.AnchorAtBorder(0, true);
					break;
				}
				endpoints.ExtendSouth(1);
				break;
			case LayerPlacement.Farthest:
				switch (incomingSide.Side)
				{
				case SideKind.North:
					endpoints.AnchorAtConnector(0, true);
					break;
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					break;
				case SideKind.East:
					endpoints.AnchorAtCenter(0, true);
					endpoints.AnchorAtConnector(0, true);
					break;
				}
				endpoints.ExtendWest(1);
				break;
			}
			// Committed again so the anchors and extension set above are included before Apply.
			nodeLayout.Commit();
			nodeLayout.Apply();
			return nodeLayout.GetOriginalShape();
		}
	}
}
