/*
 * Models a whole query: the leading from clause followed by its body, printed with one space
 * between them. Equality needs both parts to match, and the hash adds their hashes. The start IL
 * offset is the earlier of the expression's own offset and that of the from clause's source
 * expression.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class QueryExpression : Expression, IQueryExpression
	{
		#region From

		IFromClause from;

		public IFromClause From
		{
			get { return this.from; }
			set { this.from = value; }
		}

		#endregion

		#region Body

		IQueryBody body;

		public IQueryBody Body
		{
			get { return this.body; }
			set { this.body = value; }
		}

		#endregion

		#region IEquatable Members

		public override int GetHashCode()
		{
			return this.From.GetHashCode() + this.Body.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IQueryExpression other = obj as IQueryExpression;
			if (other != null)
			{
				if (!this.From.Equals(other.From))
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
				stringWriter.Write(this.From.ToString());
				stringWriter.Write(' ');
				stringWriter.Write(this.Body.ToString());
				return stringWriter.ToString();
			}
		}

		#endregion

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				int sourceOffset = base.StartIlOffset;
				int expressionOffset = this.from.Expression.StartIlOffset;

				// Picks the earliest known position, with negative meaning unknown. For example,
				// own -1 and source 8 give 8; own 12 and source 8 give 8; own 5 and source -1 give
				// 5.
				if (sourceOffset < 0 || (expressionOffset >= 0 && expressionOffset < sourceOffset))
					sourceOffset = expressionOffset;

				return sourceOffset;
			}
		}

		#endregion
	}
}
