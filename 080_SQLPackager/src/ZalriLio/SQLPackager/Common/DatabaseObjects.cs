using System;
using System.Collections;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLPackager.Common
{
    /// <summary>
    /// A collection of <c>DatabaseObject</c>.
    /// </summary>
    [Serializable]
    public class DatabaseObjects : CollectionBase, ICloneable
    {
        /// <summary>
        /// Add's a <c>DatabaseObject</c> to the collection.
        /// </summary>
        /// <param name="databaseObject">The <c>DatabaseObject</c> to add.</param>

        public void Add(DatabaseObject databaseObject)
        {
            // The key is the object type name followed by the object name, so the same name can
            // exist under different types. A second object with the same type and name makes the
            // Hashtable throw before the list is changed, which keeps the list and the keys
            // in step.
            string key = databaseObject.ObjectType.ToString() + databaseObject.Name;
            _hashTable.Add(key, databaseObject);
            InnerList.Add(databaseObject);
        }

        /// <summary>
        /// Removes the <c>DatabaseObject</c> at the specified index.
        /// </summary>
        /// <param name="index">The index of the <c>DatabaseObject</c> to remove.</param>
        public void Remove(int index)
        {
            DatabaseObject databaseObject = (DatabaseObject)InnerList[index];
            string key = databaseObject.ObjectType.ToString() + databaseObject.Name;
            InnerList.RemoveAt(index);
            // The key is removed along with the entry, so the indexers below no longer find the
            // object.
            _hashTable.Remove(key);
        }

        /// <summary>
        /// Gets the <c>DatabaseObject</c> at the specified index.
        /// </summary>
        public DatabaseObject this[int index]
        {
            get { return (DatabaseObject)InnerList[index]; }
        }

        /// <summary>
        /// Gets the <c>DatabaseObject</c> with the specified name and object type.
        /// </summary>
        public DatabaseObject this[ZalriLio.DalbeBex.Engine.ObjectType objectType, string name]
        {
            get
            {
                string key = objectType.ToString() + name;
                object lookup = _hashTable[key];
                if (lookup is DatabaseObject) {
                    return lookup as DatabaseObject;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the first <c>DatabaseObject</c> with the specified name.
        /// </summary>
        public DatabaseObject this[string name]
        {
            get
            {
                // Only tables are looked up by name here. An object of any other type is never
                // returned, even if its name matches.
                string key = ZalriLio.DalbeBex.Engine.ObjectType.Table.ToString() + name;
                object lookup = _hashTable[key];
                if (lookup is DatabaseObject) {
                    return lookup as DatabaseObject;
                }
                return null;
            }
        }

        /// <summary>
        /// Objects are compared position by position. The same objects in a different order are not
        /// equal.
        /// </summary>
        public bool IsEqualTo(DatabaseObjects databaseObjects)
        {
            if (databaseObjects == null)
                return false;

            if (Count != databaseObjects.Count)
                return false;

            for (int i = 0, iCount = Count; i < iCount; i++)
            {
                DatabaseObject dbObjectThis = this[i];
                DatabaseObject dbObjectObj = databaseObjects[i];

                if ((dbObjectThis != null) || (dbObjectObj != null))
                {
                    if ((dbObjectThis == null) || (dbObjectObj == null))
                        return false;
                    if (!dbObjectThis.IsEqualTo(dbObjectObj))
                        return false;
                }
            }
            return true;
        }

        public void Normalize()
        {
            // The loop walks backwards so that removing an entry does not shift the indexes still
            // to be visited.
            for (int i = Count - 1; i >= 0; i--)
            {
                DatabaseObject dbObject = (DatabaseObject)InnerList[i];

                // Objects that are neither included nor carrying data are dropped, so they do not
                // count in AreEquivalent.
                if (!dbObject.IncludeInPackage && !dbObject.IncludeDataInPackage)
                {
                    Remove(i);
                }
            }
        }

        public static bool AreEquivalent(DatabaseObjects c1, DatabaseObjects c2)
        {
            if (c1 == null && c2 == null)
                return true;
            if (c1 == null || c2 == null)
                return false;

            // Clones are normalized so that the callers' collections are left unchanged.
            DatabaseObjects c1Clone = (DatabaseObjects)c1.Clone();
            c1Clone.Normalize();
            DatabaseObjects c2Clone = (DatabaseObjects)c2.Clone();
            c2Clone.Normalize();

            if (!c1Clone.IsEqualTo(c2Clone))
                return false;

            return true;
        }

        public object Clone()
        {
            DatabaseObjects databaseObjects = new DatabaseObjects();

            foreach (DatabaseObject databaseObject in this)
                databaseObjects.Add((DatabaseObject)databaseObject.Clone());

            return databaseObjects;
        }

        private Hashtable _hashTable = new Hashtable();

        public DatabaseObjects()
        {
        }

        protected override void OnClearComplete()
        {
            _hashTable.Clear();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            DatabaseObject databaseObject = (DatabaseObject)value;
            _hashTable.Remove(databaseObject.ObjectType.ToString() + databaseObject.Name);
        }
    }
}
