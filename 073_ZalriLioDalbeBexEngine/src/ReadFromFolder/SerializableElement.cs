/*
 * Wraps a parsed syntax element so it can be written to a BinaryWriter, passing the work to
 * SyntaxSerialization.
 */
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    internal class SerializableElement
    {
        readonly Element m_Element;

        public SerializableElement(Element element)
        {
            m_Element = element;
        }

        public void Serialize(BinaryWriter writer)
        {
            SyntaxSerialization.Serialize(m_Element, writer);
        }
    }
}
