/*
 * A typed list of modules over the non-generic ICollection, with index access, insertion, removal
 * and search typed to IModule.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IModuleCollection : ICollection
    {
        void Clear();
        void Add(IModule value);
        void AddRange(ICollection value);
        void Remove(IModule value);
        void Insert(int index, IModule value);
        void RemoveAt(int index);
        IModule this[int index]
        {
            get;
            set;
        }
        bool Contains(IModule value);
        int IndexOf(IModule value);
    }
}
