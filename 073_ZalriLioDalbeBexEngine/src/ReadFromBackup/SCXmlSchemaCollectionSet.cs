/*
 * Holds the XML schema collections read from a backup and hands them out by index as IBindable.
 * Rows arrive through Append, which records each row's list position under its schema id in
 * m_Bindings, or through AppendEmpty, which records nothing. Coalesce then folds each schema id's
 * extra rows into one collection and compacts the list and the stored positions. The indexer
 * initialises entries lazily, passing this set to them. GetCache hands out one cache per
 * collection and namespace pair, and every such cache is built on the single system cache created
 * in the constructor.
 */
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class SCXmlSchemaCollectionSet : ISCEnumerable
    {
#region Fields

        /// <summary>
        /// Not readonly because Coalesce swaps in a compacted list; during Coalesce, merged entries
        /// are set to null here before they are removed.
        /// </summary>
        private List<SCXmlSchemaCollection> m_ListSchemas;

        private readonly SCXmlSchemaCollectionQueryer m_Queryer;
        private readonly SCXmlSchemaCollectionSystemCache m_SysCache;

        /// <summary>
        /// Keyed by "collectionID:namespaceID", so collection 5 with namespace 2 uses the key
        /// "5:2"; the capacity of 2 is only a starting size.
        /// </summary>
        private readonly Dictionary<string, SCXmlSchemaCollectionCache> m_DictCache;
        /// <summary>
        /// Maps a schema id to the positions in m_ListSchemas of the rows added for it through
        /// Append; Coalesce reads these positions and rewrites them.
        /// </summary>
        private readonly Dictionary<int, List<int>> m_Bindings;

#endregion

#region Constructors
        internal SCXmlSchemaCollectionSet(SCXmlSchemaCollectionQueryer queryer)
        {
            m_ListSchemas = new List<SCXmlSchemaCollection>();

            m_Queryer = queryer;
            m_SysCache = new SCXmlSchemaCollectionSystemCache(m_Queryer);

            m_DictCache = new Dictionary<string, SCXmlSchemaCollectionCache>(2);
            m_Bindings = new Dictionary<int, List<int>>(10);
        }
#endregion

#region Public Inteface

        public IEnumerator<IBindable> GetEnumerator()
        {
            return new SCEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new SCEnumerator(this);
        }

        public int Count
        {
            get
            {
                return m_ListSchemas.Count;
            }
        }
            
#endregion

        /// <summary>
        /// Creates and stores the cache on first request for a pair, so later calls with the same
        /// pair get the same instance; note the constructor takes the namespace id before the
        /// collection id.
        /// </summary>
        internal SCXmlSchemaCollectionCache GetCache(int collectionID, int namespaceID)
        {
            SCXmlSchemaCollectionCache schemaCache;

            if (!m_DictCache.TryGetValue(collectionID + ":" + namespaceID, out schemaCache))
            {
                schemaCache = new SCXmlSchemaCollectionCache(namespaceID, collectionID, m_SysCache);
                m_DictCache.Add(collectionID + ":" + namespaceID, schemaCache);
            }

            return schemaCache;
        }

        internal SCXmlSchemaCollectionQueryer Queryer
        {
            get
            {
                return m_Queryer;
            }
        }

        /// <summary>
        /// No binding is recorded, so Coalesce never merges this entry through m_Bindings.
        /// </summary>
        internal void AppendEmpty(int schemaId, string name)
        {
            m_ListSchemas.Add(new SCXmlSchemaCollection(schemaId, name));
        }

        internal void Append(int schemaId, int namespaceId, string name)
        {
            List<int> list;

            if(!m_Bindings.TryGetValue(schemaId, out list))
            {
                list = new List<int>(5);
                m_Bindings.Add(schemaId, list);
            }

            // The position is taken before the add, so it is the index the new entry will occupy.
            list.Add(m_ListSchemas.Count);
            m_ListSchemas.Add(new SCXmlSchemaCollection(schemaId, namespaceId, name));
        }

        /// <summary>
        /// Returns the first entry with this id whose namespace id is 1, or null. The null check
        /// matters because Coalesce calls this while earlier merged entries are already nulled out.
        /// </summary>
        internal SCXmlSchemaCollection GetSchema(int schemaId)
        {
            foreach (SCXmlSchemaCollection schema in m_ListSchemas)
            {
                if ((schema != null) && (schema.SchemaId == schemaId) && (schema.__namespace_id == 0x01))
                {
                    return schema;
                }
            }
            return null;
        }

        /// <summary>
        /// For each schema id with more than one binding, the target is the entry GetSchema finds,
        /// or else the first bound row. Every other bound row is passed to target.AddCollection and
        /// its slot is set to null. Ids with a single binding are left alone.
        /// </summary>
        internal void Coalesce()
        {
            int numRemoved = 0;

            foreach (int scId in m_Bindings.Keys)
            {
                List<int> bindings;

                if (m_Bindings.TryGetValue(scId, out bindings) && bindings.Count > 1)
                {
                    SCXmlSchemaCollection target = GetSchema(scId) ?? m_ListSchemas[bindings[0]];

                    // Skips the target itself, wherever it sits among the bindings.
                    for (int i = 0; i < bindings.Count; ++i)
                    {
                        if (ReferenceEquals(m_ListSchemas[bindings[i]], target))
                            continue;

                        target.AddCollection(m_ListSchemas[bindings[i]]);
                        m_ListSchemas[bindings[i]] = null;
                        ++numRemoved;
                    }
                }
            }

            if (numRemoved > 0)
            {
                // newIndex[j] counts the non-null entries before j, which is where entry j lands
                // after compaction. For [A, null, C, D] it is [0, 1, 1, 2], so C moves from 2 to 1
                // and D moves from 3 to 2.
                int[] newIndex = new int[m_ListSchemas.Count];
                for (int j = 0, k = 0; j < m_ListSchemas.Count; ++j)
                {
                    newIndex[j] = k;
                    if (m_ListSchemas[j] != null)
                        ++k;
                }

                foreach (List<int> b in m_Bindings.Values)
                {
                    // Positions of removed entries are dropped before remapping, since a nulled
                    // slot has no new index; only the surviving target's position is left for a
                    // merged id.
                    b.RemoveAll(p => m_ListSchemas[p] == null);
                    for (int j = 0; j < b.Count; ++j)
                        b[j] = newIndex[b[j]];
                }

                // Survivors keep their old relative order, which is what makes the newIndex
                // mapping correct.
                List<SCXmlSchemaCollection> newList = new List<SCXmlSchemaCollection>(m_ListSchemas.Count - numRemoved);
                newList.AddRange(m_ListSchemas.Where(t => t != null));

                m_ListSchemas = newList;
            }
        }

        /// <summary>
        /// An entry is initialised with this set the first time it is read while Inited is false,
        /// so callers never receive an entry on which Init has not been called.
        /// </summary>
        public IBindable this[int i]
        {
            get
            {
                if (!m_ListSchemas[i].Inited)
                    m_ListSchemas[i].Init(this);

                return m_ListSchemas[i];
            }
        }
    }
}
