/*
 * Builds the parse error for an option argument written in the wrong form. The option's argument
 * token is passed to the base error, and the message is filled with that argument's regenerated
 * text. For example, a string holding it's regenerates as 'it''s'.
 */
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate;
using ZalriLio.SQLBackup.Engine.Properties;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    /// <summary>
    /// A parse error indicating the argument format for a <see cref="RawKeywordArgumentOption"/> was incorrect.
    /// </summary>
    internal class ParseErrorBadArgumentFormat : ParseErrorRawToken
    {
        private readonly RawKeywordArgumentOption m_RawKeywordArgumentOption;

        /// <summary>
        /// The option must not be null, because its Argument is read in the base-constructor call
        /// before this body runs.
        /// </summary>
        public ParseErrorBadArgumentFormat(RawKeywordArgumentOption rawKeywordArgumentOption)
            : base(rawKeywordArgumentOption.Argument, string.Format(Resources.ParseError_BadArgumentFormat, rawKeywordArgumentOption.Argument.Generated))
        {
            m_RawKeywordArgumentOption = rawKeywordArgumentOption;
        }

        public RawKeywordArgumentOption RawKeywordArgumentOption
        {
            get { return m_RawKeywordArgumentOption;  }
        }
    }
}
