/*
 * Reads and writes the EAP string value under a machine-wide update key, treating "Frequent
 * Updates" as the opted-in setting.
 */
using System;
using Microsoft.Win32;

namespace ZalriLio.Shared.Utils
{
    public class RegistryEAP : IDisposable
    {
        readonly RegistryKey m_RegistryKey;

        public RegistryEAP()
        {
            // On a 64-bit OS the WOW6432Node path is opened. The key is opened for writing and is
            // null if it does not exist.
            var registryKey = (Environment.Is64BitOperatingSystem) ? @"SOFTWARE\WOW6432Node\ZalriLio\Update" : @"SOFTWARE\ZalriLio\Update";
            m_RegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKey, true);
        }

        public Boolean? Check()
        {
            var value = m_RegistryKey?.GetValue("EAP");
            if (value == null)
                return null;
            return value.ToString().Equals("Frequent Updates", StringComparison.CurrentCultureIgnoreCase);
        }

        public void Create(bool frequentUpdates)
        {
            // Passing false writes an empty string, so Check afterwards returns false rather than
            // null.
            var value = (frequentUpdates) ? "Frequent Updates" : "";
            m_RegistryKey.SetValue("EAP", value);
        }

        public void Dispose()
        {
            m_RegistryKey?.Dispose();
        }
    }
}
