/*
 * Base for expression nodes. It holds an IL offset that stays -1 until set, and StartIlOffset
 * returns it unless a subclass overrides.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public abstract class Expression : IExpression, IHasIlOffset
	{
		private int m_IlOffset = -1;

		public virtual int IlOffset
		{
			get
			{
				return this.m_IlOffset;
			}
			set
			{
				this.m_IlOffset = value;
			}
		}

		public virtual int StartIlOffset
		{
			get
			{
				return this.IlOffset;
			}
		}
	}
}
