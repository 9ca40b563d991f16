/*
 * Applies a parsed ALTER AUTHORIZATION statement to the in-memory Database model built from a
 * script folder. Only statements whose principal type is Identifier are handled. The code looks up
 * the target object in the collection for its entity type, sets that object's owner or
 * authorization to the statement's principal, and records where the statement sits in the script
 * file. A lookup that yields null leaves the model unchanged, so the statement only has an effect
 * if its object is already registered in m_Database when this runs.
 */
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	internal sealed class AlterAuthorizationFromFolderFactory
	{
		/// <summary>
		/// Supplies DefaultOwner, which is used as the schema when the statement's entity name has
		/// none.
		/// </summary>
		private readonly ScriptDatabaseInformation m_ScriptDatabaseInformation;
		private readonly Database m_Database;
		/// <summary>
		/// The script file the statement was parsed from; it is stored in the ScriptSource so the
		/// authorization text can be traced back to its file.
		/// </summary>
		private readonly FileInfo m_FileInfo;

		public AlterAuthorizationFromFolderFactory(ScriptDatabaseInformation scriptDatabaseInformation, Database database, FileInfo fileInfo)
		{
			m_ScriptDatabaseInformation = scriptDatabaseInformation;
			m_Database = database;
			m_FileInfo = fileInfo;
		}

		/// <summary>
		/// Accepts any parse node. A node that is not an AlterAuthorization, or whose principal
		/// type is not Identifier, falls through without any change.
		/// </summary>
		public void ProcessNodeAlterAuthorization(Element node)
		{
			AlterAuthorization alterAuthorization = node as AlterAuthorization;
			if ((alterAuthorization != null) && (alterAuthorization.PrincipalType == AuthorizationPrincipalType.Identifier))
			{
				string schema = alterAuthorization.EntityName.Schema;
				// An unqualified OBJECT::Orders is therefore looked up under the default owner's
				// schema. If that owner is dbo, the key is built from dbo and Orders.
				if (string.IsNullOrEmpty(schema))
				{
					schema = m_ScriptDatabaseInformation.DefaultOwner;
				}
				// Holds whichever object was found. It stays null for an unhandled entity type or
				// a missing name, and then the script-source step below is skipped.
				ScriptableDatabaseObject space = null;
				switch (alterAuthorization.EntityType)
				{
					case AuthorizationEntityType.Object:
						{
							// OBJECT:: does not say which kind of object it names. The collections
							// are tried in this order: tables, views, functions, stored
							// procedures, queues, sequences, security policies. The first non-null
							// match wins, so a name present in two collections resolves to the
							// earlier one.
							SchemaObjectWithAuthorization objectWithAuthorization = (SchemaObjectWithAuthorization)m_Database.Tables[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)] ??
							                                                        (SchemaObjectWithAuthorization)m_Database.Views[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)] ??
							                                                        (SchemaObjectWithAuthorization)m_Database.Functions[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)] ??
							                                                        (SchemaObjectWithAuthorization)m_Database.StoredProcedures[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)] ??
							                                                        (SchemaObjectWithAuthorization)m_Database.Queues[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)] ??
							                                                        (SchemaObjectWithAuthorization)m_Database.Sequences[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)] ??
							                                                        (SchemaObjectWithAuthorization)m_Database.SecurityPolicies[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)];
							if (objectWithAuthorization != null)
							{
								objectWithAuthorization.Authorization = alterAuthorization.Principal;
								space = objectWithAuthorization;
							}
							break;
						}
					// User-defined types and XML schema collections are schema-scoped like
					// objects, but each is looked up in a single collection.
					case AuthorizationEntityType.Type:
						{
							SchemaObjectWithAuthorization objectWithAuthorization = m_Database.UserDefinedTypes[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)];
							if (objectWithAuthorization != null)
							{
								objectWithAuthorization.Authorization = alterAuthorization.Principal;
								space = objectWithAuthorization;
							}
							break;
						}
					case AuthorizationEntityType.XmlSchemaCollection:
						{
							SchemaObjectWithAuthorization objectWithAuthorization = m_Database.XmlSchemaCollections[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)];
							if (objectWithAuthorization != null)
							{
								objectWithAuthorization.Authorization = alterAuthorization.Principal;
								space = objectWithAuthorization;
							}
							break;
						}
					// Full-text catalogs, schemas and roles are keyed by the bare object name, so
					// the resolved schema is not applied to them.
					case AuthorizationEntityType.FulltextCatalog:
						space = m_Database.FullTextCatalogs[alterAuthorization.EntityName.Object];
						if (space != null)
						{
							((FullTextCatalog)space).Owner = alterAuthorization.Principal;
						}
						break;
					case AuthorizationEntityType.Schema:
						space = m_Database.Schemas[alterAuthorization.EntityName.Object];
						if (space != null)
						{
							((Schema)space).Owner = alterAuthorization.Principal;
						}
						break;
					// Assemblies, unlike the other owner-bearing entities below, are keyed with
					// the resolved schema prefix.
					case AuthorizationEntityType.Assembly:
						space = m_Database.Assemblies[Utils.BuildFullyQualifiedName(schema, alterAuthorization.EntityName.Object)];
						if (space != null)
						{
							((ClrAssembly)space).Owner = alterAuthorization.Principal;
						}
						break;
					case AuthorizationEntityType.Role:
						space = m_Database.Roles[alterAuthorization.EntityName.Object];
						if (space != null)
						{
							((Role)space).Owner = alterAuthorization.Principal;
						}
						break;
					// Message types, contracts, services, service bindings, routes, symmetric
					// keys, certificates and search property lists are keyed with a null schema.
					// The resolved schema is ignored for all of them.
					case AuthorizationEntityType.MessageType:
						space = m_Database.MessageTypes[Utils.BuildFullyQualifiedName(null, alterAuthorization.EntityName.Object)];
						if (space != null)
						{
							((MessageType)space).Owner = alterAuthorization.Principal;
						}
						break;
					case AuthorizationEntityType.Contract:
						space = m_Database.Contracts[Utils.BuildFullyQualifiedName(null, alterAuthorization.EntityName.Object)];
						if (space != null)
						{
							((Contract)space).Owner = alterAuthorization.Principal;
						}
						break;
					case AuthorizationEntityType.Service:
						space = m_Database.Services[Utils.BuildFullyQualifiedName(null, alterAuthorization.EntityName.Object)];
						if (space != null)
						{
							((DatabaseObjectWithAuthorization)space).Owner = alterAuthorization.Principal;
						}
						break;
					case AuthorizationEntityType.RemoteServiceBinding:
						space = m_Database.ServiceBindings[Utils.BuildFullyQualifiedName(null, alterAuthorization.EntityName.Object)];
						if (space != null)
						{
							((ServiceBinding)space).Owner = alterAuthorization.Principal;
						}
						break;
					case AuthorizationEntityType.Route:
						space = m_Database.Routes[Utils.BuildFullyQualifiedName(null, alterAuthorization.EntityName.Object)];
						if (space != null)
						{
							((Route)space).Owner = alterAuthorization.Principal;
						}
						break;
					case AuthorizationEntityType.SymmetricKey:
						space = m_Database.SymmetricKeys[Utils.BuildFullyQualifiedName(null, alterAuthorization.EntityName.Object)];
						if (space != null)
						{
							((SymmetricKey)space).Owner = alterAuthorization.Principal;
						}
						break;
					case AuthorizationEntityType.Certificate:
						space = m_Database.Certificates[Utils.BuildFullyQualifiedName(null, alterAuthorization.EntityName.Object)];
						if (space != null)
						{
							((Certificate)space).Owner = alterAuthorization.Principal;
						}
						break;
					case AuthorizationEntityType.SearchPropertyList:
						space = m_Database.SearchPropertyLists[Utils.BuildFullyQualifiedName(null, alterAuthorization.EntityName.Object)];
						if (space != null)
						{
							((SearchPropertyList)space).Owner = alterAuthorization.Principal;
						}
						break;
				}
				// The range runs from TreeStart to TreeEnd, so it covers just the ALTER
				// AUTHORIZATION statement. It is kept apart from the object's own script source.
				if (space != null)
				{
					ScriptSource scriptSource = new ScriptSource(m_FileInfo, alterAuthorization.TreeStart, alterAuthorization.TreeEnd);
					// Objects of either base type get the authorization range. An object of
					// neither type keeps its owner change but records no range.
					DatabaseObjectWithAuthorization dbObjSecurity = space as DatabaseObjectWithAuthorization;
					if (dbObjSecurity != null)
					{
						dbObjSecurity.ScriptSourceAuthorization = scriptSource;
					}
					else
					{
						SchemaObjectWithAuthorization @object = space as SchemaObjectWithAuthorization;
						if (@object != null)
						{
							@object.ScriptSourceAuthorization = scriptSource;
						}
					}
				}
			}
		}
	}
}
