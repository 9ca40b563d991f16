/*
 * XmlUrlResolver that maps the XHTML public identifiers it knows to the published locations of
 * their DTD and entity files, then asks a supplied converter for the content of each resolved URI.
 * If the converter returns null, only plain http requests to the W3C host go on to the default
 * network fetch; any other URI raises XmlException. With the converters Html2Rtf supplies, the
 * files therefore normally come from resources or a local folder.
 */
using System;
using System.IO;
using System.Xml;

namespace ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf
{
    /// <summary>
    /// Uses the xhtml schema entity's to be able to potentially find values some will be found as file locations
    /// that were in the .\ directory of the application.
    /// </summary>
    class ManualXmlResolver : XmlUrlResolver
    {
        private readonly Converter<string, Stream> m_Converter;

        internal ManualXmlResolver(Converter<string, Stream> converter)
        {
            m_Converter = converter;
        }

        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            switch (relativeUri)
            {
                // The Transitional identifier written with and without "DTD" maps to the same
                // file; unlisted identifiers and ordinary relative paths go to the default
                // resolution.
                case "-//W3C//DTD XHTML 1.0 Strict//EN":
                    return new Uri("http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd");
                case "-//W3C XHTML 1.0 Transitional//EN":
                    return new Uri("http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd");
                case "-//W3C//DTD XHTML 1.0 Transitional//EN":
                    return new Uri("http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd");
                case "-//W3C XHTML 1.0 Frameset//EN":
                    return new Uri("http://www.w3.org/TR/xhtml1/DTD/xhtml1-frameset.dtd");
                case "-//W3C//DTD XHTML 1.1//EN":
                    return new Uri("http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd");
                case "-//W3C//ENTITIES Symbols for XHTML//EN":
                    return new Uri("http://www.w3.org/TR/xhtml1/DTD/xhtml-symbol.ent");
                case "-//W3C//ENTITIES Special for XHTML//EN":
                    return new Uri("http://www.w3.org/TR/xhtml1/DTD/xhtml-special.ent");
                case "-//W3C//ENTITIES Latin 1 for XHTML//EN":
                    return new Uri("http://www.w3.org/MarkUp/DTD/xhtml-lat1.ent");

                
            }

            return base.ResolveUri(baseUri, relativeUri);
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            // The converter receives the full absolute URI text and returns null to mean not
            // found.
            Stream stream = m_Converter(absoluteUri.AbsoluteUri);
            if (stream != null)
            {
                return stream;
            }
            if (IsPublishedDtdLocation(absoluteUri))
            {
                return base.GetEntity(absoluteUri, role, ofObjectToReturn);
            }
            throw new XmlException(String.Format("Cannot resolve entity '{0}'", absoluteUri));
        }

        private static bool IsPublishedDtdLocation(Uri uri)
        {
            // The scheme must be exactly http, and the host comparison ignores case.
            return uri.IsAbsoluteUri &&
                   uri.Scheme == Uri.UriSchemeHttp &&
                   String.Equals(uri.Host, "www.w3.org", StringComparison.OrdinalIgnoreCase);
        }
    }
}
