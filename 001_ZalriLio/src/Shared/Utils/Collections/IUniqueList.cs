using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// A list that holds each item once. The bool Add and Insert report whether the item was new;
    /// they sit beside the void IList and ICollection forms.
    /// </summary>
    public interface IUniqueList<T> : IList<T>
    {
        new bool Add(T item);
        new bool Insert(int index, T item);
        void Sort(IComparer<T> comparer);
    }
}
