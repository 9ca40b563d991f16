/*
 * Kinds of entity an authorization clause can name. Unknown (0) and NotSpecified (1) come first,
 * and values are implicit, so inserting a member renumbers all later ones.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum AuthorizationEntityType
	{
		Unknown,
		NotSpecified,
		Object,
		Type,
		XmlSchemaCollection,
		FulltextCatalog,
		Schema,
		Assembly,
		Role,
		MessageType,
		Contract,
		Service,
		RemoteServiceBinding,
		Route,
		AsymmetricKey,
		SymmetricKey,
		Endpoint,
		Certificate,
		Database,
        SearchPropertyList,
        ServerRole
	}
}
