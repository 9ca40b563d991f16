/*
 * Computes the FullTextTypeColumn value for view column definitions. It looks up the full-text
 * index column by object id and column id, and caches each lookup per pair in a dictionary.
 * GetValue decodes the column id from the arguments and delegates to GetViewColumnInfo, which
 * queries the full-text index columns view through BackupViews.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class __SCVCTCFunction : TableDefinitionComponents.ITCFunction
    {
        /// <summary>
        /// View id passed to BackupViews.GetView.
        /// </summary>
        private const int c_FullTextIndexColumnsView = 42;

        private readonly BackupViews m_BackupViews;

        internal __SCVCTCFunction(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
            m_DictVCI = new Dictionary<long, __ViewColumnInfo>(10);
        }

        internal struct __ViewColumnInfo
        {
            internal object m_FullTextTypeColumn;
        }

        /// <summary>
        /// Caches every result per (object id, column id) pair, including null results, so each
        /// pair is queried only once.
        /// </summary>
        private readonly Dictionary<long, __ViewColumnInfo> m_DictVCI;

        private __ViewColumnInfo GetViewColumnInfo(int objectID,int typeColumnID)
        {
            __ViewColumnInfo retVal;
            // Packs both ids into one key: the object id goes in the low 32 bits and the column id
            // in the high 32 bits. For example, object 5 with column 2 gives 2 << 32 | 5 =
            // 8589934597.
            long objcolumn = objectID;
            objcolumn |= ((long)typeColumnID) << 32;

            if (m_DictVCI.TryGetValue(objcolumn, out retVal))
                return retVal;

            // GetView creates the view on its first request and reuses it afterwards; only its
            // name is needed here.
            BackupView viewFullTextIndexColumns = m_BackupViews.GetView(c_FullTextIndexColumnsView);
            IDbCommand cmd = m_BackupViews.GetCommand();
            cmd.CommandTimeout = BackupViews.s_CreateViewTimeout;
            // Both ids are ints, so they are concatenated into the SQL text as plain numbers.
            cmd.CommandText =
"SELECT \r\n" +
"                                      fisc.name AS FullTextTypeColumn\r\n" +
"                                   FROM " + viewFullTextIndexColumns.ViewName + " fisc \r\n" +
"                                   WHERE fisc.column_id = " + typeColumnID + " AND fisc.object_id=" + objectID;

            DatabaseHelperResultSet db = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

            // Only the first matching row is used; when no row matches, the cached value is null.
            retVal.m_FullTextTypeColumn = (db.Read() ? db["FullTextTypeColumn"] : null);
            db.Close();
            m_DictVCI.Add(objcolumn, retVal);
            return retVal;
        }

        /// <summary>
        /// Only "FullTextTypeColumn" produces a value; every other name returns null. args[0] must
        /// be a boxed int object id. args[1] carries the column id as ASCII text bytes.
        /// </summary>
        object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args, out bool saveMe)
        {
            saveMe = true;
            if (tdc.Name == "FullTextTypeColumn")
            {
                if (args[1] == null || args[1] == DBNull.Value)
                    return null;

                int cid;
                // The bytes are decoded as ASCII and parsed; for example, the bytes of "12" become
                // column id 12. Text that is not a number returns null without any lookup.
                if (int.TryParse(new System.Text.ASCIIEncoding().GetString((byte[])(args[1])), out cid))
                    return GetViewColumnInfo(((int)(args[0])),cid).m_FullTextTypeColumn;
                else
                    return null;
            }
            else
                return null;
        }
    }
}
