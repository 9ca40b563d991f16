/*
 * Shared base for symbol path engines: each subclass supplies its symbol cache folder, and
 * DeleteClashingCachedPdbs deletes, for every selected assembly, the cache subfolder named after
 * that assembly's file name plus a fixed suffix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Resources;
using AppSupport;

namespace ZalriLio.Reflector.Addin.Engine
{
    public abstract class SymbolPathEngine
    {
        protected abstract string SymbolCacheFolder { get; }

        public void DeleteClashingCachedPdbs(ICollection<AssemblyReference> selectedAssemblies)
        {
            var cacheFolder = SymbolCacheFolder;
            // A null or empty cache folder means nothing is deleted.
            if (!string.IsNullOrEmpty(cacheFolder))
            {
                DeleteClashingCachedPdbs(selectedAssemblies, cacheFolder);
            }
        }

        private static void DeleteClashingCachedPdbs(IEnumerable<AssemblyReference> selectedAssemblies, string cacheFolder)
        {
            foreach (var assemblyRef in selectedAssemblies)
            {
                // For example, a Location ending in Foo.dll gives Foo, so the folder deleted is
                // Foo plus the suffix under the cache folder.
                var assemblyName = Path.GetFileNameWithoutExtension(assemblyRef.Location);
                var matchingCacheFolder = Path.Combine(cacheFolder, assemblyName + StringTable2.ReadFragment43600Len8());
                // Access and IO errors are rethrown as PathAccessException naming the folder; the
                // first failure ends the loop, so later assemblies are left untouched.
                try
                {
                    // Missing folders are skipped; existing ones are deleted with all their
                    // contents.
                    if (Directory.Exists(matchingCacheFolder))
                        Directory.Delete(matchingCacheFolder, true);
                }
                catch (UnauthorizedAccessException)
                {
                    throw new PathAccessException(matchingCacheFolder);
                }
                catch (IOException)
                {
                    throw new PathAccessException(matchingCacheFolder);
                }
            }
        }
    }
}
