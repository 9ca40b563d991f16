/*
 * Yields an endless, seeded stream of exponentially distributed doubles whose mean before clamping
 * is the given average. Samples beyond a bound are returned as that bound.
 */
using System;
using System.Collections;

namespace ZalriLio.SQLDataGenerator.Generators.Number.Distribution
{
    public class ExponentialEnumerator : IEnumerable
    {
        private readonly double m_Average;
        private readonly double m_MaxValue;
        private readonly double m_MinValue;
        private readonly int m_Seed;

        private bool m_Unique;

        public ExponentialEnumerator(bool unique, double minValue, double maxValue, double average, int seed)
        {
            m_Unique = unique;
            m_MinValue = minValue;
            m_MaxValue = maxValue;
            m_Average = average;
            m_Seed = seed;
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            Random r = new Random(m_Seed);

            // The average must lie strictly between the bounds; otherwise the stream is empty.
            if (m_MinValue >= m_Average || m_Average >= m_MaxValue)
                yield break;
            else
            {
                double beta, offset;
                double a = m_Average - m_MinValue;
                double b = m_MaxValue - m_Average;

                // The tail starts at the bound nearer the average, and beta is the distance to it.
                // Near the maximum, beta is negative so that samples fall downward from it.
                // Minimum 0, average 2 and maximum 10 give beta 2 with offset 0.
                if (a < b)
                {
                    beta = a;
                    offset = m_MinValue;
                }
                else
                {
                    beta = -b;
                    offset = m_MaxValue;
                }

                // A range too wide for a double makes the distance infinite, and the stream is
                // then empty.
                if (Double.IsInfinity(beta) || Double.IsInfinity(offset))
                    yield break;

                while (true)
                {
                    double Ri = r.NextDouble();
                    // -ln(Ri) is exponential with mean 1, so X averages offset plus beta, which is
                    // the average. With Ri 0.5 in the example above, X is about 1.386.
                    double X = offset - (Math.Log(Ri) * beta);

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
            }
        }

        #endregion
    }
}
