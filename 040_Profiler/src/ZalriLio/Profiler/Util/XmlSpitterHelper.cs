/*
 * Renders any IXmlSpitter to an indented XML string, using an invariant-culture StringWriter and
 * closing the XML writer in a finally block even when ToXml throws.
 */
using System.Xml;
using System.Globalization;
using System.IO;

namespace ZalriLio.Profiler.Util
{
	public class XmlSpitterHelper
	{
		private XmlSpitterHelper()
		{}

		public static string ToXml(IXmlSpitter spitter)
		{
			using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
			{
				XmlTextWriter xr = null;
				try
				{
					xr = new XmlTextWriter(sw);
					xr.Formatting = Formatting.Indented;
					spitter.ToXml(xr);

					xr.Flush();
					sw.Flush();
					return sw.ToString();
				}
				finally
				{
					if (xr != null)
						xr.Close();
				}
			}
		}
	}
}
