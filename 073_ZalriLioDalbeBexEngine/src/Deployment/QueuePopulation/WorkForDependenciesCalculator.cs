/*
 * Drives the dependency passes that extend the work set with objects the planned changes rely on.
 * The user-defined type, system object and assembly passes repeat in a loop until a round reports
 * no additions. The remaining passes then run once, in a fixed order.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation
{
    using ZalriLio.Shared.SQL.ExecutionBlock;
    using ZalriLio.Shared.SQL.VerificationService;
    using ZalriLio.DalbeBex.Engine.Verification;
    using ZalriLio.DalbeBex.Engine.Worker.WorkSet;

    class WorkForDependenciesCalculator
    {
        private readonly DependenciesResultCalculator m_DependenciesResultCalculator;

        public WorkForDependenciesCalculator(DependenciesResultCalculator dependenciesResultCalculator)
        {
            m_DependenciesResultCalculator = dependenciesResultCalculator;
        }

        public void CalculateDependencyWork(Differences differences, Options options, bool runOnTwo,
            bool generatingScriptActions)
        {
            // Starts true so the loop body runs at least once. The loop ends only when both the
            // assembly pass and the field, parameter and return type pass report false, so it
            // relies on them eventually doing so.
            bool anyDependenciesAdded = true;
            while (anyDependenciesAdded)
            {
                m_DependenciesResultCalculator.CalculateWorkSetDependencyForUDTs(differences, runOnTwo, options);
                m_DependenciesResultCalculator.CalculateWorkSetDependencyToUDTs(differences, runOnTwo);
                m_DependenciesResultCalculator.CalculateWorkSetDependencyForDBSysObjects(differences, options);
                // This pass always runs, because it is computed before the || below. Its result
                // only keeps the loop going when real actions rather than script actions are being
                // produced.
                bool udtsAddedBecauseOfActualProc =
                    m_DependenciesResultCalculator.CalculateWorkSetUdtDependencyForFieldsParamsReturnTypes(differences, runOnTwo) && !generatingScriptActions;
                anyDependenciesAdded =
                    m_DependenciesResultCalculator.CalculateWorkSetDependencyForToAssemblies(differences, runOnTwo, true) ||
                    udtsAddedBecauseOfActualProc;
            }

            m_DependenciesResultCalculator.CalculateWorkSetFulltextXmlSecurityPolicyDependency(differences, runOnTwo);
            m_DependenciesResultCalculator.CalculateWorkSetDependencyForEventNotifications(differences);
            m_DependenciesResultCalculator.CalculateWorkSetDependencyForServices(differences);
            m_DependenciesResultCalculator.CalculateWorkSetDependencyForQueues(differences);
            // The assembly pass runs once more here, with false as its third argument, after the
            // loop that called it with true.
            m_DependenciesResultCalculator.CalculateWorkSetDependencyForToAssemblies(differences, runOnTwo, false);
            m_DependenciesResultCalculator.CalculateWorkSetDependencyForContracts(differences);
            m_DependenciesResultCalculator.CalculateWorkSetDependencyForMessageTypes(differences);
            // Partition scheme and partition function dependencies are skipped when
            // IgnoreFileGroups is fully enabled.
            if (!options.AreAllEnabled(Options.IgnoreFileGroups))
            {
                m_DependenciesResultCalculator.CalculateWorkSetDependencyForPartitionSchemes(differences);
                m_DependenciesResultCalculator.CalculateWorkSetDependencyForPartitionFunctions(differences, runOnTwo);
            }
            // User dependencies are calculated last, after every other pass has extended the work
            // set.
            m_DependenciesResultCalculator.CalculateWorkSetDependencyForUsers(differences, options, runOnTwo);
        }
    }
}
