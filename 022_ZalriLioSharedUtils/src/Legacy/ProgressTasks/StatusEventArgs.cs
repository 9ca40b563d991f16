// ZalriLio.Legacy.ProgressTasks: the progress-task model under the name its callers use, written from
// ZalriLio.Shared.Utils(.ProgressTasks) in this part.
using System;

namespace ZalriLio.Legacy.ProgressTasks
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
