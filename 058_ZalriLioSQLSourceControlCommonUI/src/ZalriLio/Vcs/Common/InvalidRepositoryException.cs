using System;

namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// The repository named is not one the source control system knows (written from the callers).
    /// </summary>
    public class InvalidRepositoryException : Exception
    {
        public InvalidRepositoryException(string message) : base(message)
        {
        }
    }
}
