using System;

namespace ZalriLio.Vcs.Common.Git
{
    /// <summary>
    /// The git repository is in a state the operation can't start from (written from the callers:
    /// the state and the details to show).
    /// </summary>
    public class InvalidRepositoryStateException : Exception
    {
        public InvalidRepositoryStateException(RepositoryState state, string details) : base(details)
        {
            State = state;
            Details = details;
        }

        public RepositoryState State { get; }

        public string Details { get; }
    }
}
