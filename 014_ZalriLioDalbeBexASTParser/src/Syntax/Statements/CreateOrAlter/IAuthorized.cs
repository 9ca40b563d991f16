/*
 * Exposes the owner named by an authorization clause as a string.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region IAuthorized
	public interface IAuthorized
	{
		string Owner { get; }
	}
	#endregion
}
