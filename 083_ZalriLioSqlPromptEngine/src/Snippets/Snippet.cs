using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using ZalriLio.SqlPrompt.Engine.Utils;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// A piece of SQL inserted when its shortcut is typed. It is offered in the candidate list
    /// under its shortcut and stored as a CodeSnippet element (Header/Shortcut, Header/Description,
    /// Snippet/Code) in a .sqlpromptsnippet file.
    /// </summary>
    public sealed class Snippet : AbstractCandidate
    {
        /// <summary>
        /// Compares snippets by reference, so two snippets with the same text stay distinct.
        /// </summary>
        public static readonly IEqualityComparer<Snippet> InstanceComparer = new ReferenceComparer();

        private string m_shortcut;
        private string m_description;
        private string m_code;
        private List<ISnippetPlaceholder> m_placeholders = new List<ISnippetPlaceholder>();
        private bool m_isShared;
        private string m_owner;

        public Snippet(string shortcut, string description, string code)
        {
            Init(shortcut, description, code);
        }

        /// <summary>
        /// A snippet as the options page saves it: its placeholders' defaults, whether it is
        /// shared and who owns it.
        /// </summary>
        public Snippet(string shortcut, string description, string code, IEnumerable<ISnippetPlaceholder> placeholders, bool isShared, string owner)
        {
            Init(shortcut, description, code);
            m_placeholders.AddRange(placeholders ?? new ISnippetPlaceholder[0]);
            m_isShared = isShared;
            m_owner = owner;
        }

        /// <summary>
        /// Reads a snippet from a reader positioned on its CodeSnippet element.
        /// </summary>
        public Snippet(XmlReader reader)
        {
            string shortcut = null, description = null, code = null;
            var header = new XmlDecoder();
            header.ForElement("Shortcut", delegate(string value) { shortcut = value; });
            header.ForElement("Description", delegate(string value) { description = value; });
            var body = new XmlDecoder();
            body.ForElement("Code", delegate(string value) { code = value; });
            var declarations = new XmlDecoder();
            declarations.ForElement("Literal", delegate(XmlReader literalReader)
                {
                    string id = null, defaultValue = null;
                    var literal = new XmlDecoder();
                    literal.ForElement("ID", delegate(string value) { id = value; });
                    literal.ForElement("Default", delegate(string value) { defaultValue = value; });
                    literalReader.ReadStartElement("Literal");
                    literal.Decode(literalReader);
                    m_placeholders.Add(new SnippetPlaceholder(id, defaultValue ?? string.Empty));
                });
            body.ForElement("Declarations", declarations);
            var decoder = new XmlDecoder();
            decoder.ForElement("Header", header);
            decoder.ForElement("Snippet", body);
            reader.ReadStartElement("CodeSnippet");
            decoder.Decode(reader);
            Init(shortcut, description, code);
        }

        private void Init(string shortcut, string description, string code)
        {
            if (shortcut == null)
                throw new ArgumentNullException("shortcut", SnippetResources.Err_NullShortcut);
            if (StringUtils.IsNullOrEssentiallyEmpty(shortcut))
                throw new ArgumentException(SnippetResources.Err_BlankShortcut, "shortcut");
            if (code == null)
                throw new ArgumentNullException("code", SnippetResources.Err_NullCode);
            if (StringUtils.IsNullOrEssentiallyEmpty(code))
                throw new ArgumentException(SnippetResources.Err_BlankCode, "code");
            m_shortcut = shortcut;
            m_description = description;
            m_code = code;
        }

        /// <summary>
        /// Occurs when the snippet changes.
        /// </summary>
        public event EventHandler SnippetModified;

        public string Shortcut
        {
            get { return m_shortcut; }
        }

        public string Description
        {
            get { return m_description; }
        }

        public string Code
        {
            get { return m_code; }
        }

        public IEnumerable<ISnippetPlaceholder> Placeholders
        {
            get { return m_placeholders; }
        }

        public bool IsShared
        {
            get { return m_isShared; }
        }

        public override string Name
        {
            get { return m_shortcut; }
        }

        public override bool HasOwner
        {
            get { return false; }
        }

        public override string Owner
        {
            get { return m_owner; }
        }

        public override string CompletionName
        {
            get { return m_shortcut; }
        }

        public override string CompletionText
        {
            get { return m_code; }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Snippet; }
        }

        public override bool IsSystemObject
        {
            get { return false; }
        }

        public void ToXml(XmlWriter writer)
        {
            writer.WriteStartElement("CodeSnippet");
            writer.WriteAttributeString("Format", "1.0.0");
            writer.WriteStartElement("Header");
            writer.WriteElementString("Title", m_shortcut);
            writer.WriteElementString("Shortcut", m_shortcut);
            writer.WriteElementString("Description", m_description ?? String.Empty);
            writer.WriteEndElement();
            writer.WriteStartElement("Snippet");
            // Placeholder defaults go in a Declarations element before the code, one Literal each.
            if (m_placeholders.Count > 0)
            {
                writer.WriteStartElement("Declarations");
                foreach (var placeholder in m_placeholders)
                {
                    writer.WriteStartElement("Literal");
                    writer.WriteElementString("ID", placeholder.Name);
                    writer.WriteElementString("Default", placeholder.DefaultValue ?? String.Empty);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteStartElement("Code");
            writer.WriteAttributeString("Language", "sql");
            writer.WriteCData(m_code);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private sealed class ReferenceComparer : IEqualityComparer<Snippet>
        {
            public bool Equals(Snippet x, Snippet y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(Snippet obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
