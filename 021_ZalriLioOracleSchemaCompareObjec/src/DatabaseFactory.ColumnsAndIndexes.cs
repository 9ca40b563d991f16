/*
 * Turns catalog rows, one per call, into schema objects: materialized view logs and their columns,
 * columns of tables, views, materialized views and clusters, cluster key mappings, identity
 * details, ILM policies, column comments, indexes and bitmap join conditions. Every method takes
 * one IDataReader row, finds its owner in the shared lookups (m_AllTables, m_Views,
 * m_AllMaterializedViews, m_Clusters, m_AllIndexes) and attaches what it builds, quietly dropping
 * rows whose owner is absent. The owners must therefore be populated before their columns, and
 * materialized view logs before their log columns. PopulateColumn must run before
 * PopulateIdentityColumn, because it sets IdentityAlways and moves identity expressions into
 * m_IdentityExpressionToColumnLookup. Index rows carry one column each, so the first row for an
 * index creates it and later rows only append columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
using TableObject = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.TableObject;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed partial class DatabaseFactory : Cancellable
    {
        /// <summary>
        /// Builds one log from a row and registers it in both m_AllMaterializedViewLogs and
        /// Database.MaterializedViewLogs. The option flags go through ReadNullableBool, and
        /// PopulateMViewLogColumn later tests PrimaryKey against true and false separately.
        /// </summary>
        void PopulateMaterializedViewLog(IDataReader reader, IScriptExecutor executor)
        {
            ObjectModel.DatabaseObjects.MaterializedViewLog mvLog = new ObjectModel.DatabaseObjects.MaterializedViewLog
                (
                    (string)reader["OWNER"],
                    (string)reader["MVIEW_NAME"],
                    Database
                )
                {
                    PrimaryKey = ReadNullableBool(reader, "PRIMARY_KEY"),
                    ObjectID = ReadNullableBool(reader, "OBJECT_ID"),
                    RowID = ReadNullableBool(reader, "ROWIDS"),
                    Sequence = ReadNullableBool(reader, "SEQUENCE"),
                    CommitScn = ReadNullableBool(reader, "COMMIT_SCN_BASED"),
                    IncludeNewValues = ReadNullableBool(reader, "INCLUDE_NEW_VALUES")
                };

            // Only the exact string "YES" selects Synchronous; "NO" and DBNull both give Fast,
            // because DBNull never equals a string.
            mvLog.RefreshMode = reader["STAGING_LOG"].Equals("YES") ? RefreshMode.Synchronous : RefreshMode.Fast;
            // The "as string ?? Empty" pattern turns DBNull into an empty string rather than null.
            mvLog.RefreshModeStagingLog = reader["STAGING_LOG_NAME"] as string ?? String.Empty;
            mvLog.PurgeAsync = reader["PURGE_ASYNCHRONOUS"].Equals("YES");
            mvLog.PurgeDeferred = reader["PURGE_DEFERRED"].Equals("YES");
            mvLog.PurgeInterval = reader["PURGE_INTERVAL"] as string ?? String.Empty;

            // A null from CastOrParseDecimal stays null through the short? cast, leaving the
            // degree unset.
            mvLog.ParallelDegree = (short?)CastOrParseDecimal(reader["DEGREE"]);
            mvLog.ParallelInstances = (short?)CastOrParseDecimal(reader["INSTANCES"]);

            var purgeStart = reader["PURGE_START"];
            if (!(purgeStart is DBNull))
            {
                var dt = (DateTime)purgeStart;

                // Date parts are written without zero padding, and any fraction of a second is
                // dropped.
                mvLog.PurgeStart = $"TO_DATE('{dt.Year}-{dt.Month}-{dt.Day} {dt.Hour}:{dt.Minute}:{dt.Second}', 'yyyy-mm-dd hh24:mi:ss')";
            } else
            {
                // An empty string, not null, marks a log with no purge start.
                mvLog.PurgeStart = string.Empty;
            }

            m_AllMaterializedViewLogs.Add(mvLog);
            Database.MaterializedViewLogs.Add(mvLog);
        }

        /// <summary>
        /// Adds one column to the log of a known master table. The table name comes from NAME with
        /// its first six characters removed, so a ten-character NAME leaves the last four.
        /// </summary>
        void PopulateMViewLogColumn(IDataReader reader, IScriptExecutor executor)
        {
            string owner = reader["OWNER"] as string;
            string name = reader["NAME"] as string;

            // Names of six characters or fewer are looked up unchanged.
            if (name.Length > 6)
            {
                name = name.Substring(6);
            }

            string columnName = reader["COLUMN_NAME"] as string;

            int? columnId = ConvertIfNotDBNull<int>(reader["COLUMN_ID"], o => Convert.ToInt32(o));

            TableObject parent = null;

            ObjectModel.DatabaseObjects.Table table;
            if (m_AllTables.TryGetValue(owner, name, out table))
            {
                parent = table;
            }

            // Rows for tables not in m_AllTables are ignored.
            if (parent == null)
            {
                return;
            }

            // With PrimaryKey true, primary key columns are left out of the log's column list.
            // With false, every column is added. With null, nothing is added. A missing COLUMN_ID
            // becomes -1.
            IMaterializedViewLog mvlog = null;
            if (Database.MaterializedViewLogs.TryGetValue(owner, name, out mvlog))
            {
                if (mvlog.PrimaryKey == true)
                {
                    if (!IsPrimaryKeyColumn((DatabaseObjects.Table)parent, columnName))
                    {
                        mvlog.Columns.Add(new DatabaseObjects.Column(parent, columnName, columnId ?? -1));
                    }
                }
                else if (mvlog.PrimaryKey == false)
                {
                    mvlog.Columns.Add(new DatabaseObjects.Column(parent, columnName, columnId ?? -1));
                }
            }
        }

        /// <summary>
        /// Takes the first index constraint flagged as the primary key and checks whether its
        /// columns include the name. A table with no such constraint gives false.
        /// </summary>
        private static bool IsPrimaryKeyColumn(DatabaseObjects.Table parent, string columnName)
        {
            return parent.IndexConstraints.FirstOrDefault(x => x.PrimaryKey)?.Columns.Contains(columnName) ?? false;
        }

        /// <summary>
        /// Builds one Column and attaches it to the table, view, materialized view or cluster with
        /// that owner and name, tried in that order, so a table wins over a view of the same name.
        /// Rows whose owner is found nowhere are ignored.
        /// </summary>
        void PopulateColumn(IDataReader reader, IScriptExecutor executor)
        {
            string columnName = (string)reader["COLUMN_NAME"];

            // For row archival, the hidden column ORA_ARCHIVE_STATE mayn't have USER_GENERATED = 'YES'
            // Therefore we set the flags individually
            bool hiddenColumn = reader["HIDDEN_COLUMN"].Equals("YES");
            // ToString turns DBNull into "", so a missing USER_GENERATED falls back to the inverse
            // of HIDDEN_COLUMN. For example, hidden YES with no USER_GENERATED gives
            // userGeneratedColumn false.
            string userGenerated = reader["USER_GENERATED"].ToString();
            bool userGeneratedColumn = !hiddenColumn;
            if (!string.IsNullOrEmpty(userGenerated))
            {
                userGeneratedColumn = userGenerated.Equals("YES");
            }

            // Ignore unused columns (deleted hidden columns)
            if (!userGeneratedColumn && s_UnusedColumnName.IsMatch(columnName))
            {
                // Only non-user-generated columns whose names match s_UnusedColumnName are
                // skipped; a user column with a similar name is kept.
                return;
            }

            // A null COLUMN_ID stays null here and becomes -1 when the Column is created.
            int? columnId = ConvertIfNotDBNull<int>(reader["COLUMN_ID"], o => Convert.ToInt32(o));

            TableObject parent = null;

            ObjectModel.DatabaseObjects.Table table;
            ObjectModel.DatabaseObjects.View view;
            // Initialised to null because it is read after the if chain, which may never assign
            // it. table is always assigned by the first TryGetValue out argument.
            ObjectModel.DatabaseObjects.MaterializedView materializedView = null;
            ObjectModel.DatabaseObjects.Cluster cluster;

            string schema = (string)reader["OWNER"];
            string name = (string)reader["TABLE_NAME"];

            if (m_AllTables.TryGetValue(schema, name, out table))
            {
                parent = table;
            }
            else if (m_Views.TryGetValue(schema, name, out view))
            {
                parent = view;
            }
            else if (m_AllMaterializedViews.TryGetValue(schema, name, out materializedView))
            {
                parent = materializedView;
            }
            else if (m_Clusters.TryGetValue(schema, name, out cluster))
            {
                parent = cluster;
            }

            if (parent != null)
            {
                // Trailing whitespace is trimmed, and a default of the literal text NULL counts as
                // no default, so "NULL  " becomes null.
                string expression = reader["DATA_DEFAULT"] as string;
                if (expression != null)
                {
                    expression = expression.TrimEnd();
                    if (expression == "NULL")
                    {
                        expression = null;
                    }
                }

                // row archival is not supported for iot or xml type tables
                if ((executor.DatabaseVersion >= DatabaseVersion.TwelveC) && (table != null) && !userGeneratedColumn && hiddenColumn && columnName.Equals("ORA_ARCHIVE_STATE", StringComparison.OrdinalIgnoreCase))
                {
                    // On 12c and later, a hidden, non-user-generated ORA_ARCHIVE_STATE column of a
                    // table is not kept as a column. It only switches on RowArchival for that
                    // table.
                    table.RowArchival = true;
                    return;
                }

                // The "YES" and "Y" comparisons are written with the literal first, so DBNull
                // values simply give false. EncryptAlgorithm is normalised by
                // MapEncryptionAlgorithm.
                var column = new DatabaseObjects.Column(parent, columnName, columnId ?? -1)
                {
                    Nullable="Y".Equals(reader["NULLABLE"]),
                    Expression = expression,
                    Virtual="YES".Equals(reader["VIRTUAL_COLUMN"]),
                    IdentityAlways="YES".Equals(reader["IDENTITY_COLUMN"]),
                    Hidden = hiddenColumn,
                    UserGenerated = userGeneratedColumn,
                    EvaluateUsing = reader["EVALUATION_EDITION"] as string,
                    UnusableBefore = reader["UNUSABLE_BEFORE"] as string,
                    UnusableBeginningWith = reader["UNUSABLE_BEGINNING"] as string,
                    DefaultOnNull = "YES".Equals(reader["DEFAULT_ON_NULL"]),
                    Encrypt = "YES".Equals(reader["ENCRYPT"]),
                    EncryptAlgorithm = MapEncryptionAlgorithm(reader["ENCRYPTION_ALG"] as string),
                    Salt = "YES".Equals(reader["SALT"]),
                    IntegrityAlgorithm = reader["INTEGRITY_ALG"] as string,
                };

                if (table != null)
                {
                    // null, UNSPECIFIED and DEFAULT make the column inherit the table's in-memory
                    // settings and mark them as default. NO INMEMORY turns the setting off
                    // explicitly. Any other value is parsed as a compression level, with in-memory
                    // on.
                    switch (reader["INMEMORY_COMPRESSION"] as string)
                    {
                        case null:
                        case "UNSPECIFIED":
                        case "DEFAULT":
                            column.InMemoryDefault = true;
                            column.InMemory = table.InMemory;
                            column.InMemoryMemCompress = table.InMemoryMemCompress;
                            break;

                        case "NO INMEMORY":
                            column.InMemoryDefault = false;
                            column.InMemory = false;
                            column.InMemoryMemCompress = InMemoryMemCompress.Default;
                            break;

                        default:
                            column.InMemoryDefault = false;
                            column.InMemory = true;
                            column.InMemoryMemCompress = InMemoryMemCompress.Parse((string)reader["INMEMORY_COMPRESSION"]);
                            break;
                    }

                    var collation = reader["COLLATION"] as string;

                    // USING_NLS_COMP is treated the same as no collation, so only explicit
                    // collations are stored. Collation is read for table columns only.
                    if (collation == null || collation == "USING_NLS_COMP")
                    {
                        column.Collation = null;
                    }
                    else
                    {
                        column.Collation = collation;
                    }
                }

                // Same in-memory rules as for tables, inheriting from the materialized view
                // instead.
                if (materializedView != null)
                {
                    switch (reader["INMEMORY_COMPRESSION"] as string)
                    {
                        case null:
                        case "UNSPECIFIED":
                        case "DEFAULT":
                            column.InMemoryDefault = true;
                            column.InMemory = materializedView.InMemory;
                            column.InMemoryMemCompress = materializedView.InMemoryMemCompress;
                            break;

                        case "NO INMEMORY":
                            column.InMemoryDefault = false;
                            column.InMemory = false;
                            column.InMemoryMemCompress = InMemoryMemCompress.Default;
                            break;

                        default:
                            column.InMemoryDefault = false;
                            column.InMemory = true;
                            column.InMemoryMemCompress = InMemoryMemCompress.Parse((string)reader["INMEMORY_COMPRESSION"]);
                            break;
                    }
                }

                // If this is an identity column cache it so we can link to it as necessary later on.
                if (column.IdentityAlways)
                {
                    // The identity expression is moved out of the column into a lookup keyed by
                    // its text, and the flag requests the later identity pass. A second column
                    // with the same text replaces the first entry.
                    if (expression != null)
                    {
                        m_NeedToPopulateIdentityColumns = true;
                        m_IdentityExpressionToColumnLookup[expression] = column;
                        column.Expression = null; // remove identity expression
                    }
                }

                string dataType = reader["DATA_TYPE"] as string;
                string nestedTableName = reader["NESTED_TABLE_NAME"] as string;

                // Nested tables stores XML data using a RAW DATA_TYPE as the storage for the XML.
                // We therefore need to ignore the RAW data type columns that are not for this purpose.
                if (dataType == "RAW" && nestedTableName != null)
                {
                    // RAW columns that carry a nested table name are the storage for nested XML
                    // data and are not added.
                    return;
                }

                // Records a nested table on the owning table, named after the column's fully
                // qualified name. It applies only to tables.
                if (nestedTableName != null && table != null)
                {
                    var nestedTable = new DatabaseObjects.NestedTable(table)
                    {
                        Name = column.FullyQualifiedName,
                        StorageTable = nestedTableName,
                        NestedItem = column.Name,
                    };

                    table.NestedTables.Add(nestedTable);
                }

                // Always add this column if it doesn't already exist
                IColumn existingColumn;
                // Keeps only one column per key. With equal Hidden flags, the first row wins. A
                // hidden newcomer never replaces anything. A visible newcomer replaces a hidden
                // one, so visible beats hidden whatever the row order.
                var key = parent.Columns.GetKey(column);
                if (parent.Columns.TryGetValue(key, out existingColumn))
                {
                    // If there are multiple columns with the same name, we can ignore 1 because it will be hidden.
                    if (column.Hidden == existingColumn.Hidden)
                    {
                        return; 
                    }
                    // Only add the visible column.
                    if (column.Hidden)
                    {
                        return;
                    }
                    if (existingColumn.Hidden)
                    {
                        parent.Columns.Remove(existingColumn);
                    }
                }
                // The datatype is read only for columns that are actually added.
                column.Datatype = DatatypeBuilder.GetDatatype(reader, true);
                parent.Columns.Add(column);
            }
        }

        /// <summary>
        /// Records which table column fills each cluster key position. The array is sized on the
        /// first row for a table from its cluster's column count. The slot index comes from the
        /// cluster column's position, and unknown cluster column names (-1) are ignored.
        /// </summary>
        private void PopulateClusterColumn(IDataReader reader, IScriptExecutor executor)
        {
            DatabaseObjects.Cluster cluster;
            DatabaseObjects.TableStoredObject table;
            if (m_Clusters.TryGetValue((string)reader["OWNER"], (string)reader["CLUSTER_NAME"], out cluster) && m_ClusterMapping.TryGetValue(cluster, (string)reader["TABLE_NAME"], out table))
            {
                if (table.ClusterColumns == null)
                {
                    table.ClusterColumns = new IColumn[table.Cluster.Columns.Count];
                }
                int i = cluster.Columns.IndexOf((string) reader["CLU_COLUMN_NAME"]);
                if (i >= 0)
                {
                    table.ClusterColumns[i] = table.Columns[(string) reader["TAB_COLUMN_NAME"]];
                }
            }
        }

        /// <summary>
        /// Shortens the descriptive algorithm names to their keyword form. Unlisted names pass
        /// through unchanged and null stays null.
        /// </summary>
        static string MapEncryptionAlgorithm(string s)
        {
            if (s == null)
            {
                return null;
            }

            switch (s)
            {
                case "AES 128 bits key":
                    return "AES128";

                case "AES 192 bits key":
                    return "AES192";

                case "AES 256 bits key":
                    return "AES256";

                case "3 Key Triple DES 168 bits key":
                    return "3DES168";

                default:
                    return s;
            }
        }

        /// <summary>
        /// Refines the identity kind of a column PopulateColumn already created and flagged
        /// IdentityAlways. A missing owner or column is ignored. A column that isn't flagged, or a
        /// row with none of the four flags set, throws PopulationException.
        /// </summary>
        void PopulateIdentityColumn(IDataReader reader, IScriptExecutor executor)
        {
            string columnName = (string)reader["COLUMN_NAME"];

            TableObject parent = null;

            string schema = (string)reader["OWNER"];
            string name = (string)reader["TABLE_NAME"];

            ObjectModel.DatabaseObjects.Table table;
            ObjectModel.DatabaseObjects.View view;
            ObjectModel.DatabaseObjects.MaterializedView materializedView;
            ObjectModel.DatabaseObjects.Cluster cluster;

            if (m_AllTables.TryGetValue(schema, name, out table))
            {
                parent = table;
            }
            else if (m_Views.TryGetValue(schema, name, out view))
            {
                parent = view;
            }
            else if (m_AllMaterializedViews.TryGetValue(schema, name, out materializedView))
            {
                parent = materializedView;
            }
            else if (m_Clusters.TryGetValue(schema, name, out cluster))
            {
                parent = cluster;
            }

            if (parent != null)
            {
                var column = parent.Columns[columnName] as ObjectModel.DatabaseObjects.Column;
                if (column != null)
                {
                    // GENERATED ALWAYS, GENERATED BY DEFAULT  or GENERATED BY DEFAULT ON NULL     
                    if (!column.IdentityAlways)
                    {
                        throw new PopulationException("Expected column {0}.{1}.{2} to be identity but it wasn't", schema, name, columnName);
                    }

                    // IDENTITY_FAIL is checked first, so it wins even when another flag is also
                    // YES.
                    if (reader["IDENTITY_FAIL"].Equals("YES"))
                    {
                        column.IdentityAlways = true;
                        column.IdentityFail = true;
                        return;
                    }

                    // ALWAYS needs no extra flag because IdentityAlways is already set.
                    if (reader["IDENTITY_ALWAYS"].Equals("YES"))
                    {
                        return;
                    }

                    if (reader["IDENTITY_ONNULL"].Equals("YES"))
                    {
                        column.IdentityDefaultOnNull = true;
                        return;
                    }

                    if (reader["IDENTITY_DEFAULT"].Equals("YES"))
                    {
                        column.IdentityDefault = true;
                        return;
                    }

                    throw new PopulationException("Expected column {0}.{1}.({2}) to be identity but it wasn't", schema, name, columnName);
                }
            }
        }

        /// <summary>
        /// Attaches one ILM policy to a table found in m_AllTables; policies for unknown tables are
        /// dropped.
        /// </summary>
        void ProcessIlmPolicyRecord(IDataReader reader, IScriptExecutor executor)
        {
            var schema = reader["owner"] as string;
            var tableName = reader["name"] as string;

            // This uses a linear scan with case-sensitive equality, not the keyed TryGetValue used
            // elsewhere.
            var table = m_AllTables.FirstOrDefault(x => (x.Schema == schema) && (x.Name == tableName));
            if (table == null)
            {
                return;
            }

            var actionType = IlmPolicyActionType.Parse(reader["action_type"] as string);
            var compressionLevel = reader["compression_level"] as string;
            // A compression action with no level is given the level "COMPRESS" before parsing.
            if (actionType == IlmPolicyActionType.Compression && compressionLevel == null)
            {
                compressionLevel = "COMPRESS";
            }

            var policy = new ObjectModel.DatabaseObjects.IlmPolicy(table)
            {
                Enabled = "YES".Equals((reader["enabled"] as string ?? "").Trim()),
                Name = reader["policy_name"] as string,
                ActionType = actionType,
                Scope = IlmPolicyScope.Parse(reader["scope"] as string),
                CompressionLevel = CompressionLevel.Parse(compressionLevel),
                TierTableSpace = reader["tier_tablespace"] as string,
                TierReadOnly = "READ ONLY".Equals(reader["tier_status"] as string),
                ConditionType = IlmPolicyConditionType.Parse(reader["condition_type"] as string),
                ConditionDays = Convert.ToInt32(reader["condition_days"]),
                CustomFunction = reader["custom_function"] as string,
            };

            table.IlmPolicies.Add(policy);
        }

        /// <summary>
        /// Sets a column comment, passed through EscapeComment, only when GetTableObject finds the
        /// owner and the owner has that column.
        /// </summary>
        void PopulateColumnComment(IDataReader reader, IScriptExecutor executor)
        {
            string columnName = (string)reader["COLUMN_NAME"];
            string owner = (string)reader["OWNER"];
            string tableName = (string)reader["TABLE_NAME"];
            TableObject table = GetTableObject(owner, tableName);
            if (table != null && table.Columns.ContainsKey(columnName))
            {
                table.Columns[columnName].Comment = EscapeComment(reader["COMMENTS"] as string);
            }
        }

        /// <summary>
        /// Handles one row per index column. TABLE_TYPE picks the owner lookup: TABLE tries tables
        /// and then materialized views, VIEW tries views, CLUSTER tries clusters, and other types
        /// are ignored.
        /// </summary>
        void PopulateIndex(IDataReader reader, IScriptExecutor executor)
        {
            TableObject parent = null;

            var tableSchema = reader["TABLE_OWNER"] as string;
            var parentName = reader["TABLE_NAME"] as string;

            // Rows without an owning table name or schema are skipped before any lookup.
            if ((tableSchema == null) || (parentName == null))
            {
                return;
            }

            switch ((string)reader["TABLE_TYPE"])
            {
                case "TABLE":
                    ObjectModel.DatabaseObjects.Table table;
                    ObjectModel.DatabaseObjects.MaterializedView materializedView;
                    if (m_AllTables.TryGetValue(tableSchema, parentName, out table))
                    {
                        parent = table;
                    }
                    else if (m_AllMaterializedViews.TryGetValue(tableSchema, parentName, out materializedView))
                    {
                        parent = materializedView;
                    }
                    break;

                case "VIEW":
                    ObjectModel.DatabaseObjects.View view;
                    m_Views.TryGetValue(tableSchema, parentName, out view);
                    parent = view;
                    break;

                case "CLUSTER":
                    ObjectModel.DatabaseObjects.Cluster cluster;
                    m_Clusters.TryGetValue(tableSchema, parentName, out cluster);
                    parent = cluster;
                    break;

                default:
                    break;
            }

            if (parent != null)
            {
                var indexSchema = (string)reader["OWNER"];
                var indexName = (string)reader["INDEX_NAME"];

                // The index object and its properties are built only the first time its owner and
                // name are seen. Later rows reuse it and only add columns.
                if (!m_AllIndexes.TryGetValue(indexSchema, indexName, out ObjectModel.DatabaseObjects.Index index))
                {
                    index = new ObjectModel.DatabaseObjects.Index(indexSchema, indexName, parent);
                    PartitioningType partitioningType = EnumUtils.ParseNullEnumValue<PartitioningType>(reader["PARTITIONING_TYPE"] as string);
                    // Partitioned storage is set up only when PARTITIONING_TYPE parses to
                    // something other than None; LOCALITY GLOBAL marks it global.
                    if (partitioningType != PartitioningType.None)
                    {
                        index.Storage = new ObjectModel.DatabaseObjects.PartitionedIndexStorage
                            (
                                partitioningType,
                                EnumUtils.ParseEnumValue<PartitioningType>(reader["SUBPARTITIONING_TYPE"] as string),
                                Convert.ToInt32(reader["PARTITION_COUNT"]),
                                reader["LOCALITY"].Equals("GLOBAL")
                            );
                    }

                    // INDEX_TYPE values not listed leave IndexType at its default.
                    switch ((string)reader["INDEX_TYPE"])
                    {
                        case "NORMAL":
                            index.IndexType = RelationalIndexType.Normal;
                            break;

                        case "NORMAL/REV":
                            index.IndexType = RelationalIndexType.NormalReverse;
                            break;

                        case "BITMAP":
                            index.IndexType = RelationalIndexType.Bitmap;
                            break;

                        case "CLUSTER":
                            index.IndexType = RelationalIndexType.Cluster;
                            break;

                        case "FUNCTION-BASED NORMAL":
                            index.IndexType = RelationalIndexType.Function;
                            break;

                        case "FUNCTION-BASED NORMAL/REV":
                            index.IndexType = RelationalIndexType.FunctionReverse;
                            break;

                        case "FUNCTION-BASED BITMAP":
                            index.IndexType = RelationalIndexType.FunctionBitmap;
                            break;

                        // The casts expect the owner to be a stored table with index-organized
                        // storage. LAST_KEY_COL counts from one, so 3 selects Columns[2], and 0
                        // means no overflow column is set.
                        case "IOT - TOP":
                            index.IndexType = RelationalIndexType.IOT;
                            var table = (DatabaseObjects.TableStoredObject)parent;
                            var iot = (DatabaseObjects.IndexOrganizedStorage)table.Storage;
                            iot.IndexStorage = index.Storage;
                            iot.PctThreshold = Convert.ToByte(reader["PCT_THRESHOLD"]);
                            var lastKeyColumn = Convert.ToInt32(reader["LAST_KEY_COL"]);
                            if (lastKeyColumn > 0)
                            {
                                iot.OverflowColumn = table.Columns[lastKeyColumn - 1].Name;
                            }
                            break;

                        case "DOMAIN":
                            index.IndexType = RelationalIndexType.Domain;
                            index.DomainIndexTypeSchema = reader["INDEXTYPE_OWNER"] as string ?? "";
                            index.DomainIndexTypeName = reader["INDEXTYPE_NAME"] as string ?? "";
                            index.DomainIndexParameters = reader["PARAMETERS"] as string ?? "";
                            break;

                        case "LOB":
                            // LOB indexes return before registration, so they never enter
                            // m_AllIndexes, and each LOB row comes back through this branch.
                            return;
                    }

                    // Cluster indexes are never marked unique, whatever UNIQUENESS says.
                    index.Unique = index.IndexType != RelationalIndexType.Cluster && reader["UNIQUENESS"].Equals("UNIQUE");
                    index.Visible = reader["VISIBILITY"].Equals("VISIBLE");
                    index.Unusable = reader["STATUS"].Equals("UNUSABLE");
                    index.Generated = reader["GENERATED"].Equals("Y");
                    index.ConstraintIndex = reader["CONSTRAINT_INDEX"].Equals("YES");
                    index.Indexing = Indexing.Parse(reader["INDEXING"] as string);
                    PopulateDatabaseObjectStorageWithParallel(index, reader);

                    // Every index built goes into m_AllIndexes, but only those IgnoreIndex rejects
                    // are kept out of m_Indexes. CheckCancel runs once per new index.
                    m_AllIndexes.Add(index);
                    if (!IgnoreIndex(index))
                    {
                        m_Indexes.Add(index);
                    }
                    CheckCancel();
                }

                var tableColumnSchema = reader["COLUMN_TABLE_OWNER"] as string;
                var tableColumnName = reader["COLUMN_TABLE_NAME"] as string;
                var columnName = reader["COLUMN_NAME"] as string;
                // Rows without column details leave the index with no column from this row.
                if ((tableColumnSchema == null) || (tableColumnName == null) || (columnName == null))
                {
                    return;
                }

                // In a bitmap join index, the column can belong to another table, so its own table
                // is used when known. If it is not found, the column is looked up on the indexed
                // table instead.
                if ((index.IndexType == RelationalIndexType.Bitmap) && (parent.Name != tableColumnName))
                {
                    ObjectModel.DatabaseObjects.Table tableColumnTable;
                    if (m_AllTables.TryGetValue(tableColumnSchema, tableColumnName, out tableColumnTable))
                    {
                        parent = tableColumnTable;
                    }
                }

                // Cluster index columns are never listed, and names not found on the resolved
                // table are skipped.
                if ((index.IndexType != RelationalIndexType.Cluster) && parent.Columns.ContainsKey(columnName))
                {
                    var isFunction = false;
                    var column = parent.Columns[columnName];
                    // DBMS_REPUTIL map system_generated columns to a user defined index (which should not be there)

                    if (StringUtils.QualifyName(index.Name).StartsWith("SYS_", StringComparison.OrdinalIgnoreCase) && column.Datatype is NestedTable || IgnoreIndex(index))
                    {
                        // Do not include the NestedTable as part of the index
                        m_Indexes.Remove(index);
                        return;
                    }
                    else if (column.Hidden && column.Virtual)
                    {
                        // A hidden virtual column stands for an expression, so the index column is
                        // recorded as a function whose text is that column's expression.
                        isFunction = true;
                        columnName = column.Expression;
                    }

                    var indexColumn = new ObjectModel.DatabaseObjects.Index.TableColumn(tableColumnSchema, tableColumnName, isFunction, columnName);

                    // Columns are appended in row order. DESCEND equal to "DESC" gives descending
                    // order; anything else gives ascending.
                    index.Columns.Add(new Tuple<ITableColumn, Order>(indexColumn, reader["DESCEND"].Equals("DESC") ? Order.DESC : Order.ASC));
                }
            }
        }

        /// <summary>
        /// Adds one join condition, inner column paired with outer column, to an index already in
        /// m_AllIndexes. The list is created on first use. When dependencies are being collected, a
        /// dependency on the outer table is also recorded.
        /// </summary>
        void PopulateIndexJoinedColumn(IDataReader reader, IScriptExecutor executor)
        {
            ObjectModel.DatabaseObjects.Index index;
            if (m_AllIndexes.TryGetValue((string)reader["INDEX_OWNER"], (string)reader["INDEX_NAME"], out index))
            {
                var innerColumn = new ObjectModel.DatabaseObjects.Index.TableColumn((string)reader["INNER_TABLE_OWNER"], (string)reader["INNER_TABLE_NAME"], false, (string)reader["INNER_TABLE_COLUMN"]);
                var outerColumn = new ObjectModel.DatabaseObjects.Index.TableColumn((string)reader["OUTER_TABLE_OWNER"], (string)reader["OUTER_TABLE_NAME"], false, (string)reader["OUTER_TABLE_COLUMN"]);

                if (index.JoinedColumns == null)
                {
                    index.JoinedColumns = new List<Tuple<ITableColumn, ITableColumn>>();
                }
                index.JoinedColumns.Add(new Tuple<ITableColumn, ITableColumn>(innerColumn, outerColumn));

                if (m_PopulateDependencies)
                {
                    m_Deps.Add(new ObjectReference(index), new ObjectReference(ObjectType.Table, outerColumn.Schema, outerColumn.Name));
                }
            }
        }
    }
}
