/*
 * Separates simple and searched CASE; Unknown is fixed at 0xFFFF, not 2.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	#region CaseType
	public enum CaseType
	{
		Simple,
		Searched,
		Unknown = 0xFFFF
	}
	#endregion
}
