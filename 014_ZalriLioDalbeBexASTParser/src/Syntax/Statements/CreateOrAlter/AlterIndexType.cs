/*
 * Index actions from Disable (1) to Resume (7); Unknown is 0.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum AlterIndexType
	{
		Unknown,
		Disable,
		Reorganize,
		Set,
		Rebuild,
		Abort,
		Pause,
		Resume
	}
}
