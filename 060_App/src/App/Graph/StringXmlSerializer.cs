/*
 * Writes a value's ToString text, or null for null, and reads the reader's current Value back as a
 * string.
 */
namespace App.Graph
{
	using System.Xml;

	internal class StringXmlSerializer : IXmlSerializer
	{
		public void Write(XmlWriter writer, object value)
		{
			writer.WriteString(value == null ? null : value.ToString());
		}

		public object Read(XmlReader reader)
		{
			return reader.Value;
		}
	}
}
