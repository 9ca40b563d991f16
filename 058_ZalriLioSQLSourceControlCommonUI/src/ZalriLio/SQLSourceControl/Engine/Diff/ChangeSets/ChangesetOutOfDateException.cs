using System;

namespace ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets
{
    /// <summary>
    /// The changes the user chose from no longer match the database's (written from the callers).
    /// </summary>
    public class ChangesetOutOfDateException : Exception
    {
        public ChangesetOutOfDateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
