/*
 * Models a fixed statement that declares a variable, initialises it from an expression and runs a
 * block body. Equality compares variable, expression and body in that order and stops at the first
 * mismatch, and the hash sums the three hashes so equal statements hash alike. ToString prints
 * "fixed (variable = expression)", then the body on the following lines and a closing line break.
 * The start IL offset is the expression's when non-negative, otherwise the base offset.
 */
namespace Reflector.CodeModel.Memory
{
	using System.Globalization;
	using System.IO;

	public class FixedStatement : Statement, IFixedStatement
	{
		private IVariableDeclaration variable = null;
		private IExpression expression = null;
		private IBlockStatement body = null;

		public override int StartIlOffset
		{
			get
			{
				// An expression starting at 6 gives 6; one at -1 falls back to base.StartIlOffset.
				int startIlOffset = this.expression.StartIlOffset;
				if (startIlOffset >= 0)
					return startIlOffset;
				return base.StartIlOffset;
			}
		}

		public IVariableDeclaration Variable
		{
			get
			{
				return this.variable;
			}
			set
			{
				if (this.variable != value)
				{
					this.variable = value;
				}
			}
		}

		public IExpression Expression
		{
			get
			{
				return this.expression;
			}
			set
			{
				if (this.expression != value)
				{
					this.expression = value;
				}
			}
		}

		public IBlockStatement Body
		{
			get
			{
				return this.body;
			}
			set
			{
				if (this.body != value)
				{
					this.body = value;
				}
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IFixedStatement statement = obj as IFixedStatement;
			if (statement != null)
			{
				if (!this.Variable.Equals(statement.Variable))
					return false;

				if (!this.Expression.Equals(statement.Expression))
					return false;

				if (!this.Body.Equals(statement.Body))
					return false;

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// The sum wraps silently on overflow in the default unchecked context, which does not
			// affect equal statements getting equal hashes.
			return this.Variable.GetHashCode() + this.Expression.GetHashCode() + this.Body.GetHashCode();
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("fixed (");
				writer.Write(this.Variable.ToString());
				writer.Write(" = ");
				writer.Write(this.Expression.ToString());
				writer.Write(")");
				writer.WriteLine();
				writer.Write(this.Body.ToString());
				writer.WriteLine();
				return writer.ToString();
			}
		}
	}
}
