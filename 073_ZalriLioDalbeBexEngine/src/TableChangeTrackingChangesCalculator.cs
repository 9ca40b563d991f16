/*
 * Decides whether a table's change tracking must be disabled, enabled, or both, appends tables to
 * the shared ChangeTrackingsChanges, and adds warnings to a shared message list. One method covers
 * three cases: only a target table, only a source table, or both. Nothing is queued when
 * IgnoreIndexes or IgnorePerformanceIndexes is fully enabled.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    public class TableChangeTrackingChangesCalculator
    {
        readonly Messages m_Warnings;
        readonly ChangeTrackingsChanges m_ChangeTrackingsChanges;

        public TableChangeTrackingChangesCalculator(Messages warnings, ChangeTrackingsChanges changeTrackingsChanges)
        {
            m_ChangeTrackingsChanges = changeTrackingsChanges;
            m_Warnings = warnings;
        }

        /// <summary>
        /// table is the source and either side may be null, but not both, since the first branch
        /// reads targetTable. A primary key drop on a table that keeps change tracking forces a
        /// disable-and-enable pair on targets that are not script folders.
        /// </summary>
        public void CalculateWorkTableChangeTracking(Table table, Table targetTable, IDatabase targetDatabase, Options options,
                                                     bool anyIndexesBeingDroppedForPrimaryKeys)
        {
            if (options.AreAllEnabled(Options.IgnoreIndexes)
                || options.AreAllEnabled(Options.IgnorePerformanceIndexes))
            {
                return;
            }
            // Fetched before the null checks but consulted only where tracking is being added.
            var databaseVersion = targetDatabase.GetSupportedFeatures();

            if (table == null)
            {
                //remove change tracking
                if (targetTable.ChangeTracking!=ChangeTracking.None)
                {
                    m_ChangeTrackingsChanges.ChangeTrackingToDisable.Add(targetTable);
                }
            }
            else if (targetTable == null)
            {
                //needs the change tracking to be enabled
                if (table.ChangeTracking!=ChangeTracking.None)
                {
                    // An unsupported target stops here with an error, and nothing is queued for
                    // this table.
                    if (!databaseVersion.SupportsChangeTracking)
                    {
                        m_Warnings.Add(new Message("TargetUnsupportedChangeTracking", table, WarningSeverity.Error, "The change tracking on table {0} is not supported in the target database version.", table.FullyQualifiedName));
                        return;
                    }

                    // Script folder targets get no reminder about database-level change tracking.
                    if (targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder)
                    {
                        m_Warnings.Add(new Message("ChangeTrackingMakeSureEnabled", table, WarningSeverity.Medium, "Table change tracking is being added to table {0}. Make sure database change tracking is enabled before running this script.", table.FullyQualifiedName));
                    }

                    m_ChangeTrackingsChanges.ChangeTrackingToAlter.Add(table);
                }
            }
            else
            {
                // Source None with tracking on the target disables it, and tracking on the source
                // with None on the target enables it. Two different non-None values get an alter,
                // preceded by a disable unless the target is a script folder.
                if (table.ChangeTracking != targetTable.ChangeTracking)
                {
                    if (table.ChangeTracking == ChangeTracking.None)
                    {
                        m_ChangeTrackingsChanges.ChangeTrackingToDisable.Add(targetTable);
                    }
                    else if (targetTable.ChangeTracking == ChangeTracking.None)
                    {
                        // Same version check as for a new table; the non-None to non-None branch
                        // below does not make it.
                        if (!databaseVersion.SupportsChangeTracking)
                        {
                            m_Warnings.Add(new Message("TargetUnsupportedChangeTracking", table, WarningSeverity.Error, "The change tracking on table {0} is not supported in the target database version.", table.FullyQualifiedName));
                            return;
                        }

                        if (targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder)
                        {
                            m_Warnings.Add(new Message("ChangeTrackingMakeSureEnabled", table, WarningSeverity.Medium, "Table change tracking is being added to table {0}. Make sure database change tracking is enabled before running this script.", table.FullyQualifiedName));
                        }

                        m_ChangeTrackingsChanges.ChangeTrackingToAlter.Add(table);
                    }
                    else
                    {
                        //need to Remove the tracking on table first
                        if (targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder)
                        {
                            m_ChangeTrackingsChanges.ChangeTrackingToDisable.Add(targetTable);
                        }
                        m_ChangeTrackingsChanges.ChangeTrackingToAlter.Add(table);
                    }
                }
                else if (table.ChangeTracking != ChangeTracking.None && targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder)
                {
                    //if primary key being dropped then we need to Remove change tracking and put it back on, because you will not be able to alter the primary key while change tracking is in place
                    if (anyIndexesBeingDroppedForPrimaryKeys)
                    {
                        m_ChangeTrackingsChanges.ChangeTrackingToDisable.Add(targetTable);
                        m_ChangeTrackingsChanges.ChangeTrackingToAlter.Add(table);
                    }
                }
            }
        }
    }
}
