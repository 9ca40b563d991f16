using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITypeDeclarationCollection : ICollection
    {
        void Clear();
        void Add(ITypeDeclaration value);
        void AddRange(System.Collections.ICollection value);
        void Remove(ITypeDeclaration value);
        void RemoveAt(int index);
        void Insert(int index, ITypeDeclaration value);
        bool Contains(ITypeDeclaration value);
        int IndexOf(ITypeDeclaration value);
        ITypeDeclaration this[int index]
        {
            get;
            set;
        }
    }
}
