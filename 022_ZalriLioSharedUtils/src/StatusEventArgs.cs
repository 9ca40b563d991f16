using System;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Status of a running operation: a message, a percentage, or both, as handed to a
    /// <see cref="StatusEventHandler"/>.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        private readonly string m_Message;
        /// <summary>
        /// -1 means no percentage was given, as with the message-only constructor.
        /// </summary>
        private readonly int m_Percentage = -1;

        public StatusEventArgs(string message)
        {
            m_Message = message;
        }

        public StatusEventArgs(int percentage)
        {
            m_Percentage = percentage;
        }

        public StatusEventArgs(string message, int percentage)
        {
            m_Message = message;
            m_Percentage = percentage;
        }

        public string Message
        {
            get { return m_Message; }
        }

        public int Percentage
        {
            get { return m_Percentage; }
        }
    }
}
