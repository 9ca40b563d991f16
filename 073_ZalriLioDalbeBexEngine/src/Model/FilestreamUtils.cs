using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;

namespace ZalriLio.DalbeBex.Engine.Model
{
    internal static class FilestreamUtils
    {
        /// <summary>
        /// Returns the index that is our preferred deployment choice, from table.
        /// In rare cases, table may not have any indexes, or indeed may not be present
        /// at all - in which case null is returned.
        /// We do _not_ consider equality or contextual match of the returned index.
        /// </summary>
        internal static RelationalIndex BestFilestreamUniqueIndex(
            this Table table, Options options, ComparisonContext context, Table sourceTable = null)
        {
            if (table == null) return null;

            // all the suitable filestream unique indexes, from which we pick:
            // 1. an index in it that equals the source's corresponding index
            // 2. first filestream unique index
            var candidateIndexes = table.CandidateFilestreamUniqueIndexes.ToList();
            // A table with no candidate unique indexes yields null, not an exception.
            if (candidateIndexes.Count == 0) return null;

            // with no source there is only one thing to do
            if (sourceTable == null) return candidateIndexes.First();

            // from here, we have a source

            // maybe it doesn't have any indexes?
            if (sourceTable.Indexes.Count == 0) return candidateIndexes.First();

            // Prefers a candidate that has an equal counterpart in the source, so the deployment
            // does not need to rebuild that index. Otherwise the first candidate is used.
            var preferredIndex = (from index in candidateIndexes
                                  let matchForSource = sourceTable.Indexes.GetMatchForSystemNameableObject(index, options)
                                  where matchForSource != null && index.Equals(matchForSource, context)
                                  select index
                                 ).FirstOrDefault();
            return preferredIndex ?? candidateIndexes.First();
        }

        /// <summary>
        /// Returns the index in sourceTable that we consider when matching targetTable in the sync,
        /// using our preferred deployment choice from targetTable.
        /// We do not consider if the returned index would be a contextual match.
        /// May return null.
        /// </summary>
        internal static Index GetFilestreamUniqueIndexInSource(
            this Table sourceTable, Table targetTable, Options options)
        {
            Index result = null;
            // The context carries no extra state beyond options. It is shared by both lookups.
            ComparisonContext comparisonContext = new ComparisonContext(options, null);
            var targetSideBestChoice = BestFilestreamUniqueIndex(targetTable, options, comparisonContext, sourceTable);
            // this can be null if targetTable is bald

            if (targetSideBestChoice != null)
            {
                // Maps the target's choice to the source index matched by system name. If there is
                // no such match, the source's own preference is used.
                result = sourceTable.Indexes.GetMatchForSystemNameableObject(targetSideBestChoice, options);
            }

            // if we found something, great
            // otherwise we'll return the source's preferred deployment choice, as that's fairly sensible
            return result ?? BestFilestreamUniqueIndex(sourceTable, options, comparisonContext);
            // Only null if both tables are bald
        }
        
        /// <summary>
        /// Returns true if the given field is a non-null RowGUIDCol of type uniqueidentifier.
        /// </summary>
        internal static bool IsNonNullRowGuidColField(IField field)
        {
            return field.SqlType == SqlType.Guid
                && field.RowGUIDCol
                && !field.AllowNulls;
        }

        /// <summary>
        /// Filters out the indexes that are chosen as the filestream unique index of their table.
        /// </summary>
        internal static IEnumerable<Index> WithoutFilestreamIndexes(this IEnumerable<Index> sourceIndexes,
            PlannedChanges plannedChanges, Options options)
        {
            var comparisonContext = new ComparisonContext(options, null);

            foreach (var index in sourceIndexes)
            {
                RelationalIndex relationalIndex = index as RelationalIndex;
                if (relationalIndex == null || relationalIndex.Parent == null)
                {
                    // such an index can not be a filestream unique index of a table
                    yield return index;
                    continue;
                }

                Table parentTable = relationalIndex.Parent as Table;
                if (parentTable == null)
                {
                    // likewise this
                    yield return index;
                    continue;
                }

                // get the counterpart of the parent table in the deployed database
                var deployedViewOrTable = plannedChanges.GetCorrespondingViewOrTable(parentTable);
                // we now get the unique index that will be chosen as the best one to use in this table
                Index bestFilestreamIndex;
                // When the table already exists in the target, the target's choice decides. This
                // keeps the index that the deployed table depends on.
                if (deployedViewOrTable != null)
                {
                    // there is a counterpart in the target, derive the filestream choice from that
                    bestFilestreamIndex = GetFilestreamUniqueIndexInSource(parentTable, (Table) deployedViewOrTable, options);
                }
                else
                {
                    // this table doesn't exist in the target database, so derive our filestream choice
                    // from the properties of this table
                    bestFilestreamIndex = BestFilestreamUniqueIndex(parentTable, options, comparisonContext);
                }
                // The match is by name alone under the comparison options. Any index with that
                // name is filtered out, on the assumption that the chosen index is deployed
                // separately.
                if (bestFilestreamIndex != null && Utils.IdenticalStrings(index.Name, bestFilestreamIndex.Name, options))
                    continue;
                yield return index;
            }
        }

        public static bool IsFilestreamColumnDependency(IObjectSqlPair constraintToDrop)
        {
            var uniqueConstraint = constraintToDrop.Object as RelationalIndex;
            if (uniqueConstraint == null)
            {
                return false;
            }
            // A constraint whose parent has no filestream columns never counts as a dependency.
            var filestreamColumns = uniqueConstraint.Parent.Fields.Where(x => x.Filestream);
            return filestreamColumns.Any(x => IsDependencyOfFilestreamColumn(uniqueConstraint, x));
        }

        private static bool IsDependencyOfFilestreamColumn(RelationalIndex constraint, IField filestreamColumn)
        {
            //For index dependency on one column to exist, the index must be unique, the column must have a ROWGUIDCOL on it and 
            //the column must be NOT NULL.
            //If these are true, we know we need to drop the index, else there is no dependency.
            if (constraint.Unique && constraint.Fields.Any(field => IsNonNullRowGuidColField(field.Field)))
            {
                // True only for the parent's own columns, so any filestream column of that parent
                // counts.
                return constraint.Parent.Fields.Contains(filestreamColumn);
            }
            return false;
        }
    }
}
