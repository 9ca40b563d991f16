/*
 * Records ordering dependencies between schema-bound stored procedures and the tables they bind to
 * when either side is being dropped, rebuilt or created. Rebuild makes three passes: procedures
 * bound to tables being dropped, procedures bound to the target side of tables being rebuilt, and
 * tables bound to procedures being created. For each pair it may first hand the procedure to the
 * stored procedure calculator. It then registers a dependency between the two Difference entries,
 * which is strong only when the other object is not already in the matching change list.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders
{
    class NCSPRebuilder
    {
        private readonly StoredProcedureChangesCalculator m_StoredProcedureChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly StoredProceduresChanges m_StoredProceduresChanges;
        private readonly TablesChanges m_TablesChanges;

        public NCSPRebuilder(TablesChanges tableChanges, StoredProceduresChanges procChanges, StoredProcedureChangesCalculator storedProcedureChangesCalculator, DependenciesCollector dependenciesCollector)
        {
            m_StoredProceduresChanges = procChanges;
            m_TablesChanges = tableChanges;
            m_StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
        }

        /// <summary>
        /// Each table and procedure visited is looked up in differences through
        /// GetDifferenceFromObject, and the two databases are only passed on to CalculateWork.
        /// </summary>
        public void Rebuild(IDatabase sourceDatabase, IDatabase targetDatabase, Options options, Differences differences)
        {
            // Read once and reused by the first two passes to tell whether a bound procedure is
            // already being dropped.
            var inScopeNcspsToDrop = m_StoredProceduresChanges.ProceduresToDrop;

            foreach (Table sourceTable in m_TablesChanges.TablesToDrop)
            {
                StoredProcedures boundProcs = sourceTable.SchemaBoundStoredProcedures;
                foreach (StoredProcedure sourceProc in boundProcs.AsEnumerable())
                {
                    // With IncludeDependencies on, the procedure is passed to the calculator with
                    // null as its first argument before its dependency is recorded.
                    if (options.AreAnyEnabled(Options.IncludeDependencies))
                        m_StoredProcedureChangesCalculator.CalculateWork(null, sourceProc, sourceDatabase, targetDatabase, options, true);

                    // A procedure that is not already being dropped gets a strong dependency, and
                    // one already being dropped gets a plain one; the procedure's Difference is
                    // the first argument in both cases.
                    if (!inScopeNcspsToDrop.Contains(sourceProc))
                    {
                        Difference procDifference = differences.GetDifferenceFromObject(sourceProc);
                        m_DependenciesCollector.AddStrongDependency(procDifference,
                                                                         differences.GetDifferenceFromObject(sourceTable), true);
                    }
                    else
                    {
                        Difference procDifference = differences.GetDifferenceFromObject(sourceProc);
                        m_DependenciesCollector.AddDependency(procDifference,
                                                                   differences.GetDifferenceFromObject(sourceTable), true);
                    }
                }
            }


            var tablesToRebuild = m_TablesChanges.TablesToRebuild;
            foreach (Table sourceTable in tablesToRebuild)
            {
                // Rebuilt tables are read on their target side, so the affected procedures are
                // those bound to the table found in TableTargets.
                Table targetTable = m_TablesChanges.TableTargets[sourceTable];
                StoredProcedures boundProcs = targetTable.SchemaBoundStoredProcedures;

                foreach (StoredProcedure targetProc in boundProcs.AsEnumerable())
                {
                    // Here both procedure arguments and both database arguments are the target
                    // ones.
                    if (options.AreAnyEnabled(Options.IncludeDependencies))
                        m_StoredProcedureChangesCalculator.CalculateWork(targetProc, targetProc, targetDatabase, targetDatabase, options, true);

                    // Strong only when the procedure is neither being dropped nor already being
                    // rebuilt.
                    if (!inScopeNcspsToDrop.Contains(targetProc) 
                        && !m_StoredProceduresChanges.ProceduresToRebuild.Contains(targetProc))
                    {
                        Difference procDifference = differences.GetDifferenceFromObject(targetProc);
                        m_DependenciesCollector.AddStrongDependency(procDifference,
                                                                         differences.GetDifferenceFromObject(targetTable), true);
                    }
                    else
                    {
                        Difference procDifference = differences.GetDifferenceFromObject(targetProc);
                        m_DependenciesCollector.AddDependency(procDifference,
                                                                   differences.GetDifferenceFromObject(targetTable), true);
                    }
                }
            }


            foreach (StoredProcedure targetProc in m_StoredProceduresChanges.ProceduresToCreate)
            {
                Tables boundTables = targetProc.SchemaBoundTables;
                foreach (Table boundTable in boundTables.AsEnumerable())
                {
                    // The argument order is reversed here, so the table's Difference comes first.
                    // Example: a new procedure bound to two tables, one of them in TablesToCreate,
                    // records one strong and one plain dependency.
                    if (!m_TablesChanges.TablesToCreate.Contains(boundTable) 
                        && !tablesToRebuild.Contains(boundTable))
                    {
                        Difference tableDifference = differences.GetDifferenceFromObject(boundTable);
                        m_DependenciesCollector.AddStrongDependency(tableDifference,
                                                                         differences.GetDifferenceFromObject(targetProc), true);
                    }
                    else
                    {
                        Difference tableDifference = differences.GetDifferenceFromObject(boundTable);
                        m_DependenciesCollector.AddDependency(tableDifference,
                                                                   differences.GetDifferenceFromObject(targetProc), true);
                    }
                }
            }
        }
    }
}
