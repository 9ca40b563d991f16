/*
 * An in-memory node for an ordered list of expressions. The list is created on first access, so
 * reading a node that was never filled yields an empty list. Equality compares the elements one by
 * one in order, the hash combines them in the same order, and ToString prints them comma-separated
 * inside new( ). StartIlOffset takes the smallest non-negative offset across the node and its
 * elements.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
    public class BlockExpression : Expression, IBlockExpression
    {
        private IExpressionCollection expressions;

        public IExpressionCollection Expressions
        {
            get
            {
                if (this.expressions == null)
                    this.expressions = new ExpressionCollection();
                return this.expressions;
            }
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            IBlockExpression block = obj as IBlockExpression;
            if (block != null)
            {
                if (this.Expressions.Count != block.Expressions.Count)
                    return false;
                for (int i = 0; i < this.Expressions.Count; ++i)
                    if (!this.Expressions[i].Equals(block.Expressions[i]))
                        return false;
                return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Combines the hashes of the contained expressions, in order, matching Equals.
            int hash = this.Expressions.Count;
            // Example: two elements that hash to 7 and 9 give (2 * 31 + 7) * 31 + 9 = 2148. The
            // unchecked context lets large products wrap instead of throwing in checked builds.
            for (int i = 0; i < this.Expressions.Count; ++i)
                hash = unchecked(hash * 31 + this.Expressions[i].GetHashCode());
            return hash;
        }
        public override string ToString()
        {
            string result;
            using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                // Example: elements that print x and 1 produce new(x, 1); an empty list produces
                // new().
                writer.Write("new(");
                for (int i = 0; i < this.Expressions.Count; ++i)
                {
                    if (i > 0)
                        writer.Write(", ");
                    writer.Write(this.Expressions[i].ToString());
                }
                writer.Write(")");
                result = writer.ToString();
            }
            return result;
        }
        public override int StartIlOffset
        {
            get
            {
                // Starts from the node's own offset and lowers it to any smaller non-negative
                // child offset; a negative start is replaced by the first non-negative child.
                // Example: own offset -1 with children 6 and 3 gives 3.
                int result = base.StartIlOffset;
                foreach (IExpression expr in Expressions)
                {
                    int ofs = expr.StartIlOffset;
                    if (ofs >= 0 && (result < 0 || ofs < result))
                    {
                        result = ofs;
                    }
                }
                return result;
            }
        }
    }
}
