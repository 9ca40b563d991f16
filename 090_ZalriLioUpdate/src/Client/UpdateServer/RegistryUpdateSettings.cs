using System;
using System.Globalization;
using Microsoft.Win32;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Client.Registry;

namespace ZalriLio.Update.Client.UpdateServer
{
    using Version = System.Version;

    /// <summary>
    /// Update settings kept under HKEY_CURRENT_USER\Software\ZalriLio\Update. UpdateUrl, when set,
    /// is the address of the update server; machine and user ids are made once and kept.
    /// </summary>
    internal sealed class RegistryUpdateSettings : IUpdateSettings
    {
        internal const string KeyLocation = @"Software\ZalriLio\Update";
        private const string c_VisibilityKey = KeyLocation + @"\Visibility";

        private readonly string m_ChannelSettingName;
        private readonly IZalriLioRegistryProvider m_Registry;
        private readonly IUpdateLogger m_UpdateLogger;

        public RegistryUpdateSettings(IZalriLioRegistryProvider registry, IUpdateLogger updateLogger)
            : this(null, registry, updateLogger)
        {
        }

        public RegistryUpdateSettings(string channelSettingName, IZalriLioRegistryProvider registry, IUpdateLogger updateLogger)
        {
            m_ChannelSettingName = channelSettingName;
            m_Registry = registry;
            m_UpdateLogger = updateLogger;
        }

        public bool TestMode => ReadFlag("TestMode", false);

        public bool Download => ReadFlag("Download", true);

        public bool AutoDownload => ReadFlag("AutoDownload", true);

        public string MachineId => ReadOrCreateId("MachineId");

        public string UserId => ReadOrCreateId("UserId");

        public string UpdateUrl => Read(KeyLocation, "UpdateUrl");

        public string ChannelName
        {
            get { return m_ChannelSettingName == null ? null : Read(KeyLocation, m_ChannelSettingName); }
            set { m_Registry.SetValue(RegistryHive.CurrentUser, KeyLocation, m_ChannelSettingName, value ?? string.Empty); }
        }

        public DateTime GetUpdateVisibility(string productName, Version version)
        {
            long ticks;
            var value = Read(c_VisibilityKey, productName + " " + version);
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) ? new DateTime(ticks) : DateTime.MinValue;
        }

        public void SetUpdateVisibility(string productName, Version version, DateTime nextVisible)
        {
            m_Registry.SetValue(RegistryHive.CurrentUser, c_VisibilityKey, productName + " " + version, nextVisible.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        private string Read(string keyLocation, string name)
        {
            try
            {
                return m_Registry.GetValue(RegistryHive.CurrentUser, keyLocation, name) as string;
            }
            catch (Exception e)
            {
                m_UpdateLogger.LogError("Unable to read registry value " + name, e);
                return null;
            }
        }

        private bool ReadFlag(string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(Read(KeyLocation, name), out value) ? value : defaultValue;
        }

        private string ReadOrCreateId(string name)
        {
            var id = Read(KeyLocation, name);
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString();
                m_Registry.SetValue(RegistryHive.CurrentUser, KeyLocation, name, id);
            }
            return id;
        }
    }
}
