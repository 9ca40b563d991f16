using System;
using System.IO;

namespace ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.IO
{
    /// <summary>
    /// Recursive folder helpers. Paths are used as given, and relative paths resolve against the
    /// current directory.
    /// </summary>
    internal static class DirectoryUtils
    {
        /// <summary>
        /// Copies files first, then recurses into each subfolder. With overwriteFiles false, an
        /// existing destination file makes CopyTo throw and stops the copy partway.
        /// </summary>
        public static void CopyDirectory(string sourcePath, string destinationPath, bool overwriteFiles = false)
        {
            var sourceDirectory = new DirectoryInfo(sourcePath);
            if (!sourceDirectory.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
                    + sourcePath);
            }

            // Does nothing if the destination already exists, so copying into an existing folder
            // merges.
            Directory.CreateDirectory(destinationPath);

            // Get the files in the directory and copy them to the new location.
            foreach (var file in sourceDirectory.GetFiles())
            {
                file.CopyTo(Path.Combine(destinationPath, file.Name), overwriteFiles);
            }

            // Copy subdirectories and their contents to new location.
            foreach (var subDirectory in sourceDirectory.GetDirectories())
            {
                CopyDirectory(subDirectory.FullName, Path.Combine(destinationPath, subDirectory.Name), overwriteFiles);
            }
        }

        /// <summary>
        /// Recreates only the folder tree. No files are copied. Folders that already exist are left
        /// as they are.
        /// </summary>
        public static void CopyDirectoryStructure(string sourcePath, string destinationPath)
        {
            foreach (var folderEntry in Directory.GetDirectories(sourcePath))
            {
                // Figure out the folder name.
                var folderName = folderEntry.Substring(folderEntry.LastIndexOf('\\') + 1);

                // Create destination folder
                var destinationSubFolder = Path.Combine(destinationPath, folderName);
                Directory.CreateDirectory(destinationSubFolder);

                // Recursivly create folders.
                CopyDirectoryStructure(folderEntry, destinationSubFolder);
            }
        }

        /// <summary>
        /// Read-only flags are cleared first because a recursive Directory.Delete fails on
        /// read-only files. Only IOException becomes false; any other exception propagates.
        /// </summary>
        public static bool ForceDelete(string directoryPath)
        {
            try
            {
                MakeAllFilesAndDirectoriesReadWrite(directoryPath);
                Directory.Delete(directoryPath, true);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        static void MakeAllFilesAndDirectoriesReadWrite(string path)
        {
            ForAllFilesAndDirectories(
                new DirectoryInfo(path),
                MakeReadOnlyFileNormal,
                (di) =>
                    {
                        // Not great - directory attributes are more complicated than this
                        di.Attributes &= ~(FileAttributes.Archive | FileAttributes.ReadOnly);
                    }
                );
        }

        /// <summary>Makes a file read-write.</summary>
        static void MakeReadOnlyFileNormal(FileInfo fileInfo)
        {
            var path = fileInfo.FullName;
            var attributes = File.GetAttributes(path);
            // Clears only Archive and ReadOnly and keeps every other flag, for example Hidden.
            File.SetAttributes(path, attributes & ~(FileAttributes.Archive | FileAttributes.ReadOnly)); // Negation operator to remove the flags
        }

        static void ForAllFilesAndDirectories(DirectoryInfo directoryInfo,
            Action<FileInfo> actionForFiles, Action<DirectoryInfo> actionForDirectories)
        {
            // A missing directory is skipped silently, so ForceDelete reaches Directory.Delete and
            // its failure decides the result.
            if (!directoryInfo.Exists) return;

            // Process all the files in the directory and then recursively
            foreach (var fileInfo in directoryInfo.GetFiles())
            {
                actionForFiles(fileInfo);
            }
            foreach (DirectoryInfo subDirectoryInfo in directoryInfo.GetDirectories())
            {
                ForAllFilesAndDirectories(subDirectoryInfo, actionForFiles, actionForDirectories);
            }
            // Process the directory itself after the contents, so the directory can be deleted.
            actionForDirectories(directoryInfo);
        }
    }
}
