/*
 * Models a join between two table sources. The node's token type gives the join kind, the first
 * two children are the joined sources, an optional third child is the ON SearchCondition, and an
 * optional fourth is Options. ApplyAlias applies an alias to the ON condition and then forwards it
 * to the nearest ancestor that is an alias target. This makes an alias declared inside a join
 * visible to the enclosing statement.
 */
using System;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Properties;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public class TableJoin : TableSource, ITableAliasTarget
	{
		public void ApplyAlias(TableAliasProperty prop, TableAlias alias)
		{
			// Uses the Clash conflict mode here, whereas Delete.ApplyAlias uses Replace.
			if (JoinOn != null) JoinOn.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Clash, alias);
			Element parent = Parent;
			while (parent != null && !(parent is ITableAliasTarget)) parent = parent.Parent;
			if (parent != null) ((ITableAliasTarget) parent).ApplyAlias(prop, alias);
		}

		
		
		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
			{
				if (JoinType == JoinType.Unknown) return this;
				// Requires exactly two table-source children.
				if (GetJoins().Count != 2) return this;
				AST next = getFirstChild().getNextSibling().getNextSibling();
				if (next != null) if (!(next is SearchCondition)) return this;
				if (next != null)
				{
					next = next.getNextSibling();
					if (next != null) if (next.Type != StructureParserTokenTypes.Options) return this;
				}
			}
			return ret;
		}

		public override SearchCondition JoinOn
		{
			get
			{
				// Null when the third child is absent, as with CROSS APPLY. A third child of
				// another type throws InvalidCastException, which TableSource.CheckStructure turns
				// into a malformed result.
				return (SearchCondition) getFirstChild().getNextSibling().getNextSibling();
			}
		}

		public override JoinType JoinType
		{
			get
			{
				switch (Type)
				{
					case ZalriLioTSqlParser.K_CROSS: return JoinType.CrossJoin;
					case ZalriLioTSqlParser.K_CROSS_APPLY: return JoinType.CrossApply;
					case ZalriLioTSqlParser.K_OUTER_APPLY: return JoinType.OuterApply;
					case ZalriLioTSqlParser.K_INNER: return JoinType.InnerJoin;
					case ZalriLioTSqlParser.K_LEFT: return JoinType.LeftOuterJoin;
					case ZalriLioTSqlParser.K_RIGHT: return JoinType.RightOuterJoin;
					case ZalriLioTSqlParser.K_FULL: return JoinType.FullOuterJoin;
					default: return JoinType.Unknown;
				}
			}
		}
	}
}
