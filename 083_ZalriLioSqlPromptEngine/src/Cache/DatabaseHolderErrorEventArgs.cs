/*
 * Pairs a database holder with the exception raised for it. The exception is stored as passed,
 * without a null check, so Exception may return null.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    public class DatabaseHolderErrorEventArgs : DatabaseHolderEventArgs
    {
        private Exception m_ExceptionReceived;

        internal DatabaseHolderErrorEventArgs( IDatabaseHolder database, Exception ex )
            : base( database )
        {
            m_ExceptionReceived = ex;
        }

        public Exception Exception
        {
            get
            {
                return m_ExceptionReceived;
            }
        }
    }
}
