/*
 * Holds seven calculator and collector instances together so they travel as one argument. Each one
 * is set once through the constructor and exposed through a public property with a private setter.
 */
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation
{
    internal class SqlGenerationQueueCalculatorBag
    {
        public DifferenceCalculator DifferenceCalculator { get; private set; }
        /// <summary>
        /// Every holder of this bag reaches the same DependenciesCollector, so the dependencies it
        /// records are state shared among them.
        /// </summary>
        public DependenciesCollector DependenciesCollector { get; private set; }
        public DependenciesResultCalculator DependenciesResultCalculator { get; private set; }
        public ExtendedPropertyChangesCalculator ExtendedPropertyChangesCalculator { get; private set; }
        public StoredProcedureChangesCalculator StoredProcedureChangesCalculator { get; private set; }
        public IndexChangesCalculator IndexChangesCalculator { get; private set; }
        public TableChangesCalculator TableChangesCalculator { get; private set; }

		/// <summary>
		/// No argument is checked for null, so a missing calculator shows up only when a caller
		/// uses that property.
		/// </summary>
		public SqlGenerationQueueCalculatorBag(
            DifferenceCalculator differenceCalculator,
            DependenciesCollector dependenciesCollector,
            DependenciesResultCalculator dependenciesResultCalculator,
            ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            StoredProcedureChangesCalculator storedProcedureChangesCalculator,
            IndexChangesCalculator indexChangesCalculator,
            TableChangesCalculator tableChangesCalculator
			)
		{
            DifferenceCalculator = differenceCalculator;
			DependenciesCollector = dependenciesCollector;
			DependenciesResultCalculator = dependenciesResultCalculator;
            ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
            IndexChangesCalculator = indexChangesCalculator;
            TableChangesCalculator = tableChangesCalculator;
		}
    }
}
