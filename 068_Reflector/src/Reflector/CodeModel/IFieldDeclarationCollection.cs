/*
 * A typed list of field declarations over the non-generic ICollection. Add, Insert, Remove,
 * Contains, IndexOf and the indexer take IFieldDeclaration, whereas AddRange accepts an untyped
 * ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IFieldDeclarationCollection : ICollection
    {
        void Clear();
        void Add(IFieldDeclaration fieldDeclaration);
        void AddRange(ICollection fieldDeclarations);
        void Remove(IFieldDeclaration fieldDeclaration);
        void Insert(int index, IFieldDeclaration fieldDeclaration);
        void RemoveAt(int index);
        IFieldDeclaration this[int index]
        {
            get;
            set;
        }
        bool Contains(IFieldDeclaration fieldDeclaration);
        int IndexOf(IFieldDeclaration fieldDeclaration);
    }
}
