using System;

namespace Reflector.CodeModel.Memory
{
	/// <summary>
	/// Models a stack allocation of a given type with a size expression. Unlike the other
	/// expressions it keeps its own IL offset, which defaults to -1 for unknown. Its start offset
	/// is the earlier of that offset and the size expression's. Equality needs both type and
	/// expression to match, and the hash adds their hashes.
	/// </summary>
	public class StackAllocateExpression : IStackAllocateExpression
	{
		#region IStackAllocateExpression Members

		private IType	type;

		public IType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		/// <summary>
		/// -1 marks an unset position until the builder assigns one.
		/// </summary>
		private int m_Offset = -1;

		public int IlOffset
		{
			get { return m_Offset; }
			set { m_Offset = value; }
		}

		public int StartIlOffset
		{
			get
			{
				int offset = m_Offset;
				int expressionOffset = expression.StartIlOffset;

				// Picks the earliest known position. For example, own -1 and expression 4 give 4;
				// own 10 and expression 4 give 4; own 3 and expression -1 give 3.
				if (offset < 0 || (expressionOffset >= 0 && expressionOffset < offset))
					offset = expressionOffset;

				return offset;
			}
		}

		#endregion

		#region IExpression Members

		private IExpression expression;

		public IExpression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}

		#endregion

		#region IEquatable Members

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IStackAllocateExpression other = obj as IStackAllocateExpression;
			if (other != null)
			{
				if (!this.Type.Equals(other.Type))
					return false;

				if (!this.Expression.Equals(other.Expression))
					return false;

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Type.GetHashCode() + this.Expression.GetHashCode();
		}

		#endregion
	}
}
