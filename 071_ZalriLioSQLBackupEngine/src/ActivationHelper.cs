/*
 * Fetches licence activation responses from an activation web service and, for clustered servers,
 * works out a host name per cluster node. GetActivationResponse picks the service URL from the
 * registry before calling the service, and turns any error text the service returns into an
 * exception. TransformNodeNameForWMI rewrites the server's instance name for each node in the
 * cluster.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Microsoft.Win32;
using ZalriLio.SQLBackup.Engine.licensing.zalrilio.com;

namespace ZalriLio.SQLBackup.Engine
{
    class ActivationHelper
    {
        private const string BASE_KEY = @"Software\ZalriLio\Licensing";
        private const string ACTIVATION_URL = "http://licensing.vendor.example/Activation.asmx";

        public static string GetActivationResponse(string request)
        {
            string response;
            string error;

            Activation activationService = new Activation();
            activationService.AllowAutoRedirect = true;
            try
            {
                // Opens the key under HKLM read-only. If the key is absent, the proxy keeps
                // whatever Url it already had. If only the value is absent, the ACTIVATION_URL
                // constant is used.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(BASE_KEY, false);
                if (key != null)
                {
                    activationService.Url = (string)key.GetValue("Activation server URL", ACTIVATION_URL);
                    key.Close();
                }
            }
            catch (Exception)
            {
                // Any failure while reading the registry falls back to the built-in URL. That
                // includes an InvalidCastException when the stored value is not a string.
                activationService.Url = ACTIVATION_URL;
            }
            activationService.ActivateLicence(request, out response, out error);

            // A non-empty error text from the service takes precedence over any response and is
            // raised as a SQLBackupEngineException.
            if (!string.IsNullOrEmpty(error))
            {
                throw new SQLBackupEngineException(error);
            }

            return response;
        }

        public static void LicenseClusteredServer(string serialNumber, Server server, string username, string password)
        {
            Dictionary<string, string> requests = new Dictionary<string, string>();
            Dictionary<string, string> responses = new Dictionary<string, string>();

            foreach (string machineName in server.ClusterMachineNames)
            {
                string name = TransformNodeNameForWMI(server, machineName);
                // Requests are keyed by the original cluster machine name, so a repeated name
                // makes Dictionary.Add throw ArgumentException.
                requests.Add(machineName, GetActivationRequestFromRemoteMachine(name, username, password));
            }
        }

        private static string GetActivationRequestFromRemoteMachine(string machineName, string username, string password)
        {
            ConnectionOptions co = new ConnectionOptions();
            co.Username = username;
            co.Password = password;
            
            ManagementScope scope = new ManagementScope(@"\\" + machineName);

            return string.Empty;
        }

        private static string TransformNodeNameForWMI(Server server, string name)
        {
            // Example: ServerName NODEA\INST with MachineName NODEA and node NODEB is cut to NODEA
            // and then replaced to NODEB, which starts with NODEB and is returned. A virtual name
            // such as VSQL\INST stays VSQL, so the bare node name is returned instead.
            string instanceName = server.ConnectionInformation.ServerName;
            string originalOSName = server.MachineName;
            // IndexOf > 0 strips the instance part only when the backslash is not the first
            // character. The Replace below is case-sensitive.
            if (instanceName.IndexOf('\\') > 0)
            {
                instanceName = instanceName.Substring(0, instanceName.IndexOf('\\'));
            }

            instanceName = instanceName.Replace(originalOSName, name);
            if (!instanceName.StartsWith(name))
            {
                return name;
            }
            else
            {
                return instanceName;
            }
        }
    }
}
