/*
 * Wraps a constant value, which may be null. Equality and hashing follow the value: null equals
 * only null and hashes to 0.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class LiteralExpression : Expression, ILiteralExpression
	{
		private object value;
		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			ILiteralExpression that = obj as ILiteralExpression;
			if (that != null)
			{
				object thisValue = this.Value;
				object thatValue = that.Value;
				if (thisValue != null && thatValue != null)
					return thisValue.Equals(thatValue);
				else
					if (thisValue == null)
						return thatValue == null;
					else
						return false;
			}
			else
			{
				return false;
			}
		}
		public override int GetHashCode()
		{
			if (this.value != null)
				return this.value.GetHashCode();
			else
				return 0;
		}

		public override string ToString()
		{
			if (this.value != null)
			{
				// Strings are wrapped in double quotes with their content unchanged. Chars are
				// wrapped in single quotes with a single quote escaped, so the char ' prints as
				// '\''. Any other value prints by its own ToString, and null prints as null.
				if (this.value is string)
					return "\"" + this.value.ToString( ) + "\"";
				if (this.value is char)
					return "'" + this.value.ToString().Replace("'", "\\'") + "'";
				return this.value.ToString();
			}
			else
				return "null";
		}
    }
}
