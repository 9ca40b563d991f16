/*
 * Holds XML helpers used by the serializers. They read nullable booleans and shorts, read and
 * write text that may be base64-encoded, and write elements whose text is empty or only whitespace
 * as CDATA.
 */
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System;
using System.Text;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    static class XmlUtils
    {
        public static bool? ValueAsNullableBoolean(this XPathNavigator navigator)
        {
            // An empty element or an empty string value means "no value" and yields null; any
            // other text is converted by ValueAsBoolean.
            if (navigator.IsEmptyElement || navigator.Value == string.Empty)
            {
                return null;
            }

            return navigator.ValueAsBoolean;
        }

        public static void WriteString(XmlWriter writer, string node, string elementText)
        {
            writer.WriteStartElement(node);
            writer.WriteAttributeString("base64", "true");
            // The text is encoded as UTF-16 bytes, then as base64; for example, "A" becomes bytes
            // 41 00 and then "QQA=". Empty text gives an empty base64 string, which the inner
            // WriteString emits as empty CDATA.
            WriteString(writer, Convert.ToBase64String(Encoding.Unicode.GetBytes(elementText)));
            writer.WriteEndElement();
        }

        public static string ReadString(XPathNavigator navigator)
        {
            // A missing attribute gives an empty string, and the text is then returned as plain
            // text. Otherwise Convert.ToBoolean accepts "true" or "false" in any letter case.
            var base64 = navigator.GetAttribute("base64", string.Empty);

            if (!string.IsNullOrEmpty(base64) && Convert.ToBoolean(base64))
                return Encoding.Unicode.GetString(Convert.FromBase64String(navigator.Value));

            return navigator.Value;
        }

        public static short? ParseToNullableShort(XPathNavigator navigator)
        {
            short value;

            // Text that is not an integer, or that lies outside -32768 to 32767 (such as "40000"),
            // yields null rather than throwing.
            if (!short.TryParse(navigator.Value, out value))
            {
                return null;
            }
            
            return value;
        }

        /// <summary>
        /// Certain elements, when empty, or containing only whitespace,
        /// need to be printed with CDATA.
        /// If not, they cause problems with DOM parsers
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="node"></param>
        /// <param name="elementText"></param>
        public static void WriteElementString(XmlWriter writer, string node, string elementText)
        {
            // The empty string counts as whitespace too, because All is true on an empty sequence;
            // such text is always written through the CDATA branch.
            if (IsWhiteSpace(elementText))
            {
                writer.WriteStartElement(node);
                WriteString(writer, elementText);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteElementString(node, elementText);
            }
        }

        private static void WriteString(XmlWriter writer, string s)
        {
            if(IsWhiteSpace(s))
            {
                writer.WriteCData(s);
            }
            else
            {
                writer.WriteString(s);
            }
        }

        private static bool IsWhiteSpace(string s)
        {
            // Returns true for "", " " or "\t\n"; a null string is not accepted, since All throws
            // on a null source.
            return s.All(char.IsWhiteSpace);
        }
    }
}
