/*
 * Moves the node centers of a layout graph with magnifying-lens effects around a center point.
 * Effects are queued by the Add methods and run in insertion order on every node center when Apply
 * is called, each effect rewriting one shared mutable point, so later effects see earlier results.
 * The static helpers apply a single effect at once without queuing it. Each effect magnifies
 * inside an inner radius, eases off between the two radii and shifts points beyond the outer
 * radius by a constant amount. Only node centers move; edge points keep their coordinates.
 */
using System;
using App.Geometry;
using App.Maps;
using Collections;
using Geometry;
using GraphAlgorithms;
using GraphLayout;

namespace Graph.Anchoring
{
  internal class DistortionLayouter : ILayoutStep
  {
    /// <summary>
    /// Queued IPointEffect instances, applied in the order they were added; nothing in this class
    /// removes them.
    /// </summary>
    private IObjectList effects;

    public DistortionLayouter()
    {
      this.effects = (IObjectList) new ObjectList();
    }

    public virtual void AddRadialEffect(Point2 center, double innerRadius, double outerRadius, double magnification)
    {
      this.effects.Add((object) new DistortionLayouter.RadialFalloffEffect(center, innerRadius, outerRadius, magnification));
    }

    public virtual void AddDirectionalEffect(Point2 center, double innerRadius, double outerRadius, double yScale, double magnification)
    {
      this.effects.Add((object) new DistortionLayouter.DirectionalFalloffEffect(center, innerRadius, outerRadius, yScale, magnification));
    }

    /// <summary>
    /// Accepts every graph; Apply places no requirement on its structure.
    /// </summary>
    public virtual bool TryApply(LayoutGraph graph)
    {
      return true;
    }

    public virtual void Apply(LayoutGraph graph)
    {
      // One point is reused for all nodes: loaded from the node center, passed through every
      // effect, then written back.
      PointBase.MutablePoint point = new PointBase.MutablePoint();
      INodeCursor nodeCursor = graph.GetNodeCursor();
      while (nodeCursor.IsValid)
      {
        point.pointX = graph.GetCenterX(nodeCursor.Node);
        point.pointY = graph.GetCenterY(nodeCursor.Node);
        // Effects compose: two radial effects on one center, each with inner radius 10 and
        // magnification 2, take a point at distance 5 to 10 and then to 20.
        for (int index = 0; index < this.effects.Count; ++index)
          ((DistortionLayouter.IPointEffect) this.effects.GetElementAt(index)).ApplyTo(point);
        graph.SetCenter(nodeCursor.Node, point.pointX, point.pointY);
        nodeCursor.Advance();
      }
    }

    public static void ApplyRadialEffect(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double magnification)
    {
      DistortionLayouter.ApplyEffect(graph, (DistortionLayouter.IPointEffect) new DistortionLayouter.RadialFalloffEffect(new Point2(centerX, centerY), innerRadius, outerRadius, magnification));
    }

    public static void ApplyDirectionalEffect(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double yScale, double magnification)
    {
      DistortionLayouter.ApplyEffect(graph, (DistortionLayouter.IPointEffect) new DistortionLayouter.DirectionalFalloffEffect(new Point2(centerX, centerY), innerRadius, outerRadius, yScale, magnification));
    }

    /// <summary>
    /// The same per-node pass as Apply, but for one given effect and with no instance needed.
    /// </summary>
    public static void ApplyEffect(LayoutGraph graph, DistortionLayouter.IPointEffect distortion)
    {
      PointBase.MutablePoint point = new PointBase.MutablePoint();
      INodeCursor nodeCursor = graph.GetNodeCursor();
      while (nodeCursor.IsValid)
      {
        point.pointX = graph.GetCenterX(nodeCursor.Node);
        point.pointY = graph.GetCenterY(nodeCursor.Node);
        distortion.ApplyTo(point);
        graph.SetCenter(nodeCursor.Node, point.pointX, point.pointY);
        nodeCursor.Advance();
      }
    }

    /// <summary>
    /// An effect rewrites the coordinates of the point it is given in place.
    /// </summary>
    public interface IPointEffect
    {
      void ApplyTo(PointBase.MutablePoint point);
    }

    private sealed class RadialFalloffEffect : DistortionLayouter.IPointEffect
    {
      private Point2 center;
      private double innerRadius;
      private double outerRadius;
      private double magnification;
      private double falloff;
      private double outerOffset;
      private double aspectRatio;

      /// <summary>
      /// Circular lens: the aspect ratio is fixed at 1.0.
      /// </summary>
      public RadialFalloffEffect(Point2 center, double innerRadius, double outerRadius, double magnification)
        : this(center, innerRadius, outerRadius, 1.0, magnification)
      {
      }

