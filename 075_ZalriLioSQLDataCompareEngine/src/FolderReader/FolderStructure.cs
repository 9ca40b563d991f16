using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    /// <summary>
    /// Where a scripts folder keeps each table's data: the file Owner.Name_Data.sql in the folder's
    /// data folder (as ScriptDatabaseInformation.TableHasDataFile names it), and the row index
    /// (.sdcs) kept for it, beside it or in a folder of the machine's temporary folder.
    /// </summary>
    internal sealed class FolderStructure
    {
        private readonly string m_DataFolder;
        private readonly string m_IndexFolder;

        internal FolderStructure(IDatabase database, ScriptDatabaseInformation dbInfo, string path, bool indexesInFolder)
        {
            DbInfo = dbInfo;
            m_DataFolder = Path.Combine(path, dbInfo.DBWriteToFileOptions.ObjectPrefixes[(int)ObjectType.TableData]);
            m_IndexFolder = indexesInFolder ? m_DataFolder : Path.Combine(Path.GetTempPath(), "DataCompareScriptIndexes", FolderKey(Path.GetFullPath(path)));
        }

        internal ScriptDatabaseInformation DbInfo { get; }

        private static string FolderKey(string path)
        {
            using (var sha = SHA1.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(path.ToLowerInvariant()))).Replace("-", "");
        }

        /// <summary>
        /// The table's data files; empty when the table has none.
        /// </summary>
        internal FolderFileSet DataFilesForTable(string owner, string name)
        {
            var files = new FolderFileSet();
            var file = new FileInfo(Path.Combine(m_DataFolder, owner + "." + name + "_Data.sql"));
            if (file.Exists)
                files.Add(file);
            return files;
        }

        internal string GetMetaFileNameForTable(string owner, string name)
        {
            return Path.Combine(m_IndexFolder, owner + "." + name + "_Data.sdcs");
        }
    }
}
