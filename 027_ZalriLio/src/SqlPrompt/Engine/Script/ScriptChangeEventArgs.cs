/*
 * Carries one edit to a script as immutable data: the text now in the changed range, where the
 * range starts, where it ended before the edit and where it ends after, plus flags for automated
 * edits and deletions. As StringScriptProvider.ApplyChange raises it, the indexes are flat
 * character offsets from IndexFromPosition.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    public class ScriptChangeEventArgs : EventArgs
    {
        private readonly string insertedText;
        private readonly int startIndex;
        private readonly int oldEndIndex;
        private readonly int newEndIndex;
        private readonly bool isAutomatedEdit;
        private readonly bool isDeletion;

        /// <summary>
        /// Null text is rejected but an empty string is allowed; startIndex and newEndIndex must be
        /// non-negative, and oldEndIndex is stored without a check.
        /// </summary>
        public ScriptChangeEventArgs(string insertedText, int startIndex, int oldEndIndex, int newEndIndex, bool isAutomatedEdit, bool isDeletion)
        {
            if (insertedText == null)
                throw new ArgumentNullException("insertedText");
            if (startIndex < 0)
                throw new ArgumentOutOfRangeException("startIndex", startIndex, "Must be >= 0");
            if (newEndIndex < 0)
                throw new ArgumentOutOfRangeException("newEndIndex", newEndIndex, "Must be >= 0");

            this.insertedText = insertedText;
            this.startIndex = startIndex;
            this.oldEndIndex = oldEndIndex;
            this.newEndIndex = newEndIndex;
            this.isAutomatedEdit = isAutomatedEdit;
            this.isDeletion = isDeletion;
        }

        public string InsertedText { get { return insertedText; } }

        public int StartIndex { get { return startIndex; } }

        public int OldEndIndex { get { return oldEndIndex; } }

        public int NewEndIndex { get { return newEndIndex; } }

        public bool IsAutomatedEdit { get { return isAutomatedEdit; } }

        /// <summary>
        /// StringScriptProvider.ApplyChange sets this when the changed range now holds no text, so
        /// StartIndex equals NewEndIndex.
        /// </summary>
        public bool IsDeletion { get { return isDeletion; } }
    }
}
