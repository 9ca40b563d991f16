/*
 * Writes the DDL partitioning text for heap tables, index-organized tables, materialized views and
 * indexes. Each public entry point returns at once unless the partitioning storage option is set.
 * Otherwise it wraps the model storage in a Create…PartitionedStorage object and passes it to
 * AppendPartitionDefinitionsInternal. That method writes the PARTITION BY header and then the
 * bracketed partition list. Each partition writes its storage, in-memory, compression, usability
 * and nested subpartition clauses, and subpartitions add LOB store clauses. All text goes into one
 * shared StringWriter whose Indent is raised and lowered around nested blocks, so each increase
 * must be matched by a decrease.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Oracle.SchemaCompare.Scripters.Clauses;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.SchemaCompare.ObjectModel.Option;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    internal static class PartitionedStorageScripter
    {
        /// <summary>
        /// Uses a fresh writer, so the result holds only the storage text; for index storage that
        /// text ends with GLOBAL or LOCAL.
        /// </summary>
        internal static string GetStorageSql(IScriptInformation scriptInfo, IPartitionedStorageScriptInfo storage)
        {
            StringWriter sw = new StringWriter();
            AppendStorageSqlForPartitionedStorage(sw, scriptInfo, storage);
            return sw.ToString();
        }

        internal static void AppendStorageSqlForPartitionedStorage(StringWriter sw, IScriptInformation scriptInfo, IPartitionedStorageScriptInfo storage)
        {
            // Index storage is tested first because it needs the extra GLOBAL/LOCAL keyword. Any
            // other storage must also implement IStorageScriptInfo, or the cast throws
            // InvalidCastException.
            if (storage is IPartitionedIndexStorageScriptInfo index)
            {
                AppendStorageSql(sw, scriptInfo, index);
            }
            else
            {
                sw.Append(StorageScripter.GetStorageSql(scriptInfo, (IStorageScriptInfo)storage));
            }
        }

        private static void AppendStorageSql(StringWriter sw, IScriptInformation scriptInfo, IPartitionedIndexStorageScriptInfo index)
        {
            sw.Append(StorageScripter.GetStorageSql(scriptInfo, (IIndexStorageScriptInfo)index));
            // Length covers everything already in the writer, not just the storage text. So a line
            // break separates the keyword from any earlier output, and an empty writer gets the
            // keyword with no blank line before it.
            if (sw.Length > 0)
            {
                sw.AppendLine();
            }

            sw.Append(index.Global ? "GLOBAL " : "LOCAL ");
        }

        private static void AppendPartitionDefinitionsInternal(StringWriter sw, IScriptInformation scriptInfo, IPartitionedStorageScriptInfo storage, IInMemory table, IIndex i, string initialBreakString)
        {
            // A null storage writes nothing, not even initialBreakString.
            if (storage == null)
            {
                return;
            }

            sw.Append(initialBreakString);

            // Local indexes get no PARTITION BY header. The same false value becomes includeValue
            // for every partition, so their VALUES clauses are left out too.
            var definePartitionProperties = !IsLocalIndex(storage);

            if (definePartitionProperties)
            {
                AppendPartitionProperties(sw, scriptInfo, storage);
            }

            // Reference-partitioned heap tables stop after the header and never write a partition
            // list.
            if (IsReferencePartition(storage))
            {
                return;
            }

            AppendPartitionDefinitions(sw, scriptInfo, storage, table, i, definePartitionProperties);
        }

        private static void AppendPartitionDefinitions(StringWriter sw, IScriptInformation scriptInfo, IPartitionedStorageScriptInfo storage, IInMemory table, IIndex i, bool specifyPartitionProperties)
        {
            // Each partition is followed by a comma and line break. RemoveLastNewline runs once
            // after the loop, before the closing parenthesis.
            sw.Append('(');
            foreach (var p in storage.Partitions)
            {
                AppendStorageSqlForPartition(sw, scriptInfo, p, storage, specifyPartitionProperties, table, i);
                sw.AppendLine(",");
            }
            sw.RemoveLastNewline();
            sw.Append(')');
        }

        private static bool IsReferencePartition(IPartitionedStorageScriptInfo storage)
        {
            // Only heap-table storage can count as reference-partitioned; index and IOT storage
            // always return false.
            return storage is IPartitionedHeapTableStorageScriptInfo heapTable && heapTable.PartitioningType == PartitioningType.Reference;
        }

        private static void AppendPartitionProperties(StringWriter sw, IScriptInformation scriptInfo, IPartitionedStorageScriptInfo storage)
        {
            // Heap tables take their own path, which also handles REFERENCE, SYSTEM and
            // subpartition templates. Index and IOT storage get a plain PARTITION BY clause
            // followed by an optional SUBPARTITION BY line.
            if (storage is IPartitionedHeapTableStorageScriptInfo heapTable)
            {
                AppendHeapTablePartitioning(sw, scriptInfo, storage, heapTable);
                return;
            }

            AppendPartitionByClause(sw, PartitionDefName.Partition, storage);
            AppendSubpartitionDefinition(sw, storage);
        }

        private static void AppendSubpartitionDefinition(StringWriter sw, IPartitionedStorageScriptInfo storage)
        {
            // The line break after the partition clause is always written. The subpartition clause
            // and a second break follow only when a subpartitioning type other than None is set.
            sw.AppendLine();
            if (storage.SubpartitioningType != PartitioningType.None)
            {
                AppendPartitionByClause(sw, PartitionDefName.SubPartition, storage);
                sw.AppendLine();
            }
        }

        private static void AppendHeapTablePartitioning(StringWriter sw, IScriptInformation scriptInfo, IPartitionedStorageScriptInfo storage, IPartitionedHeapTableStorageScriptInfo heapTable)
        {
            Utils.AddNewLineIfNotExists(sw);

            // REFERENCE writes only the qualified key, with no subpartition details. SYSTEM writes
            // no column list. Every other type goes through AppendPartitionByClause.
            switch (heapTable.PartitioningType)
            {
                case PartitioningType.Reference:
                    sw.Append("PARTITION BY REFERENCE (");
                    sw.Append(StringUtils.QualifyName(heapTable.ReferencePartitionKey));
                    sw.Append(')');
                    break;
                case PartitioningType.System:
                    sw.Append("PARTITION BY SYSTEM");
                    AppendSubpartitionDetails(sw, scriptInfo, storage, heapTable);
                    break;
                default:
                    AppendPartitionByClause(sw, PartitionDefName.Partition, heapTable);
                    AppendSubpartitionDetails(sw, scriptInfo, storage, heapTable);
                    break;
            }
        }

        private static void AppendSubpartitionDetails(StringWriter sw, IScriptInformation scriptInfo, IPartitionedStorageScriptInfo storage, IPartitionedHeapTableStorageScriptInfo heapTable)
        {
            AppendSubpartitionDefinition(sw, heapTable);

            // Example: hash subpartitioning with a template of four unnamed entries leaves
            // forceTemplate false and defined at 4, giving "SUBPARTITIONS 4". One named entry
            // makes the full template be written instead. For non-hash types the template is
            // always tried. An empty hash template writes nothing.
            bool forceTemplate = true;
            int defined = default;
            // If the subpartition templates don't have names, then we can just provide the count
            if (storage.SubpartitioningType == PartitioningType.Hash)
            {
                forceTemplate = false;
                foreach (var subpartition in heapTable.SubpartitionTemplate)
                {
                    defined++;
                    if (subpartition.Name != null)
                    {
                        forceTemplate = true;
                    }
                }
            }

            if (forceTemplate)
            {
                AppendSubpartitionTemplates(sw, scriptInfo, storage, heapTable);
            }
            else if (defined > 0)
            {
                sw.AppendFormat("SUBPARTITIONS {0}", defined);
                sw.AppendLine();
            }
        }

        private static void AppendSubpartitionTemplates(StringWriter sw, IScriptInformation scriptInfo, IPartitionedStorageScriptInfo storage, IPartitionedHeapTableStorageScriptInfo heapTable)
        {
            // Entries go to a separate writer one level deeper, so the TEMPLATE wrapper is written
            // only if something was produced. Unnamed entries are skipped, so a template with only
            // unnamed entries yields no clause. The parent is null, so no USABLE/UNUSABLE is
            // written for template entries.
            var subpartitionTemplateWriter = new StringWriter { Indent = sw.Indent + 1 };
            foreach (var subpartition in heapTable.SubpartitionTemplate)
            {
                if (subpartition.Name != null)
                {
                    AppendStorageSqlForSubPartition(subpartitionTemplateWriter, scriptInfo, subpartition, storage.SubpartitioningType, true, null);
                    subpartitionTemplateWriter.AppendLine(",");
                }
            }

            if (subpartitionTemplateWriter.Length > 0)
            {
                subpartitionTemplateWriter.RemoveLastNewline();
                sw.Append("SUBPARTITION TEMPLATE (");
                sw.Append(subpartitionTemplateWriter.ToString());
                sw.AppendLine(")");
            }
        }

        private static bool IsLocalIndex(IPartitionedStorageScriptInfo storage)
        {
            // Global indexes and any storage that is not index storage return false.
            return storage is IPartitionedIndexStorageScriptInfo index && !index.Global;
        }

        public static void AppendTablePartitionDefinitions(StringWriter sw, IScriptInformation scriptInfo, ITable table, string initialBreakString)
        {
            if (!scriptInfo.Options.HasStorageOption(IncludeStoragePartitioning))
            {
                return;
            }

            // For an IOT, the partitioning sits on the index storage exposed through
            // CreateIOTStorage. A partitioned one gets a leading line break and an empty
            // initialBreakString. Every IOT then returns, so it is never handled as heap storage,
            // and a non-partitioned IOT writes nothing.
            var itable = ((ITableStoredObject)table).Storage;
            if (itable is IIOTStorage iot)
            {
                if (((IIOTStorageScriptInfo)new CreateIOTStorage(iot, scriptInfo.TargetDatabaseVersion)).IndexStorage is IPartitionedIndexStorage iotIndexStorage)
                {
                    sw.AppendLine();
                    AppendPartitionDefinitionsInternal(sw, scriptInfo, new CreateIOTPartitionedStorage(iotIndexStorage, scriptInfo.TargetDatabaseVersion), table, null, "");
                }

                return;
            }

            if (itable is IPartitionedHeapTableStorage pt)
            {
                // The table is passed on as IInMemory so each partition's in-memory clause can be
                // compared with the table's settings. The index argument is null.
                AppendPartitionDefinitionsInternal(sw, scriptInfo, new CreateHeapTablePartitionedStorage(pt, scriptInfo.TargetDatabaseVersion), table, null, initialBreakString);
            }
        }

        /// <summary>
        /// Follows the same steps as the ITable overload, for a materialized view's stored object.
        /// </summary>
        public static void AppendTablePartitionDefinitions(StringWriter sw, IScriptInformation scriptInfo, IMaterializedView table, string initialBreakString)
        {
            if (!scriptInfo.Options.HasStorageOption(IncludeStoragePartitioning))
            {
                return;
            }

            var itable = ((ITableStoredObject)table).Storage;
            if (itable is IIOTStorage iot)
            {
                if (((IIOTStorageScriptInfo)new CreateIOTStorage(iot, scriptInfo.TargetDatabaseVersion)).IndexStorage is IPartitionedIndexStorage iotIndexStorage)
                {
                    sw.AppendLine();
                    AppendPartitionDefinitionsInternal(sw, scriptInfo, new CreateIOTPartitionedStorage(iotIndexStorage, scriptInfo.TargetDatabaseVersion), table, null, "");
                }

                return;
            }

            if (itable is IPartitionedHeapTableStorage pt)
            {
                AppendPartitionDefinitionsInternal(sw, scriptInfo, new CreateHeapTablePartitionedStorage(pt, scriptInfo.TargetDatabaseVersion), table, null, initialBreakString);
            }
        }

        public static void AppendIndexPartitionDefinitions(StringWriter sw, IScriptInformation scriptInfo, IStorage storage, IIndex i, string initialBreakString)
        {
            if (!scriptInfo.Options.HasStorageOption(IncludeStoragePartitioning))
            {
                return;
            }

            // Only partitioned index storage writes anything. The table is null, so partitions
            // compare their in-memory settings against InMemoryProperties.Default. The index is
            // used to decide USABLE/UNUSABLE.
            if (storage is IPartitionedIndexStorage ipi)
            {
                AppendPartitionDefinitionsInternal(sw, scriptInfo, new CreateIndexPartitionedStorage(ipi, scriptInfo.TargetDatabaseVersion), null, i, initialBreakString);
            }
        }

        private static void AppendStorageSqlForPartition(StringWriter sw, IScriptInformation scriptInfo, IPartitionScriptInfo partition, IPartitionedStorageScriptInfo storage, bool includeValue, IInMemory table, IIndex i)
        {
            var partitionTypeForStorage = storage.PartitioningType;
            var subpartitioningTypeForStorage = storage.SubpartitioningType;

            // The keyword comes from the enum name upper-cased. When SystemName is set, the name
            // is left out entirely.
            sw.Append(PartitionDefName.Partition.ToString().ToUpper());
            if (!partition.SystemName)
            {
                sw.Append(' ');
                sw.Append(StringUtils.QualifyName(partition.Name));
            }

            if (includeValue)
            {
                sw.Append(GetValueText(partition.Value, partitionTypeForStorage));
            }

            sw.AppendLine();

            // Everything after the partition header is one level deeper. The matching decrease is
            // the last statement, and there is no early return in between.
            sw.Indent += 1;

            StorageScripter.AppendStorageSqlForStorage(sw, scriptInfo, partition, true);

            if (scriptInfo.TargetDatabaseVersion.SupportsColumnLevelInMemory())
            {
                var tableInMemory = table ?? InMemoryProperties.Default;

                InMemoryClauseScripter.AppendCreateInMemoryClause(sw, (IInMemory)partition, tableInMemory);
            }

            // Example: storage with no compression gives NoCompress as the segment level. An IOT
            // or index partition with its own level X sets fullCompression to X. That clause is
            // written only when the compression option is on and X differs from the segment level,
            // with key compression length ignored on both sides. When both casts match, the index
            // partition level wins because it is applied last.
            var segmentCompression = (storage.CompressionLevel == null
                                         ? CompressionLevel.NoCompress
                                         : storage.CompressionLevel.IgnoringKeyCompressionLength());

            var fullCompression = segmentCompression;

            if (partition is IIOTPartitionScriptInfo iotPartition)
            {
                if (iotPartition.CompressionLevel != null)
                {
                    fullCompression = iotPartition.CompressionLevel.IgnoringKeyCompressionLength();
                }

                if (iotPartition.OverflowStorage != null)
                {
                    sw.AppendLine();
                    sw.Append("OVERFLOW ");
                    sw.Indent += 1;
                    StorageScripter.AppendStorageSqlForStorage(sw, scriptInfo, iotPartition.OverflowStorage, true);
                    sw.Indent -= 1;
                }
            }

            var indexPartition = partition as IIndexPartitionScriptInfo;
            if (indexPartition != null && indexPartition.CompressionLevel != null)
            {
                fullCompression = indexPartition.CompressionLevel.IgnoringKeyCompressionLength();
            }

            if (scriptInfo.Options.HasStorageOption(IncludeStorageCompression) && segmentCompression.IgnoringKeyCompressionLength() != fullCompression)
            {
                sw.AppendFormat(" {0}", fullCompression.ToString(scriptInfo.TargetDatabaseVersion));
            }

            // USABLE/UNUSABLE is written only for 12c or later targets, only for index partitions
            // with an index given, and only when the partition's state differs from the index's
            // state.
            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC && indexPartition != null && i != null && indexPartition.Unusable != i.Unusable)
            {
                sw.Append(indexPartition.Unusable ? " UNUSABLE" : " USABLE");
            }

            // Subpartitions are collected at the same indent in a separate writer. They are
            // wrapped in parentheses on a new line only if at least one exists. includeValue is
            // passed on, so local index subpartitions also omit VALUES.
            var newSw = new StringWriter { Indent = sw.Indent };
            foreach (var subpartition in partition.Subpartitions)
            {
                AppendStorageSqlForSubPartition(newSw, scriptInfo, subpartition, subpartitioningTypeForStorage, includeValue, partition);
                newSw.AppendLine(",");
            }

            if (newSw.Length > 0)
            {
                newSw.RemoveLastNewline();
                sw.AppendLine();
                sw.Append('(');
                sw.Append(newSw.ToString());
                sw.Append(')');
            }

            sw.Indent -= 1;
        }

        private static void AppendStorageSqlForSubPartition(IndentWriter sw, IScriptInformation scriptInfo, ISubpartitionScriptInfo subpartition, PartitioningType subPartType, bool includeValue, IPartitionScriptInfo parent)
        {
            // This is null for template entries and for partitions that are not index partitions,
            // which suppresses the usability check below.
            var index = parent as IIndexPartitionScriptInfo;

            sw.Append("SUBPARTITION");
            if (!subpartition.SystemName)
            {
                sw.Append(' ');
                sw.Append(StringUtils.QualifyName(subpartition.Name));
            }

            if (includeValue)
            {
                sw.Append(GetValueText(subpartition.Value, subPartType));
            }

            // The indexing clause ends with a line break, so any tablespace or compression text
            // after it starts on the next line.
            var definition = PartitionIndexingClauseScripter.GetSql(scriptInfo, subpartition.PartitionIndexing, null);
            if (!string.IsNullOrWhiteSpace(definition))
            {
                sw.Append(" ");
                sw.AppendLine(definition);
            }

            if (subpartition.Tablespace != null && scriptInfo.Options.HasStorageOption(IncludeStorageTablespace))
            {
                sw.Append(" TABLESPACE ");
                sw.Append(StringUtils.QualifyName(subpartition.Tablespace));
            }

            // Compression and usability are written only when HasStorageOption() returns true. A
            // null Unusable value writes nothing.
            if (scriptInfo.Options.HasStorageOption())
            {
                if (subpartition.CompressionLevel != null)
                {
                    sw.Append(' ');
                    sw.Append(subpartition.CompressionLevel.ToString(subpartition.TargetVersion));
                }

                if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
                {
                    if (subpartition.Unusable != null && index != null)
                    {
                        if (index.Unusable != subpartition.Unusable.Value)
                        {
                            sw.Append(subpartition.Unusable.Value ? " UNUSABLE" : " USABLE");
                        }
                    }
                }
            }

            // The in-memory clause is compared against the parent partition's settings and written
            // one level deeper.
            if (scriptInfo.TargetDatabaseVersion.SupportsColumnLevelInMemory())
            {
                sw.Indent += 1;
                InMemoryClauseScripter.AppendCreateInMemoryClause(sw, (IInMemory)subpartition, (IInMemory)parent);
                sw.Indent -= 1;
            }

            if (subpartition is IHeapTableSubpartitionScriptInfo heapSubpartition)
            {
                // Each LOB subpartition starts on its own line one level deeper than the
                // subpartition. Non-heap subpartitions write none.
                sw.Indent++;
                foreach (var lob in heapSubpartition.LobSubpartitions)
                {
                    sw.AppendLine();
                    AppendStorageSqlForSubPartitionLob(sw, lob);
                }
                sw.Indent--;
            }
        }

        private static void AppendStorageSqlForSubPartitionLob(IndentWriter sw, ILobSubpartitionScriptInfo partition)
        {
            // A name that already starts with a double quote is used as is; any other name goes
            // through QualifyName.
            var columnName = partition.ColumnName.StartsWith("\"")
                                 ? partition.ColumnName
                                 : StringUtils.QualifyName(partition.ColumnName);

            switch (partition.LobType)
            {
                case LobType.Varray:
                    sw.Append("VARRAY ");
                    sw.Append(columnName);
                    break;

                case LobType.Xmltype:
                    sw.Append("XMLTYPE COLUMN ");
                    sw.Append(columnName);
                    break;

                case LobType.Opaque:
                    sw.Append("OPAQUE TYPE ");
                    sw.Append(columnName);
                    break;

                default:
                    sw.Append("LOB (");
                    sw.Append(columnName);
                    sw.Append(')');
                    break;
            }

            sw.Append(" STORE AS ");
            // SECUREFILE or BASICFILE is written only for 11g or later targets.
            if (partition.TargetVersion >= DatabaseVersion.ElevenG)
            {
                sw.Append(partition.Securefile ? "SECUREFILE" : "BASICFILE");
            }

            // VARRAY, XMLTYPE and OPAQUE kinds end with the LOB keyword. A plain LOB instead gets
            // its qualified tablespace in parentheses.
            if (partition.LobType != LobType.Lob)
            {
                sw.Append(" LOB");
            }
            else
            {
                sw.Append(" (TABLESPACE ");
                sw.Append(StringUtils.QualifyName(partition.Tablespace));
                sw.Append(')');
            }
        }

        private static void AppendPartitionByClause(StringWriter sw, PartitionDefName partitionDefName, IPartitionedStorageScriptInfo storage)
        {
            var partitionTypeForStorage = storage.PartitioningType;
            var fields = storage.PartitionFields;

            // The same routine serves both levels. For the subpartition level, the type and column
            // list are switched to the subpartition ones.
            if (partitionDefName == PartitionDefName.SubPartition)
            {
                partitionTypeForStorage = storage.SubpartitioningType;
                fields = storage.SubpartitionFields;
            }

            sw.Append(partitionDefName.ToString().ToUpper());
            sw.Append(" BY ");
            // Types other than RANGE, LIST and HASH add no keyword, so only "BY" and the column
            // list are written.
            switch (partitionTypeForStorage)
            {
                case PartitioningType.Range:
                    sw.Append("RANGE ");
                    break;
                case PartitioningType.List:
                    sw.Append("LIST ");
                    break;
                case PartitioningType.Hash:
                    sw.Append("HASH ");
                    break;
            }

            sw.AppendParensList(fields, StringUtils.QualifyName);

            // AUTOMATIC is written only at the partition level, only for heap-table storage, and
            // only when IsAutomatic is exactly true.
            if (storage is IPartitionedHeapTableStorageScriptInfo partitioned && partitioned.IsAutomatic == true && partitionDefName == PartitionDefName.Partition)
            {
                sw.Append(" AUTOMATIC");
            }

            AppendPartitionInterval(sw, partitionDefName, storage);
        }

        private static void AppendPartitionInterval(StringWriter sw, PartitionDefName partitionDefName, IPartitionedStorageScriptInfo storage)
        {
            // INTERVAL is written only at the partition level, for RANGE partitioning with a
            // non-empty interval expression.
            if (partitionDefName == PartitionDefName.Partition && storage.PartitioningType == PartitioningType.Range && !string.IsNullOrEmpty(storage.RangeIntervalExpression))
            {
                sw.Append(" INTERVAL ");
                sw.Append("(");
                sw.Append(storage.RangeIntervalExpression);
                sw.Append(")");
            }
        }

        /// <summary>
        /// The value is inserted as written. Example: Range with "100" gives " VALUES LESS THAN
        /// (100)", List with "'A','B'" gives " VALUES ('A','B')", and Hash or any other type gives
        /// an empty string.
        /// </summary>
        private static string GetValueText(string value, PartitioningType type)
        {
            switch (type)
            {
                case PartitioningType.Range:
                    return " VALUES LESS THAN (" + value + ")";
                case PartitioningType.List:
                    return " VALUES (" + value + ")";
                default:
                    return string.Empty;
            }
        }
    }
}
