/*
 * Links the fetched schema objects into dependency pairs, removes materialized-view container
 * tables that are not needed, adds schema prefixes to trigger DDL, and fills storage, partition
 * and LOB settings from data reader rows. Every Add…Deps method goes through AddDependency, which
 * ignores a pair with a null side and appends the rest to the shared m_Deps collection.
 * AddMViewDeps and LaunchIgnoreRules read m_Deps, so they see only the pairs added before they
 * run. The static Populate methods read named columns of the current row and set only the
 * properties that match the runtime type of the storage object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.Helpers;
using ZalriLio.Oracle.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.ExtensionMethods;
using Dependencies = ZalriLio.Oracle.SchemaCompare.ObjectModel.Dependencies;
using Function = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Function;
using Package = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Package;
using PackageBody = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PackageBody;
using Procedure = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Procedure;
using Synonym = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Synonym;
using Type = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Type;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    #region Class DatabaseFactory

    internal sealed partial class DatabaseFactory : Cancellable
    {
        #region Void AdditionalActionsRelatedToTable

        /// <summary>
        /// For each column in m_Tables that has an expression: a virtual column makes its table
        /// depend on functions named in the expression, and any other column has sequence names in
        /// its expression upper-cased in place.
        /// </summary>
        void AdditionalActionsRelatedToTable()
        {
            foreach (var table in m_Tables)
            {
                var columnsWithExpressionSet = table.Columns.Where(x => !string.IsNullOrEmpty(x.Expression)).ToList();

                foreach (var column in columnsWithExpressionSet)
                {
                    if (column.Virtual)
                    {
                        AddTableDeps(column, table);
                    }
                    else
                    {
                        PrepareNewExpression(column, table);
                    }
                }
            }
        }

        #endregion

        #region Void PrepareNewExpression

        /// <summary>
        /// Upper-cases each name from PrepareColumnExpression and looks it up among the sequences
        /// of the table's schema. On a match, string.Replace (ordinal) rewrites every identical
        /// spelling in Expression. If the method yields seq1 and the schema has SEQ1, seq1.nextval
        /// becomes SEQ1.nextval. Names that match no sequence are left as written.
        /// </summary>
        private void PrepareNewExpression(IColumn column, ITable table)
        {
            Utils.PrepareColumnExpression(column.Expression, true).ForEach(x =>
            {
                if (m_Sequences.TryGetValue(table.Schema, x.ToUpper(), out Sequence obj))
                {
                    column.Expression = column.Expression.Replace(x, x.ToUpper());
                }
            });
        }

        #endregion

        #region Void AddTableDeps

        /// <summary>
        /// The dependency belongs to the table, not the column. Names are looked up as returned,
        /// without upper-casing, and names with no function in the table's schema add nothing.
        /// </summary>
        void AddTableDeps(IColumn column, ITable table)
        {
            foreach (string name in Utils.PrepareColumnExpression(column.Expression, false))
            {
                m_Functions.TryGetValue(table.Schema, name, out Function databaseObject);

                if (databaseObject != null)
                {
                    AddDependency(table, databaseObject);
                }
            }
        }

        #endregion

        #region Void LaunchIgnoreRules

        /// <summary>
        /// Returns early only when a filtering source exists but has no selected objects; with no
        /// filtering source the pruning still runs. It looks only at dependencies from a
        /// materialized view to a materialized view or to a synonym. The two tests exclude each
        /// other, so each dependency is handled at most once.
        /// </summary>
        void LaunchIgnoreRules()
        {
            if ((m_FilteringDataSource != null) &&
                (!m_FilteringDataSource.SelectedObjectsList.Any()))
            {
                return;
            }

            foreach (var dep in m_Deps)
            {
                var dependency = dep;

                if (dependency.Referencing.ObjectType == ObjectType.MaterializedView &&
                   dependency.Referenced.ObjectType == ObjectType.MaterializedView)
                {
                    RemoveUnnecessaryMViewTables(dependency);
                }

                if (dependency.Referencing.ObjectType == ObjectType.MaterializedView &&
                    dependency.Referenced.ObjectType == ObjectType.Synonym)
                {
                    RemoveUnnecessaryMViewTables(dependency);
                }
            }
        }

        #endregion

        #region Void RemoveUnnecessaryMViewTables

        /// <summary>
        /// Removes the table with the referencing view's schema and name, but only when the
        /// referenced object is not in m_AllMaterializedViews and the table is not UsedAsPrebuilt.
        /// It changes m_Tables, not m_Deps, so the caller's loop over m_Deps can continue.
        /// </summary>
        private void RemoveUnnecessaryMViewTables(Dependency dep)
        {
            if (!m_AllMaterializedViews.TryGetValue(dep.Referenced.Schema, dep.Referenced.Name, out MaterializedView mview))
            {
                m_Tables.TryGetValue(dep.Referencing.Schema, dep.Referencing.Name, out Table mviewTable);
                if ((mviewTable != null) && (!mviewTable.UsedAsPrebuilt))
                {
                    m_Tables.Remove(mviewTable);
                }
            }
        }

        #endregion

        #region Void AddQueueTableDeps

        /// <summary>
        /// The payload type is looked up by its own schema, which can differ from the queue table's
        /// schema. A type that was not fetched adds nothing.
        /// </summary>
        private void AddQueueTableDeps()
        {
            var queueTablesWithUserDefinedType = m_QueueTables.Where(x => x.Type == QueueTableType.Object);

            foreach (var queueTable in queueTablesWithUserDefinedType)
            {
                if (m_Types.TryGetValue(queueTable.PayloadTypeSchema, queueTable.PayloadTypeName, out Type type))
                {
                    AddDependency(queueTable, type);
                }
            }
        }

        #endregion

        #region Void AddQueueDeps

        private void AddQueueDeps()
        {
            foreach (var queue in m_Queues)
            {
                if (m_QueueTables.TryGetValue(queue.QueueTable.Schema, queue.QueueTable.Name, out QueueTable queueTable))
                {
                    AddDependency(queue, queueTable);
                }
            }
        }

        #endregion

        #region Void AddTriggerDeps

        /// <summary>
        /// The base object is looked up only in m_AllTables. TriggerDependencyHelper, built fresh
        /// for each trigger, uses the synonym collections to choose the object the trigger should
        /// depend on.
        /// </summary>
        void AddTriggerDeps()
        {
            foreach (var trigger in m_Triggers)
            {
                m_AllTables.TryGetValue(trigger.BaseObjectSchema, trigger.BaseObjectName, out Table table);

                if (table == null) continue; // base object for trigger wasn't fetched

                ISchemaObject referencedObject = new TriggerDependencyHelper(m_Synonyms, m_PublicSynonyms)
                    .GetCorrectReferencedObject(table, trigger);

                AddDependency(trigger, referencedObject);
            }
        }

        #endregion

        #region Void AddDependency

        /// <summary>
        /// The first argument depends on the second. Because a null side is ignored, callers can
        /// pass failed lookups straight in without checking them.
        /// </summary>
        void AddDependency(ISchemaObject referencing, ISchemaObject referenced)
        {
            if (referencing == null || referenced == null) return;
            m_Deps.Add(new ObjectReference(referencing), new ObjectReference(referenced));
        }

        #endregion

        #region Void AddIlmDeps

        /// <summary>
        /// Each policy's parent depends on the function named by CustomFunction in the parent's
        /// schema. The lookup is a linear scan with exact string equality; when no function
        /// matches, FirstOrDefault gives null, which adds nothing.
        /// </summary>
        void AddIlmDeps()
        {
            var lifeCycles = m_AllTables.SelectMany(x => x.IlmPolicies).Where(x => !string.IsNullOrWhiteSpace(x.CustomFunction));

            foreach (var ilm in lifeCycles)
            {
                var policy = ilm;
                var function = m_Functions.FirstOrDefault(f => f.Schema == policy.Parent.Schema && f.Name == policy.CustomFunction);

                AddDependency(policy.Parent, function);
            }
        }

        #endregion

        #region Void AddViewDeps

        /// <summary>
        /// A view can gain two dependencies: a table with the view's own schema and name, and a
        /// type in the view's schema named by view.Type. Either lookup may fail and leave null.
        /// </summary>
        void AddViewDeps()
        {
            foreach (View view in m_Views)
            {
                View theView = view;

                m_AllTables.TryGetValue(view.Schema, view.Name, out Table table);
                AddDependency(theView, table);

                m_Types.TryGetValue(view.Schema, view.Type, out Type type);
                AddDependency(theView, type);
            }
        }

        #endregion

        #region Void AddProcedureDeps

        void AddProcedureDeps()
        {
            foreach (Procedure proc in m_Procedures)
            {
                var procedure = proc;

                if(m_Privileges.ObjectPrivileges.TryGetValue(proc.Schema, proc.Name, out IUserObjectPrivileges currentPriv))
                {
                    AddDependency(currentPriv, procedure);
                }
            }
        }

        #endregion

        #region Void AddMViewDeps

        /// <summary>
        /// Fast-refresh views depend on any log that one of their existing dependencies already
        /// points to by schema and name. Each log depends on the view and on the table that share
        /// its schema and name. Indexes whose parent is a materialized view depend on that parent.
        /// </summary>
        void AddMViewDeps()
        {
            var fastMViews = m_AllMaterializedViews.Where(mv => mv.RefreshMethod == MaterializedViewRefreshMethod.Fast);

            foreach (MaterializedView mview in fastMViews)
            {
                var dependencies = m_Deps.Where(v => v.Referencing.Name == mview.Name &&
                                                            v.Referencing.Schema == mview.Schema);

                // The pairs are gathered first and added after the scan, so m_Deps does not change
                // while the lazy dependencies query over it is still being enumerated.
                List<Tuple<ISchemaObject, ISchemaObject>> deps =
                    new List<Tuple<ISchemaObject, ISchemaObject>>();
                foreach (var dep in dependencies)
                {
                    var log = m_AllMaterializedViewLogs.FirstOrDefault(m => m.Schema == dep.Referenced.Schema &&
                        m.Name == dep.Referenced.Name);

                    if (log != null)
                    {
                        deps.Add(new Tuple<ISchemaObject, ISchemaObject>(mview, log));
                    }
                }

                deps.ForEach(x => AddDependency(x.Item1, x.Item2));
            }

            foreach (var materializedLog in m_AllMaterializedViewLogs)
            {
                var log = materializedLog;
                var view = m_AllMaterializedViews.FirstOrDefault(t => t.Schema == log.Schema &&
                                                            t.Name == log.Name);
                AddDependency(materializedLog, view);

                var table = m_AllTables.FirstOrDefault(t => t.Schema == log.Schema &&
                                                         t.Name == log.Name);
                AddDependency(materializedLog, table );
            }

            var mViewIndexes = m_AllIndexes.Where(x => x.Parent is MaterializedView);

            foreach (var structureIndex in mViewIndexes)
            {
                AddDependency(structureIndex, structureIndex.Parent);
            }
        }

        #endregion

        #region FixUpTriggerSchemas

        /// <summary>
        /// Copies the trigger DDL into sb and inserts schema prefixes before unqualified names.
        /// lastPos marks how much of text has been copied. An insertion copies up to the token's
        /// offset, appends QualifyName of the schema and a dot, then moves lastPos there, so the
        /// token itself is copied later. Peek(0) is the token after Current. For CREATE TRIGGER t
        /// BEFORE INSERT ON e, with t lexed as an identifier, the result is CREATE TRIGGER S.t
        /// BEFORE INSERT ON B.e, where S comes from trigger.Schema and B from BaseObjectSchema.
        /// </summary>
        public static string FixUpTriggerSchemas(Trigger trigger, string text)
        {
            StringBuilder sb = new StringBuilder();

            SimpleSqlLexer lexer = new SimpleSqlLexer(text.GetEnumerator(), SqlLexerOptions.Default);
            int lastPos = 0;
            // inDml becomes true after the first TRIGGER token, so only the name after that token
            // can be qualified.
            bool inDml = false;
            // inWhen becomes true after the first ON token, whether or not it was rewritten, so no
            // later ON in the text is touched.
            bool inWhen = false;
            while (lexer.MoveNext())
            {
                // A name followed by a dot already has a schema and is left as it is.
                if (!inDml && lexer.Current.Type == SqlTokenType.KEYWORD_TRIGGER)
                {
                    if (lexer.Peek(0).Type == SqlTokenType.Identifier)
                    {
                        if (lexer.Peek(1).Type != SqlTokenType.Dot)
                        {
                            int theOffset = lexer.Peek(0).Start.Offset;
                            sb.Append(text.Substring(lastPos, theOffset - lastPos));
                            sb.Append(StringUtils.QualifyName(trigger.Schema));
                            sb.Append('.');
                            lastPos = theOffset;
                        }
                    }
                }
                if (!inWhen)
                {
                    // A plain ON followed by an unqualified name gets the base object schema; ON
                    // DATABASE, ON PLUGGABLE DATABASE and ON SCHEMA name no object and are left as
                    // they are. An ON followed by a NewName token is always prefixed, even when a
                    // dot follows.
                    if (lexer.Current.Type == SqlTokenType.KEYWORD_ON && lexer.Peek(0).Type != SqlTokenType.KEYWORD_OBJECT &&
                        lexer.Peek(0).Text != "DATABASE" && lexer.Peek(0).Text != "PLUGGABLE" && lexer.Peek(0).Text != "SCHEMA" &&
                        lexer.Peek(1).Type != SqlTokenType.Dot
                        ||
                        lexer.Current.Type == SqlTokenType.KEYWORD_ON && lexer.Peek(0).Type == SqlTokenType.NewName)
                    {
                        int theOffset = lexer.Peek(0).Start.Offset;
                        sb.Append(text.Substring(lastPos, theOffset - lastPos));
                        sb.Append(StringUtils.QualifyName(trigger.BaseObjectSchema));
                        sb.Append('.');
                        lastPos = theOffset;
                    }
                }
                if (!inWhen)
                {
                    // Matches ON DATABASE <event> <identifier> NAME <identifier> and prefixes the
                    // identifier after NAME, unless a dot follows it.
                    if (lexer.Current.Type == SqlTokenType.KEYWORD_ON
                        && lexer.Peek(0).Type == SqlTokenType.KEYWORD_DATABASE
                        && lexer.Peek(1).Type == SqlTokenType.DdlEvent
                        && lexer.Peek(2).Type == SqlTokenType.Identifier
                        && lexer.Peek(3).Type == SqlTokenType.KEYWORD_NAME
                        && lexer.Peek(4).Type == SqlTokenType.Identifier
                        && lexer.Peek(5).Type != SqlTokenType.Dot)
                    {
                        int theOffset = lexer.Peek(4).Start.Offset;
                        sb.Append(text.Substring(lastPos, theOffset - lastPos));
                        sb.Append(StringUtils.QualifyName(trigger.BaseObjectSchema));
                        sb.Append('.');
                        lastPos = theOffset;
                    }
                }

                // The flags are set after the checks, so the TRIGGER or ON token that sets them is
                // still examined in this iteration.
                if (lexer.Current.Type == SqlTokenType.KEYWORD_TRIGGER)
                {
                    inDml = true;
                }

                if (lexer.Current.Type == SqlTokenType.KEYWORD_ON)
                {
                    inWhen = true;
                }
            }

            // Copies the rest of the text after the last insertion point; if nothing was inserted,
            // this is the whole text.
            sb.Append(text.Substring(lastPos));

            return sb.ToString();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tables are checked before materialized views, so a table wins when both share a schema
        /// and name. Returns null when neither is found.
        /// </summary>
        private TableStoredObject GetTableStoredObject(string schema, string name)
        {
            if (m_AllTables.TryGetValue(schema, name, out Table table))
                return table;

            if (m_AllMaterializedViews.TryGetValue(schema, name, out MaterializedView mView))
                return mView;

            return null;
        }

        /// <summary>
        /// Lookup order is table, then materialized view, then view.
        /// </summary>
        private TableObject GetTableObject(string schema, string name)
        {
            if (m_AllTables.TryGetValue(schema, name, out Table table))
                return table;

            if (m_AllMaterializedViews.TryGetValue(schema, name, out MaterializedView mView))
                return mView;

            if (m_Views.TryGetValue(schema, name, out View view))
                return view;

            return null;
        }

        /// <summary>
        /// CACHE must be a non-null string, because casting DBNull to string throws. Any value
        /// containing Y counts as cached. RowDependencies is true only for the exact string
        /// ENABLED.
        /// </summary>
        private static void PopulateDatabaseObjectStorage(IHasTableStorage dbObj, IDataRecord reader)
        {
            PopulateDatabaseObjectStorageWithParallel(dbObj, reader);
            dbObj.Cache = ((string)reader["CACHE"]).Contains("Y");
            dbObj.RowDependencies = reader["DEPENDENCIES"].Equals("ENABLED");
        }

        private static void PopulateDatabaseObjectStorageWithParallel(IHasStorage dbObj, IDataRecord reader)
        {
            // The explicit decimal-to-short conversion keeps null as null but throws
            // OverflowException when the value is outside the short range.
            dbObj.ParallelDegree = (short?) CastOrParseDecimal(reader["DEGREE"]);
            dbObj.ParallelInstances = (short?) CastOrParseDecimal(reader["INSTANCES"]);

            var segmentStorage = dbObj.Storage as SegmentStorage;
            if (segmentStorage != null)
                PopulateStorage(segmentStorage, reader, false);
        }

        /// <summary>
        /// PARTITION_LEVEL 1 builds a partition and 2 builds a subpartition; any other level adds
        /// nothing. Positions arrive 1-based and are stored 0-based, so PARTITION_POSITION 3
        /// becomes index 2. The indexing and in-memory settings are read once and passed to
        /// whichever object is built.
        /// </summary>
        private static void PopulatePartitionStorage<TPart, TSubPart>(IDataRecord reader,
            IPopulatePartitionStorageHelper<TPart, TSubPart> helper)
            where TPart : Partition
            where TSubPart : ISubpartition
        {
            int partitionLevel = Convert.ToInt32(reader["PARTITION_LEVEL"]);
            PartitionIndexing partitionIndexing = PartitionIndexing.Parse(reader["PARTITION_INDEXING"] as string);
            IInMemory inMemory = helper.ReadInMemory(reader);

            switch (partitionLevel)
            {
                case 1:
                    TPart part = helper.CreatePartition(
                        (string)reader["PARTITION_NAME"],
                        reader["PARTITION_VALUE"] as string,
                        Convert.ToInt32(reader["PARTITION_POSITION"]) - 1,
                        Convert.ToInt32(reader["SUBPARTITION_COUNT"]),
                        partitionIndexing,
                        inMemory);
                    PopulateStorage(part, reader, false);
                    helper.AddPartition(part);
                    break;
                case 2:
                    // The subpartition name comes from SUBPARTITION_NAME, but its value still
                    // comes from PARTITION_VALUE.
                    string partitionName = ((string)reader["SUBPARTITION_NAME"]);
                    string subPartitionValue = reader["PARTITION_VALUE"] as string;
                    int subPartitionPosition = Convert.ToInt32(reader["SUBPARTITION_POSITION"]) - 1;
                    var subpart = helper.CreateSubpartition(partitionName, subPartitionValue, subPartitionPosition, partitionIndexing, inMemory);

                    PopulateStorage(subpart, reader);
                    // The subpartition is attached to its parent by the parent's 0-based position,
                    // so PARTITION_POSITION 1 places it under index 0.
                    helper.AddSubpartition(subpart, Convert.ToInt32(reader["PARTITION_POSITION"]) - 1);
                    break;
            }
        }

        /// <summary>
        /// The tablespace is always read; skipLoadStorage skips only the extent, freelist and
        /// buffer pool block. The type checks are separate ifs, not else-ifs, so an object that is
        /// several of these types receives every matching assignment.
        /// </summary>
        private static void PopulateStorage(Storage tsStorage, IDataRecord reader, bool skipLoadStorage)
        {
            tsStorage.Tablespace = reader["TABLESPACE_NAME"] as string;

            if (!skipLoadStorage)
            {
                tsStorage.InitialExtent = CastOrParseDecimal(reader["INITIAL_EXTENT"]);
                tsStorage.NextExtent = CastOrParseDecimal(reader["NEXT_EXTENT"]);
                tsStorage.MinExtents = CastOrParseDecimal(reader["MIN_EXTENTS"]);
                tsStorage.MaxExtents = CastOrParseDecimal(reader["MAX_EXTENTS"]);
                tsStorage.PctIncrease = (byte?) CastOrParseDecimal(reader["PCT_INCREASE"]);
                // A null FREELISTS or FREELIST_GROUPS value becomes 1 rather than staying null.
                tsStorage.FreeLists = CastOrParseDecimal(reader["FREELISTS"]) ?? Decimal.One;
                tsStorage.FreelistGroups = CastOrParseDecimal(reader["FREELIST_GROUPS"]) ?? Decimal.One;
                tsStorage.BufferPool = EnumUtils.ParseNullEnumValue<BufferPool>(reader["BUFFER_POOL"] as string);
            }

            // Only YES and NO change Logging; any other value, including null, keeps the previous
            // setting.
            switch (reader["LOGGING"] as string)
            {
                case "YES":
                    tsStorage.Logging = true;
                    break;
                case "NO":
                    tsStorage.Logging = false;
                    break;
            }

            SegmentStorage segmentStorage = tsStorage as SegmentStorage;

            if (segmentStorage != null)
            {
                // Convert.ToByte throws on DBNull, so PCT_FREE and INI_TRANS must be present for
                // segment storage.
                segmentStorage.PctFree = Convert.ToByte(reader["PCT_FREE"]);
                segmentStorage.PctUsed = (byte?) CastOrParseDecimal(reader["PCT_USED"]);
                segmentStorage.IniTrans = Convert.ToByte(reader["INI_TRANS"]);

                IndexStorage indexTsStorage = tsStorage as IndexStorage;
                if (indexTsStorage != null)
                    indexTsStorage.CompressionLevel = ReadCompressionLevelWithPrefix(reader);

                PartitionedIndexStorage partitionedIndexTsStorage = tsStorage as PartitionedIndexStorage;
                if (partitionedIndexTsStorage != null)
                    partitionedIndexTsStorage.CompressionLevel = ReadCompressionLevelWithPrefix(reader);

                PartitionedHeapTableStorage phtTsStorage = tsStorage as PartitionedHeapTableStorage;
                if (phtTsStorage != null)
                    phtTsStorage.CompressionLevel =
                        Interfaces.Enums.CompressionLevel.Parse(reader["COMPRESS_FOR"] as string);

                TableStorage tableStorage = tsStorage as TableStorage;
                if (tableStorage != null)
                    tableStorage.CompressionLevel =
                        Interfaces.Enums.CompressionLevel.Parse(reader["COMPRESS_FOR"] as string);

                HeapTablePartition htPartition = tsStorage as HeapTablePartition;
                if (htPartition != null)
                    htPartition.CompressionLevel =
                        Interfaces.Enums.CompressionLevel.Parse(reader["COMPRESS_FOR"] as string);

                IndexPartition indexPartition = tsStorage as IndexPartition;
                if (indexPartition != null)
                {
                    // For index partitions, COMPRESSION is only on or off: ENABLED maps to
                    // RowStoreBasic and every other value maps to NoCompress.
                    indexPartition.CompressionLevel = reader["COMPRESSION"].Equals("ENABLED")
                        ? Interfaces.Enums.CompressionLevel.RowStoreBasic
                        : Interfaces.Enums.CompressionLevel.NoCompress;

                    indexPartition.Unusable = reader["STATUS"].Equals("UNUSABLE");
                }
            }

            // The LOB settings are read outside the SegmentStorage block, so they apply whenever
            // tsStorage is a LobPartition. A CACHE value other than the three listed leaves Cache
            // unchanged.
            LobPartition lobPartition = tsStorage as LobPartition;
            if (lobPartition != null)
            {
                lobPartition.SecureFile = reader["SECUREFILE"].Equals("YES");
                lobPartition.InRowStorage = reader["IN_ROW"].Equals("YES");
                lobPartition.Chunk = Convert.ToInt32(reader["CHUNK"]);
                lobPartition.PctVersion = (byte?) CastOrParseDecimal(reader["PCTVERSION"]);
                lobPartition.Freepools = CastOrParseDecimal(reader["FREEPOOLS"]);

                switch (reader["CACHE"] as string)
                {
                    case "YES":
                        lobPartition.Cache = LobCache.Cache;
                        break;
                    case "NO":
                        lobPartition.Cache = LobCache.NoCache;
                        break;
                    case "CACHEREADS":
                        lobPartition.Cache = LobCache.CacheReads;
                        break;
                }

                // Compression and Deduplication settings became a legacy option in 12c, and can only have a value of NONE.
                // see "Intelligent Data Compression" topic of Oracle Admin Guide (12c) for more details.
                if (!reader["COMPRESSION"].Equals("NONE"))
                {
                    switch (reader["COMPRESSION"] as string)
                    {
                        case "NO":
                            lobPartition.Compression = LobCompression.None;
                            break;
                        case "LOW":
                            lobPartition.Compression = LobCompression.Low;
                            break;
                        case "MEDIUM":
                            lobPartition.Compression = LobCompression.Medium;
                            break;
                        case "HIGH":
                            lobPartition.Compression = LobCompression.High;
                            break;
                    }
                }

                // When DEDUPLICATION is not NONE, only LOB sets Deduplicate to true; any other
                // value sets it to false.
                if (!reader["DEDUPLICATION"].Equals("NONE"))
                {
                    lobPartition.Deduplicate = reader["DEDUPLICATION"].Equals("LOB");
                }
            }
        }

        #endregion
    }

    #endregion

}
