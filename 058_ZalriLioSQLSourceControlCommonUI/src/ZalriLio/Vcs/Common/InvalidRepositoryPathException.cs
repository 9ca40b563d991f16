using System;

namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// The path named is not in the repository (written from the callers).
    /// </summary>
    public class InvalidRepositoryPathException : Exception
    {
        public InvalidRepositoryPathException(string message) : base(message)
        {
        }
    }
}
