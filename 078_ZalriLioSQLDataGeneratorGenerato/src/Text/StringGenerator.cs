using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using ZalriLio.SQLDataGenerator.Generators.Resources;

namespace ZalriLio.SQLDataGenerator.Generators.Text
{
    /// <summary>
    /// Generates string values up to the given length of string.
    /// </summary>
    [Generator(typeof(String), "SQL Type", "string (ASCII)", "Generates strings", DefaultScore = 1)] 
    [SupportSqlType(SqlType.XML)]
    [SupportSqlType(SqlType.Char)]
    [SupportSqlType(SqlType.VarChar)]
    [SupportSqlType(SqlType.NText)]
    [SupportSqlType(SqlType.NChar)]
    [SupportSqlType(SqlType.NVarChar)]
    public class StringGenerator : BaseMinMaxLengthGenerator
    {
        #region Constructors

        public StringGenerator(GeneratorParameters generatorParameter)
            : base(generatorParameter)
        {
            m_MinLength = 0;
            m_MaxLength = generatorParameter.FieldSize();
            // Length is capped at 10000 characters whatever the column size is.
            if (m_MaxLength > 10000)
            {
                m_MaxLength = 10000;
            }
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

                // Only variable-length types use the minimum. Fixed-width types generate at full
                // MaxLength only.
                if (m_Parameters.GetSqlType() == SqlType.VarChar ||
                    m_Parameters.GetSqlType() == SqlType.NVarChar)
                {
                    // Digits 0..25 added to 97 give the 26 lowercase Latin letters.
                    rbs = new RandomByteSequence(m_Parameters, m_Seed, 25, m_MinLength, m_MaxLength);
                }
                else
                {
                    rbs = new RandomByteSequence(m_Parameters, m_Seed, 25, m_MaxLength, m_MaxLength);
                }

                // Seeded from m_Seed, so the same seed repeats the same strings.
                Random fillRand = new Random(m_Seed);
                while (rbs.MoveNext())
                {
                    var baseLength = rbs.ResultLength;
                    var fillLength = 0;

                    // The counter has reached its longest length but the column still has room, so
                    // the rest is filled with random letters. Random.Next excludes its upper
                    // bound, so the +1 lets the padding reach MaxLength.
                    if (baseLength == rbs.MaxPossibleLength
                        && m_MaxLength - baseLength > 0)
                    {
                        // can't generate any more unique sequences, need to start 
                        // padding strings with random letters until the columns are filled

                        // though can randomly generate a variable length sequence within 
                        // the remaining space
                            fillLength = m_MinLength > baseLength
                                ? fillRand.Next(m_MinLength - baseLength, m_MaxLength - baseLength + 1)
                                : fillRand.Next(0, m_MaxLength - baseLength + 1);

                    }

                    var resStrBuilder = new StringBuilder(baseLength + fillLength);

                    for (var i = 0; i < baseLength; i++)
                    {
                        resStrBuilder.Append((char) (97 + rbs.Current[i]));
                    }
                    for (var i = 0; i < fillLength; i++)
                    {
                        // 97..122 inclusive; the +1 is there because the upper bound is exclusive.
                        resStrBuilder.Append((char) fillRand.Next(97, 122 + 1));
                    }

                    yield return resStrBuilder.ToString();
                }
                // The sequence ends once the unique numbers run out.
                yield break;
            }
            else // randomly generated strings
            {
                Random myRandom = new Random(m_Seed);
                // This branch never ends by itself. The caller decides how many values to take.
                while (true)
                {
                    // The +1 lets MaxLength itself be chosen, and 0 is allowed as a length.
                    int length = myRandom.Next(m_MinLength, m_MaxLength + 1);

                    var strBuilder = new StringBuilder(length);

                    for (var i = 0; i < length; i++)
                    {
                        strBuilder.Append((char)myRandom.Next(97, 122 + 1));
                    }

                    yield return strBuilder.ToString();
                }
            }

        }

    }
}
