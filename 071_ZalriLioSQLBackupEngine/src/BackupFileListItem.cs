using System;
using System.IO;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// This class contains a cleaned-up version of
    /// extended_proc.sqlbackup_file_list - row.
    /// </summary>
    public class BackupFileListItem
    {
        public class Builder 
        {
            public Builder()
            {
            }

            /// <summary>
            /// An unknown or null status code throws, so a copied row with no copy status fails the
            /// build.
            /// </summary>
            public static string StatusCodeToStatusString(string statusCode)
            {
                //  Status ::= 'A' | 'P' | 'S' | 'C' | 'E'
                switch(statusCode)
                {
                    case "A":
                        return "In progress";
                    case "P":
                        return "Pending";
                    case "S":
                        return "Successful";
                    case "C":
                        return "Cancelled";
                    case "E":
                        return "Failed";
                    default:
                        throw new ArgumentException("unknown status code: " + statusCode);
                }
            }

            /// <summary>
            /// Build hands over the item and clears the builder, so any later WithRow, MatchesRow
            /// or Build call on the same builder meets a null item.
            /// </summary>
            public BackupFileListItem Build()
            {
                var item = m_Item;
                m_Item = null;
                return item;
            }

            /// <summary>
            /// A row matches when sizes and the bare file name agree, so the same file reached
            /// through different directories still counts as one item.
            /// </summary>
            public bool MatchesRow(BackupFileListQueryRow row)
            {
                var fileName = Path.GetFileName(row.FileName);
                 return    m_Item.FileSize       == row.FileSize
                        && m_Item.CompressedSize == row.CompressedSize
                        && Path.GetFileName(m_Item.FileName) == fileName;
            }

            /// <summary>
            /// Rows of type P fill in the file details; C and F rows only set the network copy
            /// status, so their order against the P row decides which status wins.
            /// </summary>
            public Builder WithRow(BackupFileListQueryRow row)
            {
                if (row.FileType == "P") 
                {   // primary file
                    UpdateBasedOnPrimaryFileRow(row);
                }
                else if (row.FileType == "C") 
                {   // copy file
                    UpdateBasedOnCopyFileRow();
                }
                else if (row.FileType == "F")
                {   // failed copy file
                    UpdateBasedOnFailedCopyFileRow();
                }
                else 
                {   // unknown
                    // Any file type other than P, C or F stops the whole build with an exception
                    // rather than skipping the row.
                    throw new ArgumentException("Unknown file_type: " + row.FileType);
                }
                return this;
            }

            private void UpdateBasedOnPrimaryFileRow(BackupFileListQueryRow row)
            {
                m_Item.FileName       = row.FileName;
                m_Item.FileSize       = row.FileSize;
                m_Item.CompressedSize = row.CompressedSize;

                // If we copied the file, then update the copy status
                if (row.CopyTo != null)
                {
                    var status = StatusCodeToStatusString(row.CopyStatus);

                    // Use the hosted storage
                    const string hostedStoragePrefix = "(HostedStorage):";
                    // The hosted storage check runs before the S3 check; a CopyTo starting with
                    // neither prefix counts as a network copy.
                    if (row.CopyTo.StartsWith(hostedStoragePrefix))
                    {
                        m_Item.CopyToHostedStorageStatus = status;
                        m_Item.UrlToHostedFile = ZalriLio.SQLBackup.Engine.HostedStorage.HostedStorageUtils.HostedWebSiteURL;
                    }
                    // Use the Amazon S3
                    else if (row.CopyTo.StartsWith("(AWS S3:"))
                    {
                        // Here, the CopyTo actually already defines the file's URL, so we just replace with the file name.
                        m_Item.IsCopyToHostedAmazonStorage = true;
                        m_Item.CopyToHostedStorageStatus = status;
                        // This must follow the FileName assignment above, because the URL is built
                        // from the item's own file name.
                        m_Item.UrlToHostedFile = HistoryEntryParser.GetFileUrlFromHistoryEntry(row.CopyTo, m_Item.FileName);
                    }
                    else
                    {
                        m_Item.CopyToNetworkStatus = status;
                    }
                }
            }

            private void UpdateBasedOnCopyFileRow()
            {
                // the fact that we could successfully find the copied
                // file means the copy was successful.
                m_Item.CopyToNetworkStatus = "Successful";
            }

            private void UpdateBasedOnFailedCopyFileRow() {
                // this is a little bizarre, but appears to be SQLLS behaviour
                m_Item.CopyToNetworkStatus = "Failed";
            }

            private BackupFileListItem m_Item = new BackupFileListItem();
        }

        /// <summary>
        /// Only the nested Builder can create an item, and both statuses start as "N/A" until a row
        /// says otherwise.
        /// </summary>
        private BackupFileListItem()
        {
            CopyToNetworkStatus         = "N/A";
            CopyToHostedStorageStatus   = "N/A";
        }

        public string FileName { get; private set; }
        public long FileSize { get; private set; }
        public long CompressedSize { get; private set; }
        public string CopyToNetworkStatus { get; set; } // needs to be settable because we might find this out later
        public string CopyToHostedStorageStatus { get; private set; }
        public bool IsCopyToHostedAmazonStorage  { get; private set; }
        public string UrlToHostedFile { get; private set; }
    }
}
