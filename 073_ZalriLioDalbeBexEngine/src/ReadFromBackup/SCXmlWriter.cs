/*
 * Collects XML text in a StringBuilder. ToXml returns everything written so far without clearing
 * it, so later writes extend the same text.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    using System.Text;

    internal sealed class SCXmlWriter
    {
        private readonly StringBuilder m_Writer;

        internal SCXmlWriter()
        {
            m_Writer = new StringBuilder(1000);
        }

        internal void Write(string text)
        {
            m_Writer.Append(text);
        }

        internal string ToXml()
        {
            string retVal = m_Writer.ToString();

            return retVal;
        }
    }
}
