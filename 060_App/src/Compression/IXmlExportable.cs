/*
 * Contract for objects that write themselves to an XmlWriter and render text.
 */
using System.Xml;

namespace Compression
{
  public interface IXmlExportable
  {
    void WriteXml(XmlWriter writer);

    string ToText();
  }
}
