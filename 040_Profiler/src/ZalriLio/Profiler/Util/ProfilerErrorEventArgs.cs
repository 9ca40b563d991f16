using System;
using System.IO;

namespace ZalriLio.Profiler.Util
{
    /// <summary>
    ///  This class contains the error event arguments for the profiler application.
    /// </summary>
    public class ProfilerErrorEventArgs : ErrorEventArgs
    {
        private string m_Message;
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfilerErrorEventArgs"/> class.
        /// </summary>
        /// <param name="exception">The exception causing the ErrorEventArg.</param>
        public ProfilerErrorEventArgs(Exception exception) : base(exception)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfilerErrorEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message associated with the error.</param>
        /// <param name="exception">The exception causing the ErrorEventArg.</param>
        public ProfilerErrorEventArgs(string message, Exception exception) : base(exception)
        {
            // Only these constructors set the message. Built from an exception alone, Message is
            // null, and ErrorEventArgs does not derive it from the exception.
            m_Message = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfilerErrorEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message associated with the error.</param>
        public ProfilerErrorEventArgs(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Gets the message associated with the ErrorEventArgs.
        /// </summary>
        public string Message
        {
            get
            {
                return m_Message;
            }
        }

    }
}
