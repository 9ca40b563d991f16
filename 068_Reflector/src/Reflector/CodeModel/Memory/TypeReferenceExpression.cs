/*
 * Expression that names a type reference. It is matched and hashed through that reference and
 * printed as the reference's Name alone, without generic arguments.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class TypeReferenceExpression : Expression, ITypeReferenceExpression
	{
		public ITypeReference Type
		{
			get { return this.type; }
			set 
			{ 
				if (this.type != value)
					this.type = value;
			}
		}

		public override bool Equals(object obj)
		{

			if (this == obj) return true;

			ITypeReferenceExpression expression = obj as ITypeReferenceExpression;
			if (expression != null)
			{
				return this.Type.Equals(expression.Type);
			}
			return false;
		}

		/// <summary>
		/// A null Type hashes to 0, whereas Equals and ToString need Type to be set.
		/// </summary>
		public override int GetHashCode()
		{
			if (Type != null)
				return this.Type.GetHashCode();
			return 0;
		}

		public override string ToString()
		{
			return this.Type.Name;
		}

		private ITypeReference type;    
    }
}
