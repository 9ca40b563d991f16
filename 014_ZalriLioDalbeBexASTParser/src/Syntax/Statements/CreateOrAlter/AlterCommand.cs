
/*
 * Base class for alteration sub-commands; Check defaults to NotValid unless overridden.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    abstract public class AlterCommand : Element
    {
        public virtual AlterTableWith Check { get { return AlterTableWith.NotValid; } }
    }
}
