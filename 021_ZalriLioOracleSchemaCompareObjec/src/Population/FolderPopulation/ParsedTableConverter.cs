/*
 * Builds a schema-compare Table object from one parsed CREATE TABLE statement and the ALTER
 * statements attached to it. ParseAndConvert parses file text and hands the result to a new
 * converter. Convert then works in a fixed order: table properties, object-type columns, ILM
 * policies, declared columns, hidden nested-table columns, constraints, primary-key not-null
 * fixes, log groups, storage and partitions, index alters, period-fors and clustering. The
 * instance keeps the statement, the database given to Convert and a running ILM name counter, so
 * each instance serves one statement. Constraints must exist before the not-null pass, IOT storage
 * and index alters, because all three read IndexConstraints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.ExtensionMethods;
using Table = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Table;
using Aver = ZalriLio.DalbeBex.Engine.Aver;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    using IConstraint = ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IConstraint;
    using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
    internal class ParsedTableConverter
    {
        /// <summary>
        /// Parsed statement every conversion step reads from; it is fixed in the constructor and
        /// never replaced.
        /// </summary>
        private readonly ICreateTableStatement m_Statement;

        /// <summary>
        /// Suffix for generated ILM policy names. It starts at 0 and is post-incremented on each
        /// GetIlmPolicy call, so names follow build order: ILM0, ILM1 and so on.
        /// </summary>
        private int m_IlmPolicyNumber;

        /// <summary>
        /// Assigned at the start of Convert; ConvertConstraint reads its IgnoreRules, so constraint
        /// conversion depends on Convert having run first.
        /// </summary>
        private SchemaCompareDatabase m_Database;

        public ParsedTableConverter(ICreateTableStatement statement)
        {
            m_Statement = statement;
        }

        /// <summary>
        /// Remaps the statement's schema once, builds the table under that schema and passes
        /// sourceFile through to the column, constraint and partition converters; remappedSchema is
        /// reused later as the default schema for index alters.
        /// </summary>
        public ITable Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string sourceFile)
        {
            m_Database = database;
            //setup the table.
            var remappedSchema = schemaRemapper.GetRemappedSchema(m_Statement.Schema);

            // The four External* settings other than the driver are copied only when an access
            // driver is present and are null otherwise. A null InMemory flag on the statement
            // becomes false.
            var schemaTable = new Table(remappedSchema, m_Statement.Name, database)
            {
                Temporary = m_Statement.GlobalTemporary,
                Cache = m_Statement.Properties.Cache,
                RowDependencies = m_Statement.Properties.RowDependencies,
                RowMovement = m_Statement.Properties.RowMovement,
                ParallelDegree = m_Statement.Properties.ParallelDegree,
                ParallelInstances = m_Statement.Properties.ParallelInstances,
                TableLock = m_Statement.Alters.TableLock,
                Readonly = m_Statement.Alters.ReadOnly,
                Comment = m_Statement.TableComment,
                ExternalAccessDriver = m_Statement.PhysicalProperties.ExternalAccessDriver,
                ExternalDefaultDirectory = m_Statement.PhysicalProperties.ExternalAccessDriver == null ? null : m_Statement.PhysicalProperties.ExternalDefaultDirectory,
                ExternalAccessParameters = m_Statement.PhysicalProperties.ExternalAccessDriver == null ? null : m_Statement.PhysicalProperties.ExternalAccessParameters,
                ExternalLocations = m_Statement.PhysicalProperties.ExternalAccessDriver == null ? null : m_Statement.PhysicalProperties.ExternalLocations,
                ExternalRejectLimit = m_Statement.PhysicalProperties.ExternalAccessDriver != null
                    ? m_Statement.PhysicalProperties.ExternalRejectLimit
                    : null,
                RowArchival = m_Statement.Properties.RowArchival,
                InMemory = m_Statement.InMemory ?? false,
                InMemoryDuplicate = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.InMemoryDuplicate.Parse(m_Statement.InMemoryDuplicate),
                InMemoryPriority = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.InMemoryPriority.Parse(m_Statement.InMemoryPriority),
                InMemoryMemCompress = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.InMemoryMemCompress.Parse(m_Statement.InMemoryMemCompress),
                InMemoryDistribute = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.InMemoryDistribute.Parse(m_Statement.InMemoryDistribute),
            };

            // A type name marks an object table. Its columns are derived from the type and added
            // before the declared columns, so they come first in Columns.
            if (m_Statement.TypeName != null)
            {
                schemaTable.TableType = TableType.Object;
                schemaTable.ObjectTableTypeName = m_Statement.TypeName;
                schemaTable.ObjectTableTypeSchema = m_Statement.TypeSchema;

                foreach (var column in ParsedColumnHelper.ParseColumnsFromType(database, schemaTable))
                {
                    schemaTable.Columns.Add(column);
                }
            }

            // The ILM clause inside CREATE is built first and so takes the lowest policy number,
            // before any ILM alters.
            if (m_Statement.IlmClause != null)
            {
                var policy = GetIlmPolicy(schemaTable, m_Statement.IlmClause);
                schemaTable.IlmPolicies.Add(policy);
            }

            foreach (var ilmClause in m_Statement.Alters.IlmStatements)
            {
                // Only ADD and DISABLE_ALL are acted on; other clause types are ignored.
                // DISABLE_ALL affects only policies already added. For example, a CREATE clause,
                // then DISABLE_ALL, then ADD gives ILM0 disabled and ILM1 enabled.
                switch (ilmClause.ClauseType)
                {
                    case "ADD":
                        schemaTable.IlmPolicies.Add(GetIlmPolicy(schemaTable, ilmClause));
                        break;
                    case "DISABLE_ALL":
                        schemaTable.IlmPolicies.ForEach(x => x.Enabled = false);
                        break;
                }
            }

            if (m_Statement.GlobalTemporary)
            {
                // Only global temporary tables get a duration: ON COMMIT PRESERVE gives Session,
                // otherwise Transaction.
                schemaTable.TemporaryDataDuration = m_Statement.PreserveDataOnCommit ? TemporaryDataDuration.Session : TemporaryDataDuration.Transaction;
            }

            // Positions start at 1 for the declared columns whether or not object-type columns
            // were added, and the counter continues into the hidden nested-table columns below.
            var columnIndex = 1;
            foreach (var column in m_Statement.Columns)
            {
                var columnConverter = new ParsedTableColumnConverter(column, columnIndex++);
                // Comments are matched by exact name equality. A column with no comment gets an
                // empty string rather than null.
                var comment = m_Statement.ColumnComments.FirstOrDefault(c => c.ColumnName == column.Name);
                // By default a column inherits the table's InMemory and MemCompress settings and
                // keeps inMemParseOptions true. A matching per-column INMEMORY clause, found by
                // exact name, overrides both and sets the flag to false.
                var inMemParseOptions = true;
                var inMemory = schemaTable.InMemory;
                var inMemComp = schemaTable.InMemoryMemCompress;
                if (m_Statement.InMemoryColumnClauses != null)
                {
                    var inMemParse = m_Statement.InMemoryColumnClauses.FirstOrDefault(c => c.ColumnName == column.Name);
                    if (inMemParse != null)
                    {
                        inMemParseOptions = false;
                        inMemory = inMemParse.InMemory;
                        inMemComp = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.InMemoryMemCompress.Parse(inMemParse.InmemoryMemcompress);
                    }
                }

                // The converter receives the table, the source file, the resolved comment and the
                // in-memory choice made above.
                schemaTable.Columns.Add(columnConverter.Convert(schemaTable, sourceFile, comment == null ? string.Empty : comment.Comment, inMemParseOptions, inMemory, inMemComp));
            }

            // Nested tables
            var nestedTables = m_Statement.Properties?.ColumnProperties?.NestedTables;
            
            // Each nested-table entry adds a NestedTable object. It also adds a column only when
            // none exists yet with the same name, compared case-insensitively after stripping
            // quotes.
            if (nestedTables != null)
            {
                foreach (var nestedTable in nestedTables)
                {
                    var colName = nestedTable?.ColumnName;
                    // A colName of "items" matches an existing column ITEMS, so no hidden column
                    // is added and only the nested table is recorded.
                    if (colName != null && !schemaTable.Columns.Any(x=>
                        x.Name.Equals(StringUtils.StripDoubleQuotes(colName, false), StringComparison.CurrentCultureIgnoreCase)))
                    {
                        // Add the hidden nested table column
                        var ic = new Column(schemaTable,
                            StringUtils.StripDoubleQuotes(colName, false).ToUpper(), columnIndex++)
                        {
                            Virtual = true,
                            Hidden = true,
                            UserGenerated = false,
                            Datatype = new ZalriLio.Oracle.Common.Datatypes.NestedTable(schemaTable.Schema ,"nested table type")
                        };
                        // The generated column is upper-cased and unquoted, virtual, hidden and
                        // not user generated, and takes the next column position.
                        schemaTable.Columns.Add(ic);
                    }

                    // Add the nested table
                    var nt = GetNestedTable(schemaTable, nestedTable);
                    // The nested table is recorded whether or not a hidden column was added for
                    // it.
                    schemaTable.NestedTables.Add(nt);
                }
            }
            

            Table table = schemaTable;
            // Runs before ColumnsWhichRequireNotNull and ConvertIndexAlters, which both look up
            // the IndexConstraints filled here.
            ConvertConstraints(schemaRemapper, sourceFile, table);

            // Make any column not nullable which is part of a primary key index
            // Doing this now, as we know by now whether a column has a not null constraint from USING INDEX
            ColumnsWhichRequireNotNull(table);

            //Convert the Supplemental Log Groups
            ConvertLogGroups(table);

            // External tables get ExternalStorage and skip partition and segment storage entirely.
            if (table.ExternalAccessDriver != null)
            {
                table.Storage = new ExternalStorage();
            }
            else
            {
                // PopulatePartitions returns null for non-partitioned tables; ConvertStorage
                // accepts that and falls back to segment storage.
                var partitionedStorage = PopulatePartitions(table, sourceFile);
                ConvertStorage(table, sourceFile, partitionedStorage);
            }

            // Index alters are applied after constraints and storage, because the indexes they
            // change hang off IndexConstraints.
            ConvertIndexAlters(table, remappedSchema);

            //Periodfors can be added to partitions but they are separated out here
            foreach (var periodFor in m_Statement.Alters.PeriodFors.Where(x => x != null))
            {
                // Each non-null PERIOD FOR alter becomes one PeriodFor on the table, in statement
                // order.
                var t = GetPeriodFor(table, periodFor);
                table.PeriodFors.Add(t);
            }

            // Table Cluster
            ConvertTableClustering(table);

            // The same object built at the start, now carrying columns, constraints, storage and
            // clustering.
            return table;
        }
        
        /// <summary>
        /// A column gets a generated not-null constraint and is made non-nullable only if it has no
        /// not-null constraint yet and is listed in a primary-key constraint that is validated, not
        /// deferrable and not deferred. A deferrable primary key leaves its columns nullable. The
        /// cast assumes every entry in Columns is a Column.
        /// </summary>
        private static void ColumnsWhichRequireNotNull(Table table)
        {
            foreach (var column in table.Columns)
            {
                if (column.NotNullConstraint == null
                    && table.IndexConstraints.Any(x => x.PrimaryKey && x.Validated && !x.Deferrable && !x.Deferred && x.Columns.Contains(column.Name)))
                {
                    var col = (Column) column;
                    col.NotNullConstraint = ParsedColumnHelper.GetNotNullConstraint(table, column.Name);
                    col.Nullable = false;
                }
            }
        }

        /// <summary>
        /// Name and StorageTable are copied as written. NestedItem is upper-cased and then
        /// unquoted, so a quoted "Items" becomes ITEMS.
        /// </summary>
        private static INestedTable GetNestedTable(ITable table, ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.INestedTable nestedTable)
            => new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.NestedTable(table)
            {
                Name = nestedTable.ColumnName,
                StorageTable = nestedTable.NestedTableName,
                NestedItem = StringUtils.StripDoubleQuotes(nestedTable.ColumnName.ToUpper(), false)
            }; 

        /// <summary>
        /// Flags is true only when PeriodStart is exactly the empty string; a null PeriodStart
        /// gives false.
        /// </summary>
        private static IPeriodFor GetPeriodFor(ITable table, IPeriodForClause periodFor) =>
            new PeriodFor(table)
            {
                Name = periodFor.Name,
                PeriodStart = periodFor.PeriodStart,
                PeriodEnd = periodFor.PeriodEnd,
                Flags = periodFor.PeriodStart == string.Empty
            };

        /// <summary>
        /// Every call consumes one number from m_IlmPolicyNumber, even if the policy is later
        /// disabled. New policies always start enabled; DISABLE_ALL in Convert is what turns them
        /// off.
        /// </summary>
        private IIlmPolicy GetIlmPolicy(ITable table, IIlmClause ilmClause) =>
            new IlmPolicy(table)
            {
                ActionType = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.IlmPolicyActionType.Parse(ilmClause.ActionType),
                CompressionLevel = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.CompressionLevel.Parse(ilmClause.CompressionClause),
                ConditionDays = ilmClause.Days,
                ConditionType = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.IlmPolicyConditionType.Parse(ilmClause.IlmPolicyConditionType),
                CustomFunction = ilmClause.FunctionName,
                Enabled = true,
                Scope = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.IlmPolicyScope.Parse(ilmClause.Sgr),
                TierTableSpace = ilmClause.TieringPartition,
                TierReadOnly = ilmClause.ReadOnlyTiering,
                Name = $"ILM{m_IlmPolicyNumber++}"
            };

        /// <summary>
        /// Each alter finds its index by name, with a schema equal either to the alter's own schema
        /// or to defaultSchema. First throws if no constraint matches. UNUSABLE and RENAME each
        /// apply only their own change and skip the parallel settings; any other alter copies
        /// ParallelDegree and ParallelInstances onto the index.
        /// </summary>
        private void ConvertIndexAlters(Table table, string defaultSchema)
        {
            foreach (var alterStatement in m_Statement.Alters.AlterIndexStatements)
            {
                var index = (Index)table.IndexConstraints.First(x =>
                    x.Index.Name == alterStatement.IndexName.Name &&
                    (x.Index.Schema == alterStatement.IndexName.Schema ||  x.Index.Schema == defaultSchema)).Index;
                if (alterStatement != null)
                {
                    if (alterStatement.Unusable)
                    {
                        index.Unusable = alterStatement.Unusable;
                        continue;
                    }
                    if (alterStatement.IndexRename != null)
                    {
                        index.Name = alterStatement.IndexRename;
                        continue;
                    }
                }

                index.ParallelDegree = alterStatement.ParallelDegree;
                index.ParallelInstances = alterStatement.ParallelInstances;
            }
        }

        /// <summary>
        /// Sets PartitionIndexing and treats the table as partitioned when the properties list any
        /// partitions or partition fields. Without physical properties it stops there. Otherwise
        /// IOT storage is built first, then the segment storage for heap or index organization gets
        /// heap settings, and column properties go to the partitioned storage if there is one, else
        /// to the segment storage.
        /// </summary>
        private void ConvertStorage(Table table, string sourceFile, PartitionedStorage partitionedStorage)
        {
            var clustering = ((ICommonProperties)m_Statement.Properties)?.ColumnProperties;
            var partitioned = false;
            var physicalProperties = m_Statement.PhysicalProperties;
            // With no database attached, column storage is populated as for the TwelveC version.
            var version = table.Database?.DatabaseVersion ?? DatabaseVersion.TwelveC;
            if (m_Statement.Properties != null)
            {
                partitioned = ((ICommonProperties) m_Statement.Properties).Partitions.Any() ||
                              ((ICommonProperties) m_Statement.Properties).PartitionFields.Any();
                table.PartitionIndexing = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing.Parse(m_Statement.Properties.PartitionIndexing);
            }

            if (physicalProperties == null) return;

            //index organized tables
            if (physicalProperties.IndexOrganization)
            {
                PopulateIndexStorage(table, (PartitionedIndexStorage)partitionedStorage, physicalProperties);
            }

            SegmentStorage populateSegmentStorage = null;
            // Heap tables fill their own storage; index-organized tables fill the index segment of
            // the IOT storage. Any other organization leaves populateSegmentStorage null, which
            // skips heap population.
            switch (table.TableOrganization)
            {
                case TableOrganization.Heap:
                    populateSegmentStorage = (SegmentStorage) table.Storage;
                    break;

                case TableOrganization.Index:
                    populateSegmentStorage = (SegmentStorage) ((IndexOrganizedStorage) table.Storage).IndexStorage;
                    break;
            }

            if (populateSegmentStorage != null)
                PartitionedStorageHelper.PopulateHeapStorage(table.Temporary, populateSegmentStorage,
                    physicalProperties, partitioned);

            if (clustering != null)
            {
                PartitionedStorageHelper.PopulateColumnStorage(partitionedStorage?? populateSegmentStorage, clustering, table.Temporary, version);
                PartitionedStorageHelper.PopulateNestedTableProperties(table, clustering);
                PartitionedStorageHelper.SortOutPartitionTablespaces(partitionedStorage);
            }
        }

        /// <summary>
        /// Replaces table.Storage with IOT storage. PctThreshold defaults to 50 when absent. The
        /// overflow segment is built from the OVERFLOW clause, and the index segment uses the
        /// table's physical attributes, with PctFree and IniTrans defaulting to 0. The primary key
        /// becomes the IOT constraint; if it has no index yet, one is built, and that index is
        /// marked IOT and given the index storage.
        /// </summary>
        private static void PopulateIndexStorage(Table table, PartitionedIndexStorage partitionedIndexStorage, ITablePhysicalProperties physicalProperties)
        {
            var iocStorage = new IndexOrganizedStorage
            {
                PctThreshold = (byte)(physicalProperties.PctThreshold ?? 50),
                MappingTable = physicalProperties.MappedTable,
            };

            if (physicalProperties.Overflow != null)
            {
                iocStorage.OverflowColumn = physicalProperties.Overflow.ColumnName;
                iocStorage.OverflowStorage = new SegmentStorage
                {
                    Logging = physicalProperties.Overflow.Logging,
                    PctFree = physicalProperties.Overflow.PctFree,
                    PctUsed = physicalProperties.Overflow.PctUsed,
                    IniTrans = physicalProperties.Overflow.IniTrans,
                    Tablespace = physicalProperties.Overflow.Tablespace
                };
                var storageClause = physicalProperties.Overflow.StorageClause;
                if (storageClause != null)
                {
                    ((SegmentStorage)iocStorage.OverflowStorage).InitialExtent = storageClause.InitialExtent;
                    ((SegmentStorage)iocStorage.OverflowStorage).NextExtent = storageClause.NextExtent;
                    ((SegmentStorage)iocStorage.OverflowStorage).MinExtents = storageClause.MinExtents;
                    ((SegmentStorage)iocStorage.OverflowStorage).MaxExtents = storageClause.MaxExtents;
                    ((SegmentStorage)iocStorage.OverflowStorage).FreeLists = storageClause.FreeLists;
                    ((SegmentStorage)iocStorage.OverflowStorage).FreelistGroups = storageClause.FreeListGroups;
                    ((SegmentStorage)iocStorage.OverflowStorage).PctIncrease = storageClause.PctIncrease;
                    ((SegmentStorage)iocStorage.OverflowStorage).BufferPool = storageClause.BufferPool.ParseNullEnumValue<BufferPool>();
                }
            }

            table.Storage = iocStorage;

            var compressionClause = physicalProperties.Compression;

            {
                // Partitioned index storage is reused when supplied; otherwise a plain
                // IndexStorage is created.
                SegmentStorage indexStorage = partitionedIndexStorage ?? (SegmentStorage)new IndexStorage();
                iocStorage.IndexStorage = (IIndexStorage)indexStorage;
                indexStorage.Logging = physicalProperties.Logging;
                indexStorage.PctFree = physicalProperties.PctFree ?? 0;
                indexStorage.IniTrans = physicalProperties.IniTrans ?? 0;
                indexStorage.PctUsed = physicalProperties.PctUsed;
                indexStorage.Tablespace = physicalProperties.Tablespace;
                var storageClause = physicalProperties.StorageClause;
                if (storageClause != null)
                {
                    indexStorage.InitialExtent = storageClause.InitialExtent;
                    indexStorage.NextExtent = storageClause.NextExtent;
                    indexStorage.MinExtents = storageClause.MinExtents;
                    indexStorage.MaxExtents = storageClause.MaxExtents;
                    indexStorage.FreeLists = storageClause.FreeLists;
                    indexStorage.FreelistGroups = storageClause.FreeListGroups;
                    indexStorage.PctIncrease = storageClause.PctIncrease;
                    indexStorage.BufferPool = storageClause.BufferPool.ParseNullEnumValue<BufferPool>();
                }

                CompressionLevel compression = null;
                if (compressionClause != null)
                {
                    compression = compressionClause.CompressionLevel == null
                        ? null
                        : CompressionLevel.Parse(compressionClause.CompressionLevel);
                }
                // A failed cast to IndexStorage means the partitioned storage was used, so
                // compression goes on the partitioned object instead.
                var indexStorageSpecific = indexStorage as IndexStorage;
                if (indexStorageSpecific != null)
                {
                    indexStorageSpecific.CompressionLevel = compression;
                }
                else
                {
                    partitionedIndexStorage.CompressionLevel = compression;
                    var indexPartitions =
                        partitionedIndexStorage.Partitions.Where(p => p.CompressionLevel == null).OfType<IndexPartition>();
                    foreach (var indexPartition in indexPartitions)
                    {
                        indexPartition.CompressionLevel = partitionedIndexStorage.CompressionLevel;
                    }
                }
            }

            // First throws if there is no primary-key constraint; an index-organized table cannot
            // be built without one.
            var primaryKeyConstraint = table.IndexConstraints.First(x => x.PrimaryKey);
            table.IOTConstraint = primaryKeyConstraint;
            if (primaryKeyConstraint.Index == null)
            {
                var pkConstraintIndex = new Index(table.Schema, primaryKeyConstraint.Name, table)
                {
                    Unique = true,
                    IndexType = RelationalIndexType.Normal,
                    Visible = true,
                    Unusable = false,
                    ParallelDegree = 1,
                    ParallelInstances = 1
                };
                // Each primary-key column becomes an ascending index column on this table, in
                // constraint order.
                pkConstraintIndex.Columns.AddRange(primaryKeyConstraint.Columns.Select(x => Tuple.Create((ITableColumn) new Index.TableColumn(table.Schema, table.Name, false, x), Order.ASC)));
                ((IndexConstraint) primaryKeyConstraint).Index = pkConstraintIndex;
            }

            var iotIndex = (Index) primaryKeyConstraint.Index;
            if (iotIndex != null)
            {
                iotIndex.IndexType = RelationalIndexType.IOT;
                iotIndex.Storage = iocStorage.IndexStorage ?? new IndexStorage();
            }
        }

        /// <summary>
        /// One log group per supplemental log group clause, added in statement order.
        /// </summary>
        private void ConvertLogGroups(Table table)
        {
            foreach (var supplementalLogGroup in m_Statement.SupplementalLogGroups)
            {
                var converter = new ParsedLogGroupConverter(supplementalLogGroup);
                var logGroup = converter.Convert(table);
                table.SupplementalLogGroups.Add(logGroup);
            }
        }
        
        /// <summary>
        /// Converts inline constraints, then ALTER TABLE ADD CONSTRAINT statements.
        /// OrderBy(!PrimaryKey) sorts false first, so the primary key is converted before the
        /// others, which keep their relative order because OrderBy is stable. That lets later
        /// unique constraints be compared against the primary-key index.
        /// </summary>
        private void ConvertConstraints(IFolderSchemaMapper schemaRemapper, string sourceFile, Table table)
        {
            foreach (var constraint in m_Statement.Constraints.OrderBy(c => !c.PrimaryKey))
            {
                ConvertConstraint(schemaRemapper, sourceFile, table, constraint);
            }
            foreach (var alterAddConstraintStatement in m_Statement.Alters.AlterAddConstraintStatements)
            {
                // Each added constraint must target this table by name and schema; the message
                // names both the alter's table and this one.
                Aver.True(
                    alterAddConstraintStatement.TableName.Name == table.Name &&
                    alterAddConstraintStatement.TableName.Schema == table.Schema,
                    "ALTER table ADD CONSTRAINT was for table {0} not {1} as expected.",
                    StringUtils.BuildFullyQualifiedName(alterAddConstraintStatement.TableName.Schema, alterAddConstraintStatement.TableName.Name),
                    table.FullyQualifiedName);
                ConvertConstraint(schemaRemapper, sourceFile, table, alterAddConstraintStatement.Constraint);
            }
        }

        /// <summary>
        /// Check constraints and key constraints are handled here and return early. Foreign keys
        /// follow; any other constraint kind is dropped.
        /// </summary>
        private void ConvertConstraint(IFolderSchemaMapper schemaRemapper, string sourceFile, Table table,
            IConstraint constraint)
        {
            var constraintConverter = new ParsedConstraintConverter(constraint);
            if (constraint.CheckConstraint)
            {
                table.CheckConstraints.Add(constraintConverter.GetCheckConstraint(table, sourceFile, null));
                return;
            }
            if (constraint.PrimaryKey || constraint.Unique)
            {
                // A unique constraint whose column set matches an existing index does not get its
                // own index populated. For example, a unique (A, B) after a primary key on (B, A)
                // reuses the existing index.
                var populateIndex = !IsUniqueConstraintThatWillUseAnotherIndex(table, constraint);
                // When an index is populated and the table is not reference-partitioned,
                // partitions are rebuilt first; the returned storage is not kept here.
                if (populateIndex && !((ICommonProperties) m_Statement.Properties).ReferencePartitioning)
                    PopulatePartitions(table, sourceFile);

                table.IndexConstraints.Add(constraintConverter.GetIndexConstraint(schemaRemapper, table, sourceFile, populateIndex,
                    m_Statement));
                return;
            }

            if (!constraint.ForeignKey) return;

            var fkc = constraintConverter.GetForeignKeyConstraint(schemaRemapper, table, sourceFile);
            // When an active ignore filter exists, a foreign key is kept only if the table owning
            // its referenced index is not skipped. Without a filter, any non-null foreign key is
            // kept.
            if (m_Database.IgnoreRules != null && m_Database.IgnoreRules.IsActiveFilter)
            {
                if(fkc != null && !m_Database.IgnoreRules.IsSkipped("table", fkc.ReferencedIndex.Parent.Name))
                    table.ForeignKeyConstraints.Add(fkc);
            }
            else if (fkc != null)
            {
                table.ForeignKeyConstraints.Add(fkc);
            }
        }

        /// <summary>
        /// Primary keys and non-Table objects always return false, so a primary key always
        /// populates its own index.
        /// </summary>
        private static bool IsUniqueConstraintThatWillUseAnotherIndex(TableObject tableObject, IConstraint constraint)
        {
            var table = tableObject as Table;
            if (table == null || constraint.PrimaryKey) return false;

            return table.IndexConstraints.Any(ic => IndexHasSameColumnsAsConstraintButInADifferentOrder(ic.Index, constraint));
        }

        /// <summary>
        /// Compares columns as sets of equal size, ignoring order, so the same order also matches.
        /// Index (B, A) against constraint (A, B) gives true; index (A, A) against (A, B) gives
        /// false because B is missing from the index. A null index gives false.
        /// </summary>
        private static bool IndexHasSameColumnsAsConstraintButInADifferentOrder(IIndex index, IConstraint constraint)
        {
            if (index == null) return false;

            var colsFromIndex = index.Columns.Select(x => x.Item1.Column).ToList();
            var colsFromConstraint = constraint.PotentialColumns.ToList();

            return colsFromConstraint.Count == colsFromIndex.Count
                && colsFromIndex.All(colsFromConstraint.Contains)
                && colsFromConstraint.All(colsFromIndex.Contains);
        }

        /// <summary>
        /// Parses the text, which also yields the source file name, then converts with a fresh
        /// converter so the ILM numbering starts again at 0.
        /// </summary>
        public static ITable ParseAndConvert(IFolderSchemaMapper schemaRemapper, string fileContents, SchemaCompareDatabase database)
        {
            string sourceFile;
            var result = SqlParser.ParseTable(fileContents, out sourceFile);
            var converter = new ParsedTableConverter(result);
            var table = converter.Convert(schemaRemapper, database, sourceFile);

            return table;
        }

        /// <summary>
        /// Does nothing without a CLUSTERING clause. The type is Interleaved only for the exact
        /// string INTERLEAVED; anything else becomes Linear. Columns are copied in order, and join
        /// entries only when the clause has any.
        /// </summary>
        private void ConvertTableClustering(Table t)
        {
            if (m_Statement.Clustering == null)
                return;

            var cluster = new Clustering(t)
            {
                ClusteringType = m_Statement.Clustering.ClusteringType == "INTERLEAVED" ? ClusteringType.Interleaved : ClusteringType.Linear,
                Parent = t,
                OnLoad = m_Statement.Clustering.OnLoad,
                OnDataMovement = m_Statement.Clustering.OnDataMovement,
            };

            foreach(var cc in m_Statement.Clustering.Columns)
            {
                cluster.ClusteringColumns.Add(new ClusteringColumn(t)
                {
                    GroupId = cc.GroupId,
                    ColumnName = cc.ColumnName,
                    Position = cc.Position,
                    SchemaName = cc.Schema,
                    TableName = cc.Table
                });
            }

            if (m_Statement.Clustering.Joins != null)
            {
                foreach (var cj in m_Statement.Clustering.Joins)
                {
                    cluster.ClusteringJoins.Add(new ClusteringJoin(t)
                    {
                        Owner1 = cj.Owner1,
                        TableName1 = cj.TableName1,
                        ColumnName1 = cj.ColumnName1,
                        Owner2 = cj.Owner2,
                        TableName2 = cj.TableName2,
                        ColumnName2 = cj.ColumnName2
                    });
                }
            }

            // Attaching the cluster last means the table has no clustering until it is fully
            // built.
            t.Clustering = cluster;
        }

        /// <summary>
        /// Returns partitioned storage only when both properties and physical properties exist and
        /// list, range, hash, system or reference partitioning is set; otherwise null. Each call
        /// builds a new PopulatePartitionsStorage, and both Convert and ConvertConstraint call it.
        /// </summary>
        public ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage PopulatePartitions(
            ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Table table, string sourceFile)
        {
            var physicalProperties = m_Statement.PhysicalProperties;

            if (m_Statement.Properties != null && physicalProperties != null &&
                (m_Statement.Properties.ListPartitions || m_Statement.Properties.RangePartitions ||
                 m_Statement.Properties.HashPartitions ||
                 m_Statement.Properties.SystemPartitioning || m_Statement.Properties.ReferencePartitioning))
            {
                var populatePartitionsStorage = new PopulatePartitionsStorage(table, m_Statement.Properties,
                    physicalProperties, sourceFile);

                return populatePartitionsStorage.PopulatePartitions();
            }

            return null;
        }
    }
}
