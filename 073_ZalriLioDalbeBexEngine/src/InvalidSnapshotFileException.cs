/*
 * Exception for a snapshot file that can't be used; it carries an InvalidSnapshotType that callers
 * can inspect along with the message.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    public class InvalidSnapshotFileException : Exception
    {
        private readonly InvalidSnapshotType m_Type;

        public InvalidSnapshotType Type
        {
            get { return m_Type; }
        }

        public InvalidSnapshotFileException(string message, InvalidSnapshotType type) : base(message)
        {
            m_Type = type;
        }
    }
}
