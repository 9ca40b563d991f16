using System.IO;

namespace ZalriLio.Installer.LongFileName
{
    /// <summary>
    /// File calls that take paths longer than MAX_PATH: on Windows the "\\?\" form reaches
    /// them; elsewhere the path is used as it is.
    /// </summary>
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(LongPath.Of(path));
        }

        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(LongPath.Of(path), mode, access, share);
        }

        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
        {
            return new FileStream(LongPath.Of(path), mode, access, share, bufferSize, options);
        }

        public static void Delete(string path)
        {
            System.IO.File.Delete(LongPath.Of(path));
        }

        /// <summary>
        /// Moves a file; with overwrite an existing target is replaced, else the move fails.
        /// </summary>
        public static void Move(string source, string target, bool overwrite)
        {
            if (overwrite && System.IO.File.Exists(LongPath.Of(target)))
                System.IO.File.Delete(LongPath.Of(target));
            System.IO.File.Move(LongPath.Of(source), LongPath.Of(target));
        }

        public static void Copy(string source, string target, bool overwrite)
        {
            System.IO.File.Copy(LongPath.Of(source), LongPath.Of(target), overwrite);
        }
    }

    public static class Directory
    {
        public static bool Exists(string path)
        {
            return System.IO.Directory.Exists(LongPath.Of(path));
        }

        public static DirectoryInfo CreateDirectory(string path)
        {
            return System.IO.Directory.CreateDirectory(LongPath.Of(path));
        }

        public static void Delete(string path)
        {
            System.IO.Directory.Delete(LongPath.Of(path), true);
        }

        public static void Move(string source, string target)
        {
            System.IO.Directory.Move(LongPath.Of(source), LongPath.Of(target));
        }
    }

    static class LongPath
    {
        const string Prefix = @"\\?\";

        internal static string Of(string path)
        {
            if (Path.DirectorySeparatorChar != '\\' || path.StartsWith(Prefix) || !Path.IsPathRooted(path)
                || path.StartsWith(@"\\"))
                return path;
            return Prefix + Path.GetFullPath(path);
        }
    }
}
