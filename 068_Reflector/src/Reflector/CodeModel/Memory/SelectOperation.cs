/*
 * Models the select operation that ends a query body, printed as "select " followed by its
 * expression. Equality and the hash both rest on that single expression.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class SelectOperation : ISelectOperation
	{
		#region Expression

		IExpression expression;

		public IExpression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}

		#endregion

		#region Equality

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			ISelectOperation other = obj as ISelectOperation;
			if (other != null)
			{
				// The expression is the only state, so matching it makes the operations equal.
				if (!this.Expression.Equals(other.Expression))
					return false;

				return true;
			}
			return false;
		}
		#endregion

		#region ToString

		public override string ToString()
		{
			return "select " + this.Expression.ToString();
		}

		#endregion
	}
}
