/*
 * Turns an EXEC sp_fulltext_catalog call into a FullTextCatalog model object.
 * ProcessSpFullTextCatalogParameters extracts the catalog name, action and path from unnamed or
 * named parameters. CreateFullTextCatalog builds a catalog only when a name is present and the
 * action is create; any other action, or a missing one, yields null.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	/// <summary>
	/// Factory for creation of <see cref="FullTextCatalog"/> from a EXEC sp_fulltext_catalog call
	/// </summary>
	/// <remarks>
	/// Naming pattern is "FromXXX" where XXX is the file it reads from.
	/// </remarks>
	internal sealed class SpFullTextCatalogFromFolderFactory
	{
		private readonly bool m_CaseSensitive;
		private readonly Database m_Database;

		public SpFullTextCatalogFromFolderFactory(bool caseSensitive, Database database)
		{
			m_CaseSensitive = caseSensitive;
			m_Database = database;
		}

		public FullTextCatalog CreateFullTextCatalog(ExecuteProcedureStatement eps, ScriptSource scriptSource)
		{
			IEnumerable<ExecuteProcedureParameter> parameters = eps.Parameters.Cast<ExecuteProcedureParameter>();
			string fullTextCatalog;
			string action;
			string path;
			ProcessSpFullTextCatalogParameters(parameters, out fullTextCatalog, out action, out path);
			FullTextCatalog ftc = null;
			// The action compares case-insensitively, so 'CREATE' and 'create' both build a
			// catalog.
			if ((fullTextCatalog != null) && (action != null) && (action.ToLower() == "create"))
			{
				// A missing path becomes an empty string rather than null.
				ftc = new FullTextCatalog(fullTextCatalog, m_CaseSensitive)
					      {
						      Database = m_Database,
						      Path = path == null ? string.Empty : path,
									   ScriptSource = scriptSource
					      };
			}
			return ftc;
		}

		private static void ProcessSpFullTextCatalogParameters(IEnumerable<ExecuteProcedureParameter> parameters, out string ftcat,
		                                                       out string action, out string path)
		{
			ftcat = null;
			action = null;
			path = null;
			// pos counts every parameter, named ones included, so an unnamed value is matched by
			// its place in the full list; in EXEC sp_fulltext_catalog @ftcat = 'C', 'create' the
			// 'create' sits at position 1 and becomes the action.
			int pos = 0;
			foreach (var parameter in parameters)
			{
				if (parameter.ParameterName == null)
				{
					switch (pos)
					{
						case 0:
							// Here a constant is tried before an identifier, and only constants
							// whose type shares a bit with ConstantType.StringValue count; other
							// constants fall through to the identifier check.
							if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & ConstantType.StringValue) != 0))
								ftcat = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								ftcat = parameter.IdentifierValue;
							break;
						case 1:
							if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & ConstantType.StringValue) != 0))
								action = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								action = parameter.IdentifierValue;
							break;
						// Unnamed parameters past position 2 are ignored.
						case 2:
							if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & ConstantType.StringValue) != 0))
								path = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								path = parameter.IdentifierValue;
							break;
					}
				}
				else
				{
					string parameterName = parameter.ParameterName.getText();
					// Named parameters match case-insensitively; unrecognised names are skipped,
					// and a later value for the same slot overwrites an earlier one.
					switch (parameterName.ToLower())
					{
						case "@ftcat":
							if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & ConstantType.StringValue) != 0))
								ftcat = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								ftcat = parameter.IdentifierValue;
							break;
						case "@action":
							if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & ConstantType.StringValue) != 0))
								action = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								action = parameter.IdentifierValue;
							break;
						case "@path":
							if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & ConstantType.StringValue) != 0))
								path = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								path = parameter.IdentifierValue;
							break;
					}
				}
				pos++;
			}
		}
	}
}
