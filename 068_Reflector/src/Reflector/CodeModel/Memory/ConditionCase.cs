/*
 * Pairs a case condition with a block body. Equality needs both to match, and the hash uses only
 * the body, which is consistent with that rule. ToString writes case, the condition's text and a
 * colon, then a line break, then the body's own text. Both parts must be set before Equals,
 * GetHashCode or ToString is called.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
    public class ConditionCase : IConditionCase
    {
        private IExpression condition;
        private IBlockStatement body;

        public IExpression Condition
        {
            get { return this.condition; }
            set { this.condition = value; }
        }
        public IBlockStatement Body
        {
            get { return this.body; }
            set { this.body = value; }
        }
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            IConditionCase conditionCase = obj as IConditionCase;
            if (conditionCase != null)
            {
                if (!this.Condition.Equals(conditionCase.Condition))
                    return false;
                if (!this.Body.Equals(conditionCase.Body))
                    return false;
                return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            return this.Body.GetHashCode();
        }
        public override string ToString()
        {
            string result;
            using (StringWriter writer = new StringWriter())
            {
                writer.Write("case ");
                writer.Write(this.Condition.ToString());
                writer.Write(":");
                writer.WriteLine();
                writer.Write(this.Body.ToString());
                result = writer.ToString();
            }
            return result;
        }
    }
}
