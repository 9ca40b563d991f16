using System;

namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// A change in source control conflicts with the one being sent (written from the callers).
    /// </summary>
    public class ConflictException : Exception
    {
        public ConflictException(string message) : base(message)
        {
        }
    }
}
