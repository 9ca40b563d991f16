/*
 * A typed list of exception handlers over the non-generic ICollection, which IMethodBody exposes
 * get-only. Its indexer and methods are typed to IExceptionHandler, but AddRange takes an untyped
 * ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IExceptionHandlerCollection : ICollection
    {
        void Clear();
        void Add(IExceptionHandler value);
        void AddRange(ICollection values);
        void Remove(IExceptionHandler value);
        void Insert(int index, IExceptionHandler value);
        void RemoveAt(int index);
        IExceptionHandler this[int index]
        {
            get;
            set;
        }
        bool Contains(IExceptionHandler value);
        int IndexOf(IExceptionHandler value);
    }
}
