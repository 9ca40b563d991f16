/*
 * Node referring to a method parameter. Equality and hash defer to the parameter reference, and
 * ToString prints the parameter's name.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class ArgumentReferenceExpression : Expression, IArgumentReferenceExpression
	{
		private IParameterReference parameter;
		public IParameterReference Parameter
		{
			get
			{
				return this.parameter;
			}
			set
			{
				this.parameter = value;
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}

			IArgumentReferenceExpression expression = obj as IArgumentReferenceExpression;
			// Parameter must be set, since it is dereferenced.
			return expression != null && this.Parameter.Equals(expression.Parameter);
		}

		public override int GetHashCode()
		{
			return this.Parameter.GetHashCode();
		}

		public override string ToString()
		{
			return this.Parameter.Name;
		}
	}
}
