/*
 * Maps file names, without extension and compared case-insensitively under the invariant culture,
 * to the full paths of every file added under that name. Clear creates the dictionary, so it must
 * run before any other call. GetFilesFor returns the stored list itself, or null for an unknown
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AssemblyCaching {
    internal class AssemblyFileIndex {
        private IDictionary<string, List<string>> filesByName;

        public bool IsEmpty() {
            return this.filesByName.Count == 0;
        }

        public void Clear() {
            this.filesByName = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);
        }

        public IList<string> GetFilesFor(string name) {
            List<string> result;
            if (this.filesByName.TryGetValue(name, out result)) {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Example: adding bin\Foo.dll and then lib\FOO.exe files both under the key Foo, so
        /// GetFilesFor("foo") returns both full paths in that order. Null or empty paths are
        /// ignored.
        /// </summary>
        public void AddFile(string path) {
            if (string.IsNullOrEmpty(path)) {
                return;
            }
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
            List<string> list;
            if (!this.filesByName.TryGetValue(fileNameWithoutExtension, out list)) {
                list = new List<string>();
                this.filesByName[fileNameWithoutExtension] = list;
            }
            list.Add(Path.GetFullPath(path));
        }

        public void RemoveEntry(string name) {
            this.filesByName.Remove(name);
        }
    }
}
