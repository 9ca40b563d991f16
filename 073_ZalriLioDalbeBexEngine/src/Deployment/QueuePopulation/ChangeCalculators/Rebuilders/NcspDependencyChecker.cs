/*
 * Records strong UI dependencies between natively compiled stored procedures and the tables they
 * rely on, wherever the pending changes alter one side but leave the other in place. It only reads
 * the table and procedure change sets and writes only into the dependencies collector, in three
 * passes.
 */
using System;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders
{
    internal class NcspDependencyChecker
    {
        readonly DependenciesCollector m_DependenciesCollector;
        readonly Changes.StoredProceduresChanges m_StoredProceduresChanges;
        readonly Changes.TablesChanges m_TablesChanges;

        public NcspDependencyChecker(Changes.TablesChanges tableChanges, Changes.StoredProceduresChanges procChanges, DependenciesCollector dependenciesCollector)
        {
            m_StoredProceduresChanges = procChanges;
            m_TablesChanges = tableChanges;
            m_DependenciesCollector = dependenciesCollector;
        }

        public void AddStrongDependenciesIfRequired()
        {
            // A dropped table is paired with each dependent procedure that survives because it is
            // not itself dropped.
            foreach (var table in m_TablesChanges.TablesToDrop)
            {
                foreach (var proc in table.NativeCompiledDependentProcs.AsEnumerable())
                {
                    if (!m_StoredProceduresChanges.ProceduresToDrop.Contains(proc))
                    {
                        m_DependenciesCollector.AddStrongDependencyForUi(proc, table);
                    }
                }
            }
            foreach (var tableToRebuild in m_TablesChanges.TablesToRebuild)
            {
                // Dependent procedures are read from the target version of the rebuilt table, and
                // only those neither dropped nor rebuilt are recorded.
                var targetTable = m_TablesChanges.TableTargets[tableToRebuild];
                foreach (var proc in targetTable.NativeCompiledDependentProcs)
                {
                    if (!m_StoredProceduresChanges.ProceduresToDrop.Contains(proc) &&
                        !m_StoredProceduresChanges.ProceduresToRebuild.Contains(proc))
                    {
                        m_DependenciesCollector.AddStrongDependencyForUi(proc, targetTable);
                    }
                }
            }
            // Argument order is reversed here: the table comes first, recorded for each created
            // procedure whose table is neither created nor rebuilt in this deployment.
            foreach (var proc in m_StoredProceduresChanges.ProceduresToCreate)
            {
                foreach (var table in proc.DependentTables.AsEnumerable())
                {
                    if (!m_TablesChanges.TablesToCreate.Contains(table) &&
                        !m_TablesChanges.TablesToRebuild.Contains(table))
                    {
                        m_DependenciesCollector.AddStrongDependencyForUi(table, proc);
                    }
                }
            }
        }
    }
}
