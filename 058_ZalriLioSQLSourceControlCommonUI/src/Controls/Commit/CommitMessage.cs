/*
 * Wraps a commit message so that, shown as text, only its first non-empty line appears, with "..."
 * added when more lines follow; Message still returns the full text.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
    internal class CommitMessage
    {
        private readonly string m_Message;

        public string Message { get { return m_Message; } }

        public CommitMessage(string message)
        {
            m_Message = message;
        }

        public override string ToString()
        {
            return ElideMultiLineMessage(Message);
        }

        private static string ElideMultiLineMessage(string message)
        {
            if (String.IsNullOrEmpty(message))
                return message;

            var messageLines = message.Split(new[] { '\r', '\n' },
                                             StringSplitOptions.RemoveEmptyEntries);
            // Reached when the input is only line breaks, e.g. "\r\n\r\n", which splits into no
            // entries.
            if (messageLines.Length == 0)
                return String.Empty;

            var elidedMessage = messageLines[0];
            if (messageLines.Length > 1)
                elidedMessage += "...";

            return elidedMessage;
        }
    }
}
