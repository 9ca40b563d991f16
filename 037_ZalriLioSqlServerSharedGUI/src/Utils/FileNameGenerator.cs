using System;
using System.IO;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
    /// <summary>
    /// Default names for the files the deployment wizard saves: the names given, joined by
    /// underscores, then today's date, e.g. "Dev_Live_20240131.sql".
    /// </summary>
    internal static class FileNameGenerator
    {
        public static FileInfo GetFileInfo(string folder, string sourceName, string targetName, string extension)
        {
            return GetFileInfo(folder, sourceName + "_" + targetName, extension);
        }

        public static FileInfo GetFileInfo(string folder, string name, string extension)
        {
            return new FileInfo(Path.Combine(folder, name + "_" + DateTime.Today.ToString("yyyyMMdd") + extension));
        }
    }
}
