namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// A single completion fragment, allowing completions to do complex opertations in the editor.
    /// </summary>
    public class DefaultCompletionFragment : ICompletionFragment
    {
        /// <summary>
        /// Every field is fixed at construction, so a fragment never changes after it is built.
        /// </summary>
        private string fragment;
        private CaretPosition insertionStartPosition;
        private CaretPosition insertionEndPosition;
        private CaretPosition caretPositionOverride;

        /// <summary>
        /// Constructor. Initializes the fragment with insertion start and end positions.
        /// </summary>
        public DefaultCompletionFragment(string fragment, CaretPosition startPosition, CaretPosition endPosition, CaretPosition caretPosition)
        {
            this.fragment = fragment;
            this.insertionStartPosition = startPosition;
            this.insertionEndPosition = endPosition;
            this.caretPositionOverride = caretPosition;
        }

        /// <summary>
        /// Gets the text fragment to insert.
        /// </summary>
        public string ScriptFragment
        {
            get { return fragment; }
        }

        /// <summary>
        /// Gets the text fragment to insert as an array of characters.
        /// </summary>
        public char[] ScriptFragmentChars
        {
            // Each call returns a new array, so changing it does not alter the fragment. A null
            // fragment throws here.
            get { return fragment.ToCharArray(); }
        }

        /// <summary>
        /// Gets the position within the script at which the script fragment should be inserted.
        /// </summary>
        public CaretPosition InsertionStartPosition
        {
            get { return insertionStartPosition; }
        }

        /// <summary>
        /// Gets the end position within the script where the script fragment should be inserted.
        /// </summary>
        public CaretPosition InsertionEndPosition
        {
            get { return insertionEndPosition; }
        }

        /// <summary>
        /// Gets the position within the script that the caret should be placed in following
        /// insertion of the script fragment.
        /// </summary>
        public CaretPosition CaretPosition
        {
            get { return this.caretPositionOverride; }
        }

        /// <summary>
        /// Gets a string representation of the instance.
        /// </summary>
        /// <returns>a string representation of the instance.</returns>
        public override string ToString()
        {
            return string.Format("'{0}'; insertion start = ({1}); insertion end = ({2}); caret position = ({3})",
                this.ScriptFragment, 
                this.InsertionStartPosition,
                this.InsertionEndPosition,
                this.CaretPosition);
        }

    }
}
