/*
 * Read-only record of one file entry from the activity history; only the nested Builder can fill
 * it, because nested classes may use its private setters.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public class RestoreFileListItem
    {

        public RestoreFileListItem()
        {
        }

        public class Builder
        {
            RestoreFileListItem m_Item = new RestoreFileListItem();

            /// <summary>
            /// Copies the File* values at the reader's current position, so call it once per row
            /// before Build.
            /// </summary>
            public Builder WithReader(ActivityHistoryReader reader)
            {
                m_Item.ServerName = reader.FileServerName;
                m_Item.IsBackup = reader.FileIsBackup;
                m_Item.EntryId = reader.FileEntryId;
                m_Item.FileName = reader.FileName;
                m_Item.FileSize = reader.FileSize;
                m_Item.CompressedSize = reader.FileCompressedSize;
                m_Item.LastLsn = reader.FileLastLSN;
                m_Item.ServerId = reader.FileServerIdentity;

                return this;
            }
            /// <summary>
            /// Hands over the item and drops the builder's reference, so a builder is single-use: a
            /// second Build returns null, and WithReader after Build throws NullReferenceException.
            /// </summary>
            public RestoreFileListItem Build()
            {
                RestoreFileListItem result = m_Item;
                m_Item = null;
                return result;
            }
        }
        public string ServerName { get; private set; }
        public bool IsBackup { get; private set; }
        public string FileName { get; private set; }
        public long FileSize { get; private set; }
        public long CompressedSize { get; private set; }
        public string LastLsn { get; private set; }
        public int ServerId { get; private set; }
        public int EntryId { get; private set; }

    }
}
