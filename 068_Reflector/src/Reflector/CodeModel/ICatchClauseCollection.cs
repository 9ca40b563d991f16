/*
 * A typed list of catch clauses over the non-generic ICollection, giving index access, insertion,
 * removal and search typed to ICatchClause.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ICatchClauseCollection : ICollection
    {
        void Clear();
        void Add(ICatchClause value);
        void AddRange(ICollection value);
        void Remove(ICatchClause value);
        void Insert(int index, ICatchClause value);
        void RemoveAt(int index);
        ICatchClause this[int index]
        {
            get;
            set;
        }
        bool Contains(ICatchClause value);
        int IndexOf(ICatchClause value);
    }
}
