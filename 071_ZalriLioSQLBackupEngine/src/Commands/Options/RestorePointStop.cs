/*
 * Restore stop points: stopping at or before a named mark or LSN, each with an optional date, and
 * stopping at a point in time. The two mark types share RestorePointStopMark and differ only in
 * their type, so the type itself carries the before-or-at choice.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public abstract class RestorePointStopMark : RestorePoint
    {
        private readonly String m_MarkOrLSN;
        /// <summary>
        /// Null when built with the one-argument constructor; otherwise it holds the given date.
        /// </summary>
        private readonly DateTime? m_DateTime;

        protected RestorePointStopMark(String markOrLSN, DateTime dateTime)
        {
            m_MarkOrLSN = markOrLSN;
            m_DateTime = dateTime;
        }

        protected RestorePointStopMark(String markOrLSN)
        {
            m_MarkOrLSN = markOrLSN;
            m_DateTime = null;
        }

        public String MarkOrLSN
        {
            get { return m_MarkOrLSN; }
        }

        public DateTime? DateTime
        {
            get { return m_DateTime; }
        }
    }

    public class RestorePointStopBeforeMark : RestorePointStopMark
    {
        public RestorePointStopBeforeMark(String markOrLSN, DateTime dateTime)
            : base(markOrLSN, dateTime)
        {
        }

        public RestorePointStopBeforeMark(String markOrLSN)
            : base(markOrLSN)
        {
        }
    }

    public class RestorePointStopAtMark : RestorePointStopMark
    {
        public RestorePointStopAtMark(String markOrLSN, DateTime dateTime)
            : base(markOrLSN, dateTime)
        {
        }

        public RestorePointStopAtMark(String markOrLSN)
            : base(markOrLSN)
        {
        }
    }

    /// <summary>
    /// Stop at a point in time; unlike the mark types, its date is always present.
    /// </summary>
    public class RestorePointStopAt : RestorePoint
    {
        private readonly DateTime m_DateTime;

        public RestorePointStopAt(DateTime dateTime)
        {
            m_DateTime = dateTime;
        }

        public DateTime DateTime
        {
            get { return m_DateTime; }
        }
    }
}
