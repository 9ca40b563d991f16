/*
 * A typed list of method references over the non-generic ICollection, which IMethodDeclaration
 * exposes get-only as Overrides. AddRange takes an untyped ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IMethodReferenceCollection : ICollection
    {
        void Clear();
        void Add(IMethodReference value);
        void AddRange(ICollection value);
        void Remove(IMethodReference value);
        void Insert(int index, IMethodReference value);
        void RemoveAt(int index);
        IMethodReference this[int index]
        {
            get;
            set;
        }
        bool Contains(IMethodReference value);
        int IndexOf(IMethodReference value);
    }
}
