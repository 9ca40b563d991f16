using System;

namespace ZalriLio.SqlPrompt.Metadata.Script
{
    /// <summary>
    /// Describes one edit. The old text in [StartIndex, OldEndIndex) was replaced by InsertedText,
    /// which now occupies [StartIndex, NewEndIndex). For example, replacing 3 characters at 10 with
    /// "abcde" gives StartIndex 10, OldEndIndex 13 and NewEndIndex 15.
    /// </summary>
    public class ScriptChangeEventArgs : EventArgs
    {
        readonly string m_InsertedText;
        readonly int m_StartIndex;
        readonly int m_OldEndIndex;
        readonly int m_NewEndIndex;
        readonly bool m_IsAutomatedEdit;
        readonly bool m_IsDeletion;

        /// <summary>
        /// The index at the end of removed text, in terms of the old form of the script; or the start of that text in the new script.
        /// If you want to know the end of this section in terms of the new script, use <see cref="NewEndIndex"/> instead
        /// </summary>
        public int OldEndIndex
        {
            get { return m_OldEndIndex; }
        }

        public bool IsDeletion
        {
            get { return m_IsDeletion; }
        }

        /// <summary>
        /// The text which will be inserted in this operation, or null if there is to be no insertion. Note that when this event is raised,
        /// the script has already acquired the change, so the text input to this constructor can be used to re-build a string containing
        /// the script prior to the change.
        /// </summary>
        public string InsertedText
        {
            get { return m_InsertedText; }
        }

        /// <summary>
        /// The index at the start of text which was removed or inserted (in terms of the version of the script previous to this change); or
        /// the position at which the text can be found, if  you are interested in the script after the change has occurred.
        ///
        /// It will be &lt;= <see cref="OldEndIndex"/> on Deletion
        /// It will be == <see cref="OldEndIndex"/> on Insertion
        /// </summary>
        public int StartIndex
        {
            get { return m_StartIndex; }
        }

        /// <summary>
        /// The index at the end of inserted text, in the new position that that text lives within the script (After the change has occurred).
        /// </summary>
        public int NewEndIndex
        {
            get { return m_NewEndIndex; }
        }

        /// <summary>
        /// Raised on an automated edit, i.e. one which is initiated in the script provider rather than at the user's behest.
        /// (as might be the case with Auto Code Format or Renaming a temp table).
        /// </summary>
        /// <remarks>
        /// It's worth noting that the <see cref="NewEndIndex"/> particularly is only approximate for automated edits, since if we have multiple script providers working on the one text buffer
        /// then the absolute position of the insertion may be incorrect.
        ///
        /// To work around this, you need to modify the script in a single controlled operation in which case you can apply any number of Replace / ApplyChange operations without having to recalculate the
        /// position within the script, since the script providers are all guaranteed to remain synchronized with each other.
        /// </remarks>
        public bool IsAutomatedEdit
        {
            get { return m_IsAutomatedEdit; }
        }

        /// <summary>
        /// insertedText must be non-null. startIndex and newEndIndex must be &gt;= 0. isDeletion is
        /// stored as given and is not derived from the indexes.
        /// </summary>
        public ScriptChangeEventArgs(string insertedText, int startIndex, int oldEndIndex, int newEndIndex, bool isAutomatedEdit, bool isDeletion)
        {
            if (insertedText == null) throw new ArgumentNullException("insertedText");
            if (startIndex < 0) throw new ArgumentOutOfRangeException("startIndex", startIndex, "Must be >= 0");
            if (newEndIndex < 0) throw new ArgumentOutOfRangeException("newEndIndex", newEndIndex, "Must be >= 0");

            m_InsertedText = insertedText;
            m_StartIndex = startIndex;
            m_OldEndIndex = oldEndIndex;
            m_NewEndIndex = newEndIndex;
            m_IsAutomatedEdit = isAutomatedEdit;
            m_IsDeletion = isDeletion;
        }
    }
}
