/*
 * Expression node for a typeof operand whose equality and hash depend only on Type, and whose
 * ToString wraps the type's text in parentheses. Type must be set before Equals, GetHashCode or
 * ToString is called.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class TypeOfExpression : Expression, ITypeOfExpression
	{
		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			ITypeOfExpression expression = obj as ITypeOfExpression;
			if (expression != null)
			{
				if (!this.Type.Equals(expression.Type)) return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Type.GetHashCode();
		}

		public IType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

    	public override string ToString()
		{
			return string.Concat("(", this.Type.ToString(), ")");
		}

		private IType type;
	}
}
