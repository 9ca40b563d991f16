/*
 * Models one member assignment inside an object initializer, pairing a member with the expression
 * assigned to it. ToString prints the member name, an equals sign and the value.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class MemberInitializerExpression : Expression, IMemberInitializerExpression
	{
		#region IMemberInitializerExpression
		private IMemberReference member;
		private IExpression value;
		
		public IMemberReference Member
		{
			get { return member; }
			set { member = value; }
		}
		
		public IExpression Value
		{
			get { return value; }
			set { this.value = value; }
		}
		#endregion

		#region Overrides
		public override bool Equals(object obj) 
		{
			if (this == obj)
				return true;
			IMemberInitializerExpression that = obj as IMemberInitializerExpression;
			if (that != null)
			{
				if (!this.Member.Equals(that.Member))
					return false;
				if (!this.Value.Equals(that.Value))
					return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Hashing uses only the member, which stays consistent because Equals requires equal
			// members.
			return this.Member.GetHashCode();
		}

		public override string ToString()
		{
			return this.Member.Name + " = " + this.Value.ToString();
		}
		#endregion

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				// The value's offset is used when it is non-negative. A negative offset means none
				// is known, and the base offset is used instead.
				int offset = this.value.StartIlOffset;
				if (offset >= 0)
					return offset;
				return base.StartIlOffset;
			}
		}

		#endregion

	}
}
