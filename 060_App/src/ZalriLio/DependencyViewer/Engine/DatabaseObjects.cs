/*
 * Holds a database's dependency objects and keeps five lookups in step: a list of all objects,
 * plus tables keyed by system object id, by dependency-viewer id, by type, and by owner and name,
 * the last holding at most one object per type for each key. AddObject and RemoveObject update
 * every lookup together under syncLock, and the indexers and Contains methods read them under the
 * same lock. Whether owner-and-name keys ignore case is fixed at construction from the database's
 * IsCaseSensitive setting. WriteXml saves the objects and then their outgoing dependencies; the
 * XmlReader constructor reads them back but holds the dependencies as pending until Refresh
 * resolves their ends by id and registers them.
 */
using System;
using System.Collections;
using System.Xml;
using Compression;
using Dependencies;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.Util;

namespace ZalriLio.DependencyViewer.Engine
{
    /// <summary>
    /// A collection of <see cref="IDependencyObject"/> items.  This collection
    /// may contain different versions of the same <see cref="IDependencyObject"/>.
    /// For example, for a particular ID, there may either one or two different
    /// schemata (target or source).
    /// </summary>
    public class DatabaseObjects : IEnumerable, ICollection, IXmlExportable, IDependencyLookup, IRefreshable
    {
        private const string DatabaseObjectsElement = "DatabaseObjects";

        private const string AllObjectsElement = "AllObjects";

        private const string CountElement = "Count";

        private const string AllDependenciesElement = "AllDependencies";

        private const string ObjectDependenciesElement = "ObjectDependencies";

        /// <summary>
        /// Maps a dependency-viewer id (long) to its object; the first object added with a given id
        /// keeps the entry.
        /// </summary>
        protected IDictionary objectsByDependencyId;

        /// <summary>
        /// Maps the QualifiedKey "[owner].[name]" to a Hashtable of object type to object, so a
        /// table and a procedure may share a name but two objects of one type may not. Objects
        /// without an owner, and indexes, are not entered here.
        /// </summary>
        protected IDictionary objectsByOwnerAndName;

        /// <summary>
        /// Maps a system object id (int) to its object; the first one added wins, and
        /// ChangeSysObjectId moves entries to a new key.
        /// </summary>
        protected IDictionary objectsBySysId;

        /// <summary>
        /// Maps an object type to the ArrayList of objects of that type.
        /// </summary>
        protected IDictionary objectsByType;

        /// <summary>
        /// Holds each object once, in the order added; Count, CopyTo, enumeration, WriteXml and the
        /// name indexer all read it.
        /// </summary>
        protected IList allObjects;

        protected IDatabase database;

        /// <summary>
        /// May be null.
        /// </summary>
        protected IList pendingDependencies;

        /// <summary>
        /// Taken by the lookups, Count, CopyTo, AddObject and RemoveObject; SyncRoot exposes it.
        /// </summary>
        protected readonly object syncLock = new object();

