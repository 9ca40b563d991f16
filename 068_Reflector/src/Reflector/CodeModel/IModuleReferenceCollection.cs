/*
 * A typed list of module references over the non-generic ICollection, which IModule exposes
 * get-only. Its methods take IModuleReference, except AddRange, which takes any ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IModuleReferenceCollection : ICollection
    {
        void Clear();
        void Add(IModuleReference value);
        void AddRange(ICollection value);
        void Remove(IModuleReference value);
        void Insert(int index, IModuleReference value);
        void RemoveAt(int index);
        IModuleReference this[int index]
        {
            get;
            set;
        }
        bool Contains(IModuleReference value);
        int IndexOf(IModuleReference value);
    }
}
