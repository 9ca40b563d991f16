using System;
using System.Collections;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Support
{
    /// <summary>
    /// Mixes nulls into a generator's values, NullProportion of the rows on average (the rule of
    /// ExpressionGenerators.Filter.Nullify&lt;T&gt;, over untyped values).
    /// </summary>
    public static class Nullify
    {
        /// <summary>
        /// A unique stream gets at most one null; once the values run out a unique stream ends,
        /// another one goes on giving nulls.
        /// </summary>
        public static IEnumerator GetEnumerator(IEnumerator input, bool unique, float nullProportion, int seed)
        {
            var r = new Random(seed ^ 8282364);
            bool nullGiven = false;
            while (true)
            {
                if ((!unique || !nullGiven) && r.NextDouble() < nullProportion)
                {
                    nullGiven = true;
                    yield return null;
                }
                else if (input.MoveNext())
                {
                    yield return input.Current;
                }
                else
                {
                    if (unique && nullGiven)
                    {
                        yield break;
                    }
                    nullGiven = true;
                    yield return null;
                    if (unique)
                    {
                        yield break;
                    }
                }
            }
        }
    }
}
