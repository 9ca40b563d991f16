/*
 * Gives the EXECUTE AS choice and, for a named user, that user's name.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region IExecuteAs
	public interface IExecuteAs
	{
		ExecuteAsWhat ExecuteAsWhat { get; }
		string ExecuteAsUser { get; }
	}
	#endregion
}
