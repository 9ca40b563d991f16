/*
 * Holds the parts of one database file chosen for creation and turns them into the engine's
 * DatabaseFile on request. Each read of DatabaseFile builds a new object from the five stored
 * values, so changing a returned instance affects neither this object nor later reads.
 */
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation
{
    public class DatabaseFileToCreate
    {
        private readonly string Filegroup;
        private readonly string FileName;

        private readonly string FilePath;

        private readonly DatabaseFile.FileTypeOption FileTypeOption;
        private readonly string LogicalName;

        public DatabaseFileToCreate(string logicalName, DatabaseFile.FileTypeOption fileTypeOption, string filegroup,
            string filePath, string fileName)
        {
            LogicalName = logicalName;
            FileTypeOption = fileTypeOption;
            Filegroup = filegroup;
            FilePath = filePath;
            FileName = fileName;
        }

        public DatabaseFile DatabaseFile => new DatabaseFile
            { LogicalName = LogicalName, FileType = FileTypeOption, FileGroup = Filegroup, Path = FilePath, FileName = FileName };
    }
}
