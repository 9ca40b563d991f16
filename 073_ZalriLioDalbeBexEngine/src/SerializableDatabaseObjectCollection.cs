/*
 * Keyed collections of database objects. The generic base keys each object by its fully qualified
 * name and rejects duplicates on Add. TableFields keys each field by its table or view name and
 * field name, joined by a NUL character.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// collection of <see cref="IDatabaseObject"/> types
    /// </summary>
    public abstract class SerializableDatabaseObjectCollection<T> : SerializableCollection<T>, IDatabaseObjects<T>, INonReadOnlyCollection
        where T : IDatabaseObject
    {
        internal SerializableDatabaseObjectCollection(bool caseSensitive) 
            : base(caseSensitive)
        {
        }

        internal SerializableDatabaseObjectCollection(bool caseSensitive, int count)
            : base(caseSensitive, count)
        {
        }

        internal SerializableDatabaseObjectCollection (NullableBinaryReader reader)
            : base (reader)
        {
        }

        public override void Add(T value)
        {
            // Throws before anything is added when the key already exists, so the collection never
            // holds two objects with the same name.
            DatabaseObjectExistsException.ThrowIfDuplicateObject(GetKey(value), KeyDictionary, value, GetObjectNameForException);
            base.Add(value);
        }

        protected virtual string GetObjectNameForException(T value)
        {
            return GetKey(value);
        }

        public virtual T this[string owner, string name]
        {
            get
            {
                // Builds the same fully qualified name that GetKey produces, then looks it up.
                return this[Utils.BuildFullyQualifiedName(owner, name)];
            }
        }

        protected internal override string GetKey (T value)
        {
            return value.FullyQualifiedName;
        }

        IReadOnlyKeyedDatabaseObjectCollectionWrapper INonReadOnlyCollection.AsReadOnly ()
        {
            return new ReadOnlyDatabaseObjectCollectionWrapper<T>(this);
        }
	}

    /// <summary>
    /// Represents a collection of fields for tables and views indexed by table name and field name
    /// </summary>
    public sealed class TableFields : KeyedCollection<IField>
    {
        public TableFields(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override string GetKey(IField value)
        {
            // The NUL separator keeps pairs apart. For example, table "AB" with field "C" gives
            // "AB\0C", which cannot match table "A" with field "BC".
            return String.Format("{0}\0{1}", value.TableOrView.Name, value.Name);
        }
    }
}
