/*
 * Visitor with one callback for each element kind (declaration, reference, expression and
 * statement) plus separate callbacks for a block and for the end of a block.
 */
namespace Serialization
{
    internal interface IElementVisitor
    {
        void VisitBlock(Block block);
        void VisitDeclaration(Declaration declaration);
        void VisitReference(Reference2 reference);
        void VisitExpression(Expression2 expression);
        void VisitStatement(Statement2 statement);
        void VisitBlockEnd(Block block);
    }
}
