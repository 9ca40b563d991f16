/*
 * Abstract syntax-tree element whose Check property returns AlterTableWith.NotValid unless a
 * subclass overrides it.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    using antlr;
    using antlr.collections;
    using ZalriLio.DalbeBex.ASTParser.Resolvers;

    public abstract class AlterTableCommand : Element
    {
        protected AlterTableCommand()
        {
        }

        public virtual AlterTableWith Check
        {
            get
            {
                // Default for any subclass that does not override Check, including
                // AlterTableRebuild here.
                return AlterTableWith.NotValid;
            }
        }
    }
}
