/*
 * Produces the INDEXING clause for partitioned storage, either as a string or appended to a
 * writer. GetSql returns empty text unless there is a setting worth writing, the target version is
 * at least TwelveC and the partitioning storage option is on. AppendPartitionIndexing writes that
 * text unchanged and reports whether anything was written, so callers can manage spacing.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.ExtensionMethods;
using Option = ZalriLio.Oracle.SchemaCompare.ObjectModel.Option;

namespace ZalriLio.Oracle.SchemaCompare.Scripters.Clauses
{
    internal static class PartitionIndexingClauseScripter
    {
        public static string GetSql(IScriptInformation scriptInfo, PartitionIndexing partitionIndexing, PartitionIndexing defaultValue = null)
        {
            // Returns empty for null, None, or a value matching the caller's defaultValue, so a
            // setting equal to the default is not repeated.
            if (partitionIndexing.In(null, PartitionIndexing.None, defaultValue)) 
                return string.Empty;

            if (scriptInfo.TargetDatabaseVersion < Common.DatabaseVersion.TwelveC)
                return string.Empty;

            if (!scriptInfo.Options.HasStorageOption(Option.IncludeStoragePartitioning))
                return string.Empty;

			return string.Format("INDEXING {0}", partitionIndexing);
        }

        public static bool AppendPartitionIndexing(IndentWriter sw, IScriptInformation scriptInfo, PartitionIndexing partitionIndexing, PartitionIndexing defaultValue = null)
        {
            var sql = GetSql(scriptInfo, partitionIndexing, defaultValue);
            
            if (string.IsNullOrWhiteSpace(sql))
                return false;
            
            sw.Append(sql);
            
            return true;
        }
    }
}
