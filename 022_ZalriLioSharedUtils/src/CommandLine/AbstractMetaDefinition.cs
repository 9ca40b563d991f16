using System;
using System.Xml;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
    /// Base of the meta-definition classes: reads attributes, text and child elements of the
    /// XML element that defines an argument, enumeration, value, subtype, exit code or the whole
    /// command line.
    /// </summary>
    internal abstract class AbstractMetaDefinition
    {
        private XmlElement m_Definition;

        /// <summary>
        /// For a definition whose element is set later, through <see cref="Definition"/>.
        /// </summary>
        protected AbstractMetaDefinition()
        {
        }

        protected AbstractMetaDefinition(XmlElement definition)
        {
            if (definition == null)
                throw new ArgumentNullException("definition");
            m_Definition = definition;
        }

        protected XmlElement Definition
        {
            get { return m_Definition; }
            set { m_Definition = value; }
        }

        /// <summary>
        /// The element's text, trimmed.
        /// </summary>
        internal string Text
        {
            get { return m_Definition.InnerText.Trim(); }
        }

        internal bool HasAttribute(string name)
        {
            return m_Definition.HasAttribute(name);
        }

        /// <summary>
        /// The attribute's value, or null when the element does not have it.
        /// </summary>
        internal string GetAttributeStringValue(string name)
        {
            return m_Definition.HasAttribute(name) ? m_Definition.GetAttribute(name) : null;
        }

        /// <summary>
        /// The attribute read as an XML boolean ("true", "false", "1", "0"), or defaultValue when
        /// the element does not have it.
        /// </summary>
        internal bool GetAttributeBooleanValue(string name, bool defaultValue)
        {
            string value = GetAttributeStringValue(name);
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            return XmlConvert.ToBoolean(value.Trim());
        }

        /// <summary>
        /// The trimmed text of the first child element with that name, or null when there is none.
        /// </summary>
        internal string GetChildElementText(string name)
        {
            if (m_Definition == null)
                return null;
            XmlElement child = m_Definition[name];
            return child == null ? null : child.InnerText.Trim();
        }
    }
}
