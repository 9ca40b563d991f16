/*
 * Resolves the folders that hold options, snippets and formatting styles, for the current and the
 * preceding major version. Each folder has a registry value under
 * HKEY_CURRENT_USER\Software\ZalriLio\<name and major version>; a value naming an existing
 * directory wins, otherwise a default path under application data is used. Resolved paths are
 * cached per value name in two dictionaries, one per version, behind a single lock. The setters
 * write the registry value and update the current-version cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace ZalriLio.SqlPrompt.Metadata
{
    public static class StorageFolders
    {
        /// <summary>
        /// Built once at type initialisation, e.g. "Software\ZalriLio\SQL Prompt 9" for major
        /// version 9, and "...SQL Prompt 8" for the previous one.
        /// </summary>
        private static readonly string PROMPT_SUBKEY = "Software\\ZalriLio\\" + ProductInfo.ProductNameAndMajorVersion;
        private static readonly string PROMPT_PREVIOUS_SUBKEY = "Software\\ZalriLio\\" + ProductInfo.ProductNameAndLastMajorVersion;

        /// <summary>
        /// One lock guards both caches and the update in SetFolderPath.
        /// </summary>
        private static readonly object s_Lock = new object();
        private static readonly IDictionary<string, string> s_CachedFolderNames = new Dictionary<string, string>();
        private static readonly IDictionary<string, string> s_CachedPreviousFolderNames = new Dictionary<string, string>();

        /// <summary>
        /// E.g. subfolder "Snippets" with "SQL Prompt 9", when settings are not roaming, gives
        /// &lt;LocalApplicationData&gt;\ZalriLio\SQL Prompt 9\Snippets. A null or empty subfolder
        /// leaves the product folder itself. The directory is neither created nor checked.
        /// </summary>
        public static string GetDefaultSettingsFolderPath(string subfolder, string prodNameVersion)
        {
            // Roaming or local application data, then ZalriLio\<name version>, then the optional
            // subfolder.
            var productNameVersionFolder = @"ZalriLio\" + prodNameVersion;

            string path;

            if (ShouldStoreSettingsUnderRoaming())
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productNameVersionFolder);
            }
            else
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productNameVersionFolder);
            }

            if (!string.IsNullOrEmpty(subfolder))
            {
                path = Path.Combine(path, subfolder);
            }

            return path;
        }

        public static string GetDefaultSettingsFolderPath(string subfolder)
        {
            return GetDefaultSettingsFolderPath(subfolder, ProductInfo.ProductNameAndMajorVersion);
        }

        private static string GetPreviousVersionDefaultSettingsFolderPath(string subfolder)
        {
            return GetDefaultSettingsFolderPath(subfolder, ProductInfo.ProductNameAndLastMajorVersion);
        }

        private static string GetFolderPath(string registryValueName)
        {
            return GetFolderPath(registryValueName, null);
        }

        private static string GetPreviousVersionFolderPath(string registryValueName)
        {
            return GetPreviousVersionFolderPath(registryValueName, null);
        }

        /// <summary>
        /// The cache key is the value name alone, not the subfolder; each shown caller uses one
        /// subfolder per name, which keeps cached entries consistent.
        /// </summary>
        private static string GetFolderPath(string registryValueName, string subfolder, bool previous)
        {
            var subKey = previous ? PROMPT_PREVIOUS_SUBKEY : PROMPT_SUBKEY;
            // The default path, and with it the HKEY_LOCAL_MACHINE roaming read, is computed on
            // every call, even when the cache answers.
            var folderPath = previous ? GetPreviousVersionDefaultSettingsFolderPath(subfolder) : GetDefaultSettingsFolderPath(subfolder);
            var cache = previous ? s_CachedPreviousFolderNames : s_CachedFolderNames;

            lock (s_Lock)
            {
                // TryGetValue leaves cachedName null when the name is absent; a cached path is
                // never null, so null always means the path must be resolved now.
                cache.TryGetValue(registryValueName, out var cachedName);
                if (cachedName == null)
                {
                    try
                    {
                        if (HasRegistryKey(Registry.CurrentUser, subKey))
                        {
                            cachedName = GetRegistryValue(Registry.CurrentUser, subKey, registryValueName, null) as string;
                            // A registry value that is not a string, or that names a missing
                            // directory, falls back to the default path.
                            cachedName = (cachedName != null && Directory.Exists(cachedName)) ? cachedName : folderPath;
                        }
                        else
                        {
                            cachedName = folderPath;
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        // Critical runtime failures are rethrown rather than turned into a default
                        // path.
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
                        // Returns the default without caching it, so the next call reads the
                        // registry again.
                        return folderPath;
                    }
                    // Once a path is cached, later registry or directory changes are not seen by
                    // this process, except through SetFolderPath.
                    cache.Add(registryValueName, cachedName);
                }
                return cachedName;
            }
        }
        private static string GetFolderPath(string registryValueName, string subfolder)
        {
            return GetFolderPath(registryValueName, subfolder, false);
        }

        /// <summary>
        /// CreateSubKey creates the key if it is missing. The cache is updated only after SetValue
        /// succeeds, and only for the current version. Unlike a registry read, the folder is not
        /// checked for existence.
        /// </summary>
        private static void SetFolderPath(string registryValueName, string folder)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey(PROMPT_SUBKEY))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue(registryValueName, folder, RegistryValueKind.String);
                    lock (s_Lock)
                    {
                        s_CachedFolderNames[registryValueName] = folder;
                    }
                }
            }
        }
        
        private static string GetPreviousVersionFolderPath(string registryValueName, string subfolder)
        {
            return GetFolderPath(registryValueName, subfolder, true);
        }

        public static string GetOptionsFolderPath()
        {
            return GetFolderPath("Options Folder");
        }

        public static string GetPreviousVersionOptionsFolderPath()
        {
            return GetPreviousVersionFolderPath("Options Folder");
        }

        public static string GetSnippetsFolderPath()
        {
            return GetFolderPath("Snippets Folder", "Snippets");
        }

        public static void SetSnippetsFolderPath(string folder)
        {
            SetFolderPath("Snippets Folder", folder);
        }

        public static string GetPreviousVersionSnippetsFolderPath()
        {
            return GetPreviousVersionFolderPath("Snippets Folder", "Snippets");
        }

        /// <summary>
        /// One value name serves the formatting setter and both V2 getters, which default to the
        /// StylesV2 subfolder.
        /// </summary>
        private const string c_FormattingStylesFolder = "Formatting Styles Folder";

        public static string GetFormattingV2StylesPath()
        {
            return GetFolderPath(c_FormattingStylesFolder, "StylesV2");
        }

        public static string GetPreviousVersionFormattingV2StylesPath()
        {
            return GetPreviousVersionFolderPath(c_FormattingStylesFolder, "StylesV2");
        }

        public static void SetFormattingStylesPath(string folder)
        {
            SetFolderPath(c_FormattingStylesFolder, folder);
        }

        /// <summary>
        /// Reads the unversioned key; a nonzero StoreSettingsUnderRoaming chooses roaming data. A
        /// missing key or value, a non-integer value that fails the cast, or any other error gives
        /// local data.
        /// </summary>
        private static bool ShouldStoreSettingsUnderRoaming()
        {
            try
            {
                using (var test = Registry.LocalMachine.OpenSubKey(@"Software\ZalriLio\SQL Prompt", false))
                {
                    if (test != null)
                    {
                        int storeSettingsUnderRoaming = (int)test.GetValue("StoreSettingsUnderRoaming", 0);
                        return storeSettingsUnderRoaming != 0;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Closes the opened subkey in finally; exceptions from OpenSubKey propagate to the caller.
        /// </summary>
        public static bool HasRegistryKey(RegistryKey key, string subKeyName)
        {
            RegistryKey subKey = null;
            try
            {
                subKey = key.OpenSubKey(subKeyName);
                return subKey != null;
            }
            finally
            {
                if (subKey != null)
                    subKey.Close();
            }
        }

        /// <summary>
        /// The default is returned when the subkey or the value is missing.
        /// </summary>
        public static object GetRegistryValue(RegistryKey key, string subKeyName, string valueName, object defaultValue)
        {
            RegistryKey subKey = null;
            try
            {
                subKey = key.OpenSubKey(subKeyName);
                if (subKey == null)
                    return defaultValue;

                return subKey.GetValue(valueName, defaultValue);
            }
            finally
            {
                if (subKey != null)
                    subKey.Close();
            }
        }

    }
}
