using System;

namespace ZalriLio.Vcs.Common.Tfs
{
    /// <summary>
    /// The team project named is not on the team server (written from the callers).
    /// </summary>
    public class InvalidTfsTeamProjectException : Exception
    {
        public InvalidTfsTeamProjectException(string message) : base(message)
        {
        }
    }
}
