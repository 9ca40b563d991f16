/*
 * Runs the dependency passes over a set of differences, but only when dependency inclusion is
 * enabled. A loop repeats the user-defined type, system object, table and function, and assembly
 * passes until neither of the last two reports more work. Single passes then follow for event
 * notifications, services, queues, assemblies, contracts, message types, partition objects and
 * users.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
	internal class WorkForDependenciesCalculator
	{
		private readonly SqlGenerationQueueBuilder m_SqlGenerationQueueBuilder;
		private readonly DependenciesResultCalculator m_DependenciesResultCalculator;

		public WorkForDependenciesCalculator(SqlGenerationQueueBuilder sqlGenerationQueueBuilder, DependenciesResultCalculator dependenciesResultCalculator)
		{
			m_SqlGenerationQueueBuilder = sqlGenerationQueueBuilder;
			m_DependenciesResultCalculator = dependenciesResultCalculator;
		}

		public void CalculateDependencyWork(Differences differences, Options options, bool runOnTwo, Database targetDatabase, Database database)
		{
			if (options.AreAnyEnabled(Options.IncludeDependencies))
			{
				bool further = true;
				while (further)
				{
					m_DependenciesResultCalculator.CalculateWorkSetDependencyForUDTs(differences, runOnTwo, options);
					m_DependenciesResultCalculator.CalculateWorkSetDependencyToUDTs(differences, runOnTwo);
					m_DependenciesResultCalculator.CalculateWorkSetDependencyForDBSysObjects(differences, options);
					// The table and function pass can only keep the loop going when the target is
					// not a script folder; for a script folder target its result is ignored.
					further = m_DependenciesResultCalculator.CalculateWorkSetTypeDependencyForTablesAndFunctions(differences, runOnTwo) && targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder;
					// The non-short-circuit | makes the assembly pass run on every iteration even
					// when further is already true, and lets that pass alone continue the loop.
					further = m_DependenciesResultCalculator.CalculateWorkSetDependencyForToAssemblies(differences, runOnTwo, true) | further;
				}
				m_DependenciesResultCalculator.CalculateWorkSetDependencyForEventNotifications(differences);
				m_DependenciesResultCalculator.CalculateWorkSetDependencyForServices(differences);
				m_DependenciesResultCalculator.CalculateWorkSetDependencyForQueues(differences);
				m_DependenciesResultCalculator.CalculateWorkSetDependencyForToAssemblies(differences, runOnTwo, false);
				m_DependenciesResultCalculator.CalculateWorkSetDependencyForContracts(differences);
				m_DependenciesResultCalculator.CalculateWorkSetDependencyForMessageTypes(differences);
				// The partition scheme and partition function passes are skipped when every
				// IgnoreFileGroups flag is set.
				if (!options.AreAllEnabled(Options.IgnoreFileGroups))
				{
					m_DependenciesResultCalculator.CalculateWorkSetDependencyForPartitionSchemes(differences);
					m_DependenciesResultCalculator.CalculateWorkSetDependencyForPartitionFunctions(differences, runOnTwo);
				}
				m_DependenciesResultCalculator.CalculateWorkSetDependencyForUsers(differences, options, runOnTwo, database, targetDatabase, m_SqlGenerationQueueBuilder);
			}
		}
	}
}
