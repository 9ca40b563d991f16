/*
 * Lets an implementer write itself out to a caller-supplied XmlWriter.
 */
using System.Xml;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public interface IXmlSpitter
    {
        void ToXml(XmlWriter writer);
    }
}
