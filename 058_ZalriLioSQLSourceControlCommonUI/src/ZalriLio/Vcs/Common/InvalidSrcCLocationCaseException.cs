using System;

namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// The repository path's letter case differs from the one stored (written from the callers).
    /// </summary>
    public class InvalidSrcCLocationCaseException : Exception
    {
        public InvalidSrcCLocationCaseException(string message) : base(message)
        {
        }
    }
}
