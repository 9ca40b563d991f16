/*
 * Force that pulls a vertex towards an anchor once it is far enough away; CircularLayout uses it
 * as a containment spring.
 */
namespace GraphLayout;

using System;
using GraphAlgorithms;

internal class SpringForce : IFunctionEvaluator
{
    private double length;

    private double limit;

    private IVector anchor;

    public SpringForce()
    {
        this.anchor = new Point3F();
    }

    public SpringForce(IVector anchor, double length, double limit)
    {
        this.anchor = new Point3F();
        this.length = length;
        this.limit = limit;
        this.anchor = anchor;
    }

    public virtual double Length() => this.length;

    public virtual void SetLength(double value) => this.length = value;

    public virtual double Limit() => this.limit;

    public virtual void SetLimit(double value) => this.limit = value;

    public virtual IVector Anchor() => this.anchor;

    public virtual void SetAnchor(IVector value) => this.anchor = value;

    /// <summary>
    /// With reach = limit − length: when length and reach are positive and the vertex is at least
    /// reach from the anchor, result becomes the unit direction to the anchor times (distance −
    /// reach)/length, with z set to 0. For limit 100, length 20 and distance 90, that strength is
    /// 0.5. Otherwise result is returned untouched.
    /// </summary>
    public virtual IVector Evaluate(IVertex vertex, SimulationContext context,
        IMutableVector result)
    {
        var position = vertex.GetVector();
        var dx = this.anchor.GetX() - position.GetX();
        var dy = this.anchor.GetY() - position.GetY();
        var distance = Math.Sqrt(dx * dx + dy * dy);
        var reach = this.limit - this.length;
        if (!(this.length <= 0.0) && !(reach <= 0.0) && distance >= reach)
        {
            var strength = (distance - reach) / this.length;
            var forceX = dx / distance * strength;
            var forceY = dy / distance * strength;
            result.SetX(forceX);
            result.SetY(forceY);
            result.SetZ(0.0);
            return result;
        }

        return result;
    }
}
