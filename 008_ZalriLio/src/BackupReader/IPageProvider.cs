/*
 * Supplies pages by file and page id, plus the file streams and the default collation.
 */
using ZalriLio.BackupReader.LogRescue.MTF;
using PageAndFileID = ZalriLio.LogRescue.Engine.DBInternals.PageAndFileID;

namespace ZalriLio.BackupReader
{
    internal interface IPageProvider
    {
        /// <summary>
        /// Fills the caller-supplied buffer; the result reports success.
        /// </summary>
        bool GetPage(PageAndFileID pfid, byte[] targetArray);

        /// <summary>
        /// For internal use only.
        /// </summary>
        SQLFileStreams SQLFileStream { get; }

        int DefaultCollationID { get; }
    }
}
