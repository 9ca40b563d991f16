/*
 * Describes creating a delegate of a given type bound to a target expression and a method
 * reference. Equality requires all three parts to match, while the hash uses only the delegate
 * type, which equal instances share. ToString gives a debug form, and StartIlOffset prefers the
 * target's offset over the node's own.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class DelegateCreateExpression : Expression, IDelegateCreateExpression
	{
		private ITypeReference delegateType;
		private IExpression target;
		private IMethodReference method;

		#region IDelegateCreateExpression Members

		public ITypeReference DelegateType
		{
			get { return delegateType; }
			set	{ delegateType = value; }
		}

		public IExpression Target
		{
			get { return target; }
			set	{ target = value; }
		}

		public IMethodReference Method
		{
			get { return method; }
			set	{ method = value; }
		}

		#endregion

		#region override bool Equals(object)

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			IDelegateCreateExpression delegateCreateExpr = obj as IDelegateCreateExpression;
			if (delegateCreateExpr != null)
			{
				if (!DelegateType.Equals(delegateCreateExpr.DelegateType))
				{
					return false;
				}
				if (!Target.Equals(delegateCreateExpr.Target))
				{
					return false;
				}
				if (!Method.Equals(delegateCreateExpr.Method))
				{
					return false;
				}
				return true;
			}
			return false;
		}
		#endregion

		#region override int GetHashCode()

		/// <summary>
		/// Hashing on the delegate type alone keeps equal expressions on equal hashes, at the cost
		/// of collisions among delegates of one type.
		/// </summary>
		public override int GetHashCode()
		{
			return DelegateType.GetHashCode();
		}

		#endregion
		#region override string ToString()

		/// <summary>
		/// For delegate type D, target t and method M the result is "new (D).(t, M)"; only the
		/// method's name is written.
		/// </summary>
		public override string ToString()
		{
			string text;
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("new ");
				writer.Write("(");
				writer.Write(DelegateType.ToString());
				writer.Write(").(");
				writer.Write(Target.ToString());
				writer.Write(", ");
				writer.Write(Method.Name);
				writer.Write(")");
				text = writer.ToString();
			}
			return text;
		}
		#endregion

        /// <summary>
        /// A non-negative target offset wins; if the target is null or its offset is negative
        /// (unknown), the base class's value is used.
        /// </summary>
        public override int StartIlOffset
        {
            get
            {
                if (this.target != null)
                {
                    int offset = this.target.StartIlOffset;
                    if (offset >= 0)
                    {
                        return offset;
                    }
                }

                return base.StartIlOffset;
            }
        }
	}
}
