/*
 * Places the labels of a tree node's incoming edge beside its subtree shape's connector, grows the
 * shape to contain them, and moves node labels into the shape. PlaceLabels chooses a side,
 * computes each label's corner from the shape's extents, stores it relative to the node layout,
 * adds a bend point and widens the border lines. ShiftLabels converts node label bounds from
 * center offsets to absolute bounds.
 */
using System;
using App.Geometry;
using App.Maps;
using Geometry;
using GraphAlgorithms;
using TreeLayout;

namespace GraphLayout;
#nullable disable
internal class LabelSidePlacer
{
  private Vertex node;
  private LayoutGraph graph;

  internal LabelSidePlacer(Vertex node, LayoutGraph graph)
  {
    this.node = node;
    this.graph = graph;
  }

  internal virtual void PlaceLabels(GenericTreeLayouter.SubtreeShape shape, sbyte side, double distance)
  {
    Edge inEdge = this.node.FirstInEdge;
    if (inEdge == null)
      return;
    ITypedAccessor data = this.graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
    if (data == null)
      return;
    LabelCandidate2[] preferredPlacementArray = (LabelCandidate2[]) data.GetValue((object) inEdge);
    // Nothing is placed when the edge has no candidates or only one of zero width.
    if (preferredPlacementArray == null || preferredPlacementArray.Length == 0 || preferredPlacementArray.Length == 1 && preferredPlacementArray[0].Width == 0.0)
      return;
    // A negative side is derived from the edge's target port constraint, with no constraint
    // treated as SideKind.Any; constraint sides 1, 2, 4 and 8 map to 0, 2, 1 and 3, and anything
    // else maps to 0.
    if ((int) side < 0)
    {
      App.Maps.PortSide portSide = App.Maps.PortSide.GetTargetConstraint(this.graph, inEdge);
      if (portSide == null)
        portSide = App.Maps.PortSide.ForSide(SideKind.Any);
      switch ((int) (sbyte) portSide.Side)
      {
        case 1:
          side = (sbyte) 0;
          break;
        case 2:
          side = (sbyte) 2;
          break;
        case 4:
          side = (sbyte) 1;
          break;
        case 8:
          side = (sbyte) 3;
          break;
        default:
          side = (sbyte) 0;
          break;
      }
    }
    double connectorX = shape.ConnectorX;
    double connectorY = shape.ConnectorY;
    IRectangle layout = this.graph.GetNodeLayout(this.node);
    for (int index = 0; index < preferredPlacementArray.Length; ++index)
    {
      LabelCandidate2 label = preferredPlacementArray[index];
      Rectangle2 bounds = label.Bounds;
      double width = bounds.Width;
      double height = bounds.Height;
      PointBase.MutablePoint topLeft;
      // Side 0 places the label past the shape's MinY, 1 past MaxX, 2 past MaxY and 3 past MinX,
      // and LeftOfEdge picks which side of the connector it goes on. For side 0 with connectorX
      // 100, width 30, height 10, distance 5 and MinY 0, a label that is not LeftOfEdge gets
      // top-left (65, -15), and the bend point is (100, -15).
      switch ((int) side)
      {
        case 0:
          topLeft = label.PreferredPlacement != LabelPlacement2.LeftOfEdge ? new PointBase.MutablePoint(connectorX - width - distance, shape.MinY - height - distance) : new PointBase.MutablePoint(connectorX + distance, shape.MinY - height - distance);
          shape.AddBendPoint(connectorX, shape.MinY - height - distance);
          break;
        case 1:
          topLeft = label.PreferredPlacement != LabelPlacement2.LeftOfEdge ? new PointBase.MutablePoint(shape.MaxX + distance, connectorY - height - distance) : new PointBase.MutablePoint(shape.MaxX + distance, connectorY + distance);
          shape.AddBendPoint(shape.MaxX + width + distance, connectorY);
          break;
        case 2:
          topLeft = label.PreferredPlacement != LabelPlacement2.LeftOfEdge ? new PointBase.MutablePoint(connectorX + distance, shape.MaxY + distance) : new PointBase.MutablePoint(connectorX - width - distance, shape.MaxY + distance);
          shape.AddBendPoint(connectorX, shape.MaxY + height + distance);
          break;
        case 3:
          topLeft = label.PreferredPlacement != LabelPlacement2.LeftOfEdge ? new PointBase.MutablePoint(shape.MinX - width - distance, connectorY + distance) : new PointBase.MutablePoint(shape.MinX - width - distance, connectorY - height - distance);
          shape.AddBendPoint(shape.MinX - width - distance, connectorY);
          break;
        default:
          throw new InvalidOperationException("Should not reach");
      }
      // The candidate is changed in place; its bounds become relative to the node layout's
      // top-left corner.
      label.Bounds = new Rectangle2(topLeft.X - layout.X, topLeft.Y - layout.Y, width, height);
      PointBase.MutablePoint bottomRight = new PointBase.MutablePoint(topLeft.X + width, topLeft.Y + height);
      PiecewiseFunction topLine = new PiecewiseFunction(topLeft.X, bottomRight.X, topLeft.Y);
      PiecewiseFunction rightLine = new PiecewiseFunction(topLeft.Y, bottomRight.Y, bottomRight.X);
      PiecewiseFunction bottomLine = new PiecewiseFunction(topLeft.X, bottomRight.X, bottomRight.Y);
      PiecewiseFunction leftLine = new PiecewiseFunction(topLeft.Y, bottomRight.Y, topLeft.X);
      // Each rectangle edge is merged into the border line with the matching index (top, right,
      // bottom, left), taking the minimum for top and left and the maximum for right and bottom,
      // so the shape grows to enclose the label.
      shape.GetBorderLine(0).ApplyMin(topLine);
      shape.GetBorderLine(1).ApplyMax(rightLine);
      shape.GetBorderLine(2).ApplyMax(bottomLine);
      shape.GetBorderLine(3).ApplyMin(leftLine);
    }
  }

  internal virtual void ShiftLabels(GenericTreeLayouter.SubtreeShape shape)
  {
    IRectangle layout = this.graph.GetNodeLayout(this.node);
    ITypedAccessor data = this.graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutKey);
    if (data != null)
    {
      LabelCandidate2[] candidates = (LabelCandidate2[]) data.GetValue((object) this.node);
      if (candidates != null)
      {
        // Node label bounds are read as offsets from the node center: center (50, 20) and offset
        // (-10, -5) give absolute top-left (40, 15).
        double centerX = layout.X + layout.Width / 2.0;
        double centerY = layout.Y + layout.Height / 2.0;
        for (int index = 0; index < candidates.Length; ++index)
        {
          LabelCandidate2 label = candidates[index];
          Rectangle2 bounds = label.Bounds;
          shape.SetBounds(bounds.Left + centerX, bounds.Top + centerY, bounds.widthValue, bounds.heightValue);
        }
      }
    }
  }
}
