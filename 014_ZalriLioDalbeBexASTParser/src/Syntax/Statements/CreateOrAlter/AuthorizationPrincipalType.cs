/*
 * Whose authority is named; Unknown is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AuthorizationPrincipalType
	public enum AuthorizationPrincipalType
	{
		Unknown,
		Identifier,
		SchemaOwner
	}
	#endregion
}
