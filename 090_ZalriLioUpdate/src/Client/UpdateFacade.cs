/*
 * Drives an update view as a state machine over DisplayState, turning results from an
 * IUpdateService into messages, a progress percentage, an action label and StateChanged
 * notifications. CheckForUpdates starts an asynchronous check guarded by an auto-reset event.
 * CheckFinished then fills the update list and picks one entry through SelectUpdate, which chooses
 * a state from the major version, the support contract and the serial number. PerformAction,
 * CancelUpdate, ShowDetails and SetUpdateVisibility move between those states, installing through
 * IUpdateInstaller or opening the details page. Once AttemptToDeleteDownloads has taken effect,
 * the guarded public methods throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using JetBrains.Annotations;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Client.Utils;

// ReSharper disable once CheckNamespace
namespace ZalriLio.Update.Client
{
    using Version = System.Version;

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public class UpdateFacade : IChannelSetting
    {
        private const string c_UpgradeYourLicenseUrl = "https://www.zalrilio.com/cfu3/upgrade";

        /// <summary>
        /// Labels that SelectUpdate stores in ActionName so the view can show what PerformAction
        /// will do.
        /// </summary>
        public const string FindOutMore = "FIND OUT MORE";
        public const string Install = "INSTALL";
        public const string InstallFreeTrial = "INSTALL FREE TRIAL";

        /// <summary>
        /// Both string-based constructors build an UpdateService from the product name and version;
        /// the channel variant also lets ChannelName read and write a named channel setting.
        /// </summary>
        public UpdateFacade(string productName, Version version, IUpdateLogger updateLogger) : this(version, new UpdateService(productName, version, updateLogger), updateLogger) { }

        public UpdateFacade(string productName, Version version, string channelSettingName, IUpdateLogger updateLogger) :
            this(version, new UpdateService(productName, version, channelSettingName, updateLogger), updateLogger) { }

        /// <summary>
        /// Passes the same UpdateService for all four roles, which is also what lets
        /// AttemptToDeleteDownloads reach its DownloadManager.
        /// </summary>
        public UpdateFacade(Version version, UpdateService updateService, IUpdateLogger updateLogger) : this(version, updateService, updateService, updateService, updateService, updateLogger) { }

        public IUpdate Update { get; private set; }
        public DisplayState State { get; internal set; }

        public string PrimaryMessage { get; internal set; }

        public string SecondaryMessage { get; internal set; }

        /// <summary>
        /// Null until the first check finishes; SetUpdateVisibility removes entries from this same
        /// list.
        /// </summary>
        public IEnumerable<IUpdate> Updates => m_Updates;

        /// <summary>
        /// Created signalled so the first CheckForUpdates can take it; CheckFinished sets it again,
        /// so at most one check is in flight.
        /// </summary>
        private readonly AutoResetEvent m_AutoResetEvent = new AutoResetEvent(true);

        public UpdateFacade(Version version, IUpdateService updateService, IUpdateInstaller updateInstaller, IChannelSetting channelSetting, IUpdateVisibilitySetting visibilitySetting, IUpdateLogger updateLogger)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            // Rejects versions whose major and minor are both zero, e.g. 0.0.5, while 0.1 passes.
            if (version.Major == 0 && version.Minor == 0)
                throw new ArgumentOutOfRangeException(nameof(version));
            if (updateService == null)
                throw new ArgumentNullException(nameof(updateService));
            if (updateInstaller == null)
                throw new ArgumentNullException(nameof(updateInstaller));
            if (channelSetting == null)
                throw new ArgumentNullException(nameof(channelSetting));
            if (visibilitySetting == null)
                throw new ArgumentNullException(nameof(visibilitySetting));
            if (updateLogger == null)
                throw new ArgumentNullException(nameof(updateLogger));
            m_Version = version;
            m_UpdateService = updateService;
            m_UpdateInstaller = updateInstaller;
            m_ChannelSetting = channelSetting;
            m_VisibilitySetting = visibilitySetting;
            m_UpdateLogger = updateLogger;

            PrimaryMessage = "Initialising:";
            SecondaryMessage = null;
            ProgressPercentage = 0;
            State = DisplayState.Initial;
        }

        protected void RaiseStateChanged(DisplayState displayState)
        {
            m_UpdateLogger.LogInfo($"State: {displayState}");
            State = displayState;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        private readonly Version m_Version;
        private readonly IUpdateService m_UpdateService;
        private readonly IUpdateInstaller m_UpdateInstaller;
        private readonly IChannelSetting m_ChannelSetting;
        private readonly IUpdateVisibilitySetting m_VisibilitySetting;
        private readonly IUpdateLogger m_UpdateLogger;
        private List<IUpdate> m_Updates;

        public void CheckForUpdates(string serialNumber, bool automatic)
        {
            // Stored before the guard, so SelectUpdate and PerformAction use the latest serial
            // number even when a check is already running and this call starts nothing.
            m_SerialNumber = serialNumber;
            if (m_InvalidState)
                throw new InvalidOperationException("Attempt to use facade after call to AttemptToDeleteDownloads");
            // WaitOne(0) does not block: it returns true, and resets the event, only when no other
            // check holds it.
            if (m_AutoResetEvent.WaitOne(0))
            {
                m_UpdateLogger.LogInfo($"Starting check for updates automatic:{automatic}");
                PrimaryMessage = "Checking:";
                SecondaryMessage = "Checking for updates...";
                ProgressPercentage = 0;
                RaiseStateChanged(DisplayState.CheckingForUpdates);
                // With UpdateService the check runs through a delegate BeginInvoke, so
                // DownloadProgress, CheckFinished and the StateChanged calls they make run on a
                // pool thread, not the caller's.
                m_UpdateService.BeginCheckForUpdates(serialNumber, automatic, DownloadProgress, CheckFinished, null);
            }
            else
                m_UpdateLogger.LogInfo("Attempt to start check for updates when already checking");
        }

        /// <summary>
        /// Maps download progress to a percentage: 250 of 1000 gives 25. A total of 0 shows a fixed
        /// 10 instead of dividing by zero. Install also reports its progress through this method.
        /// </summary>
        private void DownloadProgress(long amountcompleted, long totalSizeOfAllDownloaded)
        {
            m_UpdateLogger.LogInfo($"Downloading {amountcompleted}/{totalSizeOfAllDownloaded}");
            PrimaryMessage = "Downloading:";
            SecondaryMessage = null;
            if (totalSizeOfAllDownloaded > 0)
                ProgressPercentage = (int)(amountcompleted * 100 / totalSizeOfAllDownloaded);
            else
                ProgressPercentage = 10;
            RaiseStateChanged(DisplayState.Downloading);
        }

        private void CheckFinished(IAsyncResult ar)
        {
            ProgressPercentage = 0;
            try
            {
                // EndCheckForUpdates rethrows any exception from the check; the catch below turns
                // it into the Error state.
                m_Updates = new List<IUpdate>(m_UpdateService.EndCheckForUpdates(ar));
                if (m_Updates.Count == 0)
                {
                    PrimaryMessage = "No updates available:";
                    SecondaryMessage = "You are running the latest version.";
                    RaiseStateChanged(DisplayState.UpToDate);
                    return;
                }
                // Skips a first entry that is a major upgrade without a support contract when
                // another update exists: running 5.2 with [6.0 without contract, 5.3], 5.3 is
                // selected; with only [6.0] it is still offered.
                if (m_Updates.Count > 1 && m_Updates[0].Version.Major > m_Version.Major && !m_Updates[0].SupportContract)
                    SelectUpdate(m_Updates[1]);
                else
                    SelectUpdate(m_Updates[0]);
            }
            catch (Exception e)
            {
                SetError(e, "Cannot check for updates.");
            }
            finally
            {
                m_UpdateLogger.LogInfo("Exiting check for updates");
                // Setting the event in finally lets a new check start after success, no updates
                // and error alike.
                m_AutoResetEvent.Set();
            }
        }

        /// <summary>
        /// Logs the exception and switches the view to Error; the readable message may contain HTML
        /// links.
        /// </summary>
        private void SetError([NotNull] Exception e, string userReadableMessage)
        {
            m_UpdateLogger.LogError("Facade failure", e);
            PrimaryMessage = "Error:";
            SecondaryMessage = userReadableMessage;
            RaiseStateChanged(DisplayState.Error);
        }

        /// <summary>
        /// ConfirmMajorUpdateInstallNoSupport is the warning step before installing a major update
        /// without a support contract; Hide tells the view to close.
        /// </summary>
        public enum DisplayState
        {
            Initial,
            CheckingForUpdates,
            Downloading,
            UpToDate,
            Error,
            UpdatesAvailable,
            MajorUpdatesAvailable,
            MajorUpdatesAvailableNoSupport,
            ConfirmMajorUpdateInstallNoSupport,
            Hide
        }

        /// <summary>
        /// Appends " - channel" to the version label only when the update names a channel.
        /// </summary>
        public string MinimalVersion(IUpdate update)
        {
            if (string.IsNullOrEmpty(update.ChannelName)) return "Version " + VersionUtils.MinimalVersion(m_Version, update.Version);
            return "Version " + VersionUtils.MinimalVersion(m_Version, update.Version) + " - " + update.ChannelName;
        }

        /// <summary>
        /// Needs m_Updates filled by a finished check, because the messages depend on its count.
        /// Sets the title, the secondary text and ActionName, then raises exactly one state change.
        /// </summary>
        public void SelectUpdate(IUpdate update)
        {
            if (m_InvalidState)
                throw new InvalidOperationException("Attempt to use facade after call to AttemptToDeleteDownloads");
            if (update == null)
                throw new ArgumentNullException(nameof(update));
            // Adds a final period only when it is missing: "Bug fixes" becomes "Bug fixes.", and
            // "Bug fixes." is kept as is.
            var summary = update.Summary.EndsWith(".") ? update.Summary : update.Summary + ".";
            PrimaryMessage = m_Updates.Count > 1 ? "Updates available:" : "Update available:";
            if (m_Updates.Count == 1)
                SecondaryMessage = $"{MinimalVersion(update)} | {summary}";
            else
                SecondaryMessage = $"{summary}";
            ActionName = m_UpdateService.Download ? Install : FindOutMore;
            Update = update;
            // A higher major version than the running one counts as a major update. With downloads
            // on and no support contract, the action becomes a free trial. Only a non-empty serial
            // number leads to the state that asks for confirmation first.
            if (update.Version.Major > m_Version.Major)
            {
                if (m_Updates.Count == 1)
                    PrimaryMessage = "Major update available:";
                if (m_UpdateService.Download && !update.SupportContract)
                {
                    ActionName = InstallFreeTrial;
                    if (!string.IsNullOrEmpty(m_SerialNumber))
                        RaiseStateChanged(DisplayState.MajorUpdatesAvailableNoSupport);
                    else
                        RaiseStateChanged(DisplayState.MajorUpdatesAvailable);
                }
                else
                    RaiseStateChanged(DisplayState.MajorUpdatesAvailable);
            }
            else
                RaiseStateChanged(DisplayState.UpdatesAvailable);
        }

        /// <summary>
        /// Acts on the current state. From MajorUpdatesAvailableNoSupport it only shows the licence
        /// warning, and a second call from ConfirmMajorUpdateInstallNoSupport installs. With
        /// downloading off it opens the details page instead.
        /// </summary>
        public void PerformAction()
        {
            if (m_InvalidState)
                throw new InvalidOperationException("Attempt to use facade after call to AttemptToDeleteDownloads");
            if (Update != null)
            {
                if (State == DisplayState.MajorUpdatesAvailableNoSupport)
                {
                    PrimaryMessage = "Warning:";
                    // The serial number is escaped for the query string, and a null one is treated
                    // as empty.
                    SecondaryMessage = $"You'll need to <a href='{c_UpgradeYourLicenseUrl}?SerialNumber={Uri.EscapeDataString(m_SerialNumber ?? "")}'>upgrade your license</a> to continue using this version after the trial period.";
                    RaiseStateChanged(DisplayState.ConfirmMajorUpdateInstallNoSupport);
                    return;
                }
                if (State == DisplayState.UpdatesAvailable || State == DisplayState.MajorUpdatesAvailable || State == DisplayState.ConfirmMajorUpdateInstallNoSupport)
                {
                    if (m_UpdateService.Download)
                        try
                        {
                            // Hide is raised only when Install returns. A Win32Exception with
                            // native code 1223 is swallowed and leaves the state unchanged. Any
                            // other failure becomes Error with a manual download link, worded by
                            // AutoDownload.
                            m_UpdateInstaller.Install(Update, DownloadProgress);
                            RaiseStateChanged(DisplayState.Hide);
                        }
                        catch (Win32Exception win32Exception) when (win32Exception.NativeErrorCode == 1223)
                        {
                            // ignore
                        }
                        catch (Exception e)
                        {
                            if (m_UpdateService.AutoDownload)
                                SetError(e, $"This update could not be installed. <a href=\"{Update.DetailsUrl}\">Manual download</a>.");
                            else
                                SetError(e, $"There was a problem with this update. <a href=\"{Update.DetailsUrl}\">Manual download</a>.");
                        }
                    else
                        ShowDetails();
                }
            }
        }

        /// <summary>
        /// Backs out of the licence warning by selecting the same update again, which rebuilds the
        /// messages and normally returns to MajorUpdatesAvailableNoSupport; in other states it does
        /// nothing.
        /// </summary>
        public void CancelUpdate()
        {
            if (m_InvalidState)
                throw new InvalidOperationException("Attempt to use facade after call to AttemptToDeleteDownloads");
            if (State == DisplayState.ConfirmMajorUpdateInstallNoSupport)
                SelectUpdate(Update);
        }

        /// <summary>
        /// Opens the details address only from the three offer states; a failure to start it
        /// becomes the Error state naming the address.
        /// </summary>
        public void ShowDetails()
        {
            if (m_InvalidState)
                throw new InvalidOperationException("Attempt to use facade after call to AttemptToDeleteDownloads");
            if (Update?.DetailsUrl != null)
            {
                if (State == DisplayState.UpdatesAvailable || State == DisplayState.MajorUpdatesAvailable || State == DisplayState.MajorUpdatesAvailableNoSupport)
                    try
                    {
                        Process.Start(Update.DetailsUrl.AbsoluteUri);
                    }
                    catch (Exception e)
                    {
                        SetError(e, "Unable to start " + Update.DetailsUrl.AbsoluteUri);
                    }
            }
        }

        /// <summary>
        /// Deletes each fetched installer through the download manager and then marks the facade
        /// unusable. Both happen only when the service is a concrete UpdateService and a check has
        /// filled the list; otherwise the facade stays usable.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void AttemptToDeleteDownloads()
        {
            if (m_InvalidState)
                throw new InvalidOperationException("Attempt to use facade after call to AttemptToDeleteDownloads");
            if (m_Updates != null)
            {
                var updateService = m_UpdateService as UpdateService;
                if (updateService != null)
                {
                    foreach (var update in m_Updates)
                    {
                        updateService.DownloadManager?.AttemptToDeleteDownload(update);
                    }
                    m_InvalidState = true;
                }
            }
        }

        public string ActionName { get; internal set; }

        public int ProgressPercentage { get; internal set; }

        private bool m_InvalidState;

        /// <summary>
        /// A public delegate field rather than an event, so callers subscribe with +=.
        /// RaiseStateChanged invokes it synchronously after State has been updated.
        /// </summary>
        public EventHandler StateChanged;

        /// <summary>
        /// Forwards to the channel setting given at construction; through the product-name
        /// constructor that is an UpdateService, whose ChannelName throws when no channel setting
        /// name was supplied.
        /// </summary>
        public string ChannelName
        {
            get
            {
                if (m_ChannelSetting == null)
                    throw new InvalidOperationException("Unable to get channel for unspecified channel setting");
                return m_ChannelSetting.ChannelName;
            }
            set
            {
                if (m_ChannelSetting == null)
                    throw new InvalidOperationException("Unable to set channel for unspecified channel setting");
                m_ChannelSetting.ChannelName = value;
            }
        }

        /// <summary>
        /// Stores when the current update may show again, drops it from the list and offers the
        /// first one left, or hides the view when none remain. Does nothing before an update is
        /// selected.
        /// </summary>
        public void SetUpdateVisibility(DateTime nextVisible)
        {
            if (Update != null)
            {
                m_VisibilitySetting.SetUpdateVisibility(Update, nextVisible);
                m_Updates.Remove(Update);
                if (m_Updates.Count > 0)
                    SelectUpdate(m_Updates[0]);
                else
                    RaiseStateChanged(DisplayState.Hide);
            }
        }

        private string m_SerialNumber;
    }
}
