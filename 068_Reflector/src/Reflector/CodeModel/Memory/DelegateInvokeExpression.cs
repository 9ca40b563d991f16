using System;

namespace Reflector.CodeModel.Memory
{
	public class DelegateInvokeExpression : IDelegateInvokeExpression
	{
		private IExpression target;
		private int m_Offset = -1;
		private IExpressionCollection arguments;

		#region IDelegateInvokeExpression Members

		public IExpression Target
		{
			get { return target; }
			set	{ target = value; }
		}

		#endregion

		#region IHasIlOffset Members

		public int IlOffset
		{
			get { return m_Offset; }
			set	{ m_Offset = value; }
		}

		/// <summary>
		/// A conservative estimate as to the start offset of this expression.
		/// Base expressions may ask this of the property instead
		/// of looking at the il offset as not all
		/// nodes know about the il offset. (Removed nodes).
		/// </summary>
		public int StartIlOffset
		{
			get
			{
                // Target must be set. Result is the smallest non-negative offset among target and
                // arguments, or negative when none is known; for example target -1 with arguments
                // 12 and 8 gives 8.
                int offset = this.target.StartIlOffset;
				
				foreach (IExpression arg in Arguments)
				{
					int argOffset = arg.StartIlOffset;
					if (argOffset < 0)
                        continue;

                    if (offset < 0 || argOffset < offset)
                        offset = argOffset;
				}
				
				return offset;
			}
		}

		/// <summary>
		/// Gets the arguments.
		/// </summary>
		/// <value>The arguments.</value>
		public IExpressionCollection Arguments
		{
			get 
			{
				// Created on first access, so an absent argument list behaves as an empty one.
				if (arguments == null)
					arguments = new ExpressionCollection();

				return arguments;
			}
		}
		#endregion

		#region override bool Equals(object)

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			IDelegateInvokeExpression delegateInvokeExpr = obj as IDelegateInvokeExpression;
			if (delegateInvokeExpr != null)
			{
				if (!Target.Equals(delegateInvokeExpr.Target))
				{
					return false;
				}
				// Arguments are compared in order, so the same arguments in another order are
				// unequal.
				if (Arguments.Count != delegateInvokeExpr.Arguments.Count)
				{
					return false;
				}
				for (int i = 0; i < Arguments.Count; i++)
				{
					if (!Arguments[i].Equals(delegateInvokeExpr.Arguments[i]))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
		#endregion

		#region override int GetHashCode()

		public override int GetHashCode()
		{
			return Target.GetHashCode();
		}
		#endregion
	}
}
