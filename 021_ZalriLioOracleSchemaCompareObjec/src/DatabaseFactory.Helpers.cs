/*
 * Helpers the partial DatabaseFactory uses while turning Oracle dictionary rows into the object
 * model. The two partition helpers share one interface, so one routine can fill either table or
 * index partition storage. That routine creates and adds each partition, then attaches each
 * subpartition through the parent's partition number, which is used as a position in the storage's
 * Partitions list. Static readers turn raw record values such as DBNull, ENABLED or YES/NO strings
 * into typed values. SetDatabaseObject copies the factory's collected lists into Database, and
 * SealAllObjects makes the loaded objects read-only.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using Trigger=ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Trigger;
using ZalriLio.Shared.Utils.Logging;
using ZalriLio.Oracle.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed partial class DatabaseFactory : Cancellable
    {
        /// <summary>
        /// Keys index constraints by their parent's schema plus their own name, so two constraints
        /// with the same name in different schemas get different keys.
        /// </summary>
        private sealed class IndexConstraintCollection : KeyedCollection<IndexConstraint>
        {
            public override string GetKey(IndexConstraint item)
            {
            	return StringUtils.BuildFullyQualifiedName(item.Parent.Schema, item.Name);
            }
        }

        /// <summary>
        /// Maps each cluster to the tables stored in it, so a table can be found by cluster and
        /// table name.
        /// </summary>
        private sealed class ClusterTableMapping
        {
            /// <summary>
            /// A table name seen more than once for one cluster is marked ambiguous rather than kept,
            /// so only names seen exactly once can be found; for example, adding T1, T1 then T1 again
            /// leaves T1 absent.
            /// </summary>
            public void AddUnique(ICluster c, TableStoredObject tso)
            {
                var dict = m_ClusterMapping.AddValueIfNotExists(c);
                if (dict.ContainsKey(tso.Name))
                {
                    // Null marks the name as ambiguous, but the key stays in place, so later adds
                    // of the same name keep finding it and the entry stays null.
                    dict[tso.Name] = null;
                }
                else
                {
                    dict.Add(tso.Name, tso);
                }
            }

            /// <summary>
            /// Returns true only when the cluster is known, the name is present and the name is not
            /// marked ambiguous. In every false case tso ends up null, whether the cluster is
            /// missing, the name is missing or the name is ambiguous.
            /// </summary>
            public bool TryGetValue(Cluster c, string tableName, out TableStoredObject tso)
            {
                tso = null;
                return m_ClusterMapping.TryGetValue(c, out var dict)
                       && dict.TryGetValue(tableName, out tso)
                       && tso != null;
            }

            private readonly Dictionary<ICluster, Dictionary<string, TableStoredObject>> m_ClusterMapping =
                new Dictionary<ICluster, Dictionary<string, TableStoredObject>>();
        }

        /// <summary>
        /// Matches names of the form BIN$, then exactly 22 non-whitespace characters, then ==$ and
        /// a single digit.
        /// </summary>
        public static readonly Regex s_RecycleBinObject = new Regex(@"^BIN\$\S{22}==\$\d$", RegexOptions.Compiled);
        /// <summary>
        /// Matches MDXT_ followed by uppercase letters or digits and a $, optionally ending in
        /// _BKTS or _MBR.
        /// </summary>
        private static readonly Regex s_SystemTableName = new Regex(@"^(MDXT_[0-9A-Z]+\$(_BKTS|_MBR)?)$", RegexOptions.Compiled);
        /// <summary>
        /// Matches either SYS_C with five digits, an underscore, eight digits, three
        /// colon-separated two-digit groups and a trailing $, or exactly M_ROW$$.
        /// </summary>
        private static readonly Regex s_UnusedColumnName = new Regex(@"^(SYS_C\d{5}_\d{6}\d{2}:\d{2}:\d{2}\$|M_ROW\$\$)$", RegexOptions.Compiled);

        /// <summary>
        /// An ENABLED value in COMPRESSION is joined with COMPRESSION_PREFIX into text such as
        /// "COMPRESS 2" for CompressionLevel.Parse. ADVANCED LOW gives AdvancedCompress, and any
        /// other value, DBNull included, gives NoCompress.
        /// </summary>
        private static CompressionLevel ReadCompressionLevelWithPrefix(IDataRecord reader)
        {
            CompressionLevel level;

            if (reader["COMPRESSION"].Equals("ENABLED"))
            {
                level = CompressionLevel.Parse(string.Format("COMPRESS {0}", reader["COMPRESSION_PREFIX"]));
            }
            else if (reader["COMPRESSION"].Equals("ADVANCED LOW"))
            {
                level = CompressionLevel.AdvancedCompress;
            }
            else
            {
                level = CompressionLevel.NoCompress;
            }

            return level;
        }

        /// <summary>
        /// Plain property bag that ReadInMemory fills and returns.
        /// </summary>
        private class InMemoryHelper : IInMemory
        {
            public bool InMemory { get; set; }
            public InMemoryMemCompress InMemoryMemCompress { get; set; }
            public InMemoryPriority InMemoryPriority { get; set; }
            public InMemoryDistribute InMemoryDistribute { get; set; }
            public InMemoryDuplicate InMemoryDuplicate { get; set; }
        }

        /// <summary>
        /// Lets one partition-population routine build table or index partitions without knowing
        /// which it is filling. AddSubpartition uses parentPartNumber as a position in the
        /// storage's Partitions list.
        /// </summary>
        private interface IPopulatePartitionStorageHelper<TPart,TSubPart> where TPart : IPartition where TSubPart : ISubpartition
        {
            CompressionLevel CompressionLevel { get; }
            TPart CreatePartition(string name, string value, int partNumber, int subPartCount, PartitionIndexing partitionIndexing, Interfaces.Storage.IInMemory im);
            void AddPartition(TPart p);
            TSubPart CreateSubpartition(string name, string value, int subPartNumber, PartitionIndexing partitionIndexing, Interfaces.Storage.IInMemory im);
            void AddSubpartition(TSubPart p, int parentPartNumber);
            IInMemory ReadInMemory(IDataRecord reader);
        }

        private sealed class TablePartitionHelper : IPopulatePartitionStorageHelper<HeapTablePartition, HeapTableSubpartition>
        {
            private readonly PartitionedHeapTableStorage m_Storage;
            private readonly bool m_IgnoreSystemPartitions;

            public TablePartitionHelper(PartitionedHeapTableStorage partitionedHeapTableStorage, bool ignoreSystemPartitions)
            {
                m_Storage = partitionedHeapTableStorage;
                m_IgnoreSystemPartitions = ignoreSystemPartitions;
            }

            public CompressionLevel CompressionLevel => m_Storage.CompressionLevel;

            /// <summary>
            /// Every partition is given the partitioning type of the storage it belongs to.
            /// </summary>
            public HeapTablePartition CreatePartition(string name, string value, int partNumber, int subPartCount, PartitionIndexing partitionIndexing, IInMemory im)
            {
                return new HeapTablePartition(name, value, partNumber, subPartCount, m_Storage.PartitioningType, partitionIndexing, im);
            }

            public void AddPartition(HeapTablePartition p)
            {
                // When the ignore flag is set, a system-named partition is dropped instead of
                // being added to storage.
                if (m_IgnoreSystemPartitions && p.SystemName)
                {
                    return;
                }

                m_Storage.Partitions.Add(p);
            }

            public HeapTableSubpartition CreateSubpartition(string name, string value, int subPartNumber, PartitionIndexing partitionIndexing, IInMemory im)
            {
                return new HeapTableSubpartition(name, value, subPartNumber, partitionIndexing, im);
            }

            /// <summary>
            /// System-named subpartitions are skipped under the same flag. Any other subpartition
            /// is appended to the HeapTablePartition at position parentPartNumber in
            /// m_Storage.Partitions.
            /// </summary>
            public void AddSubpartition(HeapTableSubpartition p, int parentPartNumber)
            {
                if (m_IgnoreSystemPartitions && p.SystemName)
                {
                    return;
                }

                ((HeapTablePartition)m_Storage.Partitions[parentPartNumber]).Subpartitions.Add(p);
            }

            /// <summary>
            /// InMemory is true only when the INMEMORY value equals exactly ENABLED. The other
            /// columns are read with "as string", so a DBNull reaches Parse as null.
            /// </summary>
            public IInMemory ReadInMemory(IDataRecord reader)
            {
                return new InMemoryHelper
                {
                    InMemory = "ENABLED".Equals(reader["INMEMORY"]),
                    InMemoryPriority = InMemoryPriority.Parse(reader["INMEMORY_PRIORITY"] as string),
                    InMemoryDistribute = InMemoryDistribute.Parse(reader["INMEMORY_DISTRIBUTE"] as string),
                    InMemoryMemCompress = InMemoryMemCompress.Parse(reader["INMEMORY_COMPRESSION"] as string),
                    InMemoryDuplicate = InMemoryDuplicate.Parse(reader["INMEMORY_DUPLICATE"] as string)
                };
            }
        }

        private sealed class IndexPartitionHelper : IPopulatePartitionStorageHelper<IndexPartition, IIndexSubpartition>
        {
            private readonly bool m_Global;
            private readonly PartitionedIndexStorage m_Storage;
            private readonly bool m_IgnoreSystemPartitions;
            private readonly RelationalIndexType m_Indextype;

            /// <summary>
            /// The direct cast requires i.Storage to be a PartitionedIndexStorage.
            /// </summary>
            public IndexPartitionHelper(Index i, bool ignoreSystemPartitions)
            {
                m_Indextype = i.IndexType;
                m_Storage = (PartitionedIndexStorage)i.Storage;
                // Global defaults to true. It becomes false only when the storage implements
                // IPartitionedIndexStorage and reports itself as not global.
                m_Global = true;

                if (i.Storage is IPartitionedIndexStorage pStorage && !pStorage.Global)
                {
                    m_Global = false;
                }

                m_IgnoreSystemPartitions = ignoreSystemPartitions;
            }

            public CompressionLevel CompressionLevel => m_Storage.CompressionLevel;

            public IndexPartition CreatePartition(string name, string value, int partNumber, int subPartCount, PartitionIndexing partitionIndexing, IInMemory im)
            {
                // Uses a bit test, so any index type that carries the IOT flag gets an
                // IOTPartition. In that case subPartCount, partitionIndexing and im are not used.
                if ((m_Indextype & RelationalIndexType.IOT) != 0)
                {
                    return new IOTPartition(name, value, partNumber, m_Storage.PartitioningType);
                }

                // NB HASH partitions need name, but shouldn't have HIGH_VALUE
                if (m_Storage.PartitioningType == PartitioningType.Hash)
                {
                    value = null;
                }

                return new IndexPartition(name, value, partNumber, subPartCount, m_Storage.PartitioningType);
            }

            public void AddPartition(IndexPartition p)
            {
                if (m_IgnoreSystemPartitions && p.SystemName)
                {
                    return;
                }

                m_Storage.Partitions.Add(p);
            }

            public IIndexSubpartition CreateSubpartition(string name, string value, int subPartNumber, PartitionIndexing partitionIndexing, IInMemory im)
            {
                // Each index subpartition records whether its index is global.
                return new IndexSubpartition(name, value, subPartNumber, partitionIndexing, im, m_Global);
            }

            public void AddSubpartition(IIndexSubpartition p, int parentPartNumber)
            {
                if (m_IgnoreSystemPartitions && p.SystemName)
                {
                    return;
                }

                ((IndexPartition)m_Storage.Partitions[parentPartNumber]).Subpartitions.Add(p);
            }

            /// <summary>
            /// No in-memory settings are read for index partitions, so the populating routine
            /// passes null as im for them.
            /// </summary>
            public IInMemory ReadInMemory(IDataRecord reader)
            {
                return null;
            }
        }

        /// <summary>
        /// Heap table subpartitions parse COMPRESS_FOR into their compression level. Any other
        /// subpartition only gets RowStoreBasic or NoCompress from COMPRESSION. TABLESPACE_NAME
        /// must hold a string, because casting a DBNull to string throws.
        /// </summary>
        private static void PopulateStorage(ISubpartition subPart, IDataRecord reader)
        {
            subPart.Tablespace = (string) reader["TABLESPACE_NAME"];

            if (subPart is HeapTableSubpartition htsp)
            {
                htsp.CompressionLevel = CompressionLevel.Parse(reader["COMPRESS_FOR"] as string);
            }
            else
            {
                subPart.CompressionLevel = reader["COMPRESSION"].Equals("ENABLED")
                    ? CompressionLevel.RowStoreBasic
                    : CompressionLevel.NoCompress;
            }

            if (subPart is IndexSubpartition indexPart)
            {
                // The Unusable flag is set only for index subpartitions, and only when STATUS is
                // exactly UNUSABLE.
                indexPart.Unusable = reader["STATUS"].Equals("UNUSABLE");
            }
        }

        /// <summary>
        /// Seals the tables, indexes and materialized views held in the factory's m_All lists, plus
        /// m_Views. It also seals the operators, indextypes and transformations already held by
        /// Database.
        /// </summary>
        private void SealAllObjects()
        {
            foreach (var tbl in m_AllTables)
            {
                tbl.MakeReadOnly();
            }
            foreach (var idx in m_AllIndexes)
            {
                idx.MakeReadOnly();
            }
            foreach (var mview in m_AllMaterializedViews)
            {
                mview.MakeReadOnly();
            }
            foreach (var mview in m_Views)
            {
                mview.MakeReadOnly();
            }
            foreach (var op in Database.Operators)
            {
                op.MakeReadOnly();
            }
            foreach (var it in Database.Indextypes)
            {
                it.MakeReadOnly();
            }
            foreach (var tf in Database.Transformations)
            {
                tf.MakeReadOnly();
            }
        }

        private void SetDatabaseObject()
        {
            // The dependency collection is assigned rather than copied in with AddRange. The
            // privilege lists go into four separate collections by kind.
            Database.Dependencies = m_Deps;
            Database.Views.AddRange(m_Views);
            Database.Tables.AddRange(m_Tables);
            Database.Indexes.AddRange(m_Indexes);
            Database.Functions.AddRange(m_Functions);
            Database.Procedures.AddRange(m_Procedures);
            Database.Types.AddRange(m_Types);
            Database.Packages.AddRange(m_Packages);
            Database.PackageBodies.AddRange(m_PackageBodies);
            Database.Triggers.AddRange(m_Triggers);
            Database.Sequences.AddRange(m_Sequences);
            Database.Synonyms.AddRange(m_Synonyms);
            Database.PublicSynonyms.AddRange(m_PublicSynonyms);
            Database.UserObjectPrivileges.AddRange(m_Privileges.ObjectPrivileges);
            Database.UserSystemPrivileges.AddRange(m_Privileges.SystemPrivileges);
            Database.UserRolesPrivileges.AddRange(m_Privileges.RolePrivileges);
            Database.UserPrivileges.ProgUnitPrivileges.AddRange(m_Privileges.ProgUnitPrivileges);
            Database.Users.AddRange(m_Users);
            Database.Clusters.AddRange(m_Clusters);
            Database.Jobs.AddRange(m_Jobs);
            Database.Schedules.AddRange(m_Schedules);
            Database.QueueTables.AddRange(m_QueueTables);
            Database.Queues.AddRange(m_Queues);
        }

        /// <summary>
        /// Strings go through decimal.TryParse using the current culture, and unparseable text
        /// yields null. For example, "12.5" gives 12.5m under a culture that uses a period as the
        /// decimal separator, while "abc" gives null. DBNull yields null. Any other value is
        /// unboxed, so it must be a boxed decimal.
        /// </summary>
        private static decimal? CastOrParseDecimal(object o)
        {
            if (o is string s)
            {
                return decimal.TryParse(s, out var ret) ? ret : (decimal?)null;
            }
            if (!Convert.IsDBNull(o))
            {
                return (decimal?) o;
            }
            return null;
        }

        /// <summary>
        /// DBNull gives null without calling the converter. A plain null is not DBNull, so it is
        /// passed on to the converter.
        /// </summary>
        private static T? ConvertIfNotDBNull<T>(object o, System.Converter<object,T?> converter) where T:struct 
        {
            if (!Convert.IsDBNull(o))
            {
                return converter(o);
            }
            return null;
        }

        /// <summary>
        /// Reference-type counterpart of the overload above, with the same DBNull handling.
        /// </summary>
        private static T ConvertIfNotDBNull<T>(object o, System.Converter<object, T> converter) where T : class 
        {
            if (!Convert.IsDBNull(o))
            {
                return converter(o);
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive reading, so "yes" gives true and "No" gives false. DBNull and any other
        /// text, such as "Y", give null. A non-string, non-DBNull value makes the cast throw.
        /// </summary>
        private static bool? ReadNullableBool(IDataReader reader, string fieldname)
        {
            var yesOrNo = reader[fieldname];
            if (yesOrNo is DBNull)
            {
                return null;
            }
            var yesOrNoStr = (string) yesOrNo;
            if (yesOrNoStr.Equals("YES", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (yesOrNoStr.Equals("NO", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return null;
        }

        /// <summary>
        /// The constraint keeps the index only by name and schema. Its direct Index reference is
        /// cleared.
        /// </summary>
        private static void SetDependencyIndex(IndexConstraint indexConstraint, Index index)
        {
            indexConstraint.DependencyIndexName = index.Name;
            indexConstraint.DependencyIndexSchema = index.Schema;
            indexConstraint.Index = null;
        }

        /// <summary>
        /// Sets the index's parallel degree and instances to 1 when its parent has a parallel degree or instance count of 2 or more
        /// </summary>
        private static void SetParallelForIndex(Index idx)
        {
            // The cast requires Parent to be a TableStoredObject. For example, a parent with
            // degree 4 and instances 1 sets both index values to 1, while a parent with 1 and 1
            // leaves the index unchanged.
            var tableOrIndex = (TableStoredObject)idx.Parent;
            if (tableOrIndex.ParallelDegree >= 2 || tableOrIndex.ParallelInstances >= 2)
            {
                idx.ParallelDegree = 1;
                idx.ParallelInstances = 1;
            }
        }
    }
}
