/*
 * Models a call expression: the expression that names the method, plus an ordered, lazily created
 * list of argument expressions. Equals compares the method and then each argument in order. The
 * hash uses only the method, and ToString prints "method(arg1, arg2)". StartIlOffset reports the
 * smallest known IL offset among the call and its parts.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class MethodInvokeExpression : Expression, IMethodInvokeExpression, IExpression, IHasIlOffset
	{
		private IExpression m_method;
		private IExpressionCollection m_arguments;
		
		public IExpression Method
		{
			get { return m_method; }
			set
			{
				// Assigns only when a different object is given; this has the same effect as
				// assigning directly.
				if (!object.ReferenceEquals(m_method, value)) 
				{
					m_method = value;
				}
			}
		}

		public IExpressionCollection Arguments
		{
			get 
			{
				if (m_arguments == null)
				{
					m_arguments = new ExpressionCollection();
				}
				return m_arguments;
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			IMethodInvokeExpression expression = obj as IMethodInvokeExpression;
			if (expression != null) 
			{
				// Method must be set on this instance, because its Equals is called without a null
				// check.
				if (!this.Method.Equals(expression.Method))
				{
					return false;
				}
				if (this.Arguments.Count != expression.Arguments.Count)
				{
					return false;
				}
				for (int i = 0; i < this.Arguments.Count; i++)
				{
					if (!this.Arguments[i].Equals(expression.Arguments[i]))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Hashes only the method expression, so calls to one method with different arguments
			// collide and are separated by Equals.
			return this.Method.GetHashCode();
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter())
			{
				writer.Write(this.Method.ToString());
				
				writer.Write("(");
				for (int i = 0; i < this.Arguments.Count; i++)
				{
					if (i != 0)
					{
						writer.Write(", ");
					}
					writer.Write(this.Arguments[i].ToString());
				}
				writer.Write(")");

				return writer.ToString();
			}
		}
		
		/// <summary>
		/// A negative offset means unknown. The smallest non-negative value among the base offset,
		/// the method's offset and each argument's offset wins. Example: base -1, method 10,
		/// arguments 4 and -1 gives -1, then 10, then 4; the -1 argument is skipped. A null method
		/// throws.
		/// </summary>
		public override int StartIlOffset
		{
			get
			{
				int start = base.StartIlOffset;
				int methodStart = this.m_method.StartIlOffset;
				if (start < 0 || (methodStart >= 0 && methodStart < start))
				{
					start = methodStart;
				}
				if (this.m_arguments != null)
				{
					foreach (IExpression argument in this.m_arguments)
					{
						int argumentStart = argument.StartIlOffset;
						if (start < 0 || (argumentStart >= 0 && argumentStart < start))
						{
							start = argumentStart;
						}
					}
				}
				return start;
			}
		}
	}
}
