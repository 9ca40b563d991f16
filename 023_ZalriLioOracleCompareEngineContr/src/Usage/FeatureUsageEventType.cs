/*
 * Defines named feature-usage event kinds as static instances. Each wraps the event name string
 * that AppInsightsUsageReporter.ReportFeatureUsage sends to telemetry as the event name. The set
 * covers a refresh timing event, the deployment script lifecycle (created, opened, copied, saved,
 * executed and two failure events) and the handling of unexpected exceptions. The public
 * constructor lets callers create other kinds. The type defines no equality, so two instances with
 * the same name are distinct objects that send identical events.
 */
namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public class FeatureUsageEventType
    {
        public static FeatureUsageEventType RefreshTiming = new FeatureUsageEventType("refresh.timing");

        public static readonly FeatureUsageEventType DeploymentScriptCreated = new FeatureUsageEventType("database.deployment.script.created");
        public static readonly FeatureUsageEventType DeploymentScriptCreationFailed = new FeatureUsageEventType("database.deployment.script.creation.failed");
        public static readonly FeatureUsageEventType DeploymentScriptExecuted = new FeatureUsageEventType("database.deployment.script.executed");
        public static readonly FeatureUsageEventType DeploymentScriptExecutionFailed = new FeatureUsageEventType("database.deployment.script.execution.failed");
        public static readonly FeatureUsageEventType DeploymentScriptOpened = new FeatureUsageEventType("database.deployment.script.opened");
        public static readonly FeatureUsageEventType DeploymentScriptCopied = new FeatureUsageEventType("database.deployment.script.copied");
        public static readonly FeatureUsageEventType DeploymentScriptSaved = new FeatureUsageEventType("database.deployment.script.saved");

        public static readonly FeatureUsageEventType AddUnexpectedExceptionHandlerFailed = new FeatureUsageEventType("exception.unexpected.add-handler-failed");
        public static readonly FeatureUsageEventType UnexpectedExceptionDetected = new FeatureUsageEventType("exception.unexpected.detected");
        public static readonly FeatureUsageEventType UnexpectedExceptionReported = new FeatureUsageEventType("exception.unexpected.reported");
        public static readonly FeatureUsageEventType UnexpectedExceptionReportingFailed = new FeatureUsageEventType("exception.unexpected.reporting-failed");

        public FeatureUsageEventType(string eventType)
        {
            EventType = eventType;
        }

        /// <summary>
        /// The only state of an instance, fixed at construction.
        /// </summary>
        public string EventType { get; }
    }
}
