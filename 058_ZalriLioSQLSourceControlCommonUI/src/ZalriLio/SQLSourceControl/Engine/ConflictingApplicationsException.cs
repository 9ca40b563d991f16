using System;

namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// Another application holds the add-in's working files (written from the callers: the error
    /// explainer tells the user which folder is shared).
    /// </summary>
    public class ConflictingApplicationsException : Exception
    {
        public ConflictingApplicationsException(string message) : base(message)
        {
        }
    }
}
