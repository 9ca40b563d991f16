using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IUnaryExpression : IExpression, IHasIlOffset
    {
        IExpression Expression
        {
            get;
            set;
        }
        UnaryOperator Operator
        {
            get;
            set;
        }
        void AddElidedOffset(int offset);
        void CopyElidedOffsets(IElidedOffsetInfo from);
        int[] GetElidedOffsets();
    }
}
