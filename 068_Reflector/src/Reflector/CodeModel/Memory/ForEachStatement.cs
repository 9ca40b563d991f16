/*
 * Models a foreach loop with a loop variable, a source expression and a block body, plus an offset
 * fixed at construction. Equality compares variable, expression and body in turn, and the hash is
 * their summed hashes. ToString prints "foreach (variable in expression)", a line break and then
 * the body, with no trailing line break of its own.
 */
namespace Reflector.CodeModel.Memory
{
	using System.Globalization;
	using System.IO;

	public class ForEachStatement : Statement, IForEachStatement
	{
		private IVariableDeclaration variable = null;
		private IExpression expression = null;
		private IBlockStatement body = null;

		/// <summary>
		/// Set only by the constructor and exposed without a setter, so it stays fixed for the
		/// object's lifetime.
		/// </summary>
		private int m_NextOffset;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ForEachStatement(int nextOffset)
		{
			// This is the only constructor, so every instance must be created with an offset.
			m_NextOffset = nextOffset;
		}

		public int NextOffset
		{
			get
			{
				return m_NextOffset;
			}
		}

		public IVariableDeclaration Variable
		{
			get
			{
				return this.variable;
			}
			set
			{
				if (this.variable != value)
				{
					this.variable = value;
				}
			}
		}

		public IExpression Expression
		{
			get
			{
				return this.expression;
			}
			set
			{
				if (this.expression != value)
				{
					this.expression = value;
				}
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
				if (this.body != value)
				{
					this.body = value;
				}
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IForEachStatement statement = obj as IForEachStatement;
			if (statement != null)
			{
				if (!this.Variable.Equals(statement.Variable))
					return false;

				if (!this.Expression.Equals(statement.Expression))
					return false;

				if (!this.Body.Equals(statement.Body))
					return false;

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Summing the three hashes keeps the hash consistent with Equals, which compares the
			// same three parts.
			return this.Variable.GetHashCode() + this.Expression.GetHashCode() + this.Body.GetHashCode();
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("foreach (");
				writer.Write(this.Variable.ToString());
				writer.Write(" in ");
				writer.Write(this.Expression.ToString());
				writer.Write(")");
				writer.WriteLine();
				// Unlike the fixed statement, no line break follows the body, so any ending comes
				// from the body's own ToString.
				writer.Write(this.Body.ToString());
				return writer.ToString();
			}
		}
	}
}