        internal IDependencyObject this[int sysObjectId]
        {
            get
            {
                lock (this.syncLock)
                {
                    // Returns null when no object has this id.
                    return this.objectsBySysId[sysObjectId] as IDependencyObject;
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="DatabaseObjects"/> consiting of all the <see cref="IDependencyObject"/>s
        /// with matching name, regardless of type, contained in this list.
        /// </summary>
        public DatabaseObjects this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }
                DatabaseObjects result;
                // Scans allObjects rather than an index and compares ShortName only, so objects of
                // any owner and type match. Unless the database is marked TriState.True, both
                // sides are lowercased. The result is a new collection on the same database,
                // filled through AddObject.
                lock (this.syncLock)
                {
                    DatabaseObjects databaseObjects = new DatabaseObjects(this.database);
                    bool flag = this.database.IsCaseSensitive == TriState.True;
                    if (!flag)
                    {
                        name = name.ToLower();
                    }
                    foreach (IDependencyObject current in this.allObjects)
                    {
                        if ((flag && current.ShortName == name) || (!flag && current.ShortName.ToLower() == name))
                        {
                            databaseObjects.AddObject(current);
                        }
                    }
                    result = databaseObjects;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets an <see cref="IDependencyObject"/> whose type and full name 
        /// (owner.name) match. If there is no matching <see cref="IDependencyObject"/> then this
        /// method returns null.
        /// </summary>
        /// <param name="objectType">The type of the <see cref="IDependencyObject"/> to search for</param>
        /// <param name="owner">The owner of the <see cref="IDependencyObject"/> to search for</param>
        /// <param name="name">The name of the <see cref="IDependencyObject"/> to search for</param>
        /// <returns>An <see cref="IDependencyObject"/> or null</returns>
        public IDependencyObject this[DependencyViewerObjectType objectType, string owner, string name]
        {
            get
            {
                IDependencyObject result;
                lock (this.syncLock)
                {
                    // Null when no object has this owner and name, or when none of them has that
                    // type.
                    IDictionary dictionary = this.objectsByOwnerAndName[this.QualifiedKey(owner, name)] as IDictionary;
                    result = ((dictionary == null) ? null : (dictionary[objectType] as IDependencyObject));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a <see cref="System.Collections.IList"/> of the <see cref="IDependencyObject"/>s whose
        /// full name is owner.name.  Note that if this list doesn't contain any objects with
        /// that name an empty list will be returned.
        /// </summary>
        /// <param name="owner">Must not be null</param>
        /// <param name="name">Must not be null</param>
        /// <returns>An <see cref="System.Collections.IList"/></returns>
        public IList this[string owner, string name]
        {
            get
            {
                IList result;
                lock (this.syncLock)
                {
                    IDictionary dictionary = this.objectsByOwnerAndName[this.QualifiedKey(owner, name)] as IDictionary;
                    // A new list, so callers may change it without touching the index; empty when
                    // nothing matches.
                    result = ((dictionary == null) ? new ArrayList() : new ArrayList(dictionary.Values));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a <see cref="System.Collections.IList"/> of the <see cref="IDependencyObject"/> instances
        /// whose type is <paramref name="objectType"/>
        /// </summary>
        public IList this[DependencyViewerObjectType objectType]
        {
            get
            {
                IList result;
                lock (this.syncLock)
                {
                    // Returns the stored list itself when the type is present, not a copy, and a
                    // fresh empty list otherwise.
                    IList list = this.objectsByType[objectType] as IList;
                    if (list == null)
                    {
                        list = new ArrayList();
                    }
                    result = list;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a <see cref="System.Collections.IList"/> of the <see cref="IDependencyObject"/>s whose
        /// name is <paramref name="name"/>.  Note that if this list doesn't contain any objects with
        /// that name an empty list will be returned.
        /// </summary>
        public IList this[DependencyViewerObjectType objectType, string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }
                // Filters the name indexer's result by type; the locking happens inside that
                // indexer.
                IList list = new ArrayList();
                foreach (IDependencyObject current in this[name])
                {
                    if (current.ObjectType == objectType)
                    {
                        list.Add(current);
                    }
                }
                return list;
            }
        }

        public IDependencyObject GetById(long dependencyViewerId)
        {
            IDependencyObject result;
            lock (this.syncLock)
            {
                // Hashtable gives null for a missing key, so an unknown id returns null.
                result = (this.objectsByDependencyId[dependencyViewerId] as IDependencyObject);
            }
            return result;
        }

        public void Refresh()
        {
            // Only collections built from XML have pending dependencies, and the list is cleared
            // after one run, so later calls return here.
            if (this.pendingDependencies == null)
            {
                return;
            }
            // Requires the database to be a DefaultDatabase; each dependency's ends are found by
            // their stored ids through the engine's GetById, not through this collection's.
            DependencyViewerEngine owner = (this.database as DefaultDatabase).Owner;
            DependencyFactory dependencyFactory = (this.database as DefaultDatabase).DependencyFactory;
            foreach (Dependency current in this.pendingDependencies)
            {
                current.SetSource(owner.GetById(current.SourceDependencyViewerID));
                current.SetTarget(owner.GetById(current.TargetDependencyViewerID));
                // A dependency is registered only after both of its ends are set.
                dependencyFactory.Register(current);
            }
            this.pendingDependencies = null;
        }

        public void CopyTo(Array array, int index)
        {
            lock (this.syncLock)
            {
                this.allObjects.CopyTo(array, index);
            }
        }

        public int Count
        {
            get
            {
                int result;
                lock (syncLock)
                {
                    result = allObjects.Count;
                }
                return result;
            }
        }

        public object SyncRoot
        {
            get
            {
                return syncLock;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                // Reports true because the members read and write under syncLock.
                return true;
            }
        }

        public IEnumerator GetEnumerator()
        {
            IEnumerator enumerator;
            // The lock covers only creating the enumerator, so callers that enumerate while
            // objects are added or removed can lock SyncRoot themselves.
            lock (this.syncLock)
            {
                enumerator = this.allObjects.GetEnumerator();
            }
            return enumerator;
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes all objects first, then one ObjectDependencies group per object in the same
            // order, which is why the second Count is also the object count; the XmlReader
            // constructor expects exactly this layout. This method does not take syncLock.
            writer.WriteStartElement("DatabaseObjects");
            writer.WriteStartElement("AllObjects");
            writer.WriteElementString("Count", this.allObjects.Count.ToString());
            foreach (object current in this.allObjects)
            {
                ((IDependencyObject)current).WriteXml(writer);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("AllDependencies");
            writer.WriteElementString("Count", this.allObjects.Count.ToString());
            foreach (IDependencyObject current2 in this.allObjects)
            {
                writer.WriteStartElement("ObjectDependencies");
                DependencyCollection dependencies = current2.OutgoingDependencies;
                writer.WriteElementString("Count", dependencies.Count.ToString());
                foreach (object current3 in dependencies)
                {
                    ((IDependency)current3).WriteXml(writer);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        public string ToText()
        {
            return KeyFormatter.SerializeToString(this);
        }

        /// <summary>
        /// Determines whether the list contains objects with a matching owner and name.
        /// </summary>
        /// <param name="owner">The owner to match</param>
        /// <param name="name">The name to match</param>
        /// <returns>True or false</returns>
        public bool Contains(string owner, string name)
        {
            bool result;
            lock (this.syncLock)
            {
                // Matches under the key comparer chosen in the constructor, so case is ignored
                // unless the database is case-sensitive.
                result = this.objectsByOwnerAndName.Contains(this.QualifiedKey(owner, name));
            }
            return result;
        }

        protected string QualifiedKey(string owner, string name)
        {
            // Example: owner dbo and name Orders give "[dbo].[Orders]"; a null owner gives
            // "[].[Orders]".
            return string.Format("[{0}].[{1}]", owner, name);
        }

        internal bool Contains(int sysObjectId)
        {
            bool result;
            lock (this.syncLock)
            {
                result = this.objectsBySysId.Contains(sysObjectId);
            }
            return result;
        }

        /// <summary>
        /// Adds a <see cref="IDependencyObject"/> to this list.  Only one <see cref="IDependencyObject"/> with each Database Object ID may be
        /// a part of it.  When adding new <see cref="IDependencyObject"/> instances, however, bear in mind that the SchemaType
        /// argument may negate this, if it is both.
        /// </summary>
        /// <param name="dependencyObject">The <see cref="IDependencyObject"/> to add</param>
        internal void AddObject(IDependencyObject dependencyObject)
        {
            lock (this.syncLock)
            {
                // The sys-id entry, and later the dependency-id entry, keep whichever object came
                // first; a second object with the same id is still added to the other indexes.
                if (dependencyObject.HasSysObjectID)
                {
                    int sysObjectID = dependencyObject.SysObjectID;
                    if (!this.objectsBySysId.Contains(sysObjectID))
                    {
                        this.objectsBySysId.Add(sysObjectID, dependencyObject);
                    }
                }
                DependencyViewerObjectType objectType = dependencyObject.ObjectType;
                // Indexes and objects with no owner are left out of the owner-and-name index.
                if (dependencyObject.Object.HasOwner && dependencyObject.ObjectType != DependencyViewerObjectType.Index)
                {
                    string key = this.QualifiedKey(dependencyObject.Owner, dependencyObject.ShortName);
                    IDictionary dictionary = this.objectsByOwnerAndName[key] as IDictionary;
                    if (dictionary == null)
                    {
                        dictionary = new Hashtable();
                        this.objectsByOwnerAndName.Add(key, dictionary);
                    }
                    if (!dictionary.Contains(objectType))
                    {
                        dictionary.Add(objectType, dependencyObject);
                    }
                    else
                    {
                        // Adding the same object twice stops here, because its first add already
                        // filled the remaining indexes; a different object with the same type and
                        // name throws. In both cases the sys-id entry made above stays.
                        IDependencyObject existing = dictionary[objectType] as IDependencyObject;
                        if (dependencyObject != existing)
                        {
                            throw new ReallyBadException(string.Format("AARGH!!!! I've just encountered another object of type {0} called '{1}'!", ObjectTypeLabels.GetDependencyViewerLabel(objectType), key));
                        }
                        return;
                    }
                }
                IList list = this.objectsByType[objectType] as IList;
                if (list == null)
                {
                    list = new ArrayList();
                    this.objectsByType.Add(objectType, list);
                }
                // The Contains checks keep the type list and allObjects free of duplicates.
                if (!list.Contains(dependencyObject))
                {
                    list.Add(dependencyObject);
                }
                if (!this.allObjects.Contains(dependencyObject))
                {
                    this.allObjects.Add(dependencyObject);
                }
                long dependencyViewerID = dependencyObject.DependencyViewerID;
                if (!this.objectsByDependencyId.Contains(dependencyViewerID))
                {
                    this.objectsByDependencyId.Add(dependencyViewerID, dependencyObject);
                }
            }
        }

        /// <summary>
        /// Removes an item from this list.
        /// </summary>
        /// <param name="dependencyObject">The item to remove</param>
        internal void RemoveObject(IDependencyObject dependencyObject)
        {
            // Each keyed entry is removed only when it maps to this very object, so another object
            // sharing its id or name keeps its entry. Indexes were never entered in the
            // owner-and-name index, so they find no match there.
            lock (this.syncLock)
            {
                if (dependencyObject.HasSysObjectID)
                {
                    int sysObjectID = dependencyObject.SysObjectID;
                    if (this.objectsBySysId.Contains(sysObjectID) && this.objectsBySysId[sysObjectID] == dependencyObject)
                    {
                        this.objectsBySysId.Remove(sysObjectID);
                    }
                }
                if (dependencyObject.Object.HasOwner)
                {
                    string key = this.QualifiedKey(dependencyObject.Owner, dependencyObject.ShortName);
                    if (this.objectsByOwnerAndName.Contains(key))
                    {
                        IDictionary dictionary = this.objectsByOwnerAndName[key] as IDictionary;
                        if (dictionary != null)
                        {
                            if (dictionary.Contains(dependencyObject.ObjectType) && dictionary[dependencyObject.ObjectType] == dependencyObject)
                            {
                                dictionary.Remove(dependencyObject.ObjectType);
                            }
                            // A per-name table that has become empty is dropped, so
                            // Contains(owner, name) turns false.
                            if (dictionary.Count == 0)
                            {
                                this.objectsByOwnerAndName.Remove(key);
                            }
                        }
                    }
                }
                DependencyViewerObjectType objectType = dependencyObject.ObjectType;
                IList list = this.objectsByType[objectType] as IList;
                if (list != null && list.Contains(dependencyObject))
                {
                    list.Remove(dependencyObject);
                }
                if (this.allObjects.Contains(dependencyObject))
                {
                    this.allObjects.Remove(dependencyObject);
                }
                long dependencyViewerID = dependencyObject.DependencyViewerID;
                if (this.objectsByDependencyId.Contains(dependencyViewerID) && this.objectsByDependencyId[dependencyViewerID] == dependencyObject)
                {
                    this.objectsByDependencyId.Remove(dependencyViewerID);
                }
            }
        }

        internal void ChangeSysObjectId(int oldId, int newId)
        {
            // The same id is a no-op, and an unknown oldId changes nothing.
            if (oldId == newId)
            {
                return;
            }
            IDependencyObject existing = this.objectsBySysId[oldId] as IDependencyObject;
            if (existing != null)
            {
                this.objectsBySysId.Remove(oldId);
                // The indexer setter replaces any object already stored under newId. This method
                // does not take syncLock.
                this.objectsBySysId[newId] = existing;
            }
        }

        [ZalriLio.Util.DoNotCaptureVariables()]
        internal DatabaseObjects(IDatabase owner)
        {
            // The collection starts empty; the XmlReader constructor chains here before it loads
            // anything.
            this.database = owner;
            this.allObjects = new ArrayList();
            this.objectsBySysId = new Hashtable();
            this.objectsByType = new Hashtable();
            this.objectsByDependencyId = new Hashtable();
            var liveDatabaseSource = this.database.LiveDatabaseSource;
            // Only TriState.True keeps the default case-sensitive key match; any other value makes
            // "[DBO].[T]" and "[dbo].[t]" the same key.
            if (this.database.IsCaseSensitive == TriState.True)
            {
                this.objectsByOwnerAndName = new Hashtable();
                return;
            }
            this.objectsByOwnerAndName = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
        }

        internal DatabaseObjects(DefaultDatabase owner, ZalriLio.DalbeBex.Engine.Database dalbeBexDB, XmlReader reader) : this(owner)
        {
            // Element names and order must match WriteXml.
            reader.ReadStartElement("DatabaseObjects");
            reader.ReadStartElement("AllObjects");
            int objectIndex = 0;
            int objectCount = int.Parse(reader.ReadElementString("Count"));
            while (true)
            {
                if (objectIndex >= objectCount)
                {
                    break;
                }
                // An object that fails with ObjectLoadException is reported to the engine's
                // messages as a non-critical error and skipped, and the loop goes on to the next
                // of the Count objects.
                try
                {
                    this.AddObject(new DependencyObjectReference(owner, dalbeBexDB, reader));
                }
                catch (ObjectLoadException ex)
                {
                    owner.Owner.Messages.Report(new Message(MessageCategory.ObjectLoading, MessageSeverity.NonCriticalError, ex.Message, null, ex));
                }
                objectIndex++;
            }
            reader.ReadEndElement();
            reader.ReadStartElement("AllDependencies");
            // Dependencies are only read here; Refresh later sets their ends and registers them.
            this.pendingDependencies = new ArrayList();
            int listIndex = 0;
            int listCount;
            for (listCount = int.Parse(reader.ReadElementString("Count")); listIndex < listCount; listIndex++)
            {
                reader.ReadStartElement("ObjectDependencies");
                int dependencyIndex = 0;
                for (int dependencyCount = int.Parse(reader.ReadElementString("Count")); dependencyIndex < dependencyCount; dependencyIndex++)
                {
                    this.pendingDependencies.Add(new Dependency(owner, reader));
                }
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
            reader.ReadEndElement();
        }
    }
}
