using System;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Standard exception constructors, passing message and inner exception to DalbeBexException.
    /// </summary>
    public class TargetRefactoringObjectExistsException : DalbeBexException
    {
        public TargetRefactoringObjectExistsException()
        {
        }

        public TargetRefactoringObjectExistsException(string message)
            : base(message)
        {
        }

        public TargetRefactoringObjectExistsException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
