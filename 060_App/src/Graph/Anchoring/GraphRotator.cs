/*
 * Transforms a finished layout in place: after an optional core layout step it mirrors the graph
 * vertically or horizontally, rotates it by a fixed or best-fit angle, or scales it about the
 * center of its bounds, as chosen by the operation code. In each transform, node centers and edge
 * bend points move together. Mirroring also flips port offsets, and scaling can resize nodes and
 * their ports. Static helpers rotate a graph toward a target aspect ratio, fit or scale it into a
 * rectangle, and translate it. ScaleGraphToFit uses a fresh instance to do its scaling.
 */
using System;
using App.Geometry;
using App.Maps;
using Collections;
using Geometry;
using GraphAlgorithms;
using GraphLayout;
using Ranking;

namespace Graph.Anchoring
{
  /// <summary>
  /// Acts as a multi-stage layouter whose own stage is the transform; the core layouter, if set,
  /// runs before it.
  /// </summary>
  internal class GraphRotator : CanonicalMultiStageLayouter, ICoreLayouterHolder
  {
    /// <summary>
    /// Operation code read by the ApplyLayout switch: 0 mirrors vertically, 1 mirrors horizontally,
    /// 2 rotates and 3 scales; any other value leaves positions as they are. The default, 3,
    /// scales.
    /// </summary>
    private int operation = 3;
    private double rotationAngle;
    private double scaleFactorX = 1.0;
    private double scaleFactorY = 1.0;
    /// <summary>
    /// Target width-to-height ratio, read only by best-fit rotation.
    /// </summary>
    private double targetWidth = 1.41;
    private double targetHeight = 1.0;
    private bool scaleNodeSize;
    private bool bestFitRotationEnabled;
    private ILayoutStep coreLayouter;

    /// <summary>
    /// Switches off the component, self-loop and parallel-edge stages and does not hide group
    /// nodes, so ApplyLayout works on the whole graph at once.
    /// </summary>
    public GraphRotator()
    {
      this.ComponentLayouterEnabled = false;
      this.SelfLoopLayouterEnabled = false;
      this.ParallelEdgeLayouterEnabled = false;
      this.HideGroupNodes = false;
    }

    public virtual ILayoutStep CoreLayouter
    {
      get
      {
        return this.coreLayouter;
      }
      set
      {
        this.coreLayouter = value;
      }
    }

    /// <summary>
    /// Exposes the stored integer code by casting it to RankLevel.
    /// </summary>
    public virtual RankLevel Operation
    {
      get
      {
        return (RankLevel) this.operation;
      }
      set
      {
        this.operation = (int) value;
        // Choosing any operation other than RankLevel.High turns best-fit off, so
        // BestFitRotationEnabled must be set after Operation for it to stick.
        if (value == RankLevel.High)
          return;
        this.bestFitRotationEnabled = false;
      }
    }

    public virtual double RotationAngle
    {
      get
      {
        return this.rotationAngle;
      }
      set
      {
        this.rotationAngle = value;
      }
    }

    public virtual bool BestFitRotationEnabled
    {
      get
      {
        return this.bestFitRotationEnabled;
      }
      set
      {
        this.bestFitRotationEnabled = value;
      }
    }

    public virtual void SetTargetRatios(double width, double height)
    {
      this.targetWidth = width;
      this.targetHeight = height;
    }

    public virtual bool ScaleNodeSize
    {
      get
      {
        return this.scaleNodeSize;
      }
      set
      {
        this.scaleNodeSize = value;
      }
    }

    /// <summary>
    /// Write-only shortcut that sets the same factor on both axes.
    /// </summary>
    public virtual double ScaleFactor
    {
      set
      {
        this.scaleFactorX = this.scaleFactorY = value;
      }
    }

    public virtual void SetScaleFactors(double scaleX, double scaleY)
    {
      this.scaleFactorX = scaleX;
      this.scaleFactorY = scaleY;
    }

