/*
 * Models a methodof expression: a required method reference and an optional type reference. Equals
 * compares the method and then treats two null types as equal. ToString writes "methodof(M)" or
 * "methodof(M, T)".
 */
using System;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class MethodOfExpression : Expression, IMethodOfExpression, IExpression, IHasIlOffset
	{
		private IMethodReference m_method;
		private ITypeReference m_type;
				
		public IMethodReference Method
		{
			get { return m_method; }
			set { m_method = value; }
		}
		public ITypeReference Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			IMethodOfExpression expression = obj as IMethodOfExpression;
			if (expression != null) 
			{
				// Method is called without a null check, so it must be set before comparing.
				if (!this.Method.Equals(expression.Method))
				{
					return false;
				}
				// Type is optional: two nulls match, while a null on only one side makes the
				// expressions unequal.
				if (this.Type != null)
				{
					if (!this.Type.Equals(expression.Type))
					{
						return false;
					}
				}
				else if (expression.Type != null)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Only the method is hashed, so expressions that differ only in Type share a hash.
			return this.Method.GetHashCode();
		}
		
		public override string ToString()
		{
			using (System.IO.StringWriter writer = new System.IO.StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("methodof(");
				writer.Write(this.Method.ToString());
				if (this.Type != null)
				{
					writer.Write(", ");
					writer.Write(this.Type.ToString());
				}
				writer.Write(")");
				return writer.ToString();
			}
		}
	}
}
