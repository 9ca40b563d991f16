/*
 * Lists four results; the first, NoProblem, is the default value 0.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    public enum ProcedureParameterProblem
    {
        NoProblem,
        UndeclaredVariable,
        TableVariable,
        DeclaredAfterUse
    }
}
