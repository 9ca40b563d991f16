/*
 * Variable kinds; Scalar is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Variables
{
	#region VariableType
	public enum VariableType
	{
		Scalar,
		Table,
		Cursor
	}
	#endregion
}
