/*
 * Produces the Oracle script that rebuilds a table whose differences need a full rebuild rather
 * than ALTERs. If either side is a temporary table, the target is simply dropped and re-created.
 * Otherwise the source definition is created under a random temp name, and the existing rows are
 * copied in through a column-by-column select list. The old table is then dropped and the temp
 * table renamed back. Finally, constraints, indexes and nested tables that were scripted under
 * generated names are renamed to their real names. The ScriptInfo options and issues decide
 * naming, type conversions and fill-in values, and warnings are added to ScriptInfo as a side
 * effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Shared.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class RebuildTableAction : ModifyAction<ITable, TableDifference>
    {
        /// <summary>
        /// Table script options that let the temp-table body swap selected columns for replacement
        /// objects and leave out the foreign keys this rebuild must not create.
        /// </summary>
        private sealed class ColReplTableScriptOptions : TableScriptOptions
        {
            readonly List<IConstraint> m_ConstraintsToExclude;
            readonly IDictionary<IColumn, IColumn> m_ColReplacements;
     
            public ColReplTableScriptOptions(string tableName, bool rebuild, List<IConstraint> constraintsToExclude, IDictionary<IColumn, IColumn> replacement)
                : base(tableName, rebuild)
            {
                m_ConstraintsToExclude = constraintsToExclude;
                m_ColReplacements = replacement;
            }

            /// <summary>
            /// Columns with no entry in the replacement map are scripted unchanged, so an empty map
            /// leaves every column as defined in the source.
            /// </summary>
            public override IColumn GetColumnReplacement(IColumn c)
            {
                IColumn replacement;
                if (!m_ColReplacements.TryGetValue(c, out replacement))
                    return c;
                return replacement;
            }

            /// <summary>
            /// Exclusion is by list membership of the constraint object, so only the exact objects
            /// taken from the dropped foreign key differences are omitted.
            /// </summary>
            public override bool IncludeConstraint(IConstraint constraint)
            {
                return !m_ConstraintsToExclude.Contains(constraint);
            }
        }

        /// <summary>
        /// Maps a table difference to its foreign key differences dropped because of dependencies;
        /// GetSql only looks up the entry for this action's own Difference.
        /// </summary>
        private readonly Dictionary<TableDifference, List<ForeignKeyConstraintDifference>> m_DroppedForignKeysDueToDependencies;
        /// <summary>
        /// Generated once per action, so the CREATE, INSERT, identity restore and RENAME statements
        /// in one GetSql call all name the same temp table.
        /// </summary>
        private readonly string m_TempName = NameGenerator.GenerateRandomTempName();


        internal RebuildTableAction(TableDifference diff,
            Dictionary<TableDifference, List<ForeignKeyConstraintDifference>> droppedForignKeysDueToDependencies,
            SyncScriptInformation scriptinfo)
            : base(diff, scriptinfo)
        {
            m_DroppedForignKeysDueToDependencies = droppedForignKeysDueToDependencies;
        }

        public override ActionType ActionType => ActionType.RebuildTable;

        internal override IList<string> GetSql()
        {
            // The script opens with the EnableTableChanges statements for the target and ends with
            // ResetTableChanges, so everything in between runs inside that pair.
            var sql = TableScripter.EnableTableChanges(Difference.ObjectInTarget, ScriptInfo).ToList();

            // Temporary tables are dropped and re-created from the source definition, so their
            // rows are not carried over and none of the rename steps below apply.
            if (Difference.ObjectInSource.Temporary || Difference.ObjectInTarget.Temporary)
            {
                sql.Add(string.Format("DROP TABLE {0};", Difference.ObjectInTarget.FullyQualifiedName));
                foreach (Region region in TableScripter.ScriptObject(Difference.ObjectInSource, ScriptInfo))
                {
                    sql.AddRange(region.Statements);
                }
                return sql;
            }

            // Item1 lists the new table's columns to insert into; Item2 lists the matching
            // expressions over the existing table's columns, in the same order.
            var columnLists = GetColumnSelectList(Difference);
            String selectList = columnLists.Item1, selectTargetList = columnLists.Item2;

            // With ExcludeTargetSchemaName set, the table is named without its schema; this same
            // name is reused for the SELECT, the DROP and the later RENAME CONSTRAINT, which then
            // refers to the renamed temp table.
            var tableNameForRestoreData = ScriptInfo.Options[Option.ExcludeTargetSchemaName] ? 
                StringUtils.QualifyName(Difference.ObjectInTarget.Name) : 
                Difference.ObjectInTarget.FullyQualifiedName;

            List<IConstraint> constraintsToExclude = new List<IConstraint>();
            List<ForeignKeyConstraintDifference> foreignKeys;
            // Foreign keys dropped for dependency reasons are left off the temp table; only
            // differences that still have a source constraint contribute, since a null source has
            // nothing to exclude.
            if (m_DroppedForignKeysDueToDependencies.TryGetValue(Difference, out foreignKeys))
            {
                foreach (
                    ForeignKeyConstraintDifference nestedForignKey in
                        foreignKeys.Where(f => f.ObjectInSource != null))
                    constraintsToExclude.Add(nestedForignKey.ObjectInSource);
            }

            // The rebuild flag and the column replacements make the body script use the temp name
            // and substitute columns such as GENERATED ALWAYS identities.
            var tablescriptoptions = new ColReplTableScriptOptions(m_TempName, true, constraintsToExclude, GetColumnReplacements());
            sql.Add(TableScripter.GetTableBodyText(Difference.ObjectInSource, tablescriptoptions, ScriptInfo));

            string tempTableFQN = ScriptInfo.Options[Option.ExcludeTargetSchemaName]
                                  ? StringUtils.QualifyName(m_TempName)
                                  : StringUtils.BuildFullyQualifiedName(Difference.ObjectInTarget.Schema, m_TempName);
            // External tables get no INSERT, because their data is not stored in the table itself.
            if (Difference.ObjectInSource.TableOrganization != TableOrganization.External)
                sql.Add(string.Format("INSERT INTO {0}({1}) SELECT {2} FROM {3};", tempTableFQN, selectList, selectTargetList, tableNameForRestoreData));

            // Identity fix-ups must run after the data copy and before the rename, since they
            // address the temp table by its temp name.
            RestoreIdentityColumn(tempTableFQN, sql);

            // Dropping the original before the rename is required because the temp table takes
            // over the original name.
            sql.Add(string.Format("DROP TABLE {0};", tableNameForRestoreData));
            sql.Add(string.Format("ALTER TABLE {0} RENAME TO {1};", tempTableFQN, StringUtils.QualifyName(Difference.ObjectInTarget.Name)));

            //Clone the index dictionary because we're going to modify it
            var indexes = tablescriptoptions.ConstraintScriptOptions.Indexes.ToDictionary(index => index.Key, index => index.Value);

            // Each entry pairs a source constraint with the name it carried on the temp table, and
            // the RENAME CONSTRAINT restores its real name.
            foreach (var kvp in tablescriptoptions.ConstraintScriptOptions.Constraints)
            {
                var replacementQualifiedName = ScriptInfo.Options[Option.ExcludeTargetSchemaName]
                                                   ? StringUtils.QualifyName(kvp.Key.Name)
                                                   : kvp.Key.FullyQualifiedName;
                sql.Add(string.Format("ALTER TABLE {0} RENAME CONSTRAINT {1} TO {2}", 
                    tableNameForRestoreData, kvp.Value, replacementQualifiedName));

                //remove it from the indexes because we don't want to rename the index AND the replacement constraint
                var indexConstraint = kvp.Key as IIndexConstraint;
                // For a constraint backed by an index, the index is handled here rather than in
                // the general index loop, so it is not renamed twice.
                if (indexConstraint != null && indexConstraint.Index != null)
                {
                    string generatedName; 
                    // name used for the index on the temp table
                    if (!tablescriptoptions.ConstraintScriptOptions.Indexes.TryGetValue(indexConstraint.Index, out generatedName))
                        generatedName = kvp.Value;
                    var originalName = indexConstraint.Index.Name;
                    // A rename is skipped when the names already match or when ScriptInfo asks to
                    // keep the generated name for this index.
                    if (generatedName != originalName && !ScriptInfo.UseGeneratedNameForIndex(StringUtils.BuildFullyQualifiedName(Difference.ObjectInTarget.Schema, originalName)))
                    {
                        var oldIndexName = ScriptInfo.Options[Option.ExcludeTargetSchemaName]
                                               ? StringUtils.QualifyName(generatedName)
                                               : StringUtils.BuildFullyQualifiedName(Difference.ObjectInTarget.Schema, generatedName);
                        sql.Add(string.Format("ALTER INDEX {0} RENAME TO {1}", oldIndexName, originalName));
                    }


                    // we've now renamed it, remove it from the list of item to rename later on
                    if (indexConstraint.Index != null)
                        indexes.Remove(indexConstraint.Index);
                }
            }

            // Whatever remains are indexes not tied to a renamed constraint; each maps an index to
            // its temp-table name and follows the same skip rules as above.
            foreach (var kvp in indexes)
            {
                if (kvp.Key.Name != kvp.Value && !ScriptInfo.UseGeneratedNameForIndex(StringUtils.BuildFullyQualifiedName(Difference.ObjectInTarget.Schema, kvp.Key.Name)))
                {
                    var oldIndexName = ScriptInfo.Options[Option.ExcludeTargetSchemaName]
                                           ? StringUtils.QualifyName(kvp.Value)
                                           : StringUtils.BuildFullyQualifiedName(Difference.ObjectInTarget.Schema, kvp.Value);
                    sql.Add(string.Format("ALTER INDEX {0} RENAME TO {1}", oldIndexName, kvp.Key.Name));
                }
            }

            // Nested storage tables created for the temp table are renamed to the nested table
            // names the source definition declares.
            foreach (var kvp in tablescriptoptions.NestedTableScriptOptions.NestedTable)
            {
                var oldTableName = ScriptInfo.Options[Option.ExcludeTargetSchemaName] 
                                        ? StringUtils.QualifyName(kvp.Value) 
                                        : StringUtils.BuildFullyQualifiedName(Difference.ObjectInTarget.Schema, kvp.Value);
                sql.Add(string.Format("ALTER TABLE {0} RENAME TO {1}", oldTableName , StringUtils.QualifyName(kvp.Key.NestedTableName)));
            }

            // With IgnoreSupplementalLogGroups the target's existing log groups are re-applied;
            // otherwise the source's are.
            ITable logGroupTable = ScriptInfo.Options[Option.IgnoreSupplementalLogGroups]
                                               ? Difference.ObjectInTarget
                                               : Difference.ObjectInSource;
            Region logGroupRegion = TableScripter.LogGroupRegion(logGroupTable, ScriptInfo);
            if (logGroupRegion.StatementCount > 0)
                sql.AddRange(logGroupRegion.Statements);
            sql.AddRange(TableScripter.ResetTableChanges(Difference.ObjectInTarget, ScriptInfo));
            // Remaining table properties of the source definition are added after
            // ResetTableChanges, as the last statements.
            sql.AddRange(TableScripter.OtherTableProperties(Difference.ObjectInSource, ScriptInfo));
            return sql;
        }

        /// <summary>
        /// Re-applies identity settings on the temp table after the rows were copied, so a sequence
        /// can continue from the old values.
        /// </summary>
        private void RestoreIdentityColumn(string temptablefqn, ICollection<string> sql)
        {
            foreach (var c in Difference.Columns)
            {
                // Only columns that are identities in the source need this step; new and dropped
                // columns without a source identity are skipped.
                if (c.ObjectInSource != null && c.ObjectInSource.IdentitySequence != null)
                {
                    var origCol = c.ObjectInSource;

                    // When the old column was also an identity, the block reads its sequence's
                    // currval and restarts the new identity one increment later. For example,
                    // currval 100 with IncrementBy 1 gives START WITH 101. Error -8002 is mapped
                    // to currval_not_avail, and in that case the column is modified without a
                    // start value.
                    if (c.ObjectInTarget != null && c.ObjectInTarget.IdentitySequence != null)
                    {
                        string ddl = string.Format("DECLARE\r\n" +
"    currval NUMBER;\r\n" +
"    currval_not_avail EXCEPTION;\r\n" +
"    PRAGMA EXCEPTION_INIT (currval_not_avail, -8002);\r\n" +
"BEGIN\r\n" +
"    SELECT {0}.currval INTO currval FROM dual;\r\n" +
"    EXECUTE IMMEDIATE 'ALTER TABLE {1} MODIFY {2}{3}';\r\n" +
"    EXCEPTION\r\n" +
"    WHEN currval_not_avail THEN\r\n" +
"        EXECUTE IMMEDIATE 'ALTER TABLE {1} MODIFY {2}{4}';\r\n" +
"END;",
                            c.ObjectInTarget.IdentitySequence.FullyQualifiedName, 
                            temptablefqn,
                            origCol.FullyQualifiedName,
                            ModifyColumnAction.GetIdentityColumnModifySql(ScriptInfo, c, "START WITH ' || (currval + " + c.ObjectInSource.IdentitySequence.IncrementBy + ") || '"), 
                            ModifyColumnAction.GetIdentityColumnModifySql(ScriptInfo, c, null));
                        sql.Add(ddl);
                    }
                    else if (origCol.IdentityAlways)
                    {
                        var resetsql = new StringWriter("ALTER TABLE ");
                        resetsql.Append(temptablefqn);
                        resetsql.Append(" MODIFY ");
                        resetsql.Append(origCol.FullyQualifiedName);
                        resetsql.Append(ModifyColumnAction.GetIdentityColumnModifySql(ScriptInfo, c, null));
                        resetsql.Append(';');
                        sql.Add(resetsql.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Builds the column map used by ColReplTableScriptOptions; keys are source columns, so
        /// dropped columns never appear.
        /// </summary>
        private IDictionary<IColumn, IColumn> GetColumnReplacements()
        {
            var colReplacements = new Dictionary<IColumn, IColumn>();
            foreach (ColumnDifference colDiff in Difference.Columns)
            {
                // GENERATED ALWAYS identity columns are always replaced, and RestoreIdentityColumn
                // later puts the identity back on the copied table.
                if (colDiff.ObjectInSource != null && colDiff.ObjectInSource.IdentityAlways)
                {
                    colReplacements.Add(colDiff.ObjectInSource, new ReplacementIdentityColumn(colDiff.ObjectInSource));
                }
                else
                {
                    DifferenceIssues diffErrors;
                    // Other columns are replaced only when ScriptInfo recorded issues for their
                    // difference, such as a chosen conversion or a fill-in value.
                    if (colDiff.ObjectInSource != null && ScriptInfo.Issues.TryGetValue(colDiff, out diffErrors))
                    {
                        colReplacements.Add(colDiff.ObjectInSource, new ReplacementColumn(colDiff.ObjectInSource, diffErrors, false));
                    }
                }
            }
            return colReplacements;
        }

        private Tuple<string, string> GetColumnSelectList(TableDifference tableDiff)
        {
            // Columns copied are those in the new definition that are visible, and are either not
            // expression-based or already present in the target. Virtual columns are left out
            // unless they are nested tables or XML.
            var columnDiffList =
                new List<ColumnDifference>(tableDiff.Columns.Where
                    (
                        c =>
                        c.ObjectInSource != null &&
                        !c.ObjectInSource.Hidden &&
                        (c.ObjectInSource.Expression == null || c.ObjectInTarget != null) &&
                        (!c.ObjectInSource.Virtual || SchemaCompare.Scripters.Utils.IsNestedTable(c.ObjectInSource.Datatype) || c.ObjectInSource.Datatype.IsXML)
                    )
                );

            var targetColumns = new string[columnDiffList.Count];
            for (int i = 0; i < columnDiffList.Count; i++)
            {
                var cd = columnDiffList[i];
                
                //each column (in the order they are in the new table, also target list) will have the percommand difference issues attached to it
                DifferenceIssues diffErrors;
                // diffErrors stays null when no issues were recorded for this column, and every
                // later use checks for that.
                ScriptInfo.Issues.TryGetValue(cd, out diffErrors);
                var sourceColumn = cd.ObjectInSource;
                var targetColumn = cd.ObjectInTarget;

                if (targetColumn != null)
                {
                    string targetDataTypeString;
                    ResolutionType resolutionType;
                    // An issue-supplied conversion wins over the computed one, unless its
                    // resolution is Skip.
                    if (diffErrors != null && diffErrors.HasDatatypeConversion(out resolutionType, out targetDataTypeString) && resolutionType != ResolutionType.Skip)
                    {
                        targetColumns[i] = targetDataTypeString;
                    }
                    else
                    {
                        ConversionType conversionType = DatatypeConversions.GetConversionType(sourceColumn.Datatype,
                                                                                              targetColumn.Datatype,
                                                                                              ScriptInfo);
                        // Implicit conversions copy the column as is. Explicit conversions wrap it
                        // in the format string from GetConversionFunction, except when that string
                        // is empty or reverse has a value. None leaves the entry empty, so the
                        // column becomes NULL and a warning names both datatypes.
                        switch (conversionType)
                        {
                            case ConversionType.Implicit:
                                targetColumns[i] = targetColumn.FullyQualifiedName;
                                break;
                            case ConversionType.Explicit:
                                bool? reverse;
                                string convertTo = DatatypeConversions.GetConversionFunction(sourceColumn.Datatype,
                                                                                             targetColumn.Datatype,
                                                                                             ScriptInfo, out reverse);
                                if (String.IsNullOrEmpty(convertTo))
                                    targetColumns[i] = targetColumn.FullyQualifiedName;
                                else if (!reverse.HasValue)
                                    targetColumns[i] = String.Format(convertTo, targetColumn.FullyQualifiedName);
                                else
                                    targetColumns[i] = targetColumn.FullyQualifiedName;
                                break;
                            case ConversionType.None:
                                ScriptInfo.Warnings.Add(WarningType.UnsupportedDatatypeConversion, tableDiff,
                                                        targetColumn,
                                                        DatatypeScripter.ScriptDatatype(targetColumn.Datatype, null),
                                                        DatatypeScripter.ScriptDatatype(sourceColumn.Datatype, null));
                                break;
                        }
                    }
                    String valueForMergeIntoUpdateSet;
                    // A recorded insert value fills gaps in existing data. For example, an
                    // expression E with value 0 becomes COALESCE(E, 0), so null rows get 0.
                    if (!String.IsNullOrEmpty(targetColumns[i]) && diffErrors != null && diffErrors.HasInsertValue(out valueForMergeIntoUpdateSet))
                    {
                        targetColumns[i] = "COALESCE(" + targetColumns[i] + ", " + valueForMergeIntoUpdateSet + ")";
                    }
                    // Conversion warnings are added for every column present on both sides,
                    // whichever branch produced its expression.
                    DatatypeConversions.AddConversionWarnings(tableDiff, cd, ScriptInfo.Warnings);
                }
                else
                //this column is not in the target, insert a value
                {
                    string valueForInsert;
                    // A new column gets the recorded insert value only when it is NOT NULL;
                    // nullable new columns are filled with NULL.
                    if (!sourceColumn.Nullable && diffErrors!=null && diffErrors.HasInsertValue(out valueForInsert))
                    {
                        targetColumns[i] = valueForInsert;
                    }
                }
                // This is the fallback for any column still without an expression, including
                // unsupported conversions.
                if (string.IsNullOrEmpty(targetColumns[i]))
                    targetColumns[i] = "NULL";//no value available for this column, so it gets NULL
            }

            // Columns that exist only in the target are not copied; their names are joined into
            // one warning so the data loss is reported.
            List<ColumnDifference> droppedCols = tableDiff.Columns.Where(d => d.ObjectInSource == null).ToList();
            if (droppedCols.Count > 0)
                ScriptInfo.Warnings.Add(WarningType.DropColumnsDuringRebuild,
                                        tableDiff,
                                        string.Join(", ", droppedCols.Select(cd => StringUtils.QualifyName(cd.ObjectInTarget.Name)).ToArray()));


            // The insert list uses the source columns in the same order as targetColumns, so
            // position i in both strings refers to the same column.
            string[] sourceColumns = new string[columnDiffList.Count];
            for (int i = 0; i < columnDiffList.Count; i++)
                sourceColumns[i] = columnDiffList[i].ObjectInSource.FullyQualifiedName;
            return new Tuple<string, string>(string.Join(",", sourceColumns), string.Join(",", targetColumns));
        }
    }
}
