using System;
using System.Xml;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// Describes a category in which <see cref="SnippetInfo"/> instances may exist.
    /// </summary>
    /// <seealso cref="SnippetInfo"/>
    /// <seealso cref="SnippetManager"/>
    public class SnippetCategory : IComparable<SnippetCategory>, IXmlSpitter
    {
        private string m_name;
        /// <summary>
        /// A new instance gets a fresh ID; the XML constructor replaces it with the stored one.
        /// </summary>
        private Guid m_id = Guid.NewGuid();

        /// <summary>
        /// Constructs a new snippet category with the given name.
        /// </summary>
        /// <param name="name">A string naming the category.</param>
        internal SnippetCategory(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Expects exactly the layout ToXml writes: CategoryID first, then Name. Any other order
        /// makes the reader throw.
        /// </summary>
        internal SnippetCategory(XmlReader reader)
        {
            reader.ReadStartElement("SnippetCategory");
            m_id = new Guid(reader.ReadElementString("CategoryID"));
            // Bypasses the Name setter, so a blank name read from XML is not rejected.
            m_name = reader.ReadElementString("Name");
            reader.ReadEndElement();
        }

        /// <summary>
        /// Gets the immutable category ID.
        /// </summary>
        public Guid CategoryID
        {
            get { return m_id; }
        }

        /// <summary>
        /// Gets the friendly name for this snippet category.
        /// </summary>
        /// <value>An identifying string.</value>
        public string Name
        {
            get { return m_name; }
            internal set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // Whitespace-only names are rejected as well as empty ones.
                if (value.Trim().Length == 0)
                {
                    throw new ArgumentException("Cannot specify blank snippet name.", "value");
                }
                m_name = value;
            }
        }

        /// <summary>
        /// Outputs the category name.
        /// </summary>
        /// <returns>A string containing the value of <see cref="Name"/>.</returns>
        public override string ToString()
        {
            return m_name;
        }

        /// <summary>
        /// Ordering is by name with culture-sensitive comparison and ignores CategoryID.
        /// </summary>
        public int CompareTo(SnippetCategory other)
        {
            if (null == other)
            {
                throw new ArgumentNullException("other");
            }
            return m_name.CompareTo(other.m_name);
        }

        public void ToXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("SnippetCategory");

            // The "b" format writes the GUID in braces, which the Guid constructor in the reader
            // accepts.
            writer.WriteElementString("CategoryID", m_id.ToString("b"));
            writer.WriteElementString("Name", m_name);

            writer.WriteEndElement();
        }

        public string ToXml()
        {
            return XmlSpitterHelper.ToXml(this);
        }

        /// <summary>
        /// Equality uses only the name, so two categories with different IDs but the same name are
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var sc = obj as SnippetCategory;

            return !(null == sc) && m_name == sc.Name;
        }

        /// <summary>
        /// Uses the name, matching Equals, so equal categories hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return m_name.GetHashCode();
        }

        public static bool operator ==(SnippetCategory c1, SnippetCategory c2)
        {
            // Cast to object so this comparison is by reference and does not call this operator
            // again.
            object bj1 = c1;
            object bj2 = c2;
            if (bj1 == bj2)
            {
                return true;
            }
            if(bj1 == null || bj2 == null)
            {
                return false;
            }
            return c1.Equals(c2);
        }

        public static bool operator !=(SnippetCategory c1, SnippetCategory c2)
        {
            return !(c1 == c2);
        }
    }
}
