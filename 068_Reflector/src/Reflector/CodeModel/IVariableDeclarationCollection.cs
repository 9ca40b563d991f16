using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IVariableDeclarationCollection : ICollection
    {
        void Clear();
        void Add(IVariableDeclaration value);
        void AddRange(System.Collections.ICollection value);
        void Remove(IVariableDeclaration value);
        void RemoveAt(int index);
        void Insert(int index, IVariableDeclaration value);
        bool Contains(IVariableDeclaration value);
        int IndexOf(IVariableDeclaration value);
        IVariableDeclaration this[int index]
        {
            get;
            set;
        }
    }
}