    public virtual double ScaleFactorY
    {
      get
      {
        return this.scaleFactorY;
      }
    }

    public virtual double ScaleFactorX
    {
      get
      {
        return this.scaleFactorX;
      }
    }

    /// <summary>
    /// Accepts every graph.
    /// </summary>
    public override bool CanApplyLayout(LayoutGraph graph)
    {
      return true;
    }

    public override void ApplyLayout(LayoutGraph graph)
    {
      // The core layouter runs first, so the transform works on its output.
      if (this.CoreLayouter != null)
        this.CoreLayouter.Apply(graph);
      GraphBounds graphBounds = graph.GetBounds();
      // A graph whose bounds have no width or no height is left as is, and the group pass at the
      // end is skipped too.
      if (graphBounds.Width <= 0 || graphBounds.Height <= 0)
        return;
      switch (this.operation)
      {
        // Vertical mirror: node centers and bends are reflected across the horizontal center line,
        // and port offsets, being relative to their node, have y negated.
        case 0:
          INodeCursor verticalNodes = graph.GetNodeCursor();
          while (verticalNodes.IsValid)
          {
            Vertex node = verticalNodes.Node;
            Point2 position = graph.GetCenter(node);
            graph.SetCenter(node, GraphRotator.MirrorVertically(position, graphBounds));
            verticalNodes.Advance();
          }
          IEdgeCursor verticalEdges = graph.GetEdgeCursor();
          while (verticalEdges.IsValid)
          {
            Edge edge = verticalEdges.Edge;
            Point2 sourcePortOffset = graph.GetSourcePointRel(edge);
            graph.SetSourcePointRel(edge, new Point2(sourcePortOffset.X, -sourcePortOffset.Y));
            Point2 targetPortOffset = graph.GetTargetPointRel(edge);
            graph.SetTargetPointRel(edge, new Point2(targetPortOffset.X, -targetPortOffset.Y));
            ObjectList pointList = new ObjectList();
            IPointHolder edgePoints = graph.GetPoints(edge).GetPointIterator();
            while (edgePoints.IsValid)
            {
              pointList.Add(GraphRotator.MirrorVertically(edgePoints.Point, graphBounds));
              edgePoints.Advance();
            }
            graph.SetPoints(edge, new PointPath((IObjectList) pointList));
            verticalEdges.Advance();
          }
          break;
        // Horizontal mirror: the same steps as case 0, with x in place of y.
        case 1:
          INodeCursor horizontalNodes = graph.GetNodeCursor();
          while (horizontalNodes.IsValid)
          {
            Vertex node = horizontalNodes.Node;
            Point2 position = graph.GetCenter(node);
            graph.SetCenter(node, GraphRotator.MirrorHorizontally(position, graphBounds));
            horizontalNodes.Advance();
          }
          ObjectList horizontalPoints = new ObjectList();
          IEdgeCursor horizontalEdges = graph.GetEdgeCursor();
          while (horizontalEdges.IsValid)
          {
            Edge edge = horizontalEdges.Edge;
            Point2 sourcePortOffset = graph.GetSourcePointRel(edge);
            graph.SetSourcePointRel(edge, new Point2(-sourcePortOffset.X, sourcePortOffset.Y));
            Point2 targetPortOffset = graph.GetTargetPointRel(edge);
            graph.SetTargetPointRel(edge, new Point2(-targetPortOffset.X, targetPortOffset.Y));
            horizontalPoints.Clear();
            IPointHolder edgePoints = graph.GetPoints(edge).GetPointIterator();
            while (edgePoints.IsValid)
            {
              horizontalPoints.Add(GraphRotator.MirrorHorizontally(edgePoints.Point, graphBounds));
              edgePoints.Advance();
            }
            graph.SetPoints(edge, new PointPath((IObjectList) horizontalPoints));
            horizontalEdges.Advance();
          }
          break;
        case 2:
          // Best-fit picks its own angle from the target ratio and ignores rotationAngle.
          if (this.bestFitRotationEnabled)
          {
            GraphRotator.RotateToBestFit(graph, this.targetWidth, this.targetHeight);
            break;
          }
          GraphRotator.RotateGraph(graph, this.rotationAngle, graphBounds);
          break;
        case 3:
          // Scaling about the bounds center: translate there, scale, translate back, so a
          // coordinate maps to center + factor * (coordinate - center). With center x 50 and
          // factor 2, x 70 becomes 90.
          AffineTransform affineTransform = new AffineTransform();
          double centerX = (double) (graphBounds.X + graphBounds.Width / 2);
          double centerY = (double) (graphBounds.Y + graphBounds.Height / 2);
          PointBase.MutablePoint point = new PointBase.MutablePoint();
          affineTransform.Translate(centerX, centerY);
          affineTransform.Scale(this.scaleFactorX, this.scaleFactorY);
          affineTransform.Translate(-centerX, -centerY);
          INodeCursor scaleNodes = graph.GetNodeCursor();
          while (scaleNodes.IsValid)
          {
            Vertex node = scaleNodes.Node;
            point.SetLocation(graph.GetCenterX(node), graph.GetCenterY(node));
            affineTransform.Transform(point, point);
            // Node size and port offsets change only when scaleNodeSize is set; the center itself
            // always moves.
            if (this.scaleNodeSize)
            {
              graph.SetSize(node, graph.GetWidth(node) * this.scaleFactorX, graph.GetHeight(node) * this.scaleFactorY);
              IEdgeCursor incidentEdges = node.EnumerateIncidentEdges();
              while (incidentEdges.IsValid)
              {
                Edge edge = incidentEdges.Edge;
                // Source and target are tested separately so that a self-loop gets both of its
                // port offsets scaled.
                if (object.ReferenceEquals((object) edge.Source, (object) node))
                {
                  Point2 sourcePortOffset = graph.GetSourcePointRel(edge);
                  graph.SetSourcePointRel(edge, new Point2(sourcePortOffset.XCoord * this.scaleFactorX, sourcePortOffset.YCoord * this.scaleFactorY));
                }
                if (object.ReferenceEquals((object) edge.Target, (object) node))
                {
                  Point2 targetPortOffset = graph.GetTargetPointRel(edge);
                  graph.SetTargetPointRel(edge, new Point2(targetPortOffset.XCoord * this.scaleFactorX, targetPortOffset.YCoord * this.scaleFactorY));
                }
                incidentEdges.Advance();
              }
            }
            graph.SetCenter(node, point.X, point.Y);
            scaleNodes.Advance();
          }
          // Bends go through the same transform as node centers; node sizes play no part in it.
          ObjectList scaledPoints = new ObjectList();
          IEdgeCursor scaleEdges = graph.GetEdgeCursor();
          while (scaleEdges.IsValid)
          {
            Edge edge = scaleEdges.Edge;
            scaledPoints.Clear();
            IPointHolder edgePoints = graph.GetPoints(edge).GetPointIterator();
            while (edgePoints.IsValid)
            {
              Point2 bend = edgePoints.Point;
              point.SetLocation(bend.X, bend.Y);
              affineTransform.Transform(point, point);
              scaledPoints.Add(new Point2(point.X, point.Y));
              edgePoints.Advance();
            }
            graph.SetPoints(edge, new PointPath((IObjectList) scaledPoints));
            scaleEdges.Advance();
          }
          break;
      }
      if (!GroupTree.IsFlat(graph))
        new CompositeLayouter().Apply(graph);
    }

