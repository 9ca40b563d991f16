/*
 * Builds a parse error for an option used with the wrong signature. The message is formatted with
 * the option keyword's text, the error is placed at that keyword token, and the whole option is
 * kept.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    using Properties;
    using Intermediate;

    internal class ParseErrorOptionUsedWithIncorrectSignature : ParseErrorRawToken
    {
        private readonly RawOption m_RawOption;

        public ParseErrorOptionUsedWithIncorrectSignature(RawOption rawOption)
            : base(rawOption.Keyword, string.Format(Resources.ParseError_OptionUsedWithIncorrectSignature, rawOption.Keyword.Value))
        {
            m_RawOption = rawOption;
        }

        public RawOption RawOption
        {
            get { return m_RawOption; }
        }
    }
}
