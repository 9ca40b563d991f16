namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    public class Line
    {
        private string m_Line;
        private long m_StartIndex;

        /// <summary>
        /// startIndex is the character offset of the line from the start of the block, counting the
        /// LF and any added CR.
        /// </summary>
        internal Line(string contents, long startIndex)
        {
            m_Line = contents;
            m_StartIndex = startIndex;
        }

        /// <summary>
        /// The line in a string form
        /// </summary>
        public string Contents
        {
            get { return m_Line; }
        }

        /// <summary>
        /// Gets the index of the start of this line from the beginning of the <see cref="ExecutionBlock"/>.
        /// </summary>
        public long StartIndex
        {
            get { return m_StartIndex; }
        }
    }
}
