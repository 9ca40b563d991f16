using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;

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

        /// <summary>
        /// Shows the objects of a new or refreshed comparison (MainForm.NewComparisonCreated).
        /// </summary>
        public abstract void Populate(IComparison comparison);

        /// <summary>
        /// Includes every object in, or leaves every object out of, the synchronization.
        /// </summary>
        public abstract void SelectAllNone(bool include);

        /// <summary>
        /// Prints the whole object list; with preview, shows it first.
        /// </summary>
        public abstract void Print(bool preview);
    }
}
