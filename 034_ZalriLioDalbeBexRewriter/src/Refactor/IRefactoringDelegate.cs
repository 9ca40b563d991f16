/*
 * Declares the callbacks a refactoring run uses to read its source text, prepare each parsed
 * statement, decide whether to keep going, record text rewrites, react to parser errors and learn
 * that it was cancelled or finished.
 */
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Rewriter.Refactor.Errors;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    delegate void RefactoringErrorEvent(Problem error, Refactoring source);

    public interface IRefactoringDelegate
    {
        TextReader CreateTextReader();
        TextReader CreatePartialReader(int start, int length);
        void GoBlock();
        bool ContinueAfterAst(Element statement);
        void ApplyPropertiesToAST(Element statement);
        void RewriteSourceText(int start, int length, string replacement);
        /// <summary>
        /// Returns the ErrorAction that decides how parsing proceeds after the errors reported for
        /// this element.
        /// </summary>
        ErrorAction ParserError(Element errorAST, ICollection<ASTParser.Errors.Error> errors);
        void ParserException(global::antlr.ANTLRException exception);
        void CancelRefactoring();
        void FinishedRefactoring();
    }
}
