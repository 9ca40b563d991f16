using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Usage.Client.DefaultProviders;
using ZalriLio.Usage.Client.Payload;
using ZalriLio.Usage.Client.Providers;
using ZalriLio.Usage.Client.Providers.FileProperties;
using ZalriLio.Usage.Client.Providers.Registry;
using ZalriLio.Usage.Client.Session;
using ZalriLio.Usage.Client.UsageApiClient;
using ZalriLio.Usage.Client.UsageApiClient.HttpClient;
using ZalriLio.Usage.Client.UsageApiClient.Serializers;

namespace ZalriLio.Usage.Client
{
    /// <summary>
    /// Starts usage sessions of one product. Each stream (product usage, feature usage) sends only
    /// when opted in: by environment variable, then the usage config file, then the registry;
    /// with no choice stored anywhere nothing is sent. Endpoints come from the endpoint provider.
    /// </summary>
    public sealed class UsageSessionFactory
    {
        private static readonly string s_ConfigFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalriLio", "Usage", "usage.config.json");

        private readonly string m_ProductId;
        private readonly Version m_ProductVersion;
        private readonly IUsageLogger m_Logger;
        private readonly IUsageEnabledProvider m_UsageEnabledProvider;
        private readonly IUsageEndpointProvider m_UsageEndpointProvider;
        private readonly RegistryUsageEnabledProvider m_RegistryUsageEnabledProvider;

        public UsageSessionFactory(string productId, Version productVersion, IUsageLogger logger)
        {
            m_ProductId = productId ?? throw new ArgumentNullException(nameof(productId));
            m_ProductVersion = productVersion ?? throw new ArgumentNullException(nameof(productVersion));
            m_Logger = logger ?? throw new ArgumentNullException(nameof(logger));

            var environmentVariableReader = new EnvironmentVariableReader(logger);
            var registryProvider = new DefaultRegistryProvider();
            m_RegistryUsageEnabledProvider = new RegistryUsageEnabledProvider(registryProvider, logger);
            m_UsageEnabledProvider = new CompositeUsageEnabledProvider(
                new EnvironmentUsageEnabledProvider(environmentVariableReader),
                new ConfigFileUsageEnabledProvider(new ConfigFileHandler(s_ConfigFilePath)),
                m_RegistryUsageEnabledProvider);
            m_UsageEndpointProvider = new DefaultUsageEndpointProvider(environmentVariableReader);
            UserIdProvider = new DefaultUserIdProvider(registryProvider, logger);
        }

        /// <summary>
        /// How long disposing a session waits for its pending events.
        /// </summary>
        public TimeSpan DisposalTimeOut { get; set; } = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The user's stored opt-in, read and written in the registry.
        /// </summary>
        public IUsageOptOutProvider UsageOptOutProvider => m_RegistryUsageEnabledProvider;

        public IUserIdProvider UserIdProvider { get; }

        /// <summary>
        /// Starts a session whose events carry the given headers (null for none) besides the
        /// standard ones. The first event of each enabled stream is "session.started", with the
        /// environment data gathered on a background thread.
        /// </summary>
        public IDisposableUsageSession StartUsageSession(IDictionary<string, string> additionalHeaders)
        {
            var sessionUuid = Guid.NewGuid();
            bool productUsageEnabled = m_UsageEnabledProvider.ProductUsageEnabled ?? false;
            bool featureUsageEnabled = m_UsageEnabledProvider.FeatureUsageEnabled ?? false;
            m_Logger.LogUsageEnabledForStream("product usage", productUsageEnabled);
            m_Logger.LogUsageEnabledForStream("feature usage", featureUsageEnabled);

            Endpoints endpoints = productUsageEnabled || featureUsageEnabled ? m_UsageEndpointProvider.GetEndpoints() : null;
            var sessionStarted = new PayloadDataSourceFactory().CreateDataSource(DataSourceType.SessionStarted, m_Logger.LogEnvironmentDataCollectionError);

            var productHeaders = new Dictionary<string, string>(additionalHeaders ?? new Dictionary<string, string>());
            var featureHeaders = new Dictionary<string, string>(additionalHeaders ?? new Dictionary<string, string>());
            AddUserId(productHeaders, () => UserIdProvider.IdentifyingUserId);
            AddUserId(featureHeaders, () => UserIdProvider.NonIdentifyingUserId);

            // The product stream carries the detailed environment data, the feature stream only
            // its summary.
            IUsageApiClient productClient = productUsageEnabled
                ? CreateApiClient(endpoints.ProductEndpoint, sessionUuid, () => GetPayload(sessionStarted)?.Detailed)
                : new NullUsageApiClient();
            IUsageApiClient featureClient = featureUsageEnabled
                ? CreateApiClient(endpoints.FeatureEndpoint, sessionUuid, () => GetPayload(sessionStarted)?.Summary)
                : new NullUsageApiClient();

            return new UsageSession(productClient, featureClient, productHeaders, featureHeaders, DisposalTimeOut, m_Logger);
        }

        private void AddUserId(IDictionary<string, string> headers, Func<string> getUserId)
        {
            string userId = getUserId();
            if (userId != null)
            {
                headers[CommonHeaderNames.UsageUserId] = userId;
            }
        }

        private IUsageApiClient CreateApiClient(Uri endpoint, Guid sessionUuid, Func<object> getSessionStartedPayload)
        {
            var httpClient = new SimpleHttpClient(endpoint, m_ProductId, m_ProductVersion, false, true);
            IUsageApiClient client = new RetryingUsageApiClient(new UsageEventJsonSerializer(), m_Logger, httpClient);
            client = new StandardHeadersApiClient(m_ProductId, m_ProductVersion, client, sessionUuid);
            client = new SessionStartedUsageApiClient(getSessionStartedPayload, () => DateTime.UtcNow, client);
            return new EventTypeCheckingUsageApiClient(m_Logger, client);
        }

        /// <summary>
        /// Runs on the session-started thread, so a failure is logged and gives no payload rather
        /// than ending the process.
        /// </summary>
        private PayloadData GetPayload(IPayloadDataSource dataSource)
        {
            try
            {
                return dataSource.GetData();
            }
            catch (Exception e)
            {
                m_Logger.LogEnvironmentDataCollectionError(e);
                return null;
            }
        }
    }
}
