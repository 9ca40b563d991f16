/*
 * Converts an HTML string to RTF with an XSLT stylesheet that is compiled once from an embedded
 * resource and shared by every call. A first forward-only pass over the markup pulls out the head
 * title and integer width and height attributes on body, and errors in that pass only leave
 * defaults. A second reader over the same string feeds the transform, and XML parse errors from it
 * reach callers as ArgumentException.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace ZalriLio.Licensing.Client.UI
{
    public static class Html2Rtf
    {
        /// <summary>
        /// Built at type initialization, so a resource that fails to load or compile surfaces as a
        /// TypeInitializationException on first use of the class.
        /// </summary>
        private static readonly XslCompiledTransform s_Html2RTFXsl = GetXsl();

        private static XslCompiledTransform GetXsl()
        {
            XslCompiledTransform xsl = new XslCompiledTransform();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ZalriLio.Licensing.Client.UI.Properties.Resources.Html2Rtf);

            xsl.Load(doc);


            return xsl;
        }


        public static string ConvertHtml2Rtf(string html)
        {
            Size s;
            string t;

            return ConvertHtml2Rtf(html, out t, out s);
        }

        // parses title element, and body element for width and height attributes
        public static string ConvertHtml2Rtf(string html, out string title, out Size dimensions)
        {
            // html must be non-null. Markup that starts with "<html>" in any letter case is
            // wrapped in a second, namespaced html element, which is why the first pass may step
            // into two html elements in a row.
            if (html.ToLower().StartsWith("<html>"))
            {
                StringBuilder htmlBuilder = new StringBuilder(html, html.Length + 20);
                htmlBuilder.Insert(0, "<html xmlns=\"http://www.w3.org/1999/xhtml\">");
                htmlBuilder.Append("</html>");
                html = htmlBuilder.ToString();
            }

            // Callers get (-1, -1) and an empty title for anything the first pass does not find.
            dimensions = new Size(-1, -1);
            title = String.Empty;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                //there is a dtd in <html> - need prohibitdtd false...
                settings.ProhibitDtd = false;
                // A null resolver keeps an external DTD from being fetched, while the DOCTYPE
                // itself is still accepted; the same settings serve both passes.
                settings.XmlResolver = null;
                settings.ValidationType = ValidationType.None;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreComments = true;
                settings.ConformanceLevel = ConformanceLevel.Auto;

                using (XmlReader xsltJunk = XmlReader.Create(new StringReader(html), settings))
                {
                    try
                    {
                        // A root other than html throws XmlException here, which the catch below
                        // swallows, so the transform still runs.
                        xsltJunk.MoveToContent();
                        xsltJunk.ReadStartElement("html");
                        if (xsltJunk.IsStartElement("html"))
                            xsltJunk.ReadStartElement("html");

                        if (xsltJunk.IsStartElement("head"))
                        {
                            if (xsltJunk.ReadToDescendant("title"))
                                title = xsltJunk.ReadString();
                        }

                        if (!xsltJunk.IsStartElement("body"))
                            xsltJunk.ReadToFollowing("body");


                        if (xsltJunk.HasAttributes)
                        {
                            for (int i = 0; i < xsltJunk.AttributeCount; i++)
                            {
                                xsltJunk.MoveToAttribute(i);

                                string attributevalue = xsltJunk.Value;
                                int result;
                                // Only whole integers count: width="400" height="300" gives
                                // Size(400, 300), but width="400px" fails TryParse and leaves
                                // Width at -1.
                                if (int.TryParse(attributevalue, out result))
                                {
                                    if (xsltJunk.Name == "height")
                                    {
                                        dimensions.Height = result;
                                    }
                                    else if (xsltJunk.Name == "width")
                                    {
                                        dimensions.Width = result;
                                    }
                                }
                            }
                            xsltJunk.MoveToElement();
                        }
                    }
                    catch (XmlException)
                    {
                        //ignore title and size retrieval...
                    }
                }

                // A fresh reader is needed because the first one is forward-only and has already
                // been consumed.
                using (StringReader reader = new StringReader(html))
                {
                    using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                    {
                        using (StringWriter writer = new StringWriter())
                        {
                            s_Html2RTFXsl.Transform(xmlReader, null, writer);

                            return writer.ToString();
                        }
                    }
                }
            }
            catch (XmlException xmlex)
            {
                // Malformed markup reaches callers as ArgumentException, with the parse error as
                // the inner exception.
                throw new ArgumentException(xmlex.Message, xmlex);
            }
        }

    }
}
