/*
 * Callbacks the analysis makes to its host: supplying source text, deciding per statement whether
 * to continue, applying properties, choosing an ErrorAction for parse errors, and signalling
 * cancellation or completion.
 */
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Rewriter.Refactor;

namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
    public interface IAnalysisDelegate
    {
        TextReader CreateTextReader();
        void GoBlock();

        bool ContinueAfterAst(Element statement);
        void ApplyPropertiesToAST(Element statement);
        ErrorAction ParserError(Element errorAST, ICollection<Error> errors);

        void CancelRefactoring();
        void FinishedAnalysis();
    }
}
