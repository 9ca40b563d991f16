/*
 * Models reading a property on a target expression, printed as "target.Name". Equality needs both
 * the property and the target to match, and the hash uses the property alone, so equal expressions
 * hash alike. The start IL offset comes from the target when it has one.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class PropertyReferenceExpression : Expression, IPropertyReferenceExpression
	{
		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				// A non-negative target offset wins; a negative one means the target has no
				// position, so the expression's own offset is used instead.
				int targetOffset = this.target.StartIlOffset;
				if (targetOffset >= 0)
					return targetOffset;
				
				return base.StartIlOffset;
			}
		}

		#endregion

		#region IPropertyReferenceExpression Members

		private IExpression target;

		public IExpression Target
		{
			get { return this.target; }
			set
			{
				if (this.target != value)
					this.target = value;
			}
		}

		private IPropertyReference propertyReference;

		public IPropertyReference Property
		{
			get { return this.propertyReference; }
			set
			{
				if (this.propertyReference != value)
					this.propertyReference = value;
			}
		}

		#endregion

		#region IEquatable Members

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			
			IPropertyReferenceExpression other = obj as IPropertyReferenceExpression;
			if (other != null)
			{
				// The property is compared before the target, so a mismatch there skips the target
				// comparison.
				if (!this.Property.Equals(other.Property))
					return false;
				if (!this.Target.Equals(other.Target))
					return false;
				
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Property.GetHashCode();
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			return this.Target.ToString() + "." + this.Property.Name;
		}

		#endregion
	}
}
