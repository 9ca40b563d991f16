/*
 * Turns storage wrappers into the storage section of Oracle DDL. GetStorageSql picks a wrapper by
 * the model's storage interface. The typed overloads then write compression, IOT options,
 * overflow, partitioned and LOB sections in order into a StringWriter, leaving segment and LOB
 * clause text to AppendStorageSqlForStorage and AppendStorageSqlForLob. Nested parts are built in
 * a temporary writer with the same indent, so a line break and header are added only when they
 * produce text.
 */
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters.Clauses;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static partial class StorageScripter
    {
        /// <summary>
        /// Type tests run in the order below, so an object matching several interfaces takes the
        /// first branch; storage matching none yields an empty string.
        /// </summary>
        public static string GetStorageSql(IScriptInformation scriptInfo, IDatabaseObjectStorage storage, DatabaseVersion targetVersion, StoragePropertiesScripter storagePropertiesScripter)
        {
            var heapTable = storage as IHeapTableStorage;
            var heapTablePartitioned = storage as IPartitionedHeapTableStorage;
            var iot = storage as IIOTStorage;
            var index = storage as IIndexStorage;
            var indexPartitioned = storage as IPartitionedIndexStorage;

            // Heap storage gets the caller's properties scripter so that in-memory and ILM clauses
            // can follow.
            if (heapTable != null)
                return GetStorageSql(scriptInfo, new CreateHeapTableStorage(heapTable, targetVersion, storagePropertiesScripter));
            if (iot != null)
                return GetStorageSql(scriptInfo, new CreateIOTStorage(iot, targetVersion));
            if (heapTablePartitioned != null)
                return PartitionedStorageScripter.GetStorageSql(scriptInfo, new CreateHeapTablePartitionedStorage(heapTablePartitioned, targetVersion));
            if (indexPartitioned != null)
                return PartitionedStorageScripter.GetStorageSql(scriptInfo, new CreateIndexPartitionedStorage(indexPartitioned, targetVersion));
            if (index != null)
                return GetStorageSql(scriptInfo, new CreateIndexStorage(index, targetVersion));

            return string.Empty;
        }

        internal static string GetStorageSql(IScriptInformation scriptInfo, IIndexStorageScriptInfo storage)
        {
            var sw = new StringWriter();
            AppendStorageSqlForIndex(sw, scriptInfo, storage);
            return sw.ToString();
        }

        internal static void AppendStorageSqlForIndex(StringWriter sw, IScriptInformation scriptInfo, IIndexStorageScriptInfo storage)
        {
            // Compression is written only when it is set and the compression option is on, using
            // the script's target database version.
            if (storage.CompressionLevel != null && scriptInfo.Options.HasStorageOption(Option.IncludeStorageCompression))
                sw.Append(storage.CompressionLevel.ToString(scriptInfo.TargetDatabaseVersion));
            // Segment text is collected separately so the separating line break is added only when
            // there is some.
            var tempWriter = new StringWriter { Indent = sw.Indent };
            AppendStorageSqlForStorage(tempWriter, scriptInfo, storage, true);
            if (tempWriter.Length > 0)
            {
                Utils.AddNewLineIfNotExists(sw);
                sw.Append(tempWriter.ToString());
            }
        }

        public static string GetStorageSql(IScriptInformation scriptInfo, IHeapTableStorageScriptInfo storage)
        {
            var sw = new StringWriter();

            if (storage.CompressionLevel != null && scriptInfo.Options.HasStorageOption(Option.IncludeStorageCompression))
                sw.Append(storage.CompressionLevel.ToString(storage.TargetVersion));

            // The break is always written, and TrimEnd below strips it again when nothing follows
            // it.
            sw.AppendLine(); // Force a new line
            // The cast selects the IStorageScriptInfo overload instead of calling this one again.
            sw.Append(GetStorageSql(scriptInfo, (IStorageScriptInfo)storage));
            return sw.ToString().TrimEnd();
        }

        public static string GetStorageSql(IScriptInformation scriptInfo, IIOTStorageScriptInfo storage)
        {
            var sw = new StringWriter();
            // IndexStorage is tested three ways. The first two choose how the main segment is
            // written, and the third later chooses between the partitioned section and the IOT LOB
            // section.
            var indexStorage = storage.IndexStorage as IIndexStorage;
            var indexStorageData = storage.IndexStorage as ISegmentStorageScriptInfo;
            var indexStoragePar = storage.IndexStorage as IPartitionedIndexStorage;

            // Create the main IOT storage first
            if (indexStorage != null)
                sw.Append(GetStorageSql(scriptInfo, new CreateIOTMainStorage(indexStorage, storage.TargetVersion)));
            else if (indexStorageData != null)
                AppendStorageSqlForStorage(sw, scriptInfo, indexStorageData, true);
            else if (storage.IndexStorage != null)
                System.Diagnostics.Debug.Fail("IOT table without index storage");

            // Separates the main segment from the IOT options that follow.
            if (sw.Length > 0)
                sw.AppendLine();
            
            // PCTTHRESHOLD needs only that some storage option is on; for example, a value of 50
            // writes "PCTTHRESHOLD 50 ".
            if (scriptInfo.Options.HasStorageOption())
                AppendProperty(sw, storage.PctThreshold, "PCTTHRESHOLD");

            // Null writes nothing, true writes "MAPPING TABLE", and false writes "NOMAPPING".
            if (storage.MappingTable != null)
                sw.Append(storage.MappingTable.Value ? "MAPPING TABLE" : "NOMAPPING");

            // Oracle ONLY allows the specification of an overflow segment if the table contains an IOT mapping table apparently. 
            // Whereas, including is specified regardless of the IOT mapping table
            // If there is no IOT mapping table, including can only take place after the INCLUDING keyword has been specified
            var tempWriter = new StringWriter { Indent = sw.Indent };

            // INCLUDING and OVERFLOW go into the temporary writer so the line break before them
            // appears only when either is present.
            if (storage.OverflowColumn != null)
            {
                tempWriter.Append("INCLUDING ");
                tempWriter.Append(storage.OverflowColumn.QualifyName());
                tempWriter.Append(' ');
            }

            if (storage.OverflowStorage != null)
            {
                tempWriter.Append("OVERFLOW ");
                // Overflow segment clauses sit one indent level deeper than the OVERFLOW keyword.
                tempWriter.Indent++;
                AppendStorageSqlForStorage(tempWriter, scriptInfo, storage.OverflowStorage, true);
                tempWriter.Indent--;
            }
            if (tempWriter.Length > 0)
            {
                sw.AppendLine();
                sw.Append(tempWriter.ToString());
            }

            // Phew... now create the partitioned storage section where necessary
            if (indexStoragePar != null)
            {
                sw.AppendLine();
                sw.Append(PartitionedStorageScripter.GetStorageSql(scriptInfo, new CreateIOTPartitionedStorage(indexStoragePar, storage.TargetVersion)));
            }
            else if (indexStorage != null) // LOB's for IOT's are not actually part of the standard LOB partitioning
            {
                // The cast picks the generic overload. The wrapper reports null for plain storage
                // values and asks for no tablespace, leaving the index segment's LOB partitions as
                // its content.
                var lobVarray = GetStorageSql(scriptInfo, (IStorageScriptInfo)new CreateLobVarrayStorage(indexStorage, storage.TargetVersion, true));
                if (!string.IsNullOrEmpty(lobVarray))
                {
                    sw.AppendLine();
                    sw.Append(lobVarray);
                }
            }

            return sw.ToString().TrimEnd();
        }

        /// <summary>
        /// forAlter is passed through to AppendStorageSqlForLob; the single-partition GetStorageSql
        /// overload makes the same call with forAlter false.
        /// </summary>
        public static string GetLobPartitionStorageSql(IScriptInformation scriptInfo, ILobPartitionScriptInfo partition, bool forAlter)
        {
            var sw = new StringWriter();
            AppendStorageSqlForLob(sw, scriptInfo, partition, forAlter);
            return sw.ToString();
        }

        public static string GetStorageSql(IScriptInformation scriptInfo, IStorageScriptInfo storage)
        {
            var sw = new StringWriter();
            AppendStorageSqlForStorage(sw, scriptInfo, storage, true);
            return sw.ToString();
        }

        public static string GetStorageSql(IScriptInformation scriptInfo, ILobPartitionScriptInfo lobPartition)
        {
            var sw = new StringWriter();
            AppendStorageSqlForLob(sw, scriptInfo, lobPartition, false);
            return sw.ToString();
        }

        public static string GetStorageSql(IScriptInformation scriptInfo, ISegmentStorage storage)
        {
            var sw = new StringWriter();
            // Wraps raw segment storage as not top level and passes false where the other callers
            // pass true, then trims trailing whitespace.
            AppendStorageSqlForStorage(sw, scriptInfo, new CreateSegmentStorage(storage, scriptInfo.TargetDatabaseVersion, false), false);
            return sw.ToString().TrimEnd();
        }

        static void AppendProperty<T>(IndentWriter sw, T? prop, string propName) where T : struct
        {
            // Uses an always-true filter, so any value that is set is written.
            AppendProperty(sw, prop, propName, a => true);
        }

        static void AppendProperty<T>(IndentWriter sw, T? prop, string propName, System.Predicate<T> script) where T : struct
        {
            // Writes "NAME VALUE " with a trailing space and the value upper-cased, so an enum
            // member name appears in capitals. Nothing is written when the value is unset or the
            // filter rejects it.
            if (prop.HasValue && script(prop.Value))
            {
                sw.Append(propName);
                sw.Append(' ');
                sw.Append(prop.ToString().ToUpper());
                sw.Append(' ');
            }
        }

        /// <summary>
        /// For example, (true, 3) gives "COMPRESS 3", (true, null) gives "COMPRESS", and false
        /// gives "NOCOMPRESS" whatever the prefix.
        /// </summary>
        internal static string GetIndexCompressionValue(bool compressionEnabled, byte? compressionPrefix)
        {
            var sw = new StringWriter();
            if (compressionEnabled)
            {
                sw.Append("COMPRESS");
                if (compressionPrefix != null)
                {
                    sw.Append(' ');
                    sw.Append(compressionPrefix.Value.ToString());
                }
            }
            else
                sw.Append("NOCOMPRESS");
            return sw.ToString();
        }
    }
}
