using System;

namespace ZalriLio.Vcs.GitCommandLine.Exceptions
{
    /// <summary>
    /// No git command line was found (written from the callers).
    /// </summary>
    public class GitNotAvailableException : Exception
    {
        public GitNotAvailableException(string message) : base(message)
        {
        }
    }
}
