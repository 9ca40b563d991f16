using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// The user interface's own settings kept in the registry beside the engine's options: the
    /// database tree's find history.
    /// </summary>
    internal class RegistryOptions
    {
        private const string c_RegistryLocation = "Software\\ZalriLio\\SQL Data Generator 4\\UI";

        public IList<string> DatabaseFindHistory
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(c_RegistryLocation))
                {
                    var history = key?.GetValue("DatabaseFindHistory") as string[];
                    return history != null ? history.ToList() : new List<string>();
                }
            }
            set
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(c_RegistryLocation))
                {
                    key.SetValue("DatabaseFindHistory", (value ?? new List<string>()).ToArray(), RegistryValueKind.MultiString);
                }
            }
        }
    }
}
