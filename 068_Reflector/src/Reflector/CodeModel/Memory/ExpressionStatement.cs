/*
 * Wraps a single expression as a statement. Equality and hashing are delegated to that expression,
 * and ToString prints it followed by a semicolon and a line break. The start IL offset is the
 * smaller of the statement's own offset and the expression's, ignoring negative ones.
 */
namespace Reflector.CodeModel.Memory
{
	using System.IO;

	public class ExpressionStatement : Statement, IExpressionStatement
	{
		private IExpression expression;

		public IExpression Expression
		{
			get
			{
				return this.expression;
			}
			set
			{
				this.expression = value;
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IExpressionStatement statement = obj as IExpressionStatement;
			if (statement != null)
			{
				if (!this.Expression.Equals(statement.Expression))
					return false;

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter())
			{
				writer.Write(this.Expression.ToString());
				writer.Write(";");
				writer.WriteLine();
				return writer.ToString();
			}
		}

		public override int StartIlOffset
		{
			get
			{
				int startIlOffset = base.StartIlOffset;
				int expressionOffset = this.expression.StartIlOffset;
				
				// Negative offsets count as absent. Base -1 with expression 8 gives 8; base 10
				// with expression 8 gives 8; base 5 with expression -1 keeps 5.
				if (expressionOffset >= 0 && (startIlOffset < 0 || expressionOffset < startIlOffset))
					startIlOffset = expressionOffset;
				
				return startIlOffset;
			}
		}
	}
}
