/*
 * Warning for a reference to the table being split that sits where it cannot be rewritten, such as
 * the target of an UPDATE.
 */
namespace ZalriLio.DalbeBex.Rewriter.Refactor.Errors
{
    public class UnsplittableTableReferenceWarning : Warning
    {
        private readonly string m_Table;

        public UnsplittableTableReferenceWarning(string tableName) : this(tableName, "A reference was found to {0} in a context where it could not be easily split: for example it may have been used as a target for an UPDATE statement")
        {
            m_Table = tableName;
        }

        /// <summary>
        /// detail is a string.Format pattern in which {0} becomes the table name, so any other
        /// braces in it must be escaped.
        /// </summary>
        public UnsplittableTableReferenceWarning(string tableName, string detail)
        {
            m_Table = tableName;
            Details = string.Format(detail, tableName);
        }

        public override string Message => $"Could not split all references to the table {m_Table}";

        public override string Details { get; }
    }
}
