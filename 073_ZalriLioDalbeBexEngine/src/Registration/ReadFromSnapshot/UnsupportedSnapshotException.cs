/*
 * Exception carrying only a message, for snapshots this code cannot read.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    public class UnsupportedSnapshotException : Exception
    {
        public UnsupportedSnapshotException(string message)
            : base(message)
        {
        }
    }
}
