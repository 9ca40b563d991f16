/*
 * A typed, index-based list of assembly references built on the non-generic ICollection. Callers
 * add, insert, remove, search and index items as IAssemblyReference, but AddRange takes an untyped
 * ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IAssemblyReferenceCollection : ICollection
    {
        void Clear();
        void Add(IAssemblyReference value);
        void AddRange(ICollection value);
        void Remove(IAssemblyReference value);
        void Insert(int index, IAssemblyReference value);
        void RemoveAt(int index);
        IAssemblyReference this[int index]
        {
            get;
            set;
        }
        bool Contains(IAssemblyReference value);
        int IndexOf(IAssemblyReference value);
    }
}
