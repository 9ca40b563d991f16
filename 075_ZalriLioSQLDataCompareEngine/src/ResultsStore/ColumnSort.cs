namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
    /// <summary>
    /// class to store the sort 
    /// </summary>
    public sealed class ColumnSort
    {
        /// <summary>
        /// the type of sort Ascending descending
        /// </summary>
        public bool Ascending
        {
            get { return m_Ascending; }
            set { m_Ascending = value; }
        }

        /// <summary>
        /// A special case sort -- currently only done for results page
        /// </summary>
        public bool SortByType
        {
            get;
            set;
        }

        /// <summary>
        /// The FieldPair the sort is on
        /// </summary>
        public FieldPair FieldPair
        {
            get;
            set;
        }

        /// <summary>
        /// If the sort isn't based on the FieldPair type determines
        /// if we are sorting on one database or both
        /// </summary>
        public bool InOne
        {
            get;
            set;
        }

        bool m_Ascending = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fieldPair"></param>
        /// <param name="inOne"></param>
        public ColumnSort(FieldPair fieldPair, bool inOne)
        {
            FieldPair = fieldPair;
            InOne = inOne;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ColumnSort()
        {
            // The parameterless form sorts by row category and has no FieldPair.
            SortByType = true;
        }
    }
}
