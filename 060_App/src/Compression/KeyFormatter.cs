/*
 * Turns any IXmlExportable into an indented XML string by letting it write to an XmlTextWriter
 * over a StringWriter; both writers are flushed before ToString so buffered output reaches the
 * returned text.
 */
using System.IO;
using System.Xml;

namespace Compression
{
	internal class KeyFormatter
	{
		private KeyFormatter()
		{
		}

		public static string SerializeToString(IXmlExportable exportable)
		{
			using (StringWriter stringWriter = new StringWriter())
			{
				XmlTextWriter xmlTextWriter = null;
				try
				{
					xmlTextWriter = new XmlTextWriter(stringWriter);
					xmlTextWriter.Formatting = Formatting.Indented;
					exportable.WriteXml(xmlTextWriter);
					xmlTextWriter.Flush();
					stringWriter.Flush();
					return stringWriter.ToString();
				}
				finally
				{
					xmlTextWriter?.Close();
				}
			}
		}
	}
}
