using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;

namespace ZalriLio.SQLPrompt.UsageReporting.UsageData
{
    /// <summary>
    /// Records the add-in's feature and product usage. Nothing leaves this machine: each event
    /// is written to the log and kept in <see cref="UsageReportingService.Recorded"/>.
    /// </summary>
    public interface IUsageReporter
    {
        void ReportFeatureUsage(string featureName, params PayloadItem[] payload);

        void ReportFeatureUsage(FeatureUsageEventType eventType);

        void ReportProductUsage(ProductUsageEventType eventType);

        void ReportLicenseInfo(IDictionary<string, object> identifiableInformation, IDictionary<string, object> nonIdentifiableInformation);
    }

    /// <summary>
    /// One name/value pair sent with a feature-usage event.
    /// </summary>
    public class PayloadItem
    {
        public PayloadItem(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }

        public override string ToString() => Name + "=" + Value;
    }

    /// <summary>
    /// Product-usage events: which of the product's main actions was used.
    /// </summary>
    public enum ProductUsageEventType
    {
        CodeAnalysisAction,
        DatabaseRefactoring,
        FormattingInvoked,
        ResultsGridAction,
        ScriptRefactoring
    }

    public static class UsageReportingService
    {
        private static readonly IUsageReporter s_Reporter = new LocalUsageReporter();

        private static readonly List<string> s_Recorded = new List<string>();

        /// <summary>
        /// The events recorded in this session, newest last, as "name key=value ...".
        /// </summary>
        public static IList<string> Recorded
        {
            get { lock (s_Recorded) return s_Recorded.ToList(); }
        }

        /// <param name="isForBackgroundMode">kept for the callers' form; all events go to the same local record</param>
        public static IUsageReporter GetUsageReporter(bool isForBackgroundMode = false) => s_Reporter;

        private class LocalUsageReporter : IUsageReporter
        {
            private static readonly ILog s_Log = LogManager.GetLogger(typeof(UsageReportingService));

            private static void Record(string name, IEnumerable<string> payload)
            {
                var line = string.Join(" ", new[] { name }.Concat(payload));
                lock (s_Recorded) s_Recorded.Add(line);
                s_Log.Debug("Usage: " + line);
            }

            public void ReportFeatureUsage(string featureName, params PayloadItem[] payload)
            {
                Record(featureName, (payload ?? new PayloadItem[0]).Select(p => p.ToString()));
            }

            public void ReportFeatureUsage(FeatureUsageEventType eventType)
            {
                if (eventType == null) return;
                Record(eventType.EventType, eventType.Payload.Select(p => p.Key + "=" + p.Value));
            }

            public void ReportProductUsage(ProductUsageEventType eventType)
            {
                Record("product." + eventType, new string[0]);
            }

            public void ReportLicenseInfo(IDictionary<string, object> identifiableInformation, IDictionary<string, object> nonIdentifiableInformation)
            {
                // Only the non-identifying part is recorded.
                Record("licence.state", (nonIdentifiableInformation ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value));
            }
        }
    }
}

namespace ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage
{
    public interface IFeatureReportingPayload
    {
        IDictionary<string, object> ToDictionary();
    }

    /// <summary>
    /// A named feature-usage event and the values sent with it.
    /// </summary>
    public class FeatureUsageEventType
    {
        public FeatureUsageEventType(string eventType, IDictionary<string, object> payload = null)
        {
            EventType = eventType;
            Payload = payload ?? new Dictionary<string, object>();
        }

        public string EventType { get; }

        public IDictionary<string, object> Payload { get; }
    }

    public static class FeatureUsageEventTypeFactory
    {
        public static FeatureUsageEventType CodeAnalysisListOfIssuesHighlightIssue(IDictionary<string, object> data) =>
            new FeatureUsageEventType("codeanalysis.listofissues.highlight", data);

        public static FeatureUsageEventType CodeAnalysisListOfIssuesGrouping(IFeatureReportingPayload payload) =>
            new FeatureUsageEventType("codeanalysis.listofissues.grouping", payload.ToDictionary());

        public static FeatureUsageEventType CodeAnalysisListOfIssuesSorting(IFeatureReportingPayload payload) =>
            new FeatureUsageEventType("codeanalysis.listofissues.sorting", payload.ToDictionary());

        public static FeatureUsageEventType FindInvalidObjectsInvoked() => new FeatureUsageEventType("findinvalidobjects.invoked");

        public static FeatureUsageEventType OnboardingWindowClosed(string pageName) =>
            new FeatureUsageEventType("onboarding.closed", new Dictionary<string, object> { { "page", pageName } });

        public static FeatureUsageEventType TrialStatus(IDictionary<string, object> data) => new FeatureUsageEventType("trial.status", data);

        public static FeatureUsageEventType SuggestionsEnabled(SuggestionsEnabledPayload payload) =>
            new FeatureUsageEventType("suggestions.enabled", payload.ToDictionary());

        public static FeatureUsageEventType WelcomeWindowOpened() => new FeatureUsageEventType("welcomewindow.opened");
    }

    /// <summary>
    /// Where suggestions were switched on from.
    /// </summary>
    public sealed class SuggestionsEnabledPayload : IFeatureReportingPayload
    {
        public enum SuggestionContext
        {
            Menu,
            RenameMenuItem
        }

        private readonly SuggestionContext _context;

        public SuggestionsEnabledPayload(SuggestionContext context)
        {
            _context = context;
        }

        public IDictionary<string, object> ToDictionary() => new Dictionary<string, object> { { "context", _context.ToString() } };
    }
}
