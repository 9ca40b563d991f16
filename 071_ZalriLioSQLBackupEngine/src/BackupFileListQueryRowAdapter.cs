/*
 * Turns the rows of an ActivityHistoryReader into BackupFileListQueryRow objects, one per
 * successful Read, finding each column through BackupFileListColumn.
 */
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    public class BackupFileListQueryRowAdapter
    {
        private readonly ActivityHistoryReader m_Reader;

        public BackupFileListQueryRowAdapter(ActivityHistoryReader reader)
        {
            m_Reader = reader;
        }

        /// <summary>
        /// Rows are produced lazily, and each step of the enumeration advances the shared reader in
        /// place. The reader must therefore stay open and not be read elsewhere until enumeration
        /// ends.
        /// </summary>
        public IEnumerable<BackupFileListQueryRow> GetRows()
        {
            while (m_Reader.Read())
            {
                yield return CreateRow(m_Reader);
            }
        }

        private BackupFileListQueryRow CreateRow(ActivityHistoryReader reader)
        {
            var name = reader.GetString(BackupFileListColumn.name);
            var size = reader.GetInt64(BackupFileListColumn.size);
            var compressedSize = reader.GetInt64(BackupFileListColumn.compressed_size);
            var fileType = reader.GetString(BackupFileListColumn.file_type);

            // Only copyto and copystatus are null-checked. A database null becomes a C# null,
            // which BackupFileListItem.Builder treats as "no copy".
            var copyTo = reader.IsDBNull(BackupFileListColumn.copyto) ? null : reader.GetString(BackupFileListColumn.copyto);
            var copyStatus = reader.IsDBNull(BackupFileListColumn.copystatus) ? null : reader.GetString(BackupFileListColumn.copystatus);

            return new BackupFileListQueryRow(name, size, compressedSize, fileType, copyTo, copyStatus);
        }
    }
}
