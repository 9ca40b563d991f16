/*
 * Models a query group clause that groups Item by Key, and keeps the declaring type alongside. The
 * declaring type takes no part in equality, hashing or text.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class GroupOperation : IGroupOperation2
	{
		private IExpression item;
		private IExpression key;
		private IType declaringType;
		
		public IExpression Item
		{
			get { return item; }
			set { item = value; }
		}
		
		public IExpression Key
		{
			get { return key; }
			set { key = value; }
		}

		public IType DeclaringType
		{
			get { return declaringType; }
			set { declaringType = value; }
		}

		#region Overrides
		public override int GetHashCode() {
			return Key.GetHashCode();
		}

		/// <summary>
		/// Matches against any IGroupOperation by comparing Item, then Key. Hashing uses only Key,
		/// so equal objects still hash alike.
		/// </summary>
		public override bool Equals(object obj) {
			if (this == obj)
				return true;
			IGroupOperation that = obj as IGroupOperation;
			if (that != null) {
				if (!this.Item.Equals(that.Item))
					return false;
				if (!this.Key.Equals(that.Key))
					return false;
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			return "group " + Item.ToString() + " by " + Key.ToString();
		}
		#endregion
	}
}
