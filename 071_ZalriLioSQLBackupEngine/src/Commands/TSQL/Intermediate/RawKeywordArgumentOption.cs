using System.Text;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// Represents one or more keywords with an optional modifier, possessing an potion value, e.g. PASSWORD = 'hello' STANDBY.
    /// </summary>
    internal class RawKeywordArgumentOption : RawOption
    {
        private readonly RawLiteral m_Argument;
        private readonly bool m_UsesEquals;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="keyword">The main keyword, e.g. PASSWORD.</param>
        /// <param name="usesEquals">Whether an equals symbol was used when writing the argument.</param>
        /// <param name="argument">The argument passed to the option, e.g. 'hello'.</param>
        public RawKeywordArgumentOption(RawIdentifier keyword, bool usesEquals, RawLiteral argument)
            : base(keyword)
        {
            m_Argument = argument;
            m_UsesEquals = usesEquals;
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="keyword">The main keyword, e.g. PASSWORD.</param>
        /// <param name="usesEquals">Whether an equals symbol was used when writing the argument.</param>
        /// <param name="argument">The argument passed to the option, e.g. 'hello'.</param>
        /// <param name="modifier">The sub-option, e.g. STANDBY.</param>
        public RawKeywordArgumentOption(RawIdentifier keyword, bool usesEquals, RawLiteral argument, RawOption modifier)
            : base(keyword, modifier)
        {
            m_Argument = argument;
            m_UsesEquals = usesEquals;
        }

        /// <summary>
        /// Whether an equals symbol was used when writing the argument.
        /// </summary>
        public bool UsesEquals
        {
            get { return m_UsesEquals; }
        }

        /// <summary>
        /// The argument passed to the option, e.g. 'hello'.
        /// </summary>
        public RawLiteral Argument
        {
            get { return m_Argument; }
        }

        /// <summary>
        /// The source location of the option, not counting any modifier.
        /// </summary>
        public override Span UnmodifiedSpan
        {
            // The unmodified span runs from the keyword to the argument, and it throws if the
            // argument ends before the keyword.
            get { return new Span(Keyword.Span, Argument.Span); }
        }

        /// <inheritdoc/>
        public override void Generate(StringBuilder sb)
        {
            Keyword.Generate(sb);
            // The equals sign is reproduced only if it was written in the source, so "PASSWORD =
            // 'x'" and "PASSWORD 'x'" both round-trip.
            sb.Append(UsesEquals ? " = " : " ");
            Argument.Generate(sb);
            if (Modifier != null)
            {
                // The modifier follows the argument after one space, as in "... 'hello' STANDBY".
                sb.Append(" ");
                Modifier.Generate(sb);
            }
        }
    }
}
