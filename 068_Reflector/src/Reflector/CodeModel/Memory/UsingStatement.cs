/*
 * Statement node for a using block made of a resource expression and a body block. Both must be
 * set before Equals, GetHashCode or ToString is called. Equality requires both parts to be equal.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class UsingStatement : Statement, IUsingStatement
	{
		public IExpression Expression
		{
			get { return this.expression; }
			set 
			{ 
				if (this.expression != value)
					this.expression = value;
			}
		}

		public IBlockStatement Body
		{
			get { return this.body; }
			set 
			{ 
				if (this.body != value)
					this.body = value;
			}
		}
	
		public override bool Equals(object obj)
		{

			if (this == obj) return true;

			IUsingStatement statement = obj as IUsingStatement;
			if (statement != null)
			{
				if (!this.Expression.Equals(statement.Expression)) return false;
				if (!this.Body.Equals(statement.Body)) return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// The two hashes are summed. In the default unchecked context the sum wraps on
			// overflow instead of throwing.
			return this.Expression.GetHashCode() + this.Body.GetHashCode();
		}
	
		/// <summary>
		/// Writes "using(", the expression, ")" and a newline, then the body text and a final
		/// newline.
		/// </summary>
		public override string ToString()
		{
			string result;
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				stringWriter.Write("using(");
				stringWriter.Write(this.Expression.ToString());
				stringWriter.Write(")");
				stringWriter.WriteLine();
				stringWriter.Write(this.Body.ToString());
				stringWriter.WriteLine();
				result = stringWriter.ToString();
			}
			return result;
		}

		private IExpression expression;
		private IBlockStatement body;
	}
}
