/*
 * Builds the DATA_COMPRESSION clause for generated SQL and reports data compression differences
 * between a source and a target object. GetDataCompressionSql writes either one setting or, for
 * partitioned objects whose partitions differ, one "DATA_COMPRESSION = X ON PARTITIONS (...)"
 * entry per compression group. The keyword lookup sets a shared ref flag, and that flag decides
 * whether any text is returned. DataCompressionDifferences picks a partitioned or unpartitioned
 * comparison and streams EqualityDifference entries. Both the SQL path and the comparison skip
 * per-partition work when all IgnoreFileGroups options are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal static class DataCompressionHelper
    {
        public static string GetDataCompressionSql(bool isPartitioned, DataCompressionPartitions partitions, Options options, bool outputNone, bool includeWith)
        {
            StringBuilder buffer = null;
            // Starts as outputNone; only Page, Row or ColumnstoreArchive set it to true, so with
            // outputNone false a None or Columnstore setting yields an empty string.
            bool contentIsSql = outputNone;

            // A partitioned object with null partitions takes the else branch, where the null
            // collection becomes "DATA_COMPRESSION = NONE".
            if (isPartitioned && partitions != null)
            {
                // We don't append any data compression stuff, because the entire FileGroup is being ignored...
                // ... but if FileGroups are only being ignored because previous priority options have been elected, we need to continue with our work
                if (!options.AreAllEnabled(Options.IgnoreFileGroups))
                {
                    var partitionsGroupedByDataCompressionType = partitions.GroupByDataCompression().ToList();
                    // One group means every partition shares a setting, so the recursive call
                    // takes the unpartitioned path, which reads the setting through
                    // GetCompressionByIndex(0).
                    if (partitionsGroupedByDataCompressionType.Count == 1)
                    {
                        // All partitions have a common setting for DataCompression, so we don't need to have a custom script for each partition
                        return GetDataCompressionSql(false, partitions, options, outputNone, includeWith);
                    }

                    // The ref flag is passed down so any compressed group in the list makes the
                    // whole clause be returned.
                    buffer = AppendDataCompressionSqlForMultiplePartitions(includeWith, partitionsGroupedByDataCompressionType, ref contentIsSql);
                }
            }
            else
            {
                buffer = GetDataCompressionSqlForNoPartitions(partitions, includeWith, ref contentIsSql);
            }

            // The buffer stays null when the object is partitioned and all IgnoreFileGroups
            // options are enabled, so nothing is output.
            return contentIsSql && buffer != null ? buffer.ToString() : string.Empty;
        }

        private static StringBuilder GetDataCompressionSqlForNoPartitions(DataCompressionPartitions partitions, bool includeWith, ref bool outputSql)
        {
            var s = new StringBuilder();
            
            // includeWith wraps the clause as "WITH (...)" followed by CRLF; without it only the
            // bare assignment is written.
            if (includeWith)
            {
                s.Append("WITH (");
            }
            s.Append("DATA_COMPRESSION = ");
            // Uses the first partition's setting, or NONE when the collection is null or empty.
            s.Append(GetDataCompressionKeyword(partitions, ref outputSql));
            if (includeWith)
            {
                s.Append(")\r\n");
            }

            return s;
        }

        private static StringBuilder AppendDataCompressionSqlForMultiplePartitions(bool includeWith, IEnumerable<KeyValuePair<DataCompression, List<int>>> partitionsGroupedByDataCompressionType, ref bool outputSql)
        {    
            var s = new StringBuilder();
            if (includeWith)
            {
                s.Append("WITH (");
            }

            foreach (var kvp in partitionsGroupedByDataCompressionType)
            {
                // Each group appends its own entry ending in "),\r\n", so entries are separated by
                // a comma and a line break.
                AppendDataCompressionSqlForPartition(s, ref outputSql, kvp.Key, kvp.Value);
            }

            // Removes the trailing ",\r\n" of the last entry; e.g. groups Page→[1,2] and None→[3]
            // give "DATA_COMPRESSION = PAGE ON PARTITIONS (1,2),\r\nDATA_COMPRESSION = NONE ON
            // PARTITIONS (3)".
            if (s.Length > 3)
            {
                s.Length -= 3;
            }

            if (includeWith)
            {
                s.Append(")\r\n");
            }
            return s;
        }

        private static void AppendDataCompressionSqlForPartition(StringBuilder s, ref bool outputSql, DataCompression dataCompression, IEnumerable<int> partitionsWithCompression)
        {
            s.Append("DATA_COMPRESSION = ");
            s.Append(GetDataCompressionKeyword(dataCompression, ref outputSql));
            s.Append(" ON PARTITIONS (");
            foreach (var i in partitionsWithCompression)
            {
                s.Append(i);
                s.Append(',');
            }
            // Turns "1,2," into "1,2" before the closing parenthesis.
            s.Length -= 1; // Remove the last comma
            s.Append("),\r\n");
        }

        private static string GetDataCompressionKeyword(DataCompressionPartitions compression, ref bool outputSql)
        {
            // A null or empty collection is treated as None, which returns "NONE" without setting
            // the flag.
            DataCompression firstPartitionCompression = DataCompression.None;
            if ((compression != null) && (compression.Count > 0))
            {
                firstPartitionCompression = compression.GetCompressionByIndex(0);
            }
            return GetDataCompressionKeyword(firstPartitionCompression, ref outputSql);
        }

        /// <summary>
        /// Maps the enum to its SQL keyword; only Page, Row and ColumnstoreArchive mark the output
        /// as needed, while None and Columnstore leave the flag unchanged.
        /// </summary>
        private static string GetDataCompressionKeyword(DataCompression dataCompression, ref bool outputSql)
        {
            switch (dataCompression)
            {
                case DataCompression.None: return "NONE";
                case DataCompression.Page: 
                    outputSql = true;
                    return "PAGE";
                case DataCompression.Row:
                    outputSql = true;
                    return "ROW";
                case DataCompression.ColumnstoreArchive:
                    outputSql = true;
                    return "COLUMNSTORE_ARCHIVE";
                case DataCompression.Columnstore:
                    //Should never be generated directly.
                    return "COLUMNSTORE";
                default:
                    // Any enum value not listed above throws rather than writing an unknown
                    // keyword.
                    throw new ArgumentException("Unknown DataCompression enum value " + dataCompression, "dataCompression");
            }
        }

        /// <summary>
        /// Produces text such as "[0] Page" from the index and the enum's string form, or the
        /// literal "null" when that index is absent.
        /// </summary>
        private static string DescriptionForDataCompressionPartition(int partitionId, DataCompressionPartitions partitions)
        {
            if (partitions.ContainsIndex(partitionId))
            {
                return string.Format("[{0}] {1}", partitionId, partitions.GetCompressionByIndex(partitionId));
            }

            return "null";
        }

        private static bool HasDataCompression(ICompressionPartition obj)
        {
            // True only when the object and its partition collection are both present and the
            // collection itself reports compression.
            return obj != null && obj.DataCompressionPartitionsInternal != null && obj.DataCompressionPartitionsInternal.HasDataCompression();
        }

        /// <summary>
        /// Returns the differences in data compression between two databases
        /// Only call this once you have already determined if any differences 
        /// need checking (i.e. you are running a schema compare with data checks, or a sync)
        /// </summary>
        /// <param name="source"> The source object.</param>
        /// <param name="target">The target object.</param>
        internal static IEnumerable<EqualityDifference> DataCompressionDifferences(ICompressionPartition source, ICompressionPartition target, Options options)
        {
            // Both objects are dereferenced here, so neither may be null; with no partition data
            // on either side there is nothing to report.
            if (source.DataCompressionPartitionsInternal == null && target.DataCompressionPartitionsInternal == null)
              yield break;

            //if either database is partitioned and we have FileGroups enabled, we don't care about individual partitions
            if ((source.IsPartitioned || target.IsPartitioned) && options.AreAllEnabled(Options.IgnoreFileGroups))
            {
                yield break;
            }

            // The chosen iterator is drained and re-yielded, so no comparison runs until the
            // caller enumerates the result.
            IEnumerator<EqualityDifference> differencesOutput;
            // The choice depends only on the source; a partitioned target with an unpartitioned
            // source uses the unpartitioned comparison.
            if (source.IsPartitioned)
            {
                differencesOutput = DataCompressionDifferencesPartitioned(source, target).GetEnumerator();
            }
            else
            {
                differencesOutput = DataCompressionDifferencesUnpartitioned(source, target).GetEnumerator();
            }
            while (differencesOutput.MoveNext())
            {
                yield return differencesOutput.Current;
            }
        }

        private static IEnumerable<EqualityDifference> DataCompressionDifferencesUnpartitioned(ICompressionPartition source, ICompressionPartition target)
        {
            // A mismatch in whether compression exists is reported, and the comparison then
            // carries on.
            if (HasDataCompression(source) != HasDataCompression(target))
            {
                yield return new EqualityDifference("HasDataCompression", HasDataCompression(source), HasDataCompression(target));
            }

            // If either collection is missing, only the HasDataCompression difference, if any, is
            // produced.
            if ((source.DataCompressionPartitionsInternal == null) || (target.DataCompressionPartitionsInternal == null))
            {
                yield break;
            }

            // Only index 0 is compared; if either side is empty, no Partition difference is
            // reported.
            if ((source.DataCompressionPartitionsInternal.Count > 0) && (target.DataCompressionPartitionsInternal.Count > 0))
            {
                // Only one partition on this table
                if (source.DataCompressionPartitionsInternal.GetCompressionByIndex(0) != target.DataCompressionPartitionsInternal.GetCompressionByIndex(0))
                {
                    // However, they have different values for this setting
                    string logicalDeployValue = DataCompressionHelper.DescriptionForDataCompressionPartition(0, source.DataCompressionPartitionsInternal);
                    string targetValue = DataCompressionHelper.DescriptionForDataCompressionPartition(0, target.DataCompressionPartitionsInternal);
                    yield return new EqualityDifference("Partition", logicalDeployValue, targetValue);
                    yield break;
                }
            }
        }

        private static IEnumerable<EqualityDifference> DataCompressionDifferencesPartitioned(ICompressionPartition source, ICompressionPartition target) 
        {
            if (HasDataCompression(source) != HasDataCompression(target))
            {
                yield return new EqualityDifference("HasDataCompression", HasDataCompression(source), HasDataCompression(target));
            }

            // If both sides hold settings and every value on both sides equals the source's first
            // value, no further differences are reported.
            if (source.DataCompressionPartitions.Count > 0 && target.DataCompressionPartitions.Count > 0)
            {
                // We've got some data compression

                DataCompression thisCompression = source.DataCompressionPartitions.Values.First();

                // Check that if each database had one data compression setting for all partitions
                // ... it was the same value
                if (source.DataCompressionPartitions.Values.All(x => x == thisCompression) && target.DataCompressionPartitions.Values.All(x => x == thisCompression))
                {
                    // Everything's the same
                    yield break;
                }
            }

            // A count mismatch yields a single Count difference and stops before any per-index
            // comparison.
            if (source.DataCompressionPartitions.Count != target.DataCompressionPartitions.Count)
            {
                // Different number of indexes with compression (maybe 0?!)
                yield return new EqualityDifference("Count", source.DataCompressionPartitions.Count, target.DataCompressionPartitions.Count);
                yield break;
            }

            // Just check the partitions that are different
            foreach (var i in source.DataCompressionPartitionsInternal.IndexDifferences(target.DataCompressionPartitionsInternal))
            {
                // Each index that IndexDifferences returns yields one Partition difference, and a
                // side lacking that index is shown as "null".
                string logicalDeployValue = DataCompressionHelper.DescriptionForDataCompressionPartition(i, source.DataCompressionPartitionsInternal);
                string targetValue = DataCompressionHelper.DescriptionForDataCompressionPartition(i, target.DataCompressionPartitionsInternal);
                yield return new EqualityDifference("Partition", logicalDeployValue, targetValue);
            }
        }

    }
}
