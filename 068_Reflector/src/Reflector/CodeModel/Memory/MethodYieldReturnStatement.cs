/*
 * Models yield return with an optional expression. A null expression is handled in equality,
 * hashing and text, where it prints as yield return; with no value.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	internal class MethodYieldReturnStatement : Statement, IMethodYieldReturnStatement
	{
		private IExpression expression;
		
		public IExpression Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		#region Overrides
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IMethodYieldReturnStatement that = obj as IMethodYieldReturnStatement;
			if (that != null) {
				if (this.Expression != null) {
						if (!this.Expression.Equals(that.Expression))
							return false;
				} else {
					if (that.Expression != null)
						return false;
				}
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Gives 0 when Expression is null, since Equals and ToString both allow a null
		/// Expression.
		/// </summary>
		public override int GetHashCode() {
			return this.Expression == null ? 0 : this.Expression.GetHashCode();
		}

		public override string ToString()
		{
			string value;
			using (StringWriter writer = new StringWriter())
			{
				writer.Write("yield return");
				if (this.Expression != null) {
					writer.Write(" ");
					writer.Write(this.Expression.ToString());
				}
				writer.Write(";");
				writer.WriteLine();
				value = writer.ToString();
			}
			return value;
		}
		#endregion

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				// Starts from the statement's own offset and lowers it to the expression's offset
				// when that is non-negative and either smaller or the own offset is unknown.
				// Examples: own 20 and expression 14 give 14; own -1 and expression 14 give 14; an
				// expression offset of -1 leaves the own offset.
				int offset = IlOffset;
				if (this.expression != null) {
					int expressionOffset = this.expression.StartIlOffset;
					if (expressionOffset >= 0) {
						if (offset < 0 || expressionOffset < offset)
							offset = expressionOffset;
					}
				}
				return offset;
			}
		}

		#endregion
    }
}
