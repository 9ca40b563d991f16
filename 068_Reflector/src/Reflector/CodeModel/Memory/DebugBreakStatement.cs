/*
 * Represents a debug-break statement whose only state is an IL offset, defaulting to -1; every
 * instance compares equal to any IDebugBreakStatement and shares hash code 0, and ToString renders
 * the keyword followed by a line break.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class DebugBreakStatement : IDebugBreakStatement
	{
		private int m_Offset = -1;

		#region IHasIlOffset Members

		public int IlOffset
		{
			get { return m_Offset; }
			set { m_Offset = value; }
		}

		public int StartIlOffset
		{
			get { return m_Offset; }
		}

		#endregion

		#region override bool Equals(object)

		/// <summary>
		/// The IL offset plays no part, so two breaks at different offsets are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			IDebugBreakStatement debugBreakStmt = obj as IDebugBreakStatement;
			if (debugBreakStmt != null)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region override int GetHashCode()

		public override int GetHashCode()
		{
			return 0;
		}

		#endregion
		#region override string ToString()

		public override string ToString()
		{
			string text;
			using (StringWriter writer = new StringWriter())
			{
				writer.Write("debugbreak");
				writer.WriteLine();
				text = writer.ToString();
			}
			
			return text;
		}
		#endregion
	}
}
