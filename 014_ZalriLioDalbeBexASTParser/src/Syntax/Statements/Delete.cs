/*
 * DELETE statement node whose children sit at fixed positions: top, a wrapper holding the target,
 * output, from, a wrapper holding the where condition, then option. SetProperties wraps the target
 * in a synthetic TableAlias when it is a multi-part name, a single name that matches no alias, or
 * a table variable. That way later alias resolution sees it like an aliased table. ApplyAlias
 * spreads an alias to every child except the DELETE keyword.
 */
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	public class Delete : Element, ITableAliasTarget, IFrom, IWhere, IOutput, ITop
	{
		public void ApplyAlias(TableAliasProperty prop, TableAlias alias)
		{
			foreach (Element child in GetChildren())
			{
				if (child.Type != ZalriLioTSqlParser.K_DELETE)
					child.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Replace, alias);
			}
		}

		protected override void SetProperties(bool caseSensitive)
		{
			base.SetProperties(caseSensitive);
			
			bool makeAlias = false;
			var deleteWhat = DeleteWhat;
			
			if (deleteWhat is Name)
			{
				var name = deleteWhat as Name;
				Element value = null;
				
				// Any name with more than one part is always wrapped.
				if (name.Count > 1)
				{
					// 'DELETE t4' is considered a TableAlias by ResolveToTable() (because otherwise it just resolves to the table)
					makeAlias = true;
				}
				else if (name.Count == 1)
				{
					// A single-part name is left alone when it already matches a
					// TableAliasProperty. For example, in "DELETE t FROM tbl t" the name t finds
					// the FROM alias and is not wrapped.
					value = (Element)name.ValueForProperty(new TableAliasProperty(name.Object, caseSensitive));
				}
				
				if (value == null) {
					makeAlias = true;
				}
			}
			else if (deleteWhat.Type == ZalriLioTSqlParser.K_VARIABLE)
			{
				makeAlias = true;
			}

			if (makeAlias)
			{
				TableAlias alias = new RealTableAlias();
				Element parent = deleteWhat.Parent;
				Element next = deleteWhat.getNextSibling();

				// Sibling links run only forward, so the node before the target is found by
				// scanning the parent's children, which lets the alias be spliced in.
				Element previous = null;
				if (parent.getFirstChild() != deleteWhat)
				{
					foreach (Element child in parent.GetChildren())
					{
						if (child.getNextSibling() == deleteWhat)
							previous = child;
					}
				}

				alias.Type = ZalriLioTSqlParser.K_ALIAS;
				alias.TreeStart = deleteWhat.TreeStart;
				alias.TreeEnd = deleteWhat.TreeEnd;

				// Clears the target's old sibling link before it becomes the alias's only child,
				// so the alias's child list ends at the target.
				deleteWhat.setNextSibling(null);
				alias.setFirstChild(deleteWhat);
				alias.setNextSibling(next);

				if (previous != null)
					previous.setNextSibling(alias);
				else
					parent.setFirstChild(alias);

				// The alias is created after the tree's properties were set, so its own defaults
				// are applied here.
				alias.SetDefaultProperties(caseSensitive);
			}
		}

		public TopPart TopPart
		{
			get { return (TopPart)getFirstChild(); }
		}

		/// <summary>
		/// The target is the first child of the second child, not a direct child.
		/// </summary>
		public Element DeleteWhat => getFirstChild().getNextSibling().getFirstChild();

		public Element Output => getFirstChild().getNextSibling().getNextSibling();
		
		public FromPart FromPart
		{
			get { return (FromPart) getFirstChild().getNextSibling().getNextSibling().getNextSibling(); }
		}

		public SearchCondition WherePart
		{
			// Null when the fifth child's first child is not a SearchCondition, for example when
			// there is no WHERE clause.
			get { return getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().getFirstChild() as SearchCondition; }
		}

		public Element OptionPart => getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().getNextSibling();
	}
}
