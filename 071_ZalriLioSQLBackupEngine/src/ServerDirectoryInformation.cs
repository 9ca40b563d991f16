/*
 * Immutable description of one item in a server directory listing: its path, item name, whether it
 * is a file, its size and its last-modified time. The constructor stores each argument unchanged
 * and the properties only return them, so nothing here is validated or derived.
 */
using System;
using System.IO;

namespace ZalriLio.SQLBackup.Engine
{
    public class ServerDirectoryInformation
    {
        private readonly DateTime m_dateModified;
        private readonly bool m_isFile;
        private readonly string m_itemName;
        private readonly string m_path;
        /// <summary>
        /// Set independently of m_isFile; the class does not tie the size to whether the item is a
        /// file.
        /// </summary>
        private readonly long m_size;

        public ServerDirectoryInformation(string path, string itemName, bool isFile, long size, DateTime dateModified)
        {
            m_path = path;
            m_itemName = itemName;
            m_isFile = isFile;
            m_size = size;
            m_dateModified = dateModified;
        }

        public string ItemName
        {
            get { return m_itemName; }
        }

        public bool IsFile
        {
            get { return m_isFile; }
        }

        public string Path
        {
            get { return m_path; }
        }

        public long Size
        {
            get { return m_size; }
        }

        public DateTime DateModified
        {
            get { return m_dateModified; }
        }
    }
}
