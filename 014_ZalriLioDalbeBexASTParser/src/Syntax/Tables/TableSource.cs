/*
 * Base for FROM-clause sources. By default a source has no join, no alias and no ON condition, and
 * subclasses override these. CheckStructure evaluates GetJoins, Alias and JoinOn, so cast or
 * null-reference failures in subclass overrides mark the node as malformed.
 */
using antlr.collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public abstract class TableSource : Element
	{
		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
			{
				try
				{
					this.GetJoins();
					// ReSharper disable once UnusedVariable
					object value = Alias;
					// ReSharper disable once UnusedVariable
					value = JoinOn;
				}
				catch (InvalidCastException)
				{
					return this;
				}
				catch (NullReferenceException)
				{
					return this;
				}
			}
			return ret;
		}

		public virtual ICollection<TableSource> GetJoins()
		{
			// Returns the direct children that are TableSource nodes, in tree order.
			return GetChildren().OfType<TableSource>().ToList();
		}

		public virtual SearchCondition JoinOn
		{
			get { return null; }
		}

		public virtual TableAlias Alias
		{
			get { return null; }
		}

		public virtual JoinType JoinType
		{
			get { return JoinType.NoJoin; }
		}
	}
}
