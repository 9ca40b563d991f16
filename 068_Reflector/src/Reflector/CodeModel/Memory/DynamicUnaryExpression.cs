/*
 * Applies a unary operator to one operand expression and records elided IL offsets and
 * compile-time type positions alongside. Equality and hashing consider only the operator and
 * operand, ToString prints a parenthesised prefix or postfix form, and StartIlOffset takes the
 * operand's known offset before falling back to the node's own.
 */
using System;
using System.Collections;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
    /// <summary>
    /// Unary expression with operand typing removed.
    /// </summary>
    public class DynamicUnaryExpression : Expression, IDynamicUnaryExpression
    {
        #region Variable Declarations
        /// <summary>
        /// Must be non-null before Equals, ToString or StartIlOffset are used, as each dereferences
        /// it.
        /// </summary>
        private IExpression expression;
        private UnaryOperator operatorType;
        private int[] compileTimeTypePositions;
        private ArrayList m_ElidedOffsets;
        #endregion

        #region IDynamicUnaryExpression Members

        public IExpression Expression
        {
            get { return expression; }
            set	{ expression = value; }
        }

        public UnaryOperator Operator
        {
            get { return operatorType; }
            set	{ operatorType = value; }
        }

        #endregion

        #region Overridden Methods
        #region override bool Equals(object)

        /// <summary>
        /// Any IDynamicUnaryExpression implementation can match; the operator is compared first,
        /// then the operand recursively through its Equals. Elided offsets and type positions are
        /// not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            IDynamicUnaryExpression unaryExpression = obj as IDynamicUnaryExpression;
            if (unaryExpression != null)
            {
                if (!Operator.Equals(unaryExpression.Operator))
                {
                    return false;
                }
                if (!this.Expression.Equals(unaryExpression.Expression))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        #endregion

        #region IElidedOffsetInfo Members

        /// <summary>
        /// The list is created on first use; repeated offsets are stored again rather than merged.
        /// </summary>
        public void AddElidedOffset(int offset)
        {
            if (m_ElidedOffsets == null)
                m_ElidedOffsets = new ArrayList();
            m_ElidedOffsets.Add(offset);
        }

        /// <summary>
        /// A null source is ignored. The snapshot array from GetElidedOffsets means copying from
        /// this same node doubles its entries instead of looping.
        /// </summary>
        public void CopyElidedOffsets(IElidedOffsetInfo from)
        {
            if (from != null)
            {
                int[] copyList = from.GetElidedOffsets();
                for (int index = 0; index < copyList.Length; index++)
                {
                    int offset = copyList[index];
                    AddElidedOffset(offset);
                }
            }
        }

        /// <summary>
        /// Builds a new int array each call, empty when nothing was recorded.
        /// </summary>
        public int[] GetElidedOffsets()
        {
            if (m_ElidedOffsets == null)
                return new int[0];

            return (int[])m_ElidedOffsets.ToArray(typeof(int));
        }

        #endregion

        #region override int GetHashCode()

        /// <summary>
        /// Only the operator feeds the hash, so all negations share one hash; this stays consistent
        /// with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Operator.GetHashCode();
        }

        #endregion

        #region override string ToString()

        public override string ToString()
        {
            string text;
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write("(");
                // Prefix operators put the symbol before the operand and the post forms put it
                // after: for operand x, PreIncrement gives "(++x)", PostIncrement "(x++)" and
                // Negate "(-x)".
                switch (Operator)
                {
                    case UnaryOperator.Negate:
                        writer.Write("-");
                        writer.Write(this.Expression.ToString());
                        break;
                    case UnaryOperator.BooleanNot:
                        writer.Write("!");
                        writer.Write(this.Expression.ToString());
                        break;
                    case UnaryOperator.BitwiseNot:
                        writer.Write("~");
                        writer.Write(this.Expression.ToString());
                        break;
                    case UnaryOperator.PreIncrement:
                        writer.Write("++");
                        writer.Write(this.Expression.ToString());
                        break;
                    case UnaryOperator.PreDecrement:
                        writer.Write("--");
                        writer.Write(this.Expression.ToString());
                        break;
                    case UnaryOperator.PostIncrement:
                        writer.Write(this.Expression.ToString());
                        writer.Write("++");
                        break;
                    case UnaryOperator.PostDecrement:
                        writer.Write(this.Expression.ToString());
                        writer.Write("--");
                        break;
                }
                writer.Write(")");
                text = writer.ToString();
            }
            return text;
        }
        #endregion

        #region override int StartIlOffset

        /// <summary>
        /// A conservative estimate as to the start offset of this expression.
        /// Base expressions may ask this of the property instead
        /// of looking at the il offset as not all
        /// nodes know about the il offset. (Removed nodes).
        /// </summary>
        public override int StartIlOffset
        {
            // Negative offsets count as unknown: operand offset 6 returns 6, operand offset -1
            // falls back to the base value.
            get
            {
                int offset = this.expression.StartIlOffset;
                if (offset >= 0)
                    return offset;

                return base.StartIlOffset;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Value indicating the constant argument positions that define the expression’s compile-type CLR program element.
        /// </summary>
        /// <value>The compile-time type positions.</value>
        public int[] CompileTimeTypePositions
        {
            // Returns and stores the same array reference; null until assigned.
            get { return this.compileTimeTypePositions; }
            set { this.compileTimeTypePositions = value; }
        }
    }
}
