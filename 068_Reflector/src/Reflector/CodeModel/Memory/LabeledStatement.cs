/*
 * Models a label with an optional attached statement. The start offset comes from the attached
 * statement when it has one. Equality compares the name and the statement, and a null statement
 * matches only another null.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class LabeledStatement : Statement, ILabeledStatement
	{
		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				// A negative offset counts as unknown, so the label falls back to its own base
				// offset both when no statement is attached and when the statement reports no
				// offset.
				if (this.statement != null)
				{
					int offset = this.statement.StartIlOffset;
					if (offset >= 0)
						return offset;
				}
				return base.StartIlOffset;
			}
		}

		#endregion
		#region ILabeledStatement
		private string name;
		private IStatement statement;

		public string Name
		{
			get { return name; }
			set
			{
				if (name != value)
					name = value;
			}
		}

		public IStatement Statement
		{
			get { return statement; }
			set
			{
				if (statement != value)
					statement = value;
			}
		}

		#endregion

		#region Overrides
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			ILabeledStatement that = obj as ILabeledStatement;
			if (that != null) {
				if (!Name.Equals(that.Name))
					return false;
				if (this.Statement != null) {
						if (!this.Statement.Equals(that.Statement))
							return false;
				} else {
					if (that.Statement != null)
						return false;
				}
				return true;
			} else {
				return false;
			}
		}

		public override int GetHashCode() {
			return Name.GetHashCode();
		}

		/// <summary>
		/// With a statement, the label sits on its own line followed by the statement's text.
		/// Without one it prints as an empty statement, such as "done: ;" and a newline.
		/// </summary>
		public override string ToString()
		{
			string value;
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write(Name + ": ");
				if (this.Statement != null)
				{
					writer.WriteLine();
					writer.Write(this.Statement);
				}
				else
				{
					writer.Write(";");
					writer.WriteLine();
				}
				
				value = writer.ToString();
			}
			return value;
		}

		#endregion
    }
}
