/*
 * Asks ContextResolver first and, when that finds nothing, fabricates a BasicSqlObject from the
 * given name parts and the type suggested for the context node. Column lookups go straight to
 * ContextResolver.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
	public class DumbResolver : IResolver
	{
		private readonly string m_DefaultSchema;

		public DumbResolver()
			: this("dbo")
		{
		}

		public DumbResolver(string defaultSchema)
		{
			m_DefaultSchema = defaultSchema;
		}

		public ISqlObject ObjectForName(Element context, string schema, string name, string server, string database)
		{
			ISqlObject result = ContextResolver.ObjectForName(context, schema, name, server, database);
			if (result != null)
			{
				return result;
			}
			if (name == null)
			{
				return null;
			}
			SqlObjectType suggestedTypeForNode = ContextResolver.SuggestedTypeForNode(context);
			// The default schema applies only when none was given and the type is schema-scoped or
			// unknown, so an unknown t with schema "" becomes dbo.t. A null schema otherwise
			// becomes empty.
			if (string.IsNullOrEmpty(schema) && ((suggestedTypeForNode & SqlObjectType.SchemaScopedObjectTypes) != 0 || suggestedTypeForNode == SqlObjectType.UnknownObject))
			{
				schema = m_DefaultSchema;
			}
			else if (schema == null)
			{
				schema = string.Empty;
			}
			return new BasicSqlObject(schema, name, server ?? string.Empty, database ?? string.Empty, suggestedTypeForNode, true);
		}

		public ICollection<string> ColumnsInObject(ISqlObject obj)
		{
			return ContextResolver.ColumnsInObject(obj);
		}
	}
}
