/*
 * Represents a jump to a named label. Two goto statements are equal when their label names match,
 * and the hash uses the same name.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class GotoStatement : Statement, IGotoStatement
	{
		private string name;

		public string Name
		{
			get { return name; }
			set
			{
				if (name != value)
					name = value;
			}
		}

		#region Overrides
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IGotoStatement that = obj as IGotoStatement;
			if (that != null)
				return this.Name == that.Name;
			else
				return false;
		}

		public override int GetHashCode() {
			return Name.GetHashCode();
		}

		public override string ToString()
		{
			string value;
			// The text ends with a line break, so a label named done gives "goto done;" followed
			// by a newline.
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("goto " + Name + ";");
				writer.WriteLine();
				value = writer.ToString();
			}
			return value;
		}
		#endregion
	}
}
