/*
 * A typed list of custom attributes over the non-generic ICollection. The indexer, Add, Insert,
 * Remove, Contains and IndexOf are typed to ICustomAttribute, while AddRange accepts any
 * ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ICustomAttributeCollection : ICollection
    {
        void Clear();
        void Add(ICustomAttribute value);
        void AddRange(ICollection value);
        void Remove(ICustomAttribute value);
        void Insert(int index, ICustomAttribute value);
        void RemoveAt(int index);
        ICustomAttribute this[int index]
        {
            get;
            set;
        }
        bool Contains(ICustomAttribute value);
        int IndexOf(ICustomAttribute value);
    }
}
