using System.Collections.Generic;
using log4net;

namespace ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities
{
    /// <summary>
    /// The product's areas whose first use is recorded.
    /// </summary>
    public enum Capability
    {
        CodeAnalysis,
        Formatting,
        Onboarding,
        ResultsGrid
    }

    public interface ICapabilityUsagePersister
    {
        void RecordUsage(Capability capability);
    }

    /// <summary>
    /// Keeps, for this session, which capabilities have been used; each first use is logged.
    /// Nothing is sent anywhere.
    /// </summary>
    public class CapabilityUsagePersister : ICapabilityUsagePersister
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(CapabilityUsagePersister));

        private readonly HashSet<Capability> _used = new HashSet<Capability>();

        public void RecordUsage(Capability capability)
        {
            lock (_used)
            {
                if (_used.Add(capability)) s_Log.Info("Capability used: " + capability);
            }
        }
    }
}
