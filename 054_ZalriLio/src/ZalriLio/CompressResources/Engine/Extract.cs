/*
 * Offers two static calls over a read-only CompressedArchive: File writes every entry under a
 * target directory, and ListItems reports each entry's path, sizes and version. Both skip all work
 * when OpenArchive returns false. The explicit FinishArchive closes the archive and deletes its
 * scratch file, so the later Dispose finds it already finished.
 */
namespace ZalriLio.CompressResources.Engine
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class Extract
    {
        public static void File(String compressedFile, String expandedDirectory)
        {
            using (CompressedArchive cex = new CompressedArchive())
            {
                if (cex.OpenArchive(compressedFile, FileAccess.Read))
                {
                    foreach (ArchiveEntry cdh in cex)
                    {
                        // Stops at the first entry whose path escapes expandedDirectory, because
                        // ExtractEntry throws; entries whose files already exist are left
                        // untouched.
                        cex.ExtractEntry(cdh, expandedDirectory);
                    }
                    cex.FinishArchive();
                }
            }
        }

        public static List<CompressedListItem> ListItems(String compressedFile)
        {
            List<CompressedListItem> ret = new List<CompressedListItem>();

            using (CompressedArchive cex = new CompressedArchive())
            {
                if (cex.OpenArchive(compressedFile, FileAccess.Read))
                {
                    CompressedListItem item;
                    foreach (ArchiveEntry cdh in cex)
                    {
                        item = new CompressedListItem();

                        item.m_FileName = Path.Combine(cdh.GetDirectory(), cdh.GetFileName());
                        item.m_OriginalSize = cdh.GetOriginalSize();
                        item.m_CompressedSize = cdh.GetStoredSize();
                        // Entries other than .exe and .dll carry zero version parts, giving
                        // 0.0.0.0.
                        item.m_Version = new Version(
                                                cdh.GetVersionMajor(),
                                                cdh.GetVersionMinor(),
                                                cdh.GetVersionRevision(),
                                                cdh.GetVersionBuild());

                        ret.Add(item);
                    }
                    cex.FinishArchive();
                }
            }

            return (ret);
        }
    }
}
