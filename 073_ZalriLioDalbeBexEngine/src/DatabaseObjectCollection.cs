using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A read view of items looked up by a string key (for schema objects, their fully qualified
    /// name).
    /// </summary>
    public interface IKeyedCollection<T> : IEnumerable<T>
    {
        int Count { get; }
        T this[string key] { get; }
        bool ContainsKey(string key);
    }

    /// <summary>
    /// The objects of one kind in a database, looked up by fully qualified name.
    /// </summary>
    public interface IDatabaseObjects<T> : IKeyedCollection<T>
    {
    }

    /// <summary>
    /// A collection of a database's objects that can be read as plain database objects.
    /// </summary>
    public interface INonReadOnlyCollection
    {
        IReadOnlyKeyedDatabaseObjectCollectionWrapper AsReadOnly();
    }

    /// <summary>
    /// A read-only view of a collection of database objects, looked up by key.
    /// </summary>
    public interface IReadOnlyKeyedDatabaseObjectCollectionWrapper : ICollection<IDatabaseObject>
    {
        IDatabaseObject this[string key] { get; }
    }

    internal sealed class ReadOnlyDatabaseObjectCollectionWrapper<T> : IReadOnlyKeyedDatabaseObjectCollectionWrapper
        where T : IDatabaseObject
    {
        private readonly KeyedCollection<T> m_Collection;

        internal ReadOnlyDatabaseObjectCollectionWrapper(KeyedCollection<T> collection)
        {
            m_Collection = collection;
        }

        public IDatabaseObject this[string key] => m_Collection[key];

        public int Count => m_Collection.Count;

        public bool IsReadOnly => true;

        public bool Contains(IDatabaseObject item) => item is T && m_Collection.Contains((T)item);

        public void CopyTo(IDatabaseObject[] array, int arrayIndex)
        {
            foreach (var item in m_Collection)
                array[arrayIndex++] = item;
        }

        public IEnumerator<IDatabaseObject> GetEnumerator() => m_Collection.Cast<IDatabaseObject>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(IDatabaseObject item) => throw new NotSupportedException("The collection is read-only.");

        public void Clear() => throw new NotSupportedException("The collection is read-only.");

        public bool Remove(IDatabaseObject item) => throw new NotSupportedException("The collection is read-only.");
    }

    /// <summary>
    /// Objects of one kind keyed by fully qualified name; adding a second object with the same
    /// key throws a <see cref="DuplicateObjectNameException"/>.
    /// </summary>
    public class DatabaseObjectCollection<T> : KeyedCollection<T>, IDatabaseObjects<T>, INonReadOnlyCollection
        where T : IDatabaseObject
    {
        internal DatabaseObjectCollection(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        internal DatabaseObjectCollection(bool caseSensitive, int count)
            : base(caseSensitive, count)
        {
        }

        public override void Add(T value)
        {
            DatabaseObjectExistsException.ThrowIfDuplicateObject(GetKey(value), KeyDictionary, value, GetObjectNameForException);
            base.Add(value);
        }

        protected virtual string GetObjectNameForException(T value)
        {
            return GetKey(value);
        }

        public virtual T this[string owner, string name] => this[Utils.BuildFullyQualifiedName(owner, name)];

        protected internal override string GetKey(T value)
        {
            return value.FullyQualifiedName;
        }

        IReadOnlyKeyedDatabaseObjectCollectionWrapper INonReadOnlyCollection.AsReadOnly()
        {
            return new ReadOnlyDatabaseObjectCollectionWrapper<T>(this);
        }
    }

    /// <summary>
    /// Raised when an object is added to a collection that already holds one with its key.
    /// </summary>
    public static class DatabaseObjectExistsException
    {
        internal static void ThrowIfDuplicateObject<T>(string key, Dictionary<string, T> existingObjects, T value, Func<T, string> objectNameForMessage)
            where T : IDatabaseObject
        {
            if (!existingObjects.ContainsKey(key))
                return;
            DuplicateObjectNameException.ThrowIfDuplicateName(key, existingObjects, value.ObjectType, objectNameForMessage(value));
        }
    }

    public static class KeyedCollectionExtensions
    {
        /// <summary>
        /// The items keyed by name, in a collection of the given case sensitivity.
        /// </summary>
        public static IKeyedCollection<T> ToKeyedCollection<T>(this IEnumerable<T> items, bool caseSensitive)
            where T : IDatabaseObject
        {
            var result = new NamedObjectCollection<T>(caseSensitive);
            foreach (var item in items)
                result.Add(item);
            return result;
        }

        private sealed class NamedObjectCollection<T> : KeyedCollection<T> where T : IDatabaseObject
        {
            internal NamedObjectCollection(bool caseSensitive) : base(caseSensitive) { }

            protected internal override string GetKey(T value) => value.Name;
        }
    }
}
