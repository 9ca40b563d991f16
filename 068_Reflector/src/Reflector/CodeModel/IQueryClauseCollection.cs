/*
 * A typed list of query clauses over the non-generic ICollection, which IQueryBody exposes
 * get-only as Clauses. AddRange takes an untyped ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IQueryClauseCollection : ICollection
    {
        void Clear();
        void Add(IQueryClause value);
        void AddRange(ICollection value);
        void Remove(IQueryClause value);
        void Insert(int index, IQueryClause value);
        void RemoveAt(int index);
        IQueryClause this[int index]
        {
            get;
            set;
        }
        bool Contains(IQueryClause value);
        int IndexOf(IQueryClause value);
    }
}
