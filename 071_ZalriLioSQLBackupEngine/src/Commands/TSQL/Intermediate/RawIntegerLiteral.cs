using System;
using System.Globalization;
using System.Text;
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// An integer literal, e.g. 1234.
    /// </summary>
    internal class RawIntegerLiteral : RawLiteral
    {
        private readonly int m_Value;
        private readonly ParseErrorNumericOverflow m_ParseErrorNumericOverflow;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="span">Where it is in the file.</param>
        /// <param name="valueString">The string it was parsed from. This will be converted into an <see cref="int"/>.</param>
        /// <param name="numberStyles">The number formatting style to use.</param>
        public RawIntegerLiteral(Span span, string valueString, NumberStyles numberStyles)
            : base(span)
        {
            // Only OverflowException is caught. A FormatException from malformed text, or an
            // ArgumentNullException from null, still escapes the constructor.
            try
            {
                m_Value = int.Parse(valueString, numberStyles);
            }
            catch (OverflowException)
            {
                // An overflow does not fail construction. The value stays 0 and the error is kept
                // so it can be raised when Value is read.
                m_ParseErrorNumericOverflow = new ParseErrorNumericOverflow(span, valueString);
            }
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="span">Where it is in the file.</param>
        /// <param name="value">The contents of the literal.</param>
        public RawIntegerLiteral(Span span, int value)
            : base(span)
        {
            m_Value = value;
        }

        /// <summary>
        /// The value of the literal.
        /// </summary>
        public int Value
        {
            get
            {
                // Reading Value, including through Generate, throws ParseException for a literal
                // that overflowed. For example, "3000000000" exceeds int.MaxValue (2147483647).
                if (m_ParseErrorNumericOverflow != null)
                {
                    throw new ParseException(m_ParseErrorNumericOverflow);
                }
                return m_Value;
            }
        }

        /// <summary>
        /// The type of this literal.
        /// </summary>
        public static string StaticFriendlyTypeName
        {
            get { return "integer"; }
        }

        /// <inheritdoc/>
        public override string FriendlyTypeName
        {
            get { return StaticFriendlyTypeName; }
        }

        /// <inheritdoc/>
        public override void Generate(StringBuilder sb)
        {
            // The number is written with the current culture's formatting.
            sb.Append(Value);
        }
    }
}
