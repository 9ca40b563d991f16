using System;

namespace ZalriLio.SqlPrompt.Metadata.Exceptions
{
    /// <summary>
    /// A refactoring needed a procedure's definition and the server gave none. Written from the
    /// callers (RefactoringErrorReporter logs it without sending a report; ErrorMessageWriter names
    /// the procedure).
    /// </summary>
    public class NoDefinitionException : Exception
    {
        public NoDefinitionException(string procedureName)
            : base("No definition for " + procedureName)
        {
            ProcedureName = procedureName;
        }

        public string ProcedureName { get; }
    }
}
