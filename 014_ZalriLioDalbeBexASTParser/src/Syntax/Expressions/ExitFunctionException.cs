/*
 * Declares an internal exception that has only a parameterless constructor and carries no message.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
    internal class ExitFunctionException : Exception
    {
        public ExitFunctionException() : base()
        {
        }
    }
}
