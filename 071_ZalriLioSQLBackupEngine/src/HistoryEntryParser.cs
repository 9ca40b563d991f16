using System;
using System.IO;
using log4backup;

namespace ZalriLio.SQLBackup.Engine
{
    public class HistoryEntryParser
    {
        static readonly ILog s_Log = LogManager.GetLogger(nameof(HistoryEntryParser));

        /// <summary>
        /// Returns null when no "):" follows the prefix, an empty string for a GenericS3 entry with
        /// too few fields, and null for an unknown format.
        /// </summary>
        public static string GetFileUrlFromHistoryEntry(string historyCopyToValue, string fileName)
        {
            // The format is '(AWS S3:Region:Bucket:Path:[StorageProviderFormat]:[Base Url]):File:Backup set'.
            const string prefix = "(AWS S3:";
            // The caller has already checked the "(AWS S3:" prefix; a shorter string would make
            // Substring throw.
            var remainder = historyCopyToValue.Substring(prefix.Length);
            var remainderCopy = remainder;
            // There are always two colons either side of the file name, so no problem if the filename contains colons.
            var filenameBraceIndex = remainderCopy.LastIndexOf("):", StringComparison.InvariantCulture);
            if (filenameBraceIndex >= 0)
            {
                // Fields are split on every colon, so a colon inside region, bucket or path shifts
                // the format and URL indexes.
                var bits = remainder.Split(':');
                // On re-reading the format history entry, we may have encountered a backup path.
                var path = "";
                if (bits.Length >= 3 && !string.IsNullOrEmpty(bits[2]))
                {
                    path = "/" + bits[2];
                }

                // With four or fewer fields the format falls back to AmazonS3, so shorter entries
                // still give a console link.
                var format = bits.Length > 4 ? bits[4] : "AmazonS3";
                // The "bucket" part is everything before the last "):", path and format fields
                // included, and the path is added again after it.
                var bucket = remainderCopy.Substring(0, filenameBraceIndex);
                switch (format)
                {
                    case "AmazonS3":
                        return "https://console.aws.amazon.com/s3/object/" + bucket + path + "/" + Path.GetFileName(fileName);
                    
                    case "GenericS3":
                        if (bits.Length > 5)
                        {
                            // The stored base URL has its colons written as "&#58;" so that it
                            // survives the colon split; they are turned back here.
                            return bits[5].Replace("&#58;", ":");
                        }
                        
                        s_Log.Error("Failed to parse history entry - Generic S3 upload with insufficient arguments");
                        return "";
                    
                    case "Azure":
                        return "https://portal.azure.com";
                }
            }

            return null;
        }
    }
}
