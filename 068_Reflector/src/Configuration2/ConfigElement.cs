/*
 * Base for objects that read their data from one XML element: subclasses get trimmed attribute
 * values and inner text through the helpers below, which return null for absent data instead of
 * throwing.
 */
namespace Configuration2
{
    using System;
    using System.Resources;
    using System.Xml;

    internal abstract class ConfigElement
    {
        private static readonly ResourceManager resourceManager;
        private XmlElement element;

        static ConfigElement()
        {
            resourceManager = new ResourceManager(typeof(ConfigElement));
        }

        internal ConfigElement()
        {
        }


        protected XmlElement GetElement()
        {
            return this.element;
        }

        internal string GetText()
        {
            string innerText = this.GetElement().InnerText;          
            if (innerText == null)
            {
                return null;
            }
            return innerText.Trim();
        }

        /// <summary>
        /// Returns null when the attribute is absent, otherwise its text with surrounding
        /// whitespace removed, so a value of "  7 " comes back as "7".
        /// </summary>
        protected string GetAttribute(string name)
        {
            XmlAttribute attribute = this.GetElement().Attributes[name];
            if (attribute == null)
            {
                return null;
            }
            string innerText = attribute.InnerText;
            if (innerText == null)
            {
                return null;
            }
            return innerText.Trim();
        }


    }
}
