using System;
using System.Linq;
using Microsoft.Win32;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    /// <summary>
    /// Finds the newest CPython registered on this machine (HKLM\SOFTWARE\Python\PythonCore, one
    /// subkey per version), for the Python generator's library paths and version defaults.
    /// </summary>
    public static class PythonUtils
    {
        private const string c_PythonCore = "SOFTWARE\\Python\\PythonCore";

        /// <summary>
        /// The newest version's PythonPath value (paths separated by ';'), or an empty string
        /// when no Python is registered.
        /// </summary>
        public static string GetPythonLibPaths()
        {
            string version = GetPythonVersion();
            if (version.Length == 0)
                return string.Empty;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(c_PythonCore + "\\" + version + "\\PythonPath"))
            {
                return key == null ? string.Empty : (key.GetValue(null) as string ?? string.Empty);
            }
        }

        /// <summary>
        /// The newest registered version name, such as "2.7", or an empty string.
        /// </summary>
        public static string GetPythonVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(c_PythonCore))
            {
                if (key == null)
                    return string.Empty;
                return key.GetSubKeyNames()
                          .OrderByDescending(name => { Version v; return Version.TryParse(name.Split('-')[0], out v) ? v : new Version(0, 0); })
                          .FirstOrDefault() ?? string.Empty;
            }
        }
    }
}
