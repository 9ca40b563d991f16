/*
 * Statement node for a while loop made of a condition and a block body. Equality needs both parts
 * equal, and the hash adds the two hashes, wrapping on overflow in the default unchecked context.
 * ToString writes "while(cond)", a newline, then the body text. Both parts must be set before any
 * of these is called.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class WhileStatement : Statement, IWhileStatement
	{
		public IExpression Condition
		{
			get { return this.condition; }
			set { this.condition = value; }
		}

		public IBlockStatement Body
		{
			get { return this.body; }
			set { this.body = value; }
		}

		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			IWhileStatement statement = obj as IWhileStatement;
			if (statement != null)
			{
				if (!this.Condition.Equals(statement.Condition)) return false;
				if (!this.Body.Equals(statement.Body)) return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Condition.GetHashCode() + this.Body.GetHashCode();
		}

		public override string ToString()
		{
			string result;
			using (StringWriter stringWriter = new StringWriter())
			{
				stringWriter.Write("while(");
				stringWriter.Write(this.Condition.ToString());
				stringWriter.Write(")");
				stringWriter.WriteLine();
				stringWriter.Write(this.Body.ToString());
				result = stringWriter.ToString();
			}
			return result;
		}

		private IExpression condition;
		private IBlockStatement body;
	}
}
