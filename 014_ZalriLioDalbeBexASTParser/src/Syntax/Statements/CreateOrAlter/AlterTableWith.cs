/*
 * Unknown comes last (4), so an unset value reads as Check.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AlterTableWith
	public enum AlterTableWith
	{
		Check,
		NoCheck,
		NotSpecified,
		NotValid,
		Unknown
	}
	#endregion
}
