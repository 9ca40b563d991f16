using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    /// <summary>
    /// Reads one object's definition from the catalog views into a scripter object (modules from
    /// SQL Server 2005, tables from 2008, which added the filestream columns). Module text the
    /// server hides (encrypted objects) comes from objectDecoder.
    /// </summary>
    internal static class ObjectFactory
    {
        private const string c_ModuleQuery =
            "SELECT o.object_id, SCHEMA_NAME(o.schema_id), o.name, o.type, m.definition, m.uses_quoted_identifier, m.uses_ansi_nulls, " +
            "USER_NAME(o.principal_id), OBJECT_NAME(o.parent_object_id), po.type, OBJECTPROPERTY(o.object_id, 'IsEncrypted') " +
            "FROM sys.objects o LEFT JOIN sys.sql_modules m ON m.object_id = o.object_id " +
            "LEFT JOIN sys.objects po ON po.object_id = o.parent_object_id " +
            "WHERE o.object_id = ISNULL(@id, OBJECT_ID(QUOTENAME(@schema) + '.' + QUOTENAME(@name)))";

        private const string c_DdlTriggerQuery =
            "SELECT m.definition, m.uses_quoted_identifier, m.uses_ansi_nulls, t.name, t.is_disabled " +
            "FROM sys.triggers t LEFT JOIN sys.sql_modules m ON m.object_id = t.object_id " +
            "WHERE t.object_id = @id AND t.parent_class = 0";

        private const string c_ExtendedPropertyQuery =
            "SELECT ep.name, CONVERT(nvarchar(max), ep.value), ep.class, ep.minor_id, COL_NAME(ep.major_id, ep.minor_id), i.name " +
            "FROM sys.extended_properties ep LEFT JOIN sys.indexes i ON ep.class = 7 AND i.object_id = ep.major_id AND i.index_id = ep.minor_id " +
            "WHERE ep.major_id = @id AND ep.class IN (1, 7) ORDER BY ep.class, ep.minor_id, ep.name";

        private const string c_TableQuery =
            "SELECT t.object_id, USER_NAME(t.principal_id), lds.name, fds.name, ds.name, ds.type, t.is_ms_shipped, " +
            "(SELECT c.name FROM sys.index_columns ic JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id " +
            " WHERE ic.object_id = t.object_id AND ic.index_id = i.index_id AND ic.partition_ordinal = 1) " +
            "FROM sys.tables t JOIN sys.indexes i ON i.object_id = t.object_id AND i.index_id < 2 " +
            "LEFT JOIN sys.data_spaces ds ON ds.data_space_id = i.data_space_id " +
            "LEFT JOIN sys.data_spaces lds ON lds.data_space_id = NULLIF(t.lob_data_space_id, 0) " +
            "LEFT JOIN sys.data_spaces fds ON fds.data_space_id = NULLIF(t.filestream_data_space_id, 0) " +
            "WHERE t.object_id = OBJECT_ID(QUOTENAME(@schema) + '.' + QUOTENAME(@name))";

        private const string c_ColumnQuery =
            "SELECT c.name, TYPE_NAME(c.user_type_id), CASE WHEN ty.is_user_defined = 1 THEN SCHEMA_NAME(ty.schema_id) END, " +
            "c.max_length, c.precision, c.scale, c.is_nullable, c.is_rowguidcol, c.is_filestream, c.collation_name, c.is_identity, " +
            "CONVERT(nvarchar(40), idc.seed_value), CONVERT(nvarchar(40), idc.increment_value), ISNULL(idc.is_not_for_replication, 0), " +
            "cc.definition, ISNULL(cc.is_persisted, 0), dc.name, dc.definition, " +
            "OBJECT_SCHEMA_NAME(NULLIF(c.rule_object_id, 0)) + '.' + OBJECT_NAME(NULLIF(c.rule_object_id, 0)), " +
            "CASE WHEN dc.object_id IS NULL AND c.default_object_id <> 0 THEN OBJECT_SCHEMA_NAME(c.default_object_id) + '.' + OBJECT_NAME(c.default_object_id) END " +
            "FROM sys.columns c JOIN sys.types ty ON ty.user_type_id = c.user_type_id " +
            "LEFT JOIN sys.identity_columns idc ON idc.object_id = c.object_id AND idc.column_id = c.column_id " +
            "LEFT JOIN sys.computed_columns cc ON cc.object_id = c.object_id AND cc.column_id = c.column_id " +
            "LEFT JOIN sys.default_constraints dc ON dc.object_id = c.default_object_id " +
            "WHERE c.object_id = @id ORDER BY c.column_id";

        private const string c_IndexQuery =
            "SELECT i.index_id, i.name, i.type, i.is_primary_key, i.is_unique_constraint, i.is_unique, i.fill_factor, i.is_padded, " +
            "i.ignore_dup_key, ISNULL(st.no_recompute, 0), i.allow_row_locks, i.allow_page_locks, ds.name, ds.type " +
            "FROM sys.indexes i LEFT JOIN sys.data_spaces ds ON ds.data_space_id = i.data_space_id " +
            "LEFT JOIN sys.stats st ON st.object_id = i.object_id AND st.stats_id = i.index_id " +
            "WHERE i.object_id = @id AND i.type IN (1, 2) AND i.is_hypothetical = 0 ORDER BY i.index_id";

        private const string c_IndexColumnQuery =
            "SELECT ic.index_id, c.name, ic.is_included_column, ic.is_descending_key " +
            "FROM sys.index_columns ic JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id " +
            "WHERE ic.object_id = @id AND (ic.key_ordinal > 0 OR ic.is_included_column = 1) ORDER BY ic.index_id, ic.is_included_column, ic.key_ordinal, ic.index_column_id";

        private const string c_ForeignKeyQuery =
            "SELECT fk.object_id, fk.name, OBJECT_SCHEMA_NAME(fk.referenced_object_id), OBJECT_NAME(fk.referenced_object_id), " +
            "fk.delete_referential_action, fk.update_referential_action, fk.is_not_for_replication, fk.is_not_trusted, fk.is_disabled, " +
            "COL_NAME(fkc.parent_object_id, fkc.parent_column_id), COL_NAME(fkc.referenced_object_id, fkc.referenced_column_id) " +
            "FROM sys.foreign_keys fk JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id " +
            "WHERE fk.parent_object_id = @id ORDER BY fk.name, fkc.constraint_column_id";

        private const string c_CheckConstraintQuery =
            "SELECT cc.name, cc.definition, cc.is_not_for_replication, cc.is_not_trusted, cc.is_disabled " +
            "FROM sys.check_constraints cc WHERE cc.parent_object_id = @id ORDER BY cc.name";

        internal static Table GetTable(SqlConnection connection, ServerVersion serverVersion, string databaseName, string schemaName, string tableName)
        {
            Table table = null;
            string partitionColumn = null;
            using (var reader = Execute(connection, databaseName, c_TableQuery, null, schemaName, tableName))
            {
                if (reader.Read())
                {
                    table = new Table(serverVersion, schemaName, tableName, reader.GetInt32(0));
                    table.Authorization = StringOrNull(reader, 1);
                    table.TextFileGroup = StringOrNull(reader, 2);
                    table.FilestreamFileGroup = StringOrNull(reader, 3);
                    table.IsPartitioned = StringOrNull(reader, 5) == "PS";
                    if (table.IsPartitioned)
                    {
                        table.PartitionScheme = new PartitionScheme(reader.GetString(4));
                        partitionColumn = StringOrNull(reader, 7);
                    }
                    else
                    {
                        table.FileGroup = StringOrNull(reader, 4);
                    }
                    table.IsSystemObject = reader.GetBoolean(6);
                }
            }
            if (table == null)
            {
                return null;
            }

            var columns = ReadColumns(connection, databaseName, table);
            table.PartitionedField = partitionColumn != null && columns.ContainsKey(partitionColumn) ? columns[partitionColumn] : null;
            ReadIndexes(connection, databaseName, table, columns);

            ForeignKey foreignKey = null;
            int foreignKeyId = 0;
            using (var reader = Execute(connection, databaseName, c_ForeignKeyQuery, table.ObjectId, null, null))
            {
                while (reader.Read())
                {
                    if (foreignKey == null || reader.GetInt32(0) != foreignKeyId)
                    {
                        foreignKeyId = reader.GetInt32(0);
                        foreignKey = new ForeignKey(reader.GetString(1), reader.GetString(2), reader.GetString(3))
                        {
                            DeleteAction = (ReferentialAction)reader.GetByte(4),
                            UpdateAction = (ReferentialAction)reader.GetByte(5),
                            NotForReplication = reader.GetBoolean(6),
                            NoCheck = reader.GetBoolean(7),
                            Disabled = reader.GetBoolean(8)
                        };
                        table.ForeignKeys.Add(foreignKey);
                    }
                    foreignKey.Columns.Add(reader.GetString(9));
                    foreignKey.ReferencedColumns.Add(reader.GetString(10));
                }
            }

            using (var reader = Execute(connection, databaseName, c_CheckConstraintQuery, table.ObjectId, null, null))
            {
                while (reader.Read())
                {
                    table.CheckConstraints.Add(new CheckConstraint(reader.GetString(0), reader.GetString(1))
                    {
                        NotForReplication = reader.GetBoolean(2),
                        NoCheck = reader.GetBoolean(3),
                        Disabled = reader.GetBoolean(4)
                    });
                }
            }

            ReadExtendedProperties(connection, databaseName, table.ObjectId, table.ExtendedProperties, schemaName, "TABLE", tableName);
            return table;
        }

        internal static View GetView(SqlConnection connection, ServerVersion serverVersion, string databaseName, string schemaName, string viewName, Func<string> objectDecoder)
        {
            View view = null;
            using (var reader = Execute(connection, databaseName, c_ModuleQuery, null, schemaName, viewName))
            {
                if (reader.Read())
                {
                    view = new View(serverVersion, schemaName, viewName, reader.GetInt32(0));
                    view.Authorization = StringOrNull(reader, 7);
                    view.Encrypted = IsEncrypted(reader);
                    view.QuotedIdentifierOn = BoolOrFalse(reader, 5);
                    view.AnsiNullsOn = BoolOrFalse(reader, 6);
                    view.CreateStatement = StringOrNull(reader, 4) ?? objectDecoder();
                }
            }
            if (view == null)
            {
                return null;
            }
            var columns = ReadColumns(connection, databaseName, view);
            ReadIndexes(connection, databaseName, view, columns);
            ReadExtendedProperties(connection, databaseName, view.ObjectId, view.ExtendedProperties, schemaName, "VIEW", viewName);
            return view;
        }

        internal static StoredProcedureFunctionTrigger GetStoredProcedureFunction(SqlConnection connection, ServerVersion serverVersion, string databaseName, string schemaName, string name, Func<string> objectDecoder)
        {
            return GetModule(connection, serverVersion, databaseName, null, schemaName, name, objectDecoder);
        }

        internal static StoredProcedureFunctionTrigger GetTrigger(SqlConnection connection, ServerVersion serverVersion, string databaseName, int objectId, Func<string> objectDecoder)
        {
            return GetModule(connection, serverVersion, databaseName, objectId, null, null, objectDecoder);
        }

        internal static DdlTrigger GetDdlTrigger(SqlConnection connection, ServerVersion serverVersion, string databaseName, int objectId, Func<string> objectDecoder)
        {
            DdlTrigger trigger = null;
            string name = null;
            using (var reader = Execute(connection, databaseName, c_DdlTriggerQuery, objectId, null, null))
            {
                if (reader.Read())
                {
                    name = reader.GetString(3);
                    trigger = new DdlTrigger
                    {
                        Encrypted = reader.IsDBNull(0),
                        QuotedIdentifierOn = BoolOrFalse(reader, 1),
                        AnsiNullsOn = BoolOrFalse(reader, 2),
                        CreateStatement = StringOrNull(reader, 0) ?? objectDecoder()
                    };
                }
            }
            if (trigger != null)
            {
                using (var reader = Execute(connection, databaseName, c_ExtendedPropertyQuery, objectId, null, null))
                {
                    while (reader.Read())
                    {
                        trigger.ExtendedProperties.Add(new ExtendedProperty(reader.GetString(0), StringOrNull(reader, 1), "TRIGGER", name, null, null, null, null));
                    }
                }
                trigger.NoScript = trigger.CreateStatement == null;
            }
            return trigger;
        }

        private static StoredProcedureFunctionTrigger GetModule(SqlConnection connection, ServerVersion serverVersion, string databaseName, int? objectId, string schemaName, string name, Func<string> objectDecoder)
        {
            StoredProcedureFunctionTrigger module = null;
            string level1Type = null, level1Name = null, level2Type = null, level2Name = null;
            int id = 0;
            using (var reader = Execute(connection, databaseName, c_ModuleQuery, objectId, schemaName, name))
            {
                if (reader.Read())
                {
                    id = reader.GetInt32(0);
                    module = new StoredProcedureFunctionTrigger(serverVersion, reader.GetString(1), reader.GetString(2));
                    module.Authorization = StringOrNull(reader, 7);
                    module.Encrypted = IsEncrypted(reader);
                    module.QuotedIdentifierOn = BoolOrFalse(reader, 5);
                    module.AnsiNullsOn = BoolOrFalse(reader, 6);
                    module.CreateStatement = StringOrNull(reader, 4) ?? objectDecoder();
                    var type = reader.GetString(3).Trim();
                    if (type == "TR" || type == "TA")
                    {
                        level1Type = reader.IsDBNull(9) || reader.GetString(9).Trim() != "V" ? "TABLE" : "VIEW";
                        level1Name = StringOrNull(reader, 8);
                        level2Type = "TRIGGER";
                        level2Name = module.Name;
                    }
                    else
                    {
                        level1Type = type == "P" || type == "PC" || type == "X" ? "PROCEDURE" : "FUNCTION";
                        level1Name = module.Name;
                    }
                }
            }
            if (module == null)
            {
                return null;
            }
            module.NoScript = module.CreateStatement == null;
            using (var reader = Execute(connection, databaseName, c_ExtendedPropertyQuery, id, null, null))
            {
                while (reader.Read())
                {
                    if (reader.GetInt32(3) == 0)
                    {
                        module.ExtendedProperties.Add(new ExtendedProperty(reader.GetString(0), StringOrNull(reader, 1), "SCHEMA", module.Schema, level1Type, level1Name, level2Type, level2Name));
                    }
                }
            }
            return module;
        }

        private static Dictionary<string, Column> ReadColumns(SqlConnection connection, string databaseName, ViewTable viewTable)
        {
            var columns = new Dictionary<string, Column>(StringComparer.Ordinal);
            var sizeFactory = new DataTypeSizeFactory();
            using (var reader = Execute(connection, databaseName, c_ColumnQuery, viewTable.ObjectId, null, null))
            {
                while (reader.Read())
                {
                    var typeName = reader.GetString(1);
                    var length = reader.GetInt16(3);
                    if (length < 0)
                    {
                        length = 32767; // (MAX)
                    }
                    else if (typeName == "nvarchar" || typeName == "nchar")
                    {
                        length = (short)(length / 2);
                    }
                    var size = sizeFactory.GetDatatypeSize(typeName, length, reader.GetByte(4), reader.GetByte(5));
                    var column = new Column(viewTable, reader.GetString(0), typeName, size)
                    {
                        TypeSchema = StringOrNull(reader, 2),
                        AllowNulls = reader.GetBoolean(6),
                        RowGUIDCol = reader.GetBoolean(7),
                        Filestream = reader.GetBoolean(8),
                        Collation = StringOrNull(reader, 9),
                        Identity = reader.GetBoolean(10),
                        IdentitySeed = StringOrNull(reader, 11),
                        IdentityIncrement = StringOrNull(reader, 12),
                        NotForReplication = reader.GetBoolean(13),
                        ComputedText = StringOrNull(reader, 14),
                        Persisted = reader.GetBoolean(15),
                        DefaultConstraintName = StringOrNull(reader, 16),
                        DefaultText = StringOrNull(reader, 17),
                        Rule = StringOrNull(reader, 18),
                        Default = StringOrNull(reader, 19)
                    };
                    viewTable.Columns.Add(column);
                    columns[column.Name] = column;
                }
            }
            return columns;
        }

        private static void ReadIndexes(SqlConnection connection, string databaseName, ViewTable viewTable, Dictionary<string, Column> columns)
        {
            var indexes = new Dictionary<int, RelationalIndex>();
            using (var reader = Execute(connection, databaseName, c_IndexQuery, viewTable.ObjectId, null, null))
            {
                while (reader.Read())
                {
                    var index = new RelationalIndex(viewTable, reader.GetString(1))
                    {
                        Clustered = reader.GetByte(2) == 1,
                        PrimaryKey = reader.GetBoolean(3),
                        UniqueConstraint = reader.GetBoolean(4),
                        Unique = reader.GetBoolean(5),
                        FillFactor = reader.GetByte(6),
                        PadIndex = reader.GetBoolean(7),
                        IgnoreDupKey = reader.GetBoolean(8),
                        NoRecompute = reader.GetBoolean(9),
                        DisallowRowLocks = !reader.GetBoolean(10),
                        DisallowPageLocks = !reader.GetBoolean(11),
                        IsPartitioned = StringOrNull(reader, 13) == "PS",
                        FileGroup = StringOrNull(reader, 12)
                    };
                    indexes.Add(reader.GetInt32(0), index);
                    viewTable.Indexes.Add(index);
                }
            }
            using (var reader = Execute(connection, databaseName, c_IndexColumnQuery, viewTable.ObjectId, null, null))
            {
                while (reader.Read())
                {
                    RelationalIndex index;
                    Column column;
                    if (indexes.TryGetValue(reader.GetInt32(0), out index) && columns.TryGetValue(reader.GetString(1), out column))
                    {
                        index.IndexColumns.Add(new IndexColumn(column) { Included = reader.GetBoolean(2), Descending = reader.GetBoolean(3) });
                    }
                }
            }
            foreach (var index in indexes.Values)
            {
                if (index.IsFilestreamUniqueIndex)
                {
                    index.IndexColumns[0].Column.FilestreamUniqueIndex = index;
                }
            }
        }

        private static void ReadExtendedProperties(SqlConnection connection, string databaseName, int objectId, List<ExtendedProperty> properties, string schemaName, string level1Type, string level1Name)
        {
            using (var reader = Execute(connection, databaseName, c_ExtendedPropertyQuery, objectId, null, null))
            {
                while (reader.Read())
                {
                    string level2Type = null, level2Name = null;
                    if (reader.GetByte(2) == 7)
                    {
                        level2Type = "INDEX";
                        level2Name = StringOrNull(reader, 5);
                    }
                    else if (reader.GetInt32(3) != 0)
                    {
                        level2Type = "COLUMN";
                        level2Name = StringOrNull(reader, 4);
                    }
                    properties.Add(new ExtendedProperty(reader.GetString(0), StringOrNull(reader, 1), "SCHEMA", schemaName, level1Type, level1Name, level2Type, level2Name));
                }
            }
        }

        /// <summary>
        /// Runs a catalog query in the object's database; the reader closes its command's
        /// connection use when disposed.
        /// </summary>
        private static SqlDataReader Execute(SqlConnection connection, string databaseName, string query, int? id, string schemaName, string name)
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            if (!string.IsNullOrEmpty(databaseName) && connection.Database != databaseName)
            {
                connection.ChangeDatabase(databaseName);
            }
            var command = connection.CreateCommand();
            command.CommandText = query;
            command.Parameters.Add("@id", SqlDbType.Int).Value = (object)id ?? DBNull.Value;
            command.Parameters.Add("@schema", SqlDbType.NVarChar, 128).Value = (object)schemaName ?? DBNull.Value;
            command.Parameters.Add("@name", SqlDbType.NVarChar, 128).Value = (object)name ?? DBNull.Value;
            return command.ExecuteReader();
        }

        private static string StringOrNull(IDataRecord reader, int i)
        {
            return reader.IsDBNull(i) ? null : reader.GetString(i);
        }

        private static bool BoolOrFalse(IDataRecord reader, int i)
        {
            return !reader.IsDBNull(i) && reader.GetBoolean(i);
        }

        private static bool IsEncrypted(IDataRecord reader)
        {
            return !reader.IsDBNull(10) && Convert.ToInt32(reader.GetValue(10)) == 1;
        }
    }
}
