/*
 * Unknown comes last here (2), so an unset value reads as Check.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AlterConstraintCheck
	public enum AlterConstraintCheck
	{
		Check,
		NoCheck,
		Unknown
	}
	#endregion
}
