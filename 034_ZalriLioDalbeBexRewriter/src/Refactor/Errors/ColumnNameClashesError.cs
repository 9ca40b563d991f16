/*
 * Reports a column name that cannot be resolved because several tables have a column with that
 * name. Message names only the column, while Details also lists the tables.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.DalbeBex.Rewriter.Refactor.Errors
{
    public sealed class ColumnNameClashesError : Error
    {
        public ColumnNameClashesError(string column, ICollection<string> tables)
        {
            ClashingColumn = column;
            Tables = tables;
        }

        /// <summary>
        /// Each table is quoted, with ", " after all but the last two and " and " before the last.
        /// For a, b, c: i=0 gives "a, ", i=1 gives "b and ", i=2 gives "c". One table gives just
        /// its name, and none gives "".
        /// </summary>
        public string TableList
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // The enumerator moves once per index, so Count must match the number of items
                // enumerated.
                var enumerator = Tables.GetEnumerator();
                for (int i = 0; i < Tables.Count; ++i)
                {
                    enumerator.MoveNext();
                    sb.Append(Name.QuoteIdentifier(enumerator.Current));
                    if (i < (Tables.Count - 2))
                        sb.Append(", ");
                    else
                    {
                        if (i < (Tables.Count - 1))
                            sb.Append(" and ");
                    }
                }
                return sb.ToString();
            }
        }

        public override string Message => $"The column {ClashingColumn} could not be resolved as a column with that name exists in several tables";

        public override string Details => $"The column {ClashingColumn} could not be resolved as a column with that name exists in the tables {TableList}";

        public string ClashingColumn { get; }
        public ICollection<string> Tables { get; }
    }
}
