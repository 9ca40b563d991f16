/*
 * Models a throw statement whose expression may be null, in which case it prints as "throw ;". A
 * null expression equals only another null expression and hashes to 0. The start IL offset is the
 * earlier of the statement's own offset and the expression's, when there is one.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class ThrowExceptionStatement : Statement, IThrowExceptionStatement
	{
		private IExpression expression;

		public IExpression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}

		#region IEquatable Members

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IThrowExceptionStatement other = obj as IThrowExceptionStatement;
			if (other != null)
			{
				// Null is handled on this side first so Equals is never called on a null
				// expression.
				if (this.Expression != null)
				{
					if (!this.Expression.Equals(other.Expression))
						return false;
				}
				else
				{
					if (other.Expression != null)
						return false;
				}

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return (Expression != null) ? Expression.GetHashCode() : 0;
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			// This writer uses the current culture, unlike the invariant-culture writers elsewhere
			// in these types.
			using (StringWriter writer = new StringWriter())
			{
				writer.Write("throw ");
				if (this.Expression != null)
					writer.Write(this.Expression.ToString());
				writer.Write(';');
				writer.WriteLine();
				return writer.ToString();
			}
		}

		#endregion

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				int sourceOffset = base.StartIlOffset;
				if (expression != null)
				{
					int expressionOffset = expression.StartIlOffset;

					// Picks the earliest known position. For example, own -1 and expression 6 give
					// 6; own 9 and expression 6 give 6; own 2 and expression -1 give 2.
					if (sourceOffset < 0 || (expressionOffset >= 0 && expressionOffset < sourceOffset))
						sourceOffset = expressionOffset;
				}
				return sourceOffset;
			}
		}

		#endregion
	}
}
