/*
 * Options item that can also be exported to and imported from a zip archive.
 */
using System.IO.Compression;

namespace ZalriLio.SQLPrompt.CommonUI.Options.ImportExport
{
    public interface IZipExportableOptionsItem : IOptionsItem
    {
        void ExportToZip(ZipArchive zipArchive);

        void ImportFromZip(ZipArchive zipArchive);
    }
}
