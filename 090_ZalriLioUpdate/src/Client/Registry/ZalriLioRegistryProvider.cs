using Microsoft.Win32;

namespace ZalriLio.Update.Client.Registry
{
    internal sealed class ZalriLioRegistryProvider : IZalriLioRegistryProvider
    {
        public object GetValue(RegistryHive hive, string keyLocation, string name)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (var key = baseKey.OpenSubKey(keyLocation))
            {
                return key?.GetValue(name);
            }
        }

        public void SetValue(RegistryHive hive, string keyLocation, string name, string value)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (var key = baseKey.CreateSubKey(keyLocation))
            {
                key.SetValue(name, value);
            }
        }
    }
}
