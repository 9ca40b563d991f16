/*
 * Collects, for one XML schema collection read from a backup, the namespaces its components use
 * and the prefixes to declare for them, plus lookups of placements, facets and model groups.
 * AddUsedNamespace routes each namespace to a system entry, the target namespace with prefix
 * xmlns:t, or a numbered xmlns:nsN entry. AddNamespace drops any namespace whose name lookup is
 * empty or that equals an entry already kept. GetUsedNamespaces sorts that shared list and appends
 * the target namespace, and GetNamespacePrefix searches the same list. SystemPlacementsCache,
 * SystemFacetsCache and ModelGroupCache query once and keep their dictionary, while GetPlacements,
 * GetFacets and GetModelGroups query on every call and close their reader before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql;
using ZalriLio.DalbeBex.Engine.Registration;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCXmlSchemaCollectionCache : SCXmlBaseCache
    {
        /// <summary>
        /// One declared namespace: its id, the schema it was stored under, its prefix, its name and
        /// two flags. Equality ignores m_Schema and m_IncludeOnly, so the same namespace reached
        /// once for an attribute and once for an element is kept only once; AddNamespace relies on
        /// this through List.Contains.
        /// </summary>
        internal class NSInfo {

            internal readonly int m_Nsid;
            internal readonly int m_Schema;
            /// <summary>
            /// Writable because AddNamespace replaces the placeholder number 0 of a counted prefix
            /// with the real number after the duplicate check.
            /// </summary>
            internal string m_Prefix;
            internal readonly string m_Namespace;
            internal readonly bool m_Include;
            internal readonly bool m_IncludeOnly;
            internal readonly bool m_CountingNamespace;
            internal NSInfo(bool countingNamespace, int schema, int nsid, string prefix, string ns, bool include, bool includeOnly) {
                m_Schema = schema;
                m_Nsid = nsid;
                m_Prefix = prefix;
                m_Namespace = ns;
                m_Include = include;
                m_IncludeOnly = includeOnly;
                m_CountingNamespace = countingNamespace;
            }

            public override bool Equals(object obj) {
                if (!(obj is NSInfo)) return false;
                NSInfo other = (NSInfo)obj;
                return m_Namespace == other.m_Namespace && m_Include == other.m_Include && m_Nsid == other.m_Nsid && m_CountingNamespace == other.m_CountingNamespace && IsSamePrefix(other.m_Prefix);
            }

            /// <summary>
            /// For counted prefixes, a position where the two prefixes differ, or where the other
            /// one has ended, is tolerated only if both sides hold digits there, so the number
            /// never decides equality: xmlns:ns0 matches xmlns:ns12, because index 8 compares '0'
            /// with '1' and index 9 lies past this prefix. Only this prefix's length is walked, so
            /// extra trailing characters in the other prefix are not compared. Uncounted prefixes
            /// must match exactly.
            /// </summary>
            private bool IsSamePrefix(string prefix) {
                if (m_CountingNamespace) {
                    for (int i = 0; i < m_Prefix.Length; ++i) {
                        if (i >= prefix.Length || m_Prefix[i] != prefix[i]) {
                            if (!char.IsDigit(m_Prefix[i]) || (i < prefix.Length && !char.IsDigit(prefix[i]))) {
                                return false;
                            }
                        }
                    }
                    return true;
                } else {
                    return m_Prefix == prefix;
                }
            }

            public override int GetHashCode() {
                return m_Prefix.GetHashCode() ^ m_Namespace.GetHashCode() ^ m_Include.GetHashCode() ^ m_Nsid.GetHashCode();
            }
        }

        /// <summary>
        /// Filled on first use by the properties below; null means not loaded yet, while an empty
        /// dictionary counts as loaded and is never queried again.
        /// </summary>
        private Dictionary<string, List<SCXmlSchemaComponentPlacements>> m_Placements = null;
        private Dictionary<int, SCXmlModelGroup> m_ModelGroupCache = null;
        private Dictionary<int, SCXmlFacetSet> m_FacetSet = null;
        bool m_AttributeDefaultQualified = false;
        bool m_ElementDefaultQualified = false;
        /// <summary>
        /// Used as a set of names: only the keys matter and each value is 1.
        /// </summary>
        readonly Dictionary<string, int> m_Local;
        readonly int m_DefaultNamespace;
        readonly SCXmlSchemaCollectionSystemCache m_SysCache;
        readonly int m_DefaultSchema;
        /// <summary>
        /// Set by AddUsedNamespace for the default collection and namespace; it is kept out of
        /// m_UsedNamespaces and added only to the copy that GetUsedNamespaces returns.
        /// </summary>
        NSInfo m_targetNamespace;
        readonly List<NSInfo> m_UsedNamespaces;

        /// <summary>
        /// Schema 0 means the default collection. Returns the prefix of the first kept entry with
        /// this namespace id and schema whose prefix starts with xmlns, or an empty string. System
        /// namespaces are stored under schema -1 and numbered ones under the default collection, so
        /// they are found only with those schema values.
        /// </summary>
        internal override string GetNamespacePrefix(int schema, int namespaceid)
        {
            if(schema == 0) {
                schema = m_DefaultSchema;
            }
            foreach(NSInfo info in m_UsedNamespaces) {
                if(info.m_Nsid == namespaceid && info.m_Schema == schema && info.m_Prefix.StartsWith("xmlns")) {
                    return info.m_Prefix;
                }
            }
            return "";
        }
 
        internal SCXmlSchemaCollectionCache(int defaultNamespace, int defaultSchema, SCXmlSchemaCollectionSystemCache sysCache) : base(sysCache.Queryer)
        {
            m_Local = new Dictionary<string,int>();
            m_UsedNamespaces = new List<NSInfo>();
            m_SysCache = sysCache;
            m_DefaultSchema = defaultSchema;
            m_DefaultNamespace = defaultNamespace;
            m_targetNamespace = null;
        }

        internal int DefaultCollection
        {
            get { return m_DefaultSchema; }
        }

        internal int DefaultNamespace
        {
            get { return m_DefaultNamespace; }
        }

        internal SCXmlSchemaCollectionSystemCache SystemCache
        {
            get { return m_SysCache; }
        }

        /// <summary>
        /// For a counted prefix, ns is a format pattern: a placeholder with number 0 is built for
        /// the duplicate test, and only an entry that is actually added takes the next number. For
        /// example, two distinct namespaces with pattern xmlns:ns{0} become xmlns:ns1 and
        /// xmlns:ns2, while a repeat of the first is dropped without using a number. The import
        /// argument becomes m_Include and attribute becomes m_IncludeOnly.
        /// </summary>
        private void AddNamespace(bool countingNamespace, string ns, int schemaId, int nsid, bool import, bool attribute)
        {
            string prefix;
            if(countingNamespace) {
                prefix = string.Format(ns, 0);
            } else {
                prefix = ns;
            }           
            string nsname = m_Queryer.GetNamespace(schemaId, nsid);
            if (string.IsNullOrEmpty(nsname)) {
                return;
            }
            
            NSInfo info = new NSInfo(countingNamespace, schemaId, nsid, prefix, nsname, import, attribute);
        
            if(m_UsedNamespaces.Contains(info)) {
                return;
            }

            if(countingNamespace) {
                info.m_Prefix = string.Format(ns, m_prefixCount);
                ++m_prefixCount;
            }
            m_UsedNamespaces.Add(info);
        }

        /// <summary>
        /// The sort runs in place on every read, so the stored list's order changes. The target
        /// namespace is added after the sort to a new list, so it always comes last and repeated
        /// reads never add it twice.
        /// </summary>
        internal List<NSInfo> GetUsedNamespaces {
            get {
                m_UsedNamespaces.Sort(new NSInfoComparator());
                if(m_targetNamespace == null) {
                    return m_UsedNamespaces;
                } else { 
                    List<NSInfo> k = new List<NSInfo>(m_UsedNamespaces);
                    k.Add(m_targetNamespace);
                    return k;
                }
            }
        }

        /// <summary>
        /// Entries with a schema above 65535 sort after those at or below it, which puts system
        /// entries stored under schema -1 first; within each group the order is ascending namespace
        /// id.
        /// </summary>
        private class NSInfoComparator : IComparer<NSInfo> {
            int IComparer<NSInfo>.Compare(NSInfo itm1, NSInfo itm2) {

                if(itm1.m_Schema > 65535 && itm2.m_Schema <= 65535) {
                    return 1;
                }
                if(itm2.m_Schema > 65535 && itm1.m_Schema <= 65535) {
                    return -1;
                }

                return itm1.m_Nsid - itm2.m_Nsid;
            }
        }

        /// <summary>
        /// Schema 0 is ignored. Ids below 65536 are system collections: the prefix comes from the
        /// namespace name, the entry is stored under schema -1, and include is false only for
        /// namespace 1. The default collection and namespace records the target namespace,
        /// overwritten on each such call, and declares xmlns:t; any other namespace gets a counted
        /// xmlns:nsN prefix.
        /// </summary>
        internal override void AddUsedNamespace(int schemaId, int namespaceId, bool attribute)
        {
            if (schemaId == 0) {
                return;
            }
            //handle system xml schemas
            if (schemaId < 65536) {
                AddNamespace(false, "xmlns:" + GetNamespaceNameEx(namespaceId), -1, namespaceId, namespaceId != 1, attribute);
                return;
            }
            if(schemaId == DefaultCollection && namespaceId == DefaultNamespace) {
                string nsname = m_Queryer.GetNamespace(schemaId, namespaceId);
                if(!string.IsNullOrEmpty(nsname)) {
                    m_targetNamespace = new NSInfo(false, schemaId, namespaceId, "targetNamespace", nsname, false, false);
                }
                AddNamespace(false, "xmlns:t", schemaId, namespaceId, false, false);
            } else {
                // The name is looked up, and the entry stored, under the default collection rather
                // than under schemaId.
                AddNamespace(true, "xmlns:ns{0}", m_DefaultSchema, namespaceId, true, attribute);
            }
        }

        internal override bool IsLocalDefined(string s)
        {
            if (s == null)
                return false;
            int ignore;
            return m_Local.TryGetValue(s, out ignore);
        }

        /// <summary>
        /// s must not be null, because Dictionary throws ArgumentNullException for a null key;
        /// adding a name that is already present does nothing.
        /// </summary>
        internal override void AddLocalDefined(string s)
        {
            int alreadyThere;
            if (!m_Local.TryGetValue(s, out alreadyThere))
                m_Local.Add(s, 1);
        }

        /// <summary>
        /// Groups placement rows under the key componentId:placedId, so ids 70001 and 70005 give
        /// "70001:70005", and several rows for the same pair share one list in read order. A row
        /// where either id reads as -1 is skipped. The reader is left open; callers close it.
        /// </summary>
        private static Dictionary<string, List<SCXmlSchemaComponentPlacements>> GetPlacementsCache(DatabaseHelperResultSet reader)
        {
            Dictionary<string, List<SCXmlSchemaComponentPlacements>> res = new Dictionary<string, List<SCXmlSchemaComponentPlacements>>(100);

            while (reader.Read())
            {
                int compid = DatabaseHelperResultSet.GetInt(reader, "xml_component_id", true, -1);
                int placedId = DatabaseHelperResultSet.GetInt(reader, "placed_xml_component_id", true, -1);
                if (compid != -1 && placedId != -1)
                {
                    List<SCXmlSchemaComponentPlacements> key;
                    string s = compid + ":" + placedId;
                    if (!res.TryGetValue(s, out key))
                    {
                        res.Add(s, key = new List<SCXmlSchemaComponentPlacements>(2));
                    }

                    // The constructor reads the row the reader is currently on, so it must run
                    // before the next Read.
                    key.Add(new SCXmlSchemaComponentPlacements(reader));
                }
            }
            return res;
        }

        internal Dictionary<string, List<SCXmlSchemaComponentPlacements>> GetPlacements(IList<int> componentIds)
        {
            DatabaseHelperResultSet reader = m_Queryer.ReadSchemaPlacements(componentIds);
            Dictionary<string, List<SCXmlSchemaComponentPlacements>> res = GetPlacementsCache(reader);
            reader.Close();

            return res;
        }

        /// <summary>
        /// Loaded on first access and reused afterwards; the reader is closed only after the
        /// dictionary is built.
        /// </summary>
        internal Dictionary<string, List<SCXmlSchemaComponentPlacements>> SystemPlacementsCache
        {
            get
            {
                if (null == m_Placements)
                {
                    DatabaseHelperResultSet reader = m_Queryer.ReadSystemSchemaPlacements();
                    m_Placements = GetPlacementsCache(reader);
                    reader.Close();
                }

                return m_Placements;
            }
        }

        /// <summary>
        /// Facets are grouped into one SCXmlFacetSet per component id, and each set keeps its
        /// facets in read order.
        /// </summary>
        private static Dictionary<int, SCXmlFacetSet> GetFacetsCache(DatabaseHelperResultSet reader)
        {
            Dictionary<int, SCXmlFacetSet> ret = new Dictionary<int, SCXmlFacetSet>(100);

            while (reader.Read())
            {
                SCXmlFacet result = new SCXmlFacet(reader);
                SCXmlFacetSet set;
                if (ret.TryGetValue(result.XmlComponentId, out set))
                {
                    set.AddFacet(result);
                }
                else
                {
                    set = new SCXmlFacetSet(result.XmlComponentId);
                    set.AddFacet(result);
                    ret.Add(result.XmlComponentId, set);
                }
            }

            return ret;
        }

        internal Dictionary<int, SCXmlFacetSet> GetFacets(IList<int> componentIds)
        {
            DatabaseHelperResultSet reader = m_Queryer.ReadFacets(componentIds);
            Dictionary<int, SCXmlFacetSet> ret = GetFacetsCache(reader);
            reader.Close();
            return ret;
        }

        internal Dictionary<int, SCXmlFacetSet> SystemFacetsCache
        {
            get
            {
                if (null == m_FacetSet)
                {
                    DatabaseHelperResultSet reader = m_Queryer.ReadSystemFacets();
                    m_FacetSet = GetFacetsCache(reader);
                    reader.Close();
                }

                return m_FacetSet;
            }
        }

        /// <summary>
        /// Holds one model group per component id. Dictionary.Add throws ArgumentException if the
        /// reader returns the same id twice, so each id must appear only once.
        /// </summary>
        private static Dictionary<int, SCXmlModelGroup> GetModelGroupCache(DatabaseHelperResultSet reader)
        {
            Dictionary<int, SCXmlModelGroup> res = new Dictionary<int, SCXmlModelGroup>(10);

            while (reader.Read())
            {
                int compid = DatabaseHelperResultSet.GetInt(reader, "xml_component_id", true, -1);
                if (compid != -1)
                {
                    SCXmlModelGroup n = new SCXmlModelGroup(reader);
                    res.Add(compid, n);
                }
            }
            return res;
        }

        internal Dictionary<int, SCXmlModelGroup> GetModelGroups(IList<int> lstComponentIds)
        {
            DatabaseHelperResultSet reader = m_Queryer.ReadModelGroups(lstComponentIds);
            Dictionary<int, SCXmlModelGroup> res = GetModelGroupCache(reader);
            reader.Close();

            return res;
        }

        internal Dictionary<int, SCXmlModelGroup> ModelGroupCache
        {
            get
            {
                if (null == m_ModelGroupCache)
                {
                    DatabaseHelperResultSet reader = m_Queryer.ReadSystemModelGroups();
                    m_ModelGroupCache = GetModelGroupCache(reader);
                    reader.Close();
                }

                return m_ModelGroupCache;
            }
        }

        bool m_NotSetElement = true;
        bool m_NotSetAttribute = true;

        /// <summary>
        /// The first assignment stores the value and each later one is ANDed into it, so the result
        /// is true only if every assigned value was true: assigning true, false, true yields false.
        /// Reading before any assignment gives false.
        /// </summary>
        internal override bool AttributeDefaultQualified
        {
            get
            {
                if(m_NotSetAttribute)
                    return false;
                return m_AttributeDefaultQualified;
            }
            set
            {
                if(m_NotSetAttribute) {
                    m_NotSetAttribute=false;
                    m_AttributeDefaultQualified = value;
                } else {
                    m_AttributeDefaultQualified &= value;
                }
            }
        }

        /// <summary>
        /// Follows the same first-assign-then-AND rule as AttributeDefaultQualified.
        /// </summary>
        internal override bool ElementDefaultQualified
        {
            get
            {
                if (m_NotSetElement)
                    return false;
                return m_ElementDefaultQualified;
            }
            set
            {
                if (m_NotSetElement) {
                    m_NotSetElement = false;
                    m_ElementDefaultQualified = value;
                } else {
                    m_ElementDefaultQualified &= value;
                }
            }
        }

        /// <summary>
        /// Next number for a counted prefix; it starts at 1 and is shared by all counted entries of
        /// this cache.
        /// </summary>
        private int m_prefixCount = 1;
    }
}
