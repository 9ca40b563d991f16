/*
 * Models a FROM-clause entry that names a table stored as the first child's first child;
 * CheckStructure rejects the node when that child is not a Name.
 */
using antlr.collections;
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public class TableObject : FromTable
	{
		public Name TableName
		{
			get
			{
				return (Name) getFirstChild().getFirstChild();
			}
		}

		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
				if (!(getFirstChild().getFirstChild() is Name)) return this;
			return ret;
		}
	}
}
