/*
 * Registers a SQL Server instance as a hosted storage client. RegisterClient builds a POST to
 * api/clients under the base URI with Basic credentials and a form-encoded instance name, then
 * reads clientIdentifier and clientSecret from the JSON reply. The header is added before
 * SetRequestBody because HttpWebRequest refuses header changes once the request stream has been
 * opened.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
    public class RegistrationClient
    {
        public static ClientRegistrationResponse RegisterClient(string baseUri, string username, string password, string fullInstanceName, string instanceName)
        {
            // This is relative resolution: a base path ending in "/v1" resolves to "/api/clients",
            // while one ending in "/v1/" resolves to "/v1/api/clients".
            var registrationEndpoint = new Uri(new Uri(baseUri), "api/clients");

            Logging.LogInformation("Register an instance as a SQL Backup Pro Hosted Storage client.");

            var webRequest = CreateWebRequest(registrationEndpoint);
            AddAuthenticationHeader(webRequest, username, password);
            SetRequestBody(webRequest, fullInstanceName, instanceName);

            return GetResponse(webRequest);
        }

        private static ClientRegistrationResponse GetResponse(HttpWebRequest webRequest)
        {
            // A non-success status makes GetResponse throw WebException; keys missing from the
            // body leave the matching property null.
            using (var streamReader = new StreamReader(((HttpWebResponse)webRequest.GetResponse()).GetResponseStream(), Encoding.UTF8, false))
            {
                var json = streamReader.ReadToEnd();
                var clientId = HostedStorageUtils.GetStringFromJson(json, "clientIdentifier");
                var clientSecret = HostedStorageUtils.GetStringFromJson(json, "clientSecret");
                return new ClientRegistrationResponse { ClientId = clientId, ClientSecret = clientSecret };
            }
        }

        private static HttpWebRequest CreateWebRequest(Uri registrationEndpoint)
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(registrationEndpoint);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.Accept = "application/json";

            return webRequest;
        }

        private static void AddAuthenticationHeader(HttpWebRequest webRequest, string username, string password)
        {
            var encodedCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
            webRequest.Headers.Add("Authorization", "Basic " + encodedCredentials);
        }

        private static void SetRequestBody(HttpWebRequest webRequest, string fullInstanceName, string instanceName)
        {
            var serverName = fullInstanceName;
            // A default instance is sent as the server name plus "\(LOCAL)", e.g. "SRV" becomes
            // "SRV\(LOCAL)", and is then escaped, so the backslash goes out as %5C.
            if (string.IsNullOrEmpty(instanceName))
            {
                serverName = serverName + @"\" + "(LOCAL)";
            }

            var postData = "instanceName=" + Uri.EscapeDataString(serverName);

            var requestBuffer = System.Text.Encoding.UTF8.GetBytes(postData);
            // The length is the UTF-8 byte count and must be set before the request stream is
            // opened.
            webRequest.ContentLength = requestBuffer.Length;

            using (var stream = webRequest.GetRequestStream())
            {
                stream.Write(requestBuffer, 0, requestBuffer.Length);
            }
        }
    }
}
