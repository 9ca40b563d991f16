/*
 * Node for the __arglist expression. It has no state, so it equals every IArgumentListExpression
 * and always hashes to 0.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class ArgumentListExpression : Expression, IArgumentListExpression
	{
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}

			IArgumentListExpression argumentList = obj as IArgumentListExpression;
			if (argumentList != null)
			{
				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			return 0;
		}

		public override string ToString()
		{
			return "__arglist";
		}
	}
}
