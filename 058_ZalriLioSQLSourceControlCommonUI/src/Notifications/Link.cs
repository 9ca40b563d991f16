/*
 * Immutable result of HyperlinkParser: display text without link markup, the url, and the link
 * text's start and length in that text.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Notifications
{
    internal sealed class Link
    {
        private readonly string m_Text;
        private readonly string m_Url;
        private readonly int m_LinkStartPosition;
        private readonly int m_LinkLength;

        public string Text { get { return m_Text; } }
        public string Url { get { return m_Url; } }
        public int LinkStartPosition { get { return m_LinkStartPosition; } }
        public int LinkLength { get { return m_LinkLength; } }

        /// <summary>
        /// When no link is found, the parser passes a null url and zero start and length.
        /// </summary>
        public Link(string text, string url, int linkStartPosition, int linkLength)
        {
            m_Text = text;
            m_Url = url;
            m_LinkStartPosition = linkStartPosition;
            m_LinkLength = linkLength;
        }
    }
}
