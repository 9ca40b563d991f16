/*
 * Validates and reads permission statement nodes whose five children are a permissions list, a
 * securable part, a to part, an options list and a grant-as part. CheckStructure checks that
 * layout, the statement kind from StatementType, that every permission is a PermissionGroup, and
 * the shape of the securable part. The accessors walk the same fixed positions to expose the
 * securable, its class, its column list, the grantees and the grant-as name. Subclasses read the
 * options list through the protected Options property to report their own flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Properties;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public abstract class GrantOrRevoke : Element
    {
        /// <summary>
        /// Token type that the options child must carry; it is checked in CheckStructure.
        /// </summary>
        private const int OptionListType = 6;
        /// <summary>
        /// Token type that the grant-as part's child must have when that child is present.
        /// </summary>
        private const int GrantAsNameType = 1322;
        /// <summary>
        /// Token type compared against the innermost node of the first permission in
        /// IsAllPrivileges.
        /// </summary>
        private const int AllPrivilegesType = 643;

        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST failingElement = base.CheckStructure();
            if (failingElement != null)
                return failingElement;

            antlr.collections.AST Permissions;
            antlr.collections.AST SecurablePart;
            antlr.collections.AST ToPart;
            antlr.collections.AST OptionsPart;
            antlr.collections.AST GrantAsPart;

            Permissions = getFirstChild();
            if (Permissions == null)
                return this;
            SecurablePart = Permissions.getNextSibling();
            if (SecurablePart == null)
                return this;
            ToPart = SecurablePart.getNextSibling();
            if (ToPart == null)
                return this;
            OptionsPart = ToPart.getNextSibling();
            if (OptionsPart == null)
                return this;
            GrantAsPart = OptionsPart.getNextSibling();
            if (GrantAsPart == null)
                return this;

            // Exactly five children are allowed; any sixth child fails the check.
            if (GrantAsPart.getNextSibling() != null)
                return this;

            if (Permissions.Type != ASTParserConstants.PermissionsList)
                return this;

            if (SecurablePart.Type != ASTParserConstants.SecurablePart)
                return this;

            if (ToPart.Type != ASTParserConstants.ToPart)
                return this;

            if (OptionsPart.Type != OptionListType)
                return this;

            if (GrantAsPart.Type != ASTParserConstants.GrantAsPart)
                return this;

            // GrantStatement overrides StatementType and never returns Unknown, so this test can
            // only fail for subclasses that keep the Type-based switch, such as RevokeStatement.
            if (StatementType == PermissionStatementType.Unknown)
                return this;

            // The Permissions property reads the children of this ListPermissions node, so its
            // type is checked before the loop below enumerates them.
            if (Permissions.getFirstChild().Type != ASTParserConstants.ListPermissions)
                return this;
            foreach (Element permission in this.Permissions)
            {
                if (!(permission is PermissionGroup))
                    return this;
            }

            // Accepted securable shapes are: no children (no ON clause); a single Name; a non-Name
            // class node followed by a Period and a Name; or a first node followed by an OnPart
            // that ends the list.
            antlr.collections.AST securableStart = SecurablePart.getFirstChild();
            if (securableStart != null)
            {
                antlr.collections.AST separator = SecurablePart.getFirstChild().getNextSibling();
                if (separator != null)
                {
                    if (separator.Type == ASTParserConstants.Period)
                    {
                        // Before a Period the first node must be a class node and not a Name. For
                        // example, [Schema, Period, Name] passes while [Name, Period, Name] fails.
                        if (securableStart is Name)
                            return this;
                        antlr.collections.AST OnPart = separator.getNextSibling();
                        if (OnPart == null)
                            return this;
                        if (!(OnPart is Name))
                            return this;
                    }
                    else if (separator.Type == ASTParserConstants.OnPart)
                    {
                        if (separator.getNextSibling() != null)
                            return this;
                    }
                    else
                        return this;
                }
                else if (!(securableStart is Name))
                    return this;
            }

            // An empty grant-as part is allowed; a child that is present must have the grant-as
            // name type.
            if (GrantAsPart.getFirstChild() != null && GrantAsPart.getFirstChild().Type != GrantAsNameType)
                return this;

            // An unrecognised securable class is only logged, and the statement still passes the
            // check.
            if (SecurableClass == PermissionClass.Unknown)
                ParserLogger.Parser.LogInformation("Unknown securable class in GrantOrRevoke");

            return null;
        }

        public virtual PermissionStatementType StatementType
        {
            get
            {
                // Maps the node's own token type to the statement kind; subclasses may override
                // this.
                switch (Type)
                {
                    case ASTParserConstants.GrantKeyword:
                        return PermissionStatementType.Grant;
                    case ASTParserConstants.RevokeKeyword:
                        return PermissionStatementType.Revoke;
                    case ASTParserConstants.DenyKeyword:
                        return PermissionStatementType.Deny;
                    default:
                        return PermissionStatementType.Unknown;
                }
            }
        }

        public bool IsAllPrivileges
        {
            get
            {
                var permissions = Permissions;
                Element firstPermissionElement = null;
                // Only the first permission group is examined, two levels down; an empty list
                // gives false.
                foreach (Element first in permissions)
                {
                    firstPermissionElement = first;
                    break;
                }

                return firstPermissionElement != null && firstPermissionElement.getFirstChild().getFirstChild().Type == AllPrivilegesType;
            }
        }

        public ICollection<Element> Permissions
        {
            get
            {
                // Returns the children of the ListPermissions node inside the first child, each of
                // which CheckStructure requires to be a PermissionGroup.
                return getFirstChild().getFirstChild().GetChildren();
            }
        }

        public Name Securable
        {
            get
            {
                antlr.collections.AST securablePart = getFirstChild().getNextSibling();

                // No securable children yields null, the same case in which SecurableClass reports
                // NoOnPart.
                if (securablePart.getFirstChild() == null)
                    return null;
                // With a Period the securable name is the third node. Otherwise the first node is
                // returned as the Name, which also covers the first-node-plus-OnPart shape.
                if (securablePart.getFirstChild().getNextSibling() != null && securablePart.getFirstChild().getNextSibling().Type == ASTParserConstants.Period)
                {
                    return (Name)securablePart.getFirstChild().getNextSibling().getNextSibling();
                }
                return (Name)securablePart.getFirstChild();
            }
        }

        public PermissionClass SecurableClass
        {
            get
            {
                antlr.collections.AST securablePart = getFirstChild().getNextSibling();

                if (securablePart.getFirstChild() == null)
                    return PermissionClass.NoOnPart;
                // Only the class-plus-Period shape names a class; a bare Name, or a first node
                // with an OnPart, gives ObjectNotSpecified.
                if (securablePart.getFirstChild().getNextSibling() != null && securablePart.getFirstChild().getNextSibling().Type == ASTParserConstants.Period)
                {
                    int type = securablePart.getFirstChild().Type;

                    switch (type)
                    {
                        case ASTParserConstants.ApplicationRole:
                            return PermissionClass.ApplicationRole;
                        case ASTParserConstants.AsymmetricKey:
                            return PermissionClass.AsymmetricKey;
                        case ASTParserConstants.AvailabilityGroup:
                            return PermissionClass.AvailabilityGroup;
                        case ASTParserConstants.Database:
                            return PermissionClass.Database;
                        case ASTParserConstants.FullTextCatalog:
                            return PermissionClass.FullTextCatalog;
                        case ASTParserConstants.MessageType:
                            return PermissionClass.MessageType;
                        case ASTParserConstants.RemoteServiceBinding:
                            return PermissionClass.RemoteServiceBinding;
                        case ASTParserConstants.Schema:
                            return PermissionClass.Schema;
                        case ASTParserConstants.SymmetricKey:
                            return PermissionClass.SymmetricKey;
                        case ASTParserConstants.User:
                            return PermissionClass.User;
                        case ASTParserConstants.XMLSchemaCollection:
                            return PermissionClass.XmlSchemaCollection;
                        case ASTParserConstants.SearchPropertyList:
                            return PermissionClass.SearchPropertyList;
                        case ASTParserConstants.DatabaseScopedCredential:
                            return PermissionClass.DatabaseScopedCredential;
                        default:
                            // Classes without a token type of their own fall back to a
                            // case-insensitive compare of the node text; for example, text OBJECT
                            // gives Object, and any other text gives Unknown.
                            var text = securablePart.getFirstChild().getText();
                            if (text.Equals("object", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Object;
                            if (text.Equals("assembly", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Assembly;
                            if (text.Equals("certificate", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Certificate;
                            if (text.Equals("contract", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Contract;
                            if (text.Equals("endpoint", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Endpoint;
                            if (text.Equals("login", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Login;
                            if (text.Equals("role", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Role;
                            if (text.Equals("route", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Route;
                            if (text.Equals("server", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Server;
                            if (text.Equals("service", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Service;
                            if (text.Equals("type", StringComparison.OrdinalIgnoreCase))
                                return PermissionClass.Type;
                            return PermissionClass.Unknown;
                    }
                }
                return PermissionClass.ObjectNotSpecified;
            }
        }


        public ICollection<Element> OnColumns
        {
            get
            {
                antlr.collections.AST securablePart = getFirstChild().getNextSibling();

                if (securablePart.getFirstChild() == null)
                    return null;
                // Columns exist only in the first-node-plus-OnPart shape. In that case the
                // OnPart's children are returned; otherwise the result is null.
                if (securablePart.getFirstChild().getNextSibling() != null && securablePart.getFirstChild().getNextSibling().Type == ASTParserConstants.OnPart)
                {
                    return ((Element)securablePart.getFirstChild().getNextSibling()).GetChildren();
                }
                return null;
            }
        }

        public ICollection<string> GrantedTo
        {
            get
            {
                antlr.collections.AST toPart = getFirstChild().getNextSibling().getNextSibling();
                Element namesToPart = (Element) toPart.getFirstChild();
                // Only a Names node produces a list, with identifier quotes stripped from each
                // entry; any other first child gives null.
                if (namesToPart.Type == ASTParserConstants.Names)
                {
                    return namesToPart.GetChildren().Select(x => Name.RemoveQuotesFromIdentifier(x.getText())).ToList();
                }
                return null;
            }
        }

        public string GrantAs
        {
            get
            {
                // Reads the fifth child's first child, which may be absent when the statement has
                // no grant-as clause.
                Element grantAsPart = (Element) getFirstChild().getNextSibling().getNextSibling().getNextSibling()
                    .getNextSibling().getFirstChild();
                if (grantAsPart == null)
                    return null;
                return Name.RemoveQuotesFromIdentifier(grantAsPart.getText());
            }
        }

        protected Element Options
        {
            get
            {
                // The fourth child; GrantStatement and RevokeStatement scan its children for
                // option token types.
                return (Element) getFirstChild().getNextSibling().getNextSibling().getNextSibling();
            }
        }
    }
}
