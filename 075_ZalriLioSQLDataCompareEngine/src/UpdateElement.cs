/*
 * Holds a table name and the column/value pairs that an UPDATE sets on it. One constructor wraps a
 * single ready-made pair. The other walks a parsed SET list: each item's first child gives the
 * column name and its sibling's first expression gives the value.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;

namespace ZalriLio.SQLDataCompare.Engine
{
    class UpdateElement
    {
        private readonly string m_TableName;
        private readonly ColumnValuePairs m_UpdatedColumns;

        internal UpdateElement(ObjectValuePair ovp, string tableName)
        {
            m_TableName = tableName;
            m_UpdatedColumns = new ColumnValuePairs(true);
            m_UpdatedColumns.Add(ovp);
        }

        internal UpdateElement(Element setList, string tableName)
        {
            m_TableName = tableName;
            m_UpdatedColumns = new ColumnValuePairs(true);
            
            // Each child is cast without checks. The first child must be a Name and its sibling an
            // ExpressionList, otherwise an InvalidCastException is thrown. Only the first
            // expression in the list is used.
            for (var child = setList.FirstChild; child != null; child = child.NextSibling)
            {
                var col = ((Name)child.FirstChild).Object;
                var val = (ExpressionList)child.FirstChild.NextSibling;
                // The pair starts with a null value, and PopulateWithNode then fills it from the
                // expression node.
                var ovp = new ObjectValuePair(col, null);
                ovp.PopulateWithNode(val.FirstChild);
                m_UpdatedColumns.Add(ovp);
            }
        }

        internal string TableName
        {
            get { return m_TableName; }
        }

        internal ColumnValuePairs UpdatedColumns
        {
            get { return m_UpdatedColumns; }
        }
    }
}
