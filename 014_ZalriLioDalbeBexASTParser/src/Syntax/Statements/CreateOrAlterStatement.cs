/*
 * Base for CREATE/ALTER statement nodes. Subclasses supply the target name, the object type and
 * whether the statement is an ALTER. NewObject turns these into a BasicSqlObject, either from the
 * resolved object or, when resolving fails, from the name's own parts with defaults filled in. The
 * set-options node must be the statement's last child; CheckStructure insists on that shape,
 * because AnsiNulls and QuotedIdentifiers read LexerOptions without a null check.
 */
using antlr.collections;
using System;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	[Serializable]
	public abstract class CreateOrAlterStatement : Element
	{
		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
			{
				// Cast and null-reference failures thrown by subclass accessors on unexpected tree
				// shapes are reported as a malformed node instead of escaping.
				try
				{
					// Only a subclass that overrides OnAll may omit a target name.
					if (NewObjectNode == null && !OnAll) return this;
					// Walks to the last child, because the set-options node is expected only in
					// that position.
					AST lexerOptions = getFirstChild();
					while (lexerOptions != null && lexerOptions.getNextSibling() != null) lexerOptions = lexerOptions.getNextSibling();
					if (lexerOptions == null) return this;
					if (lexerOptions.Type != ZalriLioTSqlParser.TK_SETOPTS) return this;
				}
				catch (NullReferenceException)
				{
					return this;
				}
				catch (InvalidCastException)
				{
					return this;
				}
			}
			return ret;
		}

		/// <summary>
		/// False here, so every statement needs NewObjectNode; an override returning true lets
		/// CheckStructure accept a statement without one.
		/// </summary>
		public virtual bool OnAll
		{
			get { return false; }
		}
		/// <returns>The name of the SQL object (Procedure, Function, etc.) that this CREATE statement applies to</returns>
		public abstract Name NewObjectNode { get; }

		public abstract SqlObjectType NewObjectType { get; }

		public virtual ISqlObject NewObject
		{
			get
			{
				Name name = NewObjectNode;
				ISqlObject newObject = NewObjectNode.Resolve();

				string schema, database, server;
				// Unresolved names fall back to their own parts. For example, bare "p" gives
				// schema "dbo", with empty database and server, while "x.p" keeps schema "x".
				if (newObject == null)
				{
					schema = name.Schema;
					database = name.Database;
					server = name.Server;
					if (schema == null) schema = "dbo";
					if (database == null) database = String.Empty;
					if (server == null) server = String.Empty;

					// Any DatabaseScopedObjectTypes bit set in the type marks it as
					// database-scoped, so the schema is blanked.
					if ((NewObjectType & SqlObjectType.DatabaseScopedObjectTypes) != SqlObjectType.UnknownObject)
						schema = String.Empty; //database-scoped objects can't have schema names

					return new BasicSqlObject(schema, name.Object, server, database, NewObjectType, false);
				}

				// Location and case sensitivity come from the resolved object, but the type still
				// comes from NewObjectType.
				schema = newObject.Schema;

				// On this path a null schema stays null rather than defaulting to "dbo".
				if (schema != null && (NewObjectType & SqlObjectType.DatabaseScopedObjectTypes) != SqlObjectType.UnknownObject)
					schema = String.Empty; //database-scoped objects can't have schema names

				return new BasicSqlObject(schema, newObject.Object, newObject.Server, newObject.Database, NewObjectType,
				                          newObject.CaseSensitive);
			}
		}

		/// <summary>
		/// The owner named by AUTHORIZATION, unquoted; null when none is named. The parser keeps it under
		/// the Role/Schema/AssemblyAuthorization node, or as the word after AUTHORIZATION in the tokens.
		/// </summary>
		public string Owner
		{
			get
			{
				// The first child that is an authorization node, or that has an AUTHORIZATION
				// token followed by a sibling among its own children, decides the result. An
				// authorization node with no child yields null.
				foreach (Element child in GetChildren())
				{
					if (child.Type == StructureParserTokenTypes.RoleAuthorization || child.Type == StructureParserTokenTypes.SchemaAuthorization || child.Type == StructureParserTokenTypes.AssemblyAuthorization)
						return child.getFirstChild() == null ? null : Name.RemoveQuotesFromIdentifier(child.getFirstChild().getText());
					for (Element token = child.getFirstChild(); token != null; token = token.getNextSibling())
						if (token.Type == StructureParserTokenTypes.AUTHORIZATION && token.getNextSibling() != null)
							return Name.RemoveQuotesFromIdentifier(token.getNextSibling().getText());
				}
				return null;
			}
		}

		/// <summary>
		/// Defined as the negation of IsAlter unless a subclass overrides it.
		/// </summary>
		public virtual bool IsCreate
		{
			get { return !IsAlter; }
		}
		public abstract bool IsAlter { get; }

		/// <summary>
		/// Null when the last child is not TK_SETOPTS, which means AnsiNulls and QuotedIdentifiers
		/// would throw.
		/// </summary>
		protected virtual Element LexerOptions
		{
			get
			{
				AST lexerOptions = getFirstChild();
				while (lexerOptions != null && lexerOptions.getNextSibling() != null) lexerOptions = lexerOptions.getNextSibling();
				if (lexerOptions == null) return null;
				if (lexerOptions.Type != ZalriLioTSqlParser.TK_SETOPTS) return null;
				return (Element) lexerOptions;
			}
		}

		public bool AnsiNulls
		{
			get
			{
				// The first ON or OFF token for the option wins; if neither appears, the result is
				// false.
				foreach (Element child in LexerOptions.GetChildren())
				{
					if (child.Type == ZalriLioTSqlParser.K_ANSI_NULLS_ON) return true;
					if (child.Type == ZalriLioTSqlParser.K_ANSI_NULLS_OFF) return false;
				}
				return false;
			}
		}

        public bool QuotedIdentifiers
        {
            get
            {
                // Follows the same rule as AnsiNulls, using the QUOTED_IDENTIFIER tokens.
                foreach (Element child in LexerOptions.GetChildren())
                {
                    if (child.Type == ZalriLioTSqlParser.K_QUOTED_IDENTIFIER_ON) return true;
                    if (child.Type == ZalriLioTSqlParser.K_QUOTED_IDENTIFIER_OFF) return false;
                }
                return false;
            }
        }
	}
}
