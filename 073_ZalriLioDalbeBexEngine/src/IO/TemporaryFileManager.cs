using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.IO
{
    /// <summary>
    /// Hands out temporary files and folders under the engine's temporary folder and deletes those
    /// marked for deletion (and those registered with it) when disposed.
    /// </summary>
    public class TemporaryFileManager : ITemporaryFileManager
    {
        private readonly List<string> m_PathsToDelete = new List<string>();
        private readonly object m_Lock = new object();
        private readonly string m_Prefix = "";

        public TemporaryFileManager()
        {
        }

        /// <summary>
        /// Names the files this manager makes with the prefix, so that they show whose they are.
        /// </summary>
        public TemporaryFileManager(string prefix)
        {
            m_Prefix = prefix ?? "";
        }

        /// <summary>
        /// The folder temporary files go in: a folder of the engine under the user's temporary path.
        /// </summary>
        public static string DefaultTempPath
        {
            get { return Path.Combine(Path.GetTempPath(), "ZalriLio.DalbeBex.Engine"); }
        }

        /// <summary>
        /// A new unique file name with the given prefix and extension, for example "SC_Clone_1f2e….tmp".
        /// </summary>
        public static string GenerateName(string prefix, string extension)
        {
            return prefix + Guid.NewGuid().ToString("N") + "." + extension.TrimStart('.');
        }

        public string GetNewTempFile()
        {
            return GetNewTempFile("tmp");
        }

        public string GetNewTempFile(string extension)
        {
            return GetNewTempFile(null, extension, true, true);
        }

        public string GetNewTempFile(string subDir, string extension, bool createFile, bool deleteOnDispose)
        {
            string folder = string.IsNullOrEmpty(subDir) ? DefaultTempPath : Path.Combine(DefaultTempPath, subDir);
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, GenerateName(m_Prefix, extension));
            if (createFile)
                File.WriteAllBytes(path, new byte[0]);
            if (deleteOnDispose)
                RegisterFileOrDirectory(path);
            return path;
        }

        public DirectoryInfo GetNewTempDirectory()
        {
            return GetNewTempDirectory(true);
        }

        public DirectoryInfo GetNewTempDirectory(bool deleteOnDispose)
        {
            var directory = Directory.CreateDirectory(Path.Combine(DefaultTempPath, Guid.NewGuid().ToString("N")));
            if (deleteOnDispose)
                RegisterFileOrDirectory(directory.FullName);
            return directory;
        }

        public void RegisterFileOrDirectory(string path)
        {
            lock (m_Lock)
            {
                m_PathsToDelete.Add(path);
            }
        }

        public bool DeleteFile(string filename)
        {
            try
            {
                if (File.Exists(filename))
                    File.Delete(filename);
                lock (m_Lock)
                {
                    m_PathsToDelete.Remove(filename);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            string[] paths;
            lock (m_Lock)
            {
                paths = m_PathsToDelete.ToArray();
                m_PathsToDelete.Clear();
            }
            foreach (string path in paths)
            {
                try
                {
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);
                    else if (File.Exists(path))
                        File.Delete(path);
                }
                catch (IOException)
                {
                    // A file still open elsewhere is left for the system to clear.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