    /// <summary>
    /// Rotates node centers and bends by angle degrees about the center of the given bounds; port
    /// offsets keep their values.
    /// </summary>
    private static void RotateGraph(LayoutGraph graph, double angle, GraphBounds graphBounds)
    {
      AffineTransform affineTransform = new AffineTransform();
      double centerX = (double) (graphBounds.X + graphBounds.Width / 2);
      double centerY = (double) (graphBounds.Y + graphBounds.Height / 2);
      PointBase.MutablePoint point = new PointBase.MutablePoint();
      affineTransform.Translate(centerX, centerY);
      affineTransform.Rotate(GeometryUtils.DegreesToRadians(angle));
      affineTransform.Translate(-centerX, -centerY);
      INodeCursor nodeCursor = graph.GetNodeCursor();
      while (nodeCursor.IsValid)
      {
        Vertex node = nodeCursor.Node;
        point.SetLocation(graph.GetCenterX(node), graph.GetCenterY(node));
        affineTransform.Transform(point, point);
        graph.SetCenter(node, point.X, point.Y);
        nodeCursor.Advance();
      }
      ObjectList pointList = new ObjectList();
      IEdgeCursor edgeCursor = graph.GetEdgeCursor();
      while (edgeCursor.IsValid)
      {
        Edge edge = edgeCursor.Edge;
        pointList.Clear();
        IPointHolder edgePoints = graph.GetPoints(edge).GetPointIterator();
        while (edgePoints.IsValid)
        {
          Point2 bend = edgePoints.Point;
          point.SetLocation(bend.X, bend.Y);
          affineTransform.Transform(point, point);
          pointList.Add(new Point2(point.X, point.Y));
          edgePoints.Advance();
        }
        graph.SetPoints(edge, new PointPath((IObjectList) pointList));
        edgeCursor.Advance();
      }
    }

