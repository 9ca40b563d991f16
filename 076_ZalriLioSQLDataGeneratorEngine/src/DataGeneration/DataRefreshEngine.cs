/*
 * Runs an action plan against a target database. It opens the source connection, creates the
 * target database and deploys the source schema to it. It then opens the target connection and
 * runs the plan's actions in order on that one connection. Each action's progress band comes from
 * cumulative weights computed up front, and the loop stops at the first failure or when
 * cancellation is seen between actions. Per-action failures are recorded as GenerationFailed, and
 * anything else thrown is recorded as ErrorConnecting, including during connection and schema
 * setup; either way the report is returned with its start and end times set instead of the
 * exception propagating.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports;
using ZalriLio.SQLDataGenerator.Engine.Project;
using Action = ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans.Action;
using DatabaseWork = ZalriLio.DalbeBex.Engine.Work;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    internal static class DataRefreshEngine
    {
        public static GenerationReport ExecuteActionPlan(SDGProject sdgProject,
                                                         ConnectionProperties connectionPropertiesIn,
                                                         ConnectionProperties connectionPropertiesOut,
                                                         ActionPlan actionPlan,
                                                         CancellableController cancellableController)
        {
            var generationReport = new GenerationReport { StartTime = DateTime.Now };

            try
            {
                // Cumulative weights, one per action at the same index; the last entry is the
                // plan's total weight, which is the denominator for every progress percentage
                // below.
                var actionWeights = CalculateWeights(actionPlan);

                long totalWeight = actionWeights[actionPlan.Count - 1];

                using (var connectionOut = new SqlConnection(connectionPropertiesOut.ToString()))
                {

                    using (var connectionIn = new SqlConnection(connectionPropertiesIn.ToString()))
                    {
                        // The source connection is opened first, so an unreachable source throws
                        // before the target database is created.
                        connectionIn.Open();
                        // The target catalog must exist before connectionOut is opened, because
                        // opening a connection to a missing initial catalog fails. CREATE DATABASE
                        // errors if the name already exists, and that error lands in the outer
                        // catch.
                        CreateOutDatabase(connectionPropertiesOut);
                        DeployDatabaseSchema(connectionPropertiesIn, connectionPropertiesOut);
                        connectionOut.Open();

                        // ARITHABORT is a session setting, so it stays in force for every action
                        // later run on connectionOut, which is the connection handed to each Exec
                        // method.
                        using (var command = new SqlCommand("SET ARITHABORT ON", connectionOut))
                            command.ExecuteNonQuery();

                        bool errorOccurred = false;
                        bool cancelled = false;

                        for (int i = 0; i < actionPlan.Count; i++)
                        {
                            Action action = actionPlan[i];

                            // Cancellation is polled only between actions, so a running action is
                            // not interrupted here; once an error is recorded the poll is skipped
                            // because the loop exits anyway.
                            if (!errorOccurred)
                            {
                                if( cancellableController.Cancelled )
                                {
                                        cancelled = true;
                                }
                            }

                            if (errorOccurred | cancelled)
                            {
                                break;
                            }

                            // Each action's band runs from the previous action's cumulative weight
                            // to its own, as a whole percentage of the total. Example: weights 2,
                            // 3, 13, 15 give the third action 3/15 = 20 and 13/15 = 86, truncated
                            // by the int cast.
                            int lowerPercent = 0;

                            int upperPercent = (int)((double)actionWeights[i] / (double)totalWeight * 100.0);

                            if( i > 0 )
                            {
                                lowerPercent = (int)((double)actionWeights[i-1] / (double)totalWeight * 100.0);
                            }

                            // Both bounds are clamped so only values from 0 to 100 are passed on.
                            if( lowerPercent < 0 )
                            {
                                lowerPercent = 0;
                            }
                            if( lowerPercent > 100 )
                            {
                                lowerPercent = 100;
                            }

                            if( upperPercent < 0 )
                            {
                                upperPercent = 0;
                            }
                            if( upperPercent > 100 )
                            {
                                upperPercent = 100;
                            }

                            // Status is shown at the start of the band; only the generate action
                            // also receives upperPercent, so it alone can report progress within
                            // its band.
                            cancellableController.ShowStatus(null, new ZalriLio.Legacy.ProgressTasks.StatusEventArgs(action.Title, lowerPercent));

                            try
                            {
                                if (action is GenerateAction)
                                {
                                    // Each Exec method returns true when its action failed; that
                                    // value stops the loop before the next action starts.
                                    errorOccurred = DataGenerationEngine.ExecGenerateAction(cancellableController, lowerPercent, upperPercent, connectionPropertiesOut, (GenerateAction) action, connectionOut, sdgProject, generationReport);
                                }
                                else if (action is RunFileAction)
                                {

                                    errorOccurred = DataGenerationEngine.ExecRunFileAction((RunFileAction) action, connectionOut, connectionPropertiesOut, connectionPropertiesIn, generationReport);
                                }
                                else if (action is RunScriptAction)
                                {
                                    errorOccurred = DataGenerationEngine.ExecRunScriptAction((RunScriptAction) action, connectionOut, connectionPropertiesOut, connectionPropertiesIn, generationReport);
                                }
                                else if (action is AlterIndexAction)
                                {
                                    errorOccurred = DataGenerationEngine.ExecAlterIndexAction((AlterIndexAction) action, connectionOut, connectionPropertiesOut, connectionPropertiesIn, generationReport);
                                }
                                else if (!(action is CreateDatabaseAction || action is DeleteAction || action is CountAction))
                                {
                                    throw new ArgumentException("Unrecognized action");
                                }
                            }
                            catch(Exception e)
                            {
                                // The exception is tied to the action that raised it, and the loop
                                // breaks on its next pass.
                                generationReport.AddGenerationResult(new GenerationFailed(e, action));
                                errorOccurred = true;
                            }

                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Reached for failures outside the per-action try, such as opening either
                // connection, creating the database or deploying the schema; the report is still
                // returned with its end time.
                generationReport.AddGenerationResult(new ErrorConnecting(exception));
            }

            generationReport.EndTime = DateTime.Now;
            return generationReport;
        }

        /// <summary>
        /// Compares the source schema with the freshly created target, selects every difference,
        /// builds the deployment work from that selection and executes the resulting block against
        /// the target.
        /// </summary>
        private static void DeployDatabaseSchema(ConnectionProperties connectionPropertiesIn, ConnectionProperties connectionPropertiesOut)
        {
            using (var dbSource = new ZalriLio.DalbeBex.Engine.Database())
            {
                using (var dbTarget = new ZalriLio.DalbeBex.Engine.Database())
                {
                    dbSource.Register(connectionPropertiesIn, ZalriLio.DalbeBex.Engine.Options.Default, (IDmvModelFactory)null);
                    dbTarget.Register(connectionPropertiesOut, ZalriLio.DalbeBex.Engine.Options.Default, (IDmvModelFactory)null);
                    var diff = dbSource.CompareWith(dbTarget, ZalriLio.DalbeBex.Engine.Options.Default);

                    // Every difference is marked selected so the work is built from the full
                    // comparison, not from a subset.
                    foreach (var difference in diff)
                        difference.Selected = true;

                    var work = new DatabaseWork();
                    work.BuildFromDifferences(diff, ZalriLio.DalbeBex.Engine.Options.Default, true);

                    using (IExecutionBlock block = work.ExecutionBlock)
                    {
                        var blockExecutor = new ZalriLio.Shared.SQL.ExecutionBlock.BlockExecutor();
                        // With integrated security only the server and database are passed;
                        // otherwise the target's user name and password are supplied too.
                        var info = connectionPropertiesOut.IntegratedSecurity ?
                                      new ZalriLio.Shared.SQL.DBConnectionInformation(connectionPropertiesOut.ServerName, connectionPropertiesOut.DatabaseName)
                                      : new ZalriLio.Shared.SQL.DBConnectionInformation(connectionPropertiesOut.ServerName, connectionPropertiesOut.DatabaseName, connectionPropertiesOut.UserName, connectionPropertiesOut.Password);

                        blockExecutor.ExecuteBlock(block, info);

                    }
                }
            }
        }

        /// <summary>
        /// Connects to the target's server with the initial catalog cleared, since the database
        /// named in the connection properties does not exist yet.
        /// </summary>
        private static void CreateOutDatabase(ConnectionProperties connectionPropertiesOut)
        {
            var connectionStringBuilder = new SqlConnectionStringBuilder(connectionPropertiesOut.ConnectionString)
                                              {
                                                  InitialCatalog = String.Empty
                                              };

            using (var connection = new SqlConnection(connectionStringBuilder.ConnectionString))
            {
                connection.Open();

                // The name is bracket-quoted with each ] doubled so it is read as one identifier:
                // a]b becomes [a]]b].
                string quotedName = "[" + (connectionPropertiesOut.DatabaseName ?? String.Empty).Replace("]", "]]") + "]";
                var command = new SqlCommand("CREATE DATABASE " + quotedName + ";", connection);

                command.ExecuteNonQuery();

                connection.Close();
            }
        }

        /// <summary>
        /// Builds running totals, not per-action weights: delete 2, count 1, run-file 1, run-script
        /// 2, generate by row count or 5 for the other listed population modes, and 0 for any other
        /// type. Each action still gets an entry so index i matches action i.
        /// </summary>
        private static List<long> CalculateWeights(ActionPlan actionPlan)
        {
            List<long> actionWeights = new List<long>(actionPlan.Count);

            long weight = 0;

            for (int i = 0; i < actionPlan.Count; i++)
            {
                Action action = actionPlan[i];

                if (action is DeleteAction)
                {
                    weight += 2;
                }
                else if (action is CountAction)
                {
                    weight += 1;
                }
                else if (action is GenerateAction)
                {
                    GenerateAction gAction = (action as GenerateAction);
                    switch (gAction.PopulationDetails.PopulationType)
                    {
                        case PopulationType.RowCount:
                            // Integer division: 10,000 rows add 10, and fewer than 1,000 rows add
                            // nothing.
                            weight += gAction.PopulationDetails.RowCount / 1000;
                            break;
                        case PopulationType.MappedTableCount:
                        case PopulationType.Proportion:
                        case PopulationType.Time:
                            weight += 5;
                            break;
                        default:
                            break;
                    }
                }
                else if (action is RunFileAction)
                {
                    weight += 1;
                }
                else if (action is RunScriptAction)
                {
                    weight += 2;
                }

                actionWeights.Add(weight);
            }

            return actionWeights;
        }
    }
}
