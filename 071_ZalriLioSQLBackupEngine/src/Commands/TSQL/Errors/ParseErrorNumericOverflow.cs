using ZalriLio.SQLBackup.Engine.Properties;


namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    /// <summary>
    /// An error indicating a number was too large to be represented.
    /// </summary>
    internal class ParseErrorNumericOverflow : ParseError
    {
        private readonly string m_OverflowedNumericString;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="span">The <see cref="Span"/> where the error occurred.</param>
        /// <param name="overflowedNumericString">The string that could not be parsed.</param>
        public ParseErrorNumericOverflow(Span span, string overflowedNumericString)
            : base(span, string.Format(Resources.ParseError_NumericOverflow, overflowedNumericString))
        {
            m_OverflowedNumericString = overflowedNumericString;
        }

        /// <summary>
        /// The string that could not be parsed.
        /// </summary>
        public string OverflowedNumericString
        {
            get { return m_OverflowedNumericString; }
        }
    }
}
