/*
 * Models the body of a CREATE TABLE column and constraint list. CheckStructure rejects any child
 * kind other than the five it lists. The typed views are built once into a TplCache on first
 * access and shared by all accessors afterwards. TableConstraints is a recursive view, so it also
 * finds constraints nested inside column definitions, while the other views hold only direct
 * children.
 */
using antlr.collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	/*
		TablePropertyList. This follows this EBNF:

			tablePropertyList:
				tablePropertyListElement ',' tablePropertyList
				tablePropertyListElement

			tablePropertyListElement:
				columnDefinition
				tableConstraint
				indexStatement // inline indexes: MSSQL versions 2014 and forwards.
				periodDefinition // current_time & end_time columns for the system versioning. Possible to describe all possible combination from EBNF.

		Example grammar file: CreateTable.g

		Use ColumnDefinitions to select all columns.
		Use Columns to get a list of column names.
		Use TableConstraints to select all table constraints (like primary key etc)
		Use InlineIndexes to select all inline indexes.
	 */
    public sealed class TablePropertyList : Element
	{
		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
			{
				// Any child outside these five token types makes the whole list malformed.
				foreach (var notAllowedChild in GetChildren())
					switch (notAllowedChild.Type)
					{
						case ZalriLioTSqlParser.K_COLUMN_DEF:
						case ZalriLioTSqlParser.K_CONSTRAINT:
						case ZalriLioTSqlParser.K_INDEX: /* inline indexes */
						case ZalriLioTSqlParser.K_EDGE_CONSTRAINT:
						case ZalriLioTSqlParser.K_COLUMN_PERIOD:
							continue;
						default:
							return this;
					}
				foreach (ColumnDefinition named in ColumnDefinitions)
				{
					if (named.Type != ZalriLioTSqlParser.K_COLUMN_DEF)
						return this;
				}
				foreach (Element child in TableConstraints)
				{
					if (child.Type != ZalriLioTSqlParser.K_CONSTRAINT) return this;
				}
			}
			return ret;
		}

		/// <summary>
		/// Makes this node's cache a TplCache, which every typed accessor below casts Cache to.
		/// </summary>
		protected override ElementCache CreateCache()
		{
			return new TplCache(this);
		}

		public ICollection<ColumnDefinition> ColumnDefinitions
		{
			get
			{
				// The first access of any accessor fills the cache. The list-valued members are
				// fixed when it is built.
				if (Cache == null) CacheChildren();
				return ((TplCache)Cache).ColDefinitions;
			}
		}

		public ICollection<string> Columns
		{
			get
			{
				if (Cache == null) CacheChildren();
				return ((TplCache)Cache).Columns;
			}
		}

		public IEnumerable<Element> TableConstraints
		{
			get
			{
				if (Cache == null) CacheChildren();
				return ((TplCache)Cache).TableConstraints;
			}
		}
		
		public IEnumerable<Index> InlineIndexes
		{
			get
			{
				if (Cache == null)
				{
					CacheChildren();
				}
				return ((TplCache) Cache).InlineIndexes;
			}
		}
		
		public IEnumerable<EdgeConstraint> EdgeConstraints
		{
			get
			{
				if (Cache == null)
				{
					CacheChildren();
				}
				return ((TplCache)Cache).EdgeConstraints;
			}
		}

		sealed class TableConstraintCollection: RecursiveViewCollection
		{
			public TableConstraintCollection(Element root)
				: base(root)
			{
			}

			/// <summary>
			/// Yields only K_CONSTRAINT nodes among the visited elements.
			/// </summary>
			public override bool IsValidChildElement(Element element)
			{
				return element.Type == ZalriLioTSqlParser.K_CONSTRAINT;
			}

			/// <summary>
			/// Descends only into the root, column definitions and their ColumnArguments. This
			/// picks up both table-level constraints and column-level ones such as a key declared
			/// on a column.
			/// </summary>
			public override bool ShouldVisitChildren(Element element)
			{
				return element == Root || element.Type == ZalriLioTSqlParser.K_COLUMN_DEF || element.Type == StructureParserTokenTypes.ColumnArguments;
			}
		}


		class TplCache: ElementCache
		{
			public readonly ICollection<ColumnDefinition> ColDefinitions;
			public readonly ICollection<string> Columns;
			public readonly IEnumerable<Element> TableConstraints;
			public readonly IEnumerable<Index> InlineIndexes;
			public readonly IEnumerable<EdgeConstraint> EdgeConstraints;
			
			public TplCache(TablePropertyList owner)
				: base(owner)
			{
				// Casts every K_COLUMN_DEF child to ColumnDefinition, so a node of that token type
				// with another runtime type throws here.
				ColDefinitions = owner.GetChildren().Where(element => element.Type == ZalriLioTSqlParser.K_COLUMN_DEF).Cast<ColumnDefinition>().ToList();
				Columns =
					owner.GetChildren().Where(element => element.Type == ZalriLioTSqlParser.K_COLUMN_DEF).Select(
						element => Name.RemoveQuotesFromIdentifier(element.getFirstChild().getText())).ToList();
				TableConstraints = new TableConstraintCollection(owner);
				// Inline indexes are selected by runtime type, not by token type as the other
				// views are.
				InlineIndexes = owner.GetChildren().OfType<Index>().ToArray();
				EdgeConstraints = owner.GetChildren().Where(x => x.Type == ZalriLioTSqlParser.K_EDGE_CONSTRAINT).Cast<EdgeConstraint>().ToList();
			}
		}
	}
}
