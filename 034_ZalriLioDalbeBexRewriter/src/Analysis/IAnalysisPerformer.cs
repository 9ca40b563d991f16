/*
 * Visitor contract for an AST walk: enter, visit and exit callbacks per node sharing one provider,
 * plus Reset.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
    public interface IAnalysisPerformer<T>
    {
        bool EnterNode(Element node, AnalysisProvider<T> provider);
        void VisitNode(Element node, AnalysisProvider<T> provider);
        void ExitNode(Element node, AnalysisProvider<T> provider);

        void Reset();
    }
}
