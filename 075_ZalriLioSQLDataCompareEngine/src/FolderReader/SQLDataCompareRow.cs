/*
 * Pairs one parsed INSERT with the UPDATE elements that follow it and exposes them as a single
 * row. The table name comes from the insert, or from the first update when there is no insert.
 * Column values are merged lazily on first access and cached, as is the end position, which is the
 * insert's tree start.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    class SQLDataCompareRow
    {
        readonly Insert m_Insert;
        readonly IList<UpdateElement> m_AssociatedUpdates;
        ColumnValuePairs m_CoalescedColumnValuePairs;
        /// <summary>
        /// -1 means not yet computed, so the position is found once and then reused.
        /// </summary>
        int m_EndFilePosition = -1;

        internal SQLDataCompareRow(Insert ins, IList<UpdateElement> upds)
        {
            m_Insert = ins;
            m_AssociatedUpdates = upds;
        }

        internal Int32 EndFilePosition
        {
            get
            {
                if (m_EndFilePosition == -1)
                {
                    // Note: we assume that we have read the whole line of the script...
                    // that if it's an INSERT statment, the whole statement is included.
                    m_EndFilePosition = FindEndFilePosition();
                }
                return m_EndFilePosition;
            }
        }

        private int FindEndFilePosition()
        {
            // we need to read from the previous INSERT statment to the treestart of this one.
            return Insert.TreeStart;
        }

        internal Insert Insert
        {
            get { return m_Insert; }
        }

        internal IList<UpdateElement> AssociatedUpdates
        {
            get { return m_AssociatedUpdates; }
        }

        internal string TableName
        {
            get
            {
                if (Insert != null)
                    return Insert.TableName;
                // Without an insert at least one update is needed; NextDataCompareStatement
                // returns null instead of a row when both are absent.
                return AssociatedUpdates[0].TableName;
            }
        }

        internal ColumnValuePairs ColumnValues
        {
            get
            {
                if (m_CoalescedColumnValuePairs == null)
                {
                    if (m_AssociatedUpdates == null || m_AssociatedUpdates.Count == 0)
                    {
                        // With no updates the insert's own collection is returned as is, not a
                        // copy.
                        m_CoalescedColumnValuePairs = Insert.ColumnValues;
                    }
                    else
                    {
                        m_CoalescedColumnValuePairs = new ColumnValuePairs(true);
                        foreach (ObjectValuePair pair in Insert.ColumnValues)
                        {
                            // StringBuilder values are cloned so the appends below leave the
                            // insert's own values unchanged.
                            System.Text.StringBuilder insertVal = pair.ColumnValue as System.Text.StringBuilder;
                            m_CoalescedColumnValuePairs.Add(new ObjectValuePair(pair.ColumnIdentifier, insertVal != null ? new System.Text.StringBuilder(insertVal.ToString()) : pair.ColumnValue));
                        }

                        foreach (UpdateElement upd in m_AssociatedUpdates)
                        {
                            foreach (ObjectValuePair pair in upd.UpdatedColumns)
                            {
                                // Each update's value is appended to the matching column's text,
                                // in update order: an insert value "ab" followed by updates "cd"
                                // then "ef" gives "abcdef".
                                System.Text.StringBuilder existingVal = m_CoalescedColumnValuePairs[pair.ColumnIdentifier].ColumnValue as System.Text.StringBuilder;
                                existingVal.Append(pair.ColumnValue);
                            }
                        }
                    }
                }
                return m_CoalescedColumnValuePairs;
            }
        }
    }
}
