/*
 * Yields uniformly spread doubles between the bounds. Normally this is an endless seeded stream;
 * in unique mode it yields one value per integer from RandomSequence.UniqueValues, placed at the
 * centre of a cell of the range. A minimum above the maximum gives an empty stream.
 */
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using System;
using System.Collections;

namespace ZalriLio.SQLDataGenerator.Generators.Number.Distribution
{
    public class UniformEnumerator : IEnumerable
    {
        /// <summary>
        /// This is how many equal cells the range is cut into for unique values, unless the second
        /// constructor supplies another count.
        /// </summary>
        private readonly int m_Divisions = (int)1e9;
        private readonly double m_MaxValue;
        private readonly double m_MinValue;
        private readonly int m_Seed;
        private readonly bool m_Unique;


        public UniformEnumerator(bool unique, double minVal, double maxVal, int seed)
        {
            m_Unique = unique;
            m_Seed = seed;
            m_MinValue = minVal;
            m_MaxValue = maxVal;
        }
        
        public UniformEnumerator(bool unique, double minVal, double maxVal, int seed,int divisions)
        {
            m_Unique = unique;
            m_Seed = seed;
            m_MinValue = minVal;
            m_MaxValue = maxVal;
            m_Divisions = divisions;
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            if (m_MinValue < m_MaxValue)
            {
                double offset = m_MinValue;
                double scale = m_MaxValue - m_MinValue;

                if (m_Unique)
                {
                    int divisions = m_Divisions;

                    foreach (int r in RandomSequence.UniqueValues(divisions, m_Seed))
                    {
                        // With 4 divisions and bounds 0 and 8, r = 1 maps to 0.375 and then to
                        // 3.0.
                        yield return ScaleValue((r + 0.5) / divisions, scale, offset);
                    }
                }
                else
                {
                    Random r = new Random(m_Seed);

                    while (true)
                    {
                        double nn = r.NextDouble();
                        yield return ScaleValue(nn, scale, offset);
                    }
                }
            }
            else if (m_MinValue == m_MaxValue)
            {
                // Equal bounds yield that one value once in unique mode and endlessly otherwise.
                do
                {
                    yield return m_MinValue;
                } while (!m_Unique);
            }
        }

        #endregion

        private double ScaleValue(double t, double scale, double offset)
        {
            // When max minus min overflows to infinity, interpolating between the bounds keeps the
            // results finite.
            if (double.IsInfinity(scale))
                return m_MinValue * (1 - t) + m_MaxValue * t;
            return t*scale + offset;
        }
    }
}
