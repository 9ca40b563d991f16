/*
 * Models the "this" expression, which has no data: any two instances are equal, all share hash 0,
 * and each prints as "this".
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class ThisReferenceExpression : Expression, IThisReferenceExpression
	{
		#region IEquatable Members

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			IThisReferenceExpression other = (obj as IThisReferenceExpression);
			if (other != null)
				return true;
			return false;
		}

		public override int GetHashCode()
		{
			return 0;
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			return "this";
		}

		#endregion
	}
}
