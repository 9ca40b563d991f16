/*
 * An expression node that wraps a single inner expression. Equality and hashing go through that
 * inner expression, which must be set.
 */
using System;
using System.Xml.Serialization;

namespace Reflector.CodeModel.Memory
{
    public class TypedReferenceCreateExpression : Expression, ITypedReferenceCreateExpression
    {
        private IExpression expression;

        public IExpression Expression
        {
            get { return this.expression; }
            set { this.expression = value; }
        }

        public override bool Equals(object obj) 
        {
            if (this == obj)
                return true;

            ITypedReferenceCreateExpression expression = obj as ITypedReferenceCreateExpression;
            if (expression != null)
                return this.Expression.Equals(expression.Expression);

            return false;
        }

        public override int GetHashCode()
        {
            return this.Expression.GetHashCode();
        }

		public override int StartIlOffset
		{
			get
			{
				int start = base.StartIlOffset;
			
				int expressionStart = this.expression.StartIlOffset;
				// && binds tighter than ||, so the inner offset is taken when the base is unknown,
				// even if the inner one is -1 too, or when the inner one is known and smaller; for
				// example, base 20 and inner 8 give 8.
				if (start < 0 || expressionStart >= 0 && expressionStart < start)
					start = expressionStart;

				return start;
			}
		}
	}
}
