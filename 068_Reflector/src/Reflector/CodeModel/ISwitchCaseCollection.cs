using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ISwitchCaseCollection : ICollection
    {
        void Clear();
        void Add(ISwitchCase value);
        void AddRange(ICollection value);
        void Remove(ISwitchCase value);
        void RemoveAt(int index);
        void Insert(int index, ISwitchCase value);
        bool Contains(ISwitchCase value);
        int IndexOf(ISwitchCase value);
        ISwitchCase this[int index]
        {
            get;
            set;
        }
    }
}
