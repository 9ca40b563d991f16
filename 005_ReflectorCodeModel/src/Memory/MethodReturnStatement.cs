/*
 * Models a return statement with an optional value expression. A null expression is a bare return:
 * Equals treats two nulls as equal and ToString prints "return;". StartIlOffset combines the
 * statement's own IlOffset with the expression's start offset.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class MethodReturnStatement : Statement, IMethodReturnStatement, IStatement, IHasIlOffset
	{
		private IExpression m_expression;
		
		public IExpression Expression
		{
			get { return m_expression; }
			set { m_expression = value; }
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			IMethodReturnStatement statement = obj as IMethodReturnStatement;
			if (statement != null) 
			{
				// Two bare returns are equal, while a bare return and one with a value are not.
				if (this.Expression != null)
				{
					if (!this.Expression.Equals(statement.Expression))
					{
						return false;
					}
				}
				else if (statement.Expression != null)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// A bare return has a null expression and hashes to zero.
			return (this.Expression != null) ? this.Expression.GetHashCode() : 0;
		}
		
		public override string ToString()
		{
			using (StringWriter writer = new StringWriter())
			{
				writer.Write("return");

				if (this.Expression != null)
				{
					writer.Write(" ");
					writer.Write(this.Expression.ToString());
				}
				
				writer.Write(";");
				// Ends with a line break, so printed statements each sit on their own line.
				writer.WriteLine();

				return writer.ToString();
			}
		}
		
		public override int StartIlOffset
		{
			get
			{
				// Starts from the statement's own IlOffset; the expression's start replaces it
				// only when known and earlier. Example: own 12, expression 5 gives 5.
				int start = IlOffset;
				if (this.m_expression != null)
				{
					int exprStart = this.m_expression.StartIlOffset;
					if (exprStart >= 0)
					{
						if (start < 0 || exprStart < start)
						{
							start = exprStart;
						}
					}
				}
				return start;
			}
		}
	}
}
