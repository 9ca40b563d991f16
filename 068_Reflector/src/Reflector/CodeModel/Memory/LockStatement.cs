/*
 * Models a lock statement: the locked expression, its block body, and the IL offset where the lock
 * is released, which is -1 until set.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class LockStatement : Statement, ILockStatement
	{
		private IExpression expression;
		private IBlockStatement body;
		public IExpression Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		public IBlockStatement Body
		{
			get { return body; }
			set { body = value; }
		}

		#region ILockStatement Members

		private int m_ReleaseOffset = -1;

		public virtual int ReleaseIlOffset
		{
			get { return m_ReleaseOffset; }
			set { m_ReleaseOffset = value; }
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Equality and hashing use only the expression and the body, so two locks released at
		/// different offsets still count as equal.
		/// </summary>
		public override bool Equals(object obj) {
			if (this == obj)
				return true;
			ILockStatement that = obj as ILockStatement;
			if (that != null) {
				if (!this.Expression.Equals(that.Expression))
					return false;
				if (!Body.Equals(that.Body))
					return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return this.Expression.GetHashCode() + Body.GetHashCode();
		}

		#endregion
    }
}
