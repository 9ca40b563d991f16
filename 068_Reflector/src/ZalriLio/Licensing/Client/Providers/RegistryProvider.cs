using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;

namespace ZalriLio.Licensing.Client.Providers
{
    /// <summary>
    /// Reads and writes the licensing keys in the machine's registry. Key paths are relative to the
    /// hive; GetKeys returns the full paths of the subkeys, ready to pass back in.
    /// </summary>
    public class RegistryProvider : IRegistryProvider
    {
        protected virtual RegistryKey GetHive(RegistryHive hive)
        {
            switch (hive)
            {
                case RegistryHive.ClassesRoot: return Registry.ClassesRoot;
                case RegistryHive.LocalMachine: return Registry.LocalMachine;
                case RegistryHive.CurrentUser: return Registry.CurrentUser;
                case RegistryHive.Users: return Registry.Users;
                case RegistryHive.CurrentConfig: return Registry.CurrentConfig;
                default: throw new ArgumentOutOfRangeException("hive");
            }
        }

        /// <summary>Null when the key or the value does not exist.</summary>
        public virtual object GetValue(RegistryHive hive, string keyPath, string valueName)
        {
            using (RegistryKey key = GetHive(hive).OpenSubKey(keyPath, false))
            {
                return key == null ? null : key.GetValue(valueName);
            }
        }

        public virtual bool ExistsKey(RegistryHive hive, string keyPath)
        {
            using (RegistryKey key = GetHive(hive).OpenSubKey(keyPath, false))
            {
                return key != null;
            }
        }

        public virtual bool CreateKey(RegistryHive hive, string keyPath)
        {
            using (RegistryKey key = GetHive(hive).CreateSubKey(keyPath))
            {
                return key != null;
            }
        }

        /// <summary>Lets every user of the machine read and write the key and the keys below it.</summary>
        public virtual void SetPermission(RegistryHive hive, string keyPath)
        {
            using (RegistryKey key = GetHive(hive).CreateSubKey(keyPath))
            {
                RegistrySecurity security = key.GetAccessControl();
                security.AddAccessRule(new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    RegistryRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
                key.SetAccessControl(security);
            }
        }

        public virtual void SetValue(RegistryHive hive, string keyPath, string valueName, byte[] data)
        {
            using (RegistryKey key = GetHive(hive).CreateSubKey(keyPath))
            {
                key.SetValue(valueName, data, RegistryValueKind.Binary);
            }
        }

        public virtual void SetValue(RegistryHive hive, string keyPath, string valueName, string value)
        {
            using (RegistryKey key = GetHive(hive).CreateSubKey(keyPath))
            {
                key.SetValue(valueName, value, RegistryValueKind.String);
            }
        }

        public virtual IEnumerable<string> GetKeys(RegistryHive hive, string keyPath)
        {
            var keys = new List<string>();
            using (RegistryKey key = GetHive(hive).OpenSubKey(keyPath, false))
            {
                if (key != null)
                {
                    foreach (string name in key.GetSubKeyNames())
                        keys.Add(string.IsNullOrEmpty(keyPath) ? name : keyPath.TrimEnd('\\') + "\\" + name);
                }
            }
            return keys;
        }

        public virtual IEnumerable<string> GetValues(RegistryHive hive, string keyPath)
        {
            using (RegistryKey key = GetHive(hive).OpenSubKey(keyPath, false))
            {
                return key == null ? new string[0] : key.GetValueNames();
            }
        }

        /// <summary>
        /// On a 64-bit system the machine-wide hives keep a 32-bit program's keys under
        /// Wow6432Node.
        /// </summary>
        public virtual bool UseWow6432Node(RegistryHive hive)
        {
            return Environment.Is64BitOperatingSystem && (hive == RegistryHive.LocalMachine || hive == RegistryHive.ClassesRoot);
        }
    }
}
