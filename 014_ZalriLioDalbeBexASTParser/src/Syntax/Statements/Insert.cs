/*
 * Exposes an insert node's children by fixed position (top part, target, columns, output). As an
 * alias target, it pushes a table alias onto the column children, replacing any alias property
 * already set there.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public class Insert : Element, ITableAliasTarget, ITop, IOutput
    {
        public TopPart TopPart
        {
            get
            {
                return (TopPart)(getFirstChild());
            }
        }

        public Element InsertIntoWhat
        {
            get
            {
                return (getFirstChild().getNextSibling());
            }
        }

        public Element Columns
        {
            get
            {
                return (getFirstChild().getNextSibling().getNextSibling());
            }
        }

        public Element Output
        {
            get
            {
                return (getFirstChild().getNextSibling().getNextSibling().getNextSibling());
            }
        }

        #region ITableAliasTarget Members

        public void ApplyAlias(TableAliasProperty prop, TableAlias alias)
        {
            // Skipped when there is no third child; Replace lets this alias override earlier
            // values on the columns.
            Columns?.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Replace, alias);
        }

        #endregion
    }
}
