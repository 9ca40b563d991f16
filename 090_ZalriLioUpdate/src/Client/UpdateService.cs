/*
 * Acts as update service, installer, channel setting and visibility setting in one class, built on
 * an update server, a download manager and RegistryUpdateSettings. A check asks the server for
 * updates and, when Download and AutoDownload are both on, passes the list to the download manager
 * before returning it. BeginCheckForUpdates runs the same static routine through a delegate's
 * BeginInvoke. Install downloads on demand if needed, checks the installer's Authenticode
 * signature and starts it with the application name as an argument. Visibility is stored per
 * product name and update version.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Authentication;
using ZalriLio.Update.Client.Download;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Client.Interfaces.Download;
using ZalriLio.Update.Client.Interfaces.UpdateServer;
using ZalriLio.Update.Client.Registry;
using System.Diagnostics;
using ZalriLio.Update.Client.UpdateServer;

// ReSharper disable once CheckNamespace
namespace ZalriLio.Update.Client
{
    using Version = System.Version;

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public class UpdateService : IUpdateService, IUpdateInstaller, IChannelSetting, IUpdateVisibilitySetting
    {
        internal IUpdateServer UpdateServer { get; }
        internal IDownloadManager DownloadManager { get; }
        /// <summary>
        /// When false, Install only logs the command it would run and returns without checking or
        /// starting the file.
        /// </summary>
        internal bool LaunchInstaller { get; set; } = true;

        /// <summary>
        /// Both start as true, but the product-name constructors overwrite them from the stored
        /// settings; the third constructor keeps the defaults.
        /// </summary>
        public bool Download { get; set; } = true;

        public bool AutoDownload { get; set; } = true;

        /// <summary>
        /// Wraps the static check routine so BeginCheckForUpdates and EndCheckForUpdates can run it
        /// asynchronously.
        /// </summary>
        private readonly Callback m_Callback = CheckForUpdatesStatic;

        public UpdateService(string productName, Version version, IUpdateLogger updateLogger)
        {
            if (productName == null)
                throw new ArgumentNullException(nameof(productName));
            if (productName.Trim() == string.Empty)
                throw new ArgumentOutOfRangeException(nameof(productName));
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            if (version.Major == 0 && version.Minor == 0)
                throw new ArgumentOutOfRangeException(nameof(version));
            if (updateLogger == null)
                throw new ArgumentNullException(nameof(updateLogger));
            m_ProductName = productName;
            m_UpdateLogger = updateLogger;
            // These settings carry no channel name and m_ChannelSettings stays null, so
            // ChannelName throws for services built this way.
            m_UpdateSettings = new RegistryUpdateSettings(new ZalriLioRegistryProvider(), updateLogger);
            UpdateServer = new UpdateServer.UpdateServer(productName, version, m_UpdateSettings, updateLogger);
            DownloadManager = new DownloadManager(updateLogger);
            Download = m_UpdateSettings.Download;
            AutoDownload = m_UpdateSettings.AutoDownload;
        }

        public UpdateService(string productName, Version version, string channelSettingName, IUpdateLogger updateLogger)
        {
            if (productName == null)
                throw new ArgumentNullException(nameof(productName));
            if (productName.Trim() == string.Empty)
                throw new ArgumentOutOfRangeException(nameof(productName));
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            if (version.Major == 0 && version.Minor == 0)
                throw new ArgumentOutOfRangeException(nameof(version));
            if (channelSettingName == null)
                throw new ArgumentNullException(nameof(channelSettingName));
            if (channelSettingName.Trim() == string.Empty)
                throw new ArgumentOutOfRangeException(nameof(channelSettingName));
            if (updateLogger == null)
                throw new ArgumentNullException(nameof(updateLogger));

            m_ProductName = productName;
            m_UpdateLogger = updateLogger;
            // The same settings object also serves as the channel setting, so ChannelName reads
            // and writes the named channel.
            m_UpdateSettings = new RegistryUpdateSettings(channelSettingName, new ZalriLioRegistryProvider(), updateLogger);
            m_ChannelSettings = m_UpdateSettings;
            UpdateServer = new UpdateServer.UpdateServer(productName, version, m_UpdateSettings, updateLogger);
            DownloadManager = new DownloadManager(updateLogger);
            Download = m_UpdateSettings.Download;
            AutoDownload = m_UpdateSettings.AutoDownload;
        }

        /// <summary>
        /// downloadManager may be null. Without settings, SetUpdateVisibility and ChannelName
        /// throw, and GetUpdateVisibility returns DateTime.MinValue.
        /// </summary>
        public UpdateService(IUpdateServer updateServer, IDownloadManager downloadManager, IUpdateLogger updateLogger)
        {
            if (updateServer == null)
                throw new ArgumentNullException(nameof(updateServer));
            if (updateLogger == null)
                throw new ArgumentNullException(nameof(updateLogger));

            UpdateServer = updateServer;
            DownloadManager = downloadManager;
            m_UpdateLogger = updateLogger;
        }

        /// <summary>
        /// Runs Install right away with the same behaviour.
        /// </summary>
        public void InstallOnExit(IUpdate update, DownloadProgress progress)
        {
            Install(update, progress);
        }

        public void Install(IUpdate update, DownloadProgress progress)
        {
            // Downloads on demand when no installer path is known yet, taking the first entry of
            // the returned list as the update with its path.
            if (string.IsNullOrEmpty(update.InstallerPath) && Download && DownloadManager != null)
                update = new List<IUpdate>(DownloadManager.Download(new[] {update}, progress))[0];
            if (!string.IsNullOrEmpty(update.InstallerPath))
            {
                // For application Foo the argument string is CFU=\"Foo\", with a backslash before
                // each quote.
                var arguments = $"CFU=\\\"{update.ApplicationName}\\\"";
                if (!LaunchInstaller)
                {
                    m_UpdateLogger.LogInfo("Installer launch: " + update.InstallerPath + " " + arguments);
                    return;
                }
                if (File.Exists(update.InstallerPath))
                {
                    // Only an installer passing AuthenticodeTools.IsTrusted is started; otherwise
                    // the download is deleted and an AuthenticationException reaches the caller.
                    if (AuthenticodeTools.IsTrusted(update.InstallerPath))
                    {
                        var startInfo = new ProcessStartInfo
                        {
                            Arguments = arguments,
                            FileName = update.InstallerPath
                        };
                        m_UpdateLogger.LogInfo("Installer launch: " + startInfo.FileName + " " + startInfo.Arguments);
                        // The process handle is disposed right after Start; Install does not wait
                        // for the installer to finish.
                        using (var process = new Process { StartInfo = startInfo })
                            process.Start();
                    }
                    else
                    {
                        DownloadManager?.AttemptToDeleteDownload(update);
                        throw new AuthenticationException("The downloaded file was corrupted, please try again.");
                    }
                }
                else
                    throw new IOException("Downloaded file " + update.InstallerPath + " not found.");
            }
            else
                throw new IOException("Update not downloaded.");
        }

        public IEnumerable<IUpdate> CheckForUpdates(string serialNumber, bool automatic, DownloadProgress progress)
        {
            // Downloads happen during the check only when both Download and AutoDownload are true;
            // otherwise the server's list is returned as is.
            return CheckForUpdatesStatic(UpdateServer, Download && AutoDownload ? DownloadManager : null, serialNumber, automatic, progress);
        }

        /// <summary>
        /// A null or empty result from the server becomes a new empty list.
        /// </summary>
        private static IEnumerable<IUpdate> CheckForUpdatesStatic(IUpdateServer updateServer, IDownloadManager downloadManager, string serialNumber, bool automatic, DownloadProgress progress)
        {
            var updates = updateServer.CheckForUpdates(serialNumber, automatic);
            if (updates != null)
            {
                var updateList = new List<IUpdate>(updates);
                if (updateList.Count > 0)
                {
                    if (downloadManager == null)
                        return updateList;
                    return downloadManager.Download(updateList, progress);
                }
            }
            return new List<IUpdate>(0);
        }

        public IAsyncResult BeginCheckForUpdates(string serialNumber, bool automatic, DownloadProgress progress, AsyncCallback callback, object state)
        {
            // Download and AutoDownload are read when the check starts, so changing them later
            // does not affect a running check.
            return m_Callback.BeginInvoke(UpdateServer, Download && AutoDownload ? DownloadManager : null, serialNumber, automatic, progress, callback, state);
        }

        public IEnumerable<IUpdate> EndCheckForUpdates(IAsyncResult asyncResult)
        {
            // EndInvoke waits for the check if needed and rethrows any exception the check raised.
            return m_Callback.EndInvoke(asyncResult);
        }

        public string ChannelName
        {
            get
            {
                if (m_ChannelSettings == null)
                    throw new InvalidOperationException("Unable to get channel name for an unspecified channel setting. Please see the constructor documentation for channelSettingName.");
                return m_ChannelSettings.ChannelName;
            }
            set
            {
                if (m_ChannelSettings == null)
                    throw new InvalidOperationException("Unable to set channel name for an unspecified channel setting. Please see the constructor documentation for channelSettingName.");
                m_ChannelSettings.ChannelName = value;
            }
        }

        private readonly IChannelSetting m_ChannelSettings;
        private readonly IUpdateLogger m_UpdateLogger;
        private readonly RegistryUpdateSettings m_UpdateSettings;
        private readonly string m_ProductName;

        public void SetUpdateVisibility(IUpdate update, DateTime nextVisible)
        {
            if (update == null)
                throw new ArgumentNullException(nameof(update));
            if (m_UpdateSettings == null)
                throw new InvalidOperationException("Unable to set update visibility without settings.");
            m_UpdateSettings.SetUpdateVisibility(m_ProductName, update.Version, nextVisible);
            // A date more than 100 years ahead counts as hiding the update for good, so its
            // downloaded installer is deleted too.
            if (nextVisible > DateTime.Now.AddYears(100))
                DownloadManager.AttemptToDeleteDownload(update);
        }

        public DateTime GetUpdateVisibility(IUpdate update)
        {
            if (update == null)
                throw new ArgumentNullException(nameof(update));
            // Without settings, every update counts as visible from DateTime.MinValue.
            if (m_UpdateSettings == null)
                return DateTime.MinValue;
            return m_UpdateSettings.GetUpdateVisibility(m_ProductName, update.Version);
        }

        /// <summary>
        /// Signature of CheckForUpdatesStatic, used only by m_Callback to run it through
        /// BeginInvoke and EndInvoke.
        /// </summary>
        private delegate IEnumerable<IUpdate> Callback(IUpdateServer updateServer, IDownloadManager downloadManager, string serialNumber, bool automatic, DownloadProgress progress);
    }
}
