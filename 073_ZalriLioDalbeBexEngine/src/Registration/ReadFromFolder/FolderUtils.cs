/*
 * Finds, reads and writes the database information XML file of a scripts folder, which may exist
 * under a current name or under two older names. Reading takes the first existing file in the
 * order current, old, oldest. Writing targets the current name unless the folder has no loadable
 * data tools project and no current-name file, in which case it uses the old name; after writing,
 * the other older-name files are deleted. Load failures come back as FolderInformationErrors flags
 * instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;
using ZalriLio.DalbeBex.Engine.Utilities;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
    public static class FolderUtils
    {
        /// <summary>
        /// Example: a folder with no project and only the oldest-name file reads the oldest name
        /// but would write the old name, so this returns true. With no info file at all it returns
        /// false.
        /// </summary>
        public static bool WillWriteNewDBInfoFileReplacingOld(string path)
        {
            var fileName = GetDatabaseInfoFileNameToWrite(path);
            var oldFileName = GetDatabaseInformationFileNameToRead(path);
            return oldFileName != null && fileName != oldFileName;
        }

        public static FileAttributes GetDatabaseInfoFileAtributes(string folderPath)
        {
            var filePath = GetDatabaseInfoFileNameToWrite(folderPath);
            var fileInfo = new FileInfo(filePath);
            return fileInfo.Attributes;
        }

        /// <summary>
        /// Returns null when none of the candidate files exists.
        /// </summary>
        public static string GetDatabaseInformationFileNameToRead(string folderPath)
        {
            var filePaths = GetDatabaseInformationFileNames(folderPath, false);
            return filePaths.FirstOrDefault(File.Exists);
        }

        public static string GetDatabaseInfoFileNameToWrite(string folderPath)
        {
            var filePath = Path.Combine(folderPath, ScriptDatabaseInformation.ScriptDatabaseInfoFilename);
            DataToolsProject project = null;
            try
            {
                // The && short-circuits, so the file check runs only when no project loads. The
                // project is loaded only to decide the name and is disposed in the finally block.
                if (!DataToolsProject.TryLoadFromFolder(new DirectoryInfo(folderPath), out project) && !File.Exists(filePath))
                    filePath = GetDatabaseInformationFileNames(folderPath, true).First();
            }
            finally
            {
                DisposableUtils.DisposeIfNotNull(project);
            }
            return filePath;
        }

        internal static IEnumerable<string> GetDatabaseInformationFileNames(string folderPath, bool onlyOld)
        {
            var newNames = new List<string>
                          {
                              Path.Combine(folderPath, ScriptDatabaseInformation.ScriptDatabaseInfoFilename),
                          };

            var oldNames = new List<string>
                           {
                               Path.Combine(folderPath, ScriptDatabaseInformation.ScriptDatabaseInfoFilenameOld),
                               Path.Combine(folderPath, ScriptDatabaseInformation.ScriptDatabaseInfoFilenameOldest)
                           };

            // This order sets read priority: current name first, then old, then oldest.
            return onlyOld ? oldNames : newNames.Concat(oldNames);
        }

        public static bool TryGetInformationFromXmlFile(TextReader file, out ScriptDatabaseInformation info, out FolderInformationErrors errors)
        {
            errors = FolderInformationErrors.OK;
            // info stays null on any caught exception, and ReadFromXml can add flags through the
            // ref parameter.
            info = null;
            try
            {
                var xmlDocument = new XmlDocument();
                using (var xmlTextReader = XmlReader.Create(file))
                {
                    xmlDocument.Load(xmlTextReader);
                }
                info = ScriptDatabaseInformation.ReadFromXml(xmlDocument, ref errors);
            }
            catch (UnauthorizedAccessException)
            {
                errors = FolderInformationErrors.Unauthorized;
            }
            catch (NotSupportedException)
            {
                errors = FolderInformationErrors.NotSupported;
            }
            catch (FileNotFoundException)
            {
                errors = FolderInformationErrors.PathNotFound;
            }
            catch (DirectoryNotFoundException)
            {
                errors = FolderInformationErrors.PathNotFound;
            }
            catch (IOException)
            {
                errors = FolderInformationErrors.IOException;
            }
            catch (XmlException)
            {
                errors = FolderInformationErrors.DatabaseInformationBadFormat;
                // Bad XML returns false directly; the other caught cases fall through to the flag
                // test below.
                return false;
            }
            // Success means no bit of the Error mask is set, so flags outside that mask still
            // return true.
            return (errors & FolderInformationErrors.Error)==0;
        }

        public static void WriteDatabaseInformationFile(ScriptDatabaseInformation sdi, string folderPath)
        {
            string outputPath = GetDatabaseInfoFileNameToWrite(folderPath);
            var fileInfo = new FileInfo(outputPath);
            if (fileInfo.Exists && ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0))
            {
                // The file is read-only, so we won't be able to write it.
                // Change attributes so that we can write to it.
                fileInfo.Attributes = fileInfo.Attributes & ~FileAttributes.ReadOnly;
            }

            // The file is overwritten rather than appended to, and the older-name files are
            // removed only after it has been written.
            using (var sw = new StreamWriter(outputPath, false, System.Text.Encoding.UTF8))
            {
                string xml = sdi.GetXml();
                sw.Write(xml);
            }
            DeleteOldInfoFiles(folderPath);
        }

        private static void DeleteOldInfoFiles(string folderPath)
        {
            var toWrite = GetDatabaseInfoFileNameToWrite(folderPath);
            var infoFileNames = GetDatabaseInformationFileNames(folderPath, true);
            // The write target is excluded so that a folder whose target is the old name keeps
            // that file. Delete failures are ignored so that a locked old file does not fail the
            // write.
            foreach (var file in infoFileNames.Where(file => file != toWrite).Where(File.Exists))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception) { }
            }
        }

        public static bool TryLoadScriptDatabaseInfomation(string folderPath, out ScriptDatabaseInformation databaseInformation, out FolderInformationErrors errors)
        {
            var filePath = GetDatabaseInformationFileNameToRead(folderPath);

            if (filePath == null)
            {
                databaseInformation = null;
                errors = FolderInformationErrors.DatabaseInformationNotFound;
                return false;
            }
            try
            {
                // These catches cover opening the file; errors while parsing are handled inside
                // TryGetInformationFromXmlFile.
                using (var textReader = new StreamReader(filePath, System.Text.Encoding.UTF8))
                {
                    return TryGetInformationFromXmlFile(textReader, out databaseInformation, out errors);
                }
            }
            catch (UnauthorizedAccessException)
            {
                databaseInformation = null;
                errors = FolderInformationErrors.Unauthorized;
                return false;
            }
            catch (IOException)
            {
                databaseInformation = null;
                errors = FolderInformationErrors.IOException;
                return false;
            }
        }

        public static bool TryLoadDatabaseProject(string folderPath, out IDatabaseProject databaseInformation)
        {
            // Unlike GetDatabaseInfoFileNameToWrite, this method does not dispose the project but
            // hands it to the caller.
            var success = DataToolsProject.TryLoadFromFolder(new DirectoryInfo(folderPath), out DataToolsProject project);
            databaseInformation = project;
            return success;
        }
    }
}
