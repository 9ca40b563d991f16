using System;

namespace ZalriLio.Vcs.GitCommandLine.Exceptions
{
    /// <summary>
    /// The git command line found is older than the add-in needs (written from the callers).
    /// </summary>
    public class RequiresMinimumGitVersionException : Exception
    {
        public RequiresMinimumGitVersionException(string message) : base(message)
        {
        }
    }
}
