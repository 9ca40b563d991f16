/*
 * Models a query let clause that binds a variable to an expression. Equality and hashing both use
 * the variable and the expression, and ToString prints let, the variable, an equals sign and the
 * expression.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class LetClause : ILetClause
	{
		private IVariableDeclaration variable;
		private IExpression expression;
		
		public IVariableDeclaration Variable
		{
			get { return variable; }
			set { variable = value; }
		}
		
		public IExpression Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		#region Overrides
		public override int GetHashCode() {
			// Summing the two hashes keeps equal clauses hashing alike, because Equals compares
			// exactly these two parts.
			return this.Variable.GetHashCode() + this.Expression.GetHashCode();
		}

		public override bool Equals(object obj) {
			if (this == obj)
				return true;
			ILetClause that = obj as ILetClause;
			if (that != null) {
				if (!this.Variable.Equals(that.Variable))
					return false;
				if (!this.Expression.Equals(that.Expression))
					return false;
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			string value;
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("let ");
				writer.Write(this.Variable.ToString());
				writer.Write(" = ");
				writer.Write(this.Expression.ToString());
				value = writer.ToString();
			}
			return value;
		}
		#endregion
    }
}
