/*
 * Represents a fieldof expression naming a field and optionally a type. Equality needs equal
 * fields and either both types null or equal types, while the hash uses the field alone. ToString
 * renders "fieldof(field)", or "fieldof(field, type)" when a type is set, using invariant culture.
 */
namespace Reflector.CodeModel.Memory
{
	using System.Globalization;
	using System.IO;

	public class FieldOfExpression : Expression, IFieldOfExpression
	{
		private IFieldReference field;
		private ITypeReference type;

		public IFieldReference Field
		{
			get
			{
				return this.field;
			}
			set
			{
				this.field = value;
			}
		}

		public ITypeReference Type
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

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IFieldOfExpression expression = obj as IFieldOfExpression;
			if (expression != null)
			{
				if (!this.Field.Equals(expression.Field))
					return false;

				// Type may be null. Null on both sides counts as equal, and null on only one side
				// as unequal.
				if (this.Type != null)
				{
					if (!this.Type.Equals(expression.Type))
						return false;
				}
				else if (expression.Type != null)
				{
					return false;
				}

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Field.GetHashCode();
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("fieldof(");
				writer.Write(this.Field.ToString());
				// The type part and its comma are written only when Type is set.
				if (this.Type != null)
				{
					writer.Write(", ");
					writer.Write(this.Type.ToString());
				}
				writer.Write(")");
				return writer.ToString();
			}
		}
	}
}
