/*
 * Puts registry work behind an interface. Every member names a location by RegistryHive plus key
 * path, values are written as either string or byte[], and listings return plain string sequences.
 * UseWow6432Node gives a separate answer for each hive.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace ZalriLio.Licensing.Client.Providers
{
    public interface IRegistryProvider
    {
        object GetValue(RegistryHive hive, string keyPath, string valueName);
        bool ExistsKey(RegistryHive hive, string keyPath);
        bool CreateKey(RegistryHive hive, string keyPath);
        void SetPermission(RegistryHive hive, string keyPath);
        void SetValue(RegistryHive hive, string keyPath, string valueName, byte[] data);
        void SetValue(RegistryHive hive, string keyPath, string valueName, string value);
        IEnumerable<string> GetKeys(RegistryHive hive, string keyPath);
        IEnumerable<string> GetValues(RegistryHive hive, string keyPath);
        bool UseWow6432Node(RegistryHive hive);
    }
}
