using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.CommandLine;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.SQLToolsCommandLine;

/// <summary>
/// Handles the 'includeColumns' and 'excludeColumns' arguments by including or
/// excluding the named columns in the table mappings.
/// </summary>
internal sealed class ColumnFilterTask : RegexTableFilter
{
    /// <summary>
    /// True for the 'includeColumns' pass, false for the 'excludeColumns' pass; it picks both the
    /// argument name and how a listed column changes Include.
    /// </summary>
    private readonly bool m_Include;

    public static void Run(DataCompareExecutor executor, bool caseSensitive)
    {
        // First configure the mappings to include only the columns in the 'includeColumns' argument. (Where appropriate.)
        ColumnFilterTask includeFilter = new ColumnFilterTask(executor, true);
        includeFilter.ApplySettings(caseSensitive);


        // Then exclude the columns in the 'excludeColumns' argument.
        // This allows the exclude argument to remove columns from the set specified by the include argument.
        ColumnFilterTask excludeFilter = new ColumnFilterTask(executor, false);
        excludeFilter.ApplySettings(caseSensitive);
    }

    private ColumnFilterTask(DataCompareExecutor executor, bool include)
        : base(executor)
    {
        m_Include = include;
    }

    protected override string Argument
    {
        get { return m_Include ? "includeColumns" : "excludeColumns"; }
    }

    /// <summary>
    /// columnNames is split on commas with no trimming, so "a, b" yields " b" and only matches a
    /// field whose name begins with a space.
    /// </summary>
    protected override void SetTableSettings(bool caseSensitive, TableMapping tm, string columnNames)
    {
        string[] columns = columnNames.Split(',');

        // Names are matched with the invariant culture; caseSensitive only decides whether letter
        // case counts.
        IEqualityComparer<string> comparer = caseSensitive ? System.StringComparer.InvariantCulture : System.StringComparer.InvariantCultureIgnoreCase;
        // The set keeps one entry per name, so a duplicate column in the argument is matched once
        // and never reported as unmatched.
        Set<string> columnSet = new Set<string>(columns, comparer);

        foreach (Mapping<ZalriLio.DalbeBex.Engine.Model.IndexField> fieldMapping in tm.FieldMappings)
        {
            // Field names are read from the side the comparison runs from: Obj1 for a straight
            // comparison, Obj2 otherwise.
            ZalriLio.DalbeBex.Engine.Model.IndexField field = (this.Executor.Project.Direction == ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection.Forwards) ? fieldMapping.Obj1 : fieldMapping.Obj2;

            // Include sets every field: listed ones true, all others false. Exclude only turns
            // listed fields off and leaves the rest as they were.
            if (m_Include)
            {
                // We only want to check off the required names
                fieldMapping.Include = columnSet.Remove(field.Name);
            }
            else
            {
                // We want to remove any mappings which appear in the list, because they shouldn't be displayed.
                if (columnSet.Remove(field.Name)) fieldMapping.Include = false;
            }
        }

        // If we still have names in the Set then some were not matched!
        if (columnSet.Count > 0)
        {
            // The table name in the error comes from the same side as the field names, so the
            // message matches what the user typed.
            string tableName = (this.Executor.Project.Direction == ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection.Forwards) ? tm.Obj1.FullyQualifiedName : tm.Obj2.FullyQualifiedName;
            FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidValue,
                                 ZalriLio.SQLDataCompare.CommandLine.Strings.NoSuchColumnError,
                                 (this.Executor.ContainsViewName(tableName)) ? ZalriLio.SQLDataCompare.CommandLine.Strings.ViewObjectTypeText :
                                                                    ZalriLio.SQLDataCompare.CommandLine.Strings.TableObjectTypeText,
                                 tableName, System.String.Join(", ", System.Linq.Enumerable.ToArray(columnSet))
                               );
        }
    }
}
