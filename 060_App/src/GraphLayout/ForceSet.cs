/*
 * Combines several independent forces into one evaluator: Evaluate asks each stored Force, in list
 * order, for its vector and adds it to the caller's result. Force carries an enabled flag that its
 * subclasses read inside Evaluate, rather than being skipped when disabled. TargetedForce adds an
 * anchor point and a range; SpringForce and ExponentialForce pull toward the anchor inside that
 * range, and BarrierForce acts near a line segment. In the subclasses shown, a disabled force
 * subtracts the vertex's GetMaxY from the distance and reverses its direction.
 */
namespace GraphLayout
{
    using Collections;
    using System;

    internal class ForceSet : IFunctionEvaluator
    {
        private IObjectList forces;

        /// <summary>
        /// There is no duplicate check: a force added twice is evaluated and summed twice.
        /// </summary>
        public virtual void Add(ForceSet.Force force)
        {
            this.forces.Add(force);
        }

        public virtual void Remove(ForceSet.Force force)
        {
            // Only the entry at the index IndexOf reports is removed; an absent force is ignored.
            int index = this.forces.IndexOf(force);
            if (index >= 0)
            {
                this.forces.Remove(index);
            }
        }

        public virtual void Clear()
        {
            this.forces.Clear();
        }

        public virtual IObjectList Forces() => 
            CollectionUtils.WrapReadOnlyList(this.forces);

        /// <summary>
        /// result is not cleared here; each force's vector is added to what result already holds,
        /// so callers zero it beforehand when they want only the sum.
        /// </summary>
        public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
        {
            IMutableVector partial = new Point3F();
            int index = 0;
            while (true)
            {
                if (index >= this.forces.Count)
                {
                    return result;
                }
                ForceSet.Force force = (ForceSet.Force) this.forces.GetElementAt(index);
                // The scratch vector is zeroed before every force because a force that is out of
                // range returns it unchanged, which would otherwise add the previous force's
                // vector again.
                partial.Normalize();
                result.AddVector(force.Evaluate(vertex, context, partial));
                index++;
            }
        }

        public ForceSet()
        {
            this.forces = new ObjectList();
        }

        public abstract class Force : IFunctionEvaluator
        {
            /// <summary>
            /// Read by the subclasses in Evaluate to choose direction and distance, not to switch
            /// the force off.
            /// </summary>
            protected bool enabled;

            protected Force()
            {
                this.enabled = true;
            }

            protected Force(bool enabled)
            {
                this.enabled = enabled;
            }

            public abstract IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result);
            internal virtual void Enable()
            {
                this.enabled = true;
            }

            internal virtual void Disable()
            {
                this.enabled = false;
            }

            internal virtual bool IsEnabled() => 
                this.enabled;

            internal virtual bool IsDisabled() => 
                !this.enabled;
        }

        public abstract class TargetedForce : ForceSet.Force
        {
            private const int DefaultLength = 150;
            protected IVector anchor;
            protected double length;

            protected TargetedForce() : this(new Point3F(), 150.0)
            {
            }

            protected TargetedForce(IVector anchor, double length) : this(anchor, length, true)
            {
            }

            protected TargetedForce(IVector anchor, double length, bool enabled) : base(enabled)
            {
                this.anchor = anchor;
                this.length = length;
            }

            /// <summary>
            /// Leaves anchor null and length 0, so Anchor and Length must be set before Evaluate is
            /// called.
            /// </summary>
            protected TargetedForce(bool enabled) : base(enabled)
            {
            }

            public virtual IVector Anchor() => 
                this.anchor;

            public virtual void Anchor(IVector anchor)
            {
                this.anchor = anchor;
            }

            public virtual double Length() => 
                this.length;

            public virtual void Length(double length)
            {
                this.length = length;
            }
        }

        public class SpringForce : ForceSet.TargetedForce
        {
            public SpringForce()
            {
            }

            public SpringForce(IVector anchor, double length) : base(anchor, length)
            {
            }

            public SpringForce(bool enabled) : base(enabled)
            {
            }

            public SpringForce(IVector anchor, double length, bool enabled) : base(anchor, length, enabled)
            {
            }

            /// <summary>
            /// Pulls the vertex toward the anchor in the XY plane with a strength that falls
            /// linearly from 1 at the anchor to 0 at distance length; beyond that range, result is
            /// left as passed in. Example: length 150 and distance 50 give strength 1 − 50/150 ≈
            /// 0.67 along the unit direction to the anchor.
            /// </summary>
            public override IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
            {
                IVector position = vertex.GetVector();
                double dx = this.anchor.GetX() - position.GetX();
                double dy = this.anchor.GetY() - position.GetY();
                double distance = this.enabled ? Math.Sqrt((dx * dx) + (dy * dy)) : (Math.Sqrt((dx * dx) + (dy * dy)) - vertex.GetMaxY());
                // Clamping keeps the division by distance finite when the vertex sits on the
                // anchor or, when disabled, lies within its own GetMaxY of it.
                distance = Math.Max(distance, 0.001);
                if ((distance <= this.length) && (distance >= 0.001))
                {
                    double strength = 1.0 - (distance / this.length);
                    double forceX = (dx / distance) * strength;
                    double forceY = (dy / distance) * strength;
                    // Enabled forces point toward the anchor, disabled ones away from it.
                    result.SetX(this.enabled ? forceX : -forceX);
                    result.SetY(this.enabled ? forceY : -forceY);
                    result.SetZ(0.0);
                }
                return result;
            }
        }

