/*
 * Query where clause holding one filter expression. Equality and hash come from that expression,
 * and ToString prefixes it with "where ". The expression must be set before any of these is
 * called.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class WhereClause : IWhereClause
	{
		
		public IExpression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			IWhereClause clause = obj as IWhereClause;
			if (clause != null)
			{
				if (!this.Expression.Equals(clause.Expression)) return false;
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			string result;
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				stringWriter.Write("where ");
				stringWriter.Write(this.Expression.ToString());
				result = stringWriter.ToString();
			}
			return result;
		}
		
		private IExpression expression;
		
	}
}
