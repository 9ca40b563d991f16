/*
 * Wraps an ANTLR recognition exception as a parse error with the fixed invalid-syntax message.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    using global::Antlr.Runtime;
    using Properties;

    internal class ParseErrorSyntax : ParseError
    {
        private readonly RecognitionException m_RecognitionException;

        /// <summary>
        /// The span is passed in separately and not read from the exception. The exception is
        /// exposed unchanged through the property.
        /// </summary>
        public ParseErrorSyntax(Span span, RecognitionException recognitionException) : base(span, Resources.ParseError_InvalidSyntax)
        {
            m_RecognitionException = recognitionException;
        }

        public RecognitionException RecognitionException
        {
            get { return m_RecognitionException; }
        }
    }
}
