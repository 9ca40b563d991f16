using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Xunit;
using Zalrilio.Client.Common;
using ZalriLio.Client.ActivationPlugin;
using ZalriLio.Client.ActivationPlugin.Shared;
using ZalriLio.Client.Shims.Common;
using ZalriLio.Usage.Client;

namespace Backend.Tests.Usage
{
    /// <summary>
    /// A program finds the activation client service from the endpoint the registry names
    /// and tries to connect to it; it reads and stores the user's usage consent flag, which the
    /// usage client then reads as the feature usage opt-in. The tests write the machine's client
    /// key and the user's usage key and remove what they wrote.
    /// </summary>
    [Collection("Usage settings")]
    public class ActivationClientTests
    {
        private const string c_ClientKey = @"SOFTWARE\ZalriLio\Client\ActivationPlugin";

        private sealed class Callback : IActivationEndpointCallback
        {
            public void LicenceChanged(ActivationInformation activationInformation)
            {
            }
        }

        private readonly List<string> m_Log = new List<string>();

        private IZalriLioClientLogger NewLogger()
        {
            return new DefaultZalriLioClientLogger(m => m_Log.Add("info " + m), m => m_Log.Add("warn " + m), m => m_Log.Add("error " + m),
                (m, e) => m_Log.Add("warn " + m), (m, e) => m_Log.Add("error " + m));
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static DuplexShimBase<IActivationEndpoint, IActivationEndpointCallback> NewShim(IEndpointFinder finder)
        {
            return new DuplexShimBase<IActivationEndpoint, IActivationEndpointCallback>(new Callback(), finder,
                new DuplexChannelFactoryProvider<IActivationEndpoint, IActivationEndpointCallback>());
        }

        [Fact]
        public void ClientEndpoint_IsFoundInTheRegistry_AndABadOrUnreachableEndpointFails()
        {
            var registry = new MinimalRegistryProvider();
            try
            {
                // Nothing in the registry yet: the finder says so and the shim has no client.
                var finder = new RegistryOnlyEndpointFinder(NewLogger(), registry);
                Assert.Contains("error Client endpoint not specified in registry.", m_Log);
                using (var shim = NewShim(finder))
                {
                    Assert.Equal("FaultException", Assert.ThrowsAny<Exception>(() => shim.UseChannel(channel => channel.GetCurrentLicence())).GetType().Name);
                }

                // The harmless mistake: an endpoint that is no address. The finder now reads the
                // value, and making an address of it fails.
                registry.SetValue(RegistryHive.LocalMachine, c_ClientKey, "Endpoint", "localhost ActivationPlugin");
                using (var shim = NewShim(finder))
                {
                    Assert.Throws<UriFormatException>(() => shim.UseChannel(channel => channel.GetCurrentLicence()));
                }

                // The client's endpoint as its installer writes it; no client listens there, so the
                // shim's probe fails and the call is a fault, not a long WCF time-out.
                string endpoint = $"net.tcp://localhost:{FreePort()}/ActivationPlugin";
                registry.SetValue(RegistryHive.LocalMachine, c_ClientKey, "Endpoint", endpoint);
                Assert.Equal(endpoint, registry.GetWcfEndpoint());
                using (var shim = NewShim(new RegistryOnlyEndpointFinder(NewLogger(), registry)))
                {
                    Assert.Equal("FaultException", Assert.ThrowsAny<Exception>(() => shim.UseChannel(channel => channel.GetCurrentLicence())).GetType().Name);
                }
                Assert.Contains("info Found client endpoint at " + endpoint, m_Log);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(c_ClientKey, false);
            }
        }

        [Fact]
        public void ConsentFlag_IsStoredForTheUser_AndIsTheUsageClientsFeatureOptIn()
        {
            var consent = new FeatureUsageConsentFlagProvider(new MinimalRegistryProvider(), NewLogger());
            var usageOptIn = new UsageSessionFactory("zalrilio-test-product", new Version(1, 0), new DefaultUsageLogger(m => { }, (m, e) => { })).UsageOptOutProvider;
            try
            {
                consent.Set(true);
                Assert.Equal(true, consent.Get());
                Assert.Equal(true, usageOptIn.FeatureUsageEnabled);

                usageOptIn.FeatureUsageEnabled = false;
                Assert.Equal(false, consent.Get());

                // A value neither side recognises counts as no choice.
                new MinimalRegistryProvider().SetValue(RegistryHive.CurrentUser, @"Software\ZalriLio\Usage", "featureUsageEnabled", "perhaps");
                Assert.Null(consent.Get());
                Assert.Null(usageOptIn.FeatureUsageEnabled);
            }
            finally
            {
                usageOptIn.FeatureUsageEnabled = null;
            }
        }
    }
}
