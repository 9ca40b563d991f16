using System;

namespace ZalriLio.Vcs.Common.Git
{
    /// <summary>
    /// A git pull failed (written from the callers: why, and the branch it was pulling).
    /// </summary>
    public class GitPullException : Exception
    {
        public GitPullException(PullError pullError, string branchName, string message) : base(message)
        {
            PullError = pullError;
            BranchName = branchName;
        }

        public PullError PullError { get; }

        public string BranchName { get; }
    }
}
