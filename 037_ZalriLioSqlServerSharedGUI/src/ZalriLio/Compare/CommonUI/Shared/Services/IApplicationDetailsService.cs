using System;

namespace ZalriLio.Compare.CommonUI.Shared.Services
{
    /// <summary>
    /// Name and version of the running application, and where its settings live under
    /// HKEY_CURRENT_USER.
    /// </summary>
    public interface IApplicationDetailsService
    {
        string ApplicationName { get; }

        Version ApplicationVersion { get; }

        /// <summary>The application's own key for this version.</summary>
        string GetRegistryKey();

        /// <summary>The application's key as it was for another version.</summary>
        string GetRegistryKey(Version version);

        /// <summary>A subkey of the application's key for this version.</summary>
        string GetRegistryKey(string subKey);

        /// <summary>The value name under which the update client keeps this application's channel.</summary>
        string GetCfuChannelSettingName();
    }

    /// <summary>
    /// Settings live under Software\ZalriLio\&lt;application name&gt;\&lt;major version&gt;.
    /// </summary>
    public class ApplicationDetailsService : IApplicationDetailsService
    {
        public ApplicationDetailsService(string applicationName, Version applicationVersion)
        {
            ApplicationName = applicationName;
            ApplicationVersion = applicationVersion;
        }

        public string ApplicationName { get; }

        public Version ApplicationVersion { get; }

        public string GetRegistryKey()
        {
            return GetRegistryKey(ApplicationVersion);
        }

        public string GetRegistryKey(Version version)
        {
            return "Software\\ZalriLio\\" + ApplicationName + "\\" + version.Major;
        }

        public string GetRegistryKey(string subKey)
        {
            return GetRegistryKey() + "\\" + subKey;
        }

        public string GetCfuChannelSettingName()
        {
            return ApplicationName.Replace(" ", string.Empty) + "Channel";
        }
    }
}
