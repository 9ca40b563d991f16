/*
 * Object-typed collection, set, map-entry and iterator contracts. IObjectCollection extends both
 * the generic ICollection<object> and the non-generic ICollection, and it redeclares the shared
 * members with new, so calls made through it bind to one signature. IObjectSet repeats that
 * pattern on top of IObjectCollection. Iteration goes through IObjectIterator, which IListIterator
 * extends with backward movement, index queries and in-place edits.
 */
namespace Collections
{
    public interface IObjectSet : IObjectCollection
    {
        new bool Add(object item);
        new bool AddAll(IObjectCollection items);
        new void Clear();
        new bool Contains(object item);
        new bool ContainsAll(IObjectCollection items);
        /// <summary>
        /// Any class meets this member, and GetHashCode below, through System.Object's public
        /// methods unless it defines its own.
        /// </summary>
        bool Equals(object obj);
        int GetHashCode();
        new bool Empty { get; }
        new IObjectIterator GetIterator();
        new bool Remove(object item);
        new bool RetainAll(IObjectCollection items);
        new bool RemoveAll(IObjectCollection items);
        new int Count { get; }
        new object[] ToArray();
        new System.Array CopyToTypedArray(System.Array array);
    }

    internal interface IMapEntry
    {
        bool Equals(object obj);
        object Key { get; }
        object Value { get; }
        int GetHashCode();
        object SetValue(object value);
    }

    public interface IObjectCollection : System.Collections.Generic.ICollection<object>, System.Collections.ICollection
    {
        /// <summary>
        /// Returns bool while ICollection&lt;object&gt;.Add returns void, so an implementing class
        /// needs a separate, usually explicit, implementation for the void form.
        /// </summary>
        new bool Add(object item);
        bool AddAll(IObjectCollection items);
        new void Clear();
        new bool Contains(object item);
        bool ContainsAll(IObjectCollection items);
        bool Empty { get; }
        IObjectIterator GetIterator();
        new bool Remove(object item);
        bool RetainAll(IObjectCollection items);
        bool RemoveAll(IObjectCollection items);
        /// <summary>
        /// Count is declared on both base interfaces, and this redeclaration removes the ambiguity
        /// when Count is read through IObjectCollection.
        /// </summary>
        new int Count { get; }
        object[] ToArray();
        System.Array CopyToTypedArray(System.Array array);
    }

    public interface IObjectIterator
    {
        bool HasNext { get; }
        object Next();
        void Remove();
    }

    internal interface IListIterator : IObjectIterator
    {
        void Add(object item);
        /// <summary>
        /// HasNext, Next and Remove are redeclared with new, and one public method in a class can
        /// satisfy both the base and the redeclared member.
        /// </summary>
        new bool HasNext { get; }
        bool HasPrevious();
        new object Next();
        int NextIndex();
        object Previous();
        int PreviousIndex();
        new void Remove();
        void SetCurrent(object item);
    }
}
