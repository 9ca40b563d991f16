/*
 * Finds assembly files on disk for an assembly reference, and lists every assembly under a
 * configurable set of search directories. QueryLocation tries four sources in order and returns
 * the first file whose module carries an equal assembly reference: a file named after the
 * reference in the local path, a one-level search under the local path, a full-depth search of the
 * configured directories, and finally the runtime's own loader. A search matches the name plus
 * .dll and .exe in each directory and recurses into subdirectories up to a depth, ignoring
 * file-system errors. The Assemblies collection stores no data. Every enumeration rescans the
 * directories and opens each file as a module, and Count, the indexer and CopyTo each run a full
 * enumeration.
 */
namespace Reflector.CodeModel.Assembly
{
    using Environment = System.Environment;
    using Reflector;
    using Reflector.CodeModel;
    using Reflector.CodeModel.Memory;
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;

    internal class AssemblyCache : IAssemblyCache
    {
        private class AssemblyLocationCollection : IAssemblyLocationCollection
        {
            /// <summary>
            /// Turns file names into locations on demand. MoveNext skips files that fail to parse
            /// or carry no assembly reference, until it finds one or runs out of files.
            /// </summary>
            private class AssemblyEnumerator : IEnumerator
            {
                private string[] fileNames;
                private int index;
                private object current;
                public AssemblyEnumerator(string[] fileNames)
                {
                    this.fileNames = fileNames;
                    this.Reset();
                }
                public void Reset()
                {
                    this.index = -1;
                    this.current = null;
                }
                public bool MoveNext()
                {
                    // The bound Length - 1 leaves index on the last file at the end. With 3 names,
                    // indexes 0, 1 and 2 are tried, and then MoveNext returns false.
                    while (this.index < this.fileNames.Length - 1)
                    {
                        this.current = null;
                        this.index++;
                        // Only InvalidOperationException is skipped. Any other exception from
                        // Module propagates to the caller and ends the enumeration.
                        try
                        {
                            string fileName = this.fileNames[this.index];
                            // Built with no manager and no owning assembly. Only the file's
                            // metadata and assembly reference are read.
                            Module module = new Module(null, null, fileName);
                            if (module.HasMetaData && module.AssemblyReference != null)
                            {
                                this.current = new AssemblyLocation(module.AssemblyReference, module.Location);
                                return true;
                            }
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                    return false;
                }
                public object Current
                {
                    get
                    {
                        return this.current;
                    }
                }
            }
            private AssemblyCache assemblyCache;
            public AssemblyLocationCollection(AssemblyCache assemblyCache)
            {
                this.assemblyCache = assemblyCache;
            }
            /// <summary>
            /// Count, the indexer and CopyTo each rebuild the whole list through ToArray. Reading
            /// Count and then every item therefore rescans the disk on each access.
            /// </summary>
            public int Count
            {
                get
                {
                    return this.ToArray().Length;
                }
            }
            public IAssemblyLocation this[int index]
            {
                get
                {
                    return this.ToArray()[index];
                }
            }
            public void CopyTo(Array array, int index)
            {
                this.ToArray().CopyTo(array, index);
            }
            public object SyncRoot
            {
                get
                {
                    return null;
                }
            }
            public bool IsSynchronized
            {
                get
                {
                    return false;
                }
            }
            public IEnumerator GetEnumerator()
            {
                // The pattern "*" becomes *.dll and *.exe in SearchFileNamePattern and is searched
                // with unlimited depth, so every assembly below each configured directory is
                // listed.
                string[] fileNames = this.assemblyCache.SearchFileNamePattern("*", int.MaxValue);
                return new AssemblyCache.AssemblyLocationCollection.AssemblyEnumerator(fileNames);
            }
            private IAssemblyLocation[] ToArray()
            {
                ArrayList locations = new ArrayList(0);
                foreach (IAssemblyLocation value in this)
                {
                    locations.Add(value);
                }
                IAssemblyLocation[] locationArray = new IAssemblyLocation[locations.Count];
                locations.CopyTo(locationArray, 0);
                return locationArray;
            }
        }
        /// <summary>
        /// Mutable list of directory strings. Unlike the other collections here, it supports every
        /// member by forwarding to an ArrayList.
        /// </summary>
        private class StringCollection : IStringCollection
        {
            private ArrayList items = new ArrayList(0);
            public IEnumerator GetEnumerator()
            {
                return this.items.GetEnumerator();
            }
            public int Count
            {
                get
                {
                    return this.items.Count;
                }
            }
            public void Add(string value)
            {
                this.items.Add(value);
            }
            public void AddRange(ICollection value)
            {
                this.items.AddRange(value);
            }
            public void Insert(int index, string value)
            {
                this.items.Insert(index, value);
            }
            public void Remove(string value)
            {
                this.items.Remove(value);
            }
            public void RemoveAt(int index)
            {
                this.items.RemoveAt(index);
            }
            public void Clear()
            {
                this.items.Clear();
            }
            public bool Contains(string value)
            {
                return this.items.Contains(value);
            }
            public int IndexOf(string value)
            {
                return this.items.IndexOf(value);
            }
            public string this[int index]
            {
                get
                {
                    return (string)this.items[index];
                }
                set
                {
                    this.items[index] = value;
                }
            }
            public void CopyTo(Array array, int index)
            {
                this.items.CopyTo(array, index);
            }
            public bool IsSynchronized
            {
                get
                {
                    return this.items.IsSynchronized;
                }
            }
            public object SyncRoot
            {
                get
                {
                    return this.items.SyncRoot;
                }
            }
        }
        private AssemblyCache.StringCollection directories;
        private AssemblyCache.AssemblyLocationCollection assemblies;
        public AssemblyCache()
        {
            this.assemblies = new AssemblyCache.AssemblyLocationCollection(this);
            this.directories = new AssemblyCache.StringCollection();
        }
        /// <summary>
        /// Returns a path or null. A path found on disk keeps any environment-variable tokens from
        /// the input instead of their expansion. Only the runtime loader's result is a concrete
        /// path.
        /// </summary>
        public string QueryLocation(IAssemblyReference assemblyReference, string localPath)
        {
            string path = null;
            // A null or empty localPath skips both local steps.
            if (localPath != null && localPath.Length > 0)
            {
                // Tries a direct guess first: localPath C:\app and reference Foo give
                // C:\app\Foo.dll. The guess is accepted only if its metadata matches the
                // reference.
                path = Path.Combine(localPath, assemblyReference.Name + ".dll");
                if (File.Exists(EnvironmentVariable.ExpandEnvironmentVariables(path)) && this.HasAssemblyReference(path, assemblyReference))
                {
                    return path;
                }
                // Depth 1 searches localPath and its immediate subdirectories for Foo.dll and
                // Foo.exe.
                path = this.QueryLocation(assemblyReference, new string[]
                {
                    localPath
                }, 1);
                if (path != null)
                {
                    return path;
                }
            }
            // Configured directories are searched with unlimited depth.
            path = this.QueryLocation(assemblyReference, this.directories, int.MaxValue);
            if (path != null)
            {
                return path;
            }
            System.Reflection.Assembly assembly;
            string location;
            try
            {
                // The last resort hands the reference's string form to the runtime loader. Only
                // FileNotFoundException is turned into null; other load failures propagate.
                assembly = System.Reflection.Assembly.Load(assemblyReference.ToString());
                location = assembly.Location;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            return location;
        }
        public IAssemblyLocationCollection Assemblies
        {
            get
            {
                return this.assemblies;
            }
        }
        public IStringCollection Directories
        {
            get
            {
                return this.directories;
            }
        }
        internal string QueryLocation(IAssemblyReference assemblyReference, IEnumerable directories, int depth)
        {
            string[] fileNames = this.SearchFileNamePattern(assemblyReference.Name, directories, depth);
            for (int i = 0; i < fileNames.Length; i++)
            {
                if (this.HasAssemblyReference(fileNames[i], assemblyReference))
                {
                    return fileNames[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Opens the file as a module under the manager reached through the reference's Context,
        /// and checks whether the reference Equals the module's assembly reference. The reference
        /// must have a Context with an owning assembly. A module that throws
        /// InvalidOperationException counts as no match.
        /// </summary>
        internal bool HasAssemblyReference(string file, IAssemblyReference assemblyReference)
        {
            try
            {
                Module module = new Module(assemblyReference.Context.Assembly.AssemblyManager, null, file);
                if (module.HasMetaData && module.AssemblyReference != null && assemblyReference.Equals(module.AssemblyReference))
                {
                    return true;
                }
            }
            catch (InvalidOperationException)
            {
            }
            return false;
        }
        private string[] SearchFileNamePattern(string fileNamePattern, int depth)
        {
            return this.SearchFileNamePattern(fileNamePattern, this.directories, depth);
        }
        /// <summary>
        /// Within each directory, .dll matches come before .exe matches. Directories contribute in
        /// enumeration order, and this order decides which file QueryLocation tries first.
        /// </summary>
        private string[] SearchFileNamePattern(string fileNamePattern, IEnumerable directories, int depth)
        {
            ArrayList matches = new ArrayList();
            foreach (string directory in directories)
            {
                matches.AddRange(this.SearchDirectory(fileNamePattern + ".dll", directory, depth));
                matches.AddRange(this.SearchDirectory(fileNamePattern + ".exe", directory, depth));
            }
            string[] fileNames = new string[matches.Count];
            matches.CopyTo(fileNames, 0);
            return fileNames;
        }
        /// <summary>
        /// Returns the files matching pattern in directory and, while depth is above zero, in its
        /// subdirectories with depth reduced by one. Paths use the caller's unexpanded directory
        /// prefix.
        /// </summary>
        private string[] SearchDirectory(string pattern, string directory, int depth)
        {
            string expandedDirectory = EnvironmentVariable.ExpandEnvironmentVariables(directory);
            string frameworkDirectory = EnvironmentVariable.ExpandEnvironmentVariables("%SystemRoot%\\Microsoft.net\\Framework");
            // A Temporary ASP.NET Files folder under the Framework directory is skipped entirely,
            // subfolders included. The test is case-insensitive.
            if (expandedDirectory.ToLower(CultureInfo.InvariantCulture).StartsWith(frameworkDirectory.ToLower(CultureInfo.InvariantCulture)))
            {
                string aspNetTemporaryFiles = "Temporary ASP.NET Files";
                if (expandedDirectory.ToLower(CultureInfo.InvariantCulture).EndsWith(aspNetTemporaryFiles.ToLower(CultureInfo.InvariantCulture)))
                {
                    return new string[0];
                }
            }
            ArrayList matches = new ArrayList(0);
            // An error while listing files is ignored, and the subdirectory walk below still runs
            // afterwards.
            try
            {
                // This path is compared case-sensitively against the expanded directory, unlike the
                // Framework check above.
                if (expandedDirectory != Environment.ExpandEnvironmentVariables("%SystemDrive%\\System Volume Information"))
                {
                    string[] files = Directory.GetFiles(expandedDirectory, pattern);
                    for (int i = 0; i < files.Length; i++)
                    {
                        string file = files[i];
                        // Maps the expanded prefix back to the caller's text. A directory %APPDIR%
                        // that expands to C:\app turns C:\app\a.dll back into %APPDIR%\a.dll.
                        string unexpandedFile = file.Replace(expandedDirectory, directory);
                        matches.Add(unexpandedFile);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (NotSupportedException)
            {
            }
            try
            {
                // Unbounded searches pass int.MaxValue, so their recursion stops only at the
                // bottom of the tree.
                if (depth > 0)
                {
                    string[] directories = Directory.GetDirectories(expandedDirectory);
                    for (int i = 0; i < directories.Length; i++)
                    {
                        string subdirectory = directories[i];
                        string unexpandedSubdirectory = subdirectory.Replace(expandedDirectory, directory);
                        matches.AddRange(this.SearchDirectory(pattern, unexpandedSubdirectory, depth - 1));
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (NotSupportedException)
            {
            }
            string[] fileNames = new string[matches.Count];
            matches.CopyTo(fileNames, 0);
            return fileNames;
        }
    }
}
