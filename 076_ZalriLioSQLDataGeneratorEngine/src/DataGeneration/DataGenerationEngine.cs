/*
 * Runs an ordered plan of actions against one SQL Server database (table clears, row counts, table
 * generation and scripts) and collects each outcome in a GenerationReport. ExecuteActionPlan opens
 * a single connection that every action shares, gives each action a progress band from cumulative
 * weights, and dispatches by action type. Once an action fails or the user cancels, later generate
 * and script actions are recorded as aborted and the other action types are skipped. Generation
 * either bulk-copies rows from a live generator or, when no column needs generated values, loops
 * on the server inserting DEFAULT VALUES. It compares check constraint trust before and after the
 * copy to warn about constraints the insert left untrusted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Text;
using Action = ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans.Action;
using log4net;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    /// <summary>
    /// Stateless holder of the plan runner and its per-action helpers; the only shared state is the
    /// logger.
    /// </summary>
    static class DataGenerationEngine
    {
        /// <summary>
        /// Named logger used for constraint-count mismatches and table generation errors.
        /// </summary>
        static readonly log4net.ILog s_Log = LogManager.GetLogger("DataGenerationEngine");

        /// <summary>
        /// Runs the actions in plan order on one open connection and returns the filled report.
        /// Errors are recorded in the report rather than thrown. A failed action stops execution of
        /// the rest; cancellation is only observed between actions or inside a bulk copy.
        /// </summary>
        public static GenerationReport ExecuteActionPlan(SDGProject sdgProject, ConnectionProperties connectionProperties, ActionPlan actionPlan, CancellableController cancellableController)
        {
            // StartTime is set here and EndTime at the end, so the report spans connection setup
            // and every action.
            GenerationReport generationReport = new GenerationReport() { StartTime = DateTime.Now };

            try
            {
                // Weights are a running total, so the last entry is the whole plan's weight; for
                // an empty plan LastOrDefault gives 0 and the loop never runs.
                var weights = CalculateWeights(actionPlan);
                var totalWeight = weights.LastOrDefault();

                using (SqlConnection connection = new SqlConnection(connectionProperties.ToString()))
                {
                    connection.Open();

                    // These session settings stay in force for every later command on this
                    // connection. SQL Server requires them when writing to tables that have
                    // indexed views or indexes on computed columns.
                    using (var command = new SqlCommand("SET ARITHABORT, ANSI_NULLS, QUOTED_IDENTIFIER ON", connection))
                        command.ExecuteNonQuery();

                    // previousFailed is set by an action's result or exception; abort is set only
                    // by cancellation and, once true, stays true for the rest of the loop.
                    var previousFailed = false;
                    var abort = false;

                    for (var i = 0; i < actionPlan.Count; i++)
                    {
                        var action = actionPlan[i];

                        // Cancellation is checked only while nothing has failed, so a failure
                        // followed by a cancel still reports the remaining actions as skipped
                        // because of the failure.
                        if (!previousFailed && cancellableController.Cancelled)
                            abort = true;

                        // Skipped actions do not run. Only generate and script actions get a
                        // report entry; the flag passed is true when the skip comes from an
                        // earlier failure and false when it comes from cancellation.
                        if (previousFailed || abort)
                        {
                            var generateAction = action as GenerateAction;

                            if (generateAction != null)
                            {
                                // A table missing from the project gives null here and produces no
                                // aborted entry.
                                var table = sdgProject.SDGTables[generateAction.TableToGenerate];
                                if (table != null)
                                    generationReport.AddGenerationResult(new TableGenerationAborted(table, !abort));
                            }
                            else if(action is RunAction)
                            {
                                var runAction = (RunAction)action;
                                generationReport.AddGenerationResult(
                                    new ScriptGenerationAborted(runAction.ScriptName, runAction.ScriptOrder, !abort)
                                );
                            }
                        }
                        else
                        {
                            int minPercentage = 0;
                            // The action's band runs from the previous cumulative weight to its
                            // own, as a share of the total. Example: weights [2, 3, 8] give action
                            // 0 the band 0–25 and action 1 the band 25–37 (37.5 truncated).
                            int maxPercentage = (int)((weights[i] / (double)totalWeight) * 100);

                            if (i > 0)
                                minPercentage = (int)((weights[i - 1] / (double)totalWeight) * 100);

                            // Clamping keeps both ends of the band within 0–100 before they are
                            // shown or passed to generation.
                            if (minPercentage < 0)
                                minPercentage = 0;
                            if (minPercentage > 100)
                                minPercentage = 100;

                            if (maxPercentage < 0)
                                maxPercentage = 0;
                            if (maxPercentage > 100)
                                maxPercentage = 100;

                            // Shows the action title at the start of its band; generation moves
                            // the bar within the band as rows are copied.
                            cancellableController.ShowStatus(null, new StatusEventArgs(action.Title, minPercentage));

                            try
                            {
                                // Each handler returns true on failure. Script handlers get null
                                // for the alternate connection, so $SourceDatabase$ and
                                // $SourceServer$ are not replaced in plan scripts.
                                if (action is DeleteAction)
                                    previousFailed = ExecDeleteAction((DeleteAction) action, sdgProject, connection);
                                else if (action is CountAction)
                                    previousFailed = ExecCountAction((CountAction) action, connection);
                                else if (action is GenerateAction)
                                    previousFailed = ExecGenerateAction(cancellableController, minPercentage, maxPercentage, connectionProperties,
                                        (GenerateAction) action, connection, sdgProject, generationReport);
                                else if (action is RunFileAction)
                                    previousFailed = ExecRunFileAction((RunFileAction) action, connection,
                                        connectionProperties, null, generationReport);
                                else if (action is RunScriptAction)
                                    previousFailed = ExecRunScriptAction((RunScriptAction) action, connection,
                                        connectionProperties, null, generationReport);
                                else if (action is AlterIndexAction)
                                    previousFailed = ExecAlterIndexAction((AlterIndexAction) action, connection,
                                        connectionProperties, null, generationReport);
                                else
                                    throw new ArgumentException("Unrecognized action");
                            }
                            catch (Exception e)
                            {
                                // Any exception thrown by a handler becomes a GenerationFailed
                                // entry for that action and stops the rest of the plan.
                                generationReport.AddGenerationResult(new GenerationFailed(e, action));
                                previousFailed = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Anything thrown outside the per-action catch, such as opening the connection or
                // setting the session options, ends the loop and is reported as ErrorConnecting.
                generationReport.AddGenerationResult(new ErrorConnecting(e));
            }

            // EndTime is set on every path, including after a connection error.
            generationReport.EndTime = DateTime.Now;
            return generationReport;
        }

        /// <summary>
        /// Builds one cumulative weight per action, in plan order, as a rough cost estimate for
        /// progress. Example: delete (2), count (1), generate 25000 rows (25) gives [2, 3, 28].
        /// Action types not listed, such as AlterIndexAction, add nothing, so their band has equal
        /// ends.
        /// </summary>
        private static List<long> CalculateWeights(ActionPlan actionPlan)
        {
            List<long> weights = new List<long>(actionPlan.Count);
            long weight = 0;

            foreach (var action in actionPlan)
            {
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
                    var generateAction = action as GenerateAction;

                    // Population types not listed here add no weight.
                    switch (generateAction.PopulationDetails.PopulationType)
                    {
                        case PopulationType.RowCount:
                            // Integer division: 25000 rows adds 25, while fewer than 1000 rows
                            // adds 0.
                            weight += generateAction.PopulationDetails.RowCount / 1000;
                            break;
                        case (PopulationType.MappedTableCount):
                        case (PopulationType.Proportion):
                            weight += 5;
                            break;
                        case (PopulationType.Time):
                            weight += 5;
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

                // The running total is appended after every action, so the list length always
                // equals the plan length.
                weights.Add(weight);
            }

            return weights;
        }

        /// <summary>
        /// Snapshot of one check constraint's name and its disabled and untrusted flags; snapshots
        /// are keyed by constraint object id so that states taken before and after generation can
        /// be matched.
        /// </summary>
        class CheckConstraintState
        {
            public CheckConstraintState(string name, bool isDisabled, bool isNotTrusted)
            {
                Name = name;
                IsDisabled = isDisabled;
                IsNotTrusted = isNotTrusted;
            }

            public string Name { get; }
            public bool IsDisabled { get; }
            public bool IsNotTrusted { get; }
        }

        /// <summary>
        /// Executes a script or a file, replacing variables with the correct values
        /// </summary>
        private static bool RunScript(RunAction action, string script, SqlConnection connection, ConnectionProperties connectionVariables, ConnectionProperties connectionVariablesAlt, GenerationReport generationReport)
        {
            // Returns true when the script failed. Success and failure are both written to the
            // report here, so callers need only the flag.
            bool failed = false;

            try
            {
                var messages = new List<string>();
                // Captures server info messages, such as PRINT output, raised while the script
                // runs, so that they appear in the report entry.
                SqlInfoMessageEventHandler messageHandler = (sender, e) => messages.Add(e.Message);
                connection.InfoMessage += messageHandler;

                // A null or empty script is not sent to the server; a notice is recorded instead,
                // and the action counts as successful.
                if (string.IsNullOrEmpty(script))
                {
                    messages.Add(EngineStatusMessages.EmptyScriptIgnored);
                }
                else
                {
                    // The whole script, after variable replacement, is sent as one command with no
                    // timeout.
                    ExecuteQueryWithoutTimeout(ReplaceScriptVariables(script, connectionVariables, connectionVariablesAlt), connection);
                }

                connection.InfoMessage -= messageHandler;
                // The messages collected during execution are copied into the success entry along
                // with the script's name and order.
                generationReport.AddGenerationResult(new ScriptGenerationSuccessfulResult
                (
                    action.ScriptName, action.ScriptOrder,  messages.ToArray()
                ));
            }
            catch (Exception e)
            {
                // A script error is recorded against this script and turns the result into a
                // failure, which stops the plan.
                generationReport.AddGenerationResult(new ScriptGenerationErrorResult(action.ScriptName, action.ScriptOrder, e));
                failed = true;
            }

            return failed;
        }

        /// <summary>
        /// Reads the whole file as text and runs it through RunScript. Read errors are reported
        /// against the script and return true, so the plan stops. A missing file is reported with
        /// an extra false argument that other errors do not pass.
        /// </summary>
        internal static bool ExecRunFileAction(RunFileAction action, SqlConnection connection, ConnectionProperties connectionVariables, ConnectionProperties connectionVariablesAlt, GenerationReport generationReport)
        {
            try
            {
                string script;
                using (var sr = new StreamReader(action.FileName))
                {
                    script = sr.ReadToEnd();
                }
                // RunScript's own failure flag is returned as is.
                return RunScript(action, script, connection, connectionVariables, connectionVariablesAlt, generationReport);
            }
            catch (FileNotFoundException e)
            {
                generationReport.AddGenerationResult(new ScriptGenerationErrorResult(action.ScriptName, action.ScriptOrder, e, false));
                return true;
            }
            catch (Exception e)
            {
                generationReport.AddGenerationResult(new ScriptGenerationErrorResult(action.ScriptName, action.ScriptOrder, e));
                return true;
            }
        }

        /// <summary>
        /// The script text comes from the action itself; empty text is handled by RunScript.
        /// </summary>
        internal static bool ExecRunScriptAction(RunScriptAction action, SqlConnection connection, ConnectionProperties connectionVariables, ConnectionProperties connectionVariablesAlt, GenerationReport generationReport)
        {
            return RunScript(action, action.Script, connection, connectionVariables, connectionVariablesAlt, generationReport);
        }

        /// <summary>
        /// Index changes run through the same script path, so they get variable replacement,
        /// message capture and report entries in the same way.
        /// </summary>
        internal static bool ExecAlterIndexAction(AlterIndexAction action, SqlConnection connection, ConnectionProperties connectionVariables, ConnectionProperties connectionVariablesAlt, GenerationReport generationReport)
        {
            return RunScript(action, action.Script, connection, connectionVariables, connectionVariablesAlt, generationReport);
        }

        /// <summary>
        /// Replaces case-sensitive $Name$ tokens with connection values. Example: "USE
        /// [$Database$]" with database Sales becomes "USE [Sales]". The source tokens are replaced
        /// only when an alternate connection is given; otherwise they stay in the text.
        /// </summary>
        internal static string ReplaceScriptVariables(string script, ConnectionProperties connectionVariables, ConnectionProperties connectionVariablesAlt)
        {
            script = script.Replace("$Database$", connectionVariables.DatabaseName);
            script = script.Replace("$Server$", connectionVariables.ServerName);

            if (connectionVariablesAlt != null)
            {
                script = script.Replace("$SourceDatabase$", connectionVariablesAlt.DatabaseName);
                script = script.Replace("$SourceServer$", connectionVariablesAlt.ServerName);
            }

            return script;
        }

        /// <summary>
        /// Clears a table, trying TRUNCATE first when it is requested and falling back to DELETE.
        /// Reseeding and trigger suppression happen only on the DELETE path, while temporal history
        /// is cleared on both paths. Returns false; errors from the DELETE path propagate to the
        /// caller.
        /// </summary>
        private static bool ExecDeleteAction(DeleteAction deleteAction, SDGProject sdgProject, SqlConnection connection)
        {
            // dontFallback is true when the DELETE path must run: either truncation was not
            // requested or the TRUNCATE attempt threw.
            bool dontFallback = !deleteAction.Truncate;

            try
            {
                var sqlQuery = new StringBuilder();

                if (deleteAction.Truncate)
                {
                    // TRUNCATE fails on tables referenced by foreign keys, among other cases; any
                    // such failure is caught below and switches to DELETE.
                    sqlQuery.Append(string.Format("TRUNCATE TABLE {0}\r\n", deleteAction.TableToClear.FullyQualifiedName));
                    ExecuteQueryWithoutTimeout(sqlQuery.ToString(), connection);
                }
            }
            catch
            {
                // The exception is discarded; the DELETE attempt then reports any real problem
                // with the table.
                dontFallback = true;
            }

            if (dontFallback)
            {
                var disableTriggersScript = new StringBuilder();
                var triggerDisableStatements = new StringBuilder();
                var triggerEnableStatements = new StringBuilder();

                // With delete triggers off, the batch starts a transaction, disables the table's
                // delete triggers, deletes, reseeds, and then re-enables them and commits. A
                // failure inside the batch therefore cannot leave the triggers disabled once the
                // work is committed.
                if (!sdgProject.ProjectOptions.FireDeleteTriggers)
                {
                    var sdgTable = sdgProject.SDGTables[deleteAction.TableToClear];
                    triggerDisableStatements.AppendLine("BEGIN TRANSACTION");

                    // Only enabled delete triggers are switched off and back on, so a trigger that
                    // was already disabled stays disabled.
                    foreach (Trigger t in sdgTable.Table.Triggers)
                        if (t.Delete && !t.IsDisabled)
                        {
                            // Doubling ] escapes the name for a bracketed identifier: a]b becomes
                            // [a]]b].
                            var triggerName = t.Name.Replace("]", "]]");
                            triggerDisableStatements.AppendLine(string.Format("ALTER TABLE {0} DISABLE TRIGGER [{1}]", sdgTable.FullyQualifiedName, triggerName));
                            triggerEnableStatements.AppendLine(string.Format("ALTER TABLE {0} ENABLE TRIGGER [{1}]", sdgTable.FullyQualifiedName, triggerName));
                        }

                    // When there are no triggers to toggle, the BEGIN TRANSACTION line is dropped
                    // too, so no transaction is opened; otherwise COMMIT follows the enable
                    // statements.
                    if (triggerEnableStatements.Length == 0)
                        triggerDisableStatements.Length = 0;
                    else
                        triggerEnableStatements.AppendLine("COMMIT TRANSACTION");

                    disableTriggersScript.AppendLine(triggerDisableStatements.ToString());
                }

                disableTriggersScript.Append(string.Format("DELETE FROM {0}\r\n", deleteAction.TableToClear.FullyQualifiedName));

                if (deleteAction.Reseed)
                {
                    // Reseeding is skipped on Azure databases whose build major version is below
                    // 12.
                    if (!sdgProject.Database.IsAzure || sdgProject.Database.SqlServerVersionInfo.Build.Major >= 12)
                    {
                        // The table name is embedded in string literals, so single quotes are
                        // doubled: O'Hara becomes O''Hara.
                        var tableNameLiteral = deleteAction.TableToClear.FullyQualifiedName.Replace("'", "''");
                        // The guard allows the reseed only when the identity has already issued a
                        // value. Before SQL 2005 this uses the DELETE's row count or the current
                        // identity compared with the seed; from 2005 on it uses last_value in
                        // sys.identity_columns. DBCC CHECKIDENT treats a table whose identity was
                        // never used differently.
                        disableTriggersScript.AppendLine(
                            sdgProject.Database.MajorVersion < SQLVersion.SQL90
                                ? string.Format("IF(ROWCOUNT_BIG() > 0 OR IDENT_CURRENT('{0}') > IDENT_SEED('{1}'))", tableNameLiteral, tableNameLiteral)
                                : string.Format("IF(EXISTS(SELECT TOP 1 1 FROM sys.identity_columns WHERE [object_id] = OBJECT_ID('{0}') AND [last_value] IS NOT NULL))", tableNameLiteral)
                        );
                        disableTriggersScript.AppendLine("BEGIN");
                        disableTriggersScript.AppendLine(string.Format("DBCC CHECKIDENT ('{0}', RESEED, {1}) WITH NO_INFOMSGS",
                                                tableNameLiteral, deleteAction.Seed));
                        disableTriggersScript.AppendLine("END");
                    }
                }

                // Re-enabling comes after the DELETE and reseed in the same batch, so the triggers
                // are back on before the transaction commits.
                if (!sdgProject.ProjectOptions.FireDeleteTriggers)
                    disableTriggersScript.AppendLine(triggerEnableStatements.ToString());

                ExecuteQueryWithoutTimeout(disableTriggersScript.ToString(), connection);
            }

            // System versioning is turned off so that the history table can be emptied, then
            // turned back on with the same history table. This runs whether the main table was
            // truncated or deleted.
            if (deleteAction.TableToClear.IsTemporal)
            {
                ExecuteQueryWithoutTimeout(string.Format("ALTER TABLE {0} SET (SYSTEM_VERSIONING = OFF);", deleteAction.TableToClear.FullyQualifiedName), connection);
                ExecuteQueryWithoutTimeout(string.Format("DELETE FROM {0};", deleteAction.TableToClear.HistoryTableName), connection);
                ExecuteQueryWithoutTimeout(string.Format("ALTER TABLE {0} SET (SYSTEM_VERSIONING = ON (HISTORY_TABLE = {1}));", deleteAction.TableToClear.FullyQualifiedName, deleteAction.TableToClear.HistoryTableName), connection);
            }

            return false;
        }

        /// <summary>
        /// Runs a command that returns no rows and waits as long as the server needs, for long
        /// deletes and generated inserts.
        /// </summary>
        private static void ExecuteQueryWithoutTimeout(string command, SqlConnection connection)
        {
            using (var disableTriggers = new SqlCommand(command, connection))
            {
                disableTriggers.CommandTimeout = 0; // 0 = wait as long as necessary
                disableTriggers.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores the table's row count on the action; a later generate action reads it through its
        /// CountAction for Proportion population, so the count must run first in the plan.
        /// </summary>
        private static bool ExecCountAction(CountAction countAction, SqlConnection connection)
        {
            using (var command = new SqlCommand(string.Format("SELECT COUNT_BIG(*) FROM {0}",
                                                  countAction.TableToCount.FullyQualifiedName), connection))
            {
                command.CommandTimeout = 0; // 0 = wait as long as necessary
                // COUNT_BIG returns bigint, which unboxes directly to long.
                countAction.Result = (long) command.ExecuteScalar();
            }

            return false;
        }

        /// <summary>
        /// Finds all of the constraints that were not trusted BEFORE this tables data was generated, but have been AFTER
        /// and a warning message for each. 
        /// </summary>
        private static IEnumerable<string> GetCheckConstraintMessages(SDGTable table, Dictionary<int, CheckConstraintState> originalCheckConstraints, Dictionary<int, CheckConstraintState> newCheckConstraintStates)
        {
            // Materialising the names lets the code test for any before emitting the header; since
            // this method yields, none of it runs until the caller enumerates the result.
            var messages = GetCheckConstraintsWhereNoCheckHasBeenSet(table, originalCheckConstraints, newCheckConstraintStates).ToList();

            // With no newly untrusted constraints nothing is yielded; otherwise the header, one
            // name per constraint and two closing hints are yielded in order.
            if (messages.Any())
            {
                // add a prefix if we have any messages
                yield return
                    "While inserting the generated data, SQL Data Generator disabled the following check constraints (using WITH NOCHECK):\n";

                foreach (var message in messages)
                    yield return message;

                yield return "If you want to run the constraints against the generated data, you need to alter the table manually.";
                yield return "If you want SQL Data Generator to enforce check constraints when inserting data, you can select the ‘Enforce check’ project option.";
            }
        }

        /// <summary>
        /// Yields names of constraints that were enabled and trusted before generation but
        /// untrusted after. Example: CK_Age enabled and trusted before, untrusted after, is
        /// yielded; a constraint already untrusted or disabled before is never yielded.
        /// </summary>
        private static IEnumerable<string> GetCheckConstraintsWhereNoCheckHasBeenSet(SDGTable table, Dictionary<int, CheckConstraintState> originalCheckConstraints, Dictionary<int, CheckConstraintState> newCheckConstraintStates)
        {
            // A change in the number of constraints is only logged; matching continues by id.
            if(originalCheckConstraints.Count != newCheckConstraintStates.Count)
                s_Log.Warn("Number of check constraints on table " + table.FullyQualifiedName + " appears to have changed");

            foreach (var originalCheckConstraint in originalCheckConstraints)
            {
                var id = originalCheckConstraint.Key;
                var originalConstraintValues = originalCheckConstraint.Value;

                // A constraint that disappeared is logged and skipped; constraints that exist only
                // in the new snapshot are never examined.
                if (!newCheckConstraintStates.ContainsKey(id))
                {
                    s_Log.WarnFormat("Could not find new constraint matching old constraint {0} with id {1}", originalConstraintValues.Name, id);

                    continue;
                }
                
                var newConstraintValues = newCheckConstraintStates[id];

                if (originalConstraintValues.IsDisabled || originalConstraintValues.IsNotTrusted || !newConstraintValues.IsNotTrusted)
                    continue;

                yield return newConstraintValues.Name;
            }
        }

        /// <summary>
        /// Finds check constraint information, including name, id, disabled and untrusted states
        /// </summary>
        private static Dictionary<int, CheckConstraintState> GetCheckConstraintStates(SqlConnection connection, SDGTable sdgTable)
        {
            // SQL 2000 has no sys catalog views, so it uses the sysconstraints query below.
            bool sql2000 = SDGProjectFactory.GetConnectionVersion(connection) == (int)SQLVersion.SQL80;

            var constraintStates = new Dictionary<int, CheckConstraintState>();

            // Lists user-defined check constraints on the table with their disabled and untrusted
            // flags, one row per constraint.
            const string cSql2005 = @"
SELECT [name]
      ,[object_id]
      ,[is_disabled]
      ,[is_not_trusted]
FROM [sys].[check_constraints]
WHERE [is_ms_shipped] = 0 and ([parent_object_id] = OBJECT_ID(@tableName))
";

            const string cSql2000 = @"
SELECT [constid] as object_id
    ,OBJECT_NAME([constid]) as name
    ,OBJECTPROPERTY([constid], 'CnstIsDisabled') as [is_disabled]
    ,OBJECTPROPERTY([constid], 'CnstIsNotTrusted') as [is_not_trusted]
FROM [sysconstraints]
WHERE ([id]= OBJECT_ID(@tableName)) AND (status & 5) = 4
";

            using (var command = new SqlCommand(sql2000 ? cSql2000 : cSql2005, connection))
            {
                // The fully qualified name is passed as a parameter and resolved to an object id
                // on the server by OBJECT_ID.
                command.Parameters.AddWithValue("@tableName", sdgTable.FullyQualifiedName);

                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var id = (int)reader["object_id"];
                        var name = (string)reader["name"];

                        bool isDisabled;
                        bool isNotTrusted;

                        // OBJECTPROPERTY returns int, compared with 1, while the catalog view
                        // columns are bit and read as bool.
                        if (sql2000)
                        {
                            isDisabled = ((int)reader["is_disabled"]) == 1;
                            isNotTrusted = ((int)reader["is_not_trusted"]) == 1;
                        }
                        else
                        {
                            isDisabled = (bool)reader["is_disabled"];
                            isNotTrusted = (bool)reader["is_not_trusted"];
                        }

                        constraintStates.Add(id, new CheckConstraintState(name, isDisabled, isNotTrusted));
                    }
            }

            return constraintStates;
        }

        /// <summary>
        /// Generates one table, records a success or error entry in the report, and returns false
        /// in both cases, so a table failure does not stop the plan. Check constraint states are
        /// read before and after the insert to build warnings. Exceptions from the first constraint
        /// read escape to the caller.
        /// </summary>
        internal static bool ExecGenerateAction(CancellableController cancellableController, int minPercentage, int maxPercentage, ConnectionProperties connectionProperties,
            GenerateAction generateAction, SqlConnection connection, SDGProject sdgProject, GenerationReport generationReport)
        {
            // this is to pass DateTime and TimeSpan to generation report
            // we don't need (and can't be in a project) today's date value as the end time
            // it will be stored as a duration in generation report
            var startDateTime = DateTime.Now;
            // The stopwatch measures elapsed time separately from the wall-clock start recorded
            // above.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var sdgTable = sdgProject.SDGTables[generateAction.TableToGenerate];
            var originalCheckConstraints = GetCheckConstraintStates(connection, sdgTable);
            // KeepNulls makes generated nulls stay null instead of being replaced by column
            // defaults.
            var options = SqlBulkCopyOptions.KeepNulls;
            var projectOptions = sdgProject.ProjectOptions;

            if (projectOptions != null)
            {
                if (projectOptions.FireInsertTriggers)
                    options |= SqlBulkCopyOptions.FireTriggers;

                if (projectOptions.CheckConstraints)
                    options |= SqlBulkCopyOptions.CheckConstraints;
            }

            // KeepIdentity makes the server keep generated identity values rather than assigning
            // its own.
            if (sdgTable.DataGeneratorWillGenerateIdentityData)
                options |= SqlBulkCopyOptions.KeepIdentity;

            var messages = new List<string>();
            SqlInfoMessageEventHandler infoMessageHandler = (sender, e) => messages.Add(e.Message);
            // Info messages raised during generation are collected for the success entry; the
            // handler is removed after both the success and error paths.
            connection.InfoMessage += infoMessageHandler;
            messages.Clear();

            // Bulk copy is used when some field has a non-default type and some field has a
            // generator that is not IUserIgnoredGenerator; the two checks may match different
            // fields. Otherwise only DEFAULT VALUES rows are inserted.
            var usesTypeCast = sdgTable.SDGFields.Any(field => field.SDGFieldType != SDGFieldType.Default) && sdgTable.SDGFields.Any(field => !(field.Generator is IUserIgnoredGenerator));
            // A column set means the table's sparse columns are written through that set, which
            // affects the mapping below.
            var hasSparseCols = sdgTable.SDGFields.Any(field => field.IsColumnSet);

            IList<InvalidCellValue> ignoredRows = null;
            
            long totalInsertedRows = 0;
            // rowsToGenerate stays null on the DEFAULT VALUES path, where no generator reader is
            // created.
            long? rowsToGenerate = null;

            CompletionReason completionReason;

            try
            {
                if (usesTypeCast)
                {
                    using (var copy = new SqlBulkCopy(connection, options, null))
                    {
                        copy.BulkCopyTimeout = 0; // wait as long as necessary, as we are dealing with very long bulk copys and are concerned not about timings.
                        // Progress and cancellation are checked every 100 copied rows.
                        copy.NotifyAfter = 100;
                        // Without project options the batch size defaults to 1000 rows.
                        copy.BatchSize = projectOptions?.BatchSize ?? 1000;

                        // The live generator is the reader that produces rows; the count action
                        // supplies the base row count for Proportion population.
                        using (var dataReader = new LiveDataGenerator(connectionProperties, sdgTable, generateAction.CountAction))
                        {
                            rowsToGenerate = dataReader.RowsToGenerate;

                            copy.SqlRowsCopied += (o, ea) =>
                                {
                                    if (cancellableController.Cancelled)
                                    {
                                        // Setting Abort makes WriteToServer throw
                                        // OperationAbortedException, which is caught below.
                                        ea.Abort = true;
                                    }

                                    double rowOrTimePercentage;

                                    if (dataReader.UseRowCount)
                                    {
                                        // Progress is the share of rows written when the reader
                                        // counts rows, and otherwise the share of elapsed time
                                        // between its start and end times.
                                        rowOrTimePercentage = ((double)dataReader.RowsWritten / dataReader.Rows) * 100;
                                    }
                                    else
                                    {
                                        rowOrTimePercentage = (double)(DateTime.Now.Ticks - dataReader.StartTime.Ticks) / (double)(dataReader.EndTime.Ticks - dataReader.StartTime.Ticks) * 100;
                                    }

                                    // Maps the 0–100 progress into this action's band. Example:
                                    // band 25–37 at 50% gives 25 + 50 × 0.12 = 31.
                                    int newPercent = (int)(minPercentage + (rowOrTimePercentage * ((maxPercentage - minPercentage) / 100.0)));

                                    if (newPercent < minPercentage)
                                        newPercent = minPercentage;
                                    if (newPercent > maxPercentage)
                                        newPercent = maxPercentage;

                                    // show the new status, which will update the percentages if needed
                                    cancellableController.ShowStatus(null, new StatusEventArgs(newPercent));
                                };

                            copy.DestinationTableName = sdgTable.FullyQualifiedName;
                            copy.ColumnMappings.Clear();

                            // Only fields that need generated values are mapped: default-typed
                            // fields (unless they are the column set), individual sparse columns
                            // when a column set exists, and ignored generators are left out.
                            // Unmapped columns take their server defaults.
                            foreach (var field in sdgTable.SDGFields)
                            {
                                if (field.SDGFieldType == SDGFieldType.Default && !field.IsColumnSet)
                                    continue;

                                if (hasSparseCols && field.Field.Sparse)
                                    continue;

                                if (field.Generator is IUserIgnoredGenerator)
                                    continue;

                                copy.ColumnMappings.Add(field.Name, field.Name);
                            }

                            try
                            {
                                // The translation reader sits between the generator and the bulk
                                // copy, converting values for the destination columns.
                                using (var translator = new TypeTranslationDataReader(dataReader, sdgTable, connection))
                                    copy.WriteToServer(translator);
                            }
                            catch (OperationAbortedException e)
                            {
                                // On cancellation the rows written so far are captured before the
                                // exception is rethrown, so the error entry reports them.
                                totalInsertedRows = dataReader.RowsWritten;
                                throw new GenerationException(e.Message, e);
                            }

                            totalInsertedRows = dataReader.RowsWritten;
                            ignoredRows = dataReader.IgnoredRows;
                            completionReason = dataReader.CompletionReason;
                        }
                    }
                }
                else
                {
                    // Without a bulk copy, the DEFAULT VALUES loop runs either for the configured
                    // time or for a row count derived from the population type.
                    if(sdgTable.PopulationDetails.PopulationType == PopulationType.Time)
                    {
                        var time = sdgTable.PopulationDetails.TimeToPopulate;
                        totalInsertedRows = AddRemainingDefaultRowsWithTimeout(connection, sdgTable, time, totalInsertedRows);
                    }                        
                    else
                    {
                        long rowsToInsert;

                        if (sdgTable.PopulationDetails.PopulationType == PopulationType.RowCount)
                            rowsToInsert = sdgTable.PopulationDetails.RowCount;
                        else if (sdgTable.PopulationDetails.PopulationType == PopulationType.Proportion)
                            rowsToInsert = (long)(generateAction.CountAction.Result * sdgTable.PopulationDetails.Proportion);
                        else if (sdgTable.PopulationDetails.PopulationType == PopulationType.MappedTableCount)
                        {
                            rowsToInsert = 0;

                            // The mapped source's rows are counted by reading through all of them.
                            using (var reader = sdgTable.TableDataSource.ExecuteReader(-1))
                                while (reader.Read())
                                    rowsToInsert++;
                        }
                        else
                            throw new ArgumentException("Unrecognized PopulationType");

                        totalInsertedRows = AddRemainingDefaultRowsWithCounter(connection, rowsToInsert, sdgTable, totalInsertedRows);
                    }
                    // The DEFAULT VALUES path has no reader to report a reason, so it always
                    // reports that the population details were satisfied, with no messages.
                    completionReason = new CompletionReason(TerminationEvent.SatisfiedPopulationDetails, new List<string>());
                }

                var newCheckConstraints = GetCheckConstraintStates(connection, sdgTable);

                // At this point, generation of the table has completed, so stop the stopwatch
                stopWatch.Stop();

                // Warnings are built lazily and are not computed until the report enumerates them.
                var warningMessages = GetCheckConstraintMessages(sdgTable, originalCheckConstraints, newCheckConstraints);

                generationReport.AddGenerationResult(new TableGenerationSuccessfulResult
                (
                    sdgTable, messages.ToArray(), rowsToGenerate, totalInsertedRows, ignoredRows, completionReason, startDateTime, stopWatch.Elapsed, warningMessages
                ));
            }
            catch (Exception e)
            {
                // The error entry carries whatever row count was captured before the failure,
                // which is 0 if nothing was recorded.
                stopWatch.Stop();
                s_Log.Error(e);
                generationReport.AddGenerationResult(new TableGenerationErrorResult(sdgTable, e, totalInsertedRows, startDateTime, stopWatch.Elapsed));
            }

            connection.InfoMessage -= infoMessageHandler;

            // Both outcomes are recorded in the report, so the runner continues with the next
            // action.
            return false;
        }

        /// <summary>
        /// Adds extra rows to the table, where only the default value is in the tables columns
        /// When the row or time limit has been reached, the extra rows are added
        /// <para>
        /// Example
        /// id (int), string (varchar)
        /// 1, 'foo'
        /// 2, 'bar'
        /// 3, [NULL]
        /// 4, [NULL]
        /// 
        /// Where the customer could remove columns, and the column contains a default value,
        /// the customer wouldn't expect there to be record of no columns, only the columns that have a 
        /// default value
        /// </para>
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="rowCount"></param>
        /// <param name="sdgTable"></param>
        /// <param name="expectedRowsInserted"></param>
        /// <returns></returns>
        private static long AddRemainingDefaultRowsWithCounter(SqlConnection connection, long rowCount, SDGTable sdgTable, long expectedRowsInserted)
        {
            // Server-side loop that runs one INSERT … DEFAULT VALUES per row; NOCOUNT suppresses a
            // message per row. A count of 0 or less inserts nothing.
            const string cmd = @"
SET NOCOUNT ON
DECLARE @RowCount BIGINT
SET @RowCount = {0}
WHILE(@RowCount > 0)
BEGIN
INSERT INTO {1} DEFAULT VALUES
SET @RowCount = @RowCount - 1
END
SET NOCOUNT OFF
";
            // Both the row count and the table name are formatted directly into the batch text.
            var rowsToInsert = string.Format(cmd, rowCount, sdgTable.FullyQualifiedName);

            using (var insertMax = new SqlCommand(rowsToInsert, connection))
            {
                insertMax.CommandTimeout = 0;
                // The incoming value is replaced by the requested count, which becomes the
                // reported number of inserted rows.
                expectedRowsInserted = rowCount;
                // we don't really care for how many rows were affected
                // we just assume if rowCount was specified then that's how many rows we aim to generate
                // and the table really only has 1 column (default) (in most cases)
                insertMax.ExecuteNonQuery();
            }

            return expectedRowsInserted;
        }

        /// <summary>
        /// The same as earlier, for time, TimeSpan
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="sdgTable"></param>
        /// <param name="timeSpan"></param>
        /// <param name="expectedRowsInserted"></param>
        /// <returns></returns>
        private static long AddRemainingDefaultRowsWithTimeout(SqlConnection connection, SDGTable sdgTable, TimeSpan timeSpan, long expectedRowsInserted)
        {
            // Inserts DEFAULT VALUES rows until the server clock passes the end time, then returns
            // the number of inserts as a single bigint value.
            const string cmd = @"
SET NOCOUNT ON
DECLARE @EndTime DATETIME
DECLARE @ExpectedRowsInserted BIGINT
SET @EndTime = DATEADD(millisecond, {0},
               DATEADD(second, {1},
               DATEADD(minute, {2},
               DATEADD(hour, {3},
               DATEADD(day, {4},
               GETDATE())))))
SET @ExpectedRowsInserted = 0
WHILE(GETDATE() <= @EndTime)
BEGIN
INSERT INTO {5} DEFAULT VALUES
SELECT @ExpectedRowsInserted = @ExpectedRowsInserted + 1
END
SELECT @ExpectedRowsInserted
SET NOCOUNT OFF
";

            // The TimeSpan is split into its components for DATEADD. Example: 1 day 2:30:15.500
            // gives 500 ms, 15 s, 30 min, 2 h and 1 day.
            var rowsToInsert = string.Format(cmd, timeSpan.Milliseconds, timeSpan.Seconds, timeSpan.Minutes, timeSpan.Hours, timeSpan.Days, sdgTable.FullyQualifiedName);

            using (var insertMax = new SqlCommand(rowsToInsert, connection))
            {
                insertMax.CommandTimeout = 0;

                using (var reader = insertMax.ExecuteReader())
                {
                    reader.Read();
                    // Reads the final SELECT of the counter, which is bigint and therefore read as
                    // Int64.
                    expectedRowsInserted = reader.GetInt64(0);
                }
            }

            return expectedRowsInserted;
        }

        /// <summary>
        /// Builds preview data for a table and attaches it to the table, showing progress in steps:
        /// 0 at start, 10 before loading mapped data, and then 10 or 90 while generators run,
        /// depending on whether mapped data was loaded.
        /// </summary>
        public static void CreatePreviewTable(SDGTable sdgTable, int rowCount,
            CancellableController cancellableController, ConnectionProperties connectionProperties)
        {
            int progressPercentage = 0;
            cancellableController.ShowStatus(sdgTable, new StatusEventArgs(ProgressDialogMessages.CTPCreatePreviewCache, progressPercentage));
            progressPercentage = 10;

            var previewTable = new PreviewTable(sdgTable, rowCount, connectionProperties);

            if (sdgTable.SDGTableType == SDGTableType.Mapped)
            {
                cancellableController.ShowStatus(sdgTable, new StatusEventArgs(ProgressDialogMessages.CTPLoadingMappedData, progressPercentage));
                progressPercentage = 90;

                // Only mapped tables load their source data into the preview before the generators
                // run.
                previewTable.CacheTableSource();
            }

            cancellableController.ShowStatus(sdgTable, new StatusEventArgs(ProgressDialogMessages.CTPRunningGenerators, progressPercentage));
            previewTable.Refresh();

            // The preview is attached only after Refresh returns, so an exception from Refresh
            // leaves the table's previous preview in place.
            sdgTable.PreviewTable = previewTable;
        }
    }
}
