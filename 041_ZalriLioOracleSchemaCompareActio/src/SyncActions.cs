/*
 * Builds a schema synchronization script from a DatabaseComparison in fixed stages that each check
 * the stage before them and otherwise throw InvalidOperationException. CalculateDependencies fills
 * source and target dependency graphs for the included differences. FindSyncIssues groups those
 * differences by runtime type and asks one generator per type for issues. PrepareActions and
 * GenerateActions then drive the same generators to fill a shared ActionState. GenerateActions
 * adds recompiles, index-name handling and drop-before-create ordering, sorts the actions into a
 * SyncScript and builds a SyncFolder, which the class then exposes as a read-only collection of
 * actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Logging.SharedUtilsLog;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Oracle.Common;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Logging;
using Action = ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
    using ZalriLio.Shared.Utils.Collections;
    using Dependencies = global::ZalriLio.Oracle.SchemaCompare.ObjectModel.Dependencies;
    using MessageType = global::ZalriLio.Shared.Utils.Logging.LogLevel;
    using StatusEventArgs = global::ZalriLio.Shared.Utils.StatusEventArgs;
    using StringUtils = global::ZalriLio.Oracle.Utils.StringUtils;

    /// <summary>
    /// Cancellable supplies the status events and the cancellation check used below. The
    /// ICollection side is a read-only view over Script and stays empty until GenerateActions has
    /// run.
    /// </summary>
    public sealed class SyncActions : Cancellable, ICollection<Action>
    {
        private readonly IDatabaseAdapterFactory m_DatabaseAdapterFactory;
        /// <summary>
        /// Passed straight through to SyncFolder and used nowhere else in this class.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> m_StaticDataDifferences;
        private readonly string m_MigrationFile;
        /// <summary>
        /// Populated by CalculateDependencies: the source graph with Populate(..., true) and the
        /// target graph with false.
        /// </summary>
        internal ObjectModel.Dependencies m_SourceDeps;
        internal ObjectModel.Dependencies m_TargetDeps;
        /// <summary>
        /// When true, CalculateDependencies skips target-side dependents and keeps only the
        /// source-side pairs.
        /// </summary>
        private readonly bool m_OnlyObjectsItDependsOn;

        /// <summary>
        /// Set by FindSyncIssues only after every generator has run, and reused by PrepareActions
        /// and InvokeActionGenerators.
        /// </summary>
        private ActionGeneratorFactory m_Factory;
        private IssueCollection m_Issues;
        /// <summary>
        /// Set by PrepareActions. GenerateActions treats null here as PrepareActions not having
        /// run.
        /// </summary>
        private ActionState m_ActionState;
        private Dictionary<Type, ICollection<IDifference>> m_Differences;

        public SyncActions(DatabaseComparison comparison, IDatabaseAdapterFactory databaseAdapterFactory, List<KeyValuePair<string, string>> staticDataDifferences = null, string migrationFile = null, bool onlyObjectsItDependsOn = false)
        {
            Comparison = comparison;
            m_DatabaseAdapterFactory = databaseAdapterFactory;
            m_StaticDataDifferences = staticDataDifferences;
            m_MigrationFile = migrationFile;
            m_OnlyObjectsItDependsOn = onlyObjectsItDependsOn;
        }

        private SyncFolder MakeSyncFolder(List<KeyValuePair<string, string>> staticDataDifferences, string transientPath, string migrationFile)
        {
            // With ExcludeTargetSchemaName set, names are mapped with the owner removed; otherwise
            // owners are translated through OwnerMapping. PrepareActions makes the same choice.
            var schemaMapping = Comparison.Options[Option.ExcludeTargetSchemaName] ? new SchemaRemovingObjectMapper(Comparison.OwnerMapping) : new DictionaryObjectMapper(Comparison.OwnerMapping);
            return new SyncFolder(Comparison, schemaMapping, staticDataDifferences, transientPath, migrationFile);
        }

        public DatabaseComparison Comparison { get; }

        /// <summary>
        /// Null until GenerateActions assigns Script, so every collection member below guards
        /// against null.
        /// </summary>
        private ICollection<Action> ActionsList => Script;

        private Set<ISchemaObjectDifference> GetSelectedDifferences()
        {
            // Builds a new set on each call, so it reflects the Include flags as they are at that
            // moment.
            return new Set<ISchemaObjectDifference>(Comparison.Where(d => d.Include));
        }

        /// <summary>
        /// Stays null until CalculateDependencies runs. FindSyncIssues uses that null to enforce
        /// call order.
        /// </summary>
        public IDictionary<ISchemaObjectDifference, ISet<ISchemaObjectDifference>> ExcludedDependencies
        {
            get;
            private set;
        }

        public IDictionary<ISchemaObjectDifference, ISet<ISchemaObjectDifference>> AllDependencies
        {
            get;
            private set;
        }

        public void CalculateDependencies()
        {
            StatusMessage("Populating dependencies");
            // Both graphs must be populated before the two maps are computed, because the getter
            // lambdas read m_SourceDeps and m_TargetDeps.
            m_SourceDeps = new Dependencies();
            m_SourceDeps.Populate(Comparison, true);
            m_TargetDeps = new Dependencies();
            m_TargetDeps.Populate(Comparison, false);
            ExcludedDependencies = CalculatedExcludedDependencies();
            AllDependencies = CalculateAllDependencies();
        }

        private IDictionary<ISchemaObjectDifference, ISet<ISchemaObjectDifference>> CalculateAllDependencies()
        {
            return CalculateDependencies(i => m_SourceDeps.FindAllDependentObjects(i, true), i => m_TargetDeps.FindAllDependentObjects(i, true));
        }

        private IDictionary<ISchemaObjectDifference, ISet<ISchemaObjectDifference>> CalculateDependencies(
            Func<Set<ISchemaObjectDifference>, Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>>> srcDepGetter,
            Func<Set<ISchemaObjectDifference>, Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>>> tgtDepGetter)
        {
            StatusMessage("Calculating source dependent objects");
            Set<ISchemaObjectDifference> selectedDiffs = GetSelectedDifferences();
            // With nothing selected, it returns an empty plain dictionary instead of the read-only
            // wrapper built below.
            if (selectedDiffs.Count == 0)
                return new Dictionary<ISchemaObjectDifference, ISet<ISchemaObjectDifference>>();
            Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>>
                actionDeps = srcDepGetter(selectedDiffs);
            LogDependencies(actionDeps, d => d.ObjectInSource, "Found source dependent objects:");
            StatusMessage("Calculating target dependent objects");
            // Target pairs are merged into the source set with AddIfNotExists, so a pair found on
            // both sides is kept once.
            if (!m_OnlyObjectsItDependsOn)
            {
                Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>>
                    tgtDeps = tgtDepGetter(selectedDiffs);
                foreach (var tgtDep in tgtDeps)
                    actionDeps.AddIfNotExists(tgtDep);
                LogDependencies(tgtDeps, d => d.ObjectInTarget, "Found target dependent objects:");
            }
            // The pair set is flattened into a map from each difference to a set of differences,
            // then wrapped read-only by GetDepsInRightType.
            return GetDepsInRightType(CollectionUtils.FlattenIntoGraph(actionDeps));
        }

        private IDictionary<ISchemaObjectDifference, ISet<ISchemaObjectDifference>> CalculatedExcludedDependencies()
        {
            return CalculateDependencies(i => m_SourceDeps.FindExcludedDependentObjects(i), i => m_TargetDeps.FindExcludedDependentObjects(i));
        }

        private static void LogDependencies(IEnumerable<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>> deps, Converter<ISchemaObjectDifference, ISchemaObject> getSchemaObj, string message)
        {
            // The text is built only when the Trace bit is set in the log level, so the loop costs
            // nothing at other levels. Each line reads as Item1 depended on by Item2.
            if ((Utils.Log.Level & MessageType.Trace) != MessageType.None)
            {
                var sb = new StringBuilder();
                foreach (var dep in deps)
                    sb.AppendLine(getSchemaObj(dep.Item1).FullyQualifiedName + " depended on by " +
                                  getSchemaObj(dep.Item2).FullyQualifiedName);
                Utils.Log.Trace(message + Environment.NewLine + sb);
            }
        }

        /// <summary>
        /// Groups items by exact runtime type, keeping input order within each group. For example,
        /// A1, A2, B1, A3 first stores A→[A1,A2] when B1 arrives. It then stores B→[B1] when A3
        /// arrives. TryGetValue then returns the stored A list, A3 is appended to it, and the
        /// result is A→[A1,A2,A3], B→[B1].
        /// </summary>
        private static Dictionary<Type, ICollection<TOut>> SeparateTypes<TOut, TIn>(IEnumerable<TIn> items) where TIn : TOut
        {
            Type currentType = null;
            ICollection<TOut> currentCollection = null;
            var result = new Dictionary<Type, ICollection<TOut>>();
            foreach (TIn item in items)
            {
                Type itemType = item.GetType();
                if (currentType != itemType)
                {
                    // The ContainsKey check stops a type that reappears after another type from
                    // being added twice. Its list is already in the dictionary and has just been
                    // extended in place.
                    if (currentType != null && !result.ContainsKey(currentType))
                        result.Add(currentType, currentCollection);
                    currentType = itemType;
                    if (!result.TryGetValue(currentType, out currentCollection))
                        currentCollection = new List<TOut>();
                }
                currentCollection.Add(item);
            }
            if (currentType != null && !result.ContainsKey(currentType))
                result.Add(currentType, currentCollection);
            return result;
        }

        /// <summary>
        /// Must be run before PrepareActions
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Issue> FindSyncIssues()
        {
            if (ExcludedDependencies == null)
                throw new InvalidOperationException("CalculateDependencies must be called before this method");
            var diffs = SeparateTypes<IDifference, ISchemaObjectDifference>(GetSelectedDifferences());
            var factory = new ActionGeneratorFactory(this);
            // Issues are found with a plain DictionaryObjectMapper whatever
            // ExcludeTargetSchemaName says, unlike PrepareActions and the folder.
            var findIssuesState = new FindSyncIssuesState(factory, Comparison, new DictionaryObjectMapper(Comparison.OwnerMapping));
            foreach (var diffGroup in diffs)
            {
                Utils.Log.Trace("Finding sync issues in type " + diffGroup.Key.FullName);
                factory.GetGenerator(diffGroup.Key).FindSyncIssues(diffGroup.Value, findIssuesState);
            }

            // Assigned only after every generator has finished. If one throws, m_Factory stays
            // null and PrepareActions refuses to run.
            m_Factory = factory;
            m_Issues = findIssuesState.Issues;
            // The caller receives a read-only copy of the list, while m_Issues keeps the
            // collection that HandleIndexNameClashes reads later.
            var readOnlyCollection = new List<Issue>(m_Issues);
            return readOnlyCollection.AsReadOnly();
        }

        public void PrepareActions()
        {
            if (m_Factory == null)
                throw new InvalidOperationException("FindSyncIssues must be called before this method");
            StatusMessage("Preparing actions");
            Set<ISchemaObjectDifference> selectedDiffs = GetSelectedDifferences();
            var schemaMapping = Comparison.Options[Option.ExcludeTargetSchemaName] ? new SchemaRemovingObjectMapper(Comparison.OwnerMapping) : new DictionaryObjectMapper(Comparison.OwnerMapping);
            var actionState = new ActionState(this, selectedDiffs.Count * 2,
                                              new SyncScriptInformation(Comparison.Options, m_Issues, schemaMapping, Comparison.Target.DatabaseVersion, false));
            // The grouping is stored in m_Differences and reused by InvokeActionGenerators.
            // Include flags changed after this point therefore do not change which differences get
            // actions.
            Dictionary<Type, ICollection<IDifference>> diffs = SeparateTypes<IDifference, ISchemaObjectDifference>(selectedDiffs);
            foreach (var diffGroup in diffs)
            {
                Utils.Log.Trace("Preparing actions for type " + diffGroup.Key.FullName);
                m_Factory.GetGenerator(diffGroup.Key).PrepareActions(diffGroup.Value, actionState);
            }

            m_Differences = diffs;
            m_ActionState = actionState;
        }

        /// <summary>
        /// Null until GenerateActions. Count, Contains, CopyTo and enumeration all treat null as
        /// empty.
        /// </summary>
        public SyncScript Script
        {
            get;
            private set;
        }

        public SyncFolder Folder
        {
            get;
            private set;
        }

        /// <summary>
        /// Taken from the action state at the end of GenerateActions, so it also holds the
        /// deprecated-version warning.
        /// </summary>
        public ICollection<Warnings.Warning> Warnings
        {
            get;
            private set;
        }

        public void GenerateActions()
        {
            if (m_ActionState == null)
                throw new InvalidOperationException("PrepareActions must be called before this method");
            StatusMessage("Generating actions");
            WarnAboutDeprecatedVersion();
            InvokeActionGenerators();
            if (!Comparison.Options[Option.DoNotCompile])
                RecompileDependents();//must do this before adding required drops otherwise we'll be recompiling objects that are going to be dropped anyway
            //all action generators must add all their actions before this
            HandleIndexNameClashes();
            // Runs after every generator has added its actions and before sorting, so the drop
            // nodes it inserts take part in the dependency ordering.
            AddNameDependencies();
            IEnumerable<Action> actionsInOrder = SortActionsByDependencies();
            Script = new SyncScript(actionsInOrder, Comparison.Options, m_DatabaseAdapterFactory);
            // Builds the folder with no transient path. Callers can call PopulateFolderActions
            // again with one, which replaces Folder.
            PopulateFolderActions();
            Warnings = m_ActionState.Warnings;
        }

        private void WarnAboutDeprecatedVersion()
        {
            List<string> deprecatedVersionDatabases = new List<string>();
            // Each database at or below TenG2 is listed, and the result is one warning naming both
            // databases when both qualify.
            if(Comparison.Source.DatabaseVersion <= DatabaseVersion.TenG2)
                deprecatedVersionDatabases.Add(Comparison.Source.Identifier.ToString());
            if(Comparison.Target.DatabaseVersion <= DatabaseVersion.TenG2)
                deprecatedVersionDatabases.Add(Comparison.Target.Identifier.ToString());
            if (deprecatedVersionDatabases.Count >= 1)
            {
                m_ActionState.Warnings.Add(ZalriLio.Oracle.SchemaCompare.Actions.Warnings.WarningType.DeprecatedOracleVersion, null, deprecatedVersionDatabases.Cast<object>().ToArray());
            }
        }

        public void PopulateFolderActions(string transientPath = null)
        {
            Folder = this.MakeSyncFolder(m_StaticDataDifferences, transientPath, m_MigrationFile);
        }

        private void RecompileDependents()
        {
            // Takes every Different difference in the comparison, whether or not it is included.
            var modifiedObjectsNotDependencyOfTypes =
                from ISchemaObjectDifference d in Comparison
                where d.ComparisonStatus == ComparisonStatus.Different
                select d;

            // Materialized with ToList because FindDependentsToRecompile calls Contains on it for
            // every entry, for every modified object.
            var identicalPLSQLObjects =
                (from ISchemaObjectDifference d in Comparison
                 where d.ComparisonStatus == ComparisonStatus.Equal && d.ObjectInSource is IPLSQLObject
                 select d).ToList();

            var dependentObjectsThatNeedToBeRecompiled = FindDependentsToRecompile(modifiedObjectsNotDependencyOfTypes, identicalPLSQLObjects);

            foreach (ISchemaObjectDifference dependentObjectToRecompile in dependentObjectsThatNeedToBeRecompiled)
            {
                m_ActionState.AddAction(dependentObjectToRecompile, new CompileObjectAction(dependentObjectToRecompile, m_ActionState.ScriptInfo));
            }
        }

        /// <summary>
        /// For each modified object, it returns each unchanged PL/SQL difference whose dependency
        /// set in AllDependentObjects contains that object. Entries whose source or target object
        /// is an IType are skipped. A dependent of two modified objects is therefore yielded twice.
        /// </summary>
        private IEnumerable<ISchemaObjectDifference> FindDependentsToRecompile(IEnumerable<ISchemaObjectDifference> modifiedObjects, ICollection<ISchemaObjectDifference> identicalPLSQLObjects)
        {
            return modifiedObjects.
                SelectMany(mo =>
                                m_ActionState.AllDependentObjects
                                .Where(d => identicalPLSQLObjects.Contains(d.Key))
                                .Where(d => !d.Key.Include || d.Key.ComparisonStatus != ComparisonStatus.OnlyInTarget)
                                .Where(d => d.Value.Contains(mo))
                                .Where(d => !(d.Key.ObjectInSource is IType))
                                .Where(d => !(d.Key.ObjectInTarget is IType)).Select(d => d.Key));
        }

        private IEnumerable<Action> SortActionsByDependencies()
        {
            StatusMessage("Sorting actions");
            // Start actions, the action groups held by the state and end actions are ordered
            // together, using both sides' dependency graphs and the script info.
            IEnumerable<Action> actionsInOrder = DependencyOrderCalculator.Calculate(m_ActionState.StartActions, m_ActionState, m_ActionState.EndActions, Comparison.Source.Dependencies, Comparison.Target.Dependencies, m_ActionState.ScriptInfo);
            if ((Utils.Log.Level & MessageType.Trace) != MessageType.None)
            {
                Utils.Log.Trace("Actions generated in order");
                foreach (Action a in actionsInOrder)
                    Utils.Log.Trace(a.ActionType + ": " + a.ActionIdentifier);
            }
            return actionsInOrder;
        }

        private void InvokeActionGenerators()
        {
            foreach (KeyValuePair<Type, ICollection<IDifference>> diffGroup in m_Differences)
            {
                Utils.Log.Trace("Adding actions for type " + diffGroup.Key.FullName);
                m_Factory.GetGenerator(diffGroup.Key).AddActions(diffGroup.Value, m_ActionState);
            }
        }

        /// <summary>
        /// Relies on m_Issues from FindSyncIssues. Every index-name clash not resolved as Skip is
        /// recorded in ScriptInfo so a generated name is used when scripting.
        /// </summary>
        private void HandleIndexNameClashes()
        {
            foreach (Issue iss in m_Issues)
            {
                if (iss.IssueType == IssueType.IndexNameAlreadyInTarget)
                {
                    IndexNameAlreadyInTargetIssue issue = (IndexNameAlreadyInTargetIssue)iss;
                    var fqn = issue.FullyQualifiedName;

                    // i.e. batching doesn't rename, so the index may fail if created.
                    if (issue.ResolutionType != ResolutionType.Skip)
                    {
                        // mark that we need to generate a name for this
                        m_ActionState.ScriptInfo.AddIndexThatNeedsGeneratedName(fqn);
                    }
                }
            }
        }

        /// <summary>
        /// Forces a drop before a create when an object only in the target and an object only in
        /// the source map to the same target name. For example, if HR.EMP is OnlyInTarget under one
        /// difference and OnlyInSource under another, each create operation for that reference gets
        /// a drop node inserted before it.
        /// </summary>
        private void AddNameDependencies()
        {
            Dictionary<string, ObjectReference> creates = new Dictionary<string, ObjectReference>();
            Dictionary<string, ObjectReference> drops = new Dictionary<string, ObjectReference>();

            foreach (ISchemaObjectDifference sod in Comparison)
            {
                // Uses ScriptInfo so the key reflects schema mapping, which lets source-side
                // creates and target-side drops meet on one name.
                ObjectReference objectReference = Utils.GetTargetObjectReference(sod, m_ActionState.ScriptInfo);
                string key = StringUtils.BuildFullyQualifiedName(objectReference.Schema, objectReference.Name);
                if (sod.ComparisonStatus == ComparisonStatus.OnlyInSource)
                    creates[key] = objectReference;
                if (sod.ComparisonStatus == ComparisonStatus.OnlyInTarget)
                    drops[key] = objectReference;
            }
            var depsToAdd = new Dictionary<ObjectReference, ObjectReference>();

            foreach (var createKey in creates)
            {
                ObjectReference drop;
                if (drops.TryGetValue(createKey.Key, out drop))
                {
                    depsToAdd[createKey.Value] = drop;
                }
            }

            foreach (var actionGroup in m_ActionState)
            {
                foreach (var op in actionGroup.Operations)
                {
                    ObjectReference drop;
                    // Only operations of type Create whose reference is one of the clashing
                    // creates get the extra drop node.
                    if (op.Value == ActionGroupType.Create && depsToAdd.TryGetValue(op.Key, out drop))
                    {
                        actionGroup.AddNodeBeforeThisOne(drop, ActionGroupType.Drop);
                    }
                }
            }
        }

        private static IDictionary<ISchemaObjectDifference, ISet<ISchemaObjectDifference>> GetDepsInRightType(ICollection<KeyValuePair<ISchemaObjectDifference, Set<ISchemaObjectDifference>>> actionDeps)
        {
            // Each set and the dictionary itself are wrapped read-only, so callers of the public
            // dependency maps cannot change them.
            var result = new Dictionary<ISchemaObjectDifference, ISet<ISchemaObjectDifference>>(actionDeps.Count);
            foreach (var dep in actionDeps)
                result.Add(dep.Key, new ReadOnlySetWrapper<ISchemaObjectDifference>(dep.Value));
            return new ReadOnlyDictionaryWrapper<ISchemaObjectDifference, ISet<ISchemaObjectDifference>>(result);
        }

        #region ICollection and IEnumerable<Action> Members

        public int Count
        {
            get
            {
                // Returns 0 before GenerateActions, because Script is still null.
                if (ActionsList == null)
                    return 0;
                return ActionsList.Count;
            }
        }

        /// <summary>
        /// Reported as read-only, to match the Add, Clear and Remove members that throw
        /// NotSupportedException.
        /// </summary>
        bool ICollection<Action>.IsReadOnly => true;

        void ICollection<Action>.Add(Action item)
        {
            throw new NotSupportedException();
        }

        void ICollection<Action>.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection<Action>.Contains(Action item)
        {
            return ActionsList != null && ActionsList.Contains(item);
        }

        void ICollection<Action>.CopyTo(Action[] array, int arrayIndex)
        {
            // Copies nothing into the array while Script is null.
            ActionsList?.CopyTo(array, arrayIndex);
        }

        bool ICollection<Action>.Remove(Action item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<Action> GetEnumerator()
        {
            // Returns an empty enumerator before GenerateActions, rather than failing on the null
            // Script.
            if (ActionsList == null)
                return Array.Empty<Action>().AsEnumerable().GetEnumerator();
            return ActionsList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        internal void CheckCancel()
        {
            // Makes the base cancellation check callable from the rest of the assembly through an
            // internal member.
            base.CheckCancel();
        }

        /// <summary>
        /// Reports progress as a percentage only, without logging it, unlike the text overload
        /// below.
        /// </summary>
        internal void StatusMessage(int percent)
        {
            this.OnStatus(new StatusEventArgs(percent));
        }

        /// <summary>
        /// Sends the message as a status event and also writes it to the trace log.
        /// </summary>
        private void StatusMessage(string message)
        {
            this.OnStatus(new StatusEventArgs(message));
            Utils.Log.Trace(message);
        }
    }
}
