using System;
using System.Globalization;
using System.Text;
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// An integer literal with a suffix, e.g. 10h.
    /// </summary>
    internal class RawSuffixedIntegerLiteral : RawIntegerLiteral
    {
        private readonly char m_Suffix;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="span">Where it is in the file.</param>
        /// <param name="valueString">The string it was parsed from. This will be converted into an <see cref="int"/>.</param>
        /// <param name="numberStyles">The number formatting style to use.</param>
        /// <param name="suffix">A single character matching the token type.</param>
        public RawSuffixedIntegerLiteral(Span span, string valueString, NumberStyles numberStyles, char suffix)
            : base(span, valueString, numberStyles)
        {
            // The suffix is stored as given and is not checked against the known suffix
            // characters.
            m_Suffix = suffix;
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="span">Where it is in the file.</param>
        /// <param name="value">The contents of the literal.</param>
        /// <param name="suffix">A single character matching the token type.</param>
        public RawSuffixedIntegerLiteral(Span span, int value, char suffix)
            : base(span, value)
        {
            m_Suffix = suffix;
        }

        /// <summary>
        /// A single character matching the token type, e.g. 'w'.
        /// </summary>
        public char Suffix
        {
            get { return m_Suffix; }
        }

        /// <inheritdoc/>
        public override void Generate(StringBuilder sb)
        {
            // Value throws here for an overflowed literal, just as in the base class. A valid one
            // prints digits then the suffix, such as 10h.
            sb.Append(Value);
            sb.Append(Suffix);
        }
    }
}
