namespace ZalriLio.SQLSourceControl.UI.Services.Models
{
    /// <summary>
    /// The licence state the licensing client last reported: logged in, licensed, in trial, its
    /// description and the trial message.
    /// </summary>
    public sealed class LicenseInfo
    {
        public LicenseInfo(bool isLoggedIn, bool isLicensed, bool isInTrial, string licenceStateDescription, string trialMessage = null)
        {
            IsLoggedIn = isLoggedIn;
            IsLicensed = isLicensed;
            IsInTrial = isInTrial;
            LicenceStateDescription = licenceStateDescription;
            TrialMessage = trialMessage;
        }

        public bool IsLoggedIn { get; }

        public bool IsLicensed { get; }

        public bool IsInTrial { get; }

        public string LicenceStateDescription { get; }

        public string TrialMessage { get; }

        /// <summary>
        /// The serial the update check sends. LicensingClientProxy passes the licence's legacy serial
        /// as the trial message, so it is read from there.
        /// </summary>
        public string SerialNumber => TrialMessage;

        /// <summary>The add-in may be used now: the user is logged in and holds a licence.</summary>
        public bool IsCurrentlyLicensed => IsLoggedIn && IsLicensed;
    }
}
