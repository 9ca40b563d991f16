/*
 * Grant, grant with grant option, revoke or deny; Unknown is 0.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	#region PermissionStatementType
	public enum PermissionStatementType
	{
		Unknown,
		Grant,
		GrantWithGrant,
		Revoke,
		Deny
	}
	#endregion
}
