using Microsoft.Win32;

namespace Zalrilio.Client.Common.Providers
{
    /// <summary>
    /// Reads and writes named values under a key of a registry hive; a missing key or value reads
    /// as null.
    /// </summary>
    public interface IRegistryManager
    {
        object GetValue(RegistryHive hive, string keyName, string valueName);

        void SetValue(RegistryHive hive, string keyName, string valueName, object value);
    }
}
