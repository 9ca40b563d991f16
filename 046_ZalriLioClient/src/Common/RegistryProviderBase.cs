using Microsoft.Win32;
using Zalrilio.Client.Common.Providers;

namespace Zalrilio.Client.Common
{
    /// <summary>
    /// Registry access for the client's settings, all kept under SOFTWARE\ plus the base key name
    /// the derived provider gives.
    /// </summary>
    public abstract class RegistryProviderBase : IRegistryManager
    {
        private readonly string m_BaseKeyName;

        protected RegistryProviderBase(string baseKeyName)
        {
            m_BaseKeyName = baseKeyName;
        }

        protected string GetBaseKeyName()
        {
            return @"SOFTWARE\" + m_BaseKeyName;
        }

        public object GetValue(RegistryHive hive, string keyName, string valueName)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (var key = baseKey.OpenSubKey(keyName))
            {
                return key?.GetValue(valueName);
            }
        }

        public void SetValue(RegistryHive hive, string keyName, string valueName, object value)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (var key = baseKey.CreateSubKey(keyName))
            {
                key.SetValue(valueName, value);
            }
        }
    }
}
