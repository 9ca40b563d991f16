/*
 * A typed list of method declarations over the non-generic ICollection. The indexer and its
 * methods are typed to IMethodDeclaration, except AddRange, which takes any ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IMethodDeclarationCollection : ICollection
    {
        void Clear();
        void Add(IMethodDeclaration value);
        void AddRange(ICollection value);
        void Remove(IMethodDeclaration value);
        void Insert(int index, IMethodDeclaration value);
        void RemoveAt(int index);
        IMethodDeclaration this[int index]
        {
            get;
            set;
        }
        bool Contains(IMethodDeclaration value);
        int IndexOf(IMethodDeclaration value);
    }
}
