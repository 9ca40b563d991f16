/*
 * A typed list of expression and direction pairs over the non-generic ICollection. IOrderClause
 * exposes one as its get-only ExpressionAndDirections list, and AddRange takes an untyped
 * ICollection rather than IExpressionAndDirection items.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IExpressionAndDirectionCollection : ICollection
    {
        void Clear();
        void Add(IExpressionAndDirection value);
        void AddRange(ICollection value);
        void Remove(IExpressionAndDirection value);
        void Insert(int index, IExpressionAndDirection value);
        void RemoveAt(int index);
        IExpressionAndDirection this[int index]
        {
            get;
            set;
        }
        bool Contains(IExpressionAndDirection value);
        int IndexOf(IExpressionAndDirection value);
    }
}
