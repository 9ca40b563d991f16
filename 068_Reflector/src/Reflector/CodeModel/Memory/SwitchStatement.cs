using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	/// <summary>
	/// Models a switch statement: a governing expression and an ordered list of cases. Equality
	/// compares the expression, then the cases pairwise in order, while the hash uses the
	/// expression alone. ToString builds a braced block, indenting every line of every case by one
	/// tab. The start IL offset is that of the governing expression.
	/// </summary>
	public class SwitchStatement : Statement, ISwitchStatement
	{
		#region Expression

		private IExpression expression;
		
		public IExpression Expression
		{
			get { return this.expression; }
			set
			{
				if (this.expression != value)
					this.expression = value;
			}
		}
		
		#endregion

		#region Cases

		/// <summary>
		/// Created lazily by the Cases getter, so it can be null until first read.
		/// </summary>
		private ISwitchCaseCollection cases;

		public ISwitchCaseCollection Cases
		{
			get
			{
				if (this.cases == null)
					this.cases = new SwitchCaseCollection();
				return this.cases;
			}
		}

		#endregion

		#region IEquatable Members

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			ISwitchStatement other = obj as ISwitchStatement;
			if (other != null)
			{
				if (!this.Expression.Equals(other.Expression))
					return false;
				// Counts are compared first so the pairwise loop cannot run past the shorter list.
				if (this.Cases.Count != other.Cases.Count)
					return false;
				for (int index = 0; index < this.Cases.Count; index++)
				{
					if (!this.Cases[index].Equals(other.Cases[index]))
						return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				stringWriter.Write("switch (");
				// Write(object) writes the expression's ToString text.
				stringWriter.Write(this.Expression);
				stringWriter.Write(')');
				stringWriter.WriteLine();
				stringWriter.Write('{');
				stringWriter.WriteLine();
				for (int index = 0; index < this.Cases.Count; index++)
				{
					// Each case's text is split into lines so every line, not just the first, gets
					// the tab indent; a blank line follows each case.
					using (StringReader stringReader = new StringReader(this.Cases[index].ToString()))
					{
						while (stringReader.Peek() != -1)
							stringWriter.WriteLine("	" + stringReader.ReadLine());
					}
					stringWriter.WriteLine();
				}
				stringWriter.Write('}');
				stringWriter.WriteLine();
				return stringWriter.ToString();
			}
		}

		#endregion

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get { return this.expression.StartIlOffset; }
		}

		#endregion
	}
}
