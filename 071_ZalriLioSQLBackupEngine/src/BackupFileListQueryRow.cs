/*
 * Holds one row of a backup file list. Every value is fixed by the constructor and cannot change
 * afterwards, and BackupFileListItem.Builder reads the row to fill in an item.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public class BackupFileListQueryRow
    {
        public BackupFileListQueryRow(string fileName,
                                      long size,
                                      long compressedSize,
                                      string fileType,
                                      string copyTo,
                                      string copyStatus)
        {
            FileName = fileName;
            FileSize = size;
            CompressedSize = compressedSize;
            FileType = fileType;
            CopyTo = copyTo;
            CopyStatus = copyStatus;
        }

        public string FileName { get; }

        public long FileSize { get; }

        public long CompressedSize { get; }

        /// <summary>
        /// Builder.WithRow accepts only "P", "C" and "F" and throws for any other value.
        /// </summary>
        public string FileType { get; }

        /// <summary>
        /// Null means the file was not copied, and the Builder then leaves both copy statuses at
        /// "N/A".
        /// </summary>
        public string CopyTo { get; }

        public string CopyStatus { get; }
    }
}
