/*
 * Renames a column alias inside one SELECT. The tree walk is kept to that statement's select list.
 * Columns with no alias whose name equals the old alias gain an explicit AS clause, and existing
 * alias identifiers equal to the old alias are replaced. Wildcards are expanded through an
 * ExpandWildcard helper that calls AliasColumn for each column, and m_Renamed, reset before every
 * expansion, decides whether the expanded text is used. When matching is case-insensitive, both
 * sides are lowercased before comparing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.Rewriter.Refactor.Errors;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
	public sealed class AliasColumnRefactoring : Refactoring
	{
		#region Fields
		private Select m_SelectExpression;

		private string m_OldAlias;
		private string m_NewAlias;
		private bool m_CaseSensitive;
		/// <summary>
		/// Set by AliasColumn during an expansion; tells ExpandWildcard whether any column was
		/// actually re-aliased.
		/// </summary>
		private bool m_Renamed;

		#endregion

		public AliasColumnRefactoring(KeyValue options, Select expression, string oldName, string newName, bool caseSensitive)
			: base(options)
		{
			m_SelectExpression = expression;
			m_OldAlias = oldName;
			m_NewAlias = newName;
			m_CaseSensitive = caseSensitive;
			// The old alias is lowercased once here, so later comparisons only lowercase the other
			// side; the new alias keeps its given case.
			if (!m_CaseSensitive)
			{
				m_OldAlias = m_OldAlias.ToLower();
			}
		}

		protected internal override bool EnterNode(Element astNode)
		{
			// Under a Select only the select list is entered, and nested Selects other than the
			// target are skipped, so aliases in subqueries are left alone.
			if (astNode.Parent != null && astNode.Parent is Select)
			{
				if (astNode.Type == ASTParser.StructureParserTokenTypes.ListPart)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (astNode is Select && !object.ReferenceEquals(astNode, m_SelectExpression))
			{
				return false;
			}

			return true;
		}

		private string ColumnName(Name name)
		{
			string Server = name.Server;
			string Database = name.Database;
			string Schema = name.Schema;
			string Object = name.Object;

			StringBuilder sb = new StringBuilder();
			if (Server != null)
				sb.Append(Name.QuoteIdentifier(Server, QuotingStyle.DoNoQuote, !DelimitIdentifiers));
			sb.Append(".");
			if (Database != null)
				sb.Append(Name.QuoteIdentifier(Database, QuotingStyle.DoNoQuote, !DelimitIdentifiers));
			sb.Append(".");
			if (Schema != null)
				sb.Append(Name.QuoteIdentifier(Schema, QuotingStyle.DoNoQuote, !DelimitIdentifiers));
			sb.Append(".");
			if (Object != null)
				sb.Append(Name.QuoteIdentifier(Object, QuotingStyle.DoNoQuote, !DelimitIdentifiers));
			sb.Append(".");
			sb.Append(Name.QuoteIdentifier(name.ColumnName, QuotingStyle.DoNoQuote, !DelimitIdentifiers));

			// Absent parts still add their dot, so schema dbo, object t, column c gives
			// "..dbo.t.c", and stripping the leading dots leaves "dbo.t.c".
			int i = 0;
			while (i < sb.Length && sb[i] == '.')
				i++;

			sb.Remove(0, i);

			return sb.ToString();
		}

		private string ExpandWildcard(Name restrict, Select select)
		{
			ExpandWildcard helper = new ExpandWildcard(restrict, select, m_CaseSensitive, DelimitIdentifiers);
			m_Renamed = false;
			helper.ExpandingColumn += new ExpandingColumnDelegate(AliasColumn);

			string rewritten;
			ISqlObject table;
			// On failure a warning names the table as schema.object, or "a derived object" when it
			// has no object name; rewritten text is still returned if a column was renamed.
			if (!helper.PerformExpansion(out rewritten, out table))
			{
				string name = string.Empty;

				if (table.Object != null && table.Object != string.Empty)
				{
					if (table.Schema != string.Empty)
					{
						name = Name.QuoteIdentifier(table.Schema, QuotingStyle.DoNoQuote, !DelimitIdentifiers) + ".";
					}
					name += Name.QuoteIdentifier(table.Object, QuotingStyle.DoNoQuote, !DelimitIdentifiers);
				}
				else
				{
					name = "a derived object";
				}

				AddProblem( new CouldNotExpandWildcardWarning(name) );
			}

			// Null when nothing matched, so the wildcard is kept as written instead of being
			// replaced by an identical expansion.
			if (m_Renamed)
				return rewritten;

			return null;
		}

		private string AliasColumn(TableAliasProperty table, Element aliasedTo, string column)
		{
			string c = column;
			if (!m_CaseSensitive)
			{
				c = c.ToLower();
			}
			// A matching column from a source without a table alias is not rewritten here.
			if (c.Equals(m_OldAlias) && table.Alias != null)
			{
				m_Renamed = true;
				return Name.QuoteIdentifier(table.Alias, QuotingStyle.DoNoQuote, !DelimitIdentifiers) + "." + Name.QuoteIdentifier(column, QuotingStyle.DoNoQuote, !DelimitIdentifiers) + " AS " + Name.QuoteIdentifier(m_NewAlias, QuotingStyle.DoNoQuote, !DelimitIdentifiers);
			}

			return null;
		}

		protected internal override string RefactorNode(Element astNode)
		{
			if (astNode is AliasExpression)
			{
				AliasExpression alias = (AliasExpression)astNode;
				// Only a plain column reference with no alias yet is handled; its first child is
				// taken as the Name.
				if (alias.AliasedTo == null && alias.AliasedElement.getFirstChild() != null && alias.AliasedElement.getFirstChild().Type == ASTParser.StructureParserTokenTypes.Column)
				{
					Name name = (Name)alias.AliasedElement.getFirstChild().getFirstChild();

					string column = name.ColumnName;
					if (!m_CaseSensitive && column != null)
					{
						column = column.ToLower();
					}
					if (column != null && column.Equals(m_OldAlias))
					{
						return this.ColumnName(name) + " AS " + Name.QuoteIdentifier(m_NewAlias, QuotingStyle.DoNoQuote, !DelimitIdentifiers);
					}
					else if (name.Wildcard)
					{
						// Wildcards inside an expression list or a name are not expanded.
						if (astNode.Parent.Type == ASTParser.StructureParserTokenTypes.ExpressionList || astNode.Parent is Name)
						{
							return null;
						}
						return this.ExpandWildcard(name, m_SelectExpression);
					}
				}
				else if (alias.AliasedElement.Type == ASTParser.StructureParserTokenTypes.Everything)
				{
					// A bare * is expanded with no table restriction, except inside an expression
					// list.
					if (astNode.Parent.Type == ASTParser.StructureParserTokenTypes.ExpressionList)
					{
						return null;
					}
					return this.ExpandWildcard(null, m_SelectExpression);
				}
			}

			// The node that follows the first child of an AliasExpression is its alias identifier,
			// which is swapped for the new alias when it matches.
			if ((astNode.Parent is AliasExpression) && object.ReferenceEquals(astNode.Parent.getFirstChild().getNextSibling(), astNode))
			{
				string name = astNode.getText();
				if (!m_CaseSensitive && name != null)
				{
					name = name.ToLower();
				}

				if(name != null && name.Equals(m_OldAlias))
				{
					return Name.QuoteIdentifier(m_NewAlias, QuotingStyle.DoNoQuote, !DelimitIdentifiers);
				}
			}

			return null;
		}
	}
}
