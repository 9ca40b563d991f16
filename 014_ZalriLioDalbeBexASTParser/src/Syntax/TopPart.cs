using System;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	/// <summary>
	/// Wraps TOP returned data.
	/// </summary>
	[Serializable]
	public class TopPart : Element
	{
		/// <summary>
		/// Implement some checking here.
		/// </summary>
		/// <returns></returns>
		public override AST CheckStructure()
		{
			AST exceptions = base.CheckStructure();
            AST child = this.getFirstChild();
			// With a value present, a second child must be PERCENT; a lone value, as in TOP 10,
			// passes.
			if (exceptions == null && child != null && child.getNextSibling() != null && child.getNextSibling().Type != TSQLTokenTypes.PERCENT)
			{
				return this;
			}

			return exceptions;
		}
    }   
}
