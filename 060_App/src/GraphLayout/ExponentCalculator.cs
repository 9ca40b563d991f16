/*
 * Produces a force vector whose Z component is the vertex vector's negated Z times the simulation
 * energy raised to Exponent. The weighted variant then translates that result by Weight, but only
 * for visible vertices; Create picks the variant.
 */
namespace GraphLayout
{
    using GraphAlgorithms;

    internal class ExponentCalculator : IFunctionEvaluator
    {
        public virtual int Exponent
        {
            get { return exponent; }
            set { exponent = value; }
        }

        public static ExponentCalculator Create(bool weighted)
        {
            if (weighted) return new WeightedExponentCalculator();
            return new ExponentCalculator();
        }

        /// <summary>
        /// Only Z is set, so X and Y keep what result already held. For example, Z 2, energy 0.5
        /// and exponent 2 give -2 * 0.25 = -0.5.
        /// </summary>
        public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
        {
            var vector = vertex.GetVector();
            result.SetZ(-vector.GetZ() * PowerMath.Pow(context.Energy, exponent));
            return result;
        }

        private int exponent = 1;

        public class WeightedExponentCalculator : ExponentCalculator
        {
            public virtual double Weight
            {
                get { return weight; }
                set { weight = value; }
            }

            public override IVector Evaluate(IVertex vertex, SimulationContext context,
                IMutableVector result)
            {
                base.Evaluate(vertex, context, result);
                if (vertex.IsVisible()) result.Translate(weight);
                return result;
            }

            private double weight = 1d;
        }
    }
}
