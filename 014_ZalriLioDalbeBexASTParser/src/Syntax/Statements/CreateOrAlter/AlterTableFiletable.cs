/*
 * After the base check passes, an ALTER TABLE filetable command is checked only for having a first
 * child. The option itself is not inspected.
 */
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public class AlterTableFiletable : AlterCommand
    {
        public override AST CheckStructure()
        {
            var baseExplanation = base.CheckStructure();
            if (baseExplanation != null)
                return baseExplanation;

            var filetableOption = getFirstChild();
            if (filetableOption == null)
                return this;

            return null;
        }
    }
}
