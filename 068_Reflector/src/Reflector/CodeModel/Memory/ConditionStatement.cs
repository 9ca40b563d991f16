/*
 * A statement node for an if with an optional else, where each branch is a block. Equality
 * compares the condition and the then-block directly and uses object.Equals for the else block.
 * The hash takes only the condition.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
    /// <summary>
    /// Equals accepts a null Else on either side. ToString skips an else that is null or empty.
    /// </summary>
    public class ConditionStatement : Statement, IConditionStatement
    {
        private IExpression condition;
        private IBlockStatement thenBlock;
        private IBlockStatement elseBlock;

        public IExpression Condition
        {
            get { return this.condition; }
            set { if (this.condition != value) this.condition = value; }
        }
        public IBlockStatement Then
        {
            get { return this.thenBlock; }
            set { if (this.thenBlock != value) this.thenBlock = value; }
        }
        public IBlockStatement Else
        {
            get { return this.elseBlock; }
            set { if (this.elseBlock != value) this.elseBlock = value; }
        }
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            IConditionStatement other = obj as IConditionStatement;
            if (other != null)
            {
                if (!this.Condition.Equals(other.Condition))
                    return false;
                if (!this.Then.Equals(other.Then))
                    return false;
                // object.Equals returns true for two nulls and false when only one side is null,
                // and calls Else.Equals only when both sides are set.
                if (!object.Equals(this.Else, other.Else))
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
                writer.Write("if(");
                // TextWriter.Write(object) writes the object's ToString, and nothing for null.
                writer.Write(this.Condition);
                writer.Write(")");
                writer.WriteLine();
                writer.Write(this.Then);
                // An else block with no statements prints nothing, so the text matches an if
                // without an else. Example: if(x), a line break and the then-block text, followed
                // by else and its block only when that block holds at least one statement.
                if (this.Else != null && this.Else.Statements.Count > 0)
                {
                    writer.Write("else");
                    writer.WriteLine();
                    writer.Write(this.Else);
                }
                result = writer.ToString();
            }
            return result;
        }
    }
}
