using System;

namespace ZalriLio.Vcs.GitCommandLine
{
    /// <summary>
    /// A git command failed in a way the add-in did not expect (written from the callers: the
    /// command's arguments and what git wrote to its error output).
    /// </summary>
    public class UnexpectedGitProcessErrorException : Exception
    {
        public UnexpectedGitProcessErrorException(string message, string commandArguments, string processErrorOutput) : base(message)
        {
            CommandArguments = commandArguments;
            ProcessErrorOutput = processErrorOutput;
        }

        public string CommandArguments { get; }

        public string ProcessErrorOutput { get; }
    }
}
