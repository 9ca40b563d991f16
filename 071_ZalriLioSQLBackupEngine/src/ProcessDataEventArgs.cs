using System;
using System.Data;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// What a data request hands its ProcessDataDelegate: the rows read for it, the session the
    /// request belongs to, and the request itself (null when there was none). The rows are read
    /// through an ActivityHistoryReader, whose named columns the callbacks use.
    /// </summary>
    public class ProcessDataEventArgs : EventArgs
    {
        private readonly ActivityHistoryReader m_DataReader;
        private readonly Guid m_SessionID;
        private readonly object m_Request;

        public ProcessDataEventArgs(IDataReader dataReader, Guid sessionID, object request)
        {
            m_DataReader = dataReader as ActivityHistoryReader ?? new ActivityHistoryReader(dataReader);
            m_SessionID = sessionID;
            m_Request = request;
        }

        public ActivityHistoryReader DataReader
        {
            get { return m_DataReader; }
        }

        public Guid SessionID
        {
            get { return m_SessionID; }
        }

        public object Request
        {
            get { return m_Request; }
        }
    }
}
