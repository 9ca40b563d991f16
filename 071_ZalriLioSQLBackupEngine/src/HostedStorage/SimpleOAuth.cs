/*
 * Gets a hosted storage token by OAuth password grant: a form-encoded POST to OAuth/Token under
 * the base URI, carrying the registered client's identifier and secret, the user's credentials and
 * an optional scope. It returns the refresh_token string from the JSON reply and throws
 * OAuthException when none is found.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
    public class SimpleOAuth
    {
        public static string GetOAuthToken(string baseUri, ClientRegistrationResponse clientReg, string username, string password, string scope)
        {
            // Throws ArgumentException when baseUri is null or empty.
            var uri = HostedStorageUtils.CombineUriPaths(baseUri, "OAuth/Token");

            Logging.LogInformation("Getting authorisation token for SQL Backup Pro Hosted Storage.");

            var stringBuilder = new StringBuilder();

            stringBuilder.Append("grant_type=password");
            // Each value is percent-escaped; Uri.EscapeDataString throws on null, so clientReg
            // must have both fields set.
            stringBuilder.Append("&client_id=" + Uri.EscapeDataString(clientReg.ClientId));
            stringBuilder.Append("&client_secret=" + Uri.EscapeDataString(clientReg.ClientSecret));
            stringBuilder.Append("&username=" + Uri.EscapeDataString(username));
            stringBuilder.Append("&password=" + Uri.EscapeDataString(password));

            // The scope parameter is left out entirely when null or empty.
            if (string.IsNullOrEmpty(scope) == false)
            {
                stringBuilder.Append("&scope=" + Uri.EscapeDataString(scope));
            }

            var webrequest = (HttpWebRequest)WebRequest.Create(uri);
            webrequest.Method = "POST";
            webrequest.ContentType = "application/x-www-form-urlencoded";

            var requestBuffer = Encoding.UTF8.GetBytes(stringBuilder.ToString());
            webrequest.ContentLength = requestBuffer.Length;

            using (var stream = webrequest.GetRequestStream())
            {
                stream.Write(requestBuffer, 0, requestBuffer.Length);
            }

            string token;
            // A non-success HTTP status throws WebException here, before the token check is
            // reached.
            using (var streamReader = new StreamReader(((HttpWebResponse)webrequest.GetResponse()).GetResponseStream(), Encoding.UTF8, false))
            {
                token = HostedStorageUtils.GetStringFromJson(streamReader.ReadToEnd(), "refresh_token");
            }

            if (string.IsNullOrEmpty(token) == false)
            {
                Logging.LogInformation("Token received.");
                return token;
            }

            throw new OAuthException("API Error. Contact ZalriLio Support.");
        }

        public class OAuthException : Exception
        {
            public OAuthException(string message) : base(message)
            {
            }

            public OAuthException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }
    }
}
