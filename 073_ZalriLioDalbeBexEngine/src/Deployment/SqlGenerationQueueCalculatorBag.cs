/*
 * Groups eight calculator instances into one object so they can be passed around as a single
 * argument. Each one is received through the constructor and exposed as a read-only property.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
	internal class SqlGenerationQueueCalculatorBag
	{
		/// <summary>
		/// The properties follow the constructor's parameter order, and all eight have distinct
		/// types, so arguments passed in the wrong order fail to compile instead of being silently
		/// mixed up.
		/// </summary>
		public DifferenceCalculator DifferenceCalculator { get; private set; }
		public DependenciesCollector DependenciesCollector { get; private set; }
		public DependenciesResultCalculator DependenciesResultCalculator { get; private set; }
		public ExtendedPropertyChangesCalculator ExtendedPropertyChangesCalculator { get; private set; }
		public StoredProcedureChangesCalculator StoredProcedureChangesCalculator { get; private set; }
		public PartitionFunctionChangesCalculator PartitionFunctionChangesCalculator { get; private set; }
		public IndexesChangeCalculator IndexesChangeCalculator { get; private set; }
		public TableChangesCalculator TableChangesCalculator { get; private set; }

		/// <summary>
		/// Stores each argument in its matching property without checking for null; the private
		/// setters mean no calculator can be replaced from outside after construction.
		/// </summary>
		public SqlGenerationQueueCalculatorBag(DifferenceCalculator differenceCalculator, DependenciesCollector dependenciesCollector, DependenciesResultCalculator dependenciesResultCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, StoredProcedureChangesCalculator storedProcedureChangesCalculator, PartitionFunctionChangesCalculator partitionFunctionChangesCalculator, IndexesChangeCalculator indexesChangeCalculator, TableChangesCalculator tableChangesCalculator)
		{
			DifferenceCalculator = differenceCalculator;
			DependenciesCollector = dependenciesCollector;
			DependenciesResultCalculator = dependenciesResultCalculator;
			ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
			PartitionFunctionChangesCalculator = partitionFunctionChangesCalculator;
			IndexesChangeCalculator = indexesChangeCalculator;
			TableChangesCalculator = tableChangesCalculator;
		}
	}
}
