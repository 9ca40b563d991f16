/*
 * Tests whether the current user can write under an install path by actually doing it. It creates
 * a uniquely named directory there, together with any missing parent directories, and then deletes
 * everything it created.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.Installer.Adapter
{
    public static class PermissionValidator
    {
        public static bool UserHasPermission(string installPath)
        {
            try
            {
                // The "N" format gives 32 hex digits without hyphens, so the probe name will not
                // clash with an existing folder.
                string randomWriteLockDir = Path.Combine(installPath, Guid.NewGuid().ToString("N"));
                CreateAndDestroyFolder(randomWriteLockDir);
            }
            // fail on long path is not the same as not allowed to create
            catch (PathTooLongException)
            {
            }
            catch
            {
                // Any other failure, whether in creation or in deletion, counts as no permission.
                return false;
            }

            return true;
        }

        private static void CreateAndDestroyFolder(string folder)
        {
            var created = new List<string>();
            var needed = new List<string>();
            var directory = folder;
            // Walks upward to the nearest existing ancestor, collecting names leaf-first. For
            // example, with only C:\a existing, C:\a\b\<guid> gives needed = [guid, b].
            while (directory != null && !Directory.Exists(directory))
            {
                needed.Add(Path.GetFileName(directory));
                directory = Path.GetDirectoryName(directory);
            }
            try
            {
                var currentDir = directory;
                for (var i = needed.Count - 1; i >= 0; i--)
                {
                    currentDir = Path.Combine(currentDir, needed[i]);
                    Directory.CreateDirectory(currentDir);
                    created.Add(currentDir);
                }
            }
            finally
            {
                // Deletes the deepest directory first, so each one is empty when the non-recursive
                // Delete runs. Because this runs in finally, it also removes a partial chain if a
                // later creation throws.
                for (var i = created.Count - 1; i >= 0; i--)
                {
                    Directory.Delete(created[i]);
                }
            }
        }
    }
}
