/*
 * Keeps a set of unresolved dependency references indexed four ways and persists them as XML. The
 * indexes are by qualified name in insertion order, by name, by object and by id. The XML-reading
 * constructor and Initialize build them, Replace and Remove keep all four in step, and LoadFrom
 * prunes entries absent from a given dictionary. Name lookups go through FindMatch, a linear scan
 * using ObjectName.RefersTo, while GetById is a direct hash lookup. Subclasses supply FindByName
 * and may override Replace and ContainsName, which lock syncRoot.
 */
namespace Dependencies
{
    using Compression;
    using ZalriLio.DependencyViewer.Engine;
    using ZalriLio.DalbeBex.Engine;
    using ZalriLio.Util;
    using System;
    using System.Collections;
    using System.Resources;
    using System.Xml;

    internal abstract class DependencyObjectStore : IXmlExportable, IDependencyIndex, IDependencyLookup
    {
        private const string MustKnowCaseSensitivityKey = "ERR_MUSTKNOWCASESENSITIVITY";
        private const string RootElement = "UnresolvedObjectStore";
        private const string CaseSensitiveElement = "IsCaseSensitive";
        private const string CountElement = "Count";
        private static readonly ResourceManager resources = ResourceManagerFactory.CreateResourceManager(typeof(DependencyObjectStore));
        /// <summary>
        /// These four collections hold the same entries and change together: qualifiedNames keeps
        /// insertion order for FindMatch, and the other three map id to object, name to object and
        /// object to name.
        /// </summary>
        protected IDictionary objectsById;
        protected IDictionary objectsByQualifiedName;
        protected IDictionary qualifiedNamesByObject;
        protected IList qualifiedNames;
        private IDependencyLoader owner;
        /// <summary>
        /// Taken by Replace and ContainsName; Clear, LoadFrom and Remove do not lock it.
        /// </summary>
        protected readonly object syncRoot = new object();
        /// <summary>
        /// Set only when Initialize receives TriState.True, and written back as the IsCaseSensitive
        /// element.
        /// </summary>
        protected bool caseSensitive;

        protected DependencyObjectStore(IDependencyLoader owner, TriState isCaseSensitive)
        {
            this.Initialize(owner, isCaseSensitive);
        }

        /// <summary>
        /// Reads the layout WriteXml produces, for example an UnresolvedObjectStore element holding
        /// IsCaseSensitive True and Count 2, then the entries, then the closing tag; bool.Parse
        /// accepts the True or False text that bool.ToString writes.
        /// </summary>
        protected DependencyObjectStore(IDependencyLoader owner, XmlReader reader)
        {
            reader.ReadStartElement("UnresolvedObjectStore");
            this.Initialize(owner, bool.Parse(reader.ReadElementString("IsCaseSensitive")) ? TriState.True : TriState.False);
            int num = int.Parse(reader.ReadElementString("Count"));
            // Count acts as an upper bound, because WriteXml writes the total but skips references
            // with no incoming dependencies, so the loop also stops when it reaches the closing
            // element.
            for (int i = 0; i < num; i++)
            {
                if ((reader.NodeType == XmlNodeType.EndElement) && (reader.LocalName == "UnresolvedObjectStore"))
                {
                    break;
                }
                // The owner is passed as an IDatabase, or as null when it does not implement that
                // interface. Each Hashtable.Add throws ArgumentException on a duplicate name,
                // reference or id.
                UnresolvedReference reference = new UnresolvedReference(owner as ZalriLio.DependencyViewer.Engine.IDatabase, reader);
                ObjectName item = reference.QualifiedName;
                this.qualifiedNames.Add(item);
                this.objectsByQualifiedName.Add(item, reference);
                this.qualifiedNamesByObject.Add(reference, item);
                this.objectsById.Add(reference.DependencyViewerID, reference);
            }
            reader.ReadEndElement();
        }