    /// <summary>
    /// Computes the best angle, rotates about the current bounds center, and returns that angle in
    /// degrees.
    /// </summary>
    public static double RotateToBestFit(LayoutGraph graph, double width, double height)
    {
      double angle = GraphRotator.ComputeBestFitAngle(graph, width, height);
      GraphRotator.RotateGraph(graph, angle, graph.GetBounds());
      return angle;
    }

    public static double ComputeBestFitAngle(LayoutGraph graph, double width, double height)
    {
      // With one node or none there is nothing to orient, so 0 is returned.
      if (graph.NodeCount <= 1)
        return 0.0;
      ObjectLinkedList pointList = GraphRotator.CollectPoints(graph);
      double bestDifference = double.MaxValue;
      double bestAngle = 0.0;
      // Tries the 36 angles 0, 10, ..., 350 degrees; the strict < keeps the smallest angle when
      // scores tie.
      for (double angle = 0.0; angle < 360.0; angle += 10.0)
      {
        Extent extent = GraphRotator.GetRotatedExtent(pointList, angle);
        // Cross-multiplying compares extent.Width / extent.Height with width / height without
        // dividing, so a zero extent height causes no error. For a 2:1 target, a 100 by 100 extent
        // scores |100 - 200| = 100, while a 140 by 70 extent scores |140 - 140| = 0 and wins.
        double difference = Math.Abs(extent.Width * height - width * extent.Height);
        if (difference < bestDifference)
        {
          bestDifference = difference;
          bestAngle = angle;
        }
      }
      return bestAngle;
    }

