/*
 * Unknown comes last (2), so an unset value reads as Merge.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum AlterPartitionType
	{
		Merge,
		Split,
		Unknown
	}
}
