/*
 * Builds an ordered action plan from a project. It first recomputes errors and warnings, then
 * collects messages from the project and from each included table and its fields, and adds actions
 * only when none of those messages is an error. Actions are added in this order: database creation
 * for refresh-style projects, pre-scripts, columnstore index disables, deletes, count and generate
 * actions, columnstore index re-enables, then post-scripts. The nested TableToCount groups every
 * proportion table that shares one target, so one count action is created and then handed to each
 * of their generate actions. Progress is reported through the controller at fixed percentages from
 * 0 to 90.
 */
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Graphs;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;
using ZalriLio.SQLDataGenerator.Engine.Text;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
    internal static class ActionPlanEngine
    {
        public static ActionPlan CalculateActionPlan(SDGProject sdgProject, CancellableController cancellableController)
        {
            ActionPlan actionPlan = new ActionPlan();

            cancellableController.ShowStatus(sdgProject, new StatusEventArgs(ProgressDialogMessages.CAPCalculateErrorsAndWarnings, 0));
            ErrorsAndWarningsEngine.CalculateErrorsAndWarnings(sdgProject);

            actionPlan.SDGMessages.AddSDGMessages(sdgProject.SDGMessages);

            foreach (var table in sdgProject.SDGTables)
            {
                if (table.Included)
                {
                    actionPlan.SDGMessages.AddSDGMessages(table.SDGMessages);

                    foreach (var field in table.SDGFields)
                    {
                        actionPlan.SDGMessages.AddSDGMessages(field.SDGMessages);
                    }
                }
            }
            // If any error was collected, the plan is returned with its messages and no actions at
            // all.
            if (actionPlan.SDGMessages.NumberOfErrors == 0)
            {
                // Calculate Actions

                if (sdgProject.IsSqlDataRefreshStyleProject)
                {
                    actionPlan.AddAction(new CreateDatabaseAction());
                }

                // Prescripts
                cancellableController.ShowStatus(sdgProject, new StatusEventArgs(ProgressDialogMessages.CAPAddingPreScripts, 10));
                // Script order is one-based, so the first pre-script is numbered 1. Internal
                // scripts become script-text actions and all other types become file actions.
                for (int i = 0; i < sdgProject.PreScripts.Count; i++)
                {
                    var script = sdgProject.PreScripts[i];
                    if (script.SQLScriptType == SQLScriptType.InternalSQLScript)
                    {
                        actionPlan.AddAction(new RunScriptAction(true, script, i + 1));
                    }
                    else
                    {
                        actionPlan.AddAction(new RunFileAction(true, script, i + 1));
                    }
                }
                // Placed after the pre-scripts and before any delete. The matching re-enable pass
                // is added just before the post-scripts, so deletes and generation both fall
                // between the two passes.
                AddDisableColumnstoreIndexActions(actionPlan, sdgProject);

                // Dependencies
                cancellableController.ShowStatus(sdgProject, new StatusEventArgs(ProgressDialogMessages.CAPCalculatingProjectDependencies, 20));
                var dependencies = SDGTableDependencies.CalculateSDGTableDependencies(sdgProject);

                // Delete
                cancellableController.ShowStatus(sdgProject, new StatusEventArgs(ProgressDialogMessages.CAPAddingDeleteActions, 30));
                // Deletes walk the dependency order and generation below walks its reverse, so the
                // two phases visit tables in opposite orders.
                foreach (var table in dependencies.GetDependencyOrder())
                {
                    // Append tables keep their existing rows, so no delete action is added for
                    // them.
                    if (table.Included && !table.Append)
                    {
                        SqlDecimal identityReseedValue = 0;
                        bool reseedIdentity = false;

                        // Memory-optimized tables skip the identity scan, so they pass
                        // reseedIdentity false and a reseed value of 0.
                        if (!table.Table.IsMemoryOptimized)
                        {
                            foreach (Field field in table.Table.Fields)
                            {
                                if (field.Identity)
                                {
                                    // The reseed value is one increment below the seed. For
                                    // example, seed 1 and increment 1 give 0, and seed 100 and
                                    // increment 10 give 90.
                                    identityReseedValue = field.IdentitySeed - field.IdentityIncrement;
                                    reseedIdentity = true;
                                    //this can only ever be one as a table may only have a single identity column
                                }
                            }
                        }

                        // A project without options is treated as not firing delete triggers.
                        bool fireDeleteTriggers = sdgProject.ProjectOptions != null && sdgProject.ProjectOptions.FireDeleteTriggers;
                        // Truncate is chosen only when no included table references this one,
                        // delete triggers need not fire, and the table is not memory-optimized. In
                        // every other case DeleteAction receives false.
                        bool truncate = !dependencies.Referenced(table) && !fireDeleteTriggers && !table.Table.IsMemoryOptimized;
                        actionPlan.AddAction(new DeleteAction(new SDGTableReference(table), truncate, reseedIdentity, identityReseedValue));
                    }
                }


                // Generation + Count
                cancellableController.ShowStatus(sdgProject, new StatusEventArgs(ProgressDialogMessages.CAPAddingCountActions, 40));

                // Keyed by the proportion target table. Each target holds a single entry, and a
                // later referencing table is added to the existing entry for the same target.
                Dictionary<SDGTableReference, TableToCount> countActions = new Dictionary<SDGTableReference, TableToCount>();

                // This first pass only groups proportion tables by their target and adds no
                // actions to the plan.
                foreach (var table in sdgProject.SDGTables)
                {
                    if (table.Included && table.PopulationDetails.PopulationType == PopulationType.Proportion)
                    {
                        SDGTableReference proportionTable = table.PopulationDetails.ProportionTable;
                        if (proportionTable != null)
                        {
                            SDGTable sdgTable = sdgProject.SDGTables[proportionTable];
                            TableToCount existing;
                            // For example, if B and C are both proportions of A, B creates A's
                            // entry and C is added to it, so A's list holds B then C.
                            if (countActions.TryGetValue(proportionTable, out existing))
                            {
                                existing.AddReferencedBy(table);
                            }
                            else
                            {
                                countActions[proportionTable] = new TableToCount(sdgTable, table);
                            }
                        }
                        else
                        {
                            // A proportion table with no target stops the whole calculation, even
                            // though delete actions are already in the plan.
                            throw new Exception(string.Format(ExceptionErrorMessages.ProportionTargetTableRequired, table.FullyQualifiedName));
                        }
                    }
                }
                cancellableController.ShowStatus(sdgProject, new StatusEventArgs(ProgressDialogMessages.CAPAddingGenerateActions, 60));
                foreach (var table in dependencies.GetReverseDependencyOrder())
                {
                    if (table.Included)
                    {
                        if (table.PopulationDetails.PopulationType == PopulationType.Proportion)
                        {
                            // Each included proportion table's target was put in the dictionary by
                            // the first pass, or an exception was thrown, so this lookup finds its
                            // entry.
                            TableToCount tableToCount = countActions[table.PopulationDetails.ProportionTable];
                            // The first referencing table reached adds the count action just ahead
                            // of its own generate action. Later tables reuse the stored
                            // CountAction, so each target is counted once.
                            if (tableToCount.CountAction == null)
                            {
                                actionPlan.AddAction(tableToCount.CreateCountAction());
                            }
                            // The second argument is true only for mapped tables.
                            actionPlan.AddAction(new GenerateAction(new SDGTableReference(table), table.SDGTableType == SDGTableType.Mapped, table.TableDataSource, table.PopulationDetails, tableToCount.CountAction));
                        }
                        else
                        {
                            actionPlan.AddAction(new GenerateAction(new SDGTableReference(table), table.SDGTableType == SDGTableType.Mapped, table.TableDataSource, table.PopulationDetails));
                        }
                    }
                }

                // Postscripts
                cancellableController.ShowStatus(sdgProject, new StatusEventArgs(ProgressDialogMessages.CAPAddingPostScripts, 90));

                AddReenableColumnstoreIndexActions(actionPlan, sdgProject);

                for (int i = 0; i < sdgProject.PostScripts.Count; i++)
                {
                    var script = sdgProject.PostScripts[i];
                    if (script.SQLScriptType == SQLScriptType.InternalSQLScript)
                    {
                        actionPlan.AddAction(new RunScriptAction(false, script, i + 1));
                    }
                    else
                    {
                        actionPlan.AddAction(new RunFileAction(false, script, i + 1));
                    }
                }
            }
            return actionPlan;
        }

        private static void AddDisableColumnstoreIndexActions(ActionPlan actionPlan, SDGProject sdgProject)
        {
            AddColumnstoreIndexActions(actionPlan, sdgProject, true);
        }

        private static void AddReenableColumnstoreIndexActions(ActionPlan actionPlan, SDGProject sdgProject)
        {
            AddColumnstoreIndexActions(actionPlan, sdgProject, false);
        }

        private static void AddColumnstoreIndexActions(ActionPlan actionPlan, SDGProject sdgProject,
            bool disable)
        {
            foreach (
                var table in
                    sdgProject.SDGTables.Where(x => x.Included))
            {
                foreach (var index in table.Table.Indexes.Relational)
                {
                    // Only enabled, non-clustered columnstore indexes are chosen. Both passes
                    // apply the same filter within one calculation, so each index disabled here is
                    // also re-enabled.
                    if (index.Columnstore && !index.IsDisabled && !index.Clustered)
                    {
                        actionPlan.AddAction(new AlterIndexAction(index, table, disable));
                    }
                }
            }
        }

        /// <summary>
        /// Collects the proportion target and every included table that takes a proportion of it,
        /// in the order they were found.
        /// </summary>
        private class TableToCount
        {
            private readonly SDGTable m_SDGTable;
            private readonly List<SDGTable> m_ReferencedList = new List<SDGTable>();

            /// <summary>
            /// Stays null until CreateCountAction runs, and the generation loop uses that null to
            /// add the count action only once.
            /// </summary>
            public CountAction CountAction;

            public TableToCount(SDGTable sdgTable, SDGTable referencedBy)
            {
                m_SDGTable = sdgTable;
                m_ReferencedList.Add(referencedBy);
            }

            public void AddReferencedBy(SDGTable referencedBy)
            {
                m_ReferencedList.Add(referencedBy);
            }

            public CountAction CreateCountAction()
            {
                CountAction = new CountAction(new SDGTableReference(m_SDGTable), m_ReferencedList);
                return CountAction;
            }
        }
    }
}
