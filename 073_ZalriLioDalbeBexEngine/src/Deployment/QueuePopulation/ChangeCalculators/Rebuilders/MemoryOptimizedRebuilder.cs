/*
 * Works out which DDL triggers and event notifications must be dropped and recreated when a
 * deployment creates or drops memory-optimized tables, natively compiled procedures or
 * memory-optimized table types. The factory builds one rebuilder for each pairing of dependent
 * kind and object kind. Each rebuilder passes its changes collection, its event types and its
 * memory-optimized test to the shared base class. Through the overrides, each rebuilder picks the
 * dependants listening for an event type, links each one's difference to the affected objects'
 * differences, and adds the chosen dependants to both its drop and create lists.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders
{
    /// <summary>
    /// Supplies the fixed set of rebuilders that handle memory-optimized objects, all sharing one
    /// dependencies collector and one planned-changes instance.
    /// </summary>
    internal class MemoryOptimizedRebuilderFactory
    {
        public IEnumerable<IRebuilderForMemoryOptimized> CreateMemoryOptimizedRebuilders(
            DependenciesCollector dependenciesCollector,
            PlannedChanges plannedChanges, bool generatingScriptActions)
        {
            // Six rebuilders: event notifications and DDL triggers, each crossed with tables,
            // stored procedures and user-defined types. Every one receives the same
            // generatingScriptActions flag.
            return new IRebuilderForMemoryOptimized[]
            {
                new EventNotificationsRebuilder<Table>(plannedChanges.Tables, dependenciesCollector,
                    plannedChanges.EventNotifications, EventType.CreateTable, EventType.DropTable,
                    table => table.IsMemoryOptimized, generatingScriptActions),
                new EventNotificationsRebuilder<StoredProcedure>(plannedChanges.StoredProcedures, dependenciesCollector,
                    plannedChanges.EventNotifications, EventType.CreateProcedure, EventType.DropProcedure,
                    procedure => procedure.NativelyCompiled, generatingScriptActions),
                new EventNotificationsRebuilder<UserDefinedType>(plannedChanges.Types, dependenciesCollector,
                    plannedChanges.EventNotifications, EventType.CreateType, EventType.DropType,
                    udt => udt.TypeTable != null && udt.TypeTable.IsMemoryOptimized, generatingScriptActions),
                new DDLTriggerRebuilder<Table>(plannedChanges.Tables, dependenciesCollector,
                    plannedChanges.DdlTriggers, EventType.CreateTable, EventType.DropTable,
                    table => table.IsMemoryOptimized, generatingScriptActions),
                new DDLTriggerRebuilder<StoredProcedure>(plannedChanges.StoredProcedures, dependenciesCollector,
                    plannedChanges.DdlTriggers, EventType.CreateProcedure, EventType.DropProcedure,
                    procedure => procedure.NativelyCompiled, generatingScriptActions),
                new DDLTriggerRebuilder<UserDefinedType>(plannedChanges.Types, dependenciesCollector,
                    plannedChanges.DdlTriggers, EventType.CreateType, EventType.DropType,
                    udt => udt.TypeTable != null && udt.TypeTable.IsMemoryOptimized, generatingScriptActions)
            };
        }
    }

    /// <summary>
    /// Rebuilds DDL triggers that fire on the create or drop event of memory-optimized objects of
    /// type T.
    /// </summary>
    internal class DDLTriggerRebuilder<T> : RebuilderForMemoryOptimized<T> 
        where T: IDatabaseObject
    {
        /// <summary>
        /// Shared planned DDL trigger changes; this rebuilder both reads them, to skip triggers
        /// already being dropped, and writes to them.
        /// </summary>
        private DdlTriggersChanges DDLTriggers { get; set; }
        
        public DDLTriggerRebuilder(IDatabaseObjectChanges<T> changes, DependenciesCollector dependenciesCollector,
            DdlTriggersChanges ddlTriggers, EventType creationType, EventType dropType, System.Func<T, bool> isMemoryOptimized,
            bool generatingScriptActions = false)
            : base(changes, dependenciesCollector, creationType, dropType, isMemoryOptimized, generatingScriptActions)
        {
            DDLTriggers = ddlTriggers;
        }

        private void AddDependencyForDDLTrigger(Differences differences, DependenciesCollector dependenciesCollector, DdlTrigger ddlTrigger, EventType creationType, EventType dropType)
        {
            // Triggers without a difference in this comparison add no dependencies.
            var ddlDifference = differences.GetDifferenceFromObject(ddlTrigger);
            if (ddlDifference == null)
                return;
            // A create in the deployment may have a DDL trigger that needs to be rebuilt.
            if (ddlTrigger.EventTypes.Contains(creationType))
            {
                // Every created memory-optimized object gets its own dependency from this
                // trigger's difference.
                foreach (var createdTable in MemoryOptimizedObjectsCreatedInDeployment())
                {
                    var tableDifference = differences.GetDifferenceFromObject(createdTable);

                    // make the dependency go from the unselected thing to the selected thing - so unselected things might
                    // not appear in the progress output.
                    dependenciesCollector.AddStrongDependency(ddlDifference, tableDifference, true);
                }
            }
            // A drop may include a DDL trigger that needs to be rebuilt
            if (ddlTrigger.EventTypes.Contains(dropType))
            {
                foreach (var droppedTable in MemoryOptimizedObjectsDroppedInDeployment())
                {
                    var tableDifference = differences.GetDifferenceFromObject(droppedTable);

                    // make the dependency go from the unselected thing to the selected thing - so unselected things might
                    // not appear in the progress output.
                    dependenciesCollector.AddStrongDependency(ddlDifference, tableDifference, true);
                }
            }
        }

        protected override IEnumerable<ScriptableDatabaseObject> DependentObjectsToRebuild(EventType eventType, Database targetDatabase)
        {
            // Candidates are the target database's triggers that list the event type, less those
            // already queued for drop, so an existing drop is not repeated as a rebuild.
            return targetDatabase.DdlTriggers.Where(x => x.EventTypes.Contains(eventType) && !DDLTriggers.DdlTriggersToDrop.Contains(x)).Cast<ScriptableDatabaseObject>();
        }

        protected override void AddDependency(Differences differences, DependenciesCollector dependenciesCollector, ScriptableDatabaseObject ddlTrigger, EventType creationType, EventType dropType)
        {
            // The cast assumes the object came from DependentObjectsToRebuild; any other type
            // throws InvalidCastException.
            AddDependencyForDDLTrigger(differences, dependenciesCollector, (DdlTrigger)ddlTrigger, creationType, dropType);
        }

        protected override void AddObjectsToDropAndCreate(HashSet<ScriptableDatabaseObject> objectsToRebuild)
        {
            // A rebuild means a drop followed by a create of the same trigger. AddIfNotExists
            // keeps a trigger that is already queued from being listed twice.
            foreach (DdlTrigger ddlTriggerToRebuild in objectsToRebuild)
            {
                DDLTriggers.DdlTriggersToDrop.AddIfNotExists(ddlTriggerToRebuild);
                DDLTriggers.DdlTriggersToCreate.AddIfNotExists(ddlTriggerToRebuild);
            }
        }
    }

    /// <summary>
    /// Same process as the DDL trigger rebuilder, applied to event notifications and their planned
    /// changes.
    /// </summary>
    internal class EventNotificationsRebuilder<T> : RebuilderForMemoryOptimized<T>
        where T: IDatabaseObject
    {
        private EventNotificationsChanges EventNotifications { get; set; }
        
        public EventNotificationsRebuilder(IDatabaseObjectChanges<T> changes, DependenciesCollector dependenciesCollector,
            EventNotificationsChanges eventNotifications, EventType creationType, EventType dropType, System.Func<T, bool> isMemoryOptimized,
            bool generatingScriptActions = false)
            : base(changes, dependenciesCollector, creationType, dropType, isMemoryOptimized, generatingScriptActions)
        {
            EventNotifications = eventNotifications;
        }

        private void AddDependencyForEventNotification(Differences differences, DependenciesCollector dependenciesCollector, EventNotification eventNotification, EventType creationType, EventType dropType)
        {
            // Event notifications without a difference add no dependencies.
            var ddlDifference = differences.GetDifferenceFromObject(eventNotification);
            if (ddlDifference == null)
                return;
            // A create in the deployment may have an event notification that needs to be rebuilt.
            if (eventNotification.EventTypes.Contains(creationType))
            {
                foreach (var createdObject in MemoryOptimizedObjectsCreatedInDeployment())
                {
                    var tableDifference = differences.GetDifferenceFromObject(createdObject);

                    // make the dependency go from the unselected thing to the selected thing - so unselected things might
                    // not appear in the progress output.
                    dependenciesCollector.AddStrongDependency(ddlDifference, tableDifference, true);
                }
            }
            // A drop may include an event notification that needs to be rebuilt
            if (eventNotification.EventTypes.Contains(dropType))
            {
                foreach (var droppedTable in MemoryOptimizedObjectsDroppedInDeployment())
                {
                    var tableDifference = differences.GetDifferenceFromObject(droppedTable);

                    // make the dependency go from the unselected thing to the selected thing - so unselected things might
                    // not appear in the progress output.
                    dependenciesCollector.AddStrongDependency(ddlDifference, tableDifference, true);
                }
            }
        }

        private bool IsEventNotificationDropped(EventNotification x)
        {
            // Membership is tested with Equals over the whole drop list, not with the list's own
            // Contains.
            return EventNotifications.EventNotificationsToDrop.Any(y => y.Equals(x));
        }

        protected override IEnumerable<ScriptableDatabaseObject> DependentObjectsToRebuild(EventType eventType, Database targetDatabase)
        {
            // Skips notifications already queued for drop so they are not also treated as
            // rebuilds.
            return targetDatabase.EventNotifications.Where(x => x.EventTypes.Contains(eventType) && !IsEventNotificationDropped(x)).Cast<ScriptableDatabaseObject>();
        }

        protected override void AddDependency(Differences differences, DependenciesCollector dependenciesCollector, ScriptableDatabaseObject eventNotification, EventType creationType, EventType dropType)
        {
            // The cast requires an EventNotification; any other object throws
            // InvalidCastException.
            AddDependencyForEventNotification(differences, dependenciesCollector, (EventNotification)eventNotification, creationType, dropType);
        }

        protected override void AddObjectsToDropAndCreate(HashSet<ScriptableDatabaseObject> objectsToRebuild)
        {
            // Each notification goes into both the drop list and the create list, with no
            // duplicates.
            foreach (EventNotification eventNotificationToRebuild in objectsToRebuild)
            {
                EventNotifications.EventNotificationsToDrop.AddIfNotExists(eventNotificationToRebuild);
                EventNotifications.EventNotificationsToCreate.AddIfNotExists(eventNotificationToRebuild);
            }
        }
    }
}
