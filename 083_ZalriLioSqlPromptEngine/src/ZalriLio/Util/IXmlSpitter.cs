/*
 * Serializes an object as XML, either to a writer or string.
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
