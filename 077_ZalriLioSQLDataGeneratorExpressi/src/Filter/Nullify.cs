using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Filter
{
    /// <summary>
    /// Takes an input enumerator and 'nullifies' i.e. 
    /// generates an equal (or higher) number of nulls 
    /// in their place.
    /// </summary>
    public class Nullify<T> : IEnumerable<T>, ISeedableGenerator where T : class
    {
        private int _seed;
        readonly float _nullProportion;
        readonly IEnumerable<T> _enumerable;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="enumerable">Enumerable to provide input enumerator</param>
        /// <param name="nullProportion">
        /// Proportion (a value between 0.0-1.0 inclusive) 
        /// of the time a null value will be returned
        /// </param>
        /// <param name="seed">Seed for the random number generator</param>
        public Nullify(IEnumerable<T> enumerable, float nullProportion, int seed)
        {
            _nullProportion = nullProportion;
            _enumerable = enumerable;
            _seed = seed;
        }

        public IEnumerator<T> GetEnumerator(Random r, float nullProportion, IEnumerator<T> iter, bool unique)
        {
            while (true)
            {
                // Each step draws once, so a proportion of 0 never gives a null here and a
                // proportion of 1 always does.
                if (r.NextDouble() < _nullProportion)
                {
                    yield return null;
                    // With unique output a null counts as a value, so after the first null only
                    // the rest of the source is passed through.
                    if (unique)
                    {
                        // Only a single null may be returned when values must be unique
                        while (iter.MoveNext())
                        {
                            yield return iter.Current;
                        }
                        yield break;
                    }
                }
                else
                {
                    if (iter.MoveNext())
                    {
                        yield return iter.Current;
                    }
                    else
                    {
                        // When the source runs out, a single null closes a unique stream. A
                        // non-unique stream keeps giving nulls without end, so callers must stop
                        // on their own.
                        yield return null;
                        while (!unique)
                        {
                            yield return null;
                        }
                        yield break;
                    }
                }
            }
        }

        #region IEnumerable<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // The seed is XORed with a constant, so this enumeration uses a different random
            // sequence from the overload taking an enumerator, even with the same seed.
            var r = new Random(_seed ^ 8282364);
            var iter = _enumerable.GetEnumerator();
            return GetEnumerator(r, _nullProportion, iter, false);
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }
        #endregion

        public int Seed
        {
            get { return _seed; }
            set { _seed = value; }
        }

        /// <summary>
        /// The caller supplies the source enumerator, so the enumerable given to the constructor is
        /// not read here and may be null.
        /// </summary>
        public IEnumerator<T> GetEnumerator(IEnumerator<T> iter, bool unique)
        {
            return GetEnumerator(new Random(_seed), _nullProportion, iter, unique);
        }
    }
}
