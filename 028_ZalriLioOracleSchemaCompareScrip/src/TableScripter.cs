/*
 * Builds Oracle DDL text for a table from an ITable model and the IScriptInformation mapping and
 * options. ScriptTable gathers the output into a RegionCollection with three parts: the CREATE
 * TABLE statement, an optional supplemental-log-group region, and a region of follow-up ALTER and
 * COMMENT statements. GetTableBodyText writes the statement in a fixed order: header, columns with
 * inline constraints, out-of-line constraints, temporary-table clause, physical properties, then
 * table properties. The public string helpers build single ALTER statements for locks, read-only
 * state, ILM policies, periods and foreign keys, so table-difference code can emit them one at a
 * time.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Scripters.Clauses;
using ZalriLio.Oracle.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ZalriLio.Oracle.SchemaCompare.Scripters;
/// <summary>
/// Holds no state of its own, and every member is static. The only outside state read is the shared
/// engine setting consulted in UseSystemNamedIndex.
/// </summary>
public static class TableScripter
{
    /// <summary>
    /// Scripts the table with foreign keys included in the column list, because dependencyFree is
    /// false.
    /// </summary>
    public static RegionCollection ScriptObject(ITable t, IScriptInformation scriptInfo)
    {
        return ScriptTable(t, scriptInfo, false);
    }
    /// <summary>
    /// Scripts the table without its foreign keys. AddFKs can later produce those foreign keys as
    /// separate ALTER TABLE statements.
    /// </summary>
    public static RegionCollection ScriptDependencyFreeTable(ITable t, IScriptInformation scriptInfo)
    {
        return ScriptTable(t, scriptInfo, true);
    }
    public static RegionCollection ScriptTable(ITable t, IScriptInformation scriptInfo, bool dependencyFree)
    {
        // dependencyFree is negated into the third option argument. ScriptOutOfLineConstraints
        // adds foreign keys only when IncludeDependencies is set on these options.
        var tableScriptOptions = new TableScriptOptions(t.Name, false, !dependencyFree);
        var regCol = new RegionCollection
        {
            TableBodyRegion(t, scriptInfo, tableScriptOptions)
        };
        // The log group region is skipped entirely when the option is set. The body region and the
        // properties region are always added, in that order.
        if (!scriptInfo.Options[Option.IgnoreSupplementalLogGroups])
        {
            regCol.Add(LogGroupRegion(t, scriptInfo));
        }
        regCol.Add(TablePropertiesRegion(t, scriptInfo));
        return regCol;
    }
    private static Region TableBodyRegion(ITable t, IScriptInformation scriptInfo, TableScriptOptions tableScriptOptions)
    {
        return new Region(RegionNames.ObjectCreation, GetTableBodyText(t, tableScriptOptions, scriptInfo));
    }
    /// <summary>
    /// Writes one complete statement ending in ';'. An object table gets "OF type" and no column
    /// list. Any other table gets a parenthesised, indented list with one item per line, each
    /// followed by a comma.
    /// </summary>
    public static string GetTableBodyText(ITable t, TableScriptOptions tableScriptOptions, IScriptInformation scriptInfo)
    {
        var sw = new StringWriter();
        sw.Append("CREATE ");
        if (t.Temporary)
        {
            sw.Append("GLOBAL TEMPORARY ");
        }
        sw.Append("TABLE ");
        sw.Append(scriptInfo.GetMappedFQN(t.Schema, tableScriptOptions.TableName));
        // Only user-generated columns are scripted, and each one may be swapped for a replacement
        // column by the options. The query is lazy, so it runs only in the relational branch.
        var columns = from x in t.Columns
                      where x.UserGenerated
                      select tableScriptOptions.GetColumnReplacement(x);
        if (t.TableType == TableType.Object)
        {
            sw.Append(" OF ");
            sw.Append(scriptInfo.GetMappedFQN(t.Schema, t.ObjectTableTypeName));
        }
        else
        {
            sw.AppendLine(" (");
            sw.Indent++;
            foreach (var column in columns)
            {
                sw.Append(ColumnScripter.ScriptColumn(column, scriptInfo));
                sw.Append(ScriptInlineConstraints(t, column, tableScriptOptions, scriptInfo));
                sw.AppendLine(",");
            }
            // Out-of-line constraints follow the columns, and each of them also ends with ",", so
            // the list stays comma-separated.
            ScriptOutOfLineConstraints(sw, t, tableScriptOptions, scriptInfo);
            if (t.TableOrganization == TableOrganization.Index)
            {
                // For an index-organized table the IOT constraint is written after the last comma,
                // which makes it the final list item. It is written here rather than in
                // ScriptOutOfLineConstraints, which skips it by reference.
                IndexConstraintScripter.GetConstraintSql(sw, scriptInfo.GetMappedSchema(t), tableScriptOptions.TableName, t.IOTConstraint, true, false, !t.Temporary, tableScriptOptions.ConstraintScriptOptions, scriptInfo, forceCreateIndex: false);
            }
            else
            {
                // For tables that are not index-organized there is no trailing IOT constraint, so
                // RemoveLastNewline(1) is applied to the end of the last item before the closing
                // line break and ')'.
                sw.RemoveLastNewline(1);
            }
            sw.AppendLine();
            sw.Indent--;
            sw.Append(')');
        }
        if (t.Temporary)
        {
            sw.AppendLine();
            sw.Append("ON COMMIT ");
            // Nullable.Value throws when TemporaryDataDuration has no value, so a temporary table
            // must carry one. Session maps to ON COMMIT PRESERVE ROWS and Transaction to ON COMMIT
            // DELETE ROWS.
            switch (t.TemporaryDataDuration.Value)
            {
                case TemporaryDataDuration.Session:
                    sw.Append("PRESERVE ");
                    break;
                case TemporaryDataDuration.Transaction:
                    sw.Append("DELETE ");
                    break;
            }
            sw.Append("ROWS");
        }
        // Physical properties must come before table properties. Together they follow the column
        // list or OF clause.
        AppendPhysicalProperties(t, scriptInfo, sw);
        AppendTableProperties(t, tableScriptOptions, scriptInfo, sw);
        sw.Append(';');
        return sw.ToString();
    }
    /// <summary>
    /// Appends clauses, each on its own line, in this order: nested-table storage, partition
    /// indexing, partition definitions, clustering, CACHE, parallel, ROWDEPENDENCIES, row movement,
    /// row archival.
    /// </summary>
    private static void AppendTableProperties(ITable t, TableScriptOptions tableScriptOptions, IScriptInformation scriptInfo, StringWriter sw)
    {
        if (t.Columns.Any((IColumn col) => col.Datatype is NestedTable))
        {
            sw.AppendLine();
            sw.Append(GetNestedTableClause(t.Columns, tableScriptOptions));
        }
        // PartitionIndexing.On is passed in alongside the table's own setting. An empty or
        // whitespace result adds nothing.
        string text = PartitionIndexingClauseScripter.GetSql(scriptInfo, t.PartitionIndexing, PartitionIndexing.On);
        if (!string.IsNullOrWhiteSpace(text))
        {
            sw.AppendLine();
            sw.AppendLine(text);
        }
        PartitionedStorageScripter.AppendTablePartitionDefinitions(sw, scriptInfo, t, " ");
        var clusteringScripter = new ClusteringScripter();
        clusteringScripter.AppendClusteringDefinition(sw, scriptInfo, t.Clustering);
        // CACHE is written only for heap-organized tables.
        if (t.TableOrganization == TableOrganization.Heap && t.Cache)
        {
            sw.AppendLine();
            sw.Append("CACHE");
        }
        // Temporary tables never receive a parallel clause, whatever the table's degree.
        if (!t.Temporary && !scriptInfo.Options[Option.IgnoreParallel])
        {
            string parallelClause = ParallelScripter.GetParallelClause(t.ParallelDegree, t.ParallelInstances, false);
            if (!string.IsNullOrWhiteSpace(parallelClause))
            {
                sw.AppendLine();
                sw.Append(parallelClause);
            }
        }
        if (t.TableOrganization != TableOrganization.External && t.RowDependencies)
        {
            sw.AppendLine();
            sw.Append("ROWDEPENDENCIES");
        }
        if (ShowRowMovement(t, scriptInfo))
        {
            sw.AppendLine();
            sw.Append("ENABLE ROW MOVEMENT");
        }
        // ROW ARCHIVAL is written only when the target database version is TwelveC or later.
        if (t.RowArchival && scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
        {
            sw.AppendLine();
            sw.Append("ROW ARCHIVAL");
        }
    }
    /// <summary>
    /// Writes ORGANIZATION INDEX or ORGANIZATION EXTERNAL for tables that are not heap-organized.
    /// It then writes the storage clause, the OVERFLOW keyword or the external-table information,
    /// and finally the clauses gathered by the storage tracker.
    /// </summary>
    private static void AppendPhysicalProperties(ITable t, IScriptInformation scriptInfo, StringWriter sw)
    {
        if (t.TableOrganization != TableOrganization.Heap)
        {
            sw.AppendLine();
            sw.Append($"ORGANIZATION {((t.TableOrganization == TableOrganization.Index) ? "INDEX" : "EXTERNAL")}");
        }
        // The tracker is passed to GetStorageSql only on the non-temporary path. Its
        // GetStorageClauses output is appended in every case.
        var storageOptionTracker = new StoragePropertiesScripter(t, scriptInfo);
        if (t.TableOrganization != TableOrganization.External && scriptInfo.Options.HasAnyStorageOption())
        {
            string storageSql;
            if (t.Temporary)
            {
                // Temporary tables have their storage wrapped in TemporaryTableStorage, which
                // exposes only the tablespace and LOB partitions. The cast requires t.Storage to
                // be an ISegmentStorage and throws otherwise.
                storageSql = StorageScripter.GetStorageSql(scriptInfo, new TemporaryTableStorage((ISegmentStorage)t.Storage, scriptInfo.TargetDatabaseVersion));
            }
            else
            {
                storageSql = StorageScripter.GetStorageSql(scriptInfo, t.Storage, scriptInfo.TargetDatabaseVersion, storageOptionTracker);
            }
            if (!string.IsNullOrEmpty(storageSql))
            {
                sw.Append(' ');
                sw.Append(storageSql);
            }
        }
        else if (t.TableOrganization == TableOrganization.Index && ((IIOTStorage)t.Storage).OverflowStorage != null)
        {
            sw.Append(" OVERFLOW");
        }
        if (t.TableOrganization == TableOrganization.External)
        {
            sw.AppendLine();
            sw.Append(ExternalInformationScripter.ScriptObject(t.ExternalInformation));
        }
        sw.Append(storageOptionTracker.GetStorageClauses());
    }
    /// <summary>
    /// Returns true only when RowMovement is set and the table is not external. For an
    /// index-organized table it also requires the IncludeStoragePartitioning storage option.
    /// </summary>
    private static bool ShowRowMovement(ITable t, IScriptInformation scriptInfo)
    {
        if (t.RowMovement)
        {
            if (t.TableOrganization == TableOrganization.External)
            {
                return false;
            }
            if (t.TableOrganization == TableOrganization.Index)
            {
                return scriptInfo.Options.HasStorageOption(Option.IncludeStoragePartitioning);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Writes one "NESTED TABLE col STORE AS name" line per nested-table column, with line breaks
    /// between them but none after the last. For example, columns A and B give two lines, and the
    /// storage names come from the nested-table options.
    /// </summary>
    private static string GetNestedTableClause(IEnumerable<IColumn> columns, TableScriptOptions tableScriptOptions)
    {
        var sw = new StringWriter();
        var list = columns.Where((IColumn c) => c.Datatype is NestedTable).ToList();
        for (int i = 0; i < list.Count; i++)
        {
            var nestedTable = list[i].Datatype as NestedTable;
            sw.AppendFormat("NESTED TABLE {0} STORE AS {1}", StringUtils.QualifyName(list[i].Name), StringUtils.QualifyName(tableScriptOptions.NestedTableScriptOptions.GetName(nestedTable)));
            if (i < list.Count - 1)
            {
                sw.AppendLine();
            }
        }
        return sw.ToString();
    }
    /// <summary>
    /// Returns text to append after a column definition, with each constraint preceded by a space.
    /// It picks up single-column check constraints on this column that pass IncludeConstraint, and
    /// ref constraints whose ColumnName matches.
    /// </summary>
    private static string ScriptInlineConstraints(ITable table, IColumn column, TableScriptOptions tableScriptOptions, IScriptInformation scriptInfo)
    {
        var sw = new StringWriter();
        foreach (ICheckConstraint item in table.CheckConstraints.Where((ICheckConstraint c) => c.Columns.Count == 1 && c.Columns[0] == column.Name && tableScriptOptions.IncludeConstraint(c)))
        {
            // Check constraints on a nested-table column are left out here.
            // IsCheckConstraintWithType marks them, so ScriptOutOfLineConstraints writes them out
            // of line instead.
            if (!(column.Datatype is NestedTable))
            {
                sw.Append(' ');
                CheckConstraintScripter.GetInlineConstraintSql(sw, scriptInfo.GetMappedSchema(table), item, tableScriptOptions.ConstraintScriptOptions, scriptInfo);
            }
        }
        foreach (IRefConstraint refConstraint in table.RefConstraints.Where((IRefConstraint c) => c.ColumnName == column.Name))
        {
            sw.Append(' ');
            sw.Append(RefConstraintScripter.GetInlineConstraintSql(refConstraint, scriptInfo));
        }
        return sw.ToString();
    }
    /// <summary>
    /// Appends out-of-line constraints, each followed by ",". Check constraints come first, then
    /// index constraints, then foreign keys when dependencies are included.
    /// </summary>
    private static void ScriptOutOfLineConstraints(StringWriter sw, ITable table, TableScriptOptions tableScriptOptions, IScriptInformation scriptInfo)
    {
        foreach (ICheckConstraint checkConstraint in table.CheckConstraints)
        {
            // Type-related check constraints, those with dotted columns or nested-table columns,
            // are written without the IncludeConstraint test. Other check constraints are written
            // only when they span zero or more than one column, because single-column ones were
            // already written inline.
            if (IsCheckConstraintWithType(checkConstraint, table))
            {
                CheckConstraintScripter.GetOutOfLineConstraintSql(sw, scriptInfo.GetMappedSchema(table), checkConstraint, tableScriptOptions.ConstraintScriptOptions, scriptInfo);
                sw.AppendLine(",");
            }
            else if (checkConstraint.Columns.Count != 1 && tableScriptOptions.IncludeConstraint(checkConstraint))
            {
                CheckConstraintScripter.GetOutOfLineConstraintSql(sw, scriptInfo.GetMappedSchema(table), checkConstraint, tableScriptOptions.ConstraintScriptOptions, scriptInfo);
                sw.AppendLine(",");
            }
        }
        foreach (IIndexConstraint indexConstraint in table.IndexConstraints)
        {
            // An index constraint is skipped when it is the IOT constraint, when the options
            // exclude it, or when ConstraintIsForNestedTable is true. It is also skipped when it
            // depends on a separate index, unless UseConstraintDefWithTableDef is set.
            if (!ReferenceEquals(indexConstraint, table.IOTConstraint) && tableScriptOptions.IncludeConstraint(indexConstraint) && !ConstraintIsForNestedTable(indexConstraint, table) && (scriptInfo.UseConstraintDefWithTableDef || indexConstraint.DependencyIndexName == null))
            {
                bool needToCreateUniqueConstraintAndIndexSeparately = NeedToCreateUniqueConstraintAndIndexSeparately(indexConstraint, table);
                IndexConstraintScripter.GetOutOfLineConstraintSql(sw, scriptInfo.GetMappedSchema(table), tableScriptOptions.TableName, indexConstraint, !table.Temporary, tableScriptOptions.ConstraintScriptOptions, scriptInfo, needToCreateUniqueConstraintAndIndexSeparately);
                sw.AppendLine(",");
            }
        }
        if (!tableScriptOptions.IncludeDependencies)
        {
            return;
        }
        foreach (IForeignKeyConstraint item in table.ForeignKeyConstraints.Where(tableScriptOptions.IncludeConstraint))
        {
            sw.Append(ForeignKeyConstraintScripter.GetOutOfLineConstraintSql(scriptInfo.GetMappedSchema(table), tableScriptOptions.TableName, item, tableScriptOptions.ConstraintScriptOptions, scriptInfo));
            sw.AppendLine(",");
        }
    }
    /// <summary>
    /// Returns true when any constraint column contains a '.' or names a nested-table column of the
    /// table. The name match uses upper-cased ordinal comparison, so "col" matches a column named
    /// "COL".
    /// </summary>
    private static bool IsCheckConstraintWithType(ICheckConstraint c, ITable table)
    {
        bool result = false;
        foreach (string column in c.Columns)
        {
            if (column.Contains("."))
            {
                result = true;
                continue;
            }
            foreach (IColumn tableColumn in table.Columns)
            {
                if (string.Equals(column.ToUpper(), tableColumn.Name.ToUpper(), StringComparison.Ordinal) && tableColumn.Datatype is NestedTable)
                {
                    result = true;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Primary keys and constraints without an index never need separate creation. Otherwise the
    /// result is true when any index constraint on the table, this one included, has an index over
    /// the same column set in a different order.
    /// </summary>
    private static bool NeedToCreateUniqueConstraintAndIndexSeparately(IIndexConstraint indexConstraint, ITable table)
    {
        if (indexConstraint.PrimaryKey)
        {
            return false;
        }
        if (indexConstraint.Index == null)
        {
            return false;
        }
        return table.IndexConstraints.Any((IIndexConstraint x) => ThisConstraintWillUseExistingIndexFromThatConstraint(indexConstraint, x));
    }
    /// <summary>
    /// Example: this constraint is on (A,B) and the other index is on (B,A). SameColumns is true
    /// and Identical is false, so the method returns true. With an index on (A,B) it returns false.
    /// </summary>
    private static bool ThisConstraintWillUseExistingIndexFromThatConstraint(IIndexConstraint thisConstraint, IIndexConstraint thatConstraint)
    {
        if (thatConstraint.Index == null)
        {
            return false;
        }
        List<string> thatIndexColumns = (from x in thatConstraint.Index.Columns
                                         select x.Item1.Column).ToList();
        IList<string> columns = thisConstraint.Columns;
        if (SameColumns(columns, thatIndexColumns))
        {
            return !Identical(columns, thatIndexColumns);
        }
        return false;
    }
    /// <summary>
    /// Compares the two sequences position by position and also requires them to be the same
    /// length. For example, (A,B) against (A,B) is true, while (A,B) against (A,B,C) is false
    /// because the final count differs.
    /// </summary>
    private static bool Identical(IEnumerable<string> columns, IList<string> otherColumns)
    {
        int index = 0;
        foreach (string item in columns)
        {
            if (index > otherColumns.Count)
            {
                return false;
            }
            if (otherColumns[index] != item)
            {
                return false;
            }
            index++;
        }
        return index == otherColumns.Count;
    }
    /// <summary>
    /// Checks that both collections have the same count and that each contains every element of the
    /// other, ignoring order. (A,B) and (B,A) pass.
    /// </summary>
    private static bool SameColumns(ICollection<string> columns1, ICollection<string> columns2)
    {
        if (columns2.Count == columns1.Count && columns1.All(columns2.Contains))
        {
            return columns2.All(columns1.Contains);
        }
        return false;
    }
    /// <summary>
    /// Returns true when the constraint has at least one column and its first column matches no
    /// column of the table by exact name. That marks constraints on columns outside the table's own
    /// column list.
    /// </summary>
    private static bool ConstraintIsForNestedTable(IIndexConstraint indexConstraint, ITable table)
    {
        return table.Columns.All((IColumn c) => indexConstraint.Columns.Count > 0 && c.Name != indexConstraint?.Columns[0]);
    }
    /// <summary>
    /// Produces one ALTER TABLE ... ADD log-group statement per supplemental log group. An empty
    /// list gives a region with no items.
    /// </summary>
    public static Region LogGroupRegion(ITable t, IScriptInformation scriptInfo)
    {
        IEnumerable<string> items = from slg in t.SupplementalLogGroups
                                    select LogGroupScripter.GetAlterTableAddLogGroupSql(slg, scriptInfo);
        return new Region(RegionNames.SupplementalLogGroups, items);
    }
    public static Region TablePropertiesRegion(ITable t, IScriptInformation scriptInfo)
    {
        // Union removes duplicate strings, so identical statements from the reset and property
        // sequences appear only once. Reset statements come first.
        IEnumerable<string> items = ResetTableChanges(t, scriptInfo).Union(OtherTableProperties(t, scriptInfo));
        return new Region(RegionNames.TableProperties, items);
    }
    public static Region EnableTableChangesRegion(ITable t, IScriptInformation scriptInfo)
    {
        return new Region(RegionNames.TableProperties, EnableTableChanges(t, scriptInfo));
    }
    /// <summary>
    /// Foreign keys are scripted with non-temporary constraint names, one statement each. DropFKs
    /// below produces the matching drop statements.
    /// </summary>
    public static Region AddFKs(ITable t, IScriptInformation scriptInformation)
    {
        IEnumerable<string> items = from fkConstraint in t.ForeignKeyConstraints
                                    select ForeignKeyConstraintScripter.GetAlterTableConstraintSql(fkConstraint, new ConstraintScriptOptions(useTemporaryNames: false), scriptInformation);
        return new Region("Add Dependencies", items);
    }
    public static Region DropFKs(ITable t, IScriptInformation scriptInformation)
    {
        IEnumerable<string> items = from fkConstraint in t.ForeignKeyConstraints
                                    select ForeignKeyConstraintScripter.GetDropTableConstraintSql(fkConstraint, new ConstraintScriptOptions(useTemporaryNames: false), scriptInformation);
        return new Region("Remove Dependencies", items);
    }
    /// <summary>
    /// Yields ENABLE TABLE LOCK when table locks are disabled, and READ WRITE when the table is
    /// read-only. This lets data changes run before ResetTableChanges restores the original state.
    /// </summary>
    public static IEnumerable<string> EnableTableChanges(ITable t, IScriptInformation scriptInfo)
    {
        if (!t.TableLock)
        {
            yield return GetAlterTableLocks(t, enable: true, scriptInfo);
        }
        if (t.Readonly)
        {
            yield return GetAlterTableReadOnly(t, enable: false, scriptInfo);
        }
    }
    /// <summary>
    /// Yields DISABLE TABLE LOCK when the table has locks disabled, because TableLock is false
    /// there. It yields READ ONLY for read-only tables, but only when targeting ElevenG or later.
    /// </summary>
    public static IEnumerable<string> ResetTableChanges(ITable t, IScriptInformation scriptInfo)
    {
        if (!t.TableLock)
        {
            yield return GetAlterTableLocks(t, t.TableLock, scriptInfo);
        }
        if (t.Readonly && scriptInfo.TargetDatabaseVersion >= DatabaseVersion.ElevenG)
        {
            yield return GetAlterTableReadOnly(t, t.Readonly, scriptInfo);
        }
    }
    /// <summary>
    /// Returns true only for index names starting with "SYS_", compared case-insensitively, and
    /// only when the shared RightSourceScriptFolder setting is false.
    /// </summary>
    private static bool UseSystemNamedIndex(IIndex index)
    {
        if (index.Name.StartsWith("SYS_", StringComparison.OrdinalIgnoreCase))
        {
            return !Compare.EngineController.Shared.DatabaseScriptsFolder.RightSourceScriptFolder;
        }
        return false;
    }
    public static IEnumerable<string> OtherTableProperties(ITable t, IScriptInformation scriptInfo)
    {
        // Gathers index-backed constraints, keeping primary keys and any constraint whose index is
        // not treated as system-named. ParallelModified is true when a degree is set and the
        // degree or the instance count differs from 1; for example, degree 4 gives true.
        var tuples = from i in t.IndexConstraints.Where(delegate (IIndexConstraint i)
                     {
                         return i.Index != null;
                     })
                     select (Index: i.Index, PrimaryKey: i.PrimaryKey, ParallelModified: i.Index.ParallelDegree.HasValue && (i.Index.ParallelDegree != 1 || i.Index.ParallelInstances.GetValueOrDefault() != 1), Unusable: i.Index.Unusable, UseSystemNamedIndex: UseSystemNamedIndex(i.Index)) into i
                     where i.PrimaryKey || !i.UseSystemNamedIndex
                     select i;
        foreach (var (index, _, parallelModified, unusable, useSystemNamedIndex) in tuples)
        {
            if (!scriptInfo.Options[Option.IgnoreParallel] && parallelModified)
            {
                // System-named primary key indexes are altered through a PL/SQL block that looks
                // up the name at run time. All other indexes get a direct ALTER INDEX statement.
                yield return useSystemNamedIndex ? GetAlterIndexForSystemNamedPrimaryKeyConstraint(t, scriptInfo, index, ParallelScripter.GetParallelClause(index.ParallelDegree, index.ParallelInstances, false)) : IndexScripter.GetAlterParellelSql(index, scriptInfo);
            }
            if (unusable)
            {
                yield return useSystemNamedIndex ? GetAlterIndexForSystemNamedPrimaryKeyConstraint(t, scriptInfo, index, "UNUSABLE") : IndexScripter.GetAlterUnusableIndexSql(index, scriptInfo);
            }
        }
        // A mismatch between the IOT constraint name and its index name yields a rename of the
        // index back to its own name. This requires IOTConstraint and its Index to be non-null for
        // index-organized tables.
        if (t.TableOrganization == TableOrganization.Index && t.IOTConstraint.Name != t.IOTConstraint.Index.Name)
        {
            yield return $"ALTER INDEX {scriptInfo.GetMappedFQN(t.Schema, t.IOTConstraint.Name)} RENAME TO {StringUtils.QualifyName(t.IOTConstraint.Index.Name)};";
        }
        if (!string.IsNullOrEmpty(t.Comment))
        {
            // Single quotes in the comment are doubled so the text stays a valid SQL string
            // literal; for example, it's becomes it''s.
            yield return $"COMMENT ON TABLE {scriptInfo.GetMappedFQN(t)} IS '{t.Comment.Replace("'", "''")}';";
        }
        foreach (IColumn column in t.Columns)
        {
            if (!string.IsNullOrEmpty(column.Comment))
            {
                yield return $"COMMENT ON COLUMN {scriptInfo.GetMappedFQN(column)} IS '{column.Comment.Replace("'", "''")}';";
            }
        }
        if (scriptInfo.Options.HasStorageOption(Option.IncludeStorageIlmPolicies))
        {
            // With more than one policy, the disabled policies are created first, sorted by
            // condition type and then days, followed by ILM DISABLE_ALL. The enabled policies are
            // created after that, so they are the ones left active.
            if (t.IlmPolicies.Count > 1)
            {
                bool movedEnablePolicy = false;
                foreach (IIlmPolicy item in from x in t.IlmPolicies
                                            where !x.Enabled
                                            orderby x.ConditionType, x.ConditionDays
                                            select x)
                {
                    movedEnablePolicy = true;
                    yield return GetCreateIlmPolicy(t, item, scriptInfo);
                }
                if (movedEnablePolicy)
                {
                    yield return GetDisableIlmPolicies(t, scriptInfo);
                }
                IOrderedEnumerable<IIlmPolicy> enabledPolicies = from x in t.IlmPolicies
                                                                 where x.Enabled
                                                                 orderby x.ConditionType, x.ConditionDays
                                                                 select x;
                foreach (IIlmPolicy enabledPolicy in enabledPolicies)
                {
                    yield return GetCreateIlmPolicy(t, enabledPolicy, scriptInfo);
                }
            }
            else if (t.IlmPolicies.Any((IIlmPolicy x) => !x.Enabled))
            {
                yield return GetDisableIlmPolicies(t, scriptInfo);
            }
        }
        // Each period-for definition becomes its own ALTER TABLE statement, emitted after all
        // other properties.
        foreach (IPeriodFor periodFor in t.PeriodFors)
        {
            yield return GetAlterTablePeriodFor(t, periodFor, scriptInfo);
        }
    }
    /// <summary>
    /// Wraps a clause as "ALTER TABLE fqn clause;" using the mapped fully qualified name of the
    /// table.
    /// </summary>
    public static string GetAlterTable(ITable table, string clause, IObjectMapper scriptInfo)
    {
        return $"ALTER TABLE {scriptInfo.GetMappedFQN(table)} {clause};";
    }
    public static string GetAlterTableReadOnly(ITable table, bool enable, IObjectMapper scriptInfo)
    {
        return GetAlterTable(table, enable ? "READ ONLY" : "READ WRITE", scriptInfo);
    }
    public static string GetAlterTableLocks(ITable table, bool enable, IObjectMapper scriptInfo)
    {
        return GetAlterTable(table, enable ? "ENABLE TABLE LOCK" : "DISABLE TABLE LOCK", scriptInfo);
    }
    public static string GetAlterTablePeriodFor(ITable table, IPeriodFor periodFor, IScriptInformation scriptInfo)
    {
        return $"ALTER TABLE {scriptInfo.GetMappedFQN(table)} {PeriodForScripter.AppendCreatePeriodFor(periodFor, scriptInfo)};";
    }
    public static string GetDropTablePeriodFor(ITable table, IPeriodFor periodFor, IScriptInformation scriptInfo)
    {
        return $"ALTER TABLE {scriptInfo.GetMappedFQN(table)} {PeriodForScripter.AppendDropPeriodFor(periodFor, scriptInfo)};";
    }
    public static string GetCreateIlmPolicy(ITable table, IIlmPolicy ilmPolicy, IScriptInformation scriptInfo)
    {
        return $"ALTER TABLE {scriptInfo.GetMappedFQN(table)} {IlmClauseScripter.GetPolicy(ilmPolicy, scriptInfo)};";
    }
    public static string GetDisableIlmPolicies(ITable table, IScriptInformation scriptInfo)
    {
        return $"ALTER TABLE {scriptInfo.GetMappedFQN(table)} ILM DISABLE_ALL;";
    }
    /// <summary>
    /// Uses the target-side table and policy name, giving for example "ALTER TABLE fqn ILM DISABLE
    /// POLICY P1;". Creation below uses the source-side objects instead.
    /// </summary>
    public static string GetAlterIlmPolicy(TableDifference td, IlmPolicyDifference ilmd, IScriptInformation scriptInfo, string enableDisable)
    {
        return $"ALTER TABLE {scriptInfo.GetMappedFQN(td.ObjectInTarget)} ILM {enableDisable} POLICY {ilmd.ObjectInTarget.Name};";
    }
    public static string GetAlterTableDeleteIlmPolicy(TableDifference td, IlmPolicyDifference ilmd, IScriptInformation scriptInfo)
    {
        return GetAlterIlmPolicy(td, ilmd, scriptInfo, "DELETE");
    }
    public static string GetAlterTableEnableIlmPolicy(TableDifference td, IlmPolicyDifference ilmd, IScriptInformation scriptInfo)
    {
        return GetAlterIlmPolicy(td, ilmd, scriptInfo, "ENABLE");
    }
    public static string GetAlterTableDisableIlmPolicy(TableDifference td, IlmPolicyDifference ilmd, IScriptInformation scriptInfo)
    {
        return GetAlterIlmPolicy(td, ilmd, scriptInfo, "DISABLE");
    }
    public static string GetAlterTableCreateIlmPolicy(TableDifference td, IlmPolicyDifference ilmd, IScriptInformation scriptInfo)
    {
        return GetCreateIlmPolicy(td.ObjectInSource, ilmd.ObjectInSource, scriptInfo);
    }
    /// <summary>
    /// Builds an anonymous PL/SQL block that reads the primary key constraint name of the mapped
    /// table from DBA_CONSTRAINTS and runs "ALTER INDEX owner.name subclause" through execute
    /// immediate. Schema and table names have their quotes doubled for the string literals.
    /// </summary>
    private static string GetAlterIndexForSystemNamedPrimaryKeyConstraint(ITable t, IScriptInformation scriptInfo, IIndex index, string subclause)
    {
        string mappedSchema = scriptInfo.GetMappedSchema(t.Schema)?.Replace("'", "''");
        string mappedName = scriptInfo.GetMappedName(t.Name)?.Replace("'", "''");
        return "\r\ndeclare QUERY_STR varchar(2000);\r\nbegin\r\n        select\r\n        'ALTER INDEX ' || OWNER || '.' || CONSTRAINT_NAME || ' " + subclause + "'\r\n        into QUERY_STR\r\n          from DBA_CONSTRAINTS\r\n          where\r\n            OWNER = '" + mappedSchema + "' and\r\n            TABLE_NAME = '" + mappedName + "' and\r\n            CONSTRAINT_TYPE = 'P';\r\n    execute immediate QUERY_STR;\r\nend;;";
    }
    /// <summary>
    /// Storage adapter for global temporary tables that forwards only the target version,
    /// tablespace and LOB partitions. Each LOB partition is wrapped in TemporaryLobStorage, and the
    /// remaining members come from UnusedSegmentStorage.
    /// </summary>
    private sealed class TemporaryTableStorage : UnusedSegmentStorage
    {
        private readonly DatabaseVersion m_Version;
        private readonly ISegmentStorage m_Storage;
        public override DatabaseVersion TargetVersion => m_Version;
        public override string Tablespace => m_Storage.Tablespace;
        public override IEnumerable<ILobPartitionScriptInfo> LobPartitions
        {
            get
            {
                return m_Storage.LobPartitions.Select((ILobPartition p) => new TemporaryLobStorage(p, m_Version, varray: false));
            }
        }
        public TemporaryTableStorage(ISegmentStorage storage, DatabaseVersion targetVersion)
        {
            m_Version = targetVersion;
            m_Storage = storage;
        }
        /// <summary>
        /// Forwards LOB attributes from the partition unchanged and reports the target version
        /// given at construction. SegmentName is never assigned here.
        /// </summary>
        private sealed class TemporaryLobStorage : UnusedStorage, ILobPartitionScriptInfo, IStorageScriptInfo
        {
            private readonly DatabaseVersion m_Version;
            private readonly ILobPartition m_Storage;
            private readonly bool m_Varray;
            public override DatabaseVersion TargetVersion => m_Version;
            public LobType LobType => m_Storage.LobType;
            public string ColumnName => m_Storage.ColumnName;
            public bool IsSecureFile => m_Storage.SecureFile;
            public bool? SecureFile => m_Storage.SecureFile;
            public bool? InRowStorage => m_Storage.InRowStorage;
            public int? Chunk => m_Storage.Chunk;
            public byte? PctVersion => m_Storage.PctVersion;
            public decimal? Freepools => m_Storage.Freepools;
            public LobCache? Cache => m_Storage.Cache;
            public LobCompression? Compression => m_Storage.Compression;
            public bool? Deduplicate => m_Storage.Deduplicate;
            public string SegmentName { get; }
            public TemporaryLobStorage(ILobPartition storage, DatabaseVersion targetVersion, bool varray)
            {
                m_Version = targetVersion;
                m_Storage = storage;
                m_Varray = varray;
            }
        }
    }
}
