/*
 * Who may send a message; Unknown is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region SentByWhat
	public enum SentByWhat
	{
		Unknown,
		Initiator,
		Target,
		Any
	}
	#endregion
}
