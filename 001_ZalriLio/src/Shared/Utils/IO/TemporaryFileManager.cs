using System;
using System.IO;

namespace ZalriLio.Shared.Utils.IO
{
    /// <summary>
    /// Hands out temporary file names in a folder of its own under the user's temp folder (named
    /// after the manager), and deletes them again.
    /// </summary>
    public class TemporaryFileManager
    {
        private readonly string m_Folder;

        public TemporaryFileManager(string name)
        {
            m_Folder = Path.Combine(Path.GetTempPath(), name);
        }

        /// <summary>
        /// A new, not yet existing file name in the manager's folder; the folder is created.
        /// </summary>
        public string GetNewTempFile()
        {
            Directory.CreateDirectory(m_Folder);
            return Path.Combine(m_Folder, Guid.NewGuid().ToString("N") + ".tmp");
        }

        /// <summary>
        /// Deletes a file this manager handed out; a file already gone is ignored.
        /// </summary>
        public void DeleteFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
