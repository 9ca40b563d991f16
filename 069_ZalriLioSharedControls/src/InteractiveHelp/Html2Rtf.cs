using System;
using System.Drawing;
using System.Xml.Xsl;
using System.Xml;
using System.IO;
using ZalriLio.Shared.Utilities;
using System.Xml.XPath;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    /// <summary>
    /// A static class containing functionality to convert HTML code to RTF code.
    /// </summary>  
    public static class Html2Rtf
    {
        private static XslCompiledTransform loadCompiledTransform()
        {
            XslCompiledTransform xslt = new XslCompiledTransform();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(Resources.html2RTFxslt());
            xslt.Load(xmlDoc);
            return xslt;
        }

        /// <summary>
        /// Loaded once when the class is first used; if the stylesheet resource fails to load, the
        /// type initializer fails.
        /// </summary>
        private static XslCompiledTransform compiledXslt = loadCompiledTransform();

        /// <summary>
        /// Converts the HTML code to RTF code.
        /// </summary> 
        /// <param name="html">The code to be converted.</param>
        /// <param name="title">The title of this file.</param>
        /// <param name="dimensions">The dimensions in which the RTF should be rendered.A width and height of -1 means the dimensions have not specifically been stated in the &lt;body&gt; tag.</param>
        /// <returns>The RTF code equivalent of the given <paramref name="html"/> code are returned.</returns>
        /// <exception cref="ArgumentException">Thrown if the provided html cannot be converted</exception>
        public static String ConvertHtml2Rtf(string html, out string title, out Size dimensions)
        {
            // Both out values are set before any parsing, so callers always get -1 by -1 and an
            // empty title when the page lacks them or the first pass fails.
            dimensions = new Size(-1, -1);
            title = string.Empty;
            try
            {
                var reader = new XmlReaderSettings();
                reader.ProhibitDtd = false;
                reader.XmlResolver = null;
                reader.ValidationType = ValidationType.None;
                reader.IgnoreComments = true;
                reader.IgnoreProcessingInstructions = true;
                reader.ConformanceLevel = ConformanceLevel.Auto;

                //First extract the title and image size
                XmlReader itr = XmlReader.Create(new StringReader(html), reader);
                // This first pass is best effort: a page without the exact html, head, title
                // opening order raises XmlException here, which is swallowed so the conversion
                // below still runs.
                try
                {
                    itr.MoveToContent();
                    itr.ReadStartElement("html");
                    itr.ReadStartElement("head");
                    itr.ReadStartElement("title");
                    title = itr.ReadString();
                                                  
                    // The reader is still inside title, so this skips the rest of head to reach
                    // the body element.
                    itr.ReadToFollowing("body");
                    if (itr.HasAttributes)
                    {
                        for (int i = 0; i < itr.AttributeCount; i++)
                        {
                            itr.MoveToAttribute(i);
                            int output;
                            string value = itr.Value;
                            // Only attributes that parse as whole integers count; a value such as
                            // "50%" or "300px" leaves that dimension at -1.
                            if (Int32.TryParse(value, out output))
                            {
                                if (itr.Name == "height")
                                    dimensions.Height = output;
                                else if (itr.Name == "width")
                                    dimensions.Width = output;
                            }
                        }
                        itr.MoveToElement();
                    }
                }
                catch (XmlException) //invalid doc, nevermind
                { }

                // The first reader has already moved past the head, so the transform needs a fresh
                // reader over the whole string.
                using (var r = new StringReader(html))
                {
                    itr = XmlReader.Create(r, reader);
                    using (StringWriter sw = new StringWriter())
                    {
                        compiledXslt.Transform(itr, null, sw);
                        return sw.ToString();
                    }
                }
            }
            catch (XmlException e)
            {
                // Malformed markup found during the transform surfaces as ArgumentException, as
                // documented for this method, with the XML error kept as the inner exception.
                throw new ArgumentException(e.Message, e);
            }
        }
    }
}
