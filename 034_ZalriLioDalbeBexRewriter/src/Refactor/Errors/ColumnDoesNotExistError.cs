/*
 * Reports a missing column as an Error: the constructor stores the column name, Message returns a
 * fixed resource text, and Details fills that name into a resource format string.
 */
namespace ZalriLio.DalbeBex.Rewriter.Refactor.Errors
{
    public sealed class ColumnDoesNotExistError : Error
    {
        public readonly string m_ColumnName;

        public ColumnDoesNotExistError(string columnName)
        {
            m_ColumnName = columnName;
        }

        public override string Message
        {
            get { return Messages.ColumnNameNotFoundError; }
        }

        public override string Details
        {
            // Details reads the name through the ColumnName property, so it shows the value set in
            // the constructor.
            get { return string.Format(Messages.ColumnNameNotFoundErrorDetails, ColumnName); }
        }

        public string ColumnName
        {
            get { return m_ColumnName; }
        }
    }
}
