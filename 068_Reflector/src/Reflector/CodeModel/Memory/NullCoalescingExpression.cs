/*
 * Models a `condition ?? expression` node in an expression tree. Equality compares both operands
 * and the hash is the sum of their hashes. ToString prints the pair in parentheses, with `<?>` in
 * place of a missing right operand. StartIlOffset reports the earliest non-negative IL offset
 * among the node itself and its two operands, treating negative offsets as unknown.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class NullCoalescingExpression : Expression, INullCoalescingExpression, IExpression, IHasIlOffset
    {
        private IExpression condition;
        private IExpression expression;

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            INullCoalescingExpression expression = obj as INullCoalescingExpression;
            if (expression != null)
            {
                if (!this.Condition.Equals(expression.Condition))
                {
                    return false;
                }
                if (!this.Expression.Equals(expression.Expression))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Summing the operand hashes means swapping the two operands gives the same hash. Only the
        /// Equals check tells those apart.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.Expression.GetHashCode() + this.Condition.GetHashCode());
        }

        public override string ToString()
        {
            string str;
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write("(");
                writer.Write(this.Condition.ToString());
                writer.Write(" ?? ");
                writer.Write((this.Expression == null) ? "<?>" : this.Expression.ToString());
                writer.Write(")");
                str = writer.ToString();
            }
            return str;
        }

        /// <summary>
        /// Both operand fields are read directly, so both must be set. A candidate replaces the
        /// running value when the running value is negative, or when the candidate is non-negative
        /// and smaller. Example: base -1, condition 12 and expression 8 give 12 after the first
        /// test, then 8. While the running value is still negative, even a negative candidate
        /// replaces it, so if every offset is unknown the result is the expression's offset.
        /// </summary>
        public override int StartIlOffset
        {
            get
            {
                int startIlOffset = base.StartIlOffset;
                int conditionOffset = this.condition.StartIlOffset;
                int expressionOffset = this.expression.StartIlOffset;
                if ((startIlOffset < 0) || ((conditionOffset >= 0) && (conditionOffset < startIlOffset)))
                {
                    startIlOffset = conditionOffset;
                }
                if ((startIlOffset < 0) || ((expressionOffset >= 0) && (expressionOffset < startIlOffset)))
                {
                    startIlOffset = expressionOffset;
                }
                return startIlOffset;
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
                if (this.condition != value)
                {
                    this.condition = value;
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
    }
}
