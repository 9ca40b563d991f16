/*
 * Base for rebuilders that handle objects depending on memory-optimized objects of type T that a
 * deployment creates or drops. The constructor takes the drop, create and rebuild collections and
 * the targets map from the change set; Rebuild uses them to decide whether either case occurs,
 * asks the derived class for the dependent objects, records their dependencies and passes the
 * collected objects back to the derived class to be dropped and recreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders
{
    internal abstract class RebuilderForMemoryOptimized<T> : IRebuilderForMemoryOptimized
        where T : IDatabaseObject
    {
        protected readonly KeyedCollection<T> ObjectsToDrop;
        protected readonly KeyedCollection<T> ObjectsToCreate;
        protected readonly KeyedCollection<T> ObjectsToRebuild;
        protected readonly Dictionary<T,T> Targets;
        protected readonly EventType CreationType;
        protected readonly EventType DropType;
        /// <summary>
        /// Predicate supplied by the derived class; applied to objects in the change collections
        /// and to their entries in Targets.
        /// </summary>
        protected readonly Func<T, bool> IsMemoryOptimized;

        readonly bool m_GeneratingScriptActions;

        protected IDatabaseObjectChanges<T> Changes
        {
            get; private set;
        }

        protected RebuilderForMemoryOptimized(
            IDatabaseObjectChanges<T> changes,
            DependenciesCollector dependenciesCollector,
            EventType creationType,
            EventType dropType,
            Func<T, bool> isMemoryOptimized, bool generatingScriptActions)
        {
            Changes = changes;
            ObjectsToDrop = changes.GetObjectsToDrop();
            ObjectsToCreate = changes.GetObjectsToCreate();
            ObjectsToRebuild = changes.GetObjectsToRebuild();
            Targets = changes.GetTargets();
            CreationType = creationType;
            DropType = dropType;
            IsMemoryOptimized = isMemoryOptimized;
            DependenciesCollector = dependenciesCollector;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        protected DependenciesCollector DependenciesCollector { get; private set; }

        protected bool IsMemoryOptimizedObjectDroppedInDeployment()
        {
            return MemoryOptimizedObjectsDroppedInDeployment().Any();
        }

        protected bool IsMemoryOptimizedObjectCreatedInDeployment()
        {
            return MemoryOptimizedObjectsCreatedInDeployment().Any();
        }

        /// <summary>
        /// An object counts as dropped when it is memory-optimized and being dropped, or when it is
        /// rebuilt and its entry in Targets is memory-optimized; rebuilt objects with no entry
        /// there are not counted. Union removes duplicates by T's equality.
        /// </summary>
        protected IEnumerable<T> MemoryOptimizedObjectsDroppedInDeployment()
        {
            var droppedObjects = ObjectsToDrop.Where(obj => IsMemoryOptimized(obj));
            var rebuiltFromMemoryOptimized = ObjectsToRebuild.Where(obj =>
            {
                T targetObject;
                return Targets.TryGetValue(obj, out targetObject) && IsMemoryOptimized(targetObject);
            });

            return droppedObjects.Union(rebuiltFromMemoryOptimized);
        }

        /// <summary>
        /// Unlike the dropped case, rebuilt objects are tested themselves rather than through
        /// Targets, so a rebuild whose target entry is memory-optimized but whose object is not
        /// counts only as a drop.
        /// </summary>
        protected IEnumerable<T> MemoryOptimizedObjectsCreatedInDeployment()
        {
            var createdObjects = ObjectsToCreate.Where(obj => IsMemoryOptimized(obj));
            var rebuiltToMemoryOptimized = ObjectsToRebuild.Where(obj => IsMemoryOptimized(obj));

            return createdObjects.Union(rebuiltToMemoryOptimized);
        }

        public void Rebuild(Differences differences, Options options, Database targetDatabase)
        {
            // While script actions are being generated, nothing is rebuilt or recorded.
            if (m_GeneratingScriptActions)
            {
                return;
            }

            // The HashSet keeps an object found by both the create and drop passes only once, e.g.
            // a rebuilt object that is memory-optimized and whose target entry is too triggers
            // both passes.
            var objectsToRebuild = new HashSet<ScriptableDatabaseObject>();
            if (IsMemoryOptimizedObjectCreatedInDeployment())
            {
                foreach (var objectToRebuild in DependentObjectsToRebuild(CreationType, targetDatabase))
                {
                    // Without IncludeDependencies the object is not queued for rebuild, but its
                    // dependency is still recorded below.
                    if (options.AreAnyEnabled(Options.IncludeDependencies))
                    {
                        objectsToRebuild.Add(objectToRebuild);
                    }
                    AddDependency(differences, DependenciesCollector, objectToRebuild, CreationType, DropType);
                }
            }
            if (IsMemoryOptimizedObjectDroppedInDeployment())
            {
                foreach (var objectToRebuild in DependentObjectsToRebuild(DropType, targetDatabase))
                {
                    if (options.AreAnyEnabled(Options.IncludeDependencies))
                    {
                        objectsToRebuild.Add(objectToRebuild);
                    }
                    // Passes the same creation and drop types as the create pass; only the event
                    // type given to DependentObjectsToRebuild differs between the two passes.
                    AddDependency(differences, DependenciesCollector, objectToRebuild, CreationType, DropType);
                }
            }

            // Called even when the set is empty.
            AddObjectsToDropAndCreate(objectsToRebuild);
        }

        protected abstract IEnumerable<ScriptableDatabaseObject> DependentObjectsToRebuild(EventType eventType, Database targetDatabase);
        protected abstract void AddDependency(
            Differences differences,
            DependenciesCollector dependenciesCollector,
            ScriptableDatabaseObject objectToRebuild,
            EventType creationType,
            EventType dropType
        );
        protected abstract void AddObjectsToDropAndCreate(HashSet<ScriptableDatabaseObject> objectsToRebuild);
    }
}
