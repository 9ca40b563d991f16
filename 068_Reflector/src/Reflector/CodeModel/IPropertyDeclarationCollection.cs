/*
 * A typed list of property declarations over the non-generic ICollection. The indexer, Add,
 * Insert, Remove, Contains and IndexOf take IPropertyDeclaration, while AddRange accepts an
 * untyped ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IPropertyDeclarationCollection : ICollection
    {
        void Clear();
        void Add(IPropertyDeclaration value);
        void AddRange(ICollection value);
        void Remove(IPropertyDeclaration value);
        void Insert(int index, IPropertyDeclaration value);
        void RemoveAt(int index);
        IPropertyDeclaration this[int index]
        {
            get;
            set;
        }
        bool Contains(IPropertyDeclaration value);
        int IndexOf(IPropertyDeclaration value);
    }
}
