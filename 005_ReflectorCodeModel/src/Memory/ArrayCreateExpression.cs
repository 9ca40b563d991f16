/*
 * Node creating an array from an element type, one size expression per dimension, and an optional
 * initializer block, printed as new T[d1, d2] followed by the initializer. Dimensions is created
 * on first read.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class ArrayCreateExpression : Expression, IArrayCreateExpression
	{
		private IType type;
		private IBlockExpression initializer;
		private IExpressionCollection dimensions;

		/// <summary>
		/// Returns the smallest non-negative dimension offset. If there are no dimensions, it
		/// returns this node's offset. Dimensions need not have been created.
		/// </summary>
		public override int StartIlOffset
		{
			get
			{
				IExpression expression = null;

				int offset = -1;
				foreach (IExpression e in this.Dimensions)
				{
					int eOffset = e.StartIlOffset;
					// The first dimension is always taken. A negative current offset is replaced
					// by the next one, and a non-negative offset is replaced only by a smaller
					// non-negative one. Offsets [-1, 7, 3] give 3. When all are negative, as in
					// [-1, -2], the last one (-2) is returned, not the base offset.
					if (expression == null || offset < 0 || (eOffset >= 0 && eOffset < offset))
					{
						expression = e;
						offset = eOffset;
					}
				}

				if (expression != null)
				{
					return offset;
				}

				return base.StartIlOffset;
			}
		}

		public IType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public IBlockExpression Initializer
		{
			get
			{
				return this.initializer;
			}
			set
			{
				this.initializer = value;
			}
		}

		public IExpressionCollection Dimensions
		{
			get
			{
				if (this.dimensions == null)
				{
					this.dimensions = new ExpressionCollection();
				}

				return this.dimensions;
			}
		}

		/// <summary>
		/// Type must be equal; initializers must both be null or be equal; and dimensions must
		/// match in count and order. The hash uses only Type, which equal expressions share.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}

			IArrayCreateExpression expression = obj as IArrayCreateExpression;
			if (expression != null)
			{
				if (!this.Type.Equals(expression.Type))
				{
					return false;
				}

				if (this.Initializer != null)
				{
					if (!this.Initializer.Equals(expression.Initializer))
					{
						return false;
					}
				}
				else
				{
					if (expression.Initializer != null)
					{
						return false;
					}
				}

				if (this.Dimensions.Count != expression.Dimensions.Count)
				{
					return false;
				}

				for (int i = 0; i < this.Dimensions.Count; i++)
				{
					if (!this.Dimensions[i].Equals(expression.Dimensions[i]))
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			return this.Type.GetHashCode();
		}

		public override string ToString()
		{
			using (var writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("new ");
				writer.Write(this.Type.ToString());
				writer.Write("[");
				for (int i = 0; i < this.Dimensions.Count; i++)
				{
					if (i != 0)
					{
						writer.Write(", ");
					}

					writer.Write(this.Dimensions[i].ToString());
				}

				writer.Write("]");
				if (this.Initializer != null)
				{
					writer.Write(" ");
					writer.Write(this.Initializer.ToString());
				}

				return writer.ToString();
			}
		}
	}
}
