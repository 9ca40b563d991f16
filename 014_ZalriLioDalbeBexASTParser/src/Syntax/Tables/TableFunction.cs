/*
 * A FROM-clause table source whose alias node's first child is a function call. CheckStructure
 * adds that requirement to FromTable's checks, and Function returns that call.
 */
using System;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public class TableFunction : FromTable
	{
        public Function Function
		{
			get { return (Function)getFirstChild().getFirstChild(); }
		}
		public override AST CheckStructure()
		{
            AST base_result = base.CheckStructure();
            if (base_result == null
                && !(getFirstChild().getFirstChild() is Function))
            {
                return this;
            }
            return base_result;
		}
	}
}
