using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace ZalriLio.Profiler.Util
{
    /// <summary>
    /// This class is used for serializing and deserializing launch files.
    /// </summary>
    public sealed class LaunchArguments
    {
        /// <summary>
        /// Create a new instance of the <see cref="LaunchArguments" /> class.
        /// </summary>
        public LaunchArguments()
        {
        }

        /// <summary>
        /// Create a new instance of the <see cref="LaunchArguments" /> class.
        /// </summary>
        /// <param name="mimeString">The serialized base64 menu launcher string.</param>
        public LaunchArguments(string mimeString)
        {
            // Both null and "" are rejected with ArgumentNullException, so an empty launch string
            // never reaches the base64 decoder.
            if (string.IsNullOrEmpty(mimeString))
            {
                throw new ArgumentNullException("mimeString");
            }

            // Input must be the exact format GetArgumentString produces: base64 over UTF-8 XML.
            // Bad base64 throws FormatException here and malformed XML throws from Load below.
            var bytes = Convert.FromBase64String(mimeString);
            using (TextReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8))
            {
                // DTDs are prohibited and no resolver is set on either the reader or the document,
                // so a launch string cannot pull in external entities or files.
                using (XmlReader xmlreader = new XmlTextReader(reader) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
                {
                    var doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlreader);

                    // If the root element is not named ANTS, no error is raised and every property
                    // keeps its default.
                    var rootNode = doc["ANTS"];
                    if (rootNode != null)
                    {
                        // Only direct child elements become properties, keyed by element name. A
                        // repeated element name overwrites the earlier one, so the last one wins.
                        foreach (XmlNode node in rootNode.ChildNodes)
                        {
                            var child = node as XmlElement;
                            if (node.NodeType == XmlNodeType.Element && (child != null))
                            {
                                // Values are stored as InnerText strings. Nested markup inside a
                                // child is flattened to its text.
                                m_LaunchProperties[child.Name] = child.InnerText;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the application to be profiled.
        /// </summary>
        /// <value>The type of the application.</value>
        public AppType ApplicationType
        {
            get
            {
                // A missing key and an unrecognised name both give Desktop, so reading never
                // throws for unknown application types.
                if (m_LaunchProperties.ContainsKey("ApplicationType") && m_LaunchProperties["ApplicationType"] != null)
                {
                    switch (m_LaunchProperties["ApplicationType"].ToString())
                    {
                        case "Web":
                            return AppType.Web;
                        case "WebDev":
                            return AppType.WebDev;
                        case "Service":
                            return AppType.Service;
                        case "COMPlus":
                            return AppType.COMPlus;
                        case "Desktop":
                            return AppType.Desktop;
                        default:
                            return AppType.Desktop; // Default value. (In-case other formats override this format.)
                    }
                }

                return AppType.Desktop;
            }
            set
            {
                string appType;

                // These spellings must match the getter's case labels exactly, or a value would
                // not survive a write and read.
                switch (value)
                {
                    case AppType.Web:
                        appType = "Web";
                        break;
                    case AppType.WebDev:
                        appType = "WebDev";
                        break;
                    case AppType.Service:
                        appType = "Service";
                        break;
                    case AppType.COMPlus:
                        appType = "COMPlus";
                        break;
                    case AppType.Desktop:
                        appType = "Desktop";
                        break;
                    default:
                        // Only the five named AppType values can be stored; any other cast integer
                        // is rejected here rather than written out.
                        throw new ArgumentOutOfRangeException("value");
                }

                m_LaunchProperties["ApplicationType"] = appType;
            }
        }


        /// <summary>
        /// Indicates if the LaunchAssistant should display its session config dialog before continuing.
        /// </summary>
        /// <value>True if the LaunchAssistant should show its session config dialog, false otherwise.</value>
        public bool ShowConfigDialog
        {
            get
            {
                string value = null;

                if (m_LaunchProperties.ContainsKey("ShowConfigDialog"))
                {
                    // This assumes a stored entry is never null. A setter that wrote null here
                    // would make ToString throw.
                    value = m_LaunchProperties["ShowConfigDialog"].ToString();
                }

                // Only the exact strings "True" and "False" count. Any other spelling falls
                // through to the per-application default below.
                if (value == "True")
                {
                    return true;
                }

                if (value == "False")
                {
                    return false;
                }

                // With no explicit setting, Web and COM+ launches show the config dialog and all
                // other types do not. Changing ApplicationType can therefore change this result.
                switch (ApplicationType)
                {
                    case AppType.Web:
                    case AppType.COMPlus:
                        return true;
                    default:
                        return false;
                }
            }
            set
            {
                if (value)
                {
                    m_LaunchProperties["ShowConfigDialog"] = "True";
                }
                else
                {
                    m_LaunchProperties["ShowConfigDialog"] = "False";
                }
            }
        }

        /// <summary>
        /// Indicates if method level timings are to be profiled.
        /// </summary>
        /// <value>
        /// True if method level timings should be profiled, false otherwise.
        /// </value>
        public bool MethodLevelTimings
        {
            get
            {
                string value = null;
                if (m_LaunchProperties.ContainsKey("MethodLevelTimings"))
                {
                    value = m_LaunchProperties["MethodLevelTimings"].ToString();
                }
                if (value == "True")
                {
                    return true;
                }
                if (value == "False")
                {
                    return false;
                }
                // Any value other than "True", including a missing key, reads as off.
                return false; //method level timings off by default
            }
            set
            {
                if (value)
                {
                    m_LaunchProperties["MethodLevelTimings"] = "True";
                }
                else
                {
                    m_LaunchProperties["MethodLevelTimings"] = "False";
                }
            }
        }

        /// <summary>
        /// Gets or sets the path of the executable to launch.
        /// </summary>
        public string ApplicationPath
        {
            get
            {
                if (m_LaunchProperties.ContainsKey("ApplicationPath") && (m_LaunchProperties["ApplicationPath"] != null))
                {
                    return m_LaunchProperties["ApplicationPath"].ToString();
                }

                return null;
            }
            set
            {
                // Assigning null keeps the key but drops it from GetArgumentString, so the
                // property reads back as null after a round trip.
                m_LaunchProperties["ApplicationPath"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the working directory of the executable to launch.
        /// </summary>
        public string WorkingDirectory
        {
            get
            {
                if (m_LaunchProperties.ContainsKey("WorkingDirectory") && (m_LaunchProperties["WorkingDirectory"] != null))
                {
                    return m_LaunchProperties["WorkingDirectory"].ToString();
                }

                return null;
            }
            set
            {
                m_LaunchProperties["WorkingDirectory"] = value;
            }
        }

        /// <summary>
        /// Gets or sets any arguments for the executable being launched.
        /// </summary>
        /// <value>The arguments.</value>
        public string Arguments
        {
            get
            {
                if (m_LaunchProperties.ContainsKey("Arguments") && (m_LaunchProperties["Arguments"] != null))
                {
                    return m_LaunchProperties["Arguments"].ToString();
                }
                return null;
            }
            set
            {
                m_LaunchProperties["Arguments"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the service to be profiled.
        /// </summary>
        /// <value>The name of the service.</value>
        public string ServiceName
        {
            get
            {
                if (m_LaunchProperties.ContainsKey("ServiceName") && (m_LaunchProperties["ServiceName"] != null))
                {
                    return m_LaunchProperties["ServiceName"].ToString();
                }
                return null;
            }
            set
            {
                m_LaunchProperties["ServiceName"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the COM+ server being profiled.
        /// </summary>
        /// <value>The name of the COM+ server.</value>
        public string ComPlusServer
        {
            get
            {
                if (m_LaunchProperties.ContainsKey("ComPlusServer") && (m_LaunchProperties["ComPlusServer"] != null))
                {
                    return m_LaunchProperties["ComPlusServer"].ToString();
                }

                return null;
            }
            set
            {
                m_LaunchProperties["ComPlusServer"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the absolute path to the IIS application being profiled.
        /// </summary>
        public Uri IisApplicationPath
        {
            get
            {
                if (m_LaunchProperties.ContainsKey("IisApplicationPath") && (m_LaunchProperties["IisApplicationPath"] != null))
                {
                    // The stored text must parse as an absolute URI, or this getter throws
                    // UriFormatException.
                    return new Uri(m_LaunchProperties["IisApplicationPath"].ToString());
                }
                return null;
            }
            set
            {
                // A null value throws NullReferenceException here; there is no way to clear this
                // property once it is set.
                m_LaunchProperties["IisApplicationPath"] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the virtual directory being profiled.
        /// </summary>
        public string VirtualDirectory
        {
            get
            {
                if (m_LaunchProperties.ContainsKey("VirtualDirectory") && (m_LaunchProperties["VirtualDirectory"] != null))
                {
                    return m_LaunchProperties["VirtualDirectory"].ToString();
                }
                return null;
            }
            set
            {
                m_LaunchProperties["VirtualDirectory"] = value;
            }
        }

        /// <summary>
        /// Returns an ASCII mime64 encoded string representing the launch properties.
        /// </summary>
        /// <returns>The mime64 encoded parameter string.</returns>
        public string GetArgumentString()
        {
            var sb = new StringBuilder();
            // The XML declaration is not written; the parsing constructor accepts a bare ANTS
            // element.
            using (XmlWriter xmlw = new XmlTextWriter(new StringWriter(sb)))
            {
                xmlw.WriteStartElement("ANTS");
                // Hashtable enumeration order is unspecified, so the element order, and so the
                // encoded string, can vary between equal instances.
                foreach (DictionaryEntry pair in m_LaunchProperties)
                {
                    if (pair.Value != null)
                    {
                        // Keys become element names, so every key must be a valid XML name. The
                        // fixed property names above all are.
                        xmlw.WriteStartElement(pair.Key.ToString());
                        xmlw.WriteValue(pair.Value.ToString());
                        xmlw.WriteEndElement();
                    }
                }
                xmlw.WriteEndElement();
            }

            var bytes = Encoding.UTF8.GetBytes(sb.ToString());
            // Base64FormattingOptions.None gives a single line with no breaks, so the result can
            // be passed as one command-line argument.
            return Convert.ToBase64String(bytes, Base64FormattingOptions.None);
        }

        /// <summary>
        /// Converts this instance to a <see cref="T:System.String"/> object.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> object.
        /// </returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("LaunchArguments:");
            foreach (DictionaryEntry pair in m_LaunchProperties)
            {
                if (pair.Value != null)
                {
                    sb.AppendFormat(" {0} = {1}", pair.Key, pair.Value);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Keys are case-sensitive property names; values are strings or null.
        /// </summary>
        private readonly Hashtable m_LaunchProperties = new Hashtable();
    }
}
