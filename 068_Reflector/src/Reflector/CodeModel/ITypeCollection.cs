using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITypeCollection : ICollection
    {
        void Clear();
        void Add(IType value);
        void AddRange(ICollection value);
        void Remove(IType value);
        void RemoveAt(int index);
        void Insert(int index, IType value);
        bool Contains(IType value);
        int IndexOf(IType value);
        IType this[int index]
        {
            get;
            set;
        }
    }
}