        public class ExponentialForce : ForceSet.TargetedForce
        {
            public ExponentialForce()
            {
            }

            public ExponentialForce(IVector anchor, double length) : base(anchor, length)
            {
            }

            public ExponentialForce(IVector anchor, double length, bool enabled) : base(anchor, length, enabled)
            {
            }

            public ExponentialForce(bool enabled) : base(enabled)
            {
            }

            /// <summary>
            /// Works like SpringForce, but the strength is r·e^(−r) with r = squaredDistance /
            /// (4·length²), computed from the undiminished squared distance even when disabled.
            /// When enabled, r stays at or below 0.25 inside the range, where r·e^(−r) still rises,
            /// so the pull grows with distance. For example, length 150 and distance 150 give r =
            /// 0.25 and strength ≈ 0.195.
            /// </summary>
            public override IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
            {
                IVector position = vertex.GetVector();
                double dx = this.anchor.GetX() - position.GetX();
                double dy = this.anchor.GetY() - position.GetY();
                double squaredDistance = (dx * dx) + (dy * dy);
                double distance = this.enabled ? Math.Sqrt(squaredDistance) : (Math.Sqrt(squaredDistance) - vertex.GetMaxY());
                distance = Math.Max(distance, 0.001);
                if ((distance <= this.length) && (distance >= 0.001))
                {
                    double ratio = squaredDistance / ((this.length * this.length) * 4.0);
                    double strength = Math.Exp(-ratio) * ratio;
                    double forceX = (dx / distance) * strength;
                    double forceY = (dy / distance) * strength;
                    result.SetX(this.enabled ? forceX : -forceX);
                    result.SetY(this.enabled ? forceY : -forceY);
                    result.SetZ(0.0);
                }
                return result;
            }
        }

        /// <summary>
        /// Acts on vertices lying beside a segment. The signed perpendicular distance along the
        /// segment's normal must be above 0.001 and at most threshold, and the vertex's projection
        /// must fall between start and end.
        /// </summary>
        public class BarrierForce : ForceSet.Force
        {
            protected IVector start;
            protected IVector end;
            protected double segmentLength;
            protected double dx;
            protected double dy;
            protected double normalX;
            protected double normalY;
            protected double threshold;

            /// <summary>
            /// Caches the direction, the length and the unit normal (dy, −dx) / length. start and
            /// end must differ, since a zero-length segment divides by zero.
            /// </summary>
            public virtual void SetSegment(IVector start, IVector end)
            {
                this.start = start;
                this.end = end;
                this.dx = end.GetX() - start.GetX();
                this.dy = end.GetY() - start.GetY();
                this.segmentLength = Math.Sqrt((this.dx * this.dx) + (this.dy * this.dy));
                this.normalX = this.dy / this.segmentLength;
                this.normalY = -this.dx / this.segmentLength;
            }

            public virtual double Threshold() => 
                this.threshold;

            public virtual void Threshold(double threshold)
            {
                this.threshold = threshold;
            }

            public BarrierForce(IVector start, IVector end, double threshold) : this(start, end, threshold, true)
            {
            }

            protected BarrierForce(IVector start, IVector end, double threshold, bool enabled) : base(enabled)
            {
                this.SetSegment(start, end);
                this.threshold = threshold;
            }

            public override IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
            {
                IVector position = vertex.GetVector();
                double offsetX = position.GetX() - this.start.GetX();
                double offsetY = position.GetY() - this.start.GetY();
                // Equals the offset from start dotted with the unit normal, positive on the side
                // the normal points to.
                double distance = ((offsetX * this.dy) - (offsetY * this.dx)) / this.segmentLength;
                if (!this.enabled)
                {
                    distance -= vertex.GetMaxY();
                }
                // The last two terms are the offsets from end and from start, projected on the
                // segment direction with the sign flipped. Requiring the end term to be
                // non-negative and the start term non-positive keeps the projection within the
                // segment.
                if (!(distance > this.threshold) && !(distance <= 0.001) && !((((position.GetX() - this.end.GetX()) * this.normalY) - ((position.GetY() - this.end.GetY()) * this.normalX)) < 0.0) && ((((position.GetX() - this.start.GetX()) * this.normalY) - ((position.GetY() - this.start.GetY()) * this.normalX)) <= 0.0))
                {
                    // Example: threshold 100 and distance 25 give strength 0.75 along the normal.
                    double strength = 1.0 - (distance / this.threshold);
                    double forceX = this.normalX * strength;
                    double forceY = this.normalY * strength;
                    // Enabled barriers push along the negative normal, disabled ones along the
                    // normal.
                    result.SetX(this.enabled ? -forceX : forceX);
                    result.SetY(this.enabled ? -forceY : forceY);
                    result.SetZ(0.0);
                }
                return result;
            }
        }
    }
}
