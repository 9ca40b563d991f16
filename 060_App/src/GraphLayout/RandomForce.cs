/*
 * Overwrites result with a random jitter vector whose three components are each drawn from the
 * context's random source between -1 and 1.
 */
namespace GraphLayout
{
    using System;

    internal class RandomForce : IFunctionEvaluator
    {
        public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
        {
            result.Set(context.Random.NextDoubleInRange(-1.0, 1.0), context.Random.NextDoubleInRange(-1.0, 1.0), context.Random.NextDoubleInRange(-1.0, 1.0));
            return result;
        }
    }
}
