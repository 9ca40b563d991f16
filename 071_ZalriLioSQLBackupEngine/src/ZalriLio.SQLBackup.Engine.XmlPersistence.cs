/*
 * Reads and writes a tree of IPersistable objects as XML. Save builds <root><persistRoot> and
 * passes an XmlPersistTarget to the root object. The target writes each scalar value as a child
 * element named by its key, and each nested object through SaveChild as a <persistNode
 * isObject="true"> element. Load parses the file, finds the persistRoot element, wraps it in an
 * XmlPersistSource and passes that to the root's LoadXml. A source reads scalars by key and
 * enumerates nested objects in document order, the same order SaveChild wrote them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Security;

namespace ZalriLio.SQLBackup.Engine
{
    public class XmlPersistSource : IEnumerable<XmlPersistSource>
    {
        protected XmlDocument m_Doc;
        protected XmlElement m_Element;
        protected List<XmlPersistSource> m_Children = new List<XmlPersistSource>();

        /// <summary>
        /// Looks only at direct children of the document element and takes the first one named
        /// persistRoot; if there is none, m_Element stays null and no children are collected.
        /// </summary>
        protected XmlPersistSource(XmlDocument doc)
        {
            m_Doc = doc;
            m_Element = null;
            XmlElement root = doc.DocumentElement;
            if (root.HasChildNodes == true)
            {
                foreach (XmlNode node in root.ChildNodes)
                {
                    if (node is XmlElement)
                    {
                        XmlElement element = node as XmlElement;
                        if (element.LocalName == "persistRoot")
                        {
                            m_Element = element;
                            GetChildren();
                            return;
                        }
                    }
                }
            }
        }

        public XmlPersistSource(XmlDocument doc, XmlElement el)
        {
            m_Doc = doc;
            m_Element = el;
            GetChildren();
        }

        public string this[string key]
        {
            get
            {
                // Returns the text of the first child element whose local name equals the key; a
                // missing key gives string.Empty, so a missing value and an empty value read the
                // same.
                foreach (XmlNode node in m_Element.ChildNodes)
                {
                    if (node is XmlElement)
                    {
                        XmlElement element = node as XmlElement;
                        if (element.LocalName == key)
                        {
                            return element.InnerText;
                        }
                    }
                }
                return string.Empty;
            }
        }

        #region IEnumerable<XmlPersistSource> Members

        public IEnumerator<XmlPersistSource> GetEnumerator()
        {
            return m_Children.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Children.GetEnumerator();
        }

        #endregion

        public static void Load(string fileName, IPersistable root)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references in the document, such as DTDs, are not fetched
            // during loading.
            doc.XmlResolver = null;
            doc.Load(fileName);
            XmlPersistSource source = new XmlPersistSource(doc);
            root.LoadXml(source);
        }

        protected void GetChildren()
        {
            m_Children.Clear();
            foreach (XmlNode node in m_Element.ChildNodes)
            {
                if (node is XmlElement)
                {
                    XmlElement element = node as XmlElement;
                    // Only direct children flagged isObject="true" become child sources; scalar
                    // elements written by the target's indexer lack the flag and are skipped.
                    if (element.GetAttribute("isObject") == "true")
                    {
                        m_Children.Add(new XmlPersistSource(m_Doc, element));
                    }
                }
            }
        }

    }

    public class XmlPersistTarget
    {
        protected XmlDocument m_Doc;
        protected XmlElement m_Element;

        protected XmlPersistTarget(XmlDocument doc)
        {
            m_Doc = doc;
            XmlElement root = m_Doc.CreateElement("persistRoot");
            root.SetAttribute("version", "1");
            root.SetAttribute("isObject", "true");
            // Needs the document to have a root element already, which Save provides through
            // LoadXml.
            m_Doc.DocumentElement.AppendChild(root);
            m_Element = root;
        }

        protected XmlPersistTarget(XmlDocument doc, XmlElement element)
        {
            m_Doc = doc;
            m_Element = element;
        }

        public string this[string key]
        {
            set
            {
                // Each assignment appends a new element, so writing the same key twice leaves two
                // elements, and a later load reads only the first. The key must be a valid XML
                // name, or CreateElement throws.
                XmlElement el = m_Doc.CreateElement(key);
                el.InnerText = value;
                m_Element.AppendChild(el);
            }
        }

        public static void Save(string fileName, IPersistable root)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<root></root>");
            XmlPersistTarget target = new XmlPersistTarget(doc);
            root.SaveXml(target);

            doc.Save(fileName);
        }

        public void SaveChild(IPersistable child)
        {
            XmlElement el = m_Doc.CreateElement("persistNode");
            el.SetAttribute("version", "1");
            el.SetAttribute("isObject", "true");
            // The element is appended before the child writes itself, so SaveChild calls made by
            // the child nest under it.
            m_Element.AppendChild(el);
            XmlPersistTarget target = new XmlPersistTarget(m_Doc, el);
            child.SaveXml(target);
        }
    }
}
