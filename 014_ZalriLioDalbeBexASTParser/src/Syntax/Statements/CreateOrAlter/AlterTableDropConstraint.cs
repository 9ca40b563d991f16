/*
 * Marks a constraint drop item; all of its behaviour comes from AlterTableDropItem.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class AlterTableDropConstraint : AlterTableDropItem
    {
    }
}
