using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Collection of the indexes belonging to a table or view.
    /// </summary>
    public sealed class Indexes : SerializableDatabaseObjectCollection<Index>
    {
        /// <summary>
        /// Set by the parent-aware constructor or by PatchUpAfterDeserialization; the string
        /// indexer needs it to build keys, so it must be set before name lookups.
        /// </summary>
        ViewTableSuperClass m_Parent;

        /// <summary>
        /// Constructs an empty class from binary
        /// </summary>
        /// <param name="reader">The Null Binary Reader stream exported</param>
        internal Indexes(NullableBinaryReader reader) : base(reader) { }

        /// <summary>
        /// Constructs an empty collection
        /// </summary>
        /// <param name="caseSensitive"></param>
        internal Indexes(bool caseSensitive) : base(caseSensitive) { }

        /// <summary>
        /// Constructs an empty collection with a Parent object
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="caseSensitive"></param>
        internal Indexes(ViewTableSuperClass parent, bool caseSensitive) : base(caseSensitive)
        {
            m_Parent = parent;
        }

		/// <summary>
		/// Returns an IEnumerable of Indexes that are purely relational (i.e. are not xml or spatial). 
		/// </summary>
		public IEnumerable<RelationalIndex> Relational
        {
            get { return IndexesExtensions.Relational(this); }
        }

        /// <summary>
        /// Returns an IEnumerable of XML indexes.
        /// </summary>
        public IEnumerable<XmlIndex> Xml
        {
            get { return IndexesExtensions.Xml(this); }
        }

        /// <summary>
        /// Returns an IEnumerable of Spatial indexes.
        /// </summary>
        public IEnumerable<SpatialIndex> Spatial
        {
            get { return IndexesExtensions.Spatial(this); }
        }

        /// <summary>
        /// Returns an IEnumerable of ColumnStore indexes.
        /// </summary>
        public IEnumerable<RelationalIndex> ColumnstoreIndexes
        {
            get { return IndexesExtensions.ColumnstoreIndexes(this); }
        }

        /// <summary>
        /// Returns an IEnumerable of Statistics 
        /// </summary>
        public IEnumerable<Statistics> Statistics
        {
            get { return IndexesExtensions.Statistics(this); }
        }

        protected internal override void SerializeItem(Index value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override Index DeserializeItem(NullableBinaryReader reader)
        {
            return Index.DeserializeIndex(reader);
        }

        protected internal override string GetKey(Index value)
        {
            return IndexKey(value);
        }

        /// <summary>
        /// Keys embed the parent's fully qualified name, so after a rename every stored key is
        /// stale and lookups by the new name would miss until the dictionary is rebuilt from the
        /// list.
        /// </summary>
        internal void ResetInternalKeysAfterParentRename()
        {
            KeyDictionary.Clear();
            foreach (Index i in InnerList)
            {
                string key = IndexKey(i);
                KeyDictionary.Add(key, i);
            }
        }

        internal IEnumerable<EqualityDifference> CompareWith(Indexes targetIndexes, ComparisonContext context)
        {
            var options = context.Options;
            // Ignored indexes are dropped from both sides first, so they show up as neither
            // missing nor extra in the results.
            IKeyedCollection<Index> filteredSourceIndexes = IndexesToCompare(this, options);
            IKeyedCollection<Index> filteredTargetIndexes = IndexesToCompare(targetIndexes, options);
            return CompareIndexes(filteredSourceIndexes, filteredTargetIndexes, context);
        }

        internal static IEnumerable<EqualityDifference> CompareIndexes(
            IKeyedCollection<Index> filteredSourceIndexes, 
            IKeyedCollection<Index> filteredTargetIndexes, 
            ComparisonContext context)
        {
            // Matching goes through GetMatchForSystemNameableObject rather than plain name
            // equality, so system-named indexes can pair up across the two sides.
            var results = ListComparisonUtils.CompareLists<Index, Index, IKeyedCollection<Index>>(filteredSourceIndexes, filteredTargetIndexes,
                index => index,
                index => index.Name,
                (haystack, needle) => haystack.GetMatchForSystemNameableObject(needle, context.Options),
                "Index", context);
            return results;
        }

        static IKeyedCollection<Index> IndexesToCompare(IEnumerable<Index> indexes, Options options)
        {
            // Case sensitivity of the filtered collection follows the comparison options, not this
            // collection's own setting.
            return indexes.Where(x => !x.ShouldBeIgnored(options)).ToKeyedCollection(options.AreAllEnabled(Options.CaseSensitiveObjectDefinition));
        }

        /// <summary>
        /// Implement a key access mechanism
        /// </summary>
        public override Index this[string name]
        {
            get
            {
                // Throws if m_Parent is null, because the key needs the parent's qualified name.
                return base[IndexKey(m_Parent, name)];
            }
        }

        /// <summary>
        /// Parent is assigned to every index before the base patch-up runs, and sorting is left to
        /// PatchUpAfterDeserialization2, once each table's objects are known.
        /// </summary>
        internal void PatchUpAfterDeserialization(ViewTableSuperClass parent)
        {
            m_Parent = parent;
            foreach (Index i in this)
            {
                //Straight away. We haven't sorted yet...
                i.PatchUpAfterDeserialization(parent);
            }
            PatchUpAfterDeserialization();
        }

        internal void PatchUpAfterDeserialization2()
        {
            //By now we know all the table objects associated to each table...
            foreach (Index i in this)
            {
                i.PatchUpAfterDeserialization2();
            }
            // The sort uses field names, which are only reliable after the second patch-up pass,
            // so it has to come last.
            Sort();
        }

        /// <summary>
        /// Make sure we have a key to use for searching later...
        /// </summary>
        /// <param name="value"></param>
        public override void Add(Index value)
        {
            // An index that already has a parent keeps it; only orphans take on this collection's
            // parent, because GetKey reads value.Parent.
            if ((m_Parent != null) && (value.Parent == null))
            {
                //When was it added? before or after we defined our Parent...
                value.Parent = m_Parent;
            }
            base.Add(value);
        }

        protected override string GetObjectNameForException(Index value)
        {
            return value.Name;
        }

        #region Keys
        private static string IndexKey(Index value)
        {
            // The NUL separator keeps parent and index names apart, so "a.b"+"c" and "a"+"b.c"
            // cannot produce the same key. Value.Parent must be non-null here.
            return value.Parent.FullyQualifiedName + "\0" + value.Name;
        }

        private static string IndexKey(ViewTableSuperClass parent, string indexName)
        {
            return parent.FullyQualifiedName + "\0" + indexName;
        }
        #endregion

        /// <summary>
        /// The result shares this collection's parent and case sensitivity; it is empty when no
        /// index uses the field.
        /// </summary>
        internal Indexes GetIndexesReferencingField(IField field)
        {
            var newIBag = new Indexes(m_Parent, this.CaseSensitive);
            foreach (Index i in this)
            {
                if (i.Fields.ContainsField(field.Name))
                    newIBag.Add(i);
            }
            return newIBag;
        }

        internal void Sort()
        {
            InnerList.Sort(new IndexSortComparer());
        }

        /// <summary>
        /// Orders by kind, then by the fields of the indexes; it is used to give generated output a
        /// stable order.
        /// </summary>
        internal sealed class IndexSortComparer : IComparer<Index>
        {
            /// <summary>
            /// The numeric values set the sort order, so renumbering them reorders indexes: primary
            /// key first, statistics last.
            /// </summary>
            private enum IndexType
            {
                PrimaryKey = 1,
                NormalIndex = 2,
                PrimaryXML = 3,
                SecondaryXML = 4,
                Spatial = 5,
                Statistics = 6
            }

            private static IndexType GetIndexType(Index isc)
            {
                var iCast = isc as RelationalIndex;
                if (iCast != null)
                {
                    if (iCast.PrimaryKey)
                    {
                        return IndexType.PrimaryKey;
                    }
                    return IndexType.NormalIndex;
                }
                var cast = isc as XmlIndex;
                if (cast != null)
                {
                    // An XML index that points to a primary XML index is itself secondary.
                    if (cast.XmlPrimaryIndex != null)
                        return IndexType.SecondaryXML;
                    return IndexType.PrimaryXML;
                }
                if (isc.Spatial)
                {
                    return IndexType.Spatial;
                }
                // Anything that is neither relational, XML nor spatial is treated as statistics.
                return IndexType.Statistics;
            }

            //Compares the two field lists to its common point. If one is a subset of the other, the bigger 
            //list will be classed as "bigger"...
            private static int GetFieldListDiff(IList<IField> xFields, IList<IField> yFields, int xStart, int yStart)
            {
                // The loop stops at the shorter list. When one list is a prefix of the other, the
                // length difference decides: fields [a,b] against [a] gives 2-1 = 1.
                for (int i = xStart, j = yStart; i < xFields.Count && j < yFields.Count; i++, j++)
                {
                    int compare = xFields[i].Name.CompareTo(yFields[j].Name);
                    if (compare != 0)
                    {
                        //First comparison that's different will determine the sorting...
                        return compare;
                    }
                }

                // Counts are taken from the start offsets, so with xStart=1 and 3 fields, 2 fields
                // are compared.
                return xFields.Count - xStart - (yFields.Count - yStart);
            }


            #region IComparer Members

            public int Compare(Index x, Index y)
            {
                if ((x == null) && (y == null))
                    return 0;
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;

                IndexType iCompareType = GetIndexType(x);
                IndexType oCompareType = GetIndexType(y);

                if (iCompareType != oCompareType)
                {
                    // Subtracting the enum values is safe because they only span 1 to 6.
                    return iCompareType - oCompareType;
                }

                int compareValue = x.Name.CompareTo(y.Name);
                // When names are equal the field lists are never looked at, so two indexes with
                // the same name always compare as equal.
                if (compareValue == 0)
                    return compareValue; //Bit of a waste of time...

                //List of included fields...
                var xList = new List<IField>(x.Fields.Count);
                var yList = new List<IField>(y.Fields.Count);

                //Pull in all included fields...
                xList.AddRange(x.Fields.Where(IsIncluded).Select(Field));
                yList.AddRange(y.Fields.Where(IsIncluded).Select(Field));

                // The counts of included fields are passed as start offsets into the full field
                // lists. This assumes the included fields come first in Fields, so only key
                // columns are compared here.
                compareValue = GetFieldListDiff(
                    x.Fields.Select(Field).ToList(),
                    y.Fields.Select(Field).ToList(),
                    xList.Count, yList.Count);

                if (compareValue != 0)
                {
                    //First comparison that's different will determine the sorting...
                    return compareValue;
                }

                //Compare the included fields...
                compareValue = GetFieldListDiff(xList, yList, 0, 0);

                if (compareValue != 0)
                {
                    //First comparison that's different will determine the sorting...
                    return compareValue;
                }

                //Backup comparison - katmai...
                return x.Name.CompareTo(y.Name);
            }

            private static IField Field(ZalriLio.DalbeBex.Engine.Model.IndexField f)
            {
                return f.Field;
            }

            private static bool IsIncluded(ZalriLio.DalbeBex.Engine.Model.IndexField f)
            {
                return f.Included;
            }
            #endregion
        }
    }
}
