/*
 * Gives the form of a TRIM call; Unknown is fixed at 0xFFFF, apart from the others.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	#region TrimType
	public enum TrimType
	{
		Simple,
		Extended,
		WithDirectionArgument,
		Unknown = 0xFFFF
	}
	#endregion
}
