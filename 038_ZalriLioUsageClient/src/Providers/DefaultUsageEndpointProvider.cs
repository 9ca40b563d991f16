/*
 * Builds the three service endpoints for product usage, feature usage and the organization API.
 * GetEndpoints first reads an override for each from environment variables and keeps it only if it
 * is a well-formed absolute URI. It then fills every missing endpoint from a fallback set chosen
 * by IsRgMachine: the staging constants when that returns true, otherwise loopback addresses on
 * the local host. The result is packed into Endpoints, which rejects null, so every endpoint in it
 * is set.
 */
using System;
using System.Management;

namespace ZalriLio.Usage.Client.Providers
{
    internal class DefaultUsageEndpointProvider : IUsageEndpointProvider
    {
        private readonly IEnvironmentVariableReader m_EnvironmentVariableReader;

        private const string ProductUsageLive = "https://productusage.vendor.example/v1/usageevents";
        private const string FeatureUsageLive = "https://featureusage.vendor.example/v1/usageevents";
        private const string OrganizationApiLive = "https://organizationapi.vendor.example";

        private const string ProductUsageStaging = "https://productusage.staging.vendor.example/v1/usageevents";
        private const string FeatureUsageStaging = "https://featureusage.staging.vendor.example/v1/usageevents";
        private const string OrganizationApiStaging = "https://organizationapi.staging.vendor.example";

        public DefaultUsageEndpointProvider(IEnvironmentVariableReader environmentVariableReader)
        {
            m_EnvironmentVariableReader = environmentVariableReader ?? throw new ArgumentNullException(nameof(environmentVariableReader));
        }

        public Endpoints GetEndpoints()
        {
            string productUsage = m_EnvironmentVariableReader.GetValue("RGProductUsage");
            string featureUsage = m_EnvironmentVariableReader.GetValue("RGFeatureUsage");
            string organisationApi = m_EnvironmentVariableReader.GetValue("RGOrganizationApi");

            // A value that is set but malformed, such as a relative path, is treated the same as
            // an unset one and falls through to the fallback below.
            Uri productEndpoint = productUsage != null && Uri.IsWellFormedUriString(productUsage, UriKind.Absolute)
                                      ? new Uri(productUsage)
                                      : null;
            Uri featureEndpoint = featureUsage != null && Uri.IsWellFormedUriString(featureUsage, UriKind.Absolute)
                                      ? new Uri(featureUsage)
                                      : null;

            Uri organizationApiEndpoint = organisationApi != null &&
                                          Uri.IsWellFormedUriString(organisationApi, UriKind.Absolute)
                                              ? new Uri(organisationApi)
                                              : null;

            // Overrides win in both branches because the fallback only replaces endpoints that are
            // still null. For example, setting just RGFeatureUsage keeps that value and defaults
            // the other two.
            if (IsRgMachine())
            {
                if (productEndpoint == null)
                {
                    productEndpoint = new Uri(ProductUsageStaging);
                }

                if (featureEndpoint == null)
                {
                    featureEndpoint = new Uri(FeatureUsageStaging);
                }

                if (organizationApiEndpoint == null)
                {
                    organizationApiEndpoint = new Uri(OrganizationApiStaging);
                }
            }
            else
            {
                // Off such machines, unset endpoints point at the loopback host, so nothing is
                // addressed to a remote service unless an override is given.
                if (productEndpoint == null)
                {
                    productEndpoint = new Uri("https://127.0.0.1/v1/usageevents");
                }

                if (featureEndpoint == null)
                {
                    featureEndpoint = new Uri("https://127.0.0.1/v1/usageevents");
                }

                if (organizationApiEndpoint == null)
                {
                    organizationApiEndpoint = new Uri("https://127.0.0.1");
                }
            }

            return new Endpoints(productEndpoint, featureEndpoint, organizationApiEndpoint);
        }

        /// <summary>
        /// True when RGDOMAIN is set to any value, or when USERDOMAIN contains the marker string
        /// compared below; USERDOMAIN is lowercased first, so case does not matter.
        /// </summary>
        private bool IsRgMachine()
        {
            string domain = m_EnvironmentVariableReader.GetValue("USERDOMAIN");

            return m_EnvironmentVariableReader.GetValue("RGDOMAIN") != null ||
                   domain != null && domain.ToLowerInvariant().Contains("zalrilio");
        }
    }

    /// <summary>
    /// Immutable holder for the three endpoints. The constructor throws ArgumentNullException for
    /// any null argument, so consumers can rely on all three properties being set.
    /// </summary>
    internal class Endpoints
    {
        public Uri ProductEndpoint { get; }

        public Uri FeatureEndpoint { get; }

        public Uri OrganizationApiEndpoint { get; }

        public Endpoints(Uri productEndpoint, Uri featureEndpoint, Uri organizationApiEndpoint)
        {
            ProductEndpoint = productEndpoint ?? throw new ArgumentNullException(nameof(productEndpoint));
            FeatureEndpoint = featureEndpoint ?? throw new ArgumentNullException(nameof(featureEndpoint));
            OrganizationApiEndpoint =
                organizationApiEndpoint ?? throw new ArgumentNullException(nameof(organizationApiEndpoint));
        }
    }
}
