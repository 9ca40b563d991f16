/*
 * Models a brace-enclosed list of expressions, such as an initializer list, whose collection is
 * created on first access. Equality is element by element in order, and the hash combines element
 * hashes in the same order, so reordered lists compare and usually hash differently. StartIlOffset
 * reports the smallest non-negative offset among the block's own base value and its elements.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
namespace Reflector.CodeModel.Memory {
	public class BlockExpression : Expression, IBlockExpression, IHasIlOffset {
		private IExpressionCollection expressions;

		public IExpressionCollection Expressions {
			get {
				if (this.expressions == null) {
					this.expressions = new ExpressionCollection();
				}
				return this.expressions;
			}
		}
	
		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IBlockExpression blockExpression = obj as IBlockExpression;
			if (blockExpression != null) {
				// Reading Expressions on either side creates an empty collection if needed, so an
				// untouched block equals another empty block.
				if (this.Expressions.Count != blockExpression.Expressions.Count) {
					return false;
				}
				for (int i = 0; i < this.Expressions.Count; i++) {
					if (!this.Expressions[i].Equals(blockExpression.Expressions[i])) {
						return false;
					}
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			// Combines the hashes of the contained expressions, in order, matching Equals.
			int hash = this.Expressions.Count;
			for (int i = 0; i < this.Expressions.Count; i++) {
				// Example with two elements hashing to 5 and 9: start at 2, then 2*31+5 = 67, then
				// 67*31+9 = 2086; unchecked lets large values wrap instead of throwing.
				hash = unchecked(hash * 31 + this.Expressions[i].GetHashCode());
			}
			return hash;
		}

		public override string ToString() {
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
				// Elements are comma separated; an empty block prints "{  }".
				writer.Write("{ ");
				for (int i = 0; i < this.Expressions.Count; i++) {
					if (i != 0) {
						writer.Write(", ");
					}
					writer.Write(this.Expressions[i].ToString());
				}
				writer.Write(" }");
				return writer.ToString();
			}
		}

		public override int StartIlOffset {
			get {
				int offset = base.StartIlOffset;

				foreach (IExpression expr in this.Expressions) {
					int exprOffset = expr.StartIlOffset;
					if (exprOffset >= 0) {
						// A negative offset means none is known. Example: base -1 and elements 20,
						// -1, 8 gives 20, then 8.
						if (offset < 0 || exprOffset < offset) { offset = exprOffset; }
					}
				}

				return offset;
			}
		}
	}
}