    /// <summary>
    /// Scales node centers and bends so the centers of the outermost nodes span the target bounds
    /// less half of those nodes' sizes, then moves the result to the bounds' corner. Returns
    /// {scaleX, scaleY}: zeros for an empty graph, and ones, with nothing changed, when the current
    /// span is 1 or less on either axis.
    /// </summary>
    public static double[] FitGraphToBounds(LayoutGraph graph, GraphBounds bounds)
    {
      double[] factors = new double[2];
      if (graph.NodeCount == 0)
        return factors;
      Vertex leftmost = (Vertex) null;
      Vertex rightmost = (Vertex) null;
      Vertex topmost = (Vertex) null;
      Vertex bottommost = (Vertex) null;
      double minX = double.MaxValue;
      double minY = double.MaxValue;
      double maxX = double.MinValue;
      double maxY = double.MinValue;
      INodeCursor nodeCursor = graph.GetNodeCursor();
      while (nodeCursor.IsValid)
      {
        Vertex node = nodeCursor.Node;
        IRectangle nodeRealizer = graph.GetNodeLayout(node);
        // The extreme nodes are picked by the outer edges of their rectangles, but currentBounds
        // below measures between those nodes' centers.
        if (nodeRealizer.X < minX)
        {
          minX = nodeRealizer.X;
          leftmost = node;
        }
        if (nodeRealizer.X + nodeRealizer.Width > maxX)
        {
          maxX = nodeRealizer.X + nodeRealizer.Width;
          rightmost = node;
        }
        if (nodeRealizer.Y < minY)
        {
          minY = nodeRealizer.Y;
          topmost = node;
        }
        if (nodeRealizer.Y + nodeRealizer.Height > maxY)
        {
          maxY = nodeRealizer.Y + nodeRealizer.Height;
          bottommost = node;
        }
        nodeCursor.Advance();
      }
      GraphBounds currentBounds = new GraphBounds((int) graph.GetCenterX(leftmost), (int) graph.GetCenterY(topmost), (int) (graph.GetCenterX(rightmost) - graph.GetCenterX(leftmost)), (int) (graph.GetCenterY(bottommost) - graph.GetCenterY(topmost)));
      double leftHalf = graph.GetWidth(leftmost) / 2.0;
      double rightHalf = graph.GetWidth(rightmost) / 2.0;
      double topHalf = graph.GetHeight(topmost) / 2.0;
      double bottomHalf = graph.GetHeight(bottommost) / 2.0;
      // Shrinking the target by half of the extreme nodes' sizes keeps their outer edges inside
      // once the centers are scaled.
      GraphBounds targetBounds = new GraphBounds((int) ((double) bounds.X + leftHalf), (int) ((double) bounds.Y + rightHalf), (int) ((double) bounds.Width - leftHalf - rightHalf), (int) ((double) bounds.Height - topHalf - bottomHalf));
      if (currentBounds.Width > 1 && currentBounds.Height > 1)
      {
        // Example: centers spanning 200 across, a target width of 500 and end nodes 40 and 60 wide
        // give a target span of 450 and scaleX 2.25.
        double scaleX = (double) targetBounds.Width / (double) currentBounds.Width;
        double scaleY = (double) targetBounds.Height / (double) currentBounds.Height;
        factors[0] = scaleX;
        factors[1] = scaleY;
        INodeCursor scaleCursor = graph.GetNodeCursor();
        while (scaleCursor.IsValid)
        {
          Vertex node = scaleCursor.Node;
          // Scaling is about the origin, not the graph center, which is why the graph is
          // translated afterwards.
          graph.SetCenter(node, graph.GetCenterX(node) * scaleX, graph.GetCenterY(node) * scaleY);
          scaleCursor.Advance();
        }
        ObjectList pointList = new ObjectList();
        IEdgeCursor edgeCursor = graph.GetEdgeCursor();
        while (edgeCursor.IsValid)
        {
          Edge edge = edgeCursor.Edge;
          pointList.Clear();
          IPointHolder edgePoints = graph.GetPoints(edge).GetPointIterator();
          while (edgePoints.IsValid)
          {
            Point2 bend = edgePoints.Point;
            pointList.Add(new Point2(bend.XCoord * scaleX, bend.YCoord * scaleY));
            edgePoints.Advance();
          }
          graph.SetPoints(edge, new PointPath((IObjectList) pointList));
          edgeCursor.Advance();
        }
        // Aligns the scaled graph's top-left corner with bounds.X and bounds.Y.
        GraphBounds graphBounds = graph.GetBounds();
        double deltaX = (double) bounds.X - (double) graphBounds.X;
        double deltaY = (double) bounds.Y - (double) graphBounds.Y;
        GraphRotator.TranslateGraph(graph, deltaX, deltaY);
        return factors;
      }
      factors[0] = 1.0;
      factors[1] = 1.0;
      return factors;
    }

