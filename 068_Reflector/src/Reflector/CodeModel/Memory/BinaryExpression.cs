/*
 * An in-memory node for a two-operand expression. It stores a left operand, a right operand and an
 * operator, plus a list of extra IL offsets recorded on the node. StartIlOffset merges the two
 * operands' start offsets and treats negative values as absent. Equality is structural over the
 * operator and both operands, while the hash uses only the operator, so structurally equal nodes
 * always hash alike. ToString renders a fully parenthesized infix form by calling each operand's
 * own ToString.
 */
using System;
using System.IO;
using System.Collections;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
    public class BinaryExpression : Expression, IBinaryExpression, IElidedOffsetInfo
    {
        private IExpression left;
        private IExpression right;
        private BinaryOperator operatorType;

        /// <summary>
        /// Picks the smaller non-negative start offset of the two operands and falls back to the
        /// node's own offset only when both are negative. Example: left 12 and right -1 give a Min
        /// of -1, so the left check returns 12; left 5 and right 9 return 5.
        /// </summary>
        public override int StartIlOffset
        {
            get
            {
                int left = this.left.StartIlOffset;
                int right = this.right.StartIlOffset;
                int ofs = Math.Min(left, right);
                if (ofs >= 0)
                    return ofs;
                if (left >= 0)
                    return left;
                if (right >= 0)
                    return right;
                return base.StartIlOffset;
            }
        }

        public IExpression Left
        {
            get { return this.left; }
            set { if (this.left != value) this.left = value; }
        }

        public IExpression Right
        {
            get { return this.right; }
            set { if (this.right != value) this.right = value; }
        }

        public BinaryOperator Operator
        {
            get { return this.operatorType; }
            set { if (this.operatorType != value) this.operatorType = value; }
        }

        /// <summary>
        /// Created on the first AddElidedOffset call, so a node that never records an offset
        /// carries no list; values are stored boxed.
        /// </summary>
        private ArrayList m_ElidedOffsets;
        public void AddElidedOffset(int offset)
        {
            if (null == m_ElidedOffsets)
                m_ElidedOffsets = new ArrayList();
            m_ElidedOffsets.Add(offset);
        }
        /// <summary>
        /// Appends every offset of the source after any offsets already held. Duplicates are kept,
        /// and a null source does nothing.
        /// </summary>
        public void CopyElidedOffsets(IElidedOffsetInfo from)
        {
            if (from != null)
            {
                int[] offsets = from.GetElidedOffsets();
                for (int i = 0; i < offsets.Length; ++i)
                {
                    int offset = offsets[i];
                    AddElidedOffset(offset);
                }
            }
        }
        /// <summary>
        /// Returns a fresh array on each call. It is empty when nothing was recorded; otherwise it
        /// holds the offsets in insertion order, converted back to int.
        /// </summary>
        public int[] GetElidedOffsets()
        {
            if (null == m_ElidedOffsets)
                return new int[0];
            else
                return (int[])m_ElidedOffsets.ToArray(typeof(int));
        }
        /// <summary>
        /// Matches any IBinaryExpression, not only this class. Recorded elided offsets play no part
        /// in equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            IBinaryExpression binary = obj as IBinaryExpression;
            if (binary != null)
            {
                if (!this.Operator.Equals(binary.Operator))
                    return false;
                if (!this.Left.Equals(binary.Left))
                    return false;
                if (!this.Right.Equals(binary.Right))
                    return false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Hashing only the operator stays consistent with Equals, because equal nodes must share
        /// an operator, at the cost of many collisions.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Operator.GetHashCode();
        }
        public override string ToString()
        {
            string result;
            // Example: with operator Add and operands that print a and b, the result is (a + b).
            using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                writer.Write("(");
                writer.Write(this.Left.ToString());
                writer.Write(" ");
                // Any operator value without a case below is written using its enum name.
                switch (this.Operator)
                {
                    case BinaryOperator.Add : writer.Write("+"); break;
                    case BinaryOperator.Subtract : writer.Write("-"); break;
                    case BinaryOperator.Multiply : writer.Write("*"); break;
                    case BinaryOperator.Divide : writer.Write("/"); break;
                    case BinaryOperator.Modulus : writer.Write("%"); break;
                    case BinaryOperator.ShiftLeft : writer.Write("<<"); break;
                    case BinaryOperator.ShiftRight : writer.Write(">>"); break;

                    // Identity and value comparisons print the same symbol, so the text cannot
                    // tell them apart, although Equals still can.
                    case BinaryOperator.IdentityEquality : 
                    case BinaryOperator.ValueEquality : writer.Write("=="); break;

                    case BinaryOperator.IdentityInequality : 
                    case BinaryOperator.ValueInequality : writer.Write("!="); break;

                    case BinaryOperator.BitwiseOr : writer.Write("|"); break;
                    case BinaryOperator.BitwiseAnd : writer.Write("&"); break;
                    case BinaryOperator.BitwiseExclusiveOr : writer.Write("^"); break;
                    case BinaryOperator.BooleanOr : writer.Write("||"); break;
                    case BinaryOperator.BooleanAnd : writer.Write("&&"); break;
                    case BinaryOperator.LessThan : writer.Write("<"); break;
                    case BinaryOperator.LessThanOrEqual : writer.Write("<="); break;
                    case BinaryOperator.GreaterThan : writer.Write(">"); break;
                    case BinaryOperator.GreaterThanOrEqual : writer.Write(">="); break;
                    default : writer.Write(this.Operator.ToString()); break;
                }
                writer.Write(" ");
                writer.Write(this.Right.ToString());
                writer.Write(")");
                result = writer.ToString();
            }
            return result;
        }
    }
}
