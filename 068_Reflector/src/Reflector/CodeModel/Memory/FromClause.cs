/*
 * Represents a query from clause that binds a variable to a source expression and prints as "from
 * variable in expression" in invariant culture. Both parts decide equality, checked variable
 * first, and both are summed into the hash, so equal clauses hash alike.
 */
namespace Reflector.CodeModel.Memory
{
	using System.Globalization;
	using System.IO;

	public class FromClause : IFromClause
	{
		private IVariableDeclaration variable;
		private IExpression expression;

		public IVariableDeclaration Variable
		{
			get
			{
				return this.variable;
			}
			set
			{
				this.variable = value;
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
				this.expression = value;
			}
		}

		public override int GetHashCode()
		{
			// The summed hashes match Equals, which compares the same two parts.
			return this.Variable.GetHashCode() + this.Expression.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IFromClause clause = obj as IFromClause;
			if (clause != null)
			{
				if (!this.Variable.Equals(clause.Variable))
					return false;

				if (!this.Expression.Equals(clause.Expression))
					return false;

				return true;
			}
			return false;
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("from ");
				writer.Write(this.Variable.ToString());
				writer.Write(" in ");
				writer.Write(this.Expression.ToString());
				return writer.ToString();
			}
		}
	}
}
