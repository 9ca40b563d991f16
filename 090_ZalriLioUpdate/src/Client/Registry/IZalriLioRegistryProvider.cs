/*
 * Reads and writes named registry values under a key path in a chosen hive.
 */
using Microsoft.Win32;

namespace ZalriLio.Update.Client.Registry
{
    internal interface IZalriLioRegistryProvider
    {
        object GetValue(RegistryHive hive, string keyLocation, string name);
        void SetValue(RegistryHive hive, string keyLocation, string name, string value);
    }
}
