/*
 * Keeps TempFile objects by string key, with an optional prefix and suffix. Dispose disposes every
 * stored file and then empties the map.
 */
namespace TempFiles
{
    using System;
    using System.Collections.Generic;

    internal class TempFileCache : IDisposable
    {
        private string prefix;
        private string suffix;
        private readonly IDictionary<string, TempFile> files;

        public TempFileCache() : this(null, null)
        {
        }

        public TempFileCache(string prefix, string suffix)
        {
            this.files = new Dictionary<string, TempFile>();
            this.prefix = prefix;
            this.suffix = suffix;
        }

        public void Dispose()
        {
            foreach (TempFile file in this.files.Values)
            {
                // Exceptions are swallowed so that one failing file does not stop the rest from
                // being disposed.
                try
                {
                    if (file != null)
                    {
                        file.Dispose();
                    }
                }
                catch
                {
                }
            }
            // The map is cleared under a lock on the dictionary itself.
            lock (this.files)
            {
                this.files.Clear();
            }
        }
    }
}
