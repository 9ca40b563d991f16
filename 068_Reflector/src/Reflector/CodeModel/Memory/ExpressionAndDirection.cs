/*
 * Represents one ordering key: an expression paired with a sort direction. Equals and GetHashCode
 * combine both parts, and ToString adds " DESC" only for a descending direction.
 */
using System;
using System.IO;
using System.Globalization;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
	internal class ExpressionAndDirection : IExpressionAndDirection
	{
		private IExpression expression;
		private OrderDirection direction;

		public IExpression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}

		public OrderDirection Direction
		{
			get { return this.direction; }
			set { this.direction = value; }
		}

        #region Object Overrides

        public override int GetHashCode()
        {
            // Sums the two hash codes, so pairs that are equal under Equals get equal hashes.
            return this.Expression.GetHashCode() + this.Direction.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Reference shortcut before comparing members.
            if (this == obj) return true;
            // Accepts any IExpressionAndDirection implementation, not only this class.
            IExpressionAndDirection other = obj as IExpressionAndDirection;
            if (other != null)
            {
                if (!this.Expression.Equals(other.Expression)) return false;
                if (!this.Direction.Equals(other.Direction)) return false;
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write(this.Expression.ToString());
                // Any other direction adds nothing, e.g. "x" versus "x DESC".
                if (this.Direction == OrderDirection.Descending)
                {
                    writer.Write(" DESC");
                }
                return writer.ToString();
            }
        }

        #endregion // Object Overrides
    }
}
