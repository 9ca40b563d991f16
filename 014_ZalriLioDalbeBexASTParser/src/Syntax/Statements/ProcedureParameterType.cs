/*
 * How a procedure argument was written; Unknown is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	#region ProcedureParameterType
	public enum ProcedureParameterType
	{
		Unknown,
		Variable,
		Constant,
		Default,
		Identifier
	}
	#endregion
}
