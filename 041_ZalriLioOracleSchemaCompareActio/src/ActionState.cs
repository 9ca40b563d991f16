/*
 * Collects the action groups produced while turning a database comparison into sync actions, and
 * gives callers shared access to the comparison, options, warnings, dependency data, cancellation
 * and progress reporting. AddAction picks a group kind from the difference's comparison status.
 * AddActionGroup attaches ordering nodes that say which referencing or referenced objects' groups
 * must come before or after the new group. Groups are kept and enumerated in insertion order.
 * StartActions, EndActions and the per-kind rebuild dictionaries are public collections left for
 * callers to fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
    sealed class ActionState : IEnumerable<ActionGroup>
    {
        /// <summary>
        /// Divisor for progress; it must be non-zero by the time ObjectProcessed is called.
        /// </summary>
        readonly int m_ObjectCount;
        int m_ProcessedCount;
        readonly SyncActions m_Actions;
        readonly SyncScriptInformation m_ScriptInfo;

        readonly List<ActionGroup> m_ActionGroups = new List<ActionGroup>();

        public List<ActionGroup> StartActions  { get; } = new List<ActionGroup>();
        public List<ActionGroup> EndActions { get; } = new List<ActionGroup>();

        /// <summary>
        /// Rebuild candidates keyed by object reference, one dictionary per object kind.
        /// </summary>
        public DoubleDictionary<ObjectReference, TableDifference> TablesToRebuild { get; } =
            new DoubleDictionary<ObjectReference, TableDifference>();
        public DoubleDictionary<ObjectReference, IndexDifference> IndexesToRebuild { get; } =
            new DoubleDictionary<ObjectReference, IndexDifference>();
        public DoubleDictionary<ObjectReference, ViewDifference> ViewsToRebuild { get; } =
            new DoubleDictionary<ObjectReference, ViewDifference>();
        public DoubleDictionary<ObjectReference, MaterializedViewDifference> MViewsToRebuild { get; } =
            new DoubleDictionary<ObjectReference, MaterializedViewDifference>();
        public DoubleDictionary<ObjectReference, SequenceDifference> SequencesToRebuild { get; } =
            new DoubleDictionary<ObjectReference, SequenceDifference>();
        public DoubleDictionary<ObjectReference, QueueTableDifference> QueueTablesToRebuild { get; } =
            new DoubleDictionary<ObjectReference, QueueTableDifference>();

        public ActionState(SyncActions actions, int objectCount, SyncScriptInformation scriptInfo)
        {
            m_Actions = actions;
            m_ObjectCount = objectCount;
            m_ScriptInfo = scriptInfo;
        }

        public SyncScriptInformation ScriptInfo
        {
            get { return m_ScriptInfo; }
        }

        public DatabaseComparison Comparison
        {
            get { return m_Actions.Comparison; }
        }

        public IDictionary<ISchemaObjectDifference, ZalriLio.Shared.Utils.Collections.ISet<ISchemaObjectDifference>> AllDependentObjects
        {
            get { return m_Actions.AllDependencies; }
        }

        public ObjectModel.Options Options
        {
            get { return ScriptInfo.Options; }
        }

        public WarningCollection Warnings
        {
            get { return ScriptInfo.Warnings; }
        }

        public DatabaseVersion TargetVersion
        {
            // Throws InvalidCastException if the comparison target is not an IOracleDatabase.
            get { return ((IOracleDatabase)Comparison.Target).DatabaseVersion; }
        }

        public ActionGroup AddAction(ISchemaObjectDifference diff, Actions.Action action)
        {
            // Alter covers every status other than source-only (create) and target-only (drop).
            var actionGroupType = ActionGroupType.Alter;

            switch (diff.ComparisonStatus)
            {
                case ComparisonStatus.OnlyInSource:
                    actionGroupType = ActionGroupType.Create;
                    break;

                case ComparisonStatus.OnlyInTarget:
                    actionGroupType = ActionGroupType.Drop;
                    break;
            }

            // A new group is made on every call, so two calls for the same difference give two
            // separate groups.
            ActionGroup group = AddActionGroup(diff, actionGroupType);
            group.ActionsList.AddFirst(action);

            return group;
        }

        public bool IsExistingAction(ISchemaObjectDifference diff, ActionGroupType actionGroupType)
        {
            // Uses the same target-side reference that AddActionGroup gives its groups, so a
            // renamed object is found under its old name.
            ObjectReference targetObjectReference = Utils.GetTargetObjectReference(diff, m_ScriptInfo);

            // Linear scan over every operation of every group; each operation pairs an object
            // reference with a group kind.
            foreach (var kvp in m_ActionGroups.SelectMany(a => a.Operations))
            {
                if (kvp.Key == targetObjectReference
                    && kvp.Value == actionGroupType)
                {
                    return true;
                }
            }

            return false;
        }

        public ActionGroup AddActionGroup(ISchemaObjectDifference diff, ActionGroupType actionGroupType)
        {
            // Since a diff which is a rename uses the new object name as its primary
            // object name reference, we need to use the old object name when checking
            // dependencies.
            ObjectReference oldRelationName = Utils.GetTargetObjectReference(diff, m_ScriptInfo);

            var group = new ActionGroup(oldRelationName, actionGroupType);

            // A drop waits for the drop groups of objects that reference it in the target, so
            // dependents are gone before it is.
            if (actionGroupType == ActionGroupType.Drop)
            {
                group.AddNodeBeforeThisOne(ReferenceType.Referencing, DependencyType.Target, ActionGroupType.Drop);
            }
            else if (actionGroupType == ActionGroupType.Rebuild)
            {
                // A rebuild both drops and recreates, so it also waits for the non-drop groups of
                // objects it references in the source.
                group.AddNodeBeforeThisOne(ReferenceType.Referencing, DependencyType.Target, ActionGroupType.Drop);

                group.AddNodeBeforeThisOne(ReferenceType.Referenced, DependencyType.Source, ActionGroupType.NonDrops);
            }
            else if (actionGroupType == ActionGroupType.Alter)
            {
                group.AddNodeBeforeThisOne(ReferenceType.Referencing, DependencyType.Target, ActionGroupType.Drop);

                group.AddNodeBeforeThisOne(ReferenceType.Referenced, DependencyType.Source, ActionGroupType.NonDrops);
                // An alter may remove references, so drops of target objects it references are
                // placed after it.
                group.AddNodeAfterThisOne(ReferenceType.Referenced, DependencyType.Target, ActionGroupType.Drop);
            }
            else
            {
                // Create and any other kind only wait for the non-drop groups of the source
                // objects it references.
                group.AddNodeBeforeThisOne(ReferenceType.Referenced, DependencyType.Source, ActionGroupType.NonDrops);
            }

            return AddActionGroup(group);
        }

        public ActionGroup AddActionGroup(ActionGroup actionGroup)
        {
            // Appended without a duplicate check; callers can test with IsExistingAction first.
            m_ActionGroups.Add(actionGroup);

            return actionGroup;
        }

        public void CheckCancel()
        {
            m_Actions.CheckCancel();
        }

        public void ObjectProcessed()
        {
            // Pre-increment makes the first call count one object, and multiplying before the
            // integer division keeps precision: with 8 objects the third call gives 3 * 100 / 8 =
            // 37. Calls beyond the object count give values over 100, and a zero count throws
            // DivideByZeroException.
            int percent = ++m_ProcessedCount * 100 / m_ObjectCount;
            m_Actions.StatusMessage(percent);
        }

        public IEnumerator<ActionGroup> GetEnumerator()
        {
            return m_ActionGroups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Differences of type TType that the target-side dependency data links to diff.
        /// </summary>
        public IEnumerable<SchemaObjectDifference<TType>> GetTargetDependents<TType>(ISchemaObjectDifference diff)
            where TType : ISchemaObject
        {
            return GetDependents<TType>(m_Actions.m_TargetDeps, diff);
        }

        static IEnumerable<SchemaObjectDifference<TType>> GetDependents<TType>(ObjectModel.Dependencies dependencies,
                                                                               ISchemaObjectDifference diff)
            where TType : ISchemaObject
        {
            // Keeps pairs whose second item is diff and drops the pair of diff with itself
            // (interface == compares references). OfType then keeps only
            // SchemaObjectDifference<TType> instances.
            return dependencies.FindAllDependentObjects(diff)
                .Where(x => x.Item2 == diff)
                .Where(x => x.Item1 != diff)
                .Select(x => x.Item1).OfType<SchemaObjectDifference<TType>> ();
        }
    }
}
