/*
 * Applies one planned difference to the scripts folder on disk, using paths from ScriptFileNamer.
 * Execute first deletes the listed files when the object is removed, or when it is rebuilt and
 * already exists in the target. It prunes folders left empty, then writes the source object's
 * script to the create path for additions, changes and rebuilds, creating its folder first.
 * RelativeFilePaths reports the files the operation affects, and RelativeFilePath reports the
 * single default path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
    class ScriptFileOperation : IExecutableScriptFileOperation
    {
        private readonly ScriptFileNamer.FilePathContainer m_RelativeFilePath;
        private readonly ISchemaObjectDifference m_Difference;
        private readonly SyncScriptInformation m_ScriptInfo;

        public ScriptFileOperation(ScriptFileNamer.FilePathContainer relativeFilePath, ISchemaObjectDifference difference, SyncScriptInformation scriptInfo)
        {
            m_RelativeFilePath = relativeFilePath;
            m_Difference = difference;
            m_ScriptInfo = scriptInfo;
        }

        public string RelativeFilePath => m_RelativeFilePath.Default;

        /// <summary>
        /// Without a rebuild, only Default is reported. A rebuild reports the delete paths when the
        /// object exists in the target, and then the create path.
        /// </summary>
        public IEnumerable<string> RelativeFilePaths
        {
            get
            {
                var diff = this.Difference;
                if ((diff as IRebuildable)?.Rebuild != true)
                {
                    yield return m_RelativeFilePath.Default;
                    yield break;
                }

                if (diff.ComparisonStatus != ComparisonStatus.OnlyInSource)
                {
                    foreach (var path in m_RelativeFilePath.PathForDelete)
                    {
                        yield return path;
                    }
                }

                yield return m_RelativeFilePath.PathForCreate;
            }
        }

        public ISchemaObjectDifference Difference => this.m_Difference;

        public void Execute(string scriptsFolderPath)
        {
            var difference = Difference;
            var shouldRebuild = (difference as IRebuildable)?.Rebuild == true;
            bool addDifference = false, removeDifference = false;
            // The folder of each deleted file, and the folder of Default, is checked for removal
            // after deletes.
            string targetfolderPath = Path.GetDirectoryName(Path.Combine(scriptsFolderPath, this.m_RelativeFilePath.Default));
            // Here Different counts as an addition, so the file is rewritten. Without a rebuild
            // its create path is the existing file, as set by the namer.
            switch (difference.ComparisonStatus)
            {
                case ComparisonStatus.Different:
                case ComparisonStatus.OnlyInSource:
                    addDifference = true;
                    break;
                case ComparisonStatus.OnlyInTarget:
                    removeDifference = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Deletes run before the write. If a rebuild's create path names a file that is also
            // being deleted, the new script is written afterwards and stays.
            if (removeDifference || shouldRebuild && difference.ComparisonStatus != ComparisonStatus.OnlyInSource)
            {
                foreach (var originalItem in m_RelativeFilePath.PathForDelete)
                {
                    var item = Path.Combine(scriptsFolderPath, originalItem);
                    // Listed files that are already missing are skipped, and their folders are not
                    // examined.
                    if (File.Exists(item))
                    {
                        File.Delete(item);
                        var itemFolderPath = Path.GetDirectoryName(item);
                        if (Directory.Exists(itemFolderPath))
                            RemoveDirectoryIfEmpty(itemFolderPath);
                    }
                }
                if (Directory.Exists(targetfolderPath))
                    RemoveDirectoryIfEmpty(targetfolderPath);
            }

            if (addDifference || shouldRebuild)
            {
                var scriptFilePath = Path.Combine(scriptsFolderPath, m_RelativeFilePath.PathForCreate);
                EnsureDirectoryExists(scriptFilePath);
                // Regions with these two names are dropped, and every other region of the source
                // object's script is joined with newlines in order.
                var unwantedRegions = new[] {RegionNames.BlockPLSQLIfObjectExists, RegionNames.SetDefineOffToScripter};
                File.WriteAllText(scriptFilePath,
                    string.Join(Environment.NewLine,
                        ObjectScripter.ScriptObject(difference.ObjectInSource, m_ScriptInfo)
                            .Where(x => unwantedRegions.All(y => y != x.Name))));
            }
        }

        private static string RemoveStartingBackslash(string path)
        {
            if (!path.StartsWith("\\")) { return path; } return path.Substring(1);
        }

        /// <summary>
        /// Only a folder with no files or subfolders is deleted, since Directory.Delete is called
        /// without recursion. Parent folders are never pruned. A null name throws.
        /// </summary>
        private static void RemoveDirectoryIfEmpty(string directoryName)
        {
            if (directoryName != null)
            {
                var empty = !Directory.EnumerateFileSystemEntries(directoryName).Any();
                if (empty)
                    Directory.Delete(directoryName);
            }
            else
            {
                throw new DirectoryNotFoundException($"Unable remove empty directory {directoryName}");
            }

        }

        /// <summary>
        /// CreateDirectory makes every missing parent folder and does nothing if the folder already
        /// exists. A path with no directory part throws.
        /// </summary>
        private static void EnsureDirectoryExists(string filePath)
        {
            var folderPath = Path.GetDirectoryName(filePath);
            if (folderPath != null)
                Directory.CreateDirectory(folderPath);
            else
            {
                throw new DirectoryNotFoundException($"Directory doesn't exist for file {filePath}");
            }
        }
    }
}