        public abstract IDependencyObject FindByName(ObjectName name);
        /// <summary>
        /// Swaps the object stored under an existing name while keeping the name and its place in
        /// qualifiedNames. If oldObject is not in the store, the call does nothing.
        /// </summary>
        public virtual void Replace(IDependencyObject oldObject, IDependencyObject newObject)
        {
            lock (this.syncRoot)
            {
                ObjectName name = this.qualifiedNamesByObject[oldObject] as ObjectName;
                if (name == null)
                {
                    return;
                }
                this.qualifiedNamesByObject.Remove(oldObject);
                this.objectsById.Remove(oldObject.DependencyViewerID);
                this.objectsByQualifiedName[name] = newObject;
                this.qualifiedNamesByObject[newObject] = name;
                this.objectsById[newObject.DependencyViewerID] = newObject;
            }
        }
        public virtual bool ContainsName(ObjectName name)
        {
            bool flag;
            lock (this.syncRoot)
            {
                // FindMatch returns the first stored name that RefersTo the query, so a match
                // counts even when the query is not the exact key held in the hashtables.
                flag = this.FindMatch(name) != null;
            }
            return flag;
        }

        public void Clear()
        {
            this.qualifiedNames.Clear();
            this.objectsByQualifiedName.Clear();
            this.qualifiedNamesByObject.Clear();
            this.objectsById.Clear();
        }

        /// <summary>
        /// Removes every stored reference that is not a key of objects. The keys are copied to an
        /// array first, because removing from a Hashtable while enumerating its Keys would throw.
        /// </summary>
        public void LoadFrom(IDictionary objects)
        {
            UnresolvedReference[] array = new UnresolvedReference[this.qualifiedNamesByObject.Keys.Count];
            this.qualifiedNamesByObject.Keys.CopyTo(array, 0);
            foreach (UnresolvedReference local in array)
            {
                if (!objects.Contains(local))
                {
                    this.Remove(local);
                }
            }
        }

        public IDependencyObject GetById(long id)
        {
            // Hashtable returns null for a missing key, so an unknown id yields null rather than
            // an exception.
            return (this.objectsById[id] as IDependencyObject);
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("UnresolvedObjectStore");
            writer.WriteElementString("IsCaseSensitive", this.caseSensitive.ToString());
            // Entries are sorted by UnresolvedReference's own comparison, so the output order does
            // not depend on hashtable order. Count is the full array length, even though only
            // entries with incoming dependencies follow.
            UnresolvedReference[] array = new UnresolvedReference[this.objectsByQualifiedName.Count];
            this.objectsByQualifiedName.Values.CopyTo(array, 0);
            Array.Sort(array);
            writer.WriteElementString("Count", array.Length.ToString());
            foreach (UnresolvedReference local in array)
            {
                if (local.IncomingDependencies.Count > 0)
                {
                    local.WriteXml(writer);
                }
            }
            writer.WriteEndElement();
        }

        public string ToText()
        {
            return KeyFormatter.SerializeToString(this);
        }

        /// <summary>
        /// Scans in insertion order and returns the stored name rather than the query, or null when
        /// nothing matches.
        /// </summary>
        protected ObjectName FindMatch(ObjectName name)
        {
            foreach (ObjectName local in this.qualifiedNames)
            {
                if (local.RefersTo(name))
                {
                    return local;
                }
            }
            return null;
        }

        protected void Remove(UnresolvedReference reference)
        {
            ObjectName key = reference.QualifiedName;
            this.qualifiedNames.Remove(key);
            this.objectsByQualifiedName.Remove(key);
            this.qualifiedNamesByObject.Remove(reference);
            this.objectsById.Remove(reference.DependencyViewerID);
        }

        /// <summary>
        /// Unknown case sensitivity is rejected because the name table's comparer must be chosen
        /// here. False uses the invariant-culture ignore-case string comparer, and True uses
        /// default equality.
        /// </summary>
        private void Initialize(IDependencyLoader loader, TriState isCaseSensitive)
        {
            this.Owner = loader;
            this.qualifiedNames = new ArrayList();
            if (isCaseSensitive == TriState.False)
            {
                this.objectsByQualifiedName = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
            }
            else if (isCaseSensitive == TriState.True)
            {
                this.caseSensitive = true;
                this.objectsByQualifiedName = new Hashtable();
            }
            else if (isCaseSensitive == TriState.Unknown)
            {
                throw new ArgumentException(resources.GetString("ERR_MUSTKNOWCASESENSITIVITY"), "owner");
            }
            this.qualifiedNamesByObject = new Hashtable();
            this.objectsById = new Hashtable();
        }

        internal IDependencyLoader Owner {
            get => this.owner;
            private set => this.owner = value;
        }
    }
}
