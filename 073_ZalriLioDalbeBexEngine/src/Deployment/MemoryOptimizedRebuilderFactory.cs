/*
 * Builds the rebuilders for event notifications and DDL triggers tied to memory-optimized objects.
 * Each call returns a new array of six: an event-notification rebuilder and a DDL-trigger
 * rebuilder for each of tables, stored procedures and user-defined types. Each rebuilder gets the
 * matching planned-change collection, the dependency collector, the create and drop event types,
 * and a predicate choosing which objects qualify.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders;

namespace ZalriLio.DalbeBex.Engine.Deployment
{
	class MemoryOptimizedRebuilderFactory
	{
		public IEnumerable<IRebuilderForMemoryOptimized> CreateMemoryOptimizedRebuilders(DependenciesCollector dependenciesCollector, PlannedChanges plannedChanges)
		{
			// A type qualifies only when it has a table definition that is memory-optimized; a
			// procedure qualifies when it is natively compiled.
			return new IRebuilderForMemoryOptimized[] {
				new EventNotificationsRebuilder<Table>(plannedChanges.Tables, dependenciesCollector, plannedChanges.EventNotifications,
					EventType.CreateTable, EventType.DropTable, table => table.IsMemoryOptimized),
				new EventNotificationsRebuilder<StoredProcedure>(plannedChanges.StoredProcedures, dependenciesCollector, plannedChanges.EventNotifications,
					EventType.CreateProcedure, EventType.DropProcedure, procedure => procedure.NativelyCompiled),
				new EventNotificationsRebuilder<UserDefinedType>(plannedChanges.Types, dependenciesCollector, plannedChanges.EventNotifications,
					EventType.CreateType, EventType.DropType, udt => udt.TypeTable != null && udt.TypeTable.IsMemoryOptimized),
				new DDLTriggerRebuilder<Table>(plannedChanges.Tables, dependenciesCollector, plannedChanges.DdlTriggers, EventType.CreateTable,
					EventType.DropTable, table => table.IsMemoryOptimized),
				new DDLTriggerRebuilder<StoredProcedure>(plannedChanges.StoredProcedures, dependenciesCollector, plannedChanges.DdlTriggers, EventType.CreateProcedure,
					EventType.DropProcedure, procedure => procedure.NativelyCompiled),
				new DDLTriggerRebuilder<UserDefinedType>(plannedChanges.Types, dependenciesCollector, plannedChanges.DdlTriggers, EventType.CreateType, EventType.DropType,
					udt => udt.TypeTable != null && udt.TypeTable.IsMemoryOptimized)
			};
		}
	}
}
