/*
 * A typed list of resources over the non-generic ICollection, with index access, insertion,
 * removal and search typed to IResource.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IResourceCollection : ICollection
    {
        void Clear();
        void Add(IResource value);
        void AddRange(ICollection value);
        void Remove(IResource value);
        void Insert(int index, IResource value);
        void RemoveAt(int index);
        IResource this[int index]
        {
            get;
            set;
        }
        bool Contains(IResource value);
        int IndexOf(IResource value);
    }
}
