using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    /// <summary>
    /// Class that represents a T-SQL <c>ALTER AUTHORIZATION</c> statement
    /// </summary>
    /// <remarks>
    /// <seealso href="http://msdn2.microsoft.com/en-us/library/ms188763.aspx"><c>ALTER AUTHORIZATION</c> reference</seealso>
    /// </remarks>
    public sealed class AlterAuthorization : Element
    {
        /// <summary>
        /// Checks the structure of this AST
        /// </summary>
        /// <remarks>
        /// This runs a sanity check on this statement, ensuring that the AST contains the expected 
        /// statement type and that the expected child nodes are present. If they are not, the statement
        /// has failed conformance, either because of an internal error or because the input T-SQL is
        /// not valid.
        /// </remarks>
        /// <returns>
        /// <lang cref="this"/> if the statement failed the check, <lang cref="null"/> otherwise
        /// </returns>
        public override antlr.collections.AST CheckStructure()
        {
            // firstly validate the base case
            antlr.collections.AST result = base.CheckStructure();

            // Structural checks run only when the base check passed; a failure reported by the
            // base is returned unchanged at the end.
            if (result == null)
            {
                antlr.collections.AST entityType = getFirstChild();
                if (entityType == null)
                    return this;

                // The three children are taken in a fixed order (entity type, entity name,
                // principal type), so each sibling is fetched only after the previous one is known
                // to exist.
                antlr.collections.AST entityName = entityType.getNextSibling();
                if (entityName == null)
                    return this;

                antlr.collections.AST principalType = entityName.getNextSibling();
                if (principalType == null)
                    return this;

                // Node types are checked before the typed properties are read, because those
                // properties read the first child of each node and assume this shape.
                if (entityType.Type != StructureParserTokenTypes.AuthEntityType)
                    return this;
                // A missing entity-type child gives NotSpecified and fails the check, while an
                // unrecognised one gives Unknown and still passes.
                if (this.EntityType == AuthorizationEntityType.NotSpecified)
                    return this;

                if (entityName.Type != StructureParserTokenTypes.AuthEntityName)
                    return this;
                if (this.EntityName == null)
                    return this;

                if (principalType.Type != StructureParserTokenTypes.AuthPrincipal)
                    return this;

                if (this.PrincipalType == AuthorizationPrincipalType.Unknown)
                    return this;
            }

            return result;
        }

        /// <summary>
        /// The words of the statement where this parser keeps them as one Generic run: ON [class ::]
        /// name TO principal | SCHEMA OWNER. Null for the AuthEntityType/AuthEntityName/AuthPrincipal form.
        /// </summary>
        private IList<Element> Words
        {
            get { return getFirstChild() != null && getFirstChild().Type == StructureParserTokenTypes.Generic ? getFirstChild().GetChildren() : null; }
        }

        private int WordIndex(int type)
        {
            for (int i = 0; i < Words.Count; i++)
                if (Words[i].Type == type) return i;
            return -1;
        }

        /// <summary>The words after TO; none when TO is missing.</summary>
        private IList<Element> PrincipalWords
        {
            get { return WordIndex(StructureParserTokenTypes.TO) < 0 ? new List<Element>() : Words.Skip(WordIndex(StructureParserTokenTypes.TO) + 1).ToList(); }
        }

        private static readonly Dictionary<string, AuthorizationEntityType> s_EntityClasses = new Dictionary<string, AuthorizationEntityType>(StringComparer.OrdinalIgnoreCase)
        {
            { "OBJECT", AuthorizationEntityType.Object }, { "TYPE", AuthorizationEntityType.Type },
            { "XML SCHEMA COLLECTION", AuthorizationEntityType.XmlSchemaCollection }, { "FULLTEXT CATALOG", AuthorizationEntityType.FulltextCatalog },
            { "SCHEMA", AuthorizationEntityType.Schema }, { "ASSEMBLY", AuthorizationEntityType.Assembly }, { "ROLE", AuthorizationEntityType.Role },
            { "SERVER ROLE", AuthorizationEntityType.ServerRole }, { "MESSAGE TYPE", AuthorizationEntityType.MessageType },
            { "CONTRACT", AuthorizationEntityType.Contract }, { "SERVICE", AuthorizationEntityType.Service },
            { "REMOTE SERVICE BINDING", AuthorizationEntityType.RemoteServiceBinding }, { "ROUTE", AuthorizationEntityType.Route },
            { "ASYMMETRIC KEY", AuthorizationEntityType.AsymmetricKey }, { "SYMMETRIC KEY", AuthorizationEntityType.SymmetricKey },
            { "ENDPOINT", AuthorizationEntityType.Endpoint }, { "CERTIFICATE", AuthorizationEntityType.Certificate },
            { "DATABASE", AuthorizationEntityType.Database }, { "SEARCH PROPERTY LIST", AuthorizationEntityType.SearchPropertyList }
        };

        /// <summary>
        /// Gets the type of entity on which the authorization is acting
        /// </summary>
        public AuthorizationEntityType EntityType
        {
            get
            {
                if (Words != null)
                {
                    // No class:: means OBJECT.
                    int classEnd = WordIndex(StructureParserTokenTypes.COLCOL);
                    if (classEnd < 0) return AuthorizationEntityType.Object;
                    AuthorizationEntityType found;
                    string entityClass = string.Join(" ", Words.Skip(1).Take(classEnd - 1).Select(w => w.getText()));
                    return s_EntityClasses.TryGetValue(entityClass, out found) ? found : AuthorizationEntityType.Unknown;
                }
                // Assumes CheckStructure's shape; with no first child this call throws rather than
                // returning NotSpecified.
                antlr.collections.AST entityType = getFirstChild().getFirstChild();
                if (entityType == null)
                    return AuthorizationEntityType.NotSpecified;

                switch (entityType.Type)
                {
                    case StructureParserTokenTypes.OBJECT:
                        return AuthorizationEntityType.Object;
                    case StructureParserTokenTypes.TYPE:
                        return AuthorizationEntityType.Type;
                    case StructureParserTokenTypes.XmlSchemaCollection:
                        return AuthorizationEntityType.XmlSchemaCollection;
                    case StructureParserTokenTypes.FulltextCatalog:
                        return AuthorizationEntityType.FulltextCatalog;
                    case StructureParserTokenTypes.SCHEMA:
                        return AuthorizationEntityType.Schema;
                    case StructureParserTokenTypes.ASSEMBLY:
                        return AuthorizationEntityType.Assembly;
                    case StructureParserTokenTypes.ROLE:
                        return AuthorizationEntityType.Role;
                    case StructureParserTokenTypes.ServerRole:
                        return AuthorizationEntityType.ServerRole;
                    case StructureParserTokenTypes.MessageType:
                        return AuthorizationEntityType.MessageType;
                    case StructureParserTokenTypes.CONTRACT:
                        return AuthorizationEntityType.Contract;
                    case StructureParserTokenTypes.SERVICE:
                        return AuthorizationEntityType.Service;
                    case StructureParserTokenTypes.RemoteServiceBinding:
                        return AuthorizationEntityType.RemoteServiceBinding;
                    case StructureParserTokenTypes.ROUTE:
                        return AuthorizationEntityType.Route;
                    case StructureParserTokenTypes.AsymmetricKey:
                        return AuthorizationEntityType.AsymmetricKey;
                    case StructureParserTokenTypes.SymmetricKey:
                        return AuthorizationEntityType.SymmetricKey;
                    case StructureParserTokenTypes.ENDPOINT:
                        return AuthorizationEntityType.Endpoint;
                    case StructureParserTokenTypes.CERTIFICATE:
                        return AuthorizationEntityType.Certificate;
                    case StructureParserTokenTypes.DATABASE:
                        return AuthorizationEntityType.Database;
                    case StructureParserTokenTypes.SearchPropertyList:
                        return AuthorizationEntityType.SearchPropertyList;
                    default:
                        return AuthorizationEntityType.Unknown;
                }
            }
        }

        /// <summary>
        /// Gets the name of the entity on which the authorization is acting
        /// </summary>
        public Name EntityName
        {
            get
            {
                if (Words == null) return getFirstChild().getNextSibling().getFirstChild() as Name;
                // The name's words lie between ON or :: and TO; a Name is made of copies of them.
                int start = Math.Max(WordIndex(StructureParserTokenTypes.COLCOL), WordIndex(StructureParserTokenTypes.ON)) + 1;
                int end = WordIndex(StructureParserTokenTypes.TO) < 0 ? Words.Count : WordIndex(StructureParserTokenTypes.TO);
                return end <= start ? null : StatementWords.NameAt(Words, start);
            }
        }

        /// <summary>
        /// Gets the type of principal to which to transfer ownership
        /// </summary>
        public AuthorizationPrincipalType PrincipalType
        {
            get
            {
                if (Words != null)
                {
                    if (PrincipalWords.Count == 2 && PrincipalWords[0].Type == StructureParserTokenTypes.SCHEMA) return AuthorizationPrincipalType.SchemaOwner;
                    return PrincipalWords.Count == 1 ? AuthorizationPrincipalType.Identifier : AuthorizationPrincipalType.Unknown;
                }
                // The principal node is the third child of the statement; an empty principal node
                // gives Unknown, which CheckStructure rejects.
                antlr.collections.AST principal = getFirstChild().getNextSibling().getNextSibling().getFirstChild();
                if (principal == null)
                    return AuthorizationPrincipalType.Unknown;
                else
                    switch (principal.Type)
                    {
                        case StructureParserTokenTypes.SchemaOwner:
                            return AuthorizationPrincipalType.SchemaOwner;
                        case StructureParserTokenTypes.Identifier:
                            return AuthorizationPrincipalType.Identifier;
                        default:
                            return AuthorizationPrincipalType.Unknown;
                    }
            }
        }

        /// <summary>
        /// Gets the name of the principal to which to transfer ownership
        /// </summary>
        /// <remarks>
        /// This property will only ever be meaningful for ALTER AUTHORIZATION statements for which
        /// <see cref="PrincipalType"/> is <see cref="AuthorizationPrincipalType.Identifier"/>.
        /// Note that, for databases with <c>CONTAINMENT = PARTIAL</c>, the identifier could resolve
        /// to a user name if a suitable login doesn't exist (e.g. <c>WITH USER [nonExistentLogin]</c>).
        /// </remarks>
        public string Principal
        {
            // Returns null both when no principal node is present and when the principal is not an
            // identifier, so null does not tell the two cases apart.
            get
            {
                if (Words != null)
                    return PrincipalType == AuthorizationPrincipalType.Identifier ? Name.RemoveQuotesFromIdentifier(PrincipalWords[0].getText()) : null;
                antlr.collections.AST principal = getFirstChild().getNextSibling().getNextSibling().getFirstChild();
                if (principal == null)
                    return null;
                else if (principal.Type != StructureParserTokenTypes.Identifier)
                    return null;
                else
                    return Name.RemoveQuotesFromIdentifier(principal.getText());
            }
        }
    }
}
