/*
 * Builds the DATA_COMPRESSION option text for a table or index script from a map of partition
 * number to compression setting. For a partitioned object, partitions are grouped by setting and
 * each group becomes a DATA_COMPRESSION = X ON PARTITIONS (...) entry. When one setting covers
 * every partition, or the object isn't partitioned, a single DATA_COMPRESSION = X is written. The
 * result is an empty string unless some emitted setting needs scripting for the object type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    static class DataCompressionHelper
    {
        /// <summary>
        /// Cached enum values used to pre-seed one partition list per compression setting.
        /// </summary>
        private static readonly DataCompression[] s_CompressionValues = (DataCompression[])Enum.GetValues(typeof(DataCompression));

        /// <summary>
        /// includeWith wraps the options in WITH ( ... ) plus CRLF; a null compression list takes
        /// the non-partitioned path and scripts NONE, which then returns empty.
        /// </summary>
        public static string GetDataCompressionSQL(bool isPartitioned, SortedList<int, DataCompression> compression, bool includeWith, CompressionObjectType compressionObjectType)
        {
            var sb = new StringBuilder();
            var outputSql = false;

            if (isPartitioned && compression != null)
            {
                // Every enum value gets a list up front so the lookup below finds any defined
                // value.
                var dict = new Dictionary<DataCompression, System.Collections.Generic.List<int>>(s_CompressionValues.Length);
                foreach (var value in s_CompressionValues)
                {
                    dict.Add(value, new System.Collections.Generic.List<int>());
                }
                foreach (var item in compression)
                {
                    dict[item.Value].Add(item.Key);
                }

                if (includeWith)
                {
                    sb.Append("WITH (");
                }

                foreach (var p in dict)
                {
                    if (p.Value.Count > 0)
                    {
                        // SortedList keys are unique, so a group as large as the whole list holds
                        // every partition; the recursive call scripts Values[0], which is that
                        // shared setting, and discards what was built here.
                        if (p.Value.Count == compression.Count)//all partitions have the same value - no need to use ON PARTITION syntax
                        {
                            return GetDataCompressionSQL(false, compression, includeWith, compressionObjectType);
                        }
                        else
                        {
                            sb.Append("DATA_COMPRESSION = " + GetCompressionString(p.Key));

                            if (ShouldOuputSql(p.Key, compressionObjectType))
                                outputSql = true;

                            sb.Append(" ON PARTITIONS (");
                            foreach (var p2 in p.Value)
                            {
                                sb.Append(p2);
                                sb.Append(',');
                            }
                            sb.Length -= 1; //remove last comma
                            sb.Append("),\r\n");
                        }
                    }
                }
                // Strips the trailing ",\r\n" of the last group, so "...PAGE ON PARTITIONS
                // (1,2),\r\n" ends as "...(1,2)".
                if (sb.Length > 3)
                {
                    sb.Length -= 3; //remove last comma and \r\n
                }
                if (includeWith)
                {
                    sb.Append(")\r\n");
                }
            }
            else
            {
                if (includeWith)
                {
                    sb.Append("WITH (");
                }
                sb.Append("DATA_COMPRESSION = ");

                // With no entries NONE is scripted, which ShouldOuputSql rejects, so the method
                // returns empty.
                var c = DataCompression.None;
                if ((compression != null) && (compression.Count > 0))
                {
                    c = compression.Values[0];
                }
                sb.Append(GetCompressionString(c));

                if (ShouldOuputSql(c, compressionObjectType))
                    outputSql = true;

                if (includeWith)
                {
                    sb.Append(")\r\n");
                }
            }

            // Example: partitions {1: None, 2: None} collapse to NONE and return empty, while {1:
            // Page, 2: None} keep both entries because PAGE needs output.
            return outputSql ? sb.ToString() : string.Empty;
        }

        /// <summary>
        /// Row and Page always need scripting, columnstore settings only for indexes; None and
        /// unlisted values are left out.
        /// </summary>
        private static bool ShouldOuputSql(DataCompression dataCompression, CompressionObjectType compressionObjectType)
        {
            switch (dataCompression)
            {
                case DataCompression.None:
                    return false;

                case DataCompression.Row:
                case DataCompression.Page:
                    return true;

                case DataCompression.ColumnStore:
                case DataCompression.ColumnStoreArchive:
                    return compressionObjectType == CompressionObjectType.Index;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps a setting to its T-SQL keyword; an unlisted value throws, and since callers format
        /// before asking ShouldOuputSql, that throw comes first.
        /// </summary>
        private static string GetCompressionString(DataCompression dataCompression)
        {
            switch (dataCompression)
            {
                case DataCompression.None:
                    return "NONE";
                case DataCompression.Page:
                    return "PAGE";
                case DataCompression.Row:
                    return "ROW";
                case DataCompression.ColumnStore:
                    return "COLUMNSTORE";
                case DataCompression.ColumnStoreArchive:
                    return "COLUMNSTORE_ARCHIVE";
                default:
                    throw new ArgumentException("Data Compression enum value not recognised");
            }
        }
    }
}
