/*
 * Generates the full creation script for a table. It writes the CREATE TABLE body with its storage
 * and table options, then authorization, check constraints, keys and indexes, foreign keys, change
 * tracking, rule and default bindings, extended properties and full-text indexing, ending each
 * batch with GO. TableBodySQL can also write the body under another name with a constraint prefix,
 * and it hands back the filestream unique index it placed inline, which ScriptObject then skips.
 * For memory-optimized tables the body writes every index inline, and ScriptObject skips its whole
 * index section.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal class Table : ViewTable
    {
        /// <summary>
        /// Values map to the change tracking clause written by ChangeTrackingSQL.
        /// </summary>
        public enum TableChangeTracking : byte
        {
            Disabled,
            Enabled,
            EnabledWithTrackColumnsUpdated
        }

        /// <summary>
        /// SchemaOnly adds DURABILITY = SCHEMA_ONLY to the table options; SchemaAndData adds
        /// nothing.
        /// </summary>
        public enum DurabilityTypes : byte
        {
            SchemaAndData,
            SchemaOnly
        }

        public string FilestreamFileGroup { get; internal set; }
        public bool IsPartitioned { get; internal set; }
        public string TextFileGroup { get; internal set; }
        public string FileGroup { get; internal set; }
        public bool IsSystemObject { get; internal set; }
        /// <summary>
        /// Used with PartitionScheme for the ON scheme (column) clause; both must be set for that
        /// clause to appear.
        /// </summary>
        public Column PartitionedField { get; internal set; }
        public PartitionScheme PartitionScheme { get; internal set; }

        public List<ForeignKey> ForeignKeys { get; internal set; }

        public List<CheckConstraint> CheckConstraints { get; internal set; }

        public TableChangeTracking ChangeTracking { get; internal set; }

        /// <summary>
        /// Passed, together with IsPartitioned, to DataCompressionHelper to build the compression
        /// option for Sql2008 and later servers.
        /// </summary>
        public SortedList<int, DataCompression> DataCompressionPartitions { get; internal set; }

        public bool IsMemoryOptimised { get; set; }

        public DurabilityTypes Durability { get; set; }

        public Table(ZalriLio.SqlPrompt.Metadata.ServerVersion serverVersion, string schema, string name, int objectId)
            : base(serverVersion, schema, name, objectId)
        {
            ForeignKeys = new List<ForeignKey>();
            CheckConstraints = new List<CheckConstraint>();
        }

        /// <summary>
        /// Writes the body under the table's own name with no constraint prefix and discards the
        /// filestream index it finds.
        /// </summary>
        internal string TableBodySQL()
        {
            RelationalIndex filestreamIndex;
            return TableBodySQL(FullyQualifiedName, null, out filestreamIndex);
        }

        /// <summary>
        /// tableName and temporaryConstraintPrefix let the body be written under another name.
        /// filestreamIndex returns the filestream unique index of the last column that has one, or
        /// null if no column does.
        /// </summary>
        internal string TableBodySQL(string tableName, string temporaryConstraintPrefix, out RelationalIndex filestreamIndex)
        {
            var sb = new StringBuilder();

            filestreamIndex = null;

            sb.Append("CREATE TABLE ");
            sb.Append(tableName);
            sb.Append("\r\n(\r\n");

            // Every column and every inline index is followed by ",\r\n", so the separator can be
            // trimmed once after the loops.
            foreach (var column in Columns)
            {
                sb.Append(column.GetSQL(true, false));
                sb.Append(",\r\n");

                if (column.FilestreamUniqueIndex != null)
                {
                    filestreamIndex = column.FilestreamUniqueIndex;
                }
            }

            if (IsMemoryOptimised)
            {
                // the indexes must be defined at table creation time
                foreach (var index in Indexes)
                {
                    sb.Append(index.GetSQL());
                    sb.Append(",\r\n");
                    // Marks the index as already written inline.
                    index.AlreadyDone = true;
                }
            }

            // clip superfluous comma & newline
            sb.Length -= 3;
            // The filestream unique constraint is written into the body, which is why ScriptObject
            // does not add it again.
            if (filestreamIndex != null)
            {
                sb.Append("\r\n");
                sb.Append(filestreamIndex.GetSqlForUniqueOrPrimary(temporaryConstraintPrefix));
            }
            sb.Append("\r\n)");
            // A partitioned table never uses FileGroup; if the scheme or the partition column is
            // missing, no ON clause is written at all.
            if (IsPartitioned)
            {
                if (this.PartitionScheme != null && PartitionedField != null)
                {
                    sb.Append(" ON [");
                    // Closing brackets in names are doubled so the bracket-quoted identifier stays
                    // intact.
                    sb.Append(this.PartitionScheme.Name.Replace("]", "]]"));
                    sb.Append("] ([");
                    sb.Append(PartitionedField.Name);
                    sb.Append("])");
                }
            }
            else
            {
                // Memory-optimized tables get no filegroup clause.
                if (!IsMemoryOptimised && FileGroup != null)
                {
                    sb.Append(" ON [");
                    sb.Append(FileGroup.Replace("]", "]]"));
                    sb.Append("]");
                }
            }

            if (TextFileGroup != null)
            {
                sb.Append(" TEXTIMAGE_ON [");
                sb.Append(TextFileGroup.Replace("]", "]]"));
                sb.Append("]");
            }

            if (FilestreamFileGroup != null)
            {
                sb.Append(" FILESTREAM_ON [");
                sb.Append(FilestreamFileGroup.Replace("]", "]]"));
                sb.Append("]");
            }

            var tableOptions = new List<string>();
            if (ServerVersion >= ZalriLio.SqlPrompt.Metadata.ServerVersion.Sql2008)
            {
                tableOptions.Add(DataCompressionHelper.GetDataCompressionSQL(IsPartitioned, DataCompressionPartitions, false, CompressionObjectType.Table));
            }

            if (IsMemoryOptimised)
            {
                tableOptions.Add("MEMORY_OPTIMIZED = ON");
            }

            if (Durability == DurabilityTypes.SchemaOnly)
            {
                tableOptions.Add("DURABILITY = SCHEMA_ONLY");
            }

            // Empty options, such as a compression string with nothing in it, are dropped; if none
            // remain, no WITH block is written.
            var lines = tableOptions.Where(x => !string.IsNullOrEmpty(x)).ToArray();
            if (lines.Any())
            {
                // For a memory-optimized, schema-only table with no compression text, this gives
                // WITH ( MEMORY_OPTIMIZED = ON, DURABILITY = SCHEMA_ONLY ), split over separate
                // lines.
                sb.Append(string.Format("\r\nWITH\r\n(\r\n{0}\r\n)", string.Join(",\r\n", lines)));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string for Disabled. Otherwise it returns an ALTER TABLE ... ENABLE
        /// CHANGE_TRACKING batch, adding TRACK_COLUMNS_UPDATED = ON for
        /// EnabledWithTrackColumnsUpdated.
        /// </summary>
        internal string ChangeTrackingSQL()
        {
            var sb = new StringBuilder();
            if (ChangeTracking != TableChangeTracking.Disabled) // other than the default of disabled?
            {
                sb.Append("ALTER TABLE ");
                sb.Append(FullyQualifiedName);
                sb.Append((ChangeTracking == TableChangeTracking.Disabled) ? " DISABLE" : " ENABLE");
                sb.Append(" CHANGE_TRACKING");

                if (ChangeTracking == TableChangeTracking.EnabledWithTrackColumnsUpdated)
                {
                    sb.Append(" WITH (TRACK_COLUMNS_UPDATED = ON)");
                }

                sb.AppendLine();
                sb.AppendLine("GO");
                sb.AppendLine();
            }
            return sb.ToString();
        }

        public string ScriptObject()
        {
            var sb = new StringBuilder();

            sb.Append(TableBodySQL());
            sb.AppendLine();
            sb.AppendLine("GO");

            sb.Append(GetAlterAuthSql());

            // All check constraints are added first, and the disabled ones are switched off in a
            // second pass. WITH NOCHECK on the add skips validating the rows already in the table.
            foreach (var check in CheckConstraints)
            {
                sb.AppendLine("ALTER TABLE " + FullyQualifiedName + " " +
                              (check.NoCheck ? "WITH NOCHECK " : "") + "ADD " + check.GetSQL());
                sb.AppendLine("GO");
            }

            foreach (var check in CheckConstraints)
            {
                if (check.Disabled)
                {
                    sb.AppendLine("ALTER TABLE " + FullyQualifiedName + " NOCHECK CONSTRAINT [" + check.Name + "]");
                    sb.AppendLine("GO");
                }
            }

            // Memory-optimized tables already received their indexes inline in TableBodySQL.
            if (!IsMemoryOptimised)
            {
                foreach (var index in Indexes)
                {
                    var relIndex = index as RelationalIndex;
                    var xmlIndex = index as XmlIndex;

                    // Primary keys and unique constraints are constraints, so they are added with
                    // ALTER TABLE ... ADD; the filestream one was already written into the body.
                    if (relIndex != null &&
                       (relIndex.PrimaryKey || relIndex.UniqueConstraint))
                    {
                        if (!relIndex.IsFilestreamUniqueIndex)
                        {
                            sb.AppendLine("ALTER TABLE " + FullyQualifiedName + " ADD " + relIndex.GetSQL());
                            sb.AppendLine("GO");
                        }

                    }
                    // Every other index is written with CREATE, except secondary XML indexes,
                    // which the next block handles, and statistics, which this method does not
                    // script.
                    if (relIndex == null || (!relIndex.PrimaryKey && !relIndex.UniqueConstraint))
                    {
                        if (xmlIndex == null || xmlIndex.XmlPrimaryIndex == null)
                        {
                            if (!index.Statistics)
                            {
                                sb.AppendLine("CREATE " + index.GetSQL());
                                sb.AppendLine("GO");
                            }
                        }
                    }
                    // Secondary XML indexes, those that point at a primary XML index, are created
                    // here; their GetSQL adds the USING XML INDEX clause.
                    if (xmlIndex != null && xmlIndex.XmlPrimaryIndex != null)
                    {
                        sb.AppendLine("CREATE " + xmlIndex.GetSQL());
                        sb.AppendLine("GO");
                    }
                }
            }

            // Foreign keys come after the table's own keys and indexes; as with check constraints,
            // disabled ones are turned off only after all of them are added.
            foreach (var foreignKey in ForeignKeys)
            {
                sb.AppendLine("ALTER TABLE " + FullyQualifiedName + " " +
                              (foreignKey.NoCheck ? "WITH NOCHECK " : "") + "ADD " + foreignKey.GetSQL());
                sb.AppendLine("GO");
            }

            foreach (var foreignKey in ForeignKeys)
            {
                if (foreignKey.Disabled)
                {
                    sb.AppendLine("ALTER TABLE " + FullyQualifiedName + " NOCHECK CONSTRAINT [" + foreignKey.Name + "]");
                    sb.AppendLine("GO");
                }
            }

            // ENABLE CHANGE_TRACKING needs a primary key, which the index section above has
            // already added.
            sb.Append(ChangeTrackingSQL());

            // Rule and default objects are bound to each column with sp_bindrule and
            // sp_bindefault, with the column addressed as table.[column] inside an N'' literal.
            foreach (var column in Columns)
            {
                if (column.Rule != null)
                {
                    // Rule and default names have their quotes doubled inside the literal.
                    sb.AppendLine("EXEC sp_bindrule N'" + column.Rule.Replace("'", "''") + "', N'" + FullyQualifiedName + ".[" + column.Name +
                                  "]'");
                    sb.AppendLine("GO");
                }
                if (column.Default != null)
                {
                    sb.AppendLine("EXEC sp_bindefault N'" + column.Default.Replace("'", "''") + "', N'" + FullyQualifiedName + ".[" +
                                  column.Name + "]'");
                    sb.AppendLine("GO");
                }
            }

            foreach (var extendedProperty in ExtendedProperties)
            {
                sb.AppendLine(extendedProperty.GetSQL());
                sb.AppendLine("GO");
            }

            // AppendLine adds a line break even when the full-text text is empty.
            sb.AppendLine(FullTextSQL());

            return sb.ToString();
        }
    }
}
