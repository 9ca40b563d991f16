/*
 * Abstracts file-system work for the event cache: opening cache files for writing or reading,
 * creating folders, listing, sizing and deleting files, and generating random file paths.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles.FileSystem
{
    public interface IFileService
    {
        IWritableEventCacheFile OpenEventCacheFileForWriting(string filePath);
        IReadableEventCacheFile OpenEvenCacheFileForReading(string filePath);
        void CreateFolder(string folderPath);
        /// <summary>
        /// The filePattern argument narrows which file names from folderPath are returned.
        /// </summary>
        IEnumerable<string> ListFilesInFolder(string folderPath, string filePattern);
        long FileSize(string filePath);
        void Delete(string filePath);
        String GenerateRandomFilePath(string folder, string extension);
    }
}
