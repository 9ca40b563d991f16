/*
 * Turns a restricted XHTML document into an RTF string by running it through a stylesheet compiled
 * once from a resource. It also pulls the page title and the integer width and height attributes
 * of body out of the same text. DTDs and entities referenced by the markup are resolved through
 * ManualXmlResolver, backed by resource lookups, so documents with a DOCTYPE can be parsed. The
 * stylesheet gets images through an RtfImageSource extension object that calls a caller-supplied
 * delegate. Parse, schema and image failures are all reported as ArgumentException, whose
 * ParamName says whether the markup or the image delegate failed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;

namespace ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf
{
    /// <summary>
    /// <para>Converts a subset of HTML 4 into Rtf</para>
    /// <para>Also receives a minimal length title and size from it</para>
    /// <para>HTML must be pre marked up with information from and described in HTML4</para>
    /// </summary>
    public static class Html2Rtf
    {
        /// <summary>
        /// Compiled once, when the class is first used, and shared by every conversion; a faulty
        /// stylesheet resource makes the type initializer fail, and with it every call into this
        /// class.
        /// </summary>
        private static readonly XslCompiledTransform s_html2rtfXsl = GetXsl();
        /// <summary>
        /// Resource-backed entity lookup, used by GetSettings for normal parsing and as the
        /// fallback in GetFromFile.
        /// </summary>
        private static readonly Converter<string, Stream> m_EntityRetriever = ResourceGetter(Resources.ResourceManager);

        private static XslCompiledTransform GetXsl()
        {
            var prof = new XslCompiledTransform();
            var document = new XmlDocument();
            document.LoadXml(ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf.Resources.Html2Rtf);
            prof.Load(document);
            return prof;
        }

        /// <summary>
        /// Convenience overload that answers every image request with the same document_error
        /// resource image. If the image path still fails, the ArgumentException naming
        /// imageSourceDelegate is rethrown as one naming html, so callers of this overload only
        /// ever see the markup blamed.
        /// </summary>
        public static string ConvertHtml2Rtf(string html, out string title, out Size dimensions)
        {
            try
            {
                Converter<string, Image> imageSourceDelageate = s => ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf.Resources.document_error;
                return ConvertHtml2Rtf(html, out title, out dimensions, imageSourceDelageate);
            }
            catch (ArgumentException e)
            {
                //if we can't find any images then throw a new ArgumentException
                if (e.ParamName == "imageSourceDelegate")
                {
                    throw new ArgumentException("Could not find requested images", "html", e);
                }
                
                //not our problem, throw it on.
                throw;
            }
        }

        public static string ConvertHtml2Rtf(string html, out string title, out Size dimensions,
                                             Converter<string, Image> imageSourceDelegate)
        {
            // These values are returned when the header cannot be read: -1 for any dimension that
            // is not found, and an empty title.
            dimensions = new Size(-1, -1);
            title = String.Empty;

            try
            {
                //Get the title and size of the first page
                XmlReaderSettings settings = GetSettings();

                using (
                    XmlReader reader =
                        XmlReader.Create(new StringReader(html), settings))
                {
                    try
                    {
                        // The header read is strict: the root html, then head, then title must be
                        // the first elements, in that order. Any other shape throws XmlException,
                        // which is caught below, and whatever was already assigned stays.
                        reader.MoveToContent();
                        reader.ReadStartElement("html");
                        reader.ReadStartElement("head");
                        reader.ReadStartElement("title");
                        title = reader.ReadString();

                        // If there is no body, the reader ends up at end of file and HasAttributes
                        // is false, so both dimensions stay -1.
                        reader.ReadToFollowing("body");
                        if (reader.HasAttributes)
                        {
                            for (int attributeCounter = 0;
                                 attributeCounter < reader.AttributeCount;
                                 attributeCounter++)
                            {
                                reader.MoveToAttribute(attributeCounter);
                                int value;
                                // Only plain integers count: width="400" height="300" gives 400 by
                                // 300, while "50%" or "400px" fail TryParse and leave -1.
                                if (int.TryParse(reader.Value, out value))
                                {
                                    if (reader.Name == "height")
                                    {
                                        dimensions.Height = value;
                                    }
                                    else if (reader.Name == "width")
                                    {
                                        dimensions.Width = value;
                                    }
                                }
                            }
                            reader.MoveToElement();
                        }
                    }
                    catch (XmlException)
                    {
                        //we tried our best I'm afraid we cannot get the data we're after here
                    }
                }

                // A second reader is needed because the first one is forward-only and has already
                // consumed the header.
                using (StringReader stringReader = new StringReader(html))
                {
                    //Process it into RTF
                    using (
                        XmlReader reader =
                            XmlReader.Create(stringReader, settings)
                        )
                    {
                        using (StringWriter stringWriter = new StringWriter())
                        {
                            XsltArgumentList args = new XsltArgumentList();
                            RtfImageSource imageSource = new RtfImageSource(imageSourceDelegate);
                            // The stylesheet reaches GetRtfImage through the namespace URI bound
                            // here, so this string must match the one the stylesheet declares for
                            // its extension calls.
                            args.AddExtensionObject("http://zalrilio.com/image-source", imageSource);
                            s_html2rtfXsl.Transform(reader, args, stringWriter);
                            return stringWriter.ToString();
                        }
                    }
                }
            }
            catch (System.Xml.Schema.XmlSchemaException x)
            {
                throw new ArgumentException(
                    String.Format("{0} @ Line {1}, position {2}", x.Message, x.LineNumber, x.LinePosition),
                    "html", x);
            }
            catch (XmlException x)
            {
                throw new ArgumentException(x.Message, "html", x);
            }
            catch (XsltException x)
            {
                // Exceptions thrown in an extension method arrive wrapped in XsltException.
                // RtfImageSource wraps every failure once more, so InnerException.InnerException
                // is either the delegate's own exception or an ImageNotFoundException.
                if (x.InnerException is RtfImageSource.ImageSourceDelegateException)
                {
                    throw new ArgumentException("Image Source threw exception: " + x.InnerException.InnerException.Message,
                        "imageSourceDelegate", x);
                }
                throw;
            }
        }

        /// <summary>
        /// Validates the passed html against it's doctype
        /// </summary>
        /// <param name="html">Html to validate</param>
        /// <exception cref="System.Xml.Schema.XmlSchemaException">if schema is invalid</exception>
        /// <exception cref="XmlException">if parsing errors</exception>
        public static void Validate(string html)
        {
            // Starts from the shared settings and turns on DTD validation; GetSettings returns a
            // fresh object each time, so this change does not affect conversions.
            XmlReaderSettings settings = GetSettings();
            settings.ValidationType = ValidationType.DTD;
            // Here, DTD and entity files beside the assembly take precedence over the embedded
            // copies.
            settings.XmlResolver = new ManualXmlResolver(GetFromFile);
            using (XmlReader reader = XmlReader.Create(new StringReader(html), settings))
            {
                XmlDocument document = new XmlDocument();
                // Loading the whole document drives the reader to the end, so any validation or
                // parse error surfaces as an exception from this call.
                document.Load(reader);
            }
        }

        private static XmlReaderSettings GetSettings()
        {
            // ProhibitDtd is off so that a DOCTYPE is read and its entities are resolved through
            // ManualXmlResolver instead of failing. Comments and processing instructions are
            // dropped before they reach the stylesheet.
            return new XmlReaderSettings
                {
                    ProhibitDtd = false,
                    ValidationType = ValidationType.None,
                    IgnoreComments = true,
                    IgnoreProcessingInstructions = true,
                    ConformanceLevel = ConformanceLevel.Auto,
                    XmlResolver = new ManualXmlResolver(m_EntityRetriever)
                };
        }

        /// <summary>
        /// Makes it possible to find the requested file even if it's not located at it's canonical name
        /// </summary>
        private static Stream GetFromFile(string input)
        {
            try
            {
                // Only the file name of the requested URI is used, looked up under
                // InteractiveHelp\ConvertHtml2Rtf in the assembly folder; a request ending in
                // xhtml-lat1.ent opens that file there.
                string mainDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string helpDir = Path.Combine(mainDirectory, @"InteractiveHelp\ConvertHtml2Rtf");
                string filename = Path.GetFileName(input);
                return new FileStream(
                    Path.Combine(helpDir, filename),
                    FileMode.Open, FileAccess.Read, FileShare.Read);
            } //we don't care - try comparing with what we have
            catch
            {
            }
            // Any failure to open the file, such as the file not existing, falls through to the
            // resource lookup, which may itself return null.
            return m_EntityRetriever(input);
        }

        /// <summary>
        /// get the stream form the resource manager
        /// </summary>
        private static Converter<string, Stream> ResourceGetter(ResourceManager resourceManager)
        {
            return delegate(string input)
                       {
                           // The resource key is the file name without its extension, with hyphens
                           // turned into underscores: xhtml-lat1.ent becomes xhtml_lat1.
                           string resourceName = Path.GetFileNameWithoutExtension(input);
                           resourceName = resourceName.Replace('-', '_');
                           object value = resourceManager.GetObject(resourceName);
                           if (value != null)
                           {
                               byte[] bytes = null;
			                   string s = value as string;
			                   if (s != null)
			                   {
			                       // String resources are turned into bytes with the system's
			                       // default ANSI code page.
			                       bytes = System.Text.Encoding.Default.GetBytes(s);
			                   }
			                   else
			                   {
			                       byte[] array = value as byte[];
			                       if (array != null)
			                       {
			                           bytes = array;
			                       }
			                   }
			                   if (bytes != null)
			                   {
			                       return new MemoryStream(bytes);
			                   }
                           }
                           // A missing resource, or a value of any other type, gives null, which
                           // ManualXmlResolver.GetEntity treats as not found.
                           return null;
                       };
        }
    }
}
