/*
 * Holds the "into" part of a query: a new range variable and the query body that continues from
 * it. ToString prints "into", the variable and then the body, separated by single spaces. Equality
 * needs both the variable and the body to match, and the hash adds their hashes.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class QueryContinuation : IQueryContinuation
	{
		#region Variable

		private IVariableDeclaration variable;
		
		public IVariableDeclaration Variable
		{
			get { return this.variable; }
			set { this.variable = value; }
		}

		#endregion

		#region Body

		private IQueryBody body;
		
		public IQueryBody Body
		{
			get { return this.body; }
			set { this.body = value; }
		}

		#endregion

		#region IEquatable

		public override int GetHashCode()
		{
			// The sum of the two hashes keeps equal continuations hashing alike.
			return this.Variable.GetHashCode() + this.Body.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			
			IQueryContinuation other = obj as IQueryContinuation;
			if (other != null)
			{
				if (!this.Variable.Equals(other.Variable))
					return false;
				if (!this.Body.Equals(other.Body))
					return false;

				return true;
			}
			return false;
		}

		#endregion
		#region ToString

		public override string ToString()
		{
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				stringWriter.Write("into");
				stringWriter.Write(' ');
				stringWriter.Write(this.Variable.ToString());
				stringWriter.Write(' ');
				stringWriter.Write(this.Body.ToString());
				return stringWriter.ToString();
			}
		}

		#endregion
	}
}
