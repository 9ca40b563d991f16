/*
 * Models a for loop with an optional initializer and increment, a condition and a body. Equals
 * treats initializer and increment as nullable, with null equal only to null, and calls Equals on
 * the condition and body directly. The hash uses only the body. ToString prints a C#-like header,
 * unwrapping expression statements so no inner semicolon or line break appears in the header.
 */
namespace Reflector.CodeModel.Memory
{
	using System.IO;

	public class ForStatement : Statement, IForStatement
	{
		private IStatement initializer = null;
		private IExpression condition = null;
		private IStatement increment = null;
		private IBlockStatement body = null;

		public IStatement Initializer
		{
			get
			{
				return this.initializer;
			}
			set
			{
				this.initializer = value;
			}
		}

		public IExpression Condition
		{
			get
			{
				return this.condition;
			}
			set
			{
				this.condition = value;
			}
		}

		public IStatement Increment
		{
			get
			{
				return this.increment;
			}
			set
			{
				this.increment = value;
			}
		}

		public IBlockStatement Body
		{
			get
			{
				return this.body;
			}
			set
			{
				this.body = value;
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IForStatement statement = obj as IForStatement;
			if (statement != null)
			{
				// A null initializer matches only another null one; otherwise the initializers'
				// own Equals decides. The increment follows the same rule below.
				if (this.Initializer != null)
				{
					if (!this.Initializer.Equals(statement.Initializer))
						return false;
				}
				else if (statement.Initializer != null)
				{
					return false;
				}

				if (!this.Condition.Equals(statement.Condition))
					return false;

				if (this.Increment != null)
				{
					if (!this.Increment.Equals(statement.Increment))
						return false;
				}
				else if (statement.Increment != null)
				{
					return false;
				}

				if (!this.Body.Equals(statement.Body))
					return false;

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Only the body is hashed, so loops that differ only in their headers share a hash.
			// This agrees with Equals, since equal loops have equal bodies.
			return this.Body.GetHashCode();
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter())
			{
				writer.Write("for (");

				// An expression statement's own ToString adds ";" and a line break, so only its
				// expression is written here, keeping headers like "for (i = 0; i < n; i++)" on
				// one line. Other statement kinds print their full ToString.
				IExpressionStatement initializer = this.Initializer as IExpressionStatement;
				if (initializer != null)
					writer.Write(initializer.Expression.ToString());
				else if (this.Initializer != null)
					writer.Write(this.Initializer.ToString());

				writer.Write("; ");
				// TextWriter.Write(object) writes nothing for null, so a missing condition leaves
				// the two semicolons adjacent, as in "for (; ; )".
				writer.Write(this.Condition);
				writer.Write("; ");

				IExpressionStatement increment = this.Increment as IExpressionStatement;
				if (increment != null)
					writer.Write(increment.Expression.ToString());
				else if (this.Increment != null)
					writer.Write(this.Increment.ToString());

				writer.Write(")");
				writer.WriteLine();
				// The body goes out through WriteLine(object), and the extra WriteLine that
				// follows leaves a blank line after the loop.
				writer.WriteLine(this.Body);
				writer.WriteLine();
				return writer.ToString();
			}
		}
	}
}
