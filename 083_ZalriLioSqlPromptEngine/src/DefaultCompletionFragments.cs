using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// A collection of ICompletionFragment instances.
	/// </summary>
    public class DefaultCompletionFragments : ICompletionFragments, IEnumerable<ICompletionFragment>
    {
        private List<ICompletionFragment> fragments;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <remarks>DisableAutoClose will be false (auto-close enabled) if you use this constructor.</remarks>
        public DefaultCompletionFragments() { fragments = new List<ICompletionFragment>(); }
        /// <summary>
        /// Auto-closing is on by default and can be turned off only with this constructor or the
        /// setter.
        /// </summary>
        public DefaultCompletionFragments(bool disableAutoClose) : this() { DisableAutoClose = disableAutoClose; }

        /// <summary>
        /// Adds a new completion fragment to the collection.
        /// </summary>
        /// <param name="fragment">a new completion fragment.</param>
        public void Add(ICompletionFragment fragment) { fragments.Add(fragment); }

        /// <summary>
        /// Fragments are kept in the order added, and Insert can place one ahead of the others.
        /// Editors apply them in that order, so later positions may need to allow for text inserted
        /// earlier.
        /// </summary>
        public void AddAll(IEnumerable<ICompletionFragment> frags) { fragments.AddRange(frags); }

        /// <summary>
        /// The index must lie between 0 and Count inclusive, as for List.Insert.
        /// </summary>
        public void Insert(int index, ICompletionFragment fragment) { fragments.Insert(index, fragment); }
        
        public bool DisableAutoClose { get; set; }

        /// <summary>
        /// Gets the number of completion fragments in the collection.
        /// </summary>
        public int Count { get { return fragments.Count; } }
		
		/// <summary>
		/// Gets the completion fragment with the specified index.
		/// </summary>
		public ICompletionFragment this[int index] { get { return fragments[index]; } }

        #region Implementation of IEnumerable

        IEnumerator<ICompletionFragment> IEnumerable<ICompletionFragment>.GetEnumerator() { return fragments.GetEnumerator(); }

        public System.Collections.IEnumerator GetEnumerator() { return fragments.GetEnumerator(); }

        #endregion Implementation of IEnumerable

        /// <summary>
        /// Return a string representation of this instance.
        /// </summary>
        /// <returns>String repesenation of this instance.</returns>
        public override string ToString()
        {
            StringBuilder vBuilder = new StringBuilder();
            // The output has a count line, then one line per fragment, each ending with CRLF.
            vBuilder.Append(string.Format("Completion fragment count = {0}\r\n", this.Count));
            foreach (ICompletionFragment frag in this)
            {
                vBuilder.Append(frag.ToString());
                vBuilder.Append("\r\n");
            }
            return vBuilder.ToString();
        }
    }
}
