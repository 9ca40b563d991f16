using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static partial class StorageScripter
    {
        /// <summary>
        /// Writes the physical attributes, the STORAGE clause, TABLESPACE and LOGGING of a segment,
        /// each gated by its storage option, then (with includeLobs) one LOB clause a line.
        /// </summary>
        internal static void AppendStorageSqlForStorage(IndentWriter sw, IScriptInformation scriptInfo, IStorageScriptInfo storage, bool includeLobs)
        {
            var options = scriptInfo.Options;
            var segment = storage as ISegmentStorageScriptInfo;
            if (segment != null)
            {
                if (options.HasStorageOption(Option.IncludeStoragePctFree))
                {
                    AppendProperty(sw, segment.PctFree, "PCTFREE");
                    AppendProperty(sw, segment.PctUsed, "PCTUSED");
                }
                if (options.HasStorageOption(Option.IncludeStorageIniTrans))
                    AppendProperty(sw, segment.IniTrans, "INITRANS");
            }

            if (options.HasStorageOption(Option.IncludeStorageExtents))
            {
                var extents = new StringWriter();
                AppendProperty(extents, storage.InitialExtent, "INITIAL");
                AppendProperty(extents, storage.NextExtent, "NEXT");
                AppendProperty(extents, storage.MinExtents, "MINEXTENTS");
                AppendProperty(extents, storage.MaxExtents, "MAXEXTENTS");
                AppendProperty(extents, storage.PctIncrease, "PCTINCREASE");
                AppendProperty(extents, storage.FreeLists, "FREELISTS");
                AppendProperty(extents, storage.FreelistGroups, "FREELIST GROUPS");
                AppendProperty(extents, storage.BufferPool, "BUFFER_POOL");
                if (extents.Length > 0)
                    sw.Append("STORAGE (" + extents.ToString().TrimEnd() + ") ");
            }

            if (storage.IncludeTablespace && !string.IsNullOrEmpty(storage.Tablespace) && options.HasStorageOption(Option.IncludeStorageTablespace))
                sw.Append("TABLESPACE " + StringUtils.QualifyName(storage.Tablespace) + " ");

            if (storage.Logging != null && options.HasStorageOption(Option.IncludeStorageLogging))
                sw.Append(storage.Logging.Value ? "LOGGING " : "NOLOGGING ");

            if (!includeLobs || segment == null || !options.HasStorageOption(Option.IncludeStorageLobs))
                return;
            foreach (var lob in segment.LobPartitions)
            {
                var lobWriter = new StringWriter { Indent = sw.Indent };
                AppendStorageSqlForLob(lobWriter, scriptInfo, lob, false);
                if (lobWriter.Length > 0)
                {
                    sw.AppendLine();
                    sw.Append(lobWriter.ToString());
                }
            }
        }

        /// <summary>
        /// Writes "LOB (column) STORE AS [SECUREFILE|BASICFILE] [segment] (attributes)". For an
        /// ALTER only the attributes that MODIFY LOB accepts are written, and nothing at all when
        /// none is set.
        /// </summary>
        internal static void AppendStorageSqlForLob(IndentWriter sw, IScriptInformation scriptInfo, ILobPartitionScriptInfo lob, bool forAlter)
        {
            var body = new StringWriter();
            if (!forAlter)
            {
                if (lob.IncludeTablespace && !string.IsNullOrEmpty(lob.Tablespace) && scriptInfo.Options.HasStorageOption(Option.IncludeStorageTablespace))
                    body.Append("TABLESPACE " + StringUtils.QualifyName(lob.Tablespace) + " ");
                if (lob.InRowStorage != null)
                    body.Append(lob.InRowStorage.Value ? "ENABLE STORAGE IN ROW " : "DISABLE STORAGE IN ROW ");
                AppendProperty(body, lob.Chunk, "CHUNK");
            }
            if (!lob.IsSecureFile)
            {
                AppendProperty(body, lob.PctVersion, "PCTVERSION");
                AppendProperty(body, lob.Freepools, "FREEPOOLS");
            }
            if (lob.Cache != null)
                body.Append(lob.Cache == LobCache.Cache ? "CACHE " : lob.Cache == LobCache.CacheReads ? "CACHE READS " : "NOCACHE ");
            if (lob.Logging != null && scriptInfo.Options.HasStorageOption(Option.IncludeStorageLogging))
                body.Append(lob.Logging.Value ? "LOGGING " : "NOLOGGING ");
            if (lob.IsSecureFile && lob.Compression != null && scriptInfo.Options.HasStorageOption(Option.IncludeStorageCompression))
                body.Append(lob.Compression == LobCompression.None ? "NOCOMPRESS " : "COMPRESS " + lob.Compression.Value.ToString().ToUpper() + " ");
            if (lob.IsSecureFile && lob.Deduplicate != null)
                body.Append(lob.Deduplicate.Value ? "DEDUPLICATE " : "KEEP_DUPLICATES ");

            if (forAlter && body.Length == 0)
                return;

            var columnName = lob.ColumnName.StartsWith("\"") ? lob.ColumnName : StringUtils.QualifyName(lob.ColumnName);
            switch (lob.LobType)
            {
                case LobType.Varray:
                    sw.Append("VARRAY " + columnName);
                    break;
                case LobType.Xmltype:
                    sw.Append("XMLTYPE COLUMN " + columnName);
                    break;
                case LobType.Opaque:
                    sw.Append("OPAQUE TYPE " + columnName);
                    break;
                default:
                    sw.Append("LOB (" + columnName + ")");
                    break;
            }
            sw.Append(" STORE AS");
            if (!forAlter)
            {
                if (lob.SecureFile != null && lob.TargetVersion >= DatabaseVersion.ElevenG)
                    sw.Append(lob.IsSecureFile ? " SECUREFILE" : " BASICFILE");
                // System-generated segment names (SYS_LOB...) are left for the target to generate.
                if (!string.IsNullOrEmpty(lob.SegmentName) && !lob.SegmentName.StartsWith("SYS_LOB"))
                    sw.Append(" " + StringUtils.QualifyName(lob.SegmentName));
            }
            if (body.Length > 0)
                sw.Append(" (" + body.ToString().TrimEnd() + ")");
        }
    }
}
