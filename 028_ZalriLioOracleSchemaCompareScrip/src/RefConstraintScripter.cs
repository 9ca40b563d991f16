/*
 * Produces the REF column clause of table DDL, either WITH ROWID or SCOPE IS a mapped table. The
 * out-of-line form names the column and the inline form omits it. Both public methods delegate to
 * GetConstraintSql and differ only in the includeColumn flag.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    static class RefConstraintScripter
    {
        public static string GetOutOfLineConstraintSql(IRefConstraint constraint, IScriptInformation scriptInfo)
        {
            return GetConstraintSql(constraint, true, scriptInfo);
        }

        public static string GetInlineConstraintSql(IRefConstraint constraint, IScriptInformation scriptInfo)
        {
            return GetConstraintSql(constraint, false, scriptInfo);
        }

        private static string GetConstraintSql(IRefConstraint constraint, bool includeColumn, IScriptInformation scriptInfo)
        {
            StringWriter sql = new StringWriter();

            // WITH ROWID takes precedence over scope, and a constraint that is neither yields an
            // empty string. For example, the out-of-line form for column C with rowid gives REF
            // (qualified C) WITH ROWID.
            if (constraint.WithRowId)
            {
                if (includeColumn)
                {
                    sql.AppendFormat("REF ({0}) ", constraint.ColumnName.QualifyName());
                }
                sql.Append("WITH ROWID");
            }
            else if (constraint.IsScoped)
            {
                sql.Append("SCOPE");
                if (includeColumn)
                {
                    sql.AppendFormat(" FOR ({0})", constraint.ColumnName.QualifyName());
                }
                sql.Append(" IS ");
                sql.AppendFormat("{0}", scriptInfo.GetMappedFQN(constraint.ScopedTableSchema, constraint.ScopedTableName));
            }

            return sql.ToString();
        }
    }
}
