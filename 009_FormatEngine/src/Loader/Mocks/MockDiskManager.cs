/*
 * Builds an in-memory disk manager whose directory and file fakes share one dictionary. Files
 * written through File therefore show up in Directory listings and existence checks.
 */
using System.Collections.Generic;
using Format.Engine.Loader.Disk;

namespace Format.Engine.Loader.Mocks
{
    public class MockDiskManager : IDiskManager
    {
        private readonly Dictionary<string, string> m_Files;

        public IDirectory Directory { get; }
        public IFile File { get;  }

        public MockDiskManager()
            : this(new Dictionary<string, string>())
        {
        }

        public MockDiskManager(Dictionary<string,string> files)
        {
            m_Files = files;

            Directory = new MockDirectory(m_Files);
            File = new MockFile(m_Files);
        }
    }
}
