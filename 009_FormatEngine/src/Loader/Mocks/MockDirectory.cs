/*
 * Fakes directory operations over a path-to-contents dictionary that it shares with MockFile. A
 * directory exists when some key starts with its path, or when a marker key made of the path plus
 * "." is present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Format.Engine.Loader.Disk;

namespace Format.Engine.Loader.Mocks
{
    public class MockDirectory : IDirectory
    {
        private readonly Dictionary<string, string> m_Files;

        public MockDirectory(Dictionary<string, string> files)
        {
            m_Files = files;
        }

        public string[] GetFiles(string path, string filter, SearchOption searchOption)
        {
            // Only the exact "*.*" filter matches every key. Any other filter is cut down to its
            // extension and matched case-insensitively. searchOption is ignored, and only keys
            // directly in path are returned.
            if (filter == "*.*")
            {
                return m_Files.Where(file => Path.GetDirectoryName(file.Key) == path).Select(file => file.Key).ToArray();
            }
            
            var extension = Path.GetExtension(filter);
            return m_Files.Where(file => Path.GetDirectoryName(file.Key) == path && file.Key.EndsWith(extension, StringComparison.CurrentCultureIgnoreCase)).Select(file => file.Key).ToArray();
        }

        public bool Exists(string path)
        {
            return m_Files.Any(file => file.Key.StartsWith(path)) || m_Files.ContainsKey(Path.Combine(path, "."));
        }

        public void CreateDirectory(string path)
        {
            // Dictionary.Add throws if this marker is already present.
            m_Files.Add(Path.Combine(path, "."), string.Empty);
        }
    }
}
