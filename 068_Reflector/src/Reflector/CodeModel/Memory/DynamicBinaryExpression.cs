/*
 * Holds a binary operation between two operand expressions together with a list of IL offsets that
 * were folded away and an optional array of compile-time type positions. Equality and hashing look
 * only at the operator and the two operands, so the elided offsets and type positions never affect
 * whether two nodes match. StartIlOffset derives the earliest known offset from the operands,
 * falling back to the base class. ToString prints a parenthesised infix form for debugging.
 */
using System;
using System.Collections;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
    /// <summary>
    /// Binary expression with operandtyping removed.
    /// </summary>
    public class DynamicBinaryExpression : Expression, IDynamicBinaryExpression
    {
        #region Variable Declarations
        /// <summary>
        /// Left and Right are dereferenced without null checks by StartIlOffset, Equals and
        /// ToString, so both must be set before those are used.
        /// </summary>
        private IExpression left;
        private IExpression right;
        private BinaryOperator operatorType;
        /// <summary>
        /// Stays null until assigned; the property hands out and stores this same array reference.
        /// </summary>
        private int[] compileTimeTypePositions;
        /// <summary>
        /// Boxed int offsets, created on the first AddElidedOffset call; null means none were
        /// recorded.
        /// </summary>
        private ArrayList m_ElidedOffsets;
        #endregion

        #region Overrides

        /// <summary>
        /// A conservative estimate as to the start offset of this expression.
        /// Base expressions may ask this of the property instead
        /// of looking at the il offset as not all
        /// nodes know about the il offset. (Removed nodes).
        /// </summary>
        public override int StartIlOffset
        {
            // Negative offsets count as unknown. Math.Min is non-negative only when both sides are
            // known, giving the earlier one: l=4, r=9 yields 4. If one side is unknown the other
            // is returned: l=12, r=-1 gives Min -1, so l=12 is chosen. With both unknown the
            // node's own base offset is used.
            get
            {
                int l = this.left.StartIlOffset;
                int r = this.right.StartIlOffset;

                int result = Math.Min(l, r);
                if (result >= 0) return result;
                if (l >= 0) return l;
                if (r >= 0) return r;

                return base.StartIlOffset;
            }
        }

        #endregion

        #region IDynamicBinaryExpression Members

        public IExpression Left
        {
            get { return this.left; }
            // The inequality test compares references and only skips a same-value assignment; the
            // setter has no other effect.
            set
            {
                if (this.left != value)
                {
                    this.left = value;
                }
            }
        }

        public IExpression Right
        {
            get { return this.right; }
            set
            {
                if (this.right != value)
                {
                    this.right = value;
                }
            }
        }

        public BinaryOperator Operator
        {
            get { return this.operatorType; }
            set
            {
                if (this.operatorType != value)
                {
                    this.operatorType = value;
                }
            }
        }

        /// <summary>
        /// Duplicates are kept and order of addition is preserved; the list is allocated here on
        /// first use.
        /// </summary>
        public void AddElidedOffset(int offset)
        {
            if (m_ElidedOffsets == null)
                m_ElidedOffsets = new ArrayList();
            m_ElidedOffsets.Add(offset);
        }
        
        /// <summary>
        /// A null source is ignored. The source's offsets are taken as an array snapshot before
        /// appending, so copying from this same node doubles its entries, e.g. [3,7] becomes
        /// [3,7,3,7], without looping endlessly.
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
        /// Returns a fresh array each call, empty when nothing was recorded, so callers may modify
        /// it without touching the stored list; ToArray(typeof(int)) unboxes each stored value.
        /// </summary>
        public int[] GetElidedOffsets()
        {
            if (m_ElidedOffsets == null)
                return new int[0];

            return (int[])m_ElidedOffsets.ToArray(typeof(int));
        }

        #region Overridden methods
        #region bool Equals(object)
        /// <summary>
        /// Operator is compared before the operands, and each operand comparison recurses through
        /// its own Equals, so matching walks both operand trees.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            IDynamicBinaryExpression binaryExpression = obj as IDynamicBinaryExpression;
            if (binaryExpression != null)
            {
                if (!this.Operator.Equals(binaryExpression.Operator))
                {
                    return false;
                }
                if (!this.Left.Equals(binaryExpression.Left))
                {
                    return false;
                }
                if (!this.Right.Equals(binaryExpression.Right))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion
        #region int GetHashCode()
        /// <summary>
        /// Only the operator feeds the hash, which is consistent with Equals since equal nodes
        /// share an operator; every addition node therefore gets the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Operator.GetHashCode();
        }
        #endregion
        #region string ToString()
        /// <summary>
        /// For operands a and b with Add the text is "(a + b)"; this node always wraps its output
        /// in parentheses.
        /// </summary>
        public override string ToString()
        {
            string text;
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write("(");
                writer.Write(this.Left.ToString());
                writer.Write(" ");
                switch (this.Operator)
                {
                    // Operators without a case below are written by their enum member name.
                    default:
                        {
                            writer.Write(this.Operator.ToString());
                            break;
                        }
                    case BinaryOperator.Add:
                        {
                            writer.Write("+");
                            break;
                        }
                    case BinaryOperator.Subtract:
                        {
                            writer.Write("-");
                            break;
                        }
                    case BinaryOperator.Multiply:
                        {
                            writer.Write("*");
                            break;
                        }
                    case BinaryOperator.Divide:
                        {
                            writer.Write("/");
                            break;
                        }
                    case BinaryOperator.Modulus:
                        {
                            writer.Write("%");
                            break;
                        }
                    case BinaryOperator.ShiftLeft:
                        {
                            writer.Write("<<");
                            break;
                        }
                    case BinaryOperator.ShiftRight:
                        {
                            writer.Write(">>");
                            break;
                        }
                    // Identity and value equality print the same symbol, so the text does not show
                    // which comparison was meant.
                    case BinaryOperator.IdentityEquality:
                    case BinaryOperator.ValueEquality:
                        {
                            writer.Write("==");
                            break;
                        }
                    case BinaryOperator.IdentityInequality:
                    case BinaryOperator.ValueInequality:
                        {
                            writer.Write("!=");
                            break;
                        }
                    case BinaryOperator.BitwiseOr:
                        {
                            writer.Write("|");
                            break;
                        }
                    case BinaryOperator.BitwiseAnd:
                        {
                            writer.Write("&");
                            break;
                        }
                    case BinaryOperator.BitwiseExclusiveOr:
                        {
                            writer.Write("^");
                            break;
                        }
                    case BinaryOperator.BooleanOr:
                        {
                            writer.Write("||");
                            break;
                        }
                    case BinaryOperator.BooleanAnd:
                        {
                            writer.Write("&&");
                            break;
                        }
                    case BinaryOperator.LessThan:
                        {
                            writer.Write("<");
                            break;
                        }
                    case BinaryOperator.LessThanOrEqual:
                        {
                            writer.Write("<=");
                            break;
                        }
                    case BinaryOperator.GreaterThan:
                        {
                            writer.Write(">");
                            break;
                        }
                    case BinaryOperator.GreaterThanOrEqual:
                        {
                            writer.Write(">=");
                            break;
                        }
                }
                writer.Write(" ");
                writer.Write(this.Right.ToString());
                writer.Write(")");
                text = writer.ToString();
            }
            return text;
        }
        #endregion
        #endregion

        /// <summary>
        /// Value indicating the constant argument positions that define the expression’s compile-type CLR program element.
        /// </summary>
        /// <value>The compile-time type positions.</value>
        public int[] CompileTimeTypePositions
        {
            get { return this.compileTimeTypePositions; }
            set { this.compileTimeTypePositions = value; }
        }

        #endregion
    }
}
