/*
 * Places an edge label at one of nine candidate positions and hands the geometry to a
 * SegmentLabelModel. The candidates are the single-bit values 1 to 256; the mask enables a subset,
 * FilterCandidates builds one placed label per enabled bit, and CreateModelParameter keeps the
 * candidate nearest the label box. Each candidate picks a segment of the clipped route (first,
 * longest or last), a ratio along it and a side, which ComputeSegmentPosition turns into an offset
 * position.
 */
namespace App.Maps
{
  using GraphLayout;
  using Collections;
  using App.Geometry;
  using GraphAlgorithms;
  using System;

  internal class PlacementLabelModel : INodeLabelModel
  {
    private const double SourceRatio = 0.0;
    private const double TargetRatio = 1.0;
    private const double CenterRatio = 0.5;
    private static readonly object onEdgeCenterParameter = 128;
    private static readonly object onEdgeSourceParameter = 64;
    private static readonly object firstSideCenterParameter = 16;
    private static readonly object firstSideSourceParameter = 8;
        /// <summary>
        /// Boxed candidate values; the array element itself is stored as each candidate's model
        /// parameter.
        /// </summary>
        internal static readonly int?[] candidateValues = new int?[9]
        {
          new int?(1),
          new int?(2),
          new int?(4),
          new int?(8),
          new int?(16),
          new int?(32),
          new int?(64),
          new int?(128),
          new int?(256)
        };
    /// <summary>
    /// Each constructor overwrites this initial value.
    /// </summary>
    private int candidateMask = 63;
    private SegmentLabelModel segmentModel;
    private double distance = 2.0;

    public PlacementLabelModel()
      : this(NodeFlags.All)
    {
    }

    public PlacementLabelModel(NodeFlags candidateMask)
    {
      this.candidateMask = (int) candidateMask;
      // Only these two masks give the segment model its horizontal anchor; every other mask uses
      // the vertical one.
      if (candidateMask == NodeFlags.ScalableSubLayouter || candidateMask == NodeFlags.OptimizedLayerSpacing)
        this.segmentModel = new SegmentLabelModel(Anchor.HorizontalLayers);
      else
        this.segmentModel = new SegmentLabelModel(Anchor.VerticalLayers);
    }

    public virtual double Distance
    {
      set
      {
        this.distance = value;
      }
    }

    /// <summary>
    /// Checks bits 128, 64, 16 and 8 in that order and returns the first one enabled; with none
    /// set, the 128 parameter is returned anyway. Example: mask 24 holds bits 16 and 8, so the
    /// result is the 16 parameter.
    /// </summary>
    public virtual object DefaultParameter
    {
      get
      {
        if ((this.candidateMask & 128) != 0)
          return PlacementLabelModel.onEdgeCenterParameter;
        if ((this.candidateMask & 64) != 0)
          return PlacementLabelModel.onEdgeSourceParameter;
        if ((this.candidateMask & 16) != 0)
          return PlacementLabelModel.firstSideCenterParameter;
        if ((this.candidateMask & 8) != 0)
          return PlacementLabelModel.firstSideSourceParameter;
        return PlacementLabelModel.onEdgeCenterParameter;
      }
    }

    /// <summary>
    /// A temporary slot that carries only the box is enough for FilterCandidates; with no enabled
    /// candidate the default parameter is returned.
    /// </summary>
    public virtual object CreateModelParameter(
      Rectangle2 box,
      IPathLayout pathLayout,
      IRectangle sourceNode,
      IRectangle targetNode)
    {
      EdgeLabelSlot slot = new EdgeLabelSlot();
      slot.Box = box;
      ObjectLinkedList candidates = this.FilterCandidates(slot, pathLayout, sourceNode, targetNode);
      return candidates.Empty ? this.DefaultParameter : LabelPlacer.FindNearest(candidates, box.Location).ModelParameter;
    }

    /// <summary>
    /// The parameter must box an int; the result says whether its bits overlap the mask.
    /// </summary>
    public virtual bool IsCandidateEnabled(object parameter)
    {
      int value = UtilityHelpers.ConvertToInt32((IConvertible) (int?) parameter);
      return (this.candidateMask & value) != 0;
    }

    public virtual Point2 ComputePosition(
      Extent labelSize,
      IPathLayout pathLayout,
      IRectangle sourceNode,
      IRectangle targetNode,
      object parameter)
    {
      // A null parameter falls back to DefaultParameter, and the number is then read as a
      // NodeFlags value to choose the placement.
      int candidateValue = parameter != null ? UtilityHelpers.ConvertToInt32((IConvertible) parameter) : UtilityHelpers.ConvertToInt32((IConvertible) this.DefaultParameter);
      return this.ComputeSegmentPosition(labelSize, pathLayout, sourceNode, targetNode, (NodeFlags) candidateValue);
    }