    /// <summary>
    /// Shrinks, and never enlarges, the spread of node centers so that each node fits in the frame,
    /// then centers the graph in the frame if it still extends past it. Returns without changes for
    /// an empty graph or when any node is larger than the frame.
    /// </summary>
    public static void ScaleGraphToFit(LayoutGraph graph, double x, double y, double w, double h)
    {
      RectangleBase.FrameRectangle frame = new RectangleBase.FrameRectangle(x, y, w, h);
      if (graph.NodeCount == 0)
        return;
      double minX = double.MaxValue;
      double minY = double.MaxValue;
      double maxX = double.MinValue;
      double maxY = double.MinValue;
      INodeCursor boundsCursor = graph.GetNodeCursor();
      while (boundsCursor.IsValid)
      {
        Vertex node = boundsCursor.Node;
        // A node wider or taller than the frame can never fit, so the graph is left untouched.
        if (graph.GetWidth(node) > w || !(graph.GetHeight(node) <= h))
          return;
        minX = Math.Min(minX, graph.GetCenterX(node));
        minY = Math.Min(minY, graph.GetCenterY(node));
        maxX = Math.Max(maxX, graph.GetCenterX(node));
        maxY = Math.Max(maxY, graph.GetCenterY(node));
        boundsCursor.Advance();
      }
      // Center of the box around the node centers, from which each node's room is measured.
      double centerX = minX + (maxX - minX) / 2.0;
      double centerY = minY + (maxY - minY) / 2.0;
      double halfWidth = w / 2.0;
      double halfHeight = h / 2.0;
      double scaleX = 1.0;
      double scaleY = 1.0;
      INodeCursor scaleCursor = graph.GetNodeCursor();
      while (scaleCursor.IsValid)
      {
        Vertex node = scaleCursor.Node;
        double distanceX = Math.Abs(centerX - graph.GetCenterX(node));
        double distanceY = Math.Abs(centerY - graph.GetCenterY(node));
        double roomX = halfWidth - graph.GetWidth(node) / 2.0;
        double roomY = halfHeight - graph.GetHeight(node) / 2.0;
        // Each node limits the factor to its free room divided by its offset: frame width 100 and
        // a node 20 wide at x distance 60 give (50 - 10) / 60, about 0.67. A node on the center
        // line gives an infinite ratio, which Math.Min passes over while its room is positive.
        // Starting at 1.0 keeps both factors at or below 1.
        scaleX = Math.Min(scaleX, roomX / distanceX);
        scaleY = Math.Min(scaleY, roomY / distanceY);
        scaleCursor.Advance();
      }
      if (scaleX < 1.0 || scaleY < 1.0)
      {
        // The scaling runs through a fresh rotator that has no core layouter and keeps node sizes
        // unchanged.
        GraphRotator rotator = new GraphRotator();
        rotator.Operation = RankLevel.Highest;
        rotator.SetScaleFactors(scaleX, scaleY);
        rotator.ScaleNodeSize = false;
        rotator.ApplyLayout(graph);
      }
      RectangleBase nodeBounds = LayoutUtilities.GetGraphBounds(graph, graph.GetNodeCursor(), graph.GetEdgeCursor());
      // If the result still extends past the frame, the nodes and their inner edges move so that
      // the graph and frame centers coincide.
      if (!frame.Contains(nodeBounds))
        LayoutUtilities.TranslateNodesAndInnerEdges(graph, graph.GetNodeCursor(), frame.CenterX - nodeBounds.CenterX, frame.CenterY - nodeBounds.CenterY);
    }

