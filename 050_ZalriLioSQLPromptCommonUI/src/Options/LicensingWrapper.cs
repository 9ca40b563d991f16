/*
 * Adapts a licensing client for the options UI. It derives an edition from the latest licence
 * object, reports trial status as usage data and notifies listeners when the licence changes.
 * Initialize must run before the calls that use _licensingClient; it creates the client with a
 * hidden owner control, subscribes to updates and reads the first licence, logging and reporting
 * any failure instead of throwing. Every refresh, whether pushed by the client or pulled by
 * ResetLicenseStatus, goes through LicenseUpdated. Until a licence has been obtained, Edition
 * reports LoginRequired.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using log4net;
using Zalrilio.Client.Common;
using Zalrilio.Client.Common.Domain;
using ZalriLio.Client.ActivationPluginShim;
using ZalriLio.Client.ActivationPluginShim.UI.WinForms;
using ZalriLio.Client.Shims.Common;
using ZalriLio.SqlPrompt.Core;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;
using LicensingState = ZalriLio.SqlPrompt.Metadata.Options.Edition;
using ZalriLio.SQLPrompt.CommonUI.Properties;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    public class LicensingWrapper : ILicensingStatus, ILicensingUiController, IAuthorizationInformation
    {
        private static readonly ILog s_Logger = LogService.GetLogger(typeof(LicensingWrapper));
        private static readonly IUsageReporter s_UsageReporter = UsageReportingService.GetUsageReporter(true);

        private ILicensingClientGui _licensingClient;
        private Licence _newLicense;
        private bool _hasJustSignedIn;
        /// <summary>
        /// This hidden control, created by the constructor, is the owner window passed to the
        /// licensing client.
        /// </summary>
        private readonly IWin32Window _control;

        public event Action LicenseChanged;

        /// <summary>
        /// These properties are recomputed from _newLicense on each access.
        /// </summary>
        public bool IsEnabled => Edition.EditionEnabled();

        public bool IsActivated => Edition == LicensingState.Full;

        public LicensingState Edition => GetEdition();

        public bool IsLoginRequired => _newLicense?.HasFeature("LoginRequired") ?? false;

        public bool HasJustSignedIn => _hasJustSignedIn;

        public bool TrialAvailable
        {
            // A trial is offered whenever no licence has been read yet.
            get { return _newLicense == null || _newLicense.HasFeature("AdvertiseSqlPromptTrial") || _newLicense.IsTrial; }
        }

        public bool InstallRequired
        {
            get { return _newLicense?.HasFeature("AdvertiseZalrilioClient") ?? false; }
        }

        public LicensingWrapper()
        {
            var control = new Control();
            // CreateControl creates the window handle, so the control can serve as an owner
            // window.
            control.CreateControl();
            _control = control;
        }

        public void Initialize()
        {
            try
            {
                InitializeNewLicensing(_control);
            }
            catch (Exception ex)
            {
                s_Logger.Error("Failed to initialize the licensing client", ex);
                ErrorReporter.SendErrorWithRateLimit(ex);
            }
        }

        private void InitializeNewLicensing(IWin32Window owner)
        {
            ProductInformation productInformation = GetProductInformation();
            DefaultZalriLioClientLogger logger = CreateZalriLioClientLogger();

            _licensingClient = WinFormsLicensingClientFactory.GetClient(productInformation, owner, logger);
            _licensingClient.LicenceUpdated += LicenseUpdated;
            _licensingClient.AddLicenseStateCheckedCallback(LicenseStateCheckedCallback);

            s_Logger.Info("Licensing client created");
            _newLicense = _licensingClient.GetLicence();
            s_Logger.Info($"License edition initially {Edition}");
        }

        private void LicenseUpdated(Licence license)
        {
            // This is captured before the licence is replaced, so the login state can be compared
            // before and after.
            var wasLoginRequired = IsLoginRequired;

            _newLicense = license;
            s_Logger.Info($"License edition updated to {Edition}");
            OnLicenseChanged();

            // Set after LicenseChanged is raised, so handlers still see the previous value. It is
            // true only when the licence goes from requiring login to not requiring it, and the
            // next update resets it.
            _hasJustSignedIn = wasLoginRequired && !IsLoginRequired;
        }

        private static void LicenseStateCheckedCallback(IDictionary<string, object> identifiableinformation, IDictionary<string, object> nonidentifiableinformation)
        {
            s_UsageReporter.ReportLicenseInfo(identifiableinformation, nonidentifiableinformation);
        }

        public void ShowManagementUi()
        {
            _licensingClient.ShowManagementUi(true);
            // Re-reads the licence after the management UI, so any change made there is applied
            // and announced.
            ResetLicenseStatus();
        }

        public void ResetLicenseStatus()
        {
            try
            {
                var license = _licensingClient.GetLicence();
                LicenseUpdated(license);
            }
            catch (Exception ex)
            {
                s_Logger.Error(ex.Message);
                ErrorReporter.SendErrorWithRateLimit(ex);
            }
        }

        /// <summary>
        /// Returns empty for a full licence, a fixed expired-trial text for an expired trial, and
        /// otherwise the client's state description.
        /// </summary>
        private string GetTrialExpiryString()
        {
            if (IsActivated)
            {
                return string.Empty;
            }

            if (Edition == LicensingState.TrialExpired)
            {
                return UiStrings.ExpiredTrial;
            }
            else
            {
                return _newLicense?.LicenceStateDescription ?? string.Empty;
            }
        }

        /// <summary>
        /// Produces an event only while in Trial; any other edition returns null. For example, "In
        /// Trial, 12 days remaining" gives days-remaining 12, the less-than-one-day text gives 0,
        /// and an unmatched message gives an event with empty data.
        /// </summary>
        public FeatureUsageEventType GetTrialStatusFurEvent()
        {
            if (Edition == LicensingState.Trial)
            {
                var message = GetTrialExpiryString();

                var data = new Dictionary<string, object>();
                if (message == "In Trial, less than 1 day remaining")
                {
                    data.Add("days-remaining", 0);
                }
                else
                {
                    var match = new Regex(@"In Trial, (?<days>\d*) day.* remaining").Match(message);
                    if (match.Success)
                    {
                        var group = match.Groups["days"];
                        // The \d* pattern can match nothing, so an empty capture is skipped rather
                        // than parsed.
                        if (!string.IsNullOrEmpty(group.Value) && int.TryParse(group.Value, out var days))
                        {
                            data.Add("days-remaining", days);
                        }
                    }
                }

                return FeatureUsageEventTypeFactory.TrialStatus(data);
            }

            return null;
        }

        private LicensingState GetEdition()
        {
            // The checks run in order: a missing licence or a LoginRequired feature first, then
            // trial, then licensed as Full, and otherwise TrialExpired. A licence that is both
            // trial and licensed reports Trial.
            if (_newLicense == null)
            {
                return LicensingState.LoginRequired;
            }
            if (_newLicense.HasFeature("LoginRequired"))
            {
                return LicensingState.LoginRequired;
            }
            return _newLicense.IsTrial ? LicensingState.Trial : _newLicense.IsLicensed ? LicensingState.Full : LicensingState.TrialExpired;
        }

        public string GetSerialNumber()
        {
            // This returns the licence's state description, the same text GetTrialExpiryString
            // falls back to, or empty when there is no licence.
            return _newLicense != null ? _newLicense.LicenceStateDescription : string.Empty;
        }

        private static ProductInformation GetProductInformation()
        {
            var productInfo = new ProductInformation
            {
                MajorVersion = ProductInfo.ProductVersion.Major,
                ProductName = ProductInfo.ProductName,
                ProductDisplayName = ProductInfo.ProductName,
                ProductTrialBlurb = "Write, format, and refactor SQL effortlessly",
                ProductCode = ProductInfo.ProductId,
                FindOutMoreUrl = "http://www.vendor.example/sql-prompt",
                BuyNowUrl = "http://www.vendor.example/BuySQLPrompt"
            };

            var edition = VisualStudioEditionProvider.EditionId;
            // When the host edition id is known, the product information is adapted to that
            // edition.
            if (edition != null)
            {
                productInfo = productInfo.InMicrosoftProduct(edition);
            }

            return productInfo;
        }

        private static DefaultZalriLioClientLogger CreateZalriLioClientLogger()
        {
            // Routes the client's debug, warning and error messages to this class's logger, with
            // the exception-carrying overloads going to Warn and Error.
            return new DefaultZalriLioClientLogger(
                message => s_Logger.Debug(message),
                message => s_Logger.Warn(message),
                message => s_Logger.Error(message),
                (message, exeption) => s_Logger.Warn(message, exeption),
                (message, exception) => s_Logger.Error(message, exception));
        }

        private void OnLicenseChanged()
        {
            LicenseChanged?.Invoke();
        }
    }
}
