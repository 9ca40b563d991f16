using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.Shared.Utils.IO
{
    /// <summary>
    /// Hands out names of temporary files under the system's temporary folder and deletes the
    /// files it registered when it is disposed.
    /// </summary>
    public class TemporaryFileManager : IDisposable
    {
        private readonly string m_Name;
        private readonly List<string> m_Registered = new List<string>();
        private bool m_Disposed;

        public TemporaryFileManager() : this(string.Empty)
        {
        }

        /// <summary>
        /// name starts each file name this manager hands out.
        /// </summary>
        public TemporaryFileManager(string name)
        {
            m_Name = name ?? string.Empty;
        }

        public static string DefaultTempPath
        {
            get { return Path.GetTempPath(); }
        }

        public static string GenerateName()
        {
            return GenerateName(string.Empty, string.Empty);
        }

        /// <summary>
        /// A new unique file name: prefix, a GUID, and the extension when one is given.
        /// </summary>
        public static string GenerateName(string prefix, string extension)
        {
            string name = prefix + Guid.NewGuid().ToString("N");
            if (!string.IsNullOrEmpty(extension))
                name += "." + extension.TrimStart('.');
            return name;
        }

        public string GetNewTempFile()
        {
            return GetNewTempFile(string.Empty, "tmp", true, true);
        }

        public string GetNewTempFile(string extension)
        {
            return GetNewTempFile(string.Empty, extension, true, true);
        }

        public string GetNewTempFile(bool createFile, bool deleteOnDispose)
        {
            return GetNewTempFile(string.Empty, "tmp", createFile, deleteOnDispose);
        }

        /// <summary>
        /// A new file name in subDir of the temporary folder (the folder is made when missing).
        /// With createFile the file is created empty; with deleteOnDispose it is deleted when this
        /// manager is disposed.
        /// </summary>
        public virtual string GetNewTempFile(string subDir, string extension, bool createFile, bool deleteOnDispose)
        {
            if (m_Disposed)
                throw new ObjectDisposedException("TemporaryFileManager " + m_Name);

            string directory = string.IsNullOrEmpty(subDir) ? DefaultTempPath : Path.Combine(DefaultTempPath, subDir);
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            string path;
            do
            {
                path = Path.Combine(directory, GenerateName(m_Name, extension));
            } while (File.Exists(path));

            if (createFile)
                File.Create(path).Close();
            if (deleteOnDispose)
                RegisterFileOrDirectory(path);
            return path;
        }

        /// <summary>
        /// The file or folder is deleted when this manager is disposed.
        /// </summary>
        public void RegisterFileOrDirectory(string path)
        {
            lock (m_Registered)
            {
                if (!m_Registered.Contains(path))
                    m_Registered.Add(path);
            }
        }

        /// <summary>
        /// Deletes the file now and forgets it.
        /// </summary>
        public void DeleteFile(string path)
        {
            lock (m_Registered)
            {
                m_Registered.Remove(path);
            }
            if (File.Exists(path))
                File.Delete(path);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
                return;
            m_Disposed = true;

            string[] paths;
            lock (m_Registered)
            {
                paths = m_Registered.ToArray();
                m_Registered.Clear();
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
                    // A file still open elsewhere stays behind in the temporary folder.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
