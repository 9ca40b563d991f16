/*
 * Builds an Index object-model entry from a parsed CREATE INDEX statement and attaches it to a
 * table, view, materialized view or cluster in a schema-compare database. ParseAndConvert parses
 * the script text, FindTable resolves the indexed target, and Convert sets defaults, picks the
 * index type, then fills columns and storage through PopulateTableIndex or PopulateBitmapIndex,
 * which both end in FillInProperties. Every step reads the one parsed statement held by the
 * converter. The script text travels along as sourceFile so that expression columns and partition
 * values can be read back out of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    using IPartition = ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition;
    internal class ParsedIndexConverter
    {
        /// <summary>
        /// Parsed statement supplied at construction and never reassigned; every conversion method
        /// reads its clauses from here.
        /// </summary>
        private readonly ICreateIndexStatement m_Statement;

        public ParsedIndexConverter(ICreateIndexStatement statement)
        {
            this.m_Statement = statement;
        }

        public IIndex Convert(IFolderSchemaMapper schemaRemapper, ObjectModel.SchemaCompareDatabase database, string sourceFile)
        {
            // The target is resolved first because column references, virtual-column checks and
            // local partitioning all need the table object.
            return this.Convert(schemaRemapper, this.FindTable(schemaRemapper, database), sourceFile);
        }

        public IIndex Convert(IFolderSchemaMapper schemaRemapper, TableObject table, string sourceFile)
        {
            // Starting values: a normal, visible index with parallel degree and instances of 1,
            // with unusable and unique copied from the statement. The schema is remapped so a
            // folder script lands in the schema being compared. FillInProperties later overwrites
            // visibility and parallel settings whenever the index clause carries properties.
            Index index = new Index(schemaRemapper.GetRemappedSchema(this.m_Statement.Schema), this.m_Statement.Name, table)
            {
                IndexType = RelationalIndexType.Normal,
                Visible = true,
                Unusable = this.m_Statement.Unusable,
                ParallelDegree = 1,
                ParallelInstances = 1,
                Unique = this.m_Statement.Unique
            };

            // Bitmap is set before the function check below so that check can upgrade it to
            // FunctionBitmap.
            if (this.m_Statement.Bitmap) index.IndexType = RelationalIndexType.Bitmap;

            if (this.m_Statement.TableIndexClause != null)
            {
                // The index counts as function-based when any indexed column matches a virtual
                // column of the table (same short name, and same parent table name when the column
                // is qualified), or when any column is descending or an expression. For example,
                // an index on (a DESC) over a table with no virtual columns becomes Function, or
                // FunctionBitmap if it is a bitmap index.
                if (this.m_Statement.TableIndexClause.Columns.Any(c =>
                        table.Columns.Any(tc =>
                            (c.Item1.Parent == null || tc.Parent.Name == c.Item1.Parent.Name) &&
                            tc.Name == c.Item1.ShortName && tc.Virtual))
                    ||
                    this.m_Statement.TableIndexClause.Columns.Any(x => x.Item2 == Order.DESC || x.Item1.IsExpression))
                    index.IndexType = this.m_Statement.Bitmap ? RelationalIndexType.FunctionBitmap : RelationalIndexType.Function;
            }

            // The table clause takes precedence over the bitmap clause. With neither, the index is
            // typed as a cluster index and no columns or properties are filled in.
            if (this.m_Statement.TableIndexClause != null)
                this.PopulateTableIndex(index, table, sourceFile);
            else if (this.m_Statement.BitmapIndexClause != null)
                this.PopulateBitmapIndex(index, table, sourceFile);
            else
                index.IndexType = RelationalIndexType.Cluster;

            return index;
        }

        private void PopulateBitmapIndex(Index index, TableObject table, string sourceFile)
        {
            // Bitmap clause columns are built with short names, unlike the table clause path.
            var columns = this.m_Statement.BitmapIndexClause.Columns;
            index.Columns.AddRange(columns.Select(x => new Tuple<ITableColumn, Order>(
                CreateIndexColumn(x.Item1, table, x.Item2 == Order.DESC, sourceFile, true),
                x.Item2 == Order.DESC ? Order.DESC : Order.ASC)));

            var joinedColumns = this.m_Statement.BitmapIndexClause.JoinedColumns;
            // JoinedColumns is replaced by a fresh list, one pair per join condition. Neither side
            // of a pair is marked descending.
            index.JoinedColumns = new List<Tuple<ITableColumn, ITableColumn>>();
            index.JoinedColumns.AddRange(joinedColumns.Select(x => new Tuple<ITableColumn, ITableColumn>(
                CreateIndexColumn(x.Item1, table, false, sourceFile, true),
                CreateIndexColumn(x.Item2, table, false, sourceFile, true))));

            // Columns are added before FillInProperties runs, because a partitioned index with no
            // partition fields of its own falls back to these columns.
            FillInProperties(index, table, this.m_Statement.BitmapIndexClause.Properties, sourceFile);
        }

        /// <summary>
        /// Builds one index column reference, starting from the index's own table schema and name.
        /// For a qualified non-expression column, the parent's schema is used when it has one. The
        /// table name stays the index's table when the parent has no schema and the table has a
        /// column with the parent's name; otherwise the parent's name is used.
        /// </summary>
        private static Index.TableColumn CreateIndexColumn(IColumnName columnName, TableObject table, bool descending, string sourceFile, bool useShortName)
        {
            string schema = table.Schema;
            string tableName = table.Name;
            if ((!columnName.IsExpression && columnName.Parent != null))
            {
                schema = !string.IsNullOrEmpty(columnName.Parent.Schema) ? columnName.Parent.Schema : table.Schema;
                tableName = (string.IsNullOrEmpty(columnName.Parent.Schema) && table.Columns.Any(x => x.Name == columnName.Parent.Name)) ? table.Name : columnName.Parent.Name;
            }

            // With useShortName false the long name is used, falling back to the short name when
            // the long name is null.
            string column = !useShortName ? columnName.LongName ?? columnName.ShortName : (columnName.ShortName);
            // For an expression, the stored text is pulled from the script rather than taken from
            // a name.
            if (columnName.IsExpression)
                column = columnName.GetExpression(sourceFile);

            // Expression columns are always flagged descending, whatever order the script gives.
            bool isDescending = descending || columnName.IsExpression;

            return new Index.TableColumn(schema, tableName, isDescending, column);
        }

        private void PopulateTableIndex(Index index, TableObject table, string sourceFile)
        {
            var columns = this.m_Statement.TableIndexClause.Columns;
            // Table clause columns prefer long names (useShortName is false).
            index.Columns.AddRange(columns.Select(x => new Tuple<ITableColumn, Order>(
                CreateIndexColumn(x.Item1, table, x.Item2 == Order.DESC, sourceFile, false),
                x.Item2 == Order.DESC ? Order.DESC : Order.ASC)));

            FillInProperties(index, table, this.m_Statement.TableIndexClause.Properties, sourceFile);
        }

        /// <summary>
        /// Copies index properties onto the index. A null properties object returns at once and
        /// keeps the defaults from Convert. Otherwise it produces one of three storage shapes:
        /// domain, partitioned or plain.
        /// </summary>
        public static void FillInProperties(Index index, TableObject table, IIndexProperties properties, string sourceFile)
        {
            // Fixed value 1 written to both freelist settings of a domain index.
            const int hwm = 1;

            if (properties == null) return;
            index.Visible = properties.Visible;

            index.ParallelDegree = properties.ParallelDegree;
            index.ParallelInstances = properties.ParallelInstances;

            index.Indexing = Indexing.Parse(properties.Indexing);

            // A domain type overrides any type chosen earlier, including Function. Reverse can
            // still be added at the end.
            if (properties.DomainIndexType != null)
            {
                index.IndexType = RelationalIndexType.Domain;
                // An unqualified CONTEXT type is assigned to the CTXSYS schema. Any other
                // unqualified type keeps a null schema.
                index.DomainIndexTypeSchema = (properties.DomainIndexType.Schema == null && properties.DomainIndexType.Name == "CONTEXT") ? "CTXSYS" : properties.DomainIndexType.Schema;
                index.DomainIndexTypeName = properties.DomainIndexType.Name;
                index.DomainIndexParameters = properties.DomainParameters;

                // The cast expects the storage created with the Index to be IndexStorage. Fixed
                // IniTrans, logging, freelist and PctFree values replace whatever the script gave;
                // only the compression comes from the script.
                IndexStorage storage = (IndexStorage)index.Storage;
                storage.IniTrans = 0;
                storage.Logging = true;
                storage.FreeLists = hwm;
                storage.FreelistGroups = hwm;
                storage.PctFree = 0;
                storage.CompressionLevel = properties.Compression != null ? CompressionLevel.Parse(properties.Compression.CompressionLevel) : CompressionLevel.NoCompress;
            }
            else
            {
                if (properties.GlobalLocalPartition != null)
                {
                    var glp = properties.GlobalLocalPartition;
                    PartitioningType partitioningType = PartitioningType.List; // = RANGE or HASH can only be specified for a global partitioned index
                    IEnumerable<string> partitionFields = glp.PartitionFields;
                    PartitioningType subpartitioningType = PartitioningType.None;
                    string[] hardcodedPartitionValues = null;
                    IList<string> subpartitionFields = null;

                    // A global partitioned index must name RANGE or HASH; anything else throws
                    // NotSupportedException.
                    if (glp.Global)
                    {
                        if (glp.RangePartition)
                            partitioningType = PartitioningType.Range;
                        else if (glp.HashPartition)
                            partitioningType = PartitioningType.Hash;
                        else
                        {
                            throw new NotSupportedException("Hash type not RANGE or HASH for global partition");
                        }
                    }
                    else
                    {
                        // A local index copies partitioning type, fields, subpartitioning and
                        // partition values from the table, but only when the table is a
                        // TableStoredObject with PartitionedStorage. Otherwise it keeps List
                        // partitioning, the script's fields and no table values.
                        var tableStoredObject = table as TableStoredObject;
                        if (tableStoredObject != null)
                        {
                            var localParition = tableStoredObject.Storage as PartitionedStorage;
                            if (localParition != null)
                            {
                                partitioningType = localParition.PartitioningType;
                                // Ordered by PartNumber so the values can be matched to script
                                // partitions by position below.
                                hardcodedPartitionValues = localParition.GetPartitions().OrderBy(p => p.PartNumber).Select(p => p.Value).ToArray();
                                partitionFields = localParition.PartitionFields;
                                subpartitioningType = localParition.SubpartitioningType;
                                subpartitionFields = localParition.SubpartitionFields;
                            }
                        }
                    }

                    // Replaces the index's storage, so none of the default IndexStorage settings
                    // carry over to a partitioned index.
                    PartitionedIndexStorage ps = new PartitionedIndexStorage(partitioningType, subpartitioningType, glp.PartitionCount, glp.Global);
                    index.Storage = ps;

                    // Tracks whether the field sequence yielded anything. When it is empty, the
                    // index's own columns, already added by the Populate methods, become the
                    // partition fields.
                    bool anyPartitionFields = false;
                    foreach (string partitionField in partitionFields)
                    {
                        ps.PartitionFields.Add(partitionField);
                        anyPartitionFields = true;
                    }

                    if (subpartitionFields != null)
                    {
                        foreach (string field in subpartitionFields)
                        {
                            ps.SubpartitionFields.Add(field);
                        }
                    }

                    if (!anyPartitionFields)
                    {
                        foreach (var tuple in index.Columns)
                        {
                            ps.PartitionFields.Add(tuple.Item1.Column);
                        }
                    }

                    ps.Tablespace = properties.Tablespace;
                    ps.IniTrans = properties.IniTrans;
                    ps.PctFree = properties.PctFree;
                    ps.Logging = properties.Logging;
                    // The index-level compression chosen here is what partitions without their own
                    // clause fall back on below.
                    ps.CompressionLevel = properties.Compression != null ? CompressionLevel.Parse(properties.Compression.CompressionLevel) : CompressionLevel.NoCompress;

                    if (properties.StorageClause != null)
                    {
                        ps.MinExtents = properties.StorageClause.MinExtents;
                        ps.NextExtent = properties.StorageClause.NextExtent;
                        ps.InitialExtent = properties.StorageClause.InitialExtent;
                        ps.MaxExtents = properties.StorageClause.MaxExtents;

                        ps.FreeLists = properties.StorageClause.FreeLists;
                        ps.FreelistGroups = properties.StorageClause.FreeListGroups;
                        ps.PctIncrease = properties.StorageClause.PctIncrease;
                        ps.BufferPool = EnumUtils.ParseNullEnumValue<BufferPool>(properties.StorageClause.BufferPool);
                    }

                    // The running position numbers partitions from 0 in script order and also
                    // selects the matching table partition value.
                    int i = 0;
                    foreach (IPartition part in glp.Partitions)
                    {
                        string partitionValue;
                        // When the local index follows a partitioned table, partition values come
                        // from the table in partition-number order and are matched to the script's
                        // partitions by position; script partitions beyond the table's count use
                        // their own values.
                        if (hardcodedPartitionValues != null && hardcodedPartitionValues.Any() && i < hardcodedPartitionValues.Length)
                        {
                            partitionValue = hardcodedPartitionValues[i];
                        }
                        else
                        {
                            partitionValue = part.Value(sourceFile);
                        }

                        // The position is incremented here, so the next partition gets the next
                        // number and the next table value.
                        IndexPartition p = new IndexPartition(part.Name, partitionValue, i++, 0, partitioningType);
                        if (part.StorageClause != null)
                        {
                            p.MinExtents = part.StorageClause.MinExtents;
                            p.NextExtent = part.StorageClause.NextExtent;
                            p.InitialExtent = part.StorageClause.InitialExtent;
                            p.MaxExtents = part.StorageClause.MaxExtents;

                            p.FreeLists = part.StorageClause.FreeLists;
                            p.FreelistGroups = part.StorageClause.FreeListGroups;
                            p.PctIncrease = part.StorageClause.PctIncrease;
                            p.BufferPool = EnumUtils.ParseNullEnumValue<BufferPool>(part.StorageClause.BufferPool);
                        }

                        p.Tablespace = part.Tablespace;
                        p.IniTrans = part.IniTrans;
                        p.PctFree = part.PctFree;
                        p.Logging = part.Logging;
                        // A partition with no unusable setting inherits the index's flag.
                        p.Unusable = part.Unusable ?? index.Unusable;
                        if (part.Compression != null)
                        {
                            p.CompressionLevel = CompressionLevel.Parse(part.Compression.CompressionLevel);
                        }
                        else
                        {
                            // Without its own compression clause, a partition gets NoCompress when
                            // the index does, and RowStoreBasic for any other index-level setting.
                            // For example, index-level COMPRESS ADVANCED still gives the partition
                            // RowStoreBasic.
                            p.CompressionLevel = (ps.CompressionLevel == CompressionLevel.NoCompress) ? CompressionLevel.NoCompress : CompressionLevel.RowStoreBasic;
                        }

                        if (part.Subpartitions != null)
                        {
                            // Subpartition numbering restarts at 0 inside each partition.
                            int type2Index = 0;
                            foreach (var subpart in part.Subpartitions)
                            {
                                var value = subpart.Value(sourceFile);
                                // Unusable falls back to the partition's value, which itself may
                                // already have fallen back to the index's flag.
                                IndexSubpartition sp = new IndexSubpartition(subpart.Name, value,
                                    type2Index++, PartitionIndexing.Parse(subpart.PartitionIndexing), null, glp.Global)
                                {
                                    Tablespace = subpart.Tablespace,
                                    Unusable = subpart.Unusable ?? p.Unusable
                                };

                                // Same compression fallback as for partitions, but taken from the
                                // parent partition instead of the index.
                                if (subpart.Compression != null)
                                {
                                    sp.CompressionLevel = CompressionLevel.Parse(subpart.Compression.CompressionLevel);
                                }
                                else if (p.CompressionLevel == CompressionLevel.NoCompress)
                                {
                                    sp.CompressionLevel = CompressionLevel.NoCompress;
                                }
                                else
                                {
                                    sp.CompressionLevel = CompressionLevel.RowStoreBasic;
                                }

                                p.Subpartitions.Add(sp);
                            }
                        }

                        ps.Partitions.Add(p);
                    }
                }
                else
                {
                    // Plain storage mutates the IndexStorage created with the Index, so the cast
                    // expects that storage type.
                    IndexStorage storage = (IndexStorage)index.Storage;

                    storage.Tablespace = properties.Tablespace;
                    storage.PctFree = properties.PctFree;
                    storage.IniTrans = properties.IniTrans;
                    storage.Logging = properties.Logging;

                    // When logging or all storage is included by the shared options, a missing
                    // LOGGING clause is recorded as true. Otherwise it stays null.
                    if (SchemaObject.Options[Option.IncludeStorageLogging] || SchemaObject.Options[Option.IncludeAllStorage])
                    {
                        if (properties.Logging == null)
                        {
                            storage.Logging = true;
                        }
                    }

                    storage.CompressionLevel = properties.Compression != null ? CompressionLevel.Parse(properties.Compression.CompressionLevel) : CompressionLevel.NoCompress;

                    if (properties.StorageClause != null)
                    {
                        storage.MinExtents = properties.StorageClause.MinExtents;
                        storage.NextExtent = properties.StorageClause.NextExtent;
                        storage.InitialExtent = properties.StorageClause.InitialExtent;
                        storage.MaxExtents = properties.StorageClause.MaxExtents;

                        storage.FreeLists = properties.StorageClause.FreeLists;
                        storage.FreelistGroups = properties.StorageClause.FreeListGroups;
                        storage.PctIncrease = properties.StorageClause.PctIncrease;
                        storage.BufferPool = EnumUtils.ParseNullEnumValue<BufferPool>(properties.StorageClause.BufferPool);
                    }
                }
            }

            // Reverse is combined by bitwise OR with whichever type was chosen above, such as
            // Normal, Bitmap or Domain.
            if (properties.Reverse)
                index.IndexType |= RelationalIndexType.Reverse;
        }

        /// <summary>
        /// Uses the first non-null clause (table, then bitmap, then cluster) and remaps its target
        /// schema. It then searches tables, views, materialized views and clusters in that order
        /// and returns the first match. If nothing matches, it constructs a new Table for that
        /// schema and name so conversion can still proceed.
        /// </summary>
        private TableObject FindTable(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database)
        {
            IIndexClause indexClause = this.m_Statement.TableIndexClause ?? this.m_Statement.BitmapIndexClause ?? this.m_Statement.ClusterIndexClause;
            var schema = schemaRemapper.GetRemappedSchema(indexClause.TargetSchema);
            if (database.Tables.Contains(schema, indexClause.TargetName))
                return (TableObject)database.Tables[schema, indexClause.TargetName];
            if (database.Views.Contains(schema, indexClause.TargetName))
                return (TableObject)database.Views[schema, indexClause.TargetName];
            if (database.MaterializedViews.Contains(schema, indexClause.TargetName))
                return (TableObject)database.MaterializedViews[schema, indexClause.TargetName];
            if (database.Clusters.Contains(schema, indexClause.TargetName))
                return (Cluster)database.Clusters[schema, indexClause.TargetName];

            return new Table(schema, indexClause.TargetName, database);
        }

        public static IIndex ParseAndConvert(IFolderSchemaMapper schemaRemapper, string fileContents, ObjectModel.SchemaCompareDatabase database)
        {
            SqlParser parser = new SqlParser();
            // The whole script text is passed on as sourceFile, so expression columns and
            // partition values are read from the same text that was parsed.
            ParsedIndexConverter converter = new ParsedIndexConverter(parser.ParseIndex(fileContents));
            return converter.Convert(schemaRemapper, database, fileContents);
        }
    }
}
