// Stands in for the licensing activation web service (the licence server the client's SOAP proxy
// calls for activation, deactivation and remaining activations). It is a plain local listener
// that refuses every request with a SOAP fault; it never activates, deactivates or counts
// anything. Its address comes from a setting (the LICENCE_SERVER_URL environment variable or the
// first argument), never from a fixed address.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenceServerStandIn
{
    public sealed class RefusingLicenceServer : IDisposable
    {
        public const string SettingName = "LICENCE_SERVER_URL";

        public const string RefusalMessage = "The licence server refused the request.";

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Thread m_Thread;
        private int m_Requests;

        /// <param name="prefix">The address to listen on, such as the value of the LICENCE_SERVER_URL setting.</param>
        public RefusingLicenceServer(string prefix)
        {
            if (string.IsNullOrEmpty(prefix))
                throw new ArgumentException("No address is set for the licence server stand-in: set " + SettingName + ".", "prefix");
            Address = prefix.EndsWith("/") ? prefix : prefix + "/";
            m_Listener.Prefixes.Add(Address);
            m_Listener.Start();
            m_Thread = new Thread(Serve) { IsBackground = true, Name = "Licence server stand-in" };
            m_Thread.Start();
        }

        public string Address { get; private set; }

        /// <summary>How many requests have been refused so far.</summary>
        public int RequestsRefused
        {
            get { return m_Requests; }
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                Refuse(context);
            }
        }

        private void Refuse(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream))
                reader.ReadToEnd();
            Interlocked.Increment(ref m_Requests);

            string body =
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                "<soap:Body><soap:Fault><faultcode>soap:Server</faultcode>" +
                "<faultstring>" + RefusalMessage + "</faultstring>" +
                "</soap:Fault></soap:Body></soap:Envelope>";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = 500;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            if (m_Listener.IsListening)
                m_Listener.Stop();
            m_Listener.Close();
        }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable(RefusingLicenceServer.SettingName);
            if (string.IsNullOrEmpty(prefix))
            {
                Console.Error.WriteLine("Set " + RefusingLicenceServer.SettingName + " (or pass the address as the first argument), for example http://localhost:8731/activation/");
                return 2;
            }
            using (var server = new RefusingLicenceServer(prefix))
            {
                Console.WriteLine("Licence server stand-in refusing every request at " + server.Address + "; press Enter to stop.");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