      public RadialFalloffEffect(Point2 center, double innerRadius, double outerRadius, double aspectRatio, double magnification)
      {
        this.center = center;
        this.innerRadius = innerRadius;
        this.outerRadius = outerRadius;
        this.magnification = magnification;
        this.aspectRatio = aspectRatio;
        // The falloff makes the middle band meet the outer band with slope 1, so the mapping has
        // no kink at outerRadius. With innerRadius 10, outerRadius 30 and magnification 2, falloff
        // = 1 / 40 = 0.025 and outerOffset = 60 - 0.025 * 400 = 50. It expects outerRadius above
        // innerRadius, since it divides by their difference.
        this.falloff = (magnification - 1.0) / (2.0 * (outerRadius - innerRadius));
        // outerOffset is the middle-band value at outerRadius, from which the outer band
        // continues.
        this.outerOffset = magnification * outerRadius - this.falloff * (outerRadius - innerRadius) * (outerRadius - innerRadius);
      }

      public void ApplyTo(PointBase.MutablePoint point)
      {
        double deltaX = point.pointX - this.center.XCoord;
        // Dividing deltaY by aspectRatio measures distance in an ellipse; the factor is multiplied
        // back when the point is written.
        double deltaY = (point.pointY - this.center.YCoord) / this.aspectRatio;
        double distance = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
        // A point exactly at the center stays put, which also avoids dividing by a zero distance
        // below.
        if (distance == 0.0)
          return;
        double distorted;
        // With the numbers above, distance 5 maps to 10, distance 20 to 40 - 100 * 0.025 = 37.5,
        // and distance 40 to 50 + 10 = 60.
        if (distance < this.innerRadius)
          distorted = distance * this.magnification;
        else if (distance < this.outerRadius)
          distorted = distance * this.magnification - (distance - this.innerRadius) * (distance - this.innerRadius) * this.falloff;
        else
          distorted = this.outerOffset + distance - this.outerRadius;
        // The point moves along its ray from the center, scaled by distorted / distance, so its
        // direction is kept.
        point.pointX = this.center.XCoord + deltaX * distorted / distance;
        point.pointY = this.center.YCoord + this.aspectRatio * deltaY * distorted / distance;
      }
    }

    private sealed class DirectionalFalloffEffect : DistortionLayouter.IPointEffect
    {
      private Point2 center;
      private double yScale;
      private double innerRadius;
      private double outerRadius;
      private double magnification;
      private double falloff;
      private double outerOffset;

      public DirectionalFalloffEffect(Point2 center, double innerRadius, double outerRadius, double yScale, double magnification)
      {
        this.center = center;
        this.innerRadius = innerRadius;
        this.outerRadius = outerRadius;
        this.yScale = yScale;
        this.magnification = magnification;
        this.falloff = (magnification - 1.0) / (2.0 * (outerRadius - innerRadius));
        this.outerOffset = magnification * outerRadius - this.falloff * (outerRadius - innerRadius) * (outerRadius - innerRadius);
      }

      /// <summary>
      /// Distorts each axis separately with the same piecewise curve, rather than by radial
      /// distance.
      /// </summary>
      public void ApplyTo(PointBase.MutablePoint point)
      {
        double deltaX = point.pointX - this.center.XCoord;
        double deltaY = point.pointY - this.center.YCoord;
        double distanceX = Math.Abs(deltaX);
        double distortedX;
        // A zero x offset gives zero here, keeping the point on the center's vertical line.
        if (distanceX == 0.0)
          distortedX = 0.0;
        else if (distanceX < this.innerRadius)
          distortedX = distanceX * this.magnification;
        else if (distanceX < this.outerRadius)
          distortedX = distanceX * this.magnification - (distanceX - this.innerRadius) * (distanceX - this.innerRadius) * this.falloff;
        else
          distortedX = this.outerOffset + distanceX - this.outerRadius;
        // The sign of deltaX is restored after its magnitude is distorted.
        point.pointX = deltaX <= 0.0 ? this.center.XCoord - distortedX : this.center.XCoord + distortedX;
        // yScale stretches the y offset before the curve and is not divided back: with yScale 0.5,
        // innerRadius 10 and magnification 2, an offset of 8 becomes 4 and then 8.
        double distanceY = Math.Abs(deltaY) * this.yScale;
        double distortedY;
        // No zero test is needed on y because nothing divides by distanceY; zero maps to zero.
        if (distanceY < this.innerRadius)
          distortedY = distanceY * this.magnification;
        else if (distanceY < this.outerRadius)
          distortedY = distanceY * this.magnification - (distanceY - this.innerRadius) * (distanceY - this.innerRadius) * this.falloff;
        else
          distortedY = this.outerOffset + distanceY - this.outerRadius;
        // A deltaY of zero takes the minus branch, but distortedY is then zero, so y is unchanged.
        point.pointY = deltaY <= 0.0 ? this.center.YCoord - distortedY : this.center.YCoord + distortedY;
      }
    }
  }
}
