using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The model read from a scripts folder (ScriptsFolderPopulator): identified by the folder's
    /// path, with the database version the folder's scripts are taken to be written for.
    /// </summary>
    public class ScriptsFolderSchemaCompareDatabase : SchemaCompareDatabase
    {
        public ScriptsFolderSchemaCompareDatabase(string scriptsFolderPath, DatabaseVersion defaultScriptsVersion)
            : base(new DatabaseIdentifierScriptsFolder(scriptsFolderPath, false))
        {
            ScriptsFolderPath = scriptsFolderPath;
            DatabaseVersion = defaultScriptsVersion;
        }

        public string ScriptsFolderPath { get; }

        // The script files (relative to the folder) each object was read from.
        private readonly Dictionary<object, List<string>> m_ScriptFiles = new Dictionary<object, List<string>>();

        /// <summary>
        /// Records that the object was read from this file; readers may call it from several threads.
        /// </summary>
        public void AddScriptFile(object obj, string relativePath)
        {
            lock (m_ScriptFiles)
            {
                if (!m_ScriptFiles.TryGetValue(obj, out var files))
                    m_ScriptFiles.Add(obj, files = new List<string>());
                files.Add(relativePath);
            }
        }

        /// <summary>
        /// How many object-to-file records have been made so far; the folder populator's progress.
        /// </summary>
        public int ScriptFileCount
        {
            get
            {
                lock (m_ScriptFiles)
                    return m_ScriptFiles.Values.Sum(files => files.Count);
            }
        }

        /// <summary>
        /// The files the object was read from, or null for an object no file defined.
        /// </summary>
        public IEnumerable<string> ScriptFilePath(object obj)
        {
            lock (m_ScriptFiles)
                return m_ScriptFiles.TryGetValue(obj, out var files) ? files.ToArray() : null;
        }
    }
}