    /// <summary>
    /// Shifts every node center and every bend by the same offset; port offsets are relative and
    /// stay unchanged.
    /// </summary>
    public static void TranslateGraph(LayoutGraph graph, double deltaX, double deltaY)
    {
      INodeCursor nodeCursor = graph.GetNodeCursor();
      while (nodeCursor.IsValid)
      {
        Vertex node = nodeCursor.Node;
        graph.SetCenter(node, graph.GetCenterX(node) + deltaX, graph.GetCenterY(node) + deltaY);
        nodeCursor.Advance();
      }
      ObjectList pointList = new ObjectList();
      IEdgeCursor edgeCursor = graph.GetEdgeCursor();
      while (edgeCursor.IsValid)
      {
        Edge edge = edgeCursor.Edge;
        pointList.Clear();
        IPointHolder edgePoints = graph.GetPoints(edge).GetPointIterator();
        while (edgePoints.IsValid)
        {
          Point2 bend = edgePoints.Point;
          pointList.Add(new Point2(bend.XCoord + deltaX, bend.YCoord + deltaY));
          edgePoints.Advance();
        }
        graph.SetPoints(edge, new PointPath((IObjectList) pointList));
        edgeCursor.Advance();
      }
    }

    private static Point2 MirrorVertically(Point2 point, GraphBounds graphBounds)
    {
      // Reflects across the line y = Y + Height / 2: with Y 10 and Height 100, y 30 becomes 120 -
      // 30 = 90.
      return new Point2(point.XCoord, (double) (2 * graphBounds.Y + graphBounds.Height) - point.YCoord);
    }

    private static Point2 MirrorHorizontally(Point2 point, GraphBounds graphBounds)
    {
      // Reflects across the vertical center line: x becomes 2X + Width - x.
      return new Point2((double) (2 * graphBounds.X + graphBounds.Width) - point.XCoord, point.YCoord);
    }

    /// <summary>
    /// Gathers node centers from their layout rectangles, plus every edge point, into one point
    /// cloud for the best-fit search.
    /// </summary>
    private static ObjectLinkedList CollectPoints(LayoutGraph graph)
    {
      ObjectLinkedList points = new ObjectLinkedList();
      INodeCursor nodeCursor = graph.GetNodeCursor();
      while (nodeCursor.IsValid)
      {
        IRectangle nodeRealizer = graph.GetNodeLayout(nodeCursor.Node);
        points.Add((object) new Point2(nodeRealizer.X + nodeRealizer.Width / 2.0, nodeRealizer.Y + nodeRealizer.Height / 2.0));
        nodeCursor.Advance();
      }
      IEdgeCursor edgeCursor = graph.GetEdgeCursor();
      while (edgeCursor.IsValid)
      {
        IPathLayout edgePath = graph.GetEdgeLayout(edgeCursor.Edge);
        for (int index = 0; index < edgePath.GetPointCount(); ++index)
          points.Add((object) edgePath.GetPoint(index));
        edgeCursor.Advance();
      }
      return GeometryUtils.CloneMesh(points);
    }

    private static Extent GetRotatedExtent(ObjectLinkedList points, double angle)
    {
      // Rotation is about the origin; the width and height of the extent do not depend on the
      // pivot, so this gives the same result as rotating about the graph center.
      angle = GeometryUtils.DegreesToRadians(angle);
      double minX = double.MaxValue;
      double maxX = double.MinValue;
      double minY = double.MaxValue;
      double maxY = double.MinValue;
      double cos = Math.Cos(angle);
      double sin = Math.Sin(angle);
      GraphAlgorithms.ICursor cursor = points.GetCursor();
      while (cursor.IsValid)
      {
        Point2 current = (Point2) cursor.Current;
        double rotatedX = current.X * cos - current.Y * sin;
        double rotatedY = current.X * sin + current.Y * cos;
        if (rotatedX < minX)
          minX = rotatedX;
        if (rotatedY < minY)
          minY = rotatedY;
        if (rotatedX > maxX)
          maxX = rotatedX;
        if (rotatedY > maxY)
          maxY = rotatedY;
        cursor.Advance();
      }
      // Width and height of the axis-aligned box around the rotated points.
      return new Extent(maxX - minX, maxY - minY);
    }
  }
}
