/*
 * Renders an IXmlSpitter to an indented XML string by letting it write into an XmlTextWriter over
 * a StringWriter that uses the invariant culture.
 */
using System.Globalization;
using System.IO;
using System.Xml;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public static class XmlSpitterHelper
    {
        public static string ToXml(this IXmlSpitter spitter)
        {
            using (StringWriter swriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                XmlTextWriter xwriter = null;
                try
                {
                    xwriter = new XmlTextWriter(swriter) {Formatting = System.Xml.Formatting.Indented};
                    spitter.ToXml(xwriter);
                    // Flushing before ToString makes sure any buffered output is in the string.
                    xwriter.Flush();
                    swriter.Flush();
                    return swriter.ToString();
                }
                finally
                {
                    // The writer is closed even if the spitter throws.
                    if (xwriter != null)
                    {
                        xwriter.Close();
                    }
                }
            }
        }
    }


}
