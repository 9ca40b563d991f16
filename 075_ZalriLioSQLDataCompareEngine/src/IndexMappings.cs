/*
 * Pairs the relational indexes of one table across two databases so the compare can match rows on
 * a shared index. CreateMappings filters indexes with ShouldInclude, then pairs side-one indexes
 * first by name and then by identical field layout, both judged by EqualScore. Join builds each
 * IndexMapping, sets its Include flag and records the primary-key mapping. Field checks go through
 * the parent table's field mappings, so a field only counts when those mappings already hold it.
 * DataCompareMappings supplies the Options property and the name normalization used in lookups.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.SQLDataCompare.Engine
{
    public class IndexMappings : 
        DataCompareMappings<IndexMapping, RelationalIndex>
    {
        /// <summary>
        /// Table whose field mappings decide which indexes and which index fields may be matched.
        /// </summary>
        private readonly TableMapping m_ParentTable;
        /// <summary>
        /// Last joined mapping whose index is a primary key; when both sides are present, both must
        /// be primary keys.
        /// </summary>
        private IndexMapping m_PrimaryKey;

        /// <summary>
        /// Writes a debug line tagged with the class name to the engine logger.
        /// </summary>
        private void Log(string message)
        {
            var alwaysOptionalExtraText = "IndexMappings:" + message;
            DCEngineLogger.Engine.LogDebug(alwaysOptionalExtraText);
        }

        public IndexMapping PrimaryKey => m_PrimaryKey;

        /// <summary>
        /// Copy constructor: passes the source to the base copy constructor and takes its parent
        /// table and primary-key mapping.
        /// </summary>
        public IndexMappings(IndexMappings indexMappings) : base(indexMappings)
        {
            m_ParentTable = indexMappings.m_ParentTable;
            m_PrimaryKey = indexMappings.m_PrimaryKey;
        }

        /// <summary>
        /// Starts with default options and matches names through PrepareString.
        /// </summary>
        public IndexMappings(TableMapping parentTable) : base(PrepareString)
        {
            m_ParentTable = parentTable;
            Options = new EngineDataCompareOptions();
        }

        /// <summary>
        /// Tests the one non-null side, preferring obj1; disabled, XML, filtered and spatial
        /// indexes are always left out. A side-one index is also left out unless each of its fields
        /// has a side-one field mapping that is valid for matching; side-two indexes skip that
        /// check.
        /// </summary>
        protected override bool ShouldInclude(RelationalIndex obj1, RelationalIndex obj2, object extra)
        {
            RelationalIndex obj;
            var isObj1 = true;
            if (obj1 != null)
            {
                obj = obj1;
            }
            else if (obj2 != null)
            {
                isObj1 = false;
                obj = obj2;
            }
            else
            {
                throw new MappingException("ShouldInclude() called with null arguments.");
            }

            if (obj.IsDisabled || obj.Xml || obj.Filter != null || obj.Spatial)
            {
                return false;
            }
            if (isObj1)
            {
                foreach (var child in obj.Fields)
                {
                    var map = m_ParentTable.FieldMappings.FromOne(child.Field.FullyQualifiedName);
                    if (map == null || !map.ValidForMatching)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// determine if the two vs match
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        private int EqualScore(Index index1, Index index2)
        {
            // we we totally match on name we return 100
            // otherwise we return 99

            var ret = 0;
            Log("EqualScore: comparing " + index1.Name + " (" + index1.Parent.Database.DatabaseSource + ") vs " + index2.Name + " (" + index2.Parent.Database.DatabaseSource + ")");

            Log("EqualScore: checking field count " + index1.Fields.Count + " vs " + index2.Fields.Count);
            // Score is 0 unless field counts match and every field pair agrees; e.g. IX_A(Id,
            // Code) against IX_B(Id, Code) with mapped fields scores 99, the same pair both named
            // IX_A scores 100, and IX_A(Id) against IX_A(Id, Code) scores 0.
            if (index1.Fields.Count == index2.Fields.Count)
            {
                Log("EqualScore: checking name " + index1.Name + " vs " + index2.Name);
                if (index1.Name.Equals(index2.Name))
                    ret = 100;
                else
                    ret = 99; // yes name is not equal, but all fields are, so could be match.

                // check fields
                Log("EqualScore: checking fields");

                var index1Fields = index1.Fields.GetEnumerator();
                var index2Fields = index2.Fields.GetEnumerator();
                // Counts are equal here, so both enumerators advance together and fields are
                // compared position by position.
                while (index1Fields.MoveNext() && index2Fields.MoveNext())
                {
                    var indexField1 = index1Fields.Current;
                    var indexField2 = index2Fields.Current;

                    Log("EqualScore: comparing " + indexField1.Name + " vs " + indexField2.Name);
                    Log("EqualScore: comparing descending: " + indexField1.Descending + " vs " + indexField2.Descending);
                    Log("EqualScore: comparing is variant type: " + TypeMapping.GetSqlType(indexField1.Field));
                    Log("EqualScore: comparing included " + indexField1.Included + " vs " + indexField2.Included);

                    // A pair fails on differing sort direction or included-column status, or when
                    // the side-one field is TinyVariant; the type test looks at side one only.
                    var ok = indexField1.Descending == indexField2.Descending && TypeMapping.GetSqlType(indexField1.Field) != TypeMapping.SqlType.TinyVariant && indexField1.Included == indexField2.Included;
                    if (ok)
                    {
                        //must be mapped
                        var fieldMapping = m_ParentTable.FieldMappings.FromOne(indexField1.Field.FullyQualifiedName);
                        // The side-one field must map successfully to exactly the side-two field
                        // at this position, by name, and be usable for matching, so reordered
                        // columns fail.
                        if (fieldMapping != null &&
                            fieldMapping.Status == FieldMappingStatus.Success &&
                            fieldMapping.Obj2 != null &&
                            fieldMapping.Obj2.Name == indexField2.Name &&
                            fieldMapping.ValidForMatching)
                        {
                            ok = true;
                        }
                        else
                        {
                            ok = false;
                        }
                    }
                    // One failing pair drops the whole score to 0, even after a name match.
                    if (!ok)
                    {
                        ret = 0;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// With one side null, each included index becomes an unpaired mapping. With both present,
        /// only side-one indexes that find a partner are joined; unmatched indexes on either side
        /// get no mapping here. Throws when both are null.
        /// </summary>
        public void CreateMappings(Indexes in1, Indexes in2)
        {
            Log("CreateMappings " + in1 + " " + in2);
            if (in1 == null && in2 == null)
                throw new ArgumentException("IndexMappings.CreateMappings must called with Indexes arguments.");

            if (in1 != null && in2 == null)
            {
                foreach (var ind in in1.Relational)
                {
                    if (ShouldInclude(ind, null, null))
                        Join(ind, null);
                }
            }
            else if (in2 != null && in1 == null)
            {
                foreach (var ind in in2.Relational)
                {
                    if (ShouldInclude(null, ind, null))
                        Join(null, ind);
                }
            }
            else
            {
                Log("in1 and in2 not null .. time for mappings");
                // map in order of in1s
                foreach (var ind1 in in1.Relational)
                {
                    if (!ShouldInclude(ind1, null, null))
                    {
                        Log("skipping " + ind1.Name + " due to false ShouldInclude");
                        continue;
                    }

                    // Exact lookup of the side-one name in the side-two collection.
                    var namematch = in2[ind1.Name];
                    var namematchEqualScore = 0;

                    if (namematch != null)
                    {
                        namematchEqualScore = EqualScore(ind1, namematch);
                        Log("name match is " + namematch.Name + " with 'equal score' " + namematchEqualScore);
                    }

                    // A name match only counts when EqualScore is 100; a same-named index with
                    // different fields falls through to the field search below.
                    if (namematch != null && namematchEqualScore == 100) // namematch!
                    {
                        var ind = namematch as RelationalIndex;
                        // A score-100 partner that is excluded or already paired ends the search
                        // for ind1 without trying a field match.
                        if (ind == null || !ShouldInclude(null, ind, null) || FromTwo(ind) != null)
                        {
                            Log("skipping namematch due to false ShouldInclude");
                            continue;
                        }
                        Join(ind1, ind);
                        continue;
                    }
                    // no namematch. find fieldmatch 
                    foreach (var ind2 in in2.Relational)
                    {
                        if (!ShouldInclude(null, ind2, null))
                            continue;
                        // Takes the first side-two index whose fields match under another name.
                        // FromOne and FromTwo guard against joining ind1 or ind2 twice.
                        if (EqualScore(ind1, ind2) == 99 && FromOne(ind1) == null && FromTwo(ind2) == null)
                        {
                            Join(ind1, ind2);
                            break;
                        }
                    }
                }
            }

            Sort();
        }

        /// <summary>
        /// Unpaired side-one indexes get Include from the MissingFrom2AsInclude option. A pair is
        /// rescored here, and one scoring under 99 is still added but with Include set false.
        /// </summary>
        public override IndexMapping Join(RelationalIndex index1, RelationalIndex index2)
        {
            Log("Join " + index1 + " " + index2);
            if (index1 == null && index2 == null)
                throw new ArgumentException("IndexMappings.Join must called with Field arguments.");

            IndexMapping ind;
            if (index2 == null)
            {
                ind = new IndexMapping(index1, null);
                if ((Options.MappingOptions & MappingOptions.MissingFrom2AsInclude) == MappingOptions.MissingFrom2AsInclude)
                    ind.Include = true;
                // Any joined primary key replaces the stored one, so the last such call wins.
                if (index1.PrimaryKey)
                    m_PrimaryKey = ind;
            }
            else if (index1 == null)
            {
                ind = new IndexMapping(null, index2);
                if (false)
                    ind.Include = true;
                if (index2.PrimaryKey)
                    m_PrimaryKey = ind;
            }
            else if (EqualScore(index1, index2) >= 99) //name doesn't matter
            {
                ind = new IndexMapping(index1, index2);

                // A paired mapping becomes the primary key only when both indexes are primary
                // keys.
                if (index1.PrimaryKey && index2.PrimaryKey)
                    m_PrimaryKey = ind;
            }
            else
            {
                ind = new IndexMapping(index1, index2) { Include = false };
            }
            Add(ind);
            return ind;
        }

        /// <summary>
        /// Hides the base Clear so the parent table's matching mappings are reset too, but only
        /// when that table has an index mapping.
        /// </summary>
        public new void Clear()
        {
            if (m_ParentTable.IndexMapping != null)
            {
                m_ParentTable.MatchingMappings.Clear();
            }
            base.Clear();
        }
    }

    /// <summary>
    /// Base for the data-compare mapping collections: exposes the base Context as Options and
    /// supplies the name normalization used when matching.
    /// </summary>
    public abstract class DataCompareMappings<TMapping, TMap> : Mappings<TMapping, TMap, EngineDataCompareOptions> 
        where TMapping : Mapping<TMap> where TMap : class, IDatabaseObject
    {
        protected DataCompareMappings(Func<TMap, bool, EngineDataCompareOptions, string> prepareStringDelegate)
            : base(prepareStringDelegate)
        {}

        protected DataCompareMappings(Mappings<TMapping, TMap, EngineDataCompareOptions> mappings)
            : base(mappings)
        {}

        /// <summary>
        /// Reads and writes the base Context, so setting Options replaces the whole context object.
        /// </summary>
        public new EngineDataCompareOptions Options
        {
            get { return base.Context; }
            set { base.Context = value; }
        }
        
        internal static string PrepareString(TMap obj, bool useFullName, EngineDataCompareOptions options)
        {
            // Only the IgnoreCase, IgnoreSpaces and IgnoreUnderscores bits are passed on; e.g.
            // options holding IgnoreCase and MissingFrom2AsInclude normalize with IgnoreCase
            // alone. useFullName picks the fully qualified name over the short name.
            return ZalriLio.DalbeBex.Engine.Utils.PrepareString((ZalriLio.DalbeBex.Engine.MappingOptions)(options.MappingOptions & (MappingOptions.IgnoreCase | MappingOptions.IgnoreSpaces | MappingOptions.IgnoreUnderscores)), useFullName ? obj.FullyQualifiedName : obj.Name);
        }
    }
}
