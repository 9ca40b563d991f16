using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.Common
{
    /// <summary>
    /// The base of the tool's differences grid (IComponentSettings.GetObjectGrid). Written from its
    /// callers: the print info reads whether a find is active and its phrase, and then groups the
    /// rows by whether they match.
    /// </summary>
    public abstract class BaseObjectGridControl : UserControl
    {
        private string m_FindPhrase = string.Empty;

        public string FindPhrase
        {
            get { return m_FindPhrase; }
            set { m_FindPhrase = value ?? string.Empty; }
        }

        /// <summary>
        /// A find is active while the phrase is not empty.
        /// </summary>
        public bool IsFindActive
        {
            get { return m_FindPhrase.Length != 0; }
        }
    }
}
