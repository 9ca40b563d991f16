/*
 * Creates and caches one Application Insights telemetry client per product and exposes it through
 * IRGTelemetryClient. The factory maps each supported product to its role name, instrumentation
 * key and endpoint. It builds the client once per process with a freshly generated user id. The
 * client's constructor reads the environment to enable or disable sending and to choose developer
 * mode. It then stamps every item with role, session, user, assembly version and a hashed machine
 * identifier. Events and exceptions are forwarded unchanged, and Flush forces buffered items out.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using ZalriLio.Shared.Utils.Exceptions;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public static class RGTelemetryClientFactory
    {
        /// <summary>
        /// Keeps the client handed out for each product for the rest of the process.
        /// </summary>
        private static readonly ConcurrentDictionary<RGProduct, RGTelemetryClient> s_TelemetryClients =
            new ConcurrentDictionary<RGProduct, RGTelemetryClient>();

        public static IRGTelemetryClient GetTelemetryClient(RGProduct product)
        {
            switch (product)
            {
                case RGProduct.SourceControlForOracle:
                    return GetTelemetryClient(product, "soco", "SOCO-INSTRUMENTATION-KEY", "https://appinsights.vendor.example/soco");

                case RGProduct.OracleCompare:
                    return GetTelemetryClient(product, "oracle-compare", "ORACLE-COMPARE-INSTRUMENTATION-KEY", "https://appinsights.vendor.example/oracle-compare");

                default:
                    // Any product other than the two above is rejected.
                    throw new ArgumentOutOfRangeException(nameof(product), product, null);
            }
        }

        private static IRGTelemetryClient GetTelemetryClient(RGProduct product, string productId, string instrumentationKey, string endpointAddress)
        {
            // Two threads can race and each build a client. GetOrAdd keeps the first, and the loser
            // returns that cached client, so the user id stays the same.
            if (!s_TelemetryClients.TryGetValue(product, out var client))
            {
                client = new RGTelemetryClient(RGEnvironment.Instance, endpointAddress, instrumentationKey,
                    productId, Guid.NewGuid().ToString());
                client = s_TelemetryClients.GetOrAdd(product, client);
            }
            return client;
        }
    }

    public class RGTelemetryClient : IRGTelemetryClient
    {
        internal readonly TelemetryClient m_Client;
        private readonly IRGEnvironment m_RGEnvironment;

        internal RGTelemetryClient(
            IRGEnvironment rGEnvironment,
            string endpointAddress,
            string instrumentationKey,
            string usageProductId,
            string nonIdentifyingUserId)
        {
            var telemetryConfiguration = TelemetryConfiguration.CreateDefault();
            // Only the key goes into the connection string; the endpoint is set on the channel
            // below.
            telemetryConfiguration.ConnectionString = "InstrumentationKey=" + instrumentationKey;
            // Telemetry is configured off when the disable variable is present, so Track calls
            // still run but nothing is sent.
            telemetryConfiguration.DisableTelemetry = !rGEnvironment.IsTelemetryEnabled;
            telemetryConfiguration.TelemetryChannel.DeveloperMode = rGEnvironment.IsInZalriLioDomain ||
                                                                    rGEnvironment.IsDebugBuild;
            telemetryConfiguration.TelemetryChannel.EndpointAddress = endpointAddress;
            m_Client = new TelemetryClient(telemetryConfiguration);
            // Must be assigned before GetHashedMachineName runs below, because that method reads
            // m_RGEnvironment.
            m_RGEnvironment = rGEnvironment;

            m_Client.Context.Cloud.RoleName = usageProductId;
            // Each client gets a new session id, while the user id comes from the caller.
            m_Client.Context.Session.Id = Guid.NewGuid().ToString();
            m_Client.Context.User.Id = nonIdentifyingUserId;
            m_Client.Context.Component.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Computes SHA-512 of the machine name, an underscore and the user id, encoded as
            // Base64, which is always 88 characters for the 64-byte hash. The machine name itself
            // is not sent. Because the factory supplies a new GUID each time, this value changes
            // with each client.
            m_Client.Context.Cloud.RoleInstance = GetHashedMachineName(nonIdentifyingUserId);
        }

        public void TrackEvent(string eventType, IDictionary<string, string> properties)
        {
            m_Client.TrackEvent(eventType, properties);
        }

        public void TrackEvent(string eventType)
        {
            // Sends an empty property set rather than null.
            TrackEvent(eventType, new Dictionary<string, string>());
        }

        public void TrackException(DataCompareException exception, IDictionary<string, string> properties)
        {
            m_Client.TrackException(exception, properties);
        }

        public void TrackException(DataCompareException exception)
        {
            TrackException(exception, new Dictionary<string, string>());
        }

        public void Flush()
        {
            // ReportException calls this right after each exception it tracks.
            m_Client.Flush();
        }

        private string GetHashedMachineName(string nonIdentifyingUserId)
        {
            var hashSource = m_RGEnvironment.MachineName + "_" + nonIdentifyingUserId;
            using (var hash = SHA512.Create())
            {
                return Convert.ToBase64String(hash.ComputeHash(Encoding.UTF8.GetBytes(hashSource)));
            }
        }
    }
}
