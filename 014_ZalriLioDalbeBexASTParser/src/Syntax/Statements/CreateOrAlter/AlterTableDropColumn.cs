/*
 * A column drop item is valid only when its first child has no sibling, so the node holds a single
 * child. The base drop-item check runs first.
 */
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class AlterTableDropColumn : AlterTableDropItem
    {
        public override AST CheckStructure()
        {
            var baseExplanation = base.CheckStructure();
            if (baseExplanation != null)
                return baseExplanation;

            if (getFirstChild().getNextSibling() != null)
                return this;

            return null;
        }
    }
}
