// Stand-in for the maker's update web service (check.asmx, SOAP) and download site, which can't
// be had here. It answers the update client's CheckForUpdates and SetIgnore calls from a data file
// of products and versions, offering each product version newer than the one asked about, and
// serves the installer files that the data file names (with byte ranges, so downloads resume).
//
// Data file: <Products><Product name="…" version="2.1.0.0" updateName="…" summary="…"
//   details="http://…" installer="path/to/file" supportContract="true" channel="" id="1"/></Products>
// details is the release notes' address, handed on as it is: the client reads it as an absolute URI
// (plain text there ends its check in "Invalid URI").
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace UpdateServer
{
    public sealed class UpdateServerHost : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://www.zalrilio.com/webservices/";

        private readonly string m_DataFile;
        private readonly string m_Prefix;
        private readonly HttpListener m_Listener = new HttpListener();
        private Thread m_Thread;

        public UpdateServerHost(string dataFile, int port)
        {
            m_DataFile = Path.GetFullPath(dataFile);
            m_Prefix = "http://localhost:" + port.ToString(CultureInfo.InvariantCulture) + "/";
            m_Listener.Prefixes.Add(m_Prefix);
        }

        /// <summary>The address to give the update client (its UpdateUrl setting).</summary>
        public string CheckUrl => m_Prefix + "check.asmx";

        public void Start()
        {
            m_Listener.Start();
            m_Thread = new Thread(Serve) { IsBackground = true };
            m_Thread.Start();
        }

        public void Dispose()
        {
            m_Listener.Close();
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
                catch (Exception)
                {
                    return;
                }
                try
                {
                    if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.EndsWith("/check.asmx", StringComparison.OrdinalIgnoreCase))
                        AnswerSoap(context);
                    else if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath.StartsWith("/download/", StringComparison.Ordinal))
                        ServeInstaller(context, context.Request.Url.AbsolutePath.Substring("/download/".Length));
                    else
                        context.Response.StatusCode = 404;
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private XElement[] Products()
        {
            return XDocument.Load(m_DataFile).Root.Elements("Product").ToArray();
        }

        private string InstallerPath(XElement product)
        {
            return Path.Combine(Path.GetDirectoryName(m_DataFile), (string)product.Attribute("installer"));
        }

        private void AnswerSoap(HttpListenerContext context)
        {
            XDocument envelope;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                envelope = XDocument.Load(reader);
            var call = envelope.Root.Element(Soap + "Body").Elements().First();
            XElement response;
            if (call.Name == Service + "CheckForUpdates")
            {
                var request = XElement.Parse((string)call.Element(Service + "xmlArgument"));
                Console.WriteLine("CheckForUpdates " + request);
                var product = (string)request.Attribute("product");
                var installed = new Version((string)request.Attribute("version"));
                var updates = new XElement("Updates",
                    from p in Products()
                    where string.Equals((string)p.Attribute("name"), product, StringComparison.OrdinalIgnoreCase)
                          && new Version((string)p.Attribute("version")) > installed
                    select new XElement("Update",
                        new XAttribute("application", (string)p.Attribute("name")),
                        new XAttribute("name", (string)p.Attribute("updateName") ?? (string)p.Attribute("name") + " " + (string)p.Attribute("version")),
                        new XAttribute("version", (string)p.Attribute("version")),
                        new XAttribute("details", (string)p.Attribute("details") ?? string.Empty),
                        new XAttribute("download", p.Attribute("installer") == null ? string.Empty : m_Prefix + "download/" + (string)p.Attribute("id")),
                        new XAttribute("size", p.Attribute("installer") == null ? 0 : new FileInfo(InstallerPath(p)).Length),
                        new XAttribute("summary", (string)p.Attribute("summary") ?? string.Empty),
                        new XAttribute("channel", (string)p.Attribute("channel") ?? string.Empty),
                        new XAttribute("id", (string)p.Attribute("id") ?? "0"),
                        new XAttribute("supportContract", (bool?)p.Attribute("supportContract") ?? true)));
                response = new XElement(Service + "CheckForUpdatesResponse",
                    new XElement(Service + "CheckForUpdatesResult", "true"),
                    new XElement(Service + "xmlResponse", updates.ToString(SaveOptions.DisableFormatting)),
                    new XElement(Service + "errorMessage", string.Empty));
            }
            else if (call.Name == Service + "SetIgnore")
            {
                Console.WriteLine("SetIgnore " + (string)call.Element(Service + "xmlIgnore"));
                response = new XElement(Service + "SetIgnoreResponse",
                    new XElement(Service + "SetIgnoreResult", "true"),
                    new XElement(Service + "errorMessage", string.Empty));
            }
            else
            {
                context.Response.StatusCode = 500;
                return;
            }
            var body = Encoding.UTF8.GetBytes(new XDocument(new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", response))).ToString());
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private void ServeInstaller(HttpListenerContext context, string id)
        {
            var product = Products().FirstOrDefault(p => (string)p.Attribute("id") == id && p.Attribute("installer") != null);
            if (product == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            var path = InstallerPath(product);
            var content = File.ReadAllBytes(path);
            long start = 0;
            var range = context.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes=", StringComparison.Ordinal))
                start = long.Parse(range.Substring(6).Split('-')[0], CultureInfo.InvariantCulture);
            if (start >= content.Length && content.Length > 0)
            {
                context.Response.StatusCode = 416;
                return;
            }
            Console.WriteLine("Download " + path + " from byte " + start);
            if (start > 0)
            {
                context.Response.StatusCode = 206;
                context.Response.Headers["Content-Range"] = string.Format(CultureInfo.InvariantCulture, "bytes {0}-{1}/{2}", start, content.Length - 1, content.Length);
            }
            context.Response.ContentType = "application/octet-stream";
            context.Response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(path));
            context.Response.ContentLength64 = content.Length - start;
            context.Response.OutputStream.Write(content, (int)start, (int)(content.Length - start));
        }
    }
}
