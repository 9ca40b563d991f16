using System;
using System.Diagnostics;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.DalbeBex.Engine.Facts;
using ZalriLio.Usage.Client;

namespace FurHelper
{
    /// <summary>
    /// Sends feature usage events, with their payload as a string dictionary, through the usage
    /// session the program started.
    /// </summary>
    public sealed class AppInsightsUsageReporter : IFur
    {
        private readonly IUsageSession m_UsageSession;

        public AppInsightsUsageReporter(IUsageSession usageSession, string nonIdentifyingUserId, string usageProductId)
        {
            m_UsageSession = usageSession;
            NonIdentifyingUserId = nonIdentifyingUserId;
            UsageProductId = usageProductId;
        }

        public string NonIdentifyingUserId { get; }
        public string UsageProductId { get; }

        public void ReportFeatureUsage(FeatureEventType eventType, FurPayload payload)
        {
            m_UsageSession.ReportFeatureUsage(eventType.EventType, payload?.ToDictionary());
        }

        public async Task<T> RunOperationWithFur<T>(FeatureEventType eventType, FeatureEventType failedEventType, Func<Task<ResultWithFurData<T>>> operation)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                var resultWithFurData = await operation();
                var payload = resultWithFurData.FurData ?? new FurPayload();
                payload.Add("duration", stopwatch.ElapsedMilliseconds);
                ReportFeatureUsage(eventType, payload);
                return resultWithFurData.Result;
            }
            catch (Exception exception)
            {
                ReportFeatureUsage(failedEventType, new FurPayload { { "exception-type", exception.GetType().Name } });
                throw;
            }
        }
    }
}
