using System;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// Carries the category an event concerns; it is never null.
    /// </summary>
    public class SnippetCategoryEventArgs : EventArgs
    {
        private SnippetCategory m_category;

        internal SnippetCategoryEventArgs(SnippetCategory category)
        {
            if(null == category)
            {
                throw new ArgumentNullException("category");
            }
            m_category = category;
        }

        /// <summary>
        /// Gets the category that is the subject of the event.
        /// </summary>
        /// <value>A non-null <see cref="SnippetCategory"/> describing the event subject.</value>
        public SnippetCategory Category
        {
            get { return m_category; }
        }
    }
}
