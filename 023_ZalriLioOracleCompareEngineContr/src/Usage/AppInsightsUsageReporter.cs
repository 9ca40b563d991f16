/*
 * Implements IFur over a telemetry client and a usage session. Feature events and exceptions go to
 * the telemetry client, and product usage goes to the session. Constructing a reporter sends a
 * "session.started" event at once, carrying .NET and operating system details read from the
 * environment. Exceptions are reported only when both the environment's domain flag and its debug
 * flag are false, and only as a rebuilt DataCompareException.
 */
using System;
using System.Collections.Generic;
using Microsoft.ApplicationInsights.Channel;
using ZalriLio.Shared.Utils.Exceptions;
using ZalriLio.Usage.Client;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public sealed class AppInsightsUsageReporter : IFur
    {
        private readonly IRGTelemetryClient m_AppInsightsClient;
        private readonly IRGEnvironment m_RGEnvironment;
        private readonly IUsageSession m_UsageSession;

        public string NonIdentifyingUserId { get; }

        public AppInsightsUsageReporter(IUsageSession usageSession, IRGTelemetryClient telemetryClient, IRGEnvironment rGEnvironment, string nonIdentifyingUserId)
        {
            m_UsageSession = usageSession;
            m_AppInsightsClient = telemetryClient;
            m_RGEnvironment = rGEnvironment;

            NonIdentifyingUserId = nonIdentifyingUserId;

            // Runs inside the constructor, so the client and environment must already be set. The
            // payload builder never throws; on failure it falls back to a single error entry.
            m_AppInsightsClient.TrackEvent("session.started", GetSessionStartedPayload().ToDictionary());
        }

        public void ReportFeatureUsage(FeatureUsageEventType eventType, FurPayload payload)
        {
            // A null payload sends the event with a null property dictionary.
            m_AppInsightsClient.TrackEvent(eventType.EventType, payload?.ToDictionary());
        }

        public void ReportProductUsage(ProductUsageEventType eventType)
        {
            m_UsageSession.ReportProductUsage(eventType.EventType);
        }

        public void ReportException(Exception exception, Dictionary<string, string> properties)
        {
            // Nothing is sent when the environment's domain flag or debug flag is set.
            if (m_RGEnvironment.IsInZalriLioDomain || m_RGEnvironment.IsDebugBuild) return;

            // Any other exception type is dropped without being sent.
            var dataCompareException = exception as DataCompareException;
            if (dataCompareException == null) return;

            // A new exception is built from only the safe part of the sensitive message, so the
            // original stack trace and inner exceptions are not sent. Flush then pushes it out
            // right away.
            var safeDataCompareException = new DataCompareException(dataCompareException.SensitiveMessage?.SafeString);
            m_AppInsightsClient.TrackException(safeDataCompareException, properties);
            m_AppInsightsClient.Flush();
        }

        private FurPayload GetDotnetVersions()
        {
            var dotNetVersions = new FurPayload();
            foreach (var dotNetVersion in m_RGEnvironment.InstalledDotNetVersions)
            {
                var version = dotNetVersion.Value;
                // Lower-cases the framework name and strips "microsoft."; for example,
                // "Microsoft.NETCore.App" becomes "netcore.app".
                var platformName = dotNetVersion.Key.ToLowerInvariant().Replace("microsoft.", string.Empty);

                // Two entries producing the same key make FurPayload.Add throw, and
                // GetSessionStartedPayload catches that.
                dotNetVersions.Add($"{version}.{platformName}", version);
            }

            return dotNetVersions;
        }

        private FurPayload GetSessionStartedPayload()
        {
            try
            {
                return new FurPayload
                {
                    {"software.dotNet.core", GetDotnetVersions()},
                    {"software.operatingSystem.name", m_RGEnvironment.OSDescription}
                };
            }
            catch (Exception ex)
            {
                // Any failure while reading the environment, including directory enumeration, is
                // reduced to the exception's type name here.
                return new FurPayload
                {
                    {"error", "Failed to get OS and .Net details while starting a session. " + ex.GetType().FullName}
                };
            }
        }
    }
}
