/*
 * An expression node for converting an operand to a target type, carrying the same kind of extra
 * IL offset list as the binary node. Equality compares the target type and then the operand and
 * ignores the recorded offsets; the hash uses only the operand, which stays consistent with that
 * equality. ToString prints ((Type)operand). StartIlOffset is the operand's offset when it is
 * non-negative, otherwise the node's own.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Memory
{
    public class CastExpression : Expression, ICastExpression, IElidedOffsetInfo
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

        /// <summary>
        /// Allocated lazily by AddElidedOffset; until then GetElidedOffsets returns an empty array.
        /// </summary>
        private ArrayList m_ElidedOffsets;
        public void AddElidedOffset(int offset)
        {
            if (null == m_ElidedOffsets)
                m_ElidedOffsets = new ArrayList();
            m_ElidedOffsets.Add(offset);
        }
        /// <summary>
        /// Appends the source's offsets in order and keeps duplicates; a null source is ignored.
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
        public int[] GetElidedOffsets()
        {
            if (null == m_ElidedOffsets)
                return new int[0];
            else
                return (int[])m_ElidedOffsets.ToArray(typeof(int));
        }

        /// <summary>
        /// Matches any ICastExpression, so a node of another class with the same type and operand
        /// counts as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            ICastExpression cast = obj as ICastExpression;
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
            return "((" + this.TargetType.ToString() + ")" + this.Expression.ToString() + ")";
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
