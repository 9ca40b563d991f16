/*
 * Orders schema-compare action groups so that each group runs after the groups it depends on, then
 * flattens them into one action sequence. Calculate builds a graph with one node per middle action
 * group, using a reference resolver over source and target dependency lists, and walks it
 * depth-first so that prerequisites are appended first. Start groups go first and end groups go
 * last. Before the walk, actions that can break a circular dependency are swapped for
 * dependency-free variants, and their cleanup actions are appended afterwards. Enumerating the
 * result flattens every group's actions and moves actions that other actions declared themselves
 * dependent on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils.ExtensionMethods;
using ForeignKeyConstraintDifference = ZalriLio.Oracle.SchemaCompare.Comparison.Differences.ForeignKeyConstraintDifference;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering
{
    /// <summary>
    /// Results come out in two forms: OrderedActionGroups gives the ordered groups, and enumeration
    /// yields the flattened, position-adjusted actions, rebuilt on each GetEnumerator call.
    /// </summary>
    internal class DependencyOrderCalculator : IEnumerable<Action>
    {
        /// <summary>
        /// Says where a cleanup action is appended: Before means into the groups holding an action
        /// with the same identifier, and After means into the last ordered middle group.
        /// </summary>
        private enum FinalActionInsertType
        {
            Before,
            After
        }

        /// <summary>
        /// Three-state marking for the depth-first walk. CurrentlyVisiting marks nodes still on the
        /// recursion stack, so reaching one again ends that branch instead of recursing forever.
        /// </summary>
        private enum State
        {
            NotVisited,
            CurrentlyVisiting,
            FinishedVisited
        }

        private readonly IEnumerable<Dependency> m_SourceDependencies;
        private readonly IEnumerable<Dependency> m_TargetDependencies;
        private readonly IObjectMapper m_Mapper;
        private readonly IEnumerable<ActionGroup> m_StartActions;
        private readonly IEnumerable<ActionGroup> m_ActionGroups;
        private readonly IEnumerable<ActionGroup> m_EndActions;
        /// <summary>
        /// Built in Start from the middle groups only. Reference lookups run against it while the
        /// graph edges are being built.
        /// </summary>
        private ReferenceResolver m_ReferenceResolver;
        /// <summary>
        /// Object references that have both a Create and a Rebuild operation somewhere among the
        /// middle groups. It stays null until FindActionsExistedInRebuild runs, and
        /// DepthFirstSearchVisit reads it.
        /// </summary>
        private ObjectReference[] m_ExistedSameActions;

        /// <summary>
        /// Answers reference queries from IReference implementations. It maps objects to the groups
        /// that operate on them, and maps objects to what they reference and to what references
        /// them, once for the source dependency list and once for the target list.
        /// </summary>
        private class ReferenceResolver : IReferenceResolver
        {
            /// <summary>
            /// Object reference mapped to every group with an operation on it. A group with several
            /// operations on the same object appears once per operation.
            /// </summary>
            private readonly Dictionary<ObjectReference, List<ActionGroup>> m_ObjectReferenceLookup;
            /// <summary>
            /// Keyed by the referencing object; each value lists the objects that key depends on.
            /// </summary>
            private readonly Dictionary<ObjectReference, List<ObjectReference>> m_SourceObjectsReferencedByKey = new Dictionary<ObjectReference, List<ObjectReference>>();
            private readonly Dictionary<ObjectReference, List<ObjectReference>> m_TargetObjectsReferencedByKey = new Dictionary<ObjectReference, List<ObjectReference>>();
            /// <summary>
            /// Keyed by the referenced object; each value lists the objects that depend on that
            /// key. This is the reverse of the maps above.
            /// </summary>
            private readonly Dictionary<ObjectReference, List<ObjectReference>> m_SourceObjectsThatReferenceKey = new Dictionary<ObjectReference, List<ObjectReference>>();
            private readonly Dictionary<ObjectReference, List<ObjectReference>> m_TargetObjectsThatReferenceKey = new Dictionary<ObjectReference, List<ObjectReference>>();

            private ReferenceResolver()
            {
                m_ObjectReferenceLookup = new Dictionary<ObjectReference, List<ActionGroup>>();
            }

            /// <summary>
            /// Operation keys and the source dependency ends both pass through the mapper before
            /// they are stored. Target dependencies are stored as given, because no mapper is
            /// passed for them.
            /// </summary>
            public static ReferenceResolver Create(IEnumerable<ActionGroup> actionGroupss,
                IEnumerable<Dependency> sourceDependencies, IEnumerable<Dependency> targetDependencies,
                IObjectMapper mapper)
            {
                var result = new ReferenceResolver();

                foreach (var actionGroup in actionGroupss)
                {
                    foreach (var op in actionGroup.Operations)
                    {
                        var objectReference = MapObjectReference(op.Key, mapper);

                        if (!result.m_ObjectReferenceLookup.TryGetValue(objectReference, out var list))
                        {
                            list = new List<ActionGroup>();
                            result.m_ObjectReferenceLookup[objectReference] = list;
                        }

                        list.Add(actionGroup);
                    }
                }

                InitDependencies(sourceDependencies, result.m_SourceObjectsReferencedByKey, result.m_SourceObjectsThatReferenceKey, mapper);
                InitDependencies(targetDependencies, result.m_TargetObjectsReferencedByKey, result.m_TargetObjectsThatReferenceKey);

                return result;
            }

            /// <summary>
            /// Finds the objects that objectReference depends on in the chosen dependency list,
            /// then yields the groups operating on those objects that match actionGroupType. The
            /// argument is looked up as given, so for source lookups it must already carry the
            /// mapped schema. An unknown object yields nothing.
            /// </summary>
            public IEnumerable<ActionGroup> GetReferencedActionGroups(ObjectReference objectReference,
                DependencyType dependencyType, ActionGroupType actionGroupType)
            {
                var dictionary = dependencyType == DependencyType.Source
                    ? m_SourceObjectsReferencedByKey
                    : m_TargetObjectsReferencedByKey;
                if (dictionary.TryGetValue(objectReference, out var list))
                {
                    foreach (var objectReferenceInDb in list)
                    {
                        foreach (var actionGroup in GetActionGroups(objectReferenceInDb, actionGroupType))
                        {
                            yield return actionGroup;
                        }
                    }
                }
            }

            /// <summary>
            /// Mirrors GetReferencedActionGroups but follows the reverse map, yielding groups for
            /// the objects that depend on objectReference.
            /// </summary>
            public IEnumerable<ActionGroup> GetReferencingActionGroups(ObjectReference objectReference,
                DependencyType dependencyType, ActionGroupType actionGroupType)
            {
                var dictionary = dependencyType == DependencyType.Source
                    ? m_SourceObjectsThatReferenceKey
                    : m_TargetObjectsThatReferenceKey;
                if (dictionary.TryGetValue(objectReference, out var list))
                {
                    foreach (var objectReferenceInDb in list)
                    {
                        foreach (var actionGroup in GetActionGroups(objectReferenceInDb, actionGroupType))
                        {
                            yield return actionGroup;
                        }
                    }
                }
            }

            /// <summary>
            /// Yields the groups for one object whose operation flags overlap actionGroupType.
            /// Duplicates stored in the list are yielded again.
            /// </summary>
            public IEnumerable<ActionGroup> GetActionGroups(ObjectReference objectReference, ActionGroupType actionGroupType)
            {
                if (m_ObjectReferenceLookup.TryGetValue(objectReference, out var list))
                {
                    foreach (var actionGroup in list)
                    {
                        if (IsRequestedActionGroup(actionGroup, actionGroupType))
                        {
                            yield return actionGroup;
                        }
                    }
                }
            }

            /// <summary>
            /// Fills both directions from each dependency. For example, a dependency where V
            /// references T adds T to referencedObject[V] and V to referencingObjects[T]. Repeated
            /// dependencies add repeated entries.
            /// </summary>
            private static void InitDependencies(IEnumerable<Dependency> dbDependencies,
                Dictionary<ObjectReference, List<ObjectReference>> referencedObject,
                Dictionary<ObjectReference, List<ObjectReference>> referencingObjects,
                IObjectMapper mapper = null)
            {
                foreach (var dependency in dbDependencies)
                {
                    var referencing = MapObjectReference(dependency.Referencing, mapper);
                    var referenced = MapObjectReference(dependency.Referenced, mapper);
                    if (!referencedObject.TryGetValue(referencing, out var referencedList))
                    {
                        referencedList = new List<ObjectReference>();
                        referencedObject[referencing] = referencedList;
                    }
                    referencedList.Add(referenced);

                    if (!referencingObjects.TryGetValue(referenced, out var referencingList))
                    {
                        referencingList = new List<ObjectReference>();
                        referencingObjects[referenced] = referencingList;
                    }
                    referencingList.Add(referencing);
                }
            }

            /// <summary>
            /// With a mapper, keeps the type and name and replaces only the schema with the mapped
            /// one. With a null mapper, the reference is returned unchanged.
            /// </summary>
            private static ObjectReference MapObjectReference(ObjectReference objectReference, IObjectMapper mapper)
            {
                return mapper == null ? objectReference : new ObjectReference(objectReference.ObjectType, mapper.GetMappedSchema(objectReference.Schema), objectReference.Name);
            }
        }

        /// <summary>
        /// The constructor only stores its inputs, and all ordering work happens in Start. That is
        /// why the object is built only through this method, which runs Start before returning it.
        /// </summary>
        public static DependencyOrderCalculator Calculate(IEnumerable<ActionGroup> startActions,
            IEnumerable<ActionGroup> actionGroups, IEnumerable<ActionGroup> endActions,
            IEnumerable<Dependency> sourceDependencies, IEnumerable<Dependency> targetDependencies, IObjectMapper mapper)
        {
            var orderActions = new DependencyOrderCalculator(startActions, actionGroups, endActions, sourceDependencies,
                targetDependencies, mapper);

            orderActions.Start();

            return orderActions;
        }

        /// <summary>
        /// Wraps m_Result without copying it, so it shows the start groups, ordered middle groups
        /// and end groups exactly as Start left them.
        /// </summary>
        public ReadOnlyCollection<ActionGroup> OrderedActionGroups => m_Result.AsReadOnly();

        /// <summary>
        /// Graph vertex for one middle action group, carrying the group's depth-first visit state.
        /// </summary>
        private class Node
        {
            /// <summary>
            /// Nodes that must be emitted before this one. The depth-first walk visits them first,
            /// so their groups land earlier in the result.
            /// </summary>
            public List<Node> AdjacentNodes { get; private set; }
            public ActionGroup ActionGroup { get; private set; }
            public State NodeState { get; set; }

            public Node(ActionGroup actionGroup)
            {
                AdjacentNodes = new List<Node>();
                ActionGroup = actionGroup;
                NodeState = State.NotVisited;
            }

            public IEnumerable<Node> GetAdjacentActionGroups()
            {
                return AdjacentNodes;
            }
        }

        private readonly List<ActionGroup> m_Result = new List<ActionGroup>();

        private DependencyOrderCalculator(IEnumerable<ActionGroup> startActions, IEnumerable<ActionGroup> actionGroups,
            IEnumerable<ActionGroup> endActions, IEnumerable<Dependency> sourceDependencies,
            IEnumerable<Dependency> targetDependencies, IObjectMapper mapper)
        {
            m_StartActions = startActions;
            m_ActionGroups = actionGroups;
            m_EndActions = endActions;
            m_SourceDependencies = sourceDependencies;
            m_TargetDependencies = targetDependencies;
            m_Mapper = mapper;
        }

        /// <summary>
        /// Scans one group's action list for actions that can break a circular dependency. Each
        /// such action that implements IDependencyBreaker is replaced in place by its
        /// FreeDependenciesAction, and its CleanupAction is recorded together with the place it
        /// will later be inserted. Dictionary.Add throws if the same cleanup action is recorded
        /// twice.
        /// </summary>
        private void CircularDependencyFound(LinkedList<Action> actionsList,
            IDictionary<Action, FinalActionInsertType> finalActions)
        {
            var dictionary = new Dictionary<Action, Action>();
            foreach (var baseAction in SpecifiedActions(actionsList))
            {
                if (baseAction is IDependencyBreaker objectAction)
                {
                    dictionary[baseAction] = objectAction.FreeDependenciesAction;
                    finalActions.Add(objectAction.CleanupAction, SetOrderType(baseAction));
                }
            }
            // The replacements wait until the scan ends, because SpecifiedActions enumerates
            // actionsList lazily and changing a LinkedList during enumeration throws.
            foreach (var item in dictionary)
            {
                var node = actionsList.Find(item.Key);
                if (node != null)
                {
                    // Inserting before the old node and then removing it keeps the free variant in
                    // the exact position of the action it replaces.
                    actionsList.AddBefore(node, item.Value);
                    actionsList.Remove(node);
                }
            }
        }

        /// <summary>
        /// A dropped target table with at least one XmlType column gets Before. Every other case,
        /// including actions that are not drops, gets After.
        /// </summary>
        private static FinalActionInsertType SetOrderType(Action action)
        {
            if (action.ActionType == ActionType.DropObject &&
                action.TopLevelDifference.ObjectInTarget is ITable table &&
                table.Columns.Any(column => column.Datatype.OracleType == OracleType.XmlType))
            {
                return FinalActionInsertType.Before;
            }
            return FinalActionInsertType.After;
        }

        /// <summary>
        /// Lazily yields the actions that may take part in a cycle. A cast that fails leaves its
        /// variable null, so each test below applies only to its own action type. A storage that is
        /// not partitioned gives a null partitioning type, which counts as not Reference.
        /// </summary>
        private IEnumerable<Action> SpecifiedActions(LinkedList<Action> actionsList)
        {
            foreach (var action in actionsList)
            {
                // A created table that has foreign key differences and whose source storage is not
                // reference-partitioned.
                if (action is CreateTableAction createAction 
                    && createAction.Difference is TableDifference tableDifference
                    && tableDifference.ForeignKeyConstraints.Count > 0
                    && (tableDifference.ObjectInSource?.Storage as IPartitionedStorage)?.PartitioningType != PartitioningType.Reference)
                {
                    // This runs before the action is yielded, and before the caller checks for
                    // IDependencyBreaker. As a result, matching foreign key creations are taken
                    // out of the end groups for every such table.
                    CheckCorrectnessForeignKeyAction(tableDifference);
                    yield return action;
                }
                var dropAction = action as DropTableAction;
                var createForeignKeyReference = action as CreateForeignKeyConstraintAction;

                // The && chain binds tighter than ||. A dropped table qualifies either when a
                // start group drops one of its foreign keys, or when its target version has
                // foreign keys and is not reference-partitioned.
                if (DropForeignKeyConstraintActionExistInStartActions(dropAction)
                    || dropAction != null && dropAction.Difference is TableDifference differenceInTarget
                    && differenceInTarget.ForeignKeyConstraints.Count > 0
                    && (dropAction.Difference.ObjectInTarget?.Storage as IPartitionedStorage)?.PartitioningType != PartitioningType.Reference)
                {
                    yield return action;
                }

                // A foreign key creation whose enabled state differs and whose source constraint
                // is disabled.
                if (createForeignKeyReference?.ConstraintDifference is ForeignKeyConstraintDifference { EnabledDifferent: true }
                    && !createForeignKeyReference.Difference.ObjectInSource.Enabled)
                {
                    yield return action;
                }
            }
        }

        /// <summary>
        /// Removes from all end groups the foreign key creations that match the table's own foreign
        /// keys. LinkedList.Remove takes the first equal entry and does nothing if the list lacks
        /// it.
        /// </summary>
        private void CheckCorrectnessForeignKeyAction(TableDifference tableDifference)
        {
            var intersectForeignKeyAction = CreateForeignKeyConstraintActionExistInEndActions(tableDifference);
            if (intersectForeignKeyAction != null)
            {
                foreach (var action in intersectForeignKeyAction)
                {
                    m_EndActions.ForEach(x => x.ActionsList.Remove(action));
                }
            }
        }

        /// <summary>
        /// Only end groups made entirely of foreign key creations are searched, and an empty group
        /// passes All. Matches are collected first and removed later by the caller, so no end list
        /// changes while it is being iterated.
        /// </summary>
        private List<Action> CreateForeignKeyConstraintActionExistInEndActions(TableDifference tableDifference)
        {
            var endActionNodesWithForeignKeyActions = m_EndActions.Where(p => p.ActionsList.All(x => x.ActionType == ActionType.CreateForeignKeyConstraint)).ToList();
            var actionsForRemove = new List<Action>();
            foreach (var endActionGroup in endActionNodesWithForeignKeyActions)
            {
                foreach (var action in endActionGroup.ActionsList)
                {
                    if (ForeignKeyConstraintExistInActions(action as CreateForeignKeyConstraintAction, tableDifference))
                    {
                        actionsForRemove.Add(action);
                    }
                }
            }
            return actionsForRemove;
        }

        /// <summary>
        /// True when a start group made only of foreign key drops contains a drop matching one of
        /// this table's foreign keys. A null action, or one whose difference is not a
        /// TableDifference, gives false.
        /// </summary>
        private bool DropForeignKeyConstraintActionExistInStartActions(DropTableAction dropAction)
        {
            if (!(dropAction?.Difference is TableDifference tableDifference))
            {
                return false;
            }

            var startActionNodesWithForeignKeyActions = m_StartActions.Where(p => p.ActionsList.All(x => x.ActionType == ActionType.DropForeignKeyConstraint)).ToList();
            foreach (var startActionGroup in startActionNodesWithForeignKeyActions)
            {
                foreach (var action in startActionGroup.ActionsList)
                {
                    if (ForeignKeyConstraintExistInActions(action as DropForeignKeyConstraintAction, tableDifference))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares constraint names: creations are compared by source name and drops by target
        /// name, against the table's foreign key differences. A null action matches neither type
        /// test and gives false.
        /// </summary>
        private static bool ForeignKeyConstraintExistInActions<T>(T action, TableDifference tableDifference)
            where T: ConstraintAction<IForeignKeyConstraint>
        {
            // The constraint difference is read through SingleDifferenceAction. If that cast
            // fails, the names compared below come out null.
            IConstraintDifference foreignKeyConstraintActionDifference = (action as SingleDifferenceAction<IConstraintDifference>)?.Difference;

            var isCreateFkAction = action is CreateForeignKeyConstraintAction;
            var isDropFkAction = action is DropForeignKeyConstraintAction;

            if (isCreateFkAction && tableDifference.ForeignKeyConstraints.Any(x => x?.ObjectInSource?.Name == foreignKeyConstraintActionDifference?.ObjectInSource?.Name))
            {
                return true;
            }

            if (isDropFkAction && tableDifference.ForeignKeyConstraints.Any(x => x?.ObjectInTarget?.Name == foreignKeyConstraintActionDifference?.ObjectInTarget?.Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each reference resolves against the resolver relative to parent, and all results are
        /// joined into one sequence. This runs only after m_ReferenceResolver has been created.
        /// </summary>
        private IEnumerable<ActionGroup> GetFlattenedReferencedActions(IEnumerable<IReference> source,
            ActionGroup parent)
        {
            return source.SelectMany(
                reference => reference.GetReferences(parent, m_ReferenceResolver));
        }

        /// <summary>
        /// Groups that must precede the given group.
        /// </summary>
        private IEnumerable<ActionGroup> GetBeforeReferencedActions(ActionGroup action)
        {
            return GetFlattenedReferencedActions(action.BeforeReferences, action);
        }

        /// <summary>
        /// Groups that must follow the given group.
        /// </summary>
        private IEnumerable<ActionGroup> GetAfterReferencedActions(ActionGroup action)
        {
            return GetFlattenedReferencedActions(action.AfterReferences, action);
        }

        /// <summary>
        /// Order matters here. The resolver is needed for the edges, the rebuild set must exist
        /// before the walk reads it, and cleanup actions are placed after the walk but before the
        /// end groups are appended.
        /// </summary>
        private void Start()
        {
            // Only middle groups become nodes. Start and end groups keep their input order and
            // never enter the graph.
            var graph = m_ActionGroups.ToDictionary(actionGroup => actionGroup, actionGroup => new Node(actionGroup));
            m_ReferenceResolver = ReferenceResolver.Create(m_ActionGroups, m_SourceDependencies, m_TargetDependencies,
                m_Mapper);
            foreach (var nodeList in graph)
            {
                foreach (var beforeAction in GetBeforeReferencedActions(nodeList.Key))
                {
                    // The indexer requires every resolved group to be one of the middle groups,
                    // otherwise it throws KeyNotFoundException.
                    nodeList.Value.AdjacentNodes.Add(graph[beforeAction]);
                }

                foreach (var afterAction in GetAfterReferencedActions(nodeList.Key))
                {
                    // An after-reference is stored as a reversed edge: the referenced node gets
                    // this node as a prerequisite. Both directions therefore share one adjacency
                    // rule.
                    graph[afterAction].AdjacentNodes.Add(nodeList.Value);
                }
            }

            m_Result.AddRange(m_StartActions);
            var finalActions = new Dictionary<Action, FinalActionInsertType>();
            // This mutates the groups' action lists before anything is appended to m_Result. It
            // can also strip matching foreign key creations from end groups.
            GetFinalActions(graph, finalActions);
            FindActionsExistedInRebuild(graph);
            // Starting from each node that has not been visited yet covers disconnected parts of
            // the graph. Each node is appended at most once.
            foreach (var node in graph)
            {
                if (node.Value.NodeState == State.NotVisited)
                {
                    DepthFirstSearchVisit(node.Value);
                }
            }
            // At this point m_Result holds the start groups followed by the ordered middle groups.
            foreach (var finalAction in finalActions)
            {
                if (finalActions[finalAction.Key] == FinalActionInsertType.Before)
                {
                    // Before-type cleanups go at the end of every result group that has an action
                    // with the cleanup's identifier. If no group matches, the cleanup is not added
                    // anywhere.
                    foreach (var actionGroup in m_Result.Where(actionGroup => actionGroup.ActionsList.Any(x => x.ActionIdentifier == finalAction.Key.ActionIdentifier)))
                    {
                        actionGroup.ActionsList.AddLast(finalAction.Key);
                    }
                    continue;
                }

                // After-type cleanups go at the end of the last group appended so far. That is the
                // last ordered middle group, or the last start group if no middle group was
                // appended.
                m_Result[m_Result.Count - 1].ActionsList.AddLast(finalAction.Key);
            }

            m_Result.AddRange(m_EndActions);
        }

        private void GetFinalActions(Dictionary<ActionGroup, Node> input, Dictionary<Action, FinalActionInsertType> finalActions)
        {
            foreach (var item in input)
            {
                CircularDependencyFound(item.Key.ActionsList, finalActions);
            }
        }

        /// <summary>
        /// Post-order depth-first walk: prerequisites are appended before the node itself. A
        /// neighbour that is still CurrentlyVisiting closes a cycle and is skipped, so at that
        /// point the node is placed ahead of one of its prerequisites.
        /// </summary>
        private void DepthFirstSearchVisit(Node actionGroup)
        {
            actionGroup.NodeState = State.CurrentlyVisiting;
            foreach (var adjacentNode in actionGroup.GetAdjacentActionGroups())
            {
                if (adjacentNode.NodeState == State.NotVisited)
                {
                    DepthFirstSearchVisit(adjacentNode);
                }
            }

            actionGroup.NodeState = State.FinishedVisited;
            // A group is left out when it has a plain Create operation on an object that is also
            // rebuilt elsewhere. Its node still counts as visited, and its prerequisites are still
            // walked.
            if (!m_ExistedSameActions.Any() || !ActionAlreadyExist(actionGroup))
            {
                m_Result.Add(actionGroup.ActionGroup);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Flattens the ordered groups and then moves actions according to declared dependencies.
        /// Each call builds a new linked list, so m_Result is only read. Identical actions share
        /// one node, so an action that appears in several groups shows up once, at its first
        /// position.
        /// </summary>
        public IEnumerator<Action> GetEnumerator()
        {
            var actionGroups = new Dictionary<Action, LinkedListNode<Action>>();
            var filteredActionList = new LinkedList<Action>();
            var dependentNodes =
                new Dictionary<KeyValuePair<ObjectReference, DependencyActionInfo>, HashSet<LinkedListNode<Action>>>();

            // First pass: for each combination of object, action type and position, only the first
            // dependent action that declares it is recorded as the anchor.
            foreach (var action in ActionsList())
            {
                var node = AddOrFindNode(filteredActionList, action, actionGroups);

                if (action is IDependentAction dependentAction && dependentAction.IsDependent)
                {
                    foreach (var dependantOn in dependentAction.DependentOn)
                    {
                        if (dependentNodes.Keys.Count(x => dependantOn.Key == x.Key && x.Value.DependencyActionType == dependantOn.Value.DependencyActionType
                            && x.Value.DependencyActionPosition == dependantOn.Value.DependencyActionPosition) == 0)
                        {
                            var nodeSet = new HashSet<LinkedListNode<Action>>();
                            dependentNodes.Add(dependantOn, nodeSet);
                            nodeSet.Add(node);
                        }
                    }
                }
            }
            // Second pass: an object action that matches a recorded object and action type is
            // moved next to that combination's anchor. For example, with [P, A, Q, B], where A
            // declares (X, DropObject, After) and B is a DropObject on X, the result is [P, A, B,
            // Q].
            foreach (var action in ActionsList())
            {
                var node = AddOrFindNode(filteredActionList, action, actionGroups);

                if (action is IObjectAction objectAction)
                {
                    var objectReference = objectAction.GetObjectReference();
                    foreach (var dictionaryPair in dependentNodes)
                    {
                        var key = dictionaryPair.Key;
                        if (key.Key != objectReference || key.Value.DependencyActionType != action.ActionType)
                            continue;

                        foreach (var dependedNode in dictionaryPair.Value)
                        {
                            // LinkedList.AddBefore and AddAfter accept only a node that is not in
                            // any list, so the node is detached first.
                            filteredActionList.Remove(node);

                            switch (key.Value.DependencyActionPosition)
                            {
                                case Position.Before:
                                    filteredActionList.AddBefore(dependedNode, node);
                                    break;
                                case Position.After:
                                    filteredActionList.AddAfter(dependedNode, node);
                                    break;
                            }
                        }
                    }
                }
            }
            dependentNodes.Clear();
            return filteredActionList.GetEnumerator();
        }

        /// <summary>
        /// Start groups, middle groups and end groups in m_Result order, with each group's actions
        /// in list order and null entries skipped.
        /// </summary>
        private IEnumerable<Action> ActionsList()
        {
            foreach (var action in m_Result.SelectMany(a => a.ActionsList, (a, b) => new { a, b }).Where(a => a.b != null).Select(a => a.b))
            {
                yield return action;
            }
        }

        /// <summary>
        /// Returns the node already created for an action, or appends the action and remembers its
        /// node. Both passes therefore work on the same nodes.
        /// </summary>
        private static LinkedListNode<Action> AddOrFindNode(LinkedList<Action> result, Action action, IDictionary<Action, LinkedListNode<Action>> currentResultSet)
        {
            if (currentResultSet.TryGetValue(action, out LinkedListNode<Action> node))
            {
                return node;
            }

            var addedFromList = result.AddLast(action);
            currentResultSet.Add(action, addedFromList);
            return addedFromList;
        }
        
        /// <summary>
        /// Compares operation values with exact equality, so an operation whose flags are Create
        /// combined with another flag does not count.
        /// </summary>
        private bool ActionAlreadyExist(Node actionGroup)
        {
            return actionGroup.ActionGroup.Operations.Select(x => new { Key = x.Key, Value = x.Value}).Any(x => m_ExistedSameActions.Contains(x.Key) && x.Value == ActionGroupType.Create);
        }

        /// <summary>
        /// Groups all operations of the middle groups by object and keeps the objects whose flags,
        /// tested bitwise, include Create somewhere and Rebuild somewhere. For example, Create on T
        /// in one group and Rebuild on T in another puts T in the set. An object with only Create
        /// operations is left out.
        /// </summary>
        private void FindActionsExistedInRebuild(Dictionary<ActionGroup, Node> input)
        {
            m_ExistedSameActions = input.SelectMany(x => x.Key.Operations)
                .GroupBy(x => x.Key, (key, items) => new { key, Items = items.Select(y => y.Value) })
                .Where(x =>
                {
                    var result = x.Items.Aggregate(
                        new
                        {
                            IsCreateFound = false,
                            IsRebuildFound = false
                        },
                        (prev, b) =>
                        {
                            if ((b & ActionGroupType.Create) != 0)
                            {
                                prev = new { IsCreateFound = true, prev.IsRebuildFound };
                            }
                            if ((b & ActionGroupType.Rebuild) != 0)
                            {
                                prev = new { prev.IsCreateFound, IsRebuildFound = true };
                            }
                            return prev;
                        });
                    return (result.IsCreateFound == true && result.IsRebuildFound == true);
                })
                .Select(p => p.key)
                .ToArray();

            return;
        }

        /// <summary>
        /// A flag overlap on any operation is enough. For example, asking for Create|Rebuild
        /// matches a group that only has a Rebuild operation.
        /// </summary>
        private static bool IsRequestedActionGroup(ActionGroup actionGroup, ActionGroupType actionGroupType)
        {
            return actionGroup.Operations.Any(pair => (pair.Value & actionGroupType) != 0);
        }
    }
}
