/*
 * Writes an object to an XmlWriter and reads an object back from an XmlReader.
 */
namespace App.Graph
{
	using System.Xml;
	
	internal interface IXmlSerializer
	{
		void Write(XmlWriter writer, object value);
		object Read(XmlReader reader);
	}
}
