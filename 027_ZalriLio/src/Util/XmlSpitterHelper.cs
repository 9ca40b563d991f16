using System.IO;
using System.Xml;
using System.Globalization;

namespace ZalriLio.Util
{
	/// <summary>
	/// Provides a helper method to make your task easier when using the <see cref="IXmlSpitter"/>
	/// interface.
	/// </summary>
	public class XmlSpitterHelper
	{
		private XmlSpitterHelper()
		{ }

		/// <summary>
		/// Converts an <see cref="IXmlSpitter"/> implementing class to its string equivalent
		/// </summary>
		/// <param name="spitter">An object that implements IXmlSpitter interface.</param>
		/// <returns>A string that represents the XML document created by calling the object's ToXml method.</returns>
		public static string ToXml(IXmlSpitter spitter)
		{
			using (var stringLog = new StringWriter(CultureInfo.InvariantCulture))
			{
				XmlTextWriter xmlWriter = null;
				try
				{
					xmlWriter = new XmlTextWriter(stringLog);
					xmlWriter.Formatting = Formatting.Indented;
					spitter.ToXml(xmlWriter);
					// Flush before ToString, or output still buffered in the XmlTextWriter would
					// be missing from the result.
					xmlWriter.Flush();
					stringLog.Flush();
				
					return stringLog.ToString();
				}
				finally
				{
					// Closing the XmlTextWriter also closes stringLog, and the using block then
					// disposes it again, which StringWriter tolerates.
					if (xmlWriter != null)
						xmlWriter.Close();
				}
			}
		}
	}
}
