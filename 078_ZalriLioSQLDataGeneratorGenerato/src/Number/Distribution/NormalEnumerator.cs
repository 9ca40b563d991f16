/*
 * Yields an endless, seeded stream of normally distributed doubles with the given average and
 * deviation. Any sample outside the bounds is replaced by the nearer bound, so the clipped tails
 * pile up at the bounds.
 */
using System;
using System.Collections;

namespace ZalriLio.SQLDataGenerator.Generators.Number.Distribution
{
    public class NormalEnumerator : IEnumerable
    {
        private readonly double m_Average;
        private readonly double m_Deviation;
        private readonly double m_MaxValue;
        private readonly double m_MinValue;
        private readonly int m_Seed;

        private bool m_Unique;

        public NormalEnumerator(bool unique, double minVal, double maxVal, double average, double deviation, int seed)
        {
            m_Unique = unique;
            m_MinValue = minVal;
            m_MaxValue = maxVal;
            m_Average = average;
            m_Deviation = deviation;
            m_Seed = seed;
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            Random r = new Random(m_Seed);

            while (true)
            {
                double r1 = r.NextDouble();
                double r2 = r.NextDouble();
                // This is the Box–Muller transform: two uniform draws give one standard normal u.
                // Only the cosine half is used, so each sample costs two draws.
                double u1 = Math.Sqrt( -2 * Math.Log(r1));
                double u2 = 2 * Math.PI * r2;
                double u = u1 * Math.Cos(u2);
                // With average 50 and deviation 10, u = 1.5 gives 65.
                double X = (u * m_Deviation) + m_Average;

                if (X < m_MinValue)
                {
                    yield return m_MinValue;
                }
                else if (X > m_MaxValue)
                {
                    yield return m_MaxValue;
                }
                else
                {
                    yield return X;
                }
            }

            // ReSharper disable FunctionNeverReturns
        }

        #endregion
    }
}
