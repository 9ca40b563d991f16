/*
 * Generates float values for real columns, either as a stepped sequence through the range or as
 * random draws. The draws come from an exponential, uniform or normal distribution chosen by
 * StyleOfDistribution. Those enumerators work in double and yield boxed doubles, which are
 * narrowed to float here. The range defaults to the whole float range and the deviation to 1.
 */
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Generators.Number.Distribution;
using ZalriLio.SQLDataGenerator.Generators.Resources;
using System;
using System.Collections;

namespace ZalriLio.SQLDataGenerator.Generators.Number
{
    [Generator(
        typeof(float),
        "SQL Type",
        "real",
        "Generates float (single-precision) values",
        DefaultScore = 3), SupportSqlType(SqlType.Real)]
    public class RealGenerator : BaseNumericGenerator<float, float>, IDistributionGenerator<float>, IMinMaxGenerator<float>
    {
        public float Deviation { get; set; } = 1;

        public RealGenerator(GeneratorParameters parameters)
            : base(parameters)
        {
            m_MinValue = float.MinValue;
            m_MaxValue = float.MaxValue;
        }

        public override UIGeneratorStyle UIGeneratorStyle
        {
            get { return UIGeneratorStyle.MinMaxIncrement; }
        }

        #region IDistributionGenerator Members

        public StyleOfDistribution StyleOfDistribution { get; set; }

        public float Average { get; set; }

        #endregion

        /// <summary>
        /// Returns an enumerator over the specified range and increment.
        /// </summary>
        public override IEnumerator GetNumericEnumerator(GenerationSession session)
        {
            if (m_UseSequence)
            {
                float start =
                    m_Increment >= 0 || m_MinValue == m_MaxValue
                        ? m_MinValue
                        : m_MaxValue;

                if (m_Unique)
                {
                    if (m_Increment == 0)
                        yield return start;
                    else
                    {
                        float lastValue = 0;
                        bool first = true;
                        for (float i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment)
                        {
                            // Float addition stalls when the step is too small for the gap between
                            // floats at i: at 16777216, adding 1 gives 16777216 again. Stopping on
                            // an unchanged value ends the unique sequence instead of repeating it.
                            if (!first && i == lastValue)
                                break;
                            first = false;
                            lastValue = i;
                            yield return i;
                        }
                    }
                }
                else
                {
                    bool first;
                    float lastValue;

                    // Each pass restarts from the start, and passes repeat as long as the previous
                    // one yielded a value. A start outside the range gives an empty stream.
                    do
                    {
                        first = false;
                        lastValue = start;

                        while (lastValue >= m_MinValue && lastValue <= m_MaxValue)
                        {
                            first = true;
                            yield return lastValue;
                            lastValue += m_Increment;
                        }
                    } while (first);
                }

            }
            else
            {
                //handle non sequence

                IEnumerable list;

                switch (StyleOfDistribution)
                {
                    case StyleOfDistribution.Exponential:
                        list = new ExponentialEnumerator(m_Unique, m_MinValue, m_MaxValue, Average, m_Seed);
                        break;

                    case StyleOfDistribution.Uniform:
                        // Unique uniform values are spread over 8388608 equal cells of the range.
                        int divisions = 1 << 23; // 0x7fffff + 1
                        list = new UniformEnumerator(m_Unique, m_MinValue, m_MaxValue, m_Seed,divisions);
                        break;

                    case StyleOfDistribution.Normal:
                        list = new NormalEnumerator(m_Unique, m_MinValue, m_MaxValue, Average, Deviation, m_Seed);
                        break;

                    default:
                        // Because this is an iterator, an unhandled StyleOfDistribution throws on
                        // the first MoveNext, not when this method is called.
                        throw new ArgumentException();
                }

                IEnumerator enumerator = list.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    object val = default(float);

                    try
                    {
                        if (enumerator.Current != null)
                            val = (float)(double)enumerator.Current;
                        else
                            val = null;
                    }
                    catch (InvalidCastException)
                    { }

                    yield return val;
                }
            }
        }
    }
}
