/*
 * Classes of securable that a permission statement can target. Unknown is 0, and NoOnPart and
 * ObjectNotSpecified sit next to the named classes. Values are implicit, so inserting a member
 * renumbers all later ones.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	#region PermissionClass
	public enum PermissionClass
	{
		Unknown,
		NoOnPart,
		Object,
		ObjectNotSpecified,
		ApplicationRole,
		Assembly,
		AsymmetricKey,
		AvailabilityGroup,
		Certificate,
		Contract,
		Database,
		Endpoint,
		FullTextCatalog,
		Login,
		MessageType,
		RemoteServiceBinding,
		Role,
		Route,
		Schema,
		Server,
		Service,
		SymmetricKey,
		Type,
		User,
		XmlSchemaCollection,
        SearchPropertyList,
        DatabaseScopedCredential
	}
	#endregion
}
