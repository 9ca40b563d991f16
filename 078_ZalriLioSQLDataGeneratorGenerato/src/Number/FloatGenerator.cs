/*
 * Produces double values for float columns, either as a stepped sequence between the bounds or
 * drawn from an exponential, uniform or normal distribution. The default bounds are 0 to 2000.
 * Average and Deviation only shape the exponential and normal draws. Sequences here exclude the
 * upper bound, unlike the integer generators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using ZalriLio.SQLDataGenerator.Generators.Number.Distribution;

namespace ZalriLio.SQLDataGenerator.Generators.Number
{
    [Generator(typeof (double), "SQL Type", "float", "Generates float (double-precision) values", DefaultScore = 3)]
    [SupportSqlType(SqlType.Float)]
    public class FloatGenerator : BaseNumericGenerator<double, double>, IDistributionGenerator<double>
    {
        public FloatGenerator(GeneratorParameters parameters) : base(parameters)
        {
            m_MinValue = (Double) 0;
            m_MaxValue = (Double) 2000;
        }

        public override UIGeneratorStyle UIGeneratorStyle {
            get { return UIGeneratorStyle.AutoGenerator; }
        }

        public StyleOfDistribution StyleOfDistribution { get; set; }
        /// <summary>
        /// The mean is passed to the exponential and normal enumerators; the uniform enumerator
        /// does not receive it.
        /// </summary>
        public double Average { get; set; } = 100;
        /// <summary>
        /// The spread is passed only to the normal enumerator.
        /// </summary>
        public double Deviation { get; set; } = 1;

        public override IEnumerator GetNumericEnumerator(GenerationSession session) {
            if (m_UseSequence) {
                double start = (m_Increment >= 0 || m_MinValue == m_MaxValue) ? m_MinValue : m_MaxValue;
                if (m_Unique) {
                    if (m_Increment == 0) {
                        yield return start;
                    } else {
                        // Tracks the previous value. Once the step is too small to change i at its
                        // magnitude, i stops changing and the loop would never end, so a repeated
                        // value breaks it.
                        double lastValue = default(double);
                        bool first = true;
                        // The maximum is tested with <, so it is never produced: min 0, max 3 and
                        // step 1 yield 0, 1 and 2.
                        for (double i = start; i >= m_MinValue && i < m_MaxValue; i += m_Increment) {
                            if (!first && i == lastValue) break;
                            first = false;
                            lastValue = i;
                            yield return i;
                        }
                    }
                } else {
                    // Sequence passes repeat without end. The outer loop ends only when a pass
                    // yields nothing, as when the minimum is not below the maximum.
                    bool generatedRows;
                    do {
                        generatedRows = false;
                        for (double i = start; i >= m_MinValue && i < m_MaxValue; i += m_Increment) {
                            generatedRows = true;
                            yield return i;
                        }
                    } while (generatedRows);
                }
            } else {
                IEnumerable distribution;
                // A style outside the three handled cases throws ArgumentException, which surfaces
                // on the first MoveNext because this method is an iterator.
                switch (StyleOfDistribution) {
                    case StyleOfDistribution.Exponential:
                        distribution = new ExponentialEnumerator(m_Unique, m_MinValue, m_MaxValue, Average, m_Seed);
                        break;
                    case StyleOfDistribution.Uniform:
                        distribution = new UniformEnumerator(m_Unique, m_MinValue, m_MaxValue, m_Seed);
                        break;
                    case StyleOfDistribution.Normal:
                        distribution = new NormalEnumerator(m_Unique, m_MinValue, m_MaxValue, Average, Deviation, m_Seed);
                        break;
                    default:
                        throw new ArgumentException();
                }
                // Values are relayed one at a time, so this stream ends when the chosen
                // distribution's enumerator ends.
                IEnumerator enumerator = distribution.GetEnumerator();
                while (enumerator.MoveNext()) {
                    yield return enumerator.Current;
                }
            }
        }
    }
}
