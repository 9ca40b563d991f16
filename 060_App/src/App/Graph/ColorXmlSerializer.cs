/*
 * Stores a Color in XML as its packed ARGB integer in decimal text and reads it back from the
 * reader's current value.
 */
using System.Drawing;
using System.Xml;

namespace App.Graph
{
	internal class ColorXmlSerializer : IXmlSerializer
	{
		public ColorXmlSerializer()
		{
		}

		public void Write(XmlWriter writer, object value)
		{
			Color color = (Color)value;
			writer.WriteString(color.ToArgb().ToString());
		}

		public object Read(XmlReader reader)
		{
			Color result = Color.FromArgb(int.Parse(reader.Value));
			// Advances past the consumed text node before returning.
			reader.Read();
			return result;
		}
	}
}
