using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using ZalriLio.SQLDataGenerator.Generators.Resources;
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.Generators.Text
{

    /// <summary>
    /// Generates unicode string values up to the given length of string.
    /// </summary>
    [Generator(typeof(string), "SQL Type", "string (Unicode)", "Generates unicode strings", DefaultScore = 1)]
    [SupportSqlType(SqlType.NText)]
    [SupportSqlType(SqlType.NChar)]
    [SupportSqlType(SqlType.NVarChar)]
    public class UnicodeStringGenerator : StringGenerator
    {
        #region Constructors

        public UnicodeStringGenerator(GeneratorParameters generatorParameter)
            : base(generatorParameter)
        {   
        }

        #endregion

        /// <summary>
        /// Gets or sets if the returned the UIGeneratorStyle of this generator.
        /// </summary>
        public override UIGeneratorStyle UIGeneratorStyle
        {
            get { return UIGeneratorStyle.ValuesBoxWidth; }
        }

        /// <summary>
        /// GetNextValue returns a string of valid sql characters of length between m_MinLength and 
        /// m_MaxLength.
        /// Generated strings are unique if m_Unique is set to true.
        /// </summary>
        public override System.Collections.IEnumerator GetNonNullEnumerator(GenerationSession session)
        {
            if (m_Unique) //unique values
            {
                RandomByteSequence rbs;
                if (m_Parameters.GetSqlType() == SqlType.VarChar ||
                    m_Parameters.GetSqlType() == SqlType.NVarChar)
                {
                    // Digits 0..24 added to 945 give 25 consecutive characters, one fewer than the
                    // padding range 945..969.
                    rbs = new RandomByteSequence(m_Parameters, m_Seed, 24, m_MinLength, m_MaxLength);
                }
                else
                {
                    rbs = new RandomByteSequence(m_Parameters, m_Seed, 24, m_MaxLength, m_MaxLength);
                }

                Random fillRand = new Random(m_Seed);
                while (rbs.MoveNext())
                {
                    var baseLength = rbs.ResultLength;
                    var fillLength = 0;

                    // Padding starts only at the longest countable length and only if the column
                    // has room left. The +1 lets the padding length reach MaxLength - baseLength
                    // because Next excludes its upper bound.
                    if (baseLength == rbs.MaxPossibleLength
                        && m_MaxLength - baseLength > 0)
                    {
                        // can't generate any more bit-wise unique sequences, need to start 
                        // padding strings with random letters until the columns are filled
                        fillLength = m_MinLength > baseLength
                            ? fillRand.Next(m_MinLength - baseLength, m_MaxLength - baseLength + 1)
                            : fillRand.Next(0, m_MaxLength - baseLength + 1);
                    }

                    var resStrBuilder = new StringBuilder(baseLength + fillLength);

                    for (var i = 0; i < baseLength; i++)
                    {
                        resStrBuilder.Append((char)(945 + rbs.Current[i]));
                    }
                    for (var i = 0; i < fillLength; i++)
                    {
                        // 945..969 inclusive; the +1 is there because the upper bound is
                        // exclusive.
                        resStrBuilder.Append((char)fillRand.Next(945, 969 + 1));
                    }

                    yield return resStrBuilder.ToString();
                }
                // The sequence ends when the unique numbers are exhausted.
                yield break;
            }
            else // randomly generated strings
            {
                Random myRandom = new Random(m_Seed);
                // This enumerator is endless. The caller limits how many values it takes.
                while (true)
                {
                    // The properties return the same fields the base class uses. The +1 makes
                    // MaxLength reachable.
                    int length = myRandom.Next(MinLength, MaxLength + 1);

                    var strBuilder = new StringBuilder(length);

                    for (var i = 0; i < length; i++)
                    {
                        strBuilder.Append((char)myRandom.Next(945, 969 + 1));
                    }

                    yield return strBuilder.ToString();
                }               
            }
        }
    }
}
