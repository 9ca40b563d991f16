/*
 * Models yield break, which has no parts. Every such statement equals any other, hashes to 0, and
 * prints as yield break; followed by a newline.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	internal class MethodYieldBreakStatement : Statement, IMethodYieldBreakStatement
	{
		#region Overrides
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IMethodYieldBreakStatement that = obj as IMethodYieldBreakStatement;
			if (that != null) {
				return true;
			} else {
				return false;
			}
		}

		public override int GetHashCode() {
			return 0;
		}
		public override string ToString()
		{
			string value;
			using (StringWriter writer = new StringWriter())
			{
				writer.Write("yield break;");
				writer.WriteLine();
				value = writer.ToString();
			}
			return value;
		}
		#endregion
    }
}
