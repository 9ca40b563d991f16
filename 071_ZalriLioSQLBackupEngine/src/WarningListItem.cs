/*
 * Holds one warning or error for a list. It is either copied field by field from the current
 * ActivityHistoryReader row, or built from a bare message with a synthetic code. All fields are
 * read-only and exposed unchanged through properties.
 */
using ZalriLio.SQLBackup.Engine.Properties;

namespace ZalriLio.SQLBackup.Engine
{
    public class WarningListItem
    {
        private readonly int m_code;
        private readonly int m_entryId;
        private readonly int m_errorCode;
        private readonly long m_id;
        private readonly bool m_isBackup;
        private readonly string m_message;
        private readonly string m_server;
        private readonly int m_serverId;

        public WarningListItem(ActivityHistoryReader reader)
        {
            m_server = reader.WarningServer;
            m_isBackup = reader.WarningIsBackup;
            m_id = reader.WarningId;
            m_entryId = reader.WarningEntryId;
            m_code = reader.WarningCode;
            m_errorCode = reader.WarningSqlCode;
            m_message = reader.WarningMessage;
            m_serverId = reader.WarningServerIdentity;

            // Code 570 gets a resource addendum appended to its message after a space.
            if (m_code == 570)
            {
                m_message = m_message + " " + Resources.WarningListItem_InvalidFileAddendum;
            }
        }

        public WarningListItem(bool IsWarning, bool isError, string message)
        {
            // isError takes precedence and gets 999999, a warning alone gets 499, and neither
            // leaves Code at 0. The server, the ids and SqlCode keep their defaults.
            if(isError)
            {
                m_code = 999999;
            }
            else if (IsWarning)
            {
                m_code = 499;
            }
            m_message = message;
        }

        public string ServerName
        {
            get { return m_server; }
        }

        public bool IsBackup
        {
            get { return m_isBackup; }
        }

        public long Id
        {
            get { return m_id; }
        }

        public int EntryId
        {
            get { return m_entryId; }
        }

        public int Code
        {
            get { return m_code; }
        }

        public int SqlCode
        {
            get { return m_errorCode; }
        }

        public string Message
        {
            get { return m_message; }
        }

        public int ServerId
        {
            get { return m_serverId; }
        }
    }
}
