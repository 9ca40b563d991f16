using System;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL
{
    /// <summary>
    /// Describes an error encountered while parsing a .tsql file.
    /// </summary>
    public abstract class ParseError
    {
        private readonly string m_Message;
        private readonly Span m_Span;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="span">The location of the error.</param>
        /// <param name="message">A message describing the error.</param>
        protected ParseError(Span span, string message)
        {
            // The span and message are stored as given; nothing here checks either for null.
            m_Span = span;
            m_Message = message;
        }

        /// <summary>
        /// The location of the error.
        /// </summary>
        public Span Span
        {
            get { return m_Span; }
        }

        /// <summary>
        /// A human-readable message describing the error.
        /// </summary>
        public string Message
        {
            get { return m_Message; }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // ToString returns only the message; callers that want the location have to read Span
            // separately.
            return Message;
        }
    }
}
