/*
 * Ordered property pages with add, insert at index, removal by value or index, and read-only
 * indexed access.
 */
using System.Collections;

namespace Reflector
{
    public interface IPropertyPageCollection : ICollection, IEnumerable
    {
        void Add(IPropertyPage value);
        void Insert(int index, IPropertyPage value);
        void Remove(IPropertyPage value);
        void RemoveAt(int index);

        IPropertyPage this[int index] { get; }
    }
}
