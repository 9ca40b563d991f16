using System;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
    /// <summary>
    /// Reads the version recorded by the last run from a file. Any failure to find, read or parse
    /// it is reported as NotFound, which callers treat as a first run.
    /// </summary>
    internal sealed class LatestVersionProvider : IVersionProvider
    {
        public static readonly Version NotFound = new Version(0, 0, 0, 0);

        private readonly IFile _file;
        private readonly LatestVersionFilePath _path;

        public LatestVersionProvider(IFile file, LatestVersionFilePath path)
        {
            _file = file;
            _path = path;
        }

        public Version GetVersion()
        {
            try
            {
                if (_file.Exists(_path) && Version.TryParse(_file.ReadAllText(_path), out var version))
                {
                    return version;
                }
            }
            catch
            {
                // ignored
                // if we can't read the file then the product is first running
            }
            return NotFound;
        }
    }
}
