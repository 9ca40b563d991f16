using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITypeReferenceCollection : ICollection
    {
        void Clear();
        void Add(ITypeReference value);
        void AddRange(System.Collections.ICollection value);
        void Remove(ITypeReference value);
        void RemoveAt(int index);
        void Insert(int index, ITypeReference value);
        bool Contains(ITypeReference value);
        int IndexOf(ITypeReference value);
        ITypeReference this[int index]
        {
            get;
            set;
        }
    }
}