    public virtual ObjectLinkedList FilterCandidates(
      IEdgeLabelHolder label,
      IPathLayout pathLayout,
      IRectangle sourceNode,
      IRectangle targetNode)
    {
      ObjectLinkedList candidates = new ObjectLinkedList();
      Extent box = label.Box;
      for (int index = 0; index < PlacementLabelModel.candidateValues.Length; ++index)
      {
        int value = UtilityHelpers.ConvertToInt32((IConvertible) (int?) PlacementLabelModel.candidateValues[index]);
        if ((this.candidateMask & value) != 0)
        {
          // Bits 64, 128 and 256 mark candidates on the edge; all other candidates are flagged as
          // off the edge.
          bool onEdge = false;
          switch (value)
          {
            case 128:
              onEdge = true;
              break;
            case 64:
              onEdge = true;
              break;
            case 256:
              onEdge = true;
              break;
          }
          Point2 position = this.ComputeSegmentPosition(box, pathLayout, sourceNode, targetNode, (NodeFlags) value);
          candidates.Add((object) new EdgePlacedLabel(position, box, (object) PlacementLabelModel.candidateValues[index], label, onEdge));
        }
      }
      return candidates;
    }

    protected virtual Point2 ComputeSegmentPosition(
      Extent labelSize,
      IPathLayout pathLayout,
      IRectangle sourceNode,
      IRectangle targetNode,
      NodeFlags position)
    {
      // The scan keeps in longestIndex the first segment with the greatest length and leaves
      // lastIndex at the segment count minus one, so it stays -1 for a route without segments.
      // Example: lengths 5, 9, 9 give longestIndex 1 and lastIndex 2.
      PointPath route = LayoutUtilities.ClipRouteToNodes(pathLayout, sourceNode, targetNode, 10.0);
      int longestIndex = 0;
      double longestLength = 0.0;
      int lastIndex = -1;
      ILineSegmentHolder segments = route.GetSegments();
      while (segments.IsValid)
      {
        ++lastIndex;
        double length = segments.LineSegment.GetReversedScope();
        if (length > longestLength)
        {
          longestLength = length;
          longestIndex = lastIndex;
        }
        segments.Advance();
      }
      // Values not matched below, NodeFlags.All among them, keep side 3 on the first segment at
      // ratio 0.
      int index = 0;
      sbyte side = 3;
      double ratio = 0.0;
      switch (position)
      {
        case NodeFlags.All:
          break;
        case NodeFlags.AutoOptimizeLayers:
          side = (sbyte) 1;
          index = longestIndex;
          ratio = 0.5;
          break;
        case NodeFlags.AutoOrientNodes:
          side = (sbyte) 1;
          index = 0;
          ratio = 0.0;
          break;
        case NodeFlags.SubLayoutOrientation:
          side = (sbyte) 2;
          index = 0;
          ratio = 0.0;
          break;
        case NodeFlags.SubLayoutUsePrimaryDirection:
          side = (sbyte) 2;
          index = longestIndex;
          ratio = 0.5;
          break;
        case NodeFlags.SubLayoutSortEdges:
          side = (sbyte) 2;
          index = lastIndex;
          ratio = 1.0;
          break;
        case NodeFlags.OptimizeLayerSize:
          side = (sbyte) 0;
          index = 0;
          ratio = 0.0;
          break;
        case NodeFlags.OptimizeLayersSubLayoutOnly:
          side = (sbyte) 1;
          index = lastIndex;
          ratio = 1.0;
          break;
        case NodeFlags.ScalingSubLayoutOnly:
          side = (sbyte) 0;
          index = lastIndex;
          ratio = 1.0;
          break;
        case NodeFlags.OptimizedLayerSpacing:
          side = (sbyte) 0;
          index = longestIndex;
          ratio = 0.5;
          break;
      }
      LineSegment segment = route.GetSegment(index);
      // Without a segment at the chosen index, the label goes above the source node's top-left
      // corner.
      if (segment == null)
        return new Point2(sourceNode.X, sourceNode.Y - labelSize.Height);
      Point2 firstEndPoint = segment.FirstEndPoint;
      Point2 secondEndPoint = segment.SecondEndPoint;
      double d1 = secondEndPoint.X - firstEndPoint.X;
      double d2 = secondEndPoint.Y - firstEndPoint.Y;
      // A zero-length segment has no direction, so the direction from the source end (node centre
      // plus SourcePoint) to the target end is used; if that is zero too, a tiny x step keeps the
      // offset vector defined.
      if (d1 == 0.0 && d2 == 0.0)
      {
        d1 = targetNode.X + targetNode.Width * 0.5 + pathLayout.TargetPoint.XCoord - (sourceNode.X + sourceNode.Width * 0.5 + pathLayout.SourcePoint.XCoord);
        d2 = targetNode.Y + targetNode.Height * 0.5 + pathLayout.TargetPoint.YCoord - (sourceNode.Y + sourceNode.Height * 0.5 + pathLayout.SourcePoint.YCoord);
        if (d1 == 0.0 && d2 == 0.0)
          d1 = 1E-06;
      }
      // The side-dependent offset is normalized and scaled so the label sits exactly distance
      // away, 2.0 unless the Distance setter changed it.
      Vector offset = this.segmentModel.GetOffsetVector(d1, d2, labelSize.Width, labelSize.Height, (Quadrant) side);
      offset.Normalize();
      offset.Scale(this.distance);
      SegmentLabelModel.SegmentLabelParameter parameter = new SegmentLabelModel.SegmentLabelParameter(index, ratio, offset, side, ratio);
      return this.segmentModel.ComputePosition(labelSize, pathLayout, sourceNode, targetNode, (object) parameter);
    }
  }
}
