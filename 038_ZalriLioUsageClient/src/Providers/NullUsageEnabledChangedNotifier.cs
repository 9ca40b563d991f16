/*
 * Inert notifier: both setters ignore their arguments, both last-modified properties are always
 * null, and neither event is raised by any code here.
 */
using System;

namespace ZalriLio.Usage.Client.Providers
{
    public class NullUsageEnabledChangedNotifier
    {
        public void SetProductUsageEnabled(bool? enabled, bool notifyChanges = true){ }

        public void SetFeatureUsageEnabled(bool? enabled, bool notifyChanges = true){ }

        public DateTime? ProductUsageEnabledLastModified { get; }

        public DateTime? FeatureUsageEnabledLastModified { get; }

        public event Action ProductUsageEnabledUpdated;

        public event Action FeatureUsageEnabledUpdated;
    }
}
