using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IStatementCollection : ICollection
    {
        void Clear();
        void Add(IStatement value);
        void AddRange(ICollection value);
        void Remove(IStatement value);
        void RemoveAt(int index);
        void Insert(int index, IStatement value);
        bool Contains(IStatement value);
        int IndexOf(IStatement value);
        IStatement this[int index]
        {
            get;
            set;
        }
    }
}
