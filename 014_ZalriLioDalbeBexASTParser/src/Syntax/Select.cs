using System;
using System.Collections.Generic;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	/// <summary>
	/// SELECT Statement.
	/// </summary>
	[Serializable]
	public class Select : Element, ITableAliasTarget, IFrom, ITop, IWhere
	{
		public FromPart FromPart
		{
			// Assumes the fixed layout TOP, list, INTO, FROM; it throws if fewer children exist or
			// the fourth is not a FromPart.
			get { return (FromPart)this.getFirstChild().getNextSibling().getNextSibling().getNextSibling(); }
		}

        public void ApplyAlias(TableAliasProperty prop, Tables.TableAlias alias)
		{
			// FROM is skipped so the alias only reaches the select list, WHERE and later parts,
			// not the table sources that define it.
			foreach (Element child in GetChildren())
			    if (child.Type != TSQLTokenTypes.FROM)
					child.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Clash, alias);
		}

		public TopPart TopPart
		{
			get { return (TopPart)getFirstChild(); }
		}

		public SearchCondition WherePart
		{
			// Fifth child is the WHERE wrapper; the condition is its first child, and null comes
			// back when it is empty or not a SearchCondition.
			get { return this.getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().getFirstChild() as SearchCondition; }
		}

		/// <summary>
		/// Checks that the children of this node follow the layout expected for
		/// its kind of statement: a simple SELECT has its TOP, select list, INTO,
		/// FROM, WHERE, GROUP BY, HAVING, WINDOW and ORDER BY parts in that order,
		/// while a combination (UNION, EXCEPT, INTERSECT) has exactly two Selects.
		/// </summary>
		/// <returns></returns>
		public override AST CheckStructure()
		{
			AST exceptions = base.CheckStructure();
			if (exceptions == null)
			{
				switch(this.Type)
				{
					case TSQLTokenTypes.ALL:
					case TSQLTokenTypes.DISTINCT:
					case TSQLTokenTypes.SELECT:
					{
						// Every one of the nine slots must exist, even empty, since the cached
						// accessors read them by position.
						AST child = this.getFirstChild();
						if (child == null) return this;

						AST selectList = child.getNextSibling();
						if (selectList == null) return this;

						AST into = selectList.getNextSibling();
						if (into == null) return this;

						AST fromList = into.getNextSibling();
						if (fromList == null) return this;
                        
						AST where = fromList.getNextSibling();
						if (where == null) return this;

						AST groupBy = where.getNextSibling();
						if (groupBy == null) return this;

						AST having = groupBy.getNextSibling();
						if (having == null) return this;

						AST window = having.getNextSibling();
						if (window == null) return this;

						AST orderBy = window.getNextSibling();
						if (orderBy == null) return this;

						// A tenth child also counts as malformed.
						if (orderBy.getNextSibling() != null) return this;

						if (child.Type != TSQLTokenTypes.TOP)
							return this;

						if (selectList.Type != TSQLTokenTypes.SelectList)
							return this;

						if (into.Type != TSQLTokenTypes.INTO)
							return this;

						if (fromList.Type != TSQLTokenTypes.FROM)
							return this;

						if (where.Type != TSQLTokenTypes.WHERE)
						  return this;

						if (groupBy.Type != TSQLTokenTypes.GROUP)
							return this;

						if (having.Type != TSQLTokenTypes.HAVING)
							return this;

						if (window.Type != TSQLTokenTypes.WINDOW)
							return this;

						if (orderBy.Type != TSQLTokenTypes.ORDER)
							return this;
					}
					break;


					// A set operation must have exactly two children, both Selects, matching Lhs
					// and Rhs.
					case TSQLTokenTypes.UNION:
					case TSQLTokenTypes.EXCEPT:
					case TSQLTokenTypes.INTERSECT:
					case TSQLTokenTypes.UNION_ALL:
						if (getFirstChild() == null) return this;
						if (getFirstChild().getNextSibling() == null) return this;
						if (getFirstChild().getNextSibling().getNextSibling() != null) return this;
						if (!(getFirstChild() is Select)) return this;
						if (!(getFirstChild().getNextSibling() is Select)) return this;
						break;

					default:
						// Any other node type is treated as a malformed Select.
						return this;
				}
			}

			return exceptions;
		}

		protected override void SetProperties(bool caseSensitive)
		{
			// A fresh column alias group is opened at every Select so aliases do not leak between
			// nested queries.
			SetEmptyGroup(typeof(ColumnAliasProperty));

			foreach (Element child in GetChildren())
				if(child.Type != TSQLTokenTypes.FROM)
				{
					// This runs once per non-FROM child, so the table alias group may be set again
					// several times.
					SetEmptyGroup(typeof(TableAliasProperty));
				}
			
			base.SetProperties(caseSensitive);
		}

		#region Lazy Caches
		/// <summary>
		/// For efficiently accessing children of the tree, we lazily
		/// cache structural elements on demand.
		/// 
		/// Only populated when we access a structural member like "Where, From" etc.
		/// </summary>
		bool m_Cached = false;
		private TopPart m_Top = null;
		ListPart m_List = null;
		private Name m_Into = null;
		FromPart m_From = null;
		private SearchCondition m_Where = null;
		GroupPart m_Group = null;
		SearchCondition m_Having = null;
		WindowPart m_Window = null;
		OrderPart m_Order = null;
		Select m_Lhs = null;
		Select m_Rhs = null;

		/// <summary>
		/// Top N clause; only non-null if SELECT TOP was specified
		/// </summary>
		public TopPart Top
		{
			get
			{
				CacheElements();
				return this.m_Top;
			}
		}

		/// <summary>
		/// The SELECT List
		/// </summary>
		public ListPart List
		{
			get
			{
				CacheElements();
				return this.m_List;
			}
		}

		/// <summary>
		/// Into table...
		/// </summary>
		public Name Into
		{
			get
			{
				CacheElements();
				return this.m_Into;
			}
		}

		/// <summary>
		/// The FROM list; null if there isn't one.
		/// </summary>
		public FromPart From
		{
			get
			{
				CacheElements();
				return this.m_From;
			}
		}

		/// <summary>
		/// WHERE Clause
		/// </summary>
		public SearchCondition Where
		{
			get
			{
				CacheElements();
				return this.m_Where;
			}
		}

		/// <summary>
		/// GROUP BY expression
		/// </summary>
		public GroupPart Group
		{
			get
			{
				CacheElements();
				return this.m_Group;
			}
		}

		/// <summary>
		/// WINDOW clause
		/// </summary>
		public WindowPart Window
		{
			get
			{
				CacheElements();
				return this.m_Window;
			}
		}

		/// <summary>
		/// HAVING expression
		/// </summary>
		public SearchCondition Having
		{
			get
			{
				CacheElements();
				return this.m_Having;
			}
		}

		/// <summary>
		/// ORDER BY expression
		/// </summary>
		public OrderPart Order
		{
			get
			{
				CacheElements();
				return this.m_Order;
			}
		}

		/// <summary>
		/// True if Type == TSQLTokenTypes.ALL.
		/// </summary>
		public bool All
		{
			get
			{
				return this.Type == TSQLTokenTypes.ALL;
			}
		}

		/// <summary>
		/// True if Type == TSQLTokenTypes.DISTINCT.
		/// </summary>
		public bool Distinct
		{
			get
			{
				return this.Type == TSQLTokenTypes.DISTINCT;
			}
		}

		/// <summary>
		/// Left part of combination Select; only set if this is a binary Select
		/// </summary>
		public Select Lhs
		{
			get
			{
				this.CacheElements();
				return this.m_Lhs;
			}
		}

		/// <summary>
		/// Right part of combination Select; only set if this is a binary Select
		/// </summary>
		public Select Rhs
		{
			get
			{
				this.CacheElements();
				return this.m_Rhs;
			}
		}

		/// <summary>
		/// Do the brains required to set up efficient lazy references to
		/// the structural elements of this node.
		/// </summary>
		private void CacheElements()
		{
			// Filled once; later tree edits are not picked up because the flag is never cleared.
			if (this.m_Cached)
				return;

			switch (this.Type)
			{
				case TSQLTokenTypes.ALL:
				case TSQLTokenTypes.DISTINCT:
				case TSQLTokenTypes.SELECT:
					this.m_Lhs = null;
					this.m_Rhs = null;
                    // Casts assume CheckStructure's layout; a wrong node type here throws
                    // InvalidCastException.
                    this.m_Top = (TopPart)this.getFirstChild();
					this.m_List = (ListPart)this.m_Top.getNextSibling();
					// INTO, WHERE and HAVING are wrappers, so their content is the first child and
					// is null when the clause is absent.
					this.m_Into = (Name)this.m_List.getNextSibling().getFirstChild();
					this.m_From = (FromPart)this.m_List.getNextSibling().getNextSibling();
					this.m_Where = (SearchCondition)this.m_From.getNextSibling().getFirstChild();
					this.m_Group = (GroupPart)this.m_From.getNextSibling().getNextSibling();
					this.m_Having = (SearchCondition)this.m_Group.getNextSibling().getFirstChild();
					this.m_Window = (WindowPart)this.m_Group.getNextSibling().getNextSibling();
					this.m_Order = (OrderPart)this.m_Group.getNextSibling().getNextSibling().getNextSibling();

					// TOP, FROM and GROUP wrappers are always present; an empty one is reported as
					// null so callers can test for the clause.
					if (this.m_Top.getFirstChild() == null) this.m_Top = null;
					if (this.m_From.getFirstChild() == null) this.m_From = null;
					if (this.m_Group.getFirstChild() == null) this.m_Group = null;
					break;

				case TSQLTokenTypes.EXCEPT:
				case TSQLTokenTypes.INTERSECT:
				case TSQLTokenTypes.UNION:
				case TSQLTokenTypes.UNION_ALL:
					this.m_Top = null;
					this.m_List = null;
					this.m_From = null;
					this.m_Group = null;
					this.m_Order = null;
					this.m_Into = null;
					this.m_Where = null;
					this.m_Having = null;
					this.m_Window = null;
					// Only the two operands are kept; every clause field stays null for a set
					// operation.
					this.m_Lhs = (Select)this.getFirstChild();
					this.m_Rhs = (Select)this.m_Lhs.getNextSibling();
					break;
			}

			this.m_Cached = true;
		}
		#endregion
	}
}	
