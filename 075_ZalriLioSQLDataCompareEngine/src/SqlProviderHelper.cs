using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// Orders a session's table differences so that every table to be deployed comes after the
    /// tables it depends on, and raises warnings for circular references and for foreign keys that
    /// cross into tables with no changes.
    /// </summary>
    static class SqlProviderHelper
    {
        /// <summary>
        /// Tables may be passed in without the correct order.  We need to order the tables in dependency order
        /// but we need to know about the specific FKs that couldn't be set on tables for table data
        /// It makes no sense to have tables with no data but ones that are missing for FKs
        /// so we need to section off the tables we are syncing (from the session) into a collection
        /// which we can then use for dependency order and remove the tables not being synced
        /// </summary>
        internal static TableDifferences GetDependencyOrderAndRemoveUnselectedTableDifferences(IWriter writer, ComparisonSession session, bool runOnTwo)
        {
            int sessionCount = session.TableDifferences.Count();

            // Bug #7127 Assertion, failure at File: csequencedependency.cpp Line: 84 Expression: 0 on data compare - post build
            // If there is only one selected table we can skip the dependency calculation.
            if (sessionCount == 0)
            {
                // Nothing to sync.
                return session.TableDifferences;
            }

            if (sessionCount == 1)
            {
                // There is only one selected table.
                if (session.TableDifferences.First().SqlSynchronization == SqlSynchronization.None)
                {
                    // Nothing to sync.
                    return new TableDifferences();
                }
                return session.TableDifferences;
            }

            // Index 1 is always present at this point because the zero and one table cases have
            // already returned.
            DependenciesBuilder dependencyBuilder = session.TableDifferences.ElementAt(1).TargetTable(runOnTwo).Database.DependenciesBuilder;

            // Create a dependency matrix just for trigger tables as the foreign keys will override trigger dependent tables.
            SparseMatrix triggerDependencyMatrix = new SparseMatrix();

            foreach (TableDifference td in session.TableDifferences)
            {
                var table = td.TargetTable(runOnTwo);
                foreach (Trigger trigger in table.Triggers)
                {
                    // Each trigger is recorded as depending on its own table, so that dependencies
                    // arising only from triggers can be told apart from foreign keys below.
                    triggerDependencyMatrix.AddDependency(trigger.SysobjectID, table.SysobjectID);
                }
            }

            SparseMatrix dependencyMatrix = new SparseMatrix();
            SparseMatrix foreignKeyDependencyMatrix = new SparseMatrix();
            foreach (KeyValuePair<int, int> dep in dependencyBuilder)
            {
                int dependant = dep.Key;
                int dependeeOn = dep.Value;

                // Need to check that this dependency doesn't come from a trigger. If so ignore it.
                if (!triggerDependencyMatrix.IsDependant(dependant, dependeeOn))
                {
                    dependencyMatrix.AddDependency(dependant, dependeeOn);
                    foreignKeyDependencyMatrix.AddDependency(dependant, dependeeOn);
                }
            }
            List<string> warned = null;
            // dependencyMatrix.Count is read again on every pass, so dependencies added inside
            // this loop are visited too, which makes the closure transitive. For example, if A
            // depends on B and B depends on C, then A also gets a dependency on C.
            for (int i = 0; i < dependencyMatrix.Count; ++i)
            {
                int dependant = 0;
                int dependeeOn = 0;
                dependencyMatrix.GetAt(i, ref dependant, ref dependeeOn);
                foreach (TableDifference td in session.TableDifferences)
                {
                    ViewTableSuperClass table = td.TargetTable(runOnTwo);
                    if (!dependencyMatrix.IsDependant(table.SysobjectID, dependeeOn) && dependencyMatrix.IsDependant(table.SysobjectID, dependant))
                    {
                        // A table that reaches itself through the chain lies on a cycle. The
                        // warned list makes sure each such table is reported once, however many
                        // pairs reveal the cycle.
                        if (dependeeOn == table.SysobjectID)
                        {
                            // circular dependency
                            if (warned == null)
                            {
                                warned = new List<string>();
                            }
                            if (!warned.Contains(table.FullyQualifiedName))
                            {
                                writer.AddWarning(new Message("circular", "Circular reference", table, WarningSeverity.Error, string.Format(CultureInfo.InvariantCulture, "Circular dependency for the table or view {0}", table.FullyQualifiedName)));
                                warned.Add(table.FullyQualifiedName);
                            }
                        }
                        else
                        {
                            // Creating a dependency like this will create as sparse matrix of table not just the ones we are syncing
                            // as more things will get built into the dependency matrix i.e. views dependent on tables in the sync
                            dependencyMatrix.AddDependency(table.SysobjectID, dependeeOn);
                        }
                    }
                }
            }

            TableDifferences thisIteration = new TableDifferences();
            int totalTablesToBeSynced = 0;
            foreach (TableDifference td in session.TableDifferences)
            {
                thisIteration.Add(td);
                if (td.SqlSynchronization != SqlSynchronization.None)
                {
#pragma warning disable 219
                    totalTablesToBeSynced++;
#pragma warning restore 219
                }
            }

            // ordered is filled from its last slot backwards, and only tables that have changes
            // take a slot. NoChange tables still take part in the ordering but are never written
            // into the result.
            var ordered = new TableDifferences(totalTablesToBeSynced);
            int tableCount = totalTablesToBeSynced - 1;

            bool hasDependencyOrdered;
            int loopbreak = 0;
            int iterationMax = session.TableDifferences.Count();
            // Each pass moves out every table that has no dependencies still waiting in the
            // current set. Tables that remain are carried into the next pass.
            do
            {
                hasDependencyOrdered = true;
                List<TableDifference> orderThisIteration = new List<TableDifference>();
                TableDifferences preserveThisIteration = thisIteration;
                thisIteration = new TableDifferences();
                foreach (TableDifference td in preserveThisIteration)
                {
                    ViewTableSuperClass table = td.TargetTable(runOnTwo);
                    HashSet<int> dependencies = dependencyMatrix.GetDependents(table.SysobjectID);

                    int dependenciesToBeSynched = GetDependenciesToBeSynchedCount(runOnTwo, preserveThisIteration, dependencies);

                    if (dependenciesToBeSynched == 0)
                    {
                        if (td.SqlSynchronization != SqlSynchronization.None)
                        {
                            // Tables that become free early are placed nearest the end. Anything
                            // placed on a later pass lands in front of them, so in the result a
                            // depending table comes before what it depends on.
                            ordered[tableCount] = td;
                            tableCount--;
                        }
                        orderThisIteration.Add(td);
                    }
                    else
                    {
                        hasDependencyOrdered = false;
                        thisIteration.Add(td);
                    }
                }
                // The foreign-key bookkeeping only runs on passes that leave some tables
                // unresolved. On the final pass, where everything resolves, no foreign keys are
                // collected and no warnings are raised.
                if (!hasDependencyOrdered)
                {
                    foreach (TableDifference td in orderThisIteration)
                    {
                        bool hasForeignKeys = false;
                        bool hasMissingForeignKeys = false;
                        ViewTableSuperClass thisTable = td.TargetTable(runOnTwo);
                        if (td.SqlSynchronization != SqlSynchronization.None)
                        {
                            HashSet<int> tablesDependsOnUs = foreignKeyDependencyMatrix.GetDependents(thisTable.SysobjectID);
                            // The list is rebuilt from nothing each time, so a table is never left
                            // holding foreign keys from an earlier pass.
                            td.ForeignKeysToBeDisabled.Clear();
                            foreach (TableDifference dependantTable in session.TableDifferences)
                            {
                                ViewTableSuperClass depTable = dependantTable.TargetTable(runOnTwo);
                                HashSet<int> depTableDeps = foreignKeyDependencyMatrix.GetDependents(depTable.SysobjectID);
                                // Only tables with no changes can leave a foreign key broken.
                                // Their keys that point at this table are marked to be disabled,
                                // unless they are already disabled.
                                if (dependantTable.SqlSynchronization == SqlSynchronization.None)
                                {
                                    if (tablesDependsOnUs != null && tablesDependsOnUs.Contains(depTable.SysobjectID))
                                    {
                                        hasMissingForeignKeys = true;
                                    }

                                    if (depTableDeps != null && depTableDeps.Contains(thisTable.SysobjectID))
                                    {
                                        Table tab = depTable as Table;
                                        if (tab != null)
                                        {
                                            hasForeignKeys = true;
                                            foreach (ForeignKey fk in tab.ForeignKeys)
                                            {
                                                if (fk.ReferencedTable.SysobjectID == thisTable.SysobjectID && !fk.Disabled)
                                                {
                                                    td.ForeignKeysToBeDisabled.Add(new TableForeignKeyPair(tab, fk));
                                                }
                                            }
                                        }
                                    }
                                }
                                // As we've checked for a circular dependency and the next iteration of table differences
                                // should not be the same, we can safely remove this dependency as dependent tables with no data changes
                                // will not pop up as a circular reference.
                                if (depTableDeps != null)
                                {
                                    // Dropping the edge lets tables that depend on this one become
                                    // free on a later pass.
                                    depTableDeps.Remove(thisTable.SysobjectID);
                                }
                            }
                        }
                        bool connectingFaster = ((writer.Options.SqlOptions & SqlOptions.None) != 0);
                        // With ConnectingFaster set, these foreign-key findings are downgraded
                        // from errors to warnings.
                        WarningSeverity severity = connectingFaster ? WarningSeverity.Warning : WarningSeverity.Error;
                        if (hasMissingForeignKeys)
                        {
                            string msg = string.Format(CultureInfo.InvariantCulture, connectingFaster
                                    ? "The table {0} has foreign keys to other undeployed tables; the database may be left in an inconsistent state."
                                    : "The table {0} has foreign keys to other undeployed tables; the deployment script may fail when the keys are reinstated. To skip these integrity checks and leave the database without referential integrity, use \"Skip integrity checks for foreign key constraints\" under Deployment Behavior.", thisTable.FullyQualifiedName);
                            writer.AddWarning(new Message("otherforeignto", "Foreign keys", thisTable, severity, msg));
                        }
                        if (hasForeignKeys)
                        {
                            string msg = string.Format(CultureInfo.InvariantCulture, connectingFaster
                                   ? "Undeployed tables have foreign keys to table {0}; the database may be left in an inconsistent state."
                                   : "Undeployed tables have foreign keys to table {0}; the deployment script may fail when the keys are reinstated.  To skip these integrity checks and leave the database without referential integrity, use \"Skip integrity checks for foreign key constraints\" under Deployment Behavior.", thisTable.FullyQualifiedName);
                            writer.AddWarning(new Message("otherforeignfrom", "Foreign keys", thisTable, severity, msg));
                        }
                    }
                }
                loopbreak++;
                // Each pass that makes progress removes at least one table, so going past the
                // table count means a cycle remains. Whatever is left is written out in its
                // current order.
                if (loopbreak > iterationMax)
                {
                    // We have a cicular reference so just
                    // dump everything into the list
                    foreach (TableDifference td in thisIteration)
                    {
                        if (td.SqlSynchronization != SqlSynchronization.None)
                        {
                            ordered[tableCount] = td;
                            tableCount--;
                        }
                    }
                    break;
                }
            } while (!hasDependencyOrdered);
            return ordered;
        }

        /// <summary>
        /// Counts how many entries in deps match a Table in the set that still has changes.
        /// NoChange tables and views are not counted, and a null deps gives 0.
        /// </summary>
        private static int GetDependenciesToBeSynchedCount(bool runOnTwo, TableDifferences thisIteration, HashSet<int> deps)
        {
            int dependenciesToBeSynched = 0;
            if (deps != null)
            {
                foreach (int d in deps)
                {
                    foreach (TableDifference taD in thisIteration)
                    {
                        // Is there a dependency to be synched?
                        if (taD.SqlSynchronization != SqlSynchronization.None)
                        {
                            var tab = taD.TargetTable(runOnTwo) as Table;
                            if (tab != null && tab.SysobjectID == d)
                            {
                                dependenciesToBeSynched++;
                            }
                        }
                    }
                }
            }
            return dependenciesToBeSynched;
        }
    }
}
