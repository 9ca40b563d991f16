/*
 * Declares shared refactoring types: ErrorAction, the value IAnalysisDelegate.ParserError returns,
 * two enums for the bias and join kind of a table split, and internal callback signatures for
 * expanding columns and tables and for applying work to a child element.
 */
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Rewriter.Analysis;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.Rewriter.Refactor.Errors;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    /// <summary>
    /// Values are numbered 0 to 4 explicitly, so any stored or cast integer keeps its meaning.
    /// </summary>
    public enum ErrorAction
    {
        RefactorError = 0,
        IgnoreAndContinue = 1,
        DoNotLogAndContinue = 2,
        AbandonAndParse = 3,
        Stop = 4
    }

    public enum SplitTableBiasType
    {
        Left, Right
    }

    public enum SplitTableJoinType
    {
        InnerJoin,
        LeftJoin,
        RightJoin,
        FullJoin
    }
    
    internal delegate string ExpandingColumnDelegate(TableAliasProperty table, Element aliasedTo, string column);
    internal delegate void ExpandingTableDelegate(TableAliasProperty table, Element aliasedTo);

    internal delegate void ApplyToChildEvent(Refactoring childRefactoring, Element child);
}
