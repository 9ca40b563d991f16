/*
 * Table entry whose parts sit under the first child's children: the second grandchild's first
 * child is the Name, and the third grandchild is the column list.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public class TableValues : FromTable
	{
		public Name TableName
		{
			get
			{
				return (Name) getFirstChild().getFirstChild().getNextSibling().getFirstChild();
			}
		}

		public Element ColumnList
		{
			get
			{
				return getFirstChild().getFirstChild().getNextSibling().getNextSibling();
			}
		}
	}
}
