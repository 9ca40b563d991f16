/*
 * Models a reference to a method as an expression: an optional target expression with the method
 * reference. It also keeps a list of extra IL offsets recorded for the expression through the
 * elided-offset methods. ToString prints "target.Name<Args>" without parameters or parentheses.
 * StartIlOffset takes the smaller known offset of the expression itself and its target.
 */
using System;
using System.Collections;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class MethodReferenceExpression : Expression, IMethodReferenceExpression, IExpression, IHasIlOffset, IElidedOffsetInfo
	{
		private IMethodReference m_method;
		private IExpression m_target;
		/// <summary>
		/// Boxed ints in insertion order, created only when the first offset is added.
		/// </summary>
		private ArrayList m_ElidedOffsets;
		
		public IMethodReference Method
		{
			get { return m_method; }
			set
			{
				if (!object.ReferenceEquals(m_method, value)) 
				{
					m_method = value;
				}
			}
		}

		public IExpression Target
		{
			get { return m_target; }
			set
			{
				if (!object.ReferenceEquals(m_target, value)) 
				{
					m_target = value;
				}
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			IMethodReferenceExpression expression = obj as IMethodReferenceExpression;
			// Target may be null, as StartIlOffset allows.
			return (expression != null) && (this.Method.Equals(expression.Method) && object.Equals(this.Target, expression.Target));
		}

		public override int GetHashCode()
		{
			// Only the method is hashed, so the same method on different targets shares a hash.
			return this.Method.GetHashCode();
		}
		
		public override string ToString()
		{
			using (StringWriter writer = new StringWriter())
			{
				if (this.Target != null)
				{
					writer.Write(this.Target.ToString());
					writer.Write(".");
				}
				// Writes only the name and the reference's generic arguments; a null method throws
				// here.
				writer.Write(this.Method.Name);
				if (this.m_method.GenericArguments.Count > 0)
				{
					writer.Write("<");
					for (int i = 0; i < this.m_method.GenericArguments.Count; i++)
					{
						if (i != 0)
						{
							writer.Write(", ");
						}
						writer.Write(this.m_method.GenericArguments[i].ToString());
					}
					writer.Write(">");
				}

				return writer.ToString();
			}
		}
		
		public override int StartIlOffset
		{
			get
			{
				// The target's offset replaces the base one only when it is known (non-negative)
				// and smaller, or when the base offset is unknown. Example: base 8 and target 3
				// give 3, while base 8 and target -1 give 8.
				int start = base.StartIlOffset;
				if (this.m_target != null)
				{
					int targetStart = this.m_target.StartIlOffset;
					if (targetStart >= 0)
					{
						if (start < 0 || targetStart < start)
						{
							start = targetStart;
						}
					}
				}
				return start;
			}
		}

		public void AddElidedOffset(int offset)
		{
			if (m_ElidedOffsets == null)
				m_ElidedOffsets = new ArrayList();
			m_ElidedOffsets.Add(offset);
		}

		public int[] GetElidedOffsets()
		{
			if (m_ElidedOffsets == null)
				return new int[0];
			// ToArray with typeof(int) unboxes the stored values into a typed int array; without
			// any additions an empty array is returned instead of null.
			return (int[])m_ElidedOffsets.ToArray(typeof(int));
		}

		public void CopyElidedOffsets(IElidedOffsetInfo from)
		{
			// A null source adds nothing. Offsets are appended after any existing ones, and
			// duplicates are kept.
			if (from != null)
			{
				foreach (int offset in from.GetElidedOffsets())
				{
					this.AddElidedOffset(offset);
				}
			}
		}
	}
}
