using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IUnmanagedResourceCollection : ICollection
    {
        void Clear();
        void Add(IUnmanagedResource value);
        void AddRange(System.Collections.ICollection value);
        void Remove(IUnmanagedResource value);
        void RemoveAt(int index);
        void Insert(int index, IUnmanagedResource value);
        bool Contains(IUnmanagedResource value);
        int IndexOf(IUnmanagedResource value);
        IUnmanagedResource this[int index]
        {
            get;
            set;
        }
    }
}
