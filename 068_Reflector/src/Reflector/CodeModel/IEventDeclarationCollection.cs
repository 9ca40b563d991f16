/*
 * A typed list of event declarations over the non-generic ICollection. It gives index-based get
 * and set, insertion, removal and lookup typed to IEventDeclaration, while AddRange takes any
 * ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IEventDeclarationCollection : ICollection
    {
        void Clear();
        void Add(IEventDeclaration value);
        void AddRange(ICollection value);
        void Remove(IEventDeclaration value);
        void Insert(int index, IEventDeclaration value);
        void RemoveAt(int index);
        IEventDeclaration this[int index]
        {
            get;
            set;
        }
        bool Contains(IEventDeclaration value);
        int IndexOf(IEventDeclaration value);
    }
}
