using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Shared.Utils.Registry;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// utility class for finding the installation directory for SQL Prompt
    /// </summary>
    public static class StorageFolders
    {
        private static readonly object syncObject = new object();
        private static readonly IDictionary<string, string> pathMap = new Dictionary<string, string>();

        public static string GetDefaultSettingsFolderPath(string subfolder)
        {
            // Per-user settings root under the local application data folder; an empty or null
            // subfolder returns the root itself.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalriLio\\SQL Prompt 4");
            if (!String.IsNullOrEmpty(subfolder))
            {
                path = Path.Combine(path, subfolder);
            }
            return path;
        }

        private static string GetFolderPath(string key)
        {
            return GetFolderPath(key, null);
        }

        private static string GetFolderPath(string key, string defaultFolderSuffix)
        {
            // A single lock guards both the lookup and the filling of the cache, so each key reads
            // the registry only once per process.
            lock (syncObject)
            {
                string result;
                pathMap.TryGetValue(key, out result);
                if (result == null)
                {
                    // we're caching the value in a field, i don't really want to do this 
                    // as it means that options can't be changed after SQL Prompt has been 
                    // loaded...
                    try
                    {
                        // The value is read from HKEY_CURRENT_USER through the shared registry
                        // wrapper.
                        using (var registryAccess = RegistryAccessFactory.GetLocalRegistryAccess(false))
                        {
                            const string SPRO_NEW_RESOURCE_PATH = @"Software\ZalriLio\SQL Prompt 3";
                            if (registryAccess.HasKey(Microsoft.Win32.Registry.CurrentUser, SPRO_NEW_RESOURCE_PATH))
                            {
                                string value = registryAccess.GetValue(Microsoft.Win32.Registry.CurrentUser, SPRO_NEW_RESOURCE_PATH, key, null) as string;
                                // A registry value is used only if it names an existing directory;
                                // otherwise the default folder is used.
                                result = (!String.IsNullOrEmpty(value) && Directory.Exists(value))
                                    ? value
                                    : GetDefaultSettingsFolderPath(defaultFolderSuffix);
                            }
                            else
                            {
                                result = GetDefaultSettingsFolderPath(defaultFolderSuffix);
                            }
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (StackOverflowException)
                    {
                        throw;
                    }
                    catch (ExecutionEngineException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                        // registry key missing or invalid
                        return GetDefaultSettingsFolderPath(defaultFolderSuffix);
                    }
                    // A failure returns the default folder above without caching it, so the
                    // registry is read again on the next call.
                    pathMap[key] = result;

                }
                return result;
            }
        }

        /// <summary>
        /// Gets the options folder path from HKCU\Software\ZalriLio\SQL Prompt 3 (preferred) or
        /// the default settings folder
        /// </summary>
        /// <returns>The options folder path</returns>
        public static string GetOptionsFolderPath()
        {
            return GetFolderPath("Options Folder");
        }

        /// <summary>
        /// Gets the cache folder path from HKCU\Software\ZalriLio\SQL Prompt 3 (preferred) or
        /// the default settings folder
        /// </summary>
        /// <returns>The cache folder path</returns>
        public static string GetCacheFolderPath()
        {
            return GetFolderPath("Cache Folder");
        }

        /// <summary>
        /// Gets the snippets folder path from HKCU\Software\ZalriLio\SQL Prompt 3 (preferred) or
        /// the Snippets subfolder of the default settings folder
        /// </summary>
        /// <returns>The snippets folder path</returns>
        public static string GetSnippetsFolderPath()
        {
            return GetFolderPath("Snippets Folder", "Snippets");
        }

        /// <summary>
        /// Gets the completion config folder path from HKCU\Software\ZalriLio\SQL Prompt 3 (preferred) or
        /// the default settings folder
        /// </summary>
        /// <returns>The completion config folder path</returns>
        public static string GetCompletionConfigFolderPath()
        {
            return GetFolderPath("Completion Config Folder");
        }
    }
}
