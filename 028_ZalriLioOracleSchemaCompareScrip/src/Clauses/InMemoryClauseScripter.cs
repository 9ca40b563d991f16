/*
 * Writes Oracle INMEMORY clauses for table and materialized view create and alter scripts to an
 * IndentWriter. Each public entry point gathers a column list, a parent baseline and a force flag,
 * then hands them to one core writer. That writer emits either NO INMEMORY, or INMEMORY with only
 * the attributes that differ from the baseline, followed by per-column clauses grouped by setting.
 * For alters, the baseline carries only the target's InMemory flag and otherwise default
 * attributes, so source attributes are compared against defaults rather than against the target.
 * Every emitted clause starts on a new line.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters.Clauses
{
    public static class InMemoryClauseScripter
    {
        public static void AppendCreateInMemoryClause(IndentWriter sw, ITable table)
        {
            // Only columns with non-default in-memory settings get their own column clause. The
            // parent is Default, so table attributes are written only where they differ from the
            // defaults.
            var inMemoryColumns = table.Columns.Where(x => !x.InMemoryDefault).ToList();
            AppendInMemoryClause(sw, table, inMemoryColumns, true, InMemoryProperties.Default, false);
        }

        public static void AppendCreateInMemoryClause(IndentWriter sw, IInMemory im, IInMemory parentInMemory)
        {
            // No column clause is written here: the shared empty list makes hasColumns false, so
            // only attributes that differ from parentInMemory appear.
            AppendInMemoryClause(sw, im, s_EmptyList, true, parentInMemory, false);
        }

        public static void AppendCreateInMemoryClause(IndentWriter sw, IMaterializedView mview)
        {
            var inMemoryColumns = mview.Columns.Where(x => !x.InMemoryDefault).ToList();
            AppendInMemoryClause(sw, (IInMemory)mview ?? InMemoryProperties.Default, inMemoryColumns, true, InMemoryProperties.Default, false);
        }

        public static void AppendAlterInMemoryClause(IndentWriter sw, TableDifference difference)
        {
            var columns = difference.Columns
                .Where(c => c.InMemoryDefaultDifferent || c.InMemoryDifferent || c.InMemoryMemCompressDifferent)
                .Where(c => !CorrectMemCompressWillBeInheritedFromTable(c)) // Added (conditionally) to the Alter statement if it has been changed
                .Where(c => c.ObjectInSource != null) // As the above conditions only return true if the column attributes have changed, this handles the scenario of columns being added to a table with in-memory attributes specified
                .Select(c => c.ObjectInSource)
                .ToList();

            // Only InMemory is copied from the target, and the other attributes stay at Default.
            // MEMCOMPRESS, PRIORITY, DISTRIBUTE and DUPLICATE are therefore scripted whenever the
            // source differs from the defaults, even if the target already matches.
            var parentInMemoryProperties = new InMemoryProperties
            {
                InMemory = difference.ObjectInTarget.InMemory,
            };

            // Forces the INMEMORY keyword when any table-level attribute changed. A source
            // attribute that changed back to its default would otherwise produce no output at all.
            var tablesInMemoryHasChanged = difference.ObjectInSource.InMemory != difference.ObjectInTarget.InMemory
                                           || difference.ObjectInSource.InMemoryMemCompress != difference.ObjectInTarget.InMemoryMemCompress
                                           || difference.ObjectInSource.InMemoryDistribute != difference.ObjectInTarget.InMemoryDistribute
                                           || difference.ObjectInSource.InMemoryDuplicate != difference.ObjectInTarget.InMemoryDuplicate
                                           || difference.ObjectInSource.InMemoryPriority != difference.ObjectInTarget.InMemoryPriority;

            // Column clauses are left out when the source carries an in-memory warning.
            AppendInMemoryClause(sw, difference.ObjectInSource, columns, !difference.ObjectInSource.InMemoryWarning, parentInMemoryProperties, tablesInMemoryHasChanged);
        }

        public static void AppendAlterInMemoryClause(IndentWriter sw, MaterializedViewDifference difference)
        {
            // Same column selection, baseline and force test as the table overload.
            var columns = difference.Columns
                .Where(c => c.InMemoryDefaultDifferent || c.InMemoryDifferent || c.InMemoryMemCompressDifferent)
                .Where(c => !CorrectMemCompressWillBeInheritedFromTable(c))
                .Where(c => c.ObjectInSource != null)
                .Select(c => c.ObjectInSource)
                .ToList();
            var mviewInMemoryProperties = new InMemoryProperties
            {
                InMemory = difference.ObjectInTarget.InMemory,
            };

            var materializedViewInMemoryHasChanged = difference.ObjectInSource.InMemory != difference.ObjectInTarget.InMemory
                                                     || difference.ObjectInSource.InMemoryMemCompress != difference.ObjectInTarget.InMemoryMemCompress
                                                     || difference.ObjectInSource.InMemoryDistribute != difference.ObjectInTarget.InMemoryDistribute
                                                     || difference.ObjectInSource.InMemoryDuplicate != difference.ObjectInTarget.InMemoryDuplicate
                                                     || difference.ObjectInSource.InMemoryPriority != difference.ObjectInTarget.InMemoryPriority;

            AppendInMemoryClause(sw, difference.ObjectInSource, columns, !difference.ObjectInSource.InMemoryWarning, mviewInMemoryProperties, materializedViewInMemoryHasChanged);
        }

        /// <summary>
        /// Returns true when a changed column can be left out because the table-level clause
        /// carries its memcompress. The last check overrides the others: a column whose present
        /// source or target side is not InMemoryDefault always returns false and stays in the list.
        /// For a column that is default on both sides, the result is true under a TableDifference
        /// parent; otherwise it is true only if the memcompress test holds.
        /// </summary>
        private static bool CorrectMemCompressWillBeInheritedFromTable(ColumnDifference c)
        {
            var willBeInherited = true;
            var tableDifference = c.GetParent() as TableDifference;
            if (tableDifference == null) willBeInherited = false;
            // This test can only set the flag back to true, never clear it. It holds when the
            // table's source memcompress differs from the column's while the target values match.
            // With no table parent, both table values read as null.
            if (tableDifference?.ObjectInSource?.InMemoryMemCompress != c.ObjectInSource?.InMemoryMemCompress && tableDifference?.ObjectInTarget?.InMemoryMemCompress == c.ObjectInTarget?.InMemoryMemCompress)
                willBeInherited = true;
            if ((c.ObjectInSource != null && !c.ObjectInSource.InMemoryDefault) || (c.ObjectInTarget != null && !c.ObjectInTarget.InMemoryDefault)) willBeInherited = false;

            return willBeInherited;
        }

        /// <summary>
        /// parentInMemory may be null only when the source is not in memory, because the first
        /// branch returns before it is read. Example: an in-memory source, a Default parent, a
        /// different memcompress and one column with InMemory false give INMEMORY, then the
        /// indented lines MEMCOMPRESS FOR &lt;value&gt; and NO INMEMORY (&lt;column&gt;).
        /// </summary>
        private static void AppendInMemoryClause(IndentWriter sw, IInMemory sourceTable, IList<IColumn> columnsToSpecify, bool includeColumns, IInMemory parentInMemory, bool forceScriptInMemory)
        {
            if (!sourceTable.InMemory && parentInMemory == null)
            {
                sw.AppendLine();
                sw.Append("NO INMEMORY");
                return;
            }

            // A source that is out of memory under an in-memory parent needs an explicit NO
            // INMEMORY. If both are out of memory, the code falls through and may still write
            // INMEMORY when columns or attributes must be specified.
            if (!sourceTable.InMemory && parentInMemory.InMemory)
            {
                sw.AppendLine();
                sw.Append("NO INMEMORY");
                return;
            }

            var hasColumns = includeColumns && columnsToSpecify.Any();
            var memCompressShouldBeScripted = sourceTable.InMemoryMemCompress != parentInMemory.InMemoryMemCompress;
            var priorityShouldBeScripted = sourceTable.InMemoryPriority != parentInMemory.InMemoryPriority;
            var distributeShouldBeScripted = sourceTable.InMemoryDistribute != parentInMemory.InMemoryDistribute;
            var duplicateShouldBeScripted = sourceTable.InMemoryDuplicate != parentInMemory.InMemoryDuplicate;

            if ((sourceTable.InMemory && !parentInMemory.InMemory) || hasColumns || memCompressShouldBeScripted || priorityShouldBeScripted || duplicateShouldBeScripted || distributeShouldBeScripted || forceScriptInMemory)
            {
                sw.AppendLine();
                sw.Append("INMEMORY");
            }

            // The indent applies to every following sub-clause, even when no INMEMORY line was
            // written; the matching decrement at the end restores the writer's level.
            sw.Indent++;

            if (memCompressShouldBeScripted)
            {
                sw.AppendLine();
                sw.AppendFormat(MemCompressClause(sourceTable.InMemoryMemCompress));
            }

            if (priorityShouldBeScripted)
            {
                sw.AppendLine();
                sw.AppendFormat("PRIORITY {0}", sourceTable.InMemoryPriority);
            }

            if (distributeShouldBeScripted)
            {
                sw.AppendLine();
                sw.AppendFormat("DISTRIBUTE {0}", sourceTable.InMemoryDistribute);
            }

            if (duplicateShouldBeScripted)
            {
                sw.AppendLine();
                // The duplicate value is written on its own, without a keyword in front.
                sw.AppendFormat("{0}", sourceTable.InMemoryDuplicate);
            }

            if (hasColumns)
                AppendInMemoryColumnClauses(sw, columnsToSpecify);

            sw.Indent--;
        }

        private static string MemCompressClause(InMemoryMemCompress memCompress)
        {
            if (memCompress == InMemoryMemCompress.NoMemcompress)
                return "NO MEMCOMPRESS";

            // Any other value is written as MEMCOMPRESS FOR followed by the value's string form.
            return string.Format("MEMCOMPRESS FOR {0}", (object)memCompress);
        }

        /// <summary>
        /// Writes up to three kinds of line. The first lists in-memory columns with default
        /// attributes. Next comes one INMEMORY MEMCOMPRESS line per distinct memcompress among
        /// in-memory non-default columns. Last is NO INMEMORY for columns out of memory. Columns
        /// keep their input order within each line.
        /// </summary>
        private static void AppendInMemoryColumnClauses(IndentWriter sw, IList<IColumn> columnsToSpecify)
        {
            AppendInMemoryColumnClause(sw, "INMEMORY", columnsToSpecify.Where(c => c.InMemory && c.InMemoryDefault).ToList());

            foreach (var group in columnsToSpecify.Where(c => c.InMemory && !c.InMemoryDefault).GroupBy(x => x.InMemoryMemCompress))
            {
                AppendInMemoryColumnClause(sw, "INMEMORY " + MemCompressClause(group.Key), group.ToList());
            }

            AppendInMemoryColumnClause(sw, "NO INMEMORY", columnsToSpecify.Where(c => !c.InMemory).ToList());
        }

        private static void AppendInMemoryColumnClause(IndentWriter sw, string prefix, IList<IColumn> columns)
        {
            // An empty group writes nothing, so a clause never appears with an empty column list.
            if (columns.Any())
            {
                sw.AppendLine();
                sw.AppendFormat("{0} ({1})", prefix, string.Join(", ", columns.Select(x => x.Name.QualifyName())));
            }
        }

        /// <summary>
        /// Shared list that nothing here fills, used when a clause should name no columns.
        /// </summary>
        private static readonly List<IColumn> s_EmptyList = new List<IColumn>();
    }
}
