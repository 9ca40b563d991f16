/*
 * Pairs a database holder with a progress status. A null status is rejected, so Message and
 * Percentage can read through to it without checks.
 */
using System;

using ZalriLio.Shared.Utils;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    public class DatabaseHolderStatusEventArgs : DatabaseHolderEventArgs
    {
        private StatusEventArgs m_Status;

        internal DatabaseHolderStatusEventArgs( IDatabaseHolder database, StatusEventArgs status )
            : base( database )
        {
            if( null == status )
            {
                throw new ArgumentNullException( "status" );
            }

			m_Status = status;
        }

        public StatusEventArgs Status
        {
            get
            {
                return m_Status;
            }
        }

        /// <summary>
        /// Both shortcuts read the wrapped status on every call instead of copying its values at
        /// construction.
        /// </summary>
        public string Message
        {
            get
            {
                return m_Status.Message;
            }
        }

        public int Percentage
        {
            get
            {
                return m_Status.Percentage;
            }
        }
    }
}
