/*
 * Wraps a BuilderError as a parse error at a span the caller supplies. It reuses the builder
 * error's message unchanged and keeps the object reachable.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    internal class ParseErrorBuilderError : ParseError
    {
        private readonly BuilderError m_BuilderError;

        public ParseErrorBuilderError(Span span, BuilderError builderError) : base(span, builderError.Message)
        {
            m_BuilderError = builderError;
        }

        public BuilderError BuilderError
        {
            get { return m_BuilderError; }
        }
    }
}
