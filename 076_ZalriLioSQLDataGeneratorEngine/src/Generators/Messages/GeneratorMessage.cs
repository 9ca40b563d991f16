using System;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Messages
{
    /// <summary>
    /// Parent for all Generator's messages
    /// </summary>
    public abstract class GeneratorMessage
    {
        /// <summary>
        /// Numeric code for each concrete message kind.
        /// </summary>
        internal abstract int MessageCode { get; }

        /// <summary>
        /// Type of message, Error or Warning
        /// </summary>
        internal abstract SDGMessageType MessageType { get; }

        /// <summary>
        /// Message title
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Detailed message
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Title and message are stored exactly as passed, with no null checks.
        /// </summary>
        protected GeneratorMessage(string title, string message)
        {
            Title = title;
            Message = message;
        }
    }
}
