using System;

namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// The path named in the repository is a file where a folder is wanted, or the other way round (written from the callers).
    /// </summary>
    public class InvalidRepositoryPathTypeException : Exception
    {
        public InvalidRepositoryPathTypeException(string message) : base(message)
        {
        }
    }
}
