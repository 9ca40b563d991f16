using System;

namespace ZalriLio.Vcs.GitCommandLine.Process
{
    /// <summary>
    /// A git command failed in a way git reports to users, such as a rejected push (written from
    /// the callers: the arguments and what git wrote to its error output).
    /// </summary>
    public class ExpectedGitProcessErrorException : Exception
    {
        public ExpectedGitProcessErrorException(string message, string arguments, string gitProcessErrorOutput) : base(message)
        {
            Arguments = arguments;
            GitProcessErrorOutput = gitProcessErrorOutput;
        }

        public string Arguments { get; }

        public string GitProcessErrorOutput { get; }
    }
}
