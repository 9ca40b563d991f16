/*
 * Pulls a vertex back toward an anchor once it moves past naturalLength minus minimumDistance. The
 * y offset is divided by stiffness/naturalLength before measuring, so the trigger region is an
 * ellipse. Inside that region the incoming result is returned unchanged.
 */
using System;

namespace GraphLayout
{
    internal class SpringForce2 : IFunctionEvaluator
    {
        private double minimumDistance;
        private double naturalLength;
        private double stiffness;
        /// <summary>
        /// Without arguments all parameters are 0, which fails the guard in Evaluate, so the force
        /// does nothing.
        /// </summary>
        private IVector anchor = new Point3F();

        public SpringForce2()
        {
        }

        public SpringForce2(IVector anchor, double minimumDistance, double naturalLength, double stiffness)
        {
            this.minimumDistance = minimumDistance;
            this.naturalLength = naturalLength;
            this.stiffness = stiffness;
            this.anchor = anchor;
        }

        public virtual double MinimumDistance
        {
            get => minimumDistance;
            set => minimumDistance = value;
        }

        public virtual double NaturalLength
        {
            get => naturalLength;
            set => naturalLength = value;
        }

        public virtual double Stiffness
        {
            get => stiffness;
            set => stiffness = value;
        }

        public virtual IVector Anchor
        {
            get => anchor;
            set => anchor = value;
        }

        public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
        {
            IVector position = vertex.GetVector();
            // Example: naturalLength 100, stiffness 100 gives aspect 1, so distances are plain
            // Euclidean.
            double aspect = stiffness / naturalLength;
            double dx = anchor.GetX() - position.GetX();
            double dy = anchor.GetY() - position.GetY();
            dy /= aspect;
            double distance = Math.Sqrt(dx * dx + dy * dy);
            double threshold = naturalLength - minimumDistance;
            // A non-positive minimumDistance or threshold turns the force off. Example:
            // minimumDistance 20 gives threshold 80, and a vertex 100 from the anchor along x gets
            // magnitude (100 - 80) / 20 = 1, a unit pull toward the anchor.
            if (!(minimumDistance <= 0d) && !(threshold <= 0d) && distance >= threshold)
            {
                double magnitude = (distance - threshold) / minimumDistance;
                double forceX = dx / distance * magnitude;
                double forceY = dy / distance * magnitude;
                // Scales y back by the aspect so the force is expressed in the original
                // coordinates.
                forceY *= aspect;
                result.SetX(forceX);
                result.SetY(forceY);
                result.SetZ(0d);
                return result;
            }
            return result;
        }
    }
}
