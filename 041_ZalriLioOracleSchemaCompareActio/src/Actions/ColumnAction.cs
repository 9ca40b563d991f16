/*
 * Shared base for actions that add or drop columns of one table in a single ALTER TABLE statement.
 * The constructor pairs each column difference with a column chosen by the subclass (source or
 * target side), and it also takes a converter that turns each column into its script text. GetSql
 * emits three groups in a fixed order: per-column default rewrites for columns that exist only in
 * the target, then the main ALTER TABLE statement when the subclass supplies a table action
 * keyword, then any extra commands. Subclasses change the output by overriding TableAction,
 * GetReplacementColumns, GetExtraColumnProperties and GetExtraCommands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ColumnAction : MultiDifferenceAction<ColumnDifference>
    {
        private readonly Converter<IColumn, string> m_Scripter;
        private readonly ITableObject m_Parent;
        private readonly IEnumerable<KeyValuePair<ColumnDifference, IColumn>> m_Columns;

        protected abstract string TableAction { get; }

        /// <summary>
        /// Derives the top-level difference from each column difference's GetParent through
        /// Utils.GetFirstItemProperty.
        /// </summary>
        internal static ISchemaObjectDifference GetParentDifference(IList<ColumnDifference> columns)
        {
            Converter<ColumnDifference, ISchemaObjectDifference> convert =  d => d.GetParent();
            return Utils.GetFirstItemProperty(columns, convert);
        }

        internal ColumnAction(ICollection<ColumnDifference> columns, Converter<ColumnDifference, IColumn> getColumn, Converter<IColumn, string> getColumnScript, SyncScriptInformation scriptinfo)
            : base(columns, scriptinfo)
        {
            // ToArray fixes the pairs once, so getColumn runs a single time per difference and
            // later enumerations see the same columns.
            m_Columns = columns.Select(diff => new KeyValuePair<ColumnDifference, IColumn>(diff, getColumn(diff))).ToArray();
            m_Scripter = getColumnScript;
            // The parent table is taken from the paired columns through
            // Utils.GetFirstItemProperty, not from the differences.
            m_Parent = Utils.GetFirstItemProperty(m_Columns, c => c.Value.Parent);
        }

        protected ITableObject Parent
        {
            get { return m_Parent; }
        }

        public IEnumerable<IColumn> Columns
        {
            get { return GetColumns(m_Columns); }
        }

        public sealed override ISchemaObjectDifference TopLevelDifference
        {
            // Recomputed from Differences on each read instead of being cached.
            get { return GetParentDifference(Differences); }
        }

        internal sealed override string ActionIdentifier
        {
            get { return m_Parent.FullyQualifiedName + " " + Columns.GetList(c => c.FullyQualifiedName, ' '); }
        }

        public IEnumerable<ColumnDifference> ColumnDifferences
        {
            get { return Differences; }
        }

        /// <summary>
        /// Hook that lets a subclass substitute the column objects scripted into the parenthesized
        /// list; by default these are the constructor's pairs.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<ColumnDifference, IColumn>> GetReplacementColumns()
        {
            return m_Columns;
        }

        /// <summary>
        /// Null or empty means no extra text follows the column list.
        /// </summary>
        protected virtual string GetExtraColumnProperties()
        {
            return null;
        }

        protected virtual IList<string> GetExtraCommands()
        {
            return new string[0];
        }

        internal override IList<string> GetSql()
        {
            var sqlCommands = new List<string>();

            // These per-column statements come before the main ALTER TABLE so they run against the
            // target columns while those columns still exist.
            sqlCommands.AddRange(GetColumnsToAlterBeforeDropping());

            // An empty or null TableAction skips the main statement, leaving only the surrounding
            // commands.
            if (!string.IsNullOrEmpty(TableAction))
            {
                sqlCommands.Add(GetTableAction());
            }

            sqlCommands.AddRange(GetExtraCommands());

            return sqlCommands;
        }

        private IEnumerable<string> GetColumnsToAlterBeforeDropping()
        {
            // Picks columns present only in the target whose default is DEFAULT ON NULL but not
            // the identity form, and for each one emits MODIFY with a plain DEFAULT and the
            // column's expression on the mapped target table.
            return m_Columns
                .Where(x => x.Key.ComparisonStatus == ComparisonStatus.OnlyInTarget)
                .Select(x => x.Key.ObjectInTarget)
                .Where(x => x.DefaultOnNull && !x.IdentityDefaultOnNull)
                .Select(x => string.Format("ALTER TABLE {0} MODIFY ({1} DEFAULT {2});", ScriptInfo.GetMappedFQN(x.Parent), x.FullyQualifiedName, x.Expression));
        }

        private string GetTableAction()
        {
            var sw = new StringWriter();
            // Produces a prefix such as "ALTER TABLE <mapped table> ADD " before the column list.
            sw.AppendFormat("ALTER TABLE {0} {1} ", ScriptInfo.GetMappedFQN(m_Parent), TableAction);
            sw.AppendParensList(GetColumns(GetReplacementColumns()), m_Scripter);

            // Nested table storage clauses are added only when creating columns and only when the
            // top-level difference is a table difference.
            if (ActionType == ActionType.CreateColumn)
            {
                TableDifference tableDifference = TopLevelDifference as TableDifference;
                if (tableDifference != null)
                {
                    foreach (NestedTableDifference nestedTable in tableDifference.NestedTables)
                    {
                        // Nested tables that are different or new in the source each get a NESTED
                        // TABLE ... STORE AS clause on its own line.
                        if (nestedTable.ComparisonStatus == ComparisonStatus.Different || nestedTable.ComparisonStatus == ComparisonStatus.OnlyInSource)
                        {
                            sw.Append(GetNestedTableClause(nestedTable.ObjectInSource));
                        }
                    }
                }
            }
            
            var extra = GetExtraColumnProperties();

            // Extra column properties start on a new line after the column list and any nested
            // table clauses.
            if (!string.IsNullOrEmpty(extra))
            {
                sw.AppendLine();
                sw.Append(extra);
            }

            return sw.ToString();
        }

        private static string GetNestedTableClause(INestedTable nestedTable)
        {
            var sw = new StringWriter();
            sw.AppendLine();
            // Both the nested item and the storage table pass through StringUtils.QualifyName
            // before being placed in the clause.
            sw.AppendFormat("NESTED TABLE {0} STORE AS {1}", StringUtils.QualifyName(nestedTable.NestedItem),
                StringUtils.QualifyName(nestedTable.StorageTable));
            return sw.ToString();
        }

        private static IEnumerable<IColumn> GetColumns(IEnumerable<KeyValuePair<ColumnDifference, IColumn>> cols)
        {
            return cols.Select(kvp => kvp.Value);
        }
    }
}
