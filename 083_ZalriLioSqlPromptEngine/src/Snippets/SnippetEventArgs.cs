using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// Carries the snippets an event concerns: one for added, removed and modified, all those
    /// removed for cleared.
    /// </summary>
    public class SnippetEventArgs : EventArgs
    {
        private readonly IList<Snippet> m_snippets;

        internal SnippetEventArgs(Snippet snippet)
            : this(new[] { snippet })
        {
        }

        internal SnippetEventArgs(IList<Snippet> snippets)
        {
            if (null == snippets)
            {
                throw new ArgumentNullException("snippets");
            }
            m_snippets = snippets;
        }

        /// <summary>
        /// Gets the snippets that are the subject of the event.
        /// </summary>
        public IList<Snippet> Snippets
        {
            get { return m_snippets; }
        }
    }
}
