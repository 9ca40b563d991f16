/*
 * Builds the parse error for an option argument of the wrong literal type. The argument token is
 * passed to the base error, the message receives the actual and expected friendly type names, and
 * the option is kept for callers.
 */
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate;
using ZalriLio.SQLBackup.Engine.Properties;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    /// <summary>
    /// A parse error indicating the argument type for a <see cref="RawKeywordArgumentOption"/> was incorrect.
    /// </summary>
    internal class ParseErrorBadArgumentType : ParseErrorRawToken
    {
        private readonly RawKeywordArgumentOption m_RawKeywordArgumentOption;

        /// <summary>
        /// For a string argument where an integer was expected, the format arguments are "string",
        /// from RawStringLiteral.FriendlyTypeName, and then the caller's text, such as "integer"
        /// from RawIntegerLiteral.StaticFriendlyTypeName.
        /// </summary>
        public ParseErrorBadArgumentType(RawKeywordArgumentOption rawKeywordArgumentOption, string friendlyExpectedTypeName)
            : base(
                rawKeywordArgumentOption.Argument,
                string.Format(
                    Resources.ParseError_BadArgumentType,
                    rawKeywordArgumentOption.Argument.FriendlyTypeName,
                    friendlyExpectedTypeName))
        {
            m_RawKeywordArgumentOption = rawKeywordArgumentOption;
        }

        public RawKeywordArgumentOption RawKeywordArgumentOption
        {
            get { return m_RawKeywordArgumentOption; }
        }
    }
}
