/*
 * Builds a parse error for an unknown option. The message is formatted with the keyword's text,
 * the span is taken from the keyword token, and the full option is kept.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    using Properties;
    using Intermediate;

    internal class ParseErrorUnknownOption : ParseErrorRawToken
    {
        private readonly RawOption m_RawOption;

        public ParseErrorUnknownOption(RawOption rawOption)
            : base(rawOption.Keyword, string.Format(Resources.ParseError_UnknownOption, rawOption.Keyword.Value))
        {
            m_RawOption = rawOption;
        }

        public RawOption RawOption
        {
            get { return m_RawOption; }
        }
    }
}
