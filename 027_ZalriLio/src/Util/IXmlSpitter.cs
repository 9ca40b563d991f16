/*
 * Writes an object as XML, either to an XmlWriter or as a string.
 */
using System.Xml;

namespace ZalriLio.Util
{
    public interface IXmlSpitter
    {
        void ToXml(XmlWriter writer);

        string ToXml();
    }
}
