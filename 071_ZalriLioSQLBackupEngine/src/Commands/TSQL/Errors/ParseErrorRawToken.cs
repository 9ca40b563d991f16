/*
 * Base for parse errors tied to one raw token. The error's span is taken from the token, and the
 * token stays reachable through the property.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    using Intermediate;

    internal abstract class ParseErrorRawToken : ParseError
    {
        private readonly RawToken m_RawToken;

        protected ParseErrorRawToken(RawToken rawToken, string message) : base(rawToken.Span, message)
        {
            m_RawToken = rawToken;
        }

        public RawToken RawToken
        {
            get { return m_RawToken; }
        }
    }
}
