/*
 * Models a default-value expression for one generic argument. Equality, hashing and text all come
 * from that argument, so two instances match whenever their arguments are equal.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class GenericDefaultExpression : Expression, IGenericDefaultExpression
	{
		private IGenericArgument genericArgument;
		public IGenericArgument GenericArgument
		{ 
			get { return genericArgument; }
			set { genericArgument = value; }
		}
		
		#region Methods

		public override bool Equals(object obj) 
		{
			if (this == obj)
				return true;

			IGenericDefaultExpression that = obj as IGenericDefaultExpression;
			if (that != null)
				return this.GenericArgument.Equals(that.GenericArgument);
			else
				return false;
		}

		public override int GetHashCode() {
			return this.GenericArgument.GetHashCode();
		}

		public override string ToString()
		{
			// An argument whose text is T gives default(T).
			return "default(" + this.GenericArgument.ToString() + ")";
		}
		#endregion
    }
}
