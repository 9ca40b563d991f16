using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Client.Interfaces.UpdateServer;
using ZalriLio.Update.Client.SoapUpdateServer;

namespace ZalriLio.Update.Client.UpdateServer
{
    using Version = System.Version;

    /// <summary>
    /// Asks the update web service (check.asmx) for the updates of one product and version. The
    /// request and the answer are XML documents passed as strings:
    /// &lt;UpdateCheck product version serial machineId userId automatic test channel/&gt; and
    /// &lt;Updates&gt;&lt;Update application name version details download size summary channel
    /// id supportContract/&gt;…&lt;/Updates&gt;. Updates hidden until a later time are left out.
    /// </summary>
    internal sealed class UpdateServer : IUpdateServer
    {
        private readonly string m_ProductName;
        private readonly Version m_Version;
        private readonly IUpdateSettings m_Settings;
        private readonly IUpdateLogger m_UpdateLogger;

        public UpdateServer(string productName, Version version, IUpdateSettings settings, IUpdateLogger updateLogger)
        {
            m_ProductName = productName;
            m_Version = version;
            m_Settings = settings;
            m_UpdateLogger = updateLogger;
        }

        public IEnumerable<IUpdate> CheckForUpdates(string serialNumber, bool automatic)
        {
            var request = new XElement("UpdateCheck",
                new XAttribute("product", m_ProductName),
                new XAttribute("version", m_Version.ToString()),
                new XAttribute("serial", serialNumber ?? string.Empty),
                new XAttribute("machineId", m_Settings.MachineId ?? string.Empty),
                new XAttribute("userId", m_Settings.UserId ?? string.Empty),
                new XAttribute("automatic", automatic),
                new XAttribute("test", m_Settings.TestMode),
                new XAttribute("channel", m_Settings.ChannelName ?? string.Empty));

            string xmlResponse, errorMessage;
            using (var check = new Check())
            {
                if (!string.IsNullOrEmpty(m_Settings.UpdateUrl))
                    check.Url = m_Settings.UpdateUrl;
                m_UpdateLogger.LogInfo("Checking for updates at " + check.Url + ": " + request);
                if (!check.CheckForUpdates(request.ToString(SaveOptions.DisableFormatting), out xmlResponse, out errorMessage))
                    throw new ApplicationException(errorMessage);
            }

            var updates = new List<IUpdate>();
            if (string.IsNullOrEmpty(xmlResponse))
                return updates;
            foreach (var element in XElement.Parse(xmlResponse).Elements("Update"))
            {
                var update = new Update(
                    (string)element.Attribute("application"),
                    (string)element.Attribute("name"),
                    new Version((string)element.Attribute("version")),
                    ToUri((string)element.Attribute("details")),
                    ToUri((string)element.Attribute("download")),
                    long.Parse((string)element.Attribute("size") ?? "0", CultureInfo.InvariantCulture),
                    (string)element.Attribute("summary") ?? string.Empty,
                    (string)element.Attribute("channel"),
                    long.Parse((string)element.Attribute("id") ?? "0", CultureInfo.InvariantCulture),
                    (bool?)element.Attribute("supportContract") ?? false);
                if (m_Settings.GetUpdateVisibility(update.ApplicationName, update.Version) > DateTime.Now)
                    m_UpdateLogger.LogInfo("Update hidden for now: " + update);
                else
                    updates.Add(update);
            }
            updates.Sort();
            return updates;
        }

        private static Uri ToUri(string address)
        {
            return string.IsNullOrEmpty(address) ? null : new Uri(address);
        }
    }
}
