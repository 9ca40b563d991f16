/*
 * Produces hierarchyid strings as slash-delimited integer paths such as "/" or "/5/17/". When
 * Unique is false, GetNonNullEnumerator loops forever, building each path with a depth in
 * MinDepth..MaxDepth and each level value from NextRandom within MinRange..MaxRange. When Unique
 * is true, level values come from a RandomByteSequence and are offset by MinRange, and the
 * enumeration ends when that sequence does. GetMessages reports depth and range settings that
 * break these ranges. The editor control is created lazily and cached in m_UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using System.ComponentModel;

namespace ZalriLio.SQLDataGenerator.Generators.CLR
{
    /// <summary>
    /// Generates a hierarchyid
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// /234/555/523/
    /// /8612/24156/34/4/
    /// /1/53/542/
    /// ]]>
    /// </example>
    /// <remarks>Despite the optional depth option, the generator still always valid hierarchyids.</remarks>
    [ZalriLio.SQLDataGenerator.Engine.Generators.Static.Generator(typeof(Object), "SQL Type", "hierarchyid", "Generates hierarchyid types", DefaultScore = 3)]
    [ZalriLio.SQLDataGenerator.Engine.Generators.Static.SupportSqlType("hierarchyid")]
    public class HierarchyIDGenerator : GeneratorBase, IUniqueableGenerator, IErrorsAndWarnings, IGeneratorUI, IGeneratorUIStyle
    {
        #region Fields

        protected System.Windows.Forms.UserControl m_UI;

        #endregion
        /// <summary>
        /// Constructs a generator based on the supplied parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public HierarchyIDGenerator(GeneratorParameters parameters)
            : base(parameters)
        {
            // Unique is copied once here, but GetNonNullEnumerator reads the property each time
            // enumeration starts, so later changes take effect.
            Unique = parameters.Unique;
            MinDepth = 0;
            MaxDepth = 10;
            MinRange = 0;
            MaxRange = 32767;
        }

        public int MinDepth { get; set; }
        public int MaxDepth { get; set; }
        public int MinRange { get; set; }
        public int MaxRange { get; set; }

        #region IErrorsAndWarnings Members

        /// <summary>
        /// Lazy iterator yielding zero to three independent errors; for example MinDepth -1 with
        /// MaxDepth -2 yields both the negative-depth and min-greater-than-max errors.
        /// </summary>
        public virtual IEnumerable<GeneratorMessage> GetMessages()
        {
            if (MinDepth < 0)
            {
                yield return new ZalriLio.SQLDataGenerator.Engine.Generators.Messages.Error("Invalid min depth", "The minimum depth of the hierarchy must be greater than or equal to 0");
            }
            if (MinDepth > MaxDepth)
            {
                yield return new ZalriLio.SQLDataGenerator.Engine.Generators.Messages.Error("min depth > max depth", "The minimum depth of the hierarchy must be less than or equal to the max depth");
            }
            if (MinRange > MaxRange)
            {
                yield return new ZalriLio.SQLDataGenerator.Engine.Generators.Messages.Error("min range > max range", "The minimum range must be less than or equal to the max range");
            }
        }
        #endregion

        #region IUniqueableGenerator Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UIGeneratorStyle UIGeneratorStyle
        {
            get { return UIGeneratorStyle.ComplexGrid; }
        }

        public bool Unique { get; set; }

        #endregion

        #region GeneratorBase Members


        /// <summary>
        /// Gets a never-ending enumerator of the data that should be inserted
        /// into the database.
        /// </summary>
        /// <param name="session"></param>
        /// <returns>An enumerator of the data to insert</returns>
        /// <example>
        /// /234/555/523/
        /// /8612/24156/34/4/
        /// /1/53/542/
        /// </example>
        public override IEnumerator GetNonNullEnumerator(GenerationSession session)
        {
            if (!Unique)
            {
                // Seeded from m_Seed, so the same seed repeats the same sequence of paths.
                var random = new Random(m_Seed);

                while (true)
                {
                    var sb = new StringBuilder();
                    sb.Append("/");
                    // Next has an exclusive upper bound, so Next(MinDepth - 1, MaxDepth) + 1 gives
                    // MinDepth..MaxDepth inclusive without computing MaxDepth + 1; with the
                    // defaults, Next(-1, 10) + 1 is 0..10. A length of 0 yields the root path "/".
                    for (int length = (random.Next(MinDepth - 1, MaxDepth) + 1), i = 0; i < length; i++)
                    {
                        sb.Append(NextRandom(random));
                        sb.Append("/");
                    };

                    yield return sb.ToString();
                }
            }
            else
            {
                // The difference is taken in long, so extreme MinRange and MaxRange cannot
                // overflow int; with the defaults it is 32767.
                var range = MaxRange - (long)MinRange;

                var randombytesequence = new RandomByteSequence(
                    m_Parameters, m_Seed, (uint)range, MinDepth, MaxDepth);

                // A separate Random, seeded with m_Seed, supplies the padding levels.
                var r = new Random(m_Seed);

                while (randombytesequence.MoveNext())
                {
                    var length = randombytesequence.ResultLength;
                    var additionalLevels = 0;
                    // Extra levels are only added when the sequence result is at its maximum
                    // possible length and MaxDepth allows more.
                    if (length == randombytesequence.MaxPossibleLength)
                    {
                        var levelsLeft = MaxDepth - length;
                        if (levelsLeft > 0)
                        {
                            if (MinDepth > length)
                            {
                                // This raises the total depth to at least MinDepth: with length 3,
                                // MinDepth 5 and MaxDepth 10, Next(2, 8) adds 2..7 levels, so the
                                // total is 5..10.
                                additionalLevels = r.Next(MinDepth - length, MaxDepth - length + 1);
                            }
                            else
                            {
                                additionalLevels = r.Next(0, MaxDepth - length + 1);
                            }
                        }
                    }

                    var sb = new StringBuilder("/");
                    for (var j = 0; j < length; j++)
                    {
                        long v = randombytesequence.Current[j];
                        // v is widened to long, so the offset is added in long arithmetic.
                        sb.Append(MinRange + v);
                        sb.Append("/");
                    }
                    for (var j = 0; j < additionalLevels; j++)
                    {
                        sb.Append(NextRandom(r));
                        sb.Append("/");
                    }

                    yield return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Returns a level value in MinRange..MaxRange, choosing its call so that MaxRange + 1 is
        /// never computed when MaxRange is Int32.MaxValue.
        /// </summary>
        private int NextRandom(Random r)
        {
            if (MaxRange == Int32.MaxValue)
            {
                if (MinRange == Int32.MinValue)
                {
                    return r.Next();
                }
                else
                {
                    // Shifting down by one keeps the exclusive bound at MaxRange: with MinRange 5,
                    // Next(4, Int32.MaxValue) + 1 gives 5..Int32.MaxValue.
                    return r.Next(MinRange - 1, MaxRange) + 1;
                }
            }
            else
            {
                // Inclusive range; the defaults give Next(0, 32768), which is 0..32767.
                return r.Next(MinRange, MaxRange + 1);
            }
        }

        #endregion



        #region IGeneratorUI Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.UserControl UserControl
        {
            get
            {
                if (m_UI == null)
                    m_UI = new HierarchyIDGeneratorUI(this);

                return m_UI;
            }
            set
            {
                // Any assigned value is ignored; the cache is cleared so the next get builds a new
                // HierarchyIDGeneratorUI.
                m_UI = null;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeneratorSimpleUI IGeneratorSimpleUI
        {
            get
            {
                // Reading this also creates the control if needed; the result is null when the
                // control does not implement IGeneratorSimpleUI.
                return UserControl as IGeneratorSimpleUI;
            }
            set
            {
                m_UI = null;
            }
        }
        #endregion
    }
}
