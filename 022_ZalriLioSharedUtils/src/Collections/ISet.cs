/*
 * Declares a set contract over ICollection whose union, intersection and difference return
 * sequences, not sets.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    public interface ISet<T> : ICollection<T>
    {
        IEnumerable<T> Union(ISet<T> other);
        IEnumerable<T> Intersection(ISet<T> other);
        IEnumerable<T> Difference(ISet<T> other);
    }
}
