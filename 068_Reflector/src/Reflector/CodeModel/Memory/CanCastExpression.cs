/*
 * An expression node that pairs an operand with a target type for a type test. Equality requires
 * both the type and the operand to match, while the hash uses only the operand, which stays
 * consistent with that rule. ToString prints (operand can Type). StartIlOffset prefers the
 * operand's offset and falls back to the node's own when the operand's offset is negative, so the
 * operand must be set before it is read.
 */
using System;

namespace Reflector.CodeModel.Memory
{
    public class CanCastExpression : Expression, ICanCastExpression
    {
        private IType targetType;
        private IExpression expression;

        public IType TargetType
        {
            get { return this.targetType; }
            set { this.targetType = value; }
        }
        public IExpression Expression
        {
            get { return this.expression; }
            set { this.expression = value; }
        }
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            ICanCastExpression cast = obj as ICanCastExpression;
            if (cast != null)
            {
                if (!this.TargetType.Equals(cast.TargetType))
                    return false;
                if (!this.Expression.Equals(cast.Expression))
                    return false;
                return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            return this.Expression.GetHashCode();
        }
        public override string ToString()
        {
            return "(" + this.Expression.ToString() + " can " + this.TargetType.ToString() + ")";
        }
        public override int StartIlOffset
        {
            get
            {
                int result = expression.StartIlOffset;
                if (result >= 0)
                    return result;
                return base.StartIlOffset;
            }
        }
    }
}
