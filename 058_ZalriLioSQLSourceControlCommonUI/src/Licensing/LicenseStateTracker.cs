using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.UI.Services.Events;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    // Tracks whether SSC is currently licensed i.e. state !== disabled.
    // Only takes into account disabled -you are licensed for everything else-
    internal sealed class LicenseStateTracker : IListener<LicenseChangedEvent>, IRequireInitialization, ILicenseStateTracker
    {
        /// <summary>
        /// Starts false until the first LicenseChangedEvent arrives.
        /// </summary>
        public bool IsCurrentlyLicensed { get; private set; }

        /// <summary>
        /// Called by the event aggregator once initialization has registered this object as a
        /// listener.
        /// </summary>
        public void OnNext(LicenseChangedEvent message)
        {
            var result = message.LicenseInfo;
            IsCurrentlyLicensed = result.IsCurrentlyLicensed;
        }
    }
}
