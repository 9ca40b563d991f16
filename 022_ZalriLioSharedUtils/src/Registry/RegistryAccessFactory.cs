using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ZalriLio.Shared.Utils.Registry
{
    /// <summary>
    /// Hands out <see cref="IRegistryAccess"/> objects over this machine's registry.
    /// </summary>
    public static class RegistryAccessFactory
    {
        /// <summary>
        /// With cacheKeys set, the access keeps each key it opened until it is disposed; without
        /// it, every call opens and closes its own key.
        /// </summary>
        public static IRegistryAccess GetLocalRegistryAccess(bool cacheKeys)
        {
            return new LocalRegistryAccess(cacheKeys);
        }

        private sealed class LocalRegistryAccess : DisposableBase, IRegistryAccess
        {
            private readonly Dictionary<string, RegistryKey> m_OpenKeys;

            public LocalRegistryAccess(bool cacheKeys)
            {
                if (cacheKeys)
                    m_OpenKeys = new Dictionary<string, RegistryKey>(StringComparer.OrdinalIgnoreCase);
            }

            public bool HasKey(RegistryKey key, string subKeyName)
            {
                return Use(key, subKeyName, k => k != null);
            }

            public bool HasValue(RegistryKey key, string subKeyName, string valueName)
            {
                return Use(key, subKeyName, k => k != null && Array.IndexOf(k.GetValueNames(), valueName) >= 0);
            }

            public object GetValue(RegistryKey key, string subKeyName, string valueName, object defaultValue)
            {
                return Use(key, subKeyName, k => k == null ? defaultValue : k.GetValue(valueName, defaultValue));
            }

            public string[] GetSubKeyNames(RegistryKey key, string subKeyName)
            {
                return Use(key, subKeyName, k => k == null ? null : k.GetSubKeyNames());
            }

            /// <summary>
            /// Opens the subkey read-only (null when it does not exist), hands it to read, and
            /// closes it again unless keys are cached.
            /// </summary>
            private T Use<T>(RegistryKey key, string subKeyName, Func<RegistryKey, T> read)
            {
                CheckDisposed();
                if (m_OpenKeys == null)
                {
                    using (RegistryKey subKey = key.OpenSubKey(subKeyName))
                        return read(subKey);
                }
                string path = key.Name + "\\" + subKeyName;
                RegistryKey cached;
                if (!m_OpenKeys.TryGetValue(path, out cached) || cached == null)
                {
                    cached = key.OpenSubKey(subKeyName);
                    m_OpenKeys[path] = cached;
                }
                return read(cached);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && m_OpenKeys != null)
                {
                    foreach (RegistryKey k in m_OpenKeys.Values)
                        if (k != null)
                            k.Close();
                    m_OpenKeys.Clear();
                }
                base.Dispose(disposing);
            }
        }
    }
}
