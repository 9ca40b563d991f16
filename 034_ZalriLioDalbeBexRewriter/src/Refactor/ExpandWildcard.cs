/*
 * Builds the comma-separated column list that replaces a SELECT wildcard, either for every table
 * in scope or only for the one named by the restricting Name. PerformExpansion reads the table
 * alias properties attached to the select list, resolves each alias to a CTE or table object, and
 * asks the statement's resolver for that object's columns. Each column is qualified with a table
 * prefix unless an ExpandingColumn handler supplies its own text. GetReplacement wraps
 * PerformExpansion and turns a table with unknown columns into an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
	internal sealed class ExpandWildcard
	{
		private readonly Name m_Restrict;
		private readonly Select m_Expression;
		private readonly bool m_CaseSensitive;

		public ExpandWildcard(Select expression, bool caseSensitive, bool quoteIdentifiers) : this(null, expression, caseSensitive, quoteIdentifiers)
		{
		}

		public ExpandWildcard(Name restrict, Select expression, bool caseSensitive, bool quoteIdentifiers)
		{
			m_Restrict = restrict;
			m_Expression = expression;
			m_CaseSensitive = caseSensitive;
			QuoteIdentifiers = quoteIdentifiers;
		}

		private bool QuoteIdentifiers { get; }

		public event ExpandingTableDelegate ExpandingTable
		{
			add { m_ExpandingTable += value; }
			remove { m_ExpandingTable -= value;}
		}

		public event ExpandingColumnDelegate ExpandingColumn
		{
			add { m_ExpandingColumn += value; }
			remove { m_ExpandingColumn -= value; }
		}

		private event ExpandingTableDelegate m_ExpandingTable;
		private event ExpandingColumnDelegate m_ExpandingColumn;

		/// <summary>
		/// Folds names to upper case when matching is case-insensitive, so both sides of an alias
		/// comparison must pass through here; null stays null.
		/// </summary>
		private string CaseString(string value)
		{
			if (value == null) return null;
			return (m_CaseSensitive) ? value : value.ToUpperInvariant();
		}

		/// <summary>
		/// The column list that replaces the wildcard; null when no table in scope gives columns.
		/// A table whose columns are not known throws CouldNotExpandWildcardException.
		/// </summary>
		public string GetReplacement()
		{
			string expanded;
			ISqlObject failed;
			if (!PerformExpansion(out expanded, out failed) && failed != null)
				throw new CouldNotExpandWildcardException(failed);
			return expanded;
		}

		public bool PerformExpansion(out string expandedResult, out ISqlObject tableObjectWithProblem)
		{
			expandedResult = null;
			tableObjectWithProblem = null;

			StringBuilder clauses = new StringBuilder();

			IResolver resolver = (IResolver)((Element)m_Expression).ValueForProperty(ResolverProperty.Value);

			ICollection<Property> aliases = ((Element)m_Expression.List).PropertiesInGroup(typeof(TableAliasProperty), m_Restrict != null);

			string restrictTableName = null;
			if (m_Restrict != null)
				restrictTableName = CaseString(m_Restrict.Object);

			foreach (TableAliasProperty alias in aliases)
			{
				string nextTableAlias = CaseString(alias.Alias);

				// With no restriction every alias is expanded; otherwise only the alias equal to
				// the restricting object name after folding, so with case-insensitive matching "t"
				// matches "T".
				if (restrictTableName == null || (nextTableAlias != null && nextTableAlias.Equals(restrictTableName)))
				{

					Element aliasedElement = (Element)((Element)m_Expression.List).ValueForProperty(alias);

					if (aliasedElement != null)
					{
						WithCte theCte = aliasedElement as WithCte;
						TableAlias theAlias = aliasedElement as TableAlias;

						ISqlObject tableObject = null;
						if (theCte != null)
							tableObject = ContextResolver.ObjectForCte(theCte);
						if (theAlias != null)
							tableObject = ContextResolver.ObjectForAlias(theAlias);

						if (tableObject != null)
						{

							ICollection<string> columns = resolver.ColumnsInObject(tableObject);
							// A null or empty column list aborts the whole expansion, discarding
							// columns already gathered from earlier tables and reporting this
							// table object.
							if (columns == null || columns.Count == 0)
							{
								tableObjectWithProblem = tableObject;
								return false;
							}

							// The prefix is chosen by later assignments overriding earlier ones:
							// AliasedTo, else the aliased name's object or variable text, then the
							// restricting name when there is no AliasedTo, then the CTE's alias,
							// and finally the alias property's own alias.
							string tableAmbleAlias = null;
							if (theAlias != null && theAlias.AliasedTo != null)
								tableAmbleAlias = theAlias.AliasedTo;
							if (theAlias != null && theAlias.AliasedTo == null)
							{
								Name name = theAlias.AliasedElement as Name;
								Variable varblname = theAlias.AliasedElement as Variable;
								if (name != null && name.Object != null)
									tableAmbleAlias = name.Object;
								else if (varblname != null)
									tableAmbleAlias = varblname.getText();
							}
							if (theAlias != null && theAlias.AliasedTo == null && m_Restrict != null)
								tableAmbleAlias = m_Restrict.Object;
							if (theCte != null)
								tableAmbleAlias = theCte.TableAlias;
							if (tableAmbleAlias == null)
								tableAmbleAlias = alias.Alias;
							if (tableAmbleAlias != null)
							{
								//always qulify variables with a sql server approved @
								bool quoteBits = QuoteIdentifiers || tableAmbleAlias.StartsWith("@");

								tableAmbleAlias = Name.QuoteIdentifier(tableAmbleAlias, QuotingStyle.SquareBrackets, !quoteBits) + ".";
							}
							else
								tableAmbleAlias = "";

							// Fires once per table, before any of its columns are appended.
							if (m_ExpandingTable != null)
								m_ExpandingTable(alias, aliasedElement);

							foreach (string col in columns)
							{
								// Every column gets a leading ", ", so the first two characters
								// are cut off at the end.
								clauses.Append(", ");

								string overridden = null;
								if (m_ExpandingColumn != null)
									overridden = m_ExpandingColumn(alias, aliasedElement, col);

								// A non-null handler result is appended verbatim, with no prefix
								// or quoting.
								if (overridden == null)
								{
									clauses.Append(tableAmbleAlias);
									clauses.Append(Name.QuoteIdentifier(col, QuotingStyle.SquareBrackets, !QuoteIdentifiers));
								}
								else
									clauses.Append(overridden);
							}
						}
					}
				}
			}

			// A length above 2 means at least one column was appended; for example ", a, b"
			// becomes "a, b". With no columns the result stays null and false is returned with no
			// failing object.
			if (clauses.Length > 2)
			{
				expandedResult = clauses.ToString(2, clauses.Length - 2);
				return true;
			}
			return false;
		}
	}
}
