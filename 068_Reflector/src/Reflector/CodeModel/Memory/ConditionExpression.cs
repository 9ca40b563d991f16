/*
 * An expression node for a three-way choice made of a condition, a then value and an else value.
 * StartIlOffset reports the smallest non-negative offset among the node and its three parts, and
 * it needs all three parts set. Equality compares all three parts and the hash uses the condition.
 * ToString prints (condition ? then : else) and substitutes <null> for a missing branch.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
    public class ConditionExpression : Expression, IConditionExpression
    {
        private IExpression condition;
        private IExpression thenExpression;
        private IExpression elseExpression;

        public override int StartIlOffset
        {
            get
            {
                // Each part lowers the result only when its offset is non-negative and either
                // smaller than the current result or the first valid one found. Example: own
                // offset -1, condition 10, then 4 and else -1 move the result from -1 to 10 and
                // then to 4.
                int result = base.StartIlOffset;

                int condOfs = condition.StartIlOffset;
                if (condOfs >= 0)
                    if (result < 0 || condOfs < result)
                        result = condOfs;

                int thenOfs = thenExpression.StartIlOffset;
                if (thenOfs >= 0)
                    if (result < 0 || thenOfs < result)
                        result = thenOfs;

                int elseOfs = elseExpression.StartIlOffset;
                if (elseOfs >= 0)
                    if (result < 0 || elseOfs < result)
                        result = elseOfs;

                return result;
            }
        }

        public IExpression Condition
        {
            get { return this.condition; }
            set { if (this.condition != value) this.condition = value; }
        }
        public IExpression Then
        {
            get { return this.thenExpression; }
            set { if (this.thenExpression != value) this.thenExpression = value; }
        }
        public IExpression Else
        {
            get { return this.elseExpression; }
            set { if (this.elseExpression != value) this.elseExpression = value; }
        }
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            IConditionExpression condition = obj as IConditionExpression;
            if (condition != null)
            {
                if (!this.Condition.Equals(condition.Condition))
                    return false;
                if (!this.Then.Equals(condition.Then))
                    return false;
                if (!this.Else.Equals(condition.Else))
                    return false;
                return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            return this.Condition.GetHashCode();
        }
        public override string ToString()
        {
            string result;
            using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                writer.Write("(");
                writer.Write(this.Condition.ToString());
                writer.Write(" ? ");
                writer.Write(this.Then == null ? "<null>" : this.Then.ToString());
                writer.Write(" : ");
                writer.Write(this.Else == null ? "<null>" : this.Else.ToString());
                writer.Write(")");
                result = writer.ToString();
            }
            return result;
        }
    }
}
