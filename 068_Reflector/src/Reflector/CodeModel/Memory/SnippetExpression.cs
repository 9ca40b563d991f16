/*
 * Models an expression given as a raw text snippet. Two snippets are equal when their strings are
 * equal, compared by ordinal value, and the hash is the string's own hash.
 */
namespace Reflector.CodeModel.Memory
{
	public class SnippetExpression : Expression, ISnippetExpression
	{
		#region Value

		private string	value;

		public string Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		#endregion

		#region IEquatable Members

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			ISnippetExpression other = obj as ISnippetExpression;
			if (other != null)
				return this.Value.Equals(other.Value);
			return false;
		}

		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}

		#endregion
	}
}
