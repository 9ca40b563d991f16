/*
 * Expression node for a prefix or postfix operator applied to one operand, with a side list of
 * elided IL offsets. AddElidedOffset and CopyElidedOffsets fill that list, created on first use,
 * and GetElidedOffsets returns it as an int array. Equality needs both operator and operand to
 * match. The hash uses the operator only, so every negation shares one hash whatever its operand.
 */
using System;
using System.IO;
using System.Collections;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class UnaryExpression : Expression, IUnaryExpression, IElidedOffsetInfo
	{
		public IExpression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}

		public UnaryOperator Operator
		{
			get { return this.operatorType; }
			set { this.operatorType = value; }
		}

		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			IUnaryExpression unaryExpression = obj as IUnaryExpression;
			if (unaryExpression != null)
			{
				if (!this.Operator.Equals(unaryExpression.Operator)) return false;
				if (!this.Expression.Equals(unaryExpression.Expression)) return false;
				return true;
			}
			return false;
		}

		public void AddElidedOffset(int offset)
		{
			if (this.m_ElidedOffsets == null)
				this.m_ElidedOffsets = new ArrayList();

			this.m_ElidedOffsets.Add(offset);
		}

		/// <summary>
		/// Appends the source's offsets after any already held, so duplicates are kept; a null
		/// source adds nothing.
		/// </summary>
		public void CopyElidedOffsets(IElidedOffsetInfo from)
		{
			if (from != null) 
			{
				int[] elOffs = from.GetElidedOffsets();
				foreach (int offset in elOffs)
				{
					this.AddElidedOffset(offset);
				}
			}
		}

		public int[] GetElidedOffsets()
		{
			// Returns a new empty array rather than null when nothing was recorded.
			if (this.m_ElidedOffsets == null)
				return new int[0];
			// ToArray(typeof(int)) needs every stored item to be a boxed int, which holds because
			// AddElidedOffset only adds ints.
			return (int[])this.m_ElidedOffsets.ToArray(typeof(int));
		}

		public override int GetHashCode()
		{
			return this.Operator.GetHashCode();
		}

		public override string ToString()
		{
			string result;
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				stringWriter.Write("(");
				// The operator decides whether its symbol goes before or after the operand.
				// Examples: PostIncrement on x gives "(x++)" and Negate gives "(-x)"; an operator
				// not listed writes only "()".
				switch (this.Operator)
				{
					case UnaryOperator.Negate:
						stringWriter.Write("-");
						stringWriter.Write(this.Expression.ToString());
						break;
					case UnaryOperator.BooleanNot:
						stringWriter.Write("!");
						stringWriter.Write(this.Expression.ToString());
						break;
					case UnaryOperator.BitwiseNot:
						stringWriter.Write("~");
						stringWriter.Write(this.Expression.ToString());
						break;
					case UnaryOperator.PreIncrement:
						stringWriter.Write("++");
						stringWriter.Write(this.Expression.ToString());
						break;
					case UnaryOperator.PreDecrement:
						stringWriter.Write("--");
						stringWriter.Write(this.Expression.ToString());
						break;
					case UnaryOperator.PostIncrement:
						stringWriter.Write(this.Expression.ToString());
						stringWriter.Write("++");
						break;
					case UnaryOperator.PostDecrement:
						stringWriter.Write(this.Expression.ToString());
						stringWriter.Write("--");
						break;
				}
				stringWriter.Write(")");
				result = stringWriter.ToString();
			}
			return result;
		}

		/// <summary>
		/// Prefers the operand's start offset when it is non-negative, and otherwise uses this
		/// node's own. Examples: operand 8 and own 10 give 8; operand -1 and own 10 give 10.
		/// </summary>
		public override int StartIlOffset
		{
			get
			{
				int expressionOffset = this.expression.StartIlOffset;
				if (expressionOffset >= 0)
				{
					return expressionOffset;
				}
				return base.StartIlOffset;
			}
		}

		private IExpression expression;
		private UnaryOperator operatorType;
		private ArrayList	m_ElidedOffsets;
	}
}
