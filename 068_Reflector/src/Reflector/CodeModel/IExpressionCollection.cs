/*
 * A typed list of expressions over the non-generic ICollection. Many expression nodes here expose
 * it get-only for their arguments, indices and block contents.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IExpressionCollection : ICollection
    {
        void Clear();
        void Add(IExpression value);
        void AddRange(ICollection value);
        void Remove(IExpression value);
        void Insert(int index, IExpression value);
        void RemoveAt(int index);
        IExpression this[int index]
        {
            get;
            set;
        }
        bool Contains(IExpression value);
        int IndexOf(IExpression value);
    }
}
