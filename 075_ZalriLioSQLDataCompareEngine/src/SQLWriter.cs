/*
 * Generates the T-SQL script that makes one compared database match the other's data.
 * WriteHeaderSql opens the script with an optional comment header, a backup, SET options, provider
 * pre-SQL, a DDL trigger disable and BEGIN TRANSACTION. WriteTrailerSql mirrors it with COMMIT,
 * DDL trigger re-enables, identity reseeds, post-SQL and a post-backup step. DisableConstraints
 * and ReenableConstraints wrap the data changes, and the flag returned by the first must be passed
 * to the second. Between them, WriteAddSql, WriteUpdateSql and WriteDeleteSql turn result-store
 * rows into INSERT, UPDATE and DELETE statements, with literals built by AddValueToString and
 * SqlValue. When runOnTwo is true, database 2 is the target and values are read from side 1 of
 * each row; otherwise the roles are reversed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;
using IndexField = ZalriLio.DalbeBex.Engine.Model.IndexField;
using RowType = ZalriLio.SQLDataCompare.Engine.ResultsStore.Row.RowType;
using ScriptableDatabaseObjectWithExtendedProperties = ZalriLio.DalbeBex.Engine.SchemaObject;
using WarningSeverity = ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity;
using SQLVersion = ZalriLio.Shared.SQL.Server.SQLVersion;
using XmlIndex = ZalriLio.DalbeBex.Engine.Model.XmlIndexes.XmlIndex;


namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// Provides methods for generating SQL from syncrhonization summaries.
    /// </summary>
    internal static class SqlWriter
    {
        private static bool CanUpdate(IndexField f)
        {
            return CanUpdate(f.Field);
        }

        private static bool CanUpdate(IField f)
        {
            // Marks the columns whose values a script may write: it excludes computed columns,
            // column sets, timestamp columns and system-versioning period columns (GENERATED
            // ALWAYS AS ROW START/END). Columns that fail this test are left out of every INSERT
            // column list and every UPDATE SET list. WriteUpdateSql skips a table with only a
            // warning when none of its differing columns pass.
            return (!f.Computed && !f.ColumnSet && f.SqlType != DalbeBex.Engine.SqlType.Timestamp
                && f.GeneratedAlwaysType != GeneratedAlwaysType.AsRowStart
                && f.GeneratedAlwaysType != GeneratedAlwaysType.AsRowEnd);
        }

        private static bool UseTransactions(IWriter writer)
        {
            bool dontUseTransactions = (writer.Options.SqlOptions & (SqlOptions.UseTransactions)) == 0;
            return !dontUseTransactions;
        }

        private static bool OutputComments(IWriter writer)
        {
            bool dontOutputComments = (writer.Options.SqlOptions & SqlOptions.OutputComments) == 0;
            return !dontOutputComments;
        }

        private static bool OutputCommentHeader(IWriter writer)
        {
            return (writer.Options.SqlOptions & SqlOptions.OutputCommentHeader) != 0;
        }

        private static bool DisableDDLTriggers(IWriter writer)
        {
            return (writer.Options.SqlOptions & SqlOptions.DDLTriggerDisable) != 0;
        }

        private static bool ReseedIdentities(IWriter writer)
        {
            bool reseedIdentities = (writer.Options.SqlOptions & SqlOptions.ReseedIdentity) != 0;
            return reseedIdentities;
        }

        private static bool ForceBinaryCollation(IWriter writer)
        {
            bool forceBinaryCollation = (writer.Options.ComparisonOptions & ComparisonOptions.ForceBinaryCollation) != 0;
            return forceBinaryCollation;
        }

        private static bool RoundDoubles(IWriter writer)
        {
            bool roundDoubles = (writer.Options.ComparisonOptions & ComparisonOptions.None) == 0;
            return roundDoubles;
        }

        private static bool ShouldDropConstraintsAndIndexes(IWriter writer)
        {
            bool writeDrop = (writer.Options.SqlOptions & SqlOptions.DropConstraintsAndIndexes) != 0;
            return writeDrop;
        }

        private static bool ShouldDisableForeignKeys(IWriter writer)
        {
            bool writeDisable = (writer.Options.SqlOptions & SqlOptions.DisableKeys) != 0;
            return writeDisable;
        }

        private static bool DisableDmlTriggers(IWriter writer)
        {
            return (writer.Options.SqlOptions & SqlOptions.DisableTriggers) != 0;
        }

        private static bool SkipIntegrityChecks(IWriter writer)
        {
            var skipIntegrityChecks = (writer.Options.SqlOptions & SqlOptions.None) != 0;
            return skipIntegrityChecks;
        }

        /// <summary>
        /// Closes the script that WriteHeaderSql opened. The COMMIT comes first, so trigger
        /// re-enables, reseeds and post-SQL run outside the transaction. Those three steps are
        /// written only when allTables is true, matching the header, which disables DDL triggers
        /// only in that case. The backup post-step is written whatever allTables is.
        /// </summary>
        internal static void WriteTrailerSql(IWriter writer, TableDifferences tables, ComparisonSession session,
            bool runOnTwo, bool allTables, ZalriLio.DalbeBex.Engine.BackupOptions backupOptions)
        {
            bool writeComments = OutputComments(writer);

            if (UseTransactions(writer))
            {
                writer.AddSQL("");
                // Pairs with the BEGIN TRANSACTION that WriteHeaderSql writes under the same
                // UseTransactions option. The two statements stay balanced only if the writer's
                // options do not change between the header call and the trailer call.
                writer.AddSQL("COMMIT TRANSACTION");
                writer.AddBatchMarker();
            }

            // Only output after tables are output
            if (allTables)
            {
                // runDb is the database the script modifies: database 2 when runOnTwo is true,
                // otherwise database 1. Its DDL trigger list is the same list the header checked
                // before writing DISABLE TRIGGER ALL.
                IDatabase runDb = (runOnTwo ? session.Database2 : session.Database1);

                #region Re-add DDl triggers

                if (DisableDDLTriggers(writer))
                {
                    foreach (DdlTrigger preTrigger in runDb.DdlTriggers)
                    {
                        // Only triggers that are enabled in the target's schema are switched back
                        // on. A trigger that was already disabled before the script ran stays
                        // disabled, even though the header's DISABLE TRIGGER ALL covered it too.
                        if (!preTrigger.IsDisabled)
                        {
                            writer.AddMessage(new Message("enableddltrigger", null, preTrigger, WarningSeverity.Info,
                                "Enable DDL trigger {0}", preTrigger.FullyQualifiedName));

                            // AddSqlComment prints writer.LastMessage, so it has to come straight
                            // after AddMessage. Otherwise the PRINT would repeat an earlier
                            // message's text.
                            AddSqlComment(writer, writeComments);
                            writer.AddBatchMarker(false);

                            // The ENABLE TRIGGER statement is placed between two batch markers, so
                            // it forms a batch of its own.
                            writer.AddSQL(
                                string.Format(CultureInfo.InvariantCulture, "ENABLE TRIGGER {0} ON DATABASE",
                                    preTrigger.FullyQualifiedName), true);
                            writer.AddBatchMarker();
                        }
                    }
                }
                #endregion

                #region Reseed identity columns

                if (ReseedIdentities(writer))
                {
                    foreach (TableDifference diff in tables)
                    {
                        // Look up the data in the target database, since both schemas match.
                        ViewTableSuperClass targetTable = diff.TargetTable(runOnTwo);
                        foreach (IField field in targetTable.Fields)
                        {
                            // Reseeding looks only at identity columns of the target table. The
                            // matching source column is found through the field mapping, reading
                            // from the opposite side to the target.
                            if (field.Identity)
                            {
                                IField sourceField = null;
                                if (runOnTwo)
                                {
                                    // When database 2 is the target, the mapping is looked up by
                                    // its side-two name and Obj1 supplies the source column; when
                                    // database 1 is the target, the roles swap. A column with no
                                    // counterpart leaves sourceField null, and no reseed is
                                    // written for it.
                                    FieldMapping fieldMapping = diff.TableMapping.FieldMappings.FromTwo(field.Name);
                                    if (fieldMapping?.Obj1 != null)
                                    {
                                        sourceField = fieldMapping.Obj1.Field;
                                    }
                                }
                                else
                                {
                                    FieldMapping fieldMapping = diff.TableMapping.FieldMappings.FromOne(field.Name);
                                    if (fieldMapping?.Obj2 != null)
                                    {
                                        sourceField = fieldMapping.Obj2.Field;
                                    }
                                }
                                // A reseed is written only if the source column is also an
                                // identity, its current identity value differs from the target's,
                                // and its increment is not zero. Example: source current 100 and
                                // target current 120 pass this test; equal values skip the column.
                                if (sourceField != null && sourceField.Identity && sourceField.IdentityCurrent != field.IdentityCurrent && sourceField.IdentityIncrement != 0)
                                {
                                    writer.AddMessage(new Message("reseedidentity", null, targetTable, WarningSeverity.Info, "Reseed identity on {0}", targetTable.FullyQualifiedName));
                                    AddSqlComment(writer, writeComments);
                                    // The first CHECKIDENT sets the target's current identity to
                                    // the source's value. The second, with no value, lets SQL
                                    // Server raise it to the column's highest stored value if that
                                    // is larger. Example: reseed to 100 while the table holds a
                                    // row with 110, and the second call moves it to 110.
                                    writer.AddSQL(
                                        string.Format(CultureInfo.InvariantCulture, "DBCC CHECKIDENT(N'{0}', RESEED, {1})",
                                            targetTable.FullyQualifiedName, sourceField.IdentityCurrent));
                                    writer.AddSQL(
                                        string.Format(CultureInfo.InvariantCulture, "DBCC CHECKIDENT(N'{0}', RESEED)",
                                            targetTable.FullyQualifiedName), true);
                                }
                            }
                        }
                    }
                    // One batch marker closes the whole reseed group. It is written even when no
                    // table needed a reseed.
                    writer.AddBatchMarker();
                }
                #endregion

                #region Add any post SQL provider SQL
                // Caller-supplied post-SQL runs after the reseeds, and only in the allTables case,
                // matching where ProcessSqlList places the pre-SQL in the header.
                ProcessSqlList(writer, writer.PostSQL);
                #endregion
            }

            if (backupOptions.BackupEnabled)
            {
                var backupCommandGenerator = new BackupCommandGenerator(backupOptions);
                writer.AddSQL(backupCommandGenerator.GetPostSQL());
            }
        }

        /// <summary>
        /// Writes everything that precedes the data statements: the optional descriptive comment,
        /// the backup command, session SET options, and BEGIN TRANSACTION last. With allTables
        /// true, it also writes the full option set, pre-SQL and the database-wide DDL trigger
        /// disable. The isolation level and transaction statements depend on the UseTransactions
        /// option, which WriteTrailerSql reads again to write the matching COMMIT.
        /// </summary>
        internal static void WriteHeaderSql(IWriter writer, ComparisonSession session, bool runOnTwo, bool allTables,
            ZalriLio.DalbeBex.Engine.BackupOptions backupOptions)
        {
            bool writeComments = OutputComments(writer);
            
            #region Normal header header material
            IDatabase runDb = (runOnTwo ? session.Database2 : session.Database1);
            IDatabase otherDb = (runOnTwo ? session.Database1 : session.Database2);
            DatabaseName runDbName = otherDb?.GetMetadata<DatabaseName>();
            ServerName runServerName = otherDb?.GetMetadata<ServerName>();
            DatabaseName otherDbName = runDb?.GetMetadata<DatabaseName>();
            ServerName otherServerName = runDb?.GetMetadata<ServerName>();

            // The comment header is written only when the option is on and both database names are
            // known. A missing server name simply drops the "server." prefix.
            if (OutputCommentHeader(writer) && otherDbName != null && runDbName != null)
            {
                // Builds "server.database", or just "database" when the server name is null or
                // empty. Example: server S1 and database D give "S1.D".
                string runOnFullName = string.Empty;
                if (!string.IsNullOrEmpty(runServerName?.Name))
                {
                    runOnFullName += runServerName.Name;
                    runOnFullName += ".";
                }
                runOnFullName += runDbName.Name;
                string otherFullName = string.Empty;
                if (!string.IsNullOrEmpty(otherServerName?.Name))
                {
                    otherFullName += otherServerName.Name;
                    otherFullName += ".";
                }
                otherFullName += otherDbName.Name;

                string commentFormat = @"/*
Run this script on:

{0}    -  This database will be modified

to synchronize it with:

{1}

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/
		";
                // Picks the wording from where each side was loaded. If both sides, or only the
                // target, come from a scripts folder, the text speaks of a database with the same
                // schema as that folder. If only the source is a folder, the text says the folder
                // is not modified. Otherwise the default wording is kept.
                if (runDb.DatabaseSource == DatabaseSource.ScriptFolder && otherDb.DatabaseSource == DatabaseSource.ScriptFolder)
                {
                    commentFormat = @"/*
Run this script on a database with the same schema as:

{0} – the database with this schema will be modified

to synchronize its data with:

{1} – this scripts folder will not be modified

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/
		";
                }
                else if (runDb.DatabaseSource == DatabaseSource.ScriptFolder)
                {
                    commentFormat = @"/*
Run this script on a database with the same schema as:

{0} – the database with this schema will be modified

to synchronize its data with:

{1} – this database will not be modified

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/
			";
                }
                else if (otherDb.DatabaseSource == DatabaseSource.ScriptFolder)
                {
                    commentFormat = @"/*
Run this script on:

{0} – this database will be modified

to synchronize its data with:

{1} – this scripts folder will not be modified

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/
		";
                }

                // Placeholder {2} is filled with the product information from the session options,
                // and {3} with the local time. DateTime.Now is formatted with the current culture.
                writer.AddSQLComment(string.Format(commentFormat, otherFullName, runOnFullName, session.Options.ProductInfo, DateTime.Now));
            }
            #endregion

            #region Back up database if required
            if (backupOptions.BackupEnabled)
            {
                var backupCommandGenerator = new BackupCommandGenerator(backupOptions);
                // The backup statement is written before any SET option or transaction, so it runs
                // ahead of all data changes and outside the transaction.
                writer.AddSQL(backupCommandGenerator.GetBackupSQL());
            }
            #endregion

            // add a couple of blank rows to separate things out a bit
            writer.AddSQL("");

            bool useTransactions = UseTransactions(writer);

            // A partial run (allTables false) gets only XACT_ABORT and ARITHABORT. The full option
            // set, pre-SQL and the DDL trigger disable are written only for a full run.
            if (!allTables)
            {
                writer.AddSQL("SET XACT_ABORT ON", true);
                writer.AddSQL("SET ARITHABORT ON", true);
            }
            else
            {
                writer.AddSQL("SET NUMERIC_ROUNDABORT OFF", true);

                // Fixes the session options that affect how literals and expressions are
                // evaluated, and sets NOCOUNT ON. DATEFORMAT YMD matches the year-month-day order
                // that SqlValue uses for DateTime literals.
                writer.AddSQL(
                    "SET ANSI_PADDING, ANSI_WARNINGS, CONCAT_NULL_YIELDS_NULL, ARITHABORT, QUOTED_IDENTIFIER, ANSI_NULLS, NOCOUNT ON",
                    true);

                writer.AddSQL("SET DATEFORMAT YMD", true);

                // With XACT_ABORT ON, a run-time error rolls back the whole open transaction
                // instead of letting later statements run against partly changed data.
                writer.AddSQL("SET XACT_ABORT ON", true);

                if (useTransactions)
                {
                    // SERIALIZABLE is chosen only together with transactions. TableHintIfNeeded
                    // adds a SNAPSHOT hint for memory-optimized tables under the same option.
                    writer.AddSQL("SET TRANSACTION ISOLATION LEVEL SERIALIZABLE", true);
                }

                #region Add any pre SQL provider SQL
                // Provider pre-SQL runs after the SET options and before BEGIN TRANSACTION, so it
                // is not part of the data transaction.
                ProcessSqlList(writer, writer.PreSQL);
                #endregion

                #region Disable DDL triggers

                if (DisableDDLTriggers(writer))
                {
                    // Scans for at least one enabled DDL trigger, so DISABLE TRIGGER ALL is
                    // written only when it would change something. The trailer then re-enables
                    // only those triggers that were enabled.
                    bool containsEnabledDdlTrigger = false;
                    foreach (DdlTrigger preTrigger in runDb.DdlTriggers)
                    {
                        if (!preTrigger.IsDisabled)
                        {
                            containsEnabledDdlTrigger = true;
                            break;
                        }
                    }

                    if (containsEnabledDdlTrigger)
                    {
                        writer.AddMessage(new Message("disableddltriggers", null, null, WarningSeverity.Info,
                            "Disable all DDL triggers for database"));

                        AddSqlComment(writer, writeComments);
                        writer.AddBatchMarker(false);
                        writer.AddSQL("DISABLE TRIGGER ALL ON DATABASE", true);
                    }
                }
                #endregion
            }

            // BEGIN TRANSACTION comes last in the header. Everything before it runs outside the
            // transaction that the trailer commits.
            if (useTransactions)
            {
                writer.AddSQL("");
                writer.AddSQL("BEGIN TRANSACTION");
            }
        }

        /// <summary>
        /// Writes each external SQL entry in list order: its message if it has one, then its SQL
        /// text, then a batch marker if the entry asks for one.
        /// </summary>
        private static void ProcessSqlList(IWriter writer, IEnumerable<ExternalSQL> sqlList)
        {
            foreach (ExternalSQL sql in sqlList)
            {
                if (sql.Message != null)
                {
                    writer.AddMessage(sql.Message);
                }
                writer.AddSQL(sql.SQL);
                if (sql.AddBatchMarker)
                {
                    writer.AddBatchMarker(false);
                }
            }
        }

        /// <summary>
        /// Writes the per-table heading for an UPDATE group. With no row selection and every
        /// differing column updatable, it adds a counted Message (rs.RowCount rows) and echoes it
        /// as a PRINT. Otherwise, when comments are on, it writes only an uncounted PRINT, and
        /// WriteUpdateSql adds the counted message afterwards. Non-unique keys raise the severity
        /// to Warning.
        /// </summary>
        private static void WriteUpdateMessages(IWriter writer, bool mustDeleteAndReInsert, IDatabaseObject target,
            bool allUpdateableFields, Reader rs, bool showComments, bool repeatedKeys, SelectionDelegate select, bool isEdgeTableUpdate)
        {

            int rowCount = rs.RowCount;
            if (select == null & allUpdateableFields)
            {
                string text = TextForUpdateMessage(mustDeleteAndReInsert, repeatedKeys, rowCount, isEdgeTableUpdate);

                Message msg = new Message("updaterow", "Update row", target,
                    repeatedKeys ? WarningSeverity.Warning : WarningSeverity.Info, text,
                    rowCount, target.FullyQualifiedName);
                writer.AddMessage(msg);
                AddSqlComment(writer, showComments);
            }
            else if (showComments)
            {
                string format;

                if (repeatedKeys)
                {
                    if (mustDeleteAndReInsert)
                    {
                        format = rowCount == 1
                            ? "\r\nPRINT(N'Delete and re-insert row in {0} due to identity row modification with non-unique comparison key')"
                            : "\r\nPRINT(N'Delete and re-insert rows in {0} due to identity row modification with non-unique comparison key')";
                    }
                    else
                    {
                        format = rowCount == 1
                            ? "\r\nPRINT(N'Update row in {0} with non-unique comparison key')"
                            : "\r\nPRINT(N'Update rows in {0} with non-unique comparison key')";
                    }
                }
                else
                {
                    if (mustDeleteAndReInsert)
                    {
                        format = rowCount == 1
                            ? "\r\nPRINT(N'Delete and re-insert row in {0} due to identity row modification')"
                            : "\r\nPRINT(N'Delete and re-insert rows in {0} due to identity row modification')";
                    }
                    else
                    {
                        format = rowCount == 1 
                            ? "\r\nPRINT(N'Update row in {0}')"
                            : "\r\nPRINT(N'Update rows in {0}')";
                    }
                }
                // The table name goes inside an N'...' literal, so EscapeForQuote is applied
                // before it is formatted in.
                writer.AddSQLComment(string.Format(format, SQLProviderUtils.EscapeForQuote(target.FullyQualifiedName)));
            }
        }

        /// <summary>
        /// Returns a format string with {0} for the row count and {1} for the table name. The
        /// checks run in a fixed order: repeated keys, then the edge-table case, then
        /// delete-and-reinsert, then a plain update; only rowCount 1 selects the singular wording.
        /// Example: repeatedKeys false, mustDeleteAndReInsert true, isEdgeTableUpdate false and
        /// rowCount 3 give "Delete and re-insert {0} rows in {1} due to identity row modification".
        /// </summary>
        private static string TextForUpdateMessage(bool mustDeleteAndReInsert, bool repeatedKeys, int rowCount, bool isEdgeTableUpdate)
        {
            var singleRow = rowCount == 1;

            if (repeatedKeys)
            {
                if (isEdgeTableUpdate)
                {
                    return singleRow
                        ? "Delete and re-insert {0} row in {1} due to table being a SQL Graph EDGE table with non-unique comparison key"
                        : "Delete and re-insert {0} rows in {1} due to table being a SQL Graph EDGE table with non-unique comparison key";
                }

                if (mustDeleteAndReInsert)
                {
                    return singleRow
                        ? "Delete and re-insert {0} row in {1} due to identity row modification with non-unique comparison key"
                        : "Delete and re-insert {0} rows in {1} due to identity row modification with non-unique comparison key";
                }

                return singleRow ? "Update {0} row in {1} with non-unique comparison key" : "Update {0} rows in {1} with non-unique comparison key";
            }

            if (mustDeleteAndReInsert)
            {
                if (isEdgeTableUpdate)
                {
                    return singleRow
                        ? "Delete and re-insert {0} row in {1} due to table being a SQL Graph EDGE table"
                        : "Delete and re-insert {0} rows in {1} due to table being a SQL Graph EDGE table";
                }

                return singleRow ? "Delete and re-insert {0} row in {1} due to identity row modification" : "Delete and re-insert {0} rows in {1} due to identity row modification";
            }

            return singleRow ? "Update {0} row in {1}" : "Update {0} rows in {1}";
        }

        /// <summary>
        /// Turns one table's differing rows into SQL. The steps run in this order: find changed
        /// identity columns and check updatability; build the WHERE pieces; delete rows that have
        /// to be re-inserted; UPDATE the remaining rows; re-insert the deleted rows; reset
        /// ROWCOUNT; report. Returns at once on a null writer or reader, or when there are no rows.
        /// </summary>
        internal static void WriteUpdateSql(IWriter writer, TableDifference summary, Reader rs,
            RowType resultsStoreType, bool runOnTwo, ProgressPercentageTracker progress,
            SelectionDelegate select, bool showComments)
        {
            if (writer == null || rs == null || rs.RowCount == 0)
            {
                return;
            }

            bool forceBinaryString = ForceBinaryCollation(writer);
            bool roundDoubles = RoundDoubles(writer);
            FieldPair identityFieldPair = null;
            // SQL Graph edge tables always start in delete-and-reinsert mode.
            // ThisRowNeedsDeletingAndReinserting returns true for every row of such a table.
            bool mustDeleteAndReInsert = (summary.TargetTable(runOnTwo) as Table)?.IsEdge ?? false;

            bool allUpdateableFields = true;
            bool writtenComment = false;

            // Only non-key columns are examined. A differing identity column forces
            // delete-and-reinsert, because SQL Server cannot UPDATE an identity column. The last
            // such column found becomes identityFieldPair.
            foreach (FieldPair fieldPair in rs.Fields)
            {
                if (!fieldPair.Matching)
                {
                    if (fieldPair.Field(runOnTwo).Field.Identity)
                    {
                        identityFieldPair = fieldPair;
                        mustDeleteAndReInsert = true;
                    }

                    // Updatability is checked only for columns that actually have differing values
                    // in Different rows. allUpdateableFields turns false if any of those columns
                    // cannot be written.
                    if (summary.DifferencesSummary.DifferenceCount(RowType.Different, fieldPair) > 0)
                    {
                        IndexField indexField = fieldPair.Field(runOnTwo);
                        if (!CanUpdate(indexField))
                        {
                            allUpdateableFields = false;
                        }
                        else
                        {
                            writtenComment = true;
                        }
                    }
                }
            }

            ViewTableSuperClass target = summary.TargetTable(runOnTwo);
            string targetName = target.FullyQualifiedName;

            // When no differing column can be written, only an informational warning is issued,
            // and no SQL at all is written for the table.
            if (!writtenComment)
            {
                writer.AddWarning(new Message("allnonupdate", null, target, WarningSeverity.Info,
                    "Table {0} contains differences. However, these cannot be synchronized because no columns in the table can be updated.",
                    targetName));

                return;
            }

            // Repeated comparison keys on either side switch the table to ROWCOUNT-limited
            // statements and a WHERE clause that also covers the non-key columns.
            bool repeatedKeys = summary.DifferencesSummary.RepeatedKeys(runOnTwo)
                || summary.DifferencesSummary.RepeatedKeys(!runOnTwo);

            // The WHERE pieces are built once and shared by the DELETE and UPDATE steps.
            // PrepareWhereStrings throws when the first field is not a key column.
            IList<string> whereStrings = PrepareWhereStrings(writer, rs.Fields, rs.Where, target, runOnTwo,
                repeatedKeys);

            // May clear mustDeleteAndReInsert through ref when no selected row needed deleting. It
            // returns true when it has already written the heading and SET ROWCOUNT 1, so
            // WriteTheActualUpdates does not write them a second time.
            bool writeMessages = WriteUpdateDeleteSql(writer, targetName, rs, select, summary, resultsStoreType,
                identityFieldPair, runOnTwo, whereStrings, repeatedKeys,
                target, showComments, allUpdateableFields, ref mustDeleteAndReInsert);

            int actualRowCount = WriteTheActualUpdates(writer, summary, rs, resultsStoreType, runOnTwo, progress, select,
                showComments, targetName, target, forceBinaryString, writeMessages, mustDeleteAndReInsert,
                allUpdateableFields, repeatedKeys, identityFieldPair, roundDoubles, whereStrings);

            if (mustDeleteAndReInsert)
            {
                // In delete-and-reinsert mode, the count reported below becomes the number of
                // re-inserted rows, which replaces the UPDATE count returned above.
                actualRowCount = WriteUpdateSqlInsert(writer, targetName, rs, runOnTwo, select, summary,
                    resultsStoreType, identityFieldPair);
            }

            if (repeatedKeys)
            {
                // Undoes the SET ROWCOUNT 1 written before the first statement, so later
                // statements in the script are not limited to one row.
                writer.AddSQL("SET ROWCOUNT 0");
            }

            // don't add a comment if task has been cancelled
            if (actualRowCount <= 0 || (select == null & allUpdateableFields)) return;

            // Reached only when a selection was used or some differing column was not updatable.
            // In the other case WriteUpdateMessages has already written the counted message with
            // rs.RowCount.
            string text = TextForUpdateMessage(mustDeleteAndReInsert, repeatedKeys, actualRowCount, identityFieldPair == null);

            writer.AddMessage(new Message("updaterow", "Update row", target,
                repeatedKeys ? WarningSeverity.Warning : WarningSeverity.Info, text,
                actualRowCount, targetName));

            // With more than one candidate row, a PRINT reports how many were actually written.
            // Example: 3 of 5 rows selected gives "Operation applied to 3 rows out of 5 rows".
            if (rs.RowCount > 1 && showComments)
            {
                writer.AddSQLComment($"PRINT(N'Operation applied to {actualRowCount} rows out of {rs.RowCount}')");
            }
        }

        /// <summary>
        /// Writes one UPDATE per selected row that has at least one changed, writable column, and
        /// returns how many UPDATEs it wrote. Rows handled by delete-and-reinsert are skipped. Each
        /// statement compares column by column, because a table-wide difference count cannot show
        /// which columns differ in a given row.
        /// </summary>
        private static int WriteTheActualUpdates(IWriter writer, TableDifference summary, Reader rs,
            RowType resultsStoreType, bool runOnTwo, ProgressPercentageTracker progress, SelectionDelegate select,
            bool showComments, string targetName, ViewTableSuperClass target, bool forceBinaryString,
            bool writtenCommentHeader, bool mustDeleteAndReInsert, bool allUpdateableFields, bool repeatedKeys,
            FieldPair identityFieldPair, bool roundDoubles, IList<string> whereStrings)
        {
            StringBuilder values = new StringBuilder(4096);
            string tableHint = TableHintIfNeeded(writer, summary, runOnTwo);
            // The statement prefix is fixed for the whole table, for example "UPDATE [dbo].[T] SET
            // ". TableHintIfNeeded adds " WITH ( SNAPSHOT)" after the name when it applies.
            string preUpdateSql = $"UPDATE {targetName}{tableHint} SET ";
            FieldPairs updateableFieldPairList = new FieldPairs();
            bool noMissingRows;

            // noMissingRows is true when the target lacks no source rows: RowType.In1 rows when
            // database 2 is the target, In2 rows otherwise. Type-mapping warnings are raised here
            // only in that case. WriteAddSql raises them for every column whenever it has rows to
            // add.
            if (runOnTwo)
            {
                noMissingRows = summary.DifferencesSummary.DifferenceCount(RowType.In1) == 0;
            }
            else
            {
                noMissingRows = summary.DifferencesSummary.DifferenceCount(RowType.In2) == 0;
            }

            foreach (FieldPair fieldPair in rs.Fields)
            {
                // Candidate SET columns are non-key columns with any recorded difference that also
                // pass CanUpdate. The list is built once and reused for every row.
                if (!fieldPair.Matching && (summary.DifferencesSummary.DifferenceCount(fieldPair) > 0))
                {
                    IndexField f = fieldPair.Field(runOnTwo);
                    if (CanUpdate(f))
                    {
                        updateableFieldPairList.Add(fieldPair);
                        if (noMissingRows)
                        {
                            GenerateTypeMappingWarnings(writer, runOnTwo, fieldPair, target, targetName,
                                forceBinaryString);
                        }
                    }
                }
            }

            int actualRowCount = 0;

            foreach (Row r in rs)
            {
                // Cancellation is checked before each row and ends generation with
                // OperationCanceledException. The progress tracker advances for every row, whether
                // or not the row is selected.
                if (writer.Cancel)
                {
                    throw new OperationCanceledException();
                }
                progress.Increment();

                // With a selection delegate, a row is written only if the delegate accepts its
                // SynchronizationRecord, made from the table name, row type and bookmark.
                if ((select == null)
                    || select(new SynchronizationRecord(summary.Name, resultsStoreType, r.Bookmark)))
                {
                    // The heading and SET ROWCOUNT 1 are written before the first selected row,
                    // unless WriteUpdateDeleteSql has already written them. If no row is selected,
                    // no heading appears.
                    if (!writtenCommentHeader)
                    {
                        WriteUpdateMessages(writer, mustDeleteAndReInsert, target, allUpdateableFields, rs, showComments,
                            repeatedKeys, select, identityFieldPair == null);

                        if (repeatedKeys)
                        {
                            writer.AddSQL("SET ROWCOUNT 1");
                        }
                        writtenCommentHeader = true;
                    }
                    values.Length = 0;

                    bool skipThisRow = false;
                    // In delete-and-reinsert mode, a row that needs it was already deleted and
                    // will be inserted again by WriteUpdateSqlInsert, so it gets no UPDATE. Rows
                    // whose identity did not change are still updated in place.
                    if (mustDeleteAndReInsert)
                    {
                        if (ThisRowNeedsDeletingAndReinserting(identityFieldPair, r, summary, runOnTwo))
                        {
                            skipThisRow = true;
                        }
                    }
                    if (!skipThisRow)
                    {
                        bool firstPair = true;
                        foreach (FieldPair fieldPair in updateableFieldPairList)
                        {
                            // Both sides' values are read for each candidate column. Two nulls
                            // count as equal, and exactly one null counts as a difference.
                            object val1 = r.Values[fieldPair.OrdinalInResults1];
                            object val2 = r.Values[fieldPair.OrdinalInResults2];

                            bool diff = false;
                            bool gotResult = false;

                            if (val1 == null)
                            {
                                if (val2 != null)
                                {
                                    diff = true;
                                }
                                gotResult = true;
                            }
                            else if (val2 == null)
                            {
                                diff = true;
                                gotResult = true;
                            }

                            if (!gotResult)
                            {
                                // Non-null values are cast to IComparable. Values of different
                                // runtime types count as different without further comparison.
                                // Same-type values go to CompareConcreteValues, which applies the
                                // binary-collation and double-rounding settings.
                                IComparable one = (IComparable)val1;
                                IComparable two = (IComparable)val2;

                                if (two.GetType() != one.GetType())
                                {
                                    diff = true;
                                }
                                else if (Compare.CompareConcreteValues(one, two, fieldPair, forceBinaryString, roundDoubles) != 0)
                                {
                                    diff = true;
                                }
                            }

                            if (diff)
                            {
                                if (!firstPair)
                                {
                                    values.Append(", ");
                                }
                                else
                                {
                                    firstPair = false;
                                }
                                // The value written comes from the source side: ordinal 1 when
                                // database 2 is the target, ordinal 2 otherwise. The column name
                                // comes from the target side.
                                int pos = runOnTwo ? fieldPair.OrdinalInResults1 : fieldPair.OrdinalInResults2;
                                values.Append(fieldPair.EscapedFieldName(runOnTwo) + "=");
                                AddValueToString(writer, values, r.Values[pos], fieldPair, runOnTwo);
                            }
                        }

                        // A row whose candidate columns all compare equal writes no statement and
                        // is not counted. Example: columns A and B where only B differs give
                        // "UPDATE [t] SET [B]=5 WHERE ...", with the WHERE clause from
                        // WhereClauseWriter.
                        if (values.Length > 0)
                        {
                            string bigString = preUpdateSql + values + " WHERE " + WhereClauseWriter.WhereClause(writer, rs.Fields, r, runOnTwo, whereStrings, repeatedKeys, target);
                            writer.AddSQL(bigString);
                            actualRowCount++;
                        }
                    }
                    // EndStatement is called for every selected row, including skipped or
                    // unchanged rows that wrote no SQL.
                    writer.EndStatement();
                }
            }
            return actualRowCount;
        }

        /// <summary>
        /// Compares the two column definitions from source to target (fA to fB when database 2 is
        /// the target, the reverse otherwise). It adds one warning for each problem flag set in the
        /// result. The collation warning is left out when binary collation is forced. WriteAddSql
        /// always passes false here, so its collation warnings are never left out.
        /// </summary>
        private static void GenerateTypeMappingWarnings(IWriterBase writer, bool runOnTwo,
            FieldPair fieldPair, IDatabaseObject target, string targetName, bool forcedBinaryCollation)
        {
            IndexField fA = fieldPair.Field1;
            IndexField fB = fieldPair.Field2;
            TypeMapping.TypeCheck cmp = runOnTwo
                ? TypeMapping.GetTypeComparison(fA, fB)
                : TypeMapping.GetTypeComparison(fB, fA);

            if (cmp != TypeMapping.TypeCheck.Comparable)
            {
                if ((cmp & TypeMapping.TypeCheck.CollationMisMatch) != 0)
                {
                    if (!forcedBinaryCollation)
                    {
                        #region collation warning
                        writer.AddWarning(new Message("collation", "Collation mismatch", target, WarningSeverity.Warning,
                            "Collations on the fields {0} and {1} on table {2} vary; results may be unpredictable -  consider using the Force Binary Collation option.",
                            fA.FullyQualifiedName, fB.FullyQualifiedName, targetName));
                        #endregion
                    }
                }

                if ((cmp & TypeMapping.TypeCheck.TruncateRight) != 0)
                {
                    #region truncate warning
                    writer.AddWarning(new Message("truncate", "Truncate", target, WarningSeverity.Warning,
                         "Character fields {0} and {1} on table {2} have different sizes; migrating the data may cause truncation.",
                         fA.FullyQualifiedName, fB.FullyQualifiedName, targetName));
                    #endregion
                }

                if ((cmp & TypeMapping.TypeCheck.RoundingRight) != 0)
                {
                    #region rounding warning
                    writer.AddWarning(new Message("rounding", "Rounding", target, WarningSeverity.Warning,
                         "Decimal or numeric fields {0} and {1} on table {2} have difference scales; migrating the data may cause rounding.",
                         fA.FullyQualifiedName, fB.FullyQualifiedName, targetName));
                    #endregion
                }

                if ((cmp & TypeMapping.TypeCheck.OverflowRight) != 0)
                {
                    #region overflow warning
                    writer.AddWarning(new Message("overflow", "Overflow", target, WarningSeverity.Warning,
                         "Decimal or numeric fields {0} and {1} on table {2} have different precisions; migrating the data may cause overflows.",
                         fA.FullyQualifiedName, fB.FullyQualifiedName, targetName));
                    #endregion
                }

                if ((cmp & TypeMapping.TypeCheck.XMLConversionRight) != 0)
                {
                    #region xml conversion warning
                    writer.AddWarning(new Message("xmlconversion", "XML conversion", target, WarningSeverity.Warning,
                         "A conversion to XML will occur when migrating from fields {0} to {1} on table {2}; if the data isn't valid XML this may cause errors.",
                         fA.FullyQualifiedName, fB.FullyQualifiedName, targetName));
                    #endregion
                }

                if ((cmp & TypeMapping.TypeCheck.XMLSchemaRight) != 0)
                {
                    #region xml schema warning
                    writer.AddWarning(new Message("xmlschema", "XML schema", target, WarningSeverity.Warning,
                         "The XML fields {0} and {1} on table {2} have XML schemas associated with them; if the migrating data is not valid against the schema of the other, errors will occur.",
                         fA.FullyQualifiedName, fB.FullyQualifiedName, targetName));
                    #endregion
                }
            }
        }

        /// <summary>
        /// The SNAPSHOT hint is added only for memory-optimized target tables, and only when the
        /// script uses transactions. That is the same option under which the header sets
        /// SERIALIZABLE isolation.
        /// </summary>
        private static string TableHintIfNeeded(IWriter writer, TableDifference summary, bool runOnTwo)
        {
            if (UseTransactions(writer) && IsMemoryOptimizedTable(summary, runOnTwo))
            {
                return " WITH ( SNAPSHOT)";
            }
            return "";
        }

        private static bool IsMemoryOptimizedTable(TableDifference summary, bool runOnTwo)
        {
            var target = summary.TargetTable(runOnTwo);
            return (target as Table)?.IsMemoryOptimized ?? false;
        }

        /// <summary>
        /// Reads the identity value from both sides of a row as long. SqlDecimal values are
        /// unwrapped to decimal first, because SqlDecimal does not implement IConvertible and
        /// Convert.ToInt64 would reject it.
        /// </summary>
        private static void GetIdentities(out long id1, out long id2, Row r, FieldPair fieldPair)
        {
            var val1 = r.Values[fieldPair.OrdinalInResults1];
            var val2 = r.Values[fieldPair.OrdinalInResults2];
            if (val1 is SqlDecimal)
            {
                // it's a shame we have to convert from decimal (esp when idenitity is bigint)
                id1 = Convert.ToInt64(((SqlDecimal)val1).Value, CultureInfo.InvariantCulture);
            }
            else
            {
                id1 = Convert.ToInt64(val1, CultureInfo.InvariantCulture);
            }
            if (val2 is SqlDecimal)
            {
                id2 = Convert.ToInt64(((SqlDecimal)val2).Value, CultureInfo.InvariantCulture);
            }
            else
            {
                id2 = Convert.ToInt64(val2, CultureInfo.InvariantCulture);
            }
        }

        #region WriteAddSql
        /// <summary>
        /// Write script rows as add operations
        /// </summary>
        /// <returns>true if any rows were written</returns>
        internal static bool WriteAddSql(IWriterBase writer, TableDifference summary, IReader rs,
            RowType resultsStoreType, bool runOnTwo, ProgressPercentageTracker progress,
            SelectionDelegate select, bool showComments)
        {
            // Returns false without writing anything for a null writer, a null reader or an empty
            // reader. Otherwise it writes one INSERT for each row that is accepted, and returns
            // whether any row was written.
            if (writer == null || rs == null || rs.RowCount == 0)
            {
                return false;
            }

            ViewTableSuperClass target = summary.TargetTable(runOnTwo);
            string targetName = target.FullyQualifiedName;
            bool repeatedKeys = summary.DifferencesSummary.RepeatedKeys(runOnTwo)
                || summary.DifferencesSummary.RepeatedKeys(!runOnTwo);

            #region Build INSERT INTO bit
            // Builds the shared INSERT prefix from the target's writable columns in field order.
            // The identity check and the type-mapping warnings cover every column, including
            // columns left out of the list. Example: "INSERT INTO [dbo].[T] ([Id], [Name]) VALUES
            // (".
            StringBuilder preInsertSql = new StringBuilder("INSERT INTO ");
            preInsertSql.Append(targetName);
            preInsertSql.Append(" (");

            bool firstPair = true;
            bool hasIdenities = false;
            foreach (FieldPair fieldPair in rs.Fields)
            {
                if (CanUpdate(fieldPair.Field(runOnTwo)))
                {
                    if (!firstPair)
                    {
                        preInsertSql.Append(", ");
                    }
                    else
                    {
                        firstPair = false;
                    }
                    preInsertSql.Append(fieldPair.EscapedFieldName(runOnTwo));
                }
                // Any identity column in the target turns hasIdenities true, which brackets the
                // rows with SET IDENTITY_INSERT ON and OFF so the source's identity values can be
                // inserted explicitly.
                if (fieldPair.Field(runOnTwo).Field.Identity)
                {
                    hasIdenities = true;
                }
                GenerateTypeMappingWarnings(writer, runOnTwo, fieldPair, target, targetName, false);
            }
            preInsertSql.Append(") VALUES (");
            #endregion

            firstPair = true;
            int actualRowCount = 0;
            foreach (Row r in rs)
            {
                progress.Increment();
                if (writer.Cancel)
                {
                    throw new OperationCanceledException();
                }

                // Rows of type Same skip the selection delegate and are always written. Other row
                // types need no delegate, or one that accepts the row.
                if ((resultsStoreType == RowType.Same)
                    || (select == null)
                    || select(new SynchronizationRecord(summary.Name, resultsStoreType, r.Bookmark)))
                {
                    // firstPair marks the first accepted row. The message or PRINT,
                    // IDENTITY_INSERT ON and ROWCOUNT 1 are written once, just before that row's
                    // INSERT. If no row is accepted, none of them is written, and the closing
                    // statements after the loop are skipped too.
                    if (firstPair)
                    {
                        // Without a selection, the message carries the full rs.RowCount. With a
                        // selection, only a PRINT is written here, and the counted message follows
                        // after the loop using the number of rows actually written.
                        if (select == null)
                        {
                            if (repeatedKeys)
                            {
                                writer.AddMessage(new Message("addrow", "Add row", target, WarningSeverity.Warning,
                                    rs.RowCount == 1
                                        ? "Add {0} row to {1} with non-unique comparison key"
                                        : "Add {0} rows to {1} with non-unique comparison key",
                                    rs.RowCount, targetName));
                            }
                            else
                            {
                                writer.AddMessage(new Message("addrow", null, target, WarningSeverity.Info,
                                    rs.RowCount == 1 ? "Add {0} row to {1}" : "Add {0} rows to {1}",
                                    rs.RowCount, targetName));
                            }
            AddSqlComment(writer, showComments);
                        }
                        else if (showComments)
                        {
                            if (repeatedKeys)
                            {
                                writer.AddSQLComment(
                                    string.Format(
                                        rs.RowCount == 1
                                            ? "\r\nPRINT(N'Add row to {0} with non-unique comparison key')"
                                            : "\r\nPRINT(N'Add rows to {0} with non-unique comparison key')",
                                        SQLProviderUtils.EscapeForQuote(targetName)));
                            }
                            else
                            {
                                string format = rs.RowCount == 1
                                    ? "\r\nPRINT(N'Add row to {0}')"
                                    : "\r\nPRINT(N'Add rows to {0}')";
                                writer.AddSQLComment(string.Format(format, SQLProviderUtils.EscapeForQuote(targetName)));
                            }
                        }

                        firstPair = false;
                        if (hasIdenities)
                        {
                            writer.AddSQL("SET IDENTITY_INSERT " + targetName + " ON");
                        }

                        if (repeatedKeys)
                        {
                            writer.AddSQL("SET ROWCOUNT 1");
                        }
                    }

                    ++actualRowCount;

                    // The row is passed to the writer's AddIndex, together with the fields and
                    // direction, before its INSERT statement is written.
                    writer.AddIndex(r, rs.Fields, runOnTwo);
                    WriteAddSqlForRow(writer, rs, runOnTwo, preInsertSql, r);
                    writer.EndStatement();
                }
            }

            // Closes only what was opened: IDENTITY_INSERT OFF and ROWCOUNT 0 are written only if
            // the first-row block ran.
            if (!firstPair)
            {
                if (hasIdenities)
                {
                    writer.AddSQL("SET IDENTITY_INSERT " + targetName + " OFF");
                }
                if (repeatedKeys)
                {
                    writer.AddSQL("SET ROWCOUNT 0");
                }
            }

            // don't add a comment if task has been cancelled
            if (actualRowCount > 0 && select != null)
            {
                if (repeatedKeys)
                {
                    writer.AddMessage(new Message("addrow", "Add row", target, WarningSeverity.Warning,
                        actualRowCount == 1
                            ? "Add {0} row to {1} with non-unique comparison key"
                            : "Add {0} rows to {1} with non-unique comparison key",
                        actualRowCount, targetName));
                }
                else
                {
                    writer.AddMessage(new Message("addrow", null, target, WarningSeverity.Info,
                        actualRowCount == 1 ? "Add {0} row to {1}" : "Add {0} rows to {1}",
                        actualRowCount, targetName));
                }

                if (rs.RowCount > 1 && showComments)
                {
                    writer.AddSQLComment(
                        string.Format("PRINT(N'Operation applied to {0} rows out of {1}')", actualRowCount, rs.RowCount));
                }
            }
            return actualRowCount > 0;
        }

        /// <summary>
        /// Turns the text of writer.LastMessage into a SQL string literal and writes it inside a
        /// PRINT. Every caller writes the matching Message just before this call.
        /// </summary>
        private static void AddSqlComment(IWriterBase writer, bool showComments)
        {
            if (showComments)
            {
                writer.AddSQLComment(string.Format("\r\nPRINT({0})", SQLProviderUtils.SQLString(writer.LastMessage.Text, true)));
            }
        }

        /// <summary>A row's INSERT into the target, as WriteAddSql writes it (the source side's values).</summary>
        internal static string InsertSqlForRow(TableDifference summary, IReader rs, Row row, bool runOnTwo)
        {
            // Rebuilds the same prefix as WriteAddSql: writable target columns in field order,
            // joined with ", ". It then lets WriteAddSqlForRow write into a StringWriter and
            // returns that writer's text with trailing whitespace trimmed.
            var preInsertSql = new StringBuilder("INSERT INTO ").Append(summary.TargetTable(runOnTwo).FullyQualifiedName).Append(" (")
                .Append(string.Join(", ", rs.Fields.Where(f => CanUpdate(f.Field(runOnTwo))).Select(f => f.EscapedFieldName(runOnTwo))))
                .Append(") VALUES (");
            var writer = new StringWriter();
            WriteAddSqlForRow(writer, rs, runOnTwo, preInsertSql, row);
            return writer.ToString().TrimEnd();
        }

        /// <summary>The SQL values of a row's columns that an INSERT writes, by the target's column name (the source side's values).</summary>
        internal static IDictionary<string, string> ValuesForRow(IReader rs, Row row, bool runOnTwo)
        {
            // Formats each writable column's source-side value with AddValueToString, under the
            // escaped target column name. A column name that appears twice keeps the later value.
            var writer = new StringWriter();
            var values = new Dictionary<string, string>();
            foreach (FieldPair fieldPair in rs.Fields.Where(f => CanUpdate(f.Field(runOnTwo))))
            {
                var value = new StringBuilder();
                AddValueToString(writer, value, row.Values[runOnTwo ? fieldPair.OrdinalInResults1 : fieldPair.OrdinalInResults2], fieldPair, runOnTwo);
                values[fieldPair.EscapedFieldName(runOnTwo)] = value.ToString();
            }
            return values;
        }

        /// <summary>The target side's values of a row's comparison key, by column name.</summary>
        internal static IDictionary<string, object> KeyOfRow(IReader rs, Row row, bool runOnTwo)
        {
            // Collects the raw target-side values of the key columns, not SQL literals.
            // ToDictionary throws ArgumentException if two key columns share an escaped name.
            return rs.Fields.Where(f => f.Matching).ToDictionary(f => f.EscapedFieldName(runOnTwo),
                f => row.Values[runOnTwo ? f.OrdinalInResults2 : f.OrdinalInResults1]);
        }

        /// <summary>
        /// Appends the value list in the same field order and with the same CanUpdate filter as the
        /// prefix, so values line up with columns. It then closes the statement with ")".
        /// </summary>
        private static void WriteAddSqlForRow(IWriterBase writer, IReader rs, bool runOnTwo, StringBuilder preInsertSql,
            Row row)
        {
            StringBuilder values = new StringBuilder();
            bool firstPair = true;

            foreach (FieldPair fieldPair in rs.Fields)
            {
                if (CanUpdate(fieldPair.Field(runOnTwo)))
                {
                    if (!firstPair)
                    {
                        values.Append(", ");
                    }
                    else
                    {
                        firstPair = false;
                    }

                    object val = row.Values[runOnTwo ? fieldPair.OrdinalInResults1 : fieldPair.OrdinalInResults2];
                    AddValueToString(writer, values, val, fieldPair, runOnTwo);
                }
            }

            string bigString = preInsertSql.ToString()+values+")";
            writer.AddSQL(bigString);
        }
        #endregion

        #region WriteDeleteSql

        /// <summary>
        /// Builds the pieces that WhereClauseWriter.WhereClause uses for each row. Key columns are
        /// taken in field order, and with repeatedKeys the non-key columns too. Each one adds
        /// either its escaped name (with " AND " before all but the first) or an empty entry for a
        /// type that cannot be compared exactly. The reader's own filter is appended last in
        /// parentheses. Throws SqlProviderException when the first field is not a key column.
        /// </summary>
        private static IList<string> PrepareWhereStrings(IWriterBase writer, IEnumerable<FieldPair> fieldPairsEnum, WhereClause where, IDatabaseObject target, bool runOnTwo, bool repeatedKeys)
        {
            var targetName = target.FullyQualifiedName;
            IList<string> whereStrings = new List<string>();
            var fieldPairs = fieldPairsEnum.ToList();
            if (!fieldPairs[0].Matching)
            {
                throw new SqlProviderException(string.Format(CultureInfo.InvariantCulture,
                    "Cannot uniquely identify row in table '{0}' because there is no primary key or unique index defined on it. Output script generation failed.",
                    targetName));
            }

            bool firstPair = true;
            foreach (FieldPair fieldPair in fieldPairs)
            {
                // Without repeated keys, the loop stops at the first non-key field. It therefore
                // relies on key columns coming first in the field order.
                if (!(fieldPair.Matching || repeatedKeys))
                {
                    break;
                }

                bool inexact;
                // timestamp, text, ntext, image and xml columns always count as inexact. varchar,
                // nvarchar and varbinary count as inexact only as MAX types, which appear with
                // Precision -1.
                switch (fieldPair.SqlType(runOnTwo))
                {
                    case DalbeBex.Engine.SqlType.Timestamp:
                    case DalbeBex.Engine.SqlType.Text:
                    case DalbeBex.Engine.SqlType.NText:
                    case DalbeBex.Engine.SqlType.Image:
                    case DalbeBex.Engine.SqlType.Xml:
                        inexact = true;
                        break;

                    case DalbeBex.Engine.SqlType.VarChar:
                    case DalbeBex.Engine.SqlType.NVarchar:
                    case DalbeBex.Engine.SqlType.VarBinary:
                        inexact = fieldPair.Field(runOnTwo).Field.Precision == -1;
                        break;

                    default:
                        inexact = false;
                        break;
                }

                if (inexact)
                {
                    #region WHERE inexactness warning
                    // The writer remembers which tables have been warned about, so the
                    // inexact-WHERE warning appears at most once per table, however many inexact
                    // columns it has.
                    if (!writer.IsInexactTable(targetName))
                    {
                        writer.AddInexactTable(targetName);
                        writer.AddWarning(new Message("whereinexact", "WHERE inexact", target,
                            WarningSeverity.Warning,
                            "Unable to use a full row-based where clause on table or view {0} with repeating comparison keys; results may not be as expected. Table or view contains text, image, or xml data types.",
                            targetName));
                    }
                    #endregion
                    // An empty entry is added instead of skipping the column. The list still holds
                    // one entry per column processed, in field order, and the next real entry
                    // still gets " AND " because firstPair is unchanged.
                    whereStrings.Add("");
                    continue;
                }

                string txt;
                // Example: keys [Id] and [Code] with a reader filter "x>1" give "[Id]", " AND
                // [Code]" and " AND (x>1)". With no usable columns, the filter entry starts " ("
                // instead.
                txt = firstPair ? fieldPair.EscapedFieldName(runOnTwo) : " AND " + fieldPair.EscapedFieldName(runOnTwo);
                firstPair = false;
                whereStrings.Add(txt);
            }

            string wherestring = where?.Clause(runOnTwo);
            if (wherestring?.Length > 0)
            {
                if (!firstPair)
                {
                    whereStrings.Add(" AND (" + wherestring + ")");
                }
                else
                {
                    whereStrings.Add(" (" + wherestring + ")");
                }
            }

            return whereStrings;
        }

        /// <summary>
        /// Appends a T-SQL literal for one value. A DataCompareVariant is unwrapped first and null
        /// becomes NULL. Each .NET type then gets its own form: strings via SQLString, binary data
        /// as 0x hex, bool as 1 or 0. Floating-point values use the round-trip "R" format and
        /// DateTime uses a fixed yyyy-MM-dd HH:mm:ss.fff pattern, both under the invariant culture,
        /// so the output does not depend on the machine's culture.
        /// </summary>
        internal static void SqlValue(StringBuilder buffer, object value, bool unicode, bool writeClrAsText)
        {
            if (value is DataCompareVariant)
            {
                value = ((DataCompareVariant)value).Value;
            }

            if (value == null)
            {
                buffer.Append("NULL");
            }
            else if (value is string)
            {
                buffer.Append(SQLProviderUtils.SQLString((string)value, unicode));
            }
            else if (value is DateTime)
            {
                buffer.Append('\'');
                buffer.Append(((DateTime)value).ToString("yyyy-MM-dd\\ HH\\:mm\\:ss.fff", CultureInfo.InvariantCulture));
                buffer.Append('\'');
            }
            else if (value is SpatialCLRType)
            {
                buffer.Append(SqlBinary(((SpatialCLRType)value).ByteArray));
            }
            else if (writeClrAsText && value is CLR && ((CLR)value).HasText)
            {
                buffer.Append(SQLProviderUtils.SQLString(value.ToString(), true));
            }
            else if (value is Blob)
            {
                buffer.Append(SqlBinary(((Blob)value).ByteArray));
            }
            else if (value is bool)
            {
                buffer.Append((bool)value ? "1" : "0");
            }
            else if (value is double)
            {
                buffer.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is float)
            {
                buffer.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is decimal)
            {
                buffer.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is SqlDecimal)
            {
                // SqlDecimal is appended through its own ToString. SqlGuid and SqlDateTimeString
                // are wrapped in single quotes, the latter using its ANSIValue form.
                buffer.Append((SqlDecimal)value);
            }
            else if (value is SqlGuid)
            {
                buffer.Append('\'');
                buffer.Append(value);
                buffer.Append('\'');
            }
            else if (value is SqlDateTimeString)
            {
                buffer.Append('\'');
                buffer.Append(((SqlDateTimeString)value).ANSIValue);
                buffer.Append('\'');
            }
            else
            {
                // must be an int or number
                buffer.Append(value);
            }
        }

        /// <summary>
        /// Lowercase hex digits, indexed by nibble value, used by SqlBinary.
        /// </summary>
        private static readonly char[] s_HexChars = "0123456789abcdef".ToCharArray();

        private static string SqlBinary(byte[] value)
        {
            return SqlBinary(value, 0, value.Length);
        }

        /// <summary>
        /// Allocates a string of exactly 2 + 2×length characters and fills it in place through a
        /// fixed pointer: "0x", then two hex digits per byte, high nibble first. Example: bytes
        /// 0x1F, 0xA0 give "0x1fa0". An empty array gives just "0x".
        /// </summary>
        private static unsafe string SqlBinary(byte[] value, int start, int length)
        {
            string hex = new string(' ', (length * 2) + 2);

            int j = 0;
            fixed (char* pValue = hex)
            {
                pValue[j++] = '0';
                pValue[j++] = 'x';

                if (value.Length != 0)
                {
                    int i;
                    int end = start + length;
                    for (i = start; i < end; i++)
                    {
                        byte b = value[i];
                        pValue[j++] = s_HexChars[(b & 0xf0) >> 4];
                        pValue[j++] = s_HexChars[b & 0x0f];
                    }
                }
            }
            return hex;
        }

        /// <summary>
        /// Chooses the literal form from the target column. Strings may become a JSON_MODIFY call
        /// for computed graph ids, split varchar casts for long non-Unicode text, COLLATE-tagged
        /// literals, or CONVERT(xml, ...). sql_variant values go to SqlVariantString. Anything not
        /// handled here falls through to SqlValue with the unicode flag worked out here.
        /// </summary>
        private static void AddValueToString(IWriterBase writer, StringBuilder values, object value, FieldPair fieldPair, bool runOnTwo)
        {
            bool gotResult = false;

            bool unicode = fieldPair.IsUnicode(runOnTwo);
            DalbeBex.Engine.SqlType st = fieldPair.SqlType(runOnTwo);
            string str = value as string;

            var targetField = fieldPair.Field(runOnTwo);
            bool writeClrAsText = ShouldWriteClrAsText(writer, targetField.Field);

            if (str != null)
            {
                string realStr = str;
                if (st != DalbeBex.Engine.SqlType.Xml)
                {
                    bool needsCast = fieldPair.NeedsCast(runOnTwo);

                    if (targetField.Field.GraphType == GraphType.GraphIdComputed)
                    {
                        // For a computed graph id column, the stored JSON id is written with its
                        // "$.table" property replaced by the target table's name. Both strings are
                        // escaped for single quotes.
                        values.Append($@"JSON_MODIFY('{SQLProviderUtils.EscapeForQuote(realStr)}','$.table','{SQLProviderUtils.EscapeForQuote(((ScriptableDatabaseObject)targetField.Field.Table).Name)}')");
                        gotResult = true;
                    }
                    else if (!unicode || realStr.Length <= 4000)
                    {
                        // Example: a non-Unicode column that needs a cast, with a 5000-character
                        // value, becomes the first 4000 characters and the remaining 1000
                        // characters. Each part is cast to varchar(8000) with the target column's
                        // collation, and the two are joined with "+".
                        if (!unicode && needsCast && realStr.Length > 4000 && realStr.Length <= 8000)
                        {
                            // 8000 bytes max! Must slice it into 4,000 chunks until we can ship it with unicode conversion.
                            values.Append("cast(");
                            values.Append(SQLProviderUtils.SQLString(realStr, 0, 4000, true));
                            values.Append(" COLLATE ");
                            values.Append(fieldPair.Field(runOnTwo).Field.Collation);
                            values.Append(" as varchar(8000))\r\n+");
                            values.Append("cast(");
                            values.Append(SQLProviderUtils.SQLString(realStr, 4000, realStr.Length - 4000, true));
                            values.Append(" COLLATE ");
                            values.Append(fieldPair.Field(runOnTwo).Field.Collation);
                            values.Append(" as varchar(8000))\r\n");
                            gotResult = true;
                        }
                        else if (!unicode && needsCast && realStr.Length > 8000)
                        {
                            //beyond 8000 bytes we can just use a text cast
                            values.Append(SQLProviderUtils.SQLString(realStr, true));
                            values.Append(" COLLATE ");
                            values.Append(fieldPair.Field(runOnTwo).Field.Collation);
                            gotResult = true;
                        }
                        else if (unicode || realStr.Length <= 8000)
                        {
                            // From here the N prefix that SqlValue adds depends on needsCast
                            // alone, not on the column type. Example: a 10-character value for an
                            // nvarchar column with needsCast false is written without N.
                            unicode = needsCast;
                        }
                    }
                }
                else
                {
                    // handle the case where we merely have Xml fragments, not full documents - by default, SQL Server will choke on these
                    bool partialXMLFragment, partialXMLDocument;
                    // XmlStartStatus may adjust realStr and reports whether the value is a partial
                    // document. Style 3 is used when partialXMLDocument is true, otherwise style
                    // 1.
                    Compare.XmlStartStatus(ref realStr, out partialXMLFragment, out partialXMLDocument);
                    values.Append("CONVERT(xml,");
                    values.Append(SQLProviderUtils.SQLString(realStr, true));
                    values.Append(partialXMLDocument ? ",3)" : ",1)");
                    gotResult = true;
                }
            }
            // Otherwise, deal with sql_variant types
            else if (st == DalbeBex.Engine.SqlType.SqlVariant)
            {
                SqlVariantString(values, (DataCompareVariant)value, unicode, writeClrAsText);
                gotResult = true;
            }

            if (!gotResult)
            {
                SqlValue(values, value, unicode, writeClrAsText);
            }
        }

        /// <summary>
        /// CLR values are written as text whenever the writer asks for it, or when the target
        /// column is not a CLR type.
        /// </summary>
        internal static bool ShouldWriteClrAsText(IWriterBase writer, IField targetField)
        {
            return (writer.WriteClrAsText || TypeMapping.GetFieldType(targetField) != ResultsStore.FieldType.Clr);
        }

        /// <summary>
        /// Rebuilds a sql_variant value with its original base type, so the target stores the same
        /// base type rather than one taken from the literal. A null variant, an SqlVariantNull or a
        /// null inner value becomes NULL.
        /// </summary>
        private static void SqlVariantString(StringBuilder values, DataCompareVariant variant, bool unicode, bool writeClrAsText)
        {
            if (variant == null || variant.Value is SqlVariantNull || variant.Value == null)
            {
                values.Append("NULL");
                return;
            }
            bool isUnicode = ((variant.BaseType == "nchar") || (variant.BaseType == "nvarchar"));

            // we have to inlude empty unicode strings otherwise
            // their collation is garbled
            bool isNonUnicode = ((variant.BaseType == "char") || (variant.BaseType == "varchar"));
            // Character base types with MaxLength 0 are written as replicate('',0) or
            // replicate(N'',0) followed by COLLATE, which gives an empty string that still carries
            // the variant's collation.
            if ((isUnicode || isNonUnicode) && (variant.MaxLength == 0))
            {
                values.Append("replicate(");
                if (isUnicode)
                {
                    values.Append('N');
                }
                values.Append("'',0) COLLATE ");
                values.Append(variant.Collation);
            }
            else
            {
                values.Append("CAST(");

                SqlValue(values, variant.Value, unicode, writeClrAsText);

                values.Append(" AS ");
                values.Append(variant.BaseType);
                if (isUnicode)
                {
                    // For nchar and nvarchar, MaxLength is in bytes and is halved to get
                    // characters. Example: MaxLength 20 gives "CAST(N'abc' AS nvarchar(10))
                    // COLLATE ..." with the variant's collation.
                    values.Append("(");
                    values.Append(variant.MaxLength / 2);
                    values.Append(")) COLLATE ");
                    values.Append(variant.Collation);
                }

                else if (isNonUnicode)
                {
                    values.Append("(");
                    values.Append(variant.MaxLength);
                    values.Append(")) COLLATE ");
                    values.Append(variant.Collation);
                }

                else if (variant.BaseType == "varbinary" || variant.BaseType == "binary")
                {
                    values.Append("(");
                    values.Append(variant.MaxLength);
                    values.Append("))");
                }
                else if (variant.BaseType == "numeric" || variant.BaseType == "decimal")
                {
                    // numeric and decimal keep their precision and scale, for example "CAST(12.50
                    // AS decimal(10,2))". Base types not listed here get no length at all.
                    values.Append("(");
                    values.Append(variant.Precision);
                    values.Append(",");
                    values.Append(variant.Scale);
                    values.Append("))");
                }
                else
                {
                    values.Append(")");
                }
            }
        }

        private static void WriteDeleteSqlForRow(IWriter writer, IEnumerable<FieldPair> sf, Row r, bool runOnTwo, string preDeleteSql, IList<string> whereStrings, bool repeatedKeys, IDatabaseObject targetTable)
        {
            // Each DELETE is the shared prefix plus the WHERE clause that WhereClauseWriter builds
            // for this row from the prepared pieces.
            string bigString = preDeleteSql + WhereClauseWriter.WhereClause(writer, sf, r, runOnTwo, whereStrings, repeatedKeys, targetTable);
            writer.AddSQL(bigString);
        }

        /// <summary>
        /// Second half of delete-and-reinsert: inserts again, with source-side values, exactly the
        /// rows that WriteUpdateDeleteSql deleted. It applies the same selection and the same
        /// per-row test. IDENTITY_INSERT is switched on only when an identity column changed, so
        /// edge tables without such a change insert without it.
        /// </summary>
        private static int WriteUpdateSqlInsert(IWriter writer, string targetName, Reader rs, bool runOnTwo, SelectionDelegate select, TableDifference summary, RowType resultsStoreType, FieldPair identityFieldPair)
        {
            if (identityFieldPair != null)
            {
                writer.AddSQL("SET IDENTITY_INSERT " + targetName + " ON");
            }

            #region Build up base SQL
            // This column list is joined with "," without a space. It uses the same CanUpdate
            // filter and field order as the value list built below.
            StringBuilder preInsertSql = new StringBuilder("INSERT INTO " + targetName + " (");
            bool firstPair = true;
            foreach (FieldPair fieldPair in rs.Fields)
            {
                if (CanUpdate(fieldPair.Field(runOnTwo)))
                {
                    if (!firstPair)
                    {
                        preInsertSql.Append(',');
                    }
                    else
                    {
                        firstPair = false;
                    }
                    preInsertSql.Append(fieldPair.EscapedFieldName(runOnTwo));
                }
            }
            preInsertSql.Append(") VALUES (");
            #endregion

            StringBuilder values = new StringBuilder(4096);
            int actualRowCount = 0;

            foreach (Row row in rs)
            {
                if ((select == null) || select(new SynchronizationRecord(summary.Name, resultsStoreType, row.Bookmark)))
                {
                    {
                        // Rows whose identity did not change (outside edge tables) were updated in
                        // place, so they are not inserted again. Such rows still get an
                        // EndStatement call.
                        if (ThisRowNeedsDeletingAndReinserting(identityFieldPair, row, summary, runOnTwo))
                        {
                            values.Length = 0;
                            firstPair = true;
                            foreach (FieldPair fieldPair in rs.Fields)
                            {
                                IndexField f = fieldPair.Field(runOnTwo);
                                if (CanUpdate(f))
                                {
                                    if (!firstPair)
                                    {
                                        values.Append(',');
                                    }
                                    else
                                    {
                                        firstPair = false;
                                    }
                                    int pos = runOnTwo ? fieldPair.OrdinalInResults1 : fieldPair.OrdinalInResults2;
                                    AddValueToString(writer, values, row.Values[pos], fieldPair, runOnTwo);
                                }
                            }

                            string bigString = preInsertSql + values.ToString() + ")";
                            writer.AddSQL(bigString);
                            actualRowCount++;
                        }
                        writer.EndStatement();
                    }
                }
            }

            if (identityFieldPair != null)
            {
                writer.AddSQL("SET IDENTITY_INSERT " + targetName + " OFF");
            }
            return actualRowCount;
        }

        /// <summary>
        /// Write the necesary messages and script for deletes
        /// </summary>
        /// <returns>Whether any messages need to be written</returns>
        private static bool WriteUpdateDeleteSql(IWriter writer, string targetName, Reader rs, SelectionDelegate select,
            TableDifference summary, RowType resultsStoreType, FieldPair identityFieldPair, bool runOnTwo,
            IList<string> whereStrings, bool repeatedKeys, IDatabaseObject targetTable, bool showComments,
            bool allUpdateableFields, ref bool mustDeleteAndReInsert)
        {
            bool writeMessages = false;
            // Deletes only in delete-and-reinsert mode; otherwise it returns false and writes
            // nothing. It writes the heading and SET ROWCOUNT 1 before the first selected row, and
            // then a DELETE for each selected row that needs reinserting.
            if (mustDeleteAndReInsert)
            {
                bool anyDeleted = false;
                string tableHint = TableHintIfNeeded(writer, summary, runOnTwo);
                string preDeleteSql = $"DELETE FROM {targetName}{tableHint} WHERE ";
                foreach (Row r in rs)
                {
                    if (select == null || select(new SynchronizationRecord(summary.Name, resultsStoreType, r.Bookmark)))
                    {
                        if (!writeMessages)
                        {
                            WriteUpdateMessages(writer, mustDeleteAndReInsert, targetTable, allUpdateableFields, rs,
                                showComments, repeatedKeys, select, identityFieldPair == null);

                            if (repeatedKeys)
                            {
                                writer.AddSQL("SET ROWCOUNT 1");
                            }
                            writeMessages = true;
                        }

                        if (ThisRowNeedsDeletingAndReinserting(identityFieldPair, r, summary, runOnTwo))
                        {
                            WriteDeleteSqlForRow(writer, rs.Fields, r, runOnTwo, preDeleteSql, whereStrings, repeatedKeys, targetTable);
                            anyDeleted = true;
                        }
                        writer.EndStatement();
                    }
                }
                if (!anyDeleted)
                {
                    // This is an edge case. There are multiple rows matching on ID (which we found when comparing) 
                    // but we only want one row to match so that we can use Where={ID=1}.
                    // When all those rows are deleted the table is no longer at risk of having multiple rows matching on ID
                    // Consequently we will not delete or reinsert the table, just a merge
                    mustDeleteAndReInsert = false;
                }
            }
            return writeMessages;
        }

        /// <summary>
        /// Decides per row whether the row is deleted and re-inserted rather than updated. Edge
        /// tables return true for every row. Otherwise the row qualifies when its identity values
        /// differ: id1 5 and id2 7 give true, 5 and 5 give false. Callers reach the identity test
        /// only when identityFieldPair is set, since the mode is on without it only for edge
        /// tables.
        /// </summary>
        private static bool ThisRowNeedsDeletingAndReinserting(FieldPair identityFieldPair, Row row, TableDifference summary, bool runOnTwo)
        {
            var isEdgeTable = (summary.TargetTable(runOnTwo) as Table)?.IsEdge ?? false;
            if (isEdgeTable)
            {
                return true;
            }

            long id1, id2;
            GetIdentities(out id1, out id2, row, identityFieldPair);

            bool mustUpdate = !(id1 == id2);
            return mustUpdate;
        }

        /// <summary>
        /// Writes sql which will <strong>delete</strong> records missing from table two
        /// </summary>
        /// <param name="writer">SqlWriter to write to</param>
        /// <param name="summary">Results from table one to table two comparison</param>
        /// <param name="rs">Subset of results representing records in table one missing from table two</param>
        /// <param name="resultsStoreType">Kind of results the rows come from</param>
        /// <param name="runOnTwo">False unless this run is the second switch-around of the server pair</param>
        /// <param name="progress">Progress tracker</param>
        internal static void WriteDeleteSql(IWriter writer, TableDifference summary, Reader rs, RowType resultsStoreType,
            bool runOnTwo, ProgressPercentageTracker progress, SelectionDelegate select, bool showComments)
        {
            // A null reader or one with no rows writes nothing, not even a heading.
            if (rs == null)
            {
                return;
            }

            if (rs.RowCount == 0)
            {
                return;
            }

            ViewTableSuperClass target = summary.TargetTable(runOnTwo);
            string targetName = target.FullyQualifiedName;

            // As with updates and adds, repeated keys on either side turn on the ROWCOUNT 1 limit
            // and make every column part of the WHERE clause.
            bool repeatedKeys = summary.DifferencesSummary.RepeatedKeys(runOnTwo)
                || summary.DifferencesSummary.RepeatedKeys(!runOnTwo);

            #region Build up base SQL
            string tableHint = TableHintIfNeeded(writer, summary, runOnTwo);
            string preDeleteSql = $"DELETE FROM {targetName}{tableHint} WHERE ";
            #endregion

            IList<string> whereStrings = PrepareWhereStrings(writer, rs.Fields, rs.Where, target, runOnTwo, repeatedKeys);

            int actualRowCount = 0;

            bool firstPair = true;

            foreach (Row r in rs)
            {
                if (writer.Cancel)
                {
                    throw new OperationCanceledException();
                }
                progress.Increment();

                if ((select == null)
                    || select(new SynchronizationRecord(summary.Name, resultsStoreType, r.Bookmark)))
                {
                    // The heading and SET ROWCOUNT 1 are written once, just before the first
                    // accepted row. Without a selection, the message is counted over rs.RowCount;
                    // with one, only a PRINT is written here.
                    if (firstPair)
                    {
                        if (select == null)
                        {
                            if (repeatedKeys)
                            {
                                writer.AddMessage(new Message("deleterow", "Delete row", target, WarningSeverity.Warning,
                                    rs.RowCount == 1
                                        ? "Delete {0} row from {1} with non-unique comparison key"
                                        : "Delete {0} rows from {1} with non-unique comparison key",
                                    rs.RowCount, targetName));
                            }
                            else
                            {
                                writer.AddMessage(new Message("deleterow", null, target, WarningSeverity.Info,
                                    rs.RowCount == 1 ? "Delete {0} row from {1}" : "Delete {0} rows from {1}",
                                    rs.RowCount, targetName));
                            }
                            AddSqlComment(writer, showComments);
                        }
                        else if (showComments)
                        {
                            if (repeatedKeys)
                            {
                                writer.AddSQLComment(
                                    string.Format(
                                        rs.RowCount == 1
                                            ? "\r\nPRINT(N'Delete row from {0} with non-unique comparison key')"
                                            : "\r\nPRINT(N'Delete rows from {0} with non-unique comparison key')",
                                        SQLProviderUtils.EscapeForQuote(targetName)));
                            }
                            else
                            {
                                string format = rs.RowCount == 1
                                    ? "\r\nPRINT(N'Delete row from {0}')"
                                    : "\r\nPRINT(N'Delete rows from {0}')";
                                writer.AddSQLComment(string.Format(format, SQLProviderUtils.EscapeForQuote(targetName)));
                            }
                        }

                        firstPair = false;
                        if (repeatedKeys)
                        {
                            writer.AddSQL("SET ROWCOUNT 1");
                        }
                    }

                    // Each accepted row gets one DELETE and adds one to actualRowCount. Unlike the
                    // update path, there is no per-row check that decides whether to skip the
                    // statement.
                    WriteDeleteSqlForRow(writer, rs.Fields, r, runOnTwo, preDeleteSql, whereStrings, repeatedKeys, target);
                    ++actualRowCount;
                    writer.EndStatement();
                }
            }
            // ROWCOUNT is reset only if the first-row block ran, which is the only place SET
            // ROWCOUNT 1 is written here.
            if (!firstPair & repeatedKeys)
            {
                writer.AddSQL("SET ROWCOUNT 0");
            }
            // don't add a comment if task has been cancelled
            if (actualRowCount > 0 && select != null)
            {
                if (repeatedKeys)
                {
                    writer.AddMessage(new Message("deleterow", "Delete row", target, WarningSeverity.Warning,
                        actualRowCount == 1
                            ? "Delete {0} row from {1} with non-unique comparison key"
                            : "Delete {0} rows from {1} with non-unique comparison key",
                        actualRowCount, targetName));
                }
                else
                {
                    writer.AddMessage(new Message("deleterow", null, target, WarningSeverity.Info,
                        actualRowCount == 1 ? "Delete {0} row from {1}" : "Delete {0} rows from {1}",
                        actualRowCount, targetName));
                }
                if (rs.RowCount > 1 && showComments)
                {
                    writer.AddSQLComment(
                        string.Format("PRINT(N'Operation applied to {0} rows out of {1}')", actualRowCount, rs.RowCount));
                }
            }
        }
        #endregion

        /// <summary>
        /// Prepares the target tables before the data statements, in this order across all tables:
        /// DML triggers off, foreign keys dropped or disabled, first index pass, primary XML
        /// indexes, second index pass, non-clustered columnstore indexes disabled. Returns whether
        /// any clustered index is dropped; ReenableConstraints needs that value.
        /// </summary>
        internal static bool DisableConstraints(IWriter writer, TableDifferences tables, bool runOnTwo,
            bool showComments, SQLVersion targetMajorVersion)
        {
            // One generator is shared by every statement, built with no options and the target
            // server's major version.
            var indexSqlGenerator = new IndexSqlGenerator(ZalriLio.DalbeBex.Engine.Options.None, targetMajorVersion);

            // Disable triggers for all tables
            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                DisableDmlTriggers(writer, showComments, target, indexSqlGenerator);
            }

            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                DisableForeignKeys(writer, showComments, target, indexSqlGenerator, summary);
            }

            bool droppingClustered = false;

            // Drop all nonclustered indexes first
            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                // Only this first pass can report a clustered index. DropIndexes sets
                // droppingClustered only when isNonclusteredIndexPass is true, so the XML step
                // below knows the answer before any clustered index is dropped.
                droppingClustered |= DropIndexes(writer, runOnTwo, showComments, target, summary, indexSqlGenerator, true);
            }

            // Drop Xml indexes now we know whether any clustered index is being dropped
            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                if (droppingClustered)
                {
                    // no point doing this if never dropping clustered indexes as Xml indexes are always dependent on clustered indexes
                    DropXmlIndexes(writer, target, indexSqlGenerator);
                }
            }

            // Drop all other remaining indexes
            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                // The second pass drops the clustered indexes. It always returns false, so OR-ing
                // it in leaves the first pass's result unchanged.
                droppingClustered |= DropIndexes(writer, runOnTwo, showComments, target, summary, indexSqlGenerator, false);
            }

            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                DisableColumnstoreIndexes(writer, summary, target, indexSqlGenerator);
            }

            return droppingClustered;
        }

        /// <summary>
        /// Runs only when the table's synchronization includes AllSql. Each non-clustered
        /// columnstore index is disabled in a batch of its own, through writer.SQL, and
        /// RebuildColumnstoreIndexes rebuilds it under the same test.
        /// </summary>
        private static void DisableColumnstoreIndexes(IWriter writer, TableDifference summary, ViewTableSuperClass target, IndexSqlGenerator indexSqlGenerator)
        {
            if ((summary.SqlSynchronization & SqlSynchronization.AllSql) == 0)
            {
                return;
            }

            foreach (var index in target.Indexes.ColumnstoreIndexes.Where(idx => !idx.Clustered))
            {
                writer.SQL.AddBatchMarker();
                writer.SQL.AddBatch(indexSqlGenerator.AlterIndexDisable(index, target));
                writer.SQL.AddBatchMarker();
            }
        }

        private static void DropXmlIndexes(IWriter writer, ViewTableSuperClass target,
            IndexSqlGenerator indexSqlGenerator)
        {
            // Only primary XML indexes are dropped (XmlPrimaryIndex null). Dropping a primary XML
            // index in SQL Server also removes the secondary XML indexes built on it;
            // ReenableConstraints recreates both.
            foreach (var index in target.Indexes.Xml.Where(index => index.XmlPrimaryIndex == null))
            {
                writer.AddSQL(indexSqlGenerator.DropIndex(target, index));
            }
        }

        private static bool DropIndexes(IWriter writer, bool runOnTwo, bool showComments,
            ViewTableSuperClass target, TableDifference summary, IndexSqlGenerator indexSqlGenerator,
            bool isNonclusteredIndexPass)
        {
            // Nothing is dropped unless the DropConstraintsAndIndexes option is set.
            // Memory-optimized tables are always skipped; ReinstateIndexes applies the same two
            // tests, so what is dropped matches what is recreated.
            if (!ShouldDropConstraintsAndIndexes(writer) || IsMemoryOptimizedTable(target))
            {
                return false;
            }

            bool firstPair = true;
            var droppingClustered = false;

            string comparisonIndexName = GetComparisonIndexName(runOnTwo, summary.TableMapping.IndexMapping);
            foreach (Index index in target.Indexes.Where(i => CanDisableIndex(i, comparisonIndexName)))
            {
                RelationalIndex relationalIndex = index as RelationalIndex;
                if (isNonclusteredIndexPass && relationalIndex != null && relationalIndex.Clustered)
                {
                    droppingClustered = true;
                }

                // The first pass drops non-relational and non-clustered relational indexes; the
                // second drops clustered ones. Example: a clustered primary key is skipped in pass
                // one but sets droppingClustered, and in pass two it is dropped with ALTER TABLE
                // DROP CONSTRAINT.
                var shouldDrop = ((isNonclusteredIndexPass && (relationalIndex == null || !relationalIndex.Clustered)) ||
                                   (!isNonclusteredIndexPass && (relationalIndex != null && relationalIndex.Clustered)));

                if (shouldDrop)
                {
                    // The "Drop unused indexes" message is written once per pass, so a table with
                    // indexes dropped in both passes gets it twice.
                    if (firstPair)
                    {
                        firstPair = false;
                        writer.AddMessage(new Message("dropindex", null, target, WarningSeverity.Info,
                            "Drop unused indexes from {0}", target.FullyQualifiedName));
                        AddSqlComment(writer, showComments);
                    }
                    if (relationalIndex != null)
                    {
                        // Primary keys and unique constraints are removed with ALTER TABLE DROP
                        // CONSTRAINT; every other index is removed with DROP INDEX.
                        if (relationalIndex.PrimaryKey || relationalIndex.UniqueConstraint)
                        {
                            writer.AddSQL(indexSqlGenerator.AlterTableDropConstraint(target, index));
                            continue;
                        }
                    }

                    writer.AddSQL(indexSqlGenerator.DropIndex(target, index));
                }
            }

            return droppingClustered;
        }

        private static string GetComparisonIndexName(bool runOnTwo, IndexMapping indexMapping)
        {
            if (indexMapping == null)
            {
                return string.Empty;
            }
            // Takes the name of the comparison index on the target side, falling back to the other
            // side when it is missing. Trace: runOnTwo true with Obj2 set gives Obj2; runOnTwo
            // true with Obj2 null gives Obj1; runOnTwo false with Obj1 null gives Obj2; otherwise
            // Obj1. It returns string.Empty when there is no mapping.
            return ((runOnTwo && indexMapping.Obj2 != null || !runOnTwo && indexMapping.Obj1 == null) ? indexMapping.Obj2 : indexMapping.Obj1).Name;
        }

        private static bool CanDisableIndex(Index index, string comparisonIndexName)
        {
            var rindex = index as RelationalIndex;
            if (rindex != null && rindex.Parent is Table table && table.CandidateFilestreamUniqueIndexes.Contains(rindex))
            {
                // In some cases, a filestream can be accompanied by a unique index implicitly created on the TableDifference server.
                // THis index may be missing on a counterpart server, which means that a TableDifference will not exist,
                // and we cannot re-create this column exactly.
                return false;
            }
            // Besides the filestream case, XML, statistics and columnstore indexes are excluded,
            // and so are indexes already disabled and the comparison index itself.
            // ReinstateIndexes uses this same filter, so only indexes that were dropped are
            // recreated.
            return !index.Xml
                   && !index.Statistics
                   && !((index as RelationalIndex)?.Columnstore ?? false)
                   && !index.IsDisabled
                   && !index.Name.Equals(comparisonIndexName);
        }

        private static void DisableForeignKeys(IWriter writer, bool showComments,
            ViewTableSuperClass target, IndexSqlGenerator indexSqlGenerator, TableDifference summary)
        {
            Table table = target as Table;
            // Runs if either DisableKeys or DropConstraintsAndIndexes is set. When both are set,
            // dropping wins. Views are skipped because only tables hold foreign keys.
            if (!ShouldDisableForeignKeys(writer) && !ShouldDropConstraintsAndIndexes(writer))
            {
                return;
            }
            if (table == null)
            {
                // Only tables can have foreign keys
                return;
            }

            bool firstPair = true;
            // Every foreign key on the table is handled, whether or not it is already disabled.
            foreach (ForeignKey foreignKey in table.ForeignKeys)
            {
                if (firstPair)
                {
                    firstPair = false;
                    writer.AddMessage(new Message("dropconstraint", null, target, WarningSeverity.Info,
                        "Drop constraints from {0}", target.FullyQualifiedName));
                    AddSqlComment(writer, showComments);
                }

                if (ShouldDropConstraintsAndIndexes(writer))
                {
                    writer.AddSQL(indexSqlGenerator.AlterTableDropConstraint(target, foreignKey));
                }
                else
                {
                    writer.AddSQL(indexSqlGenerator.AlterTableDisableConstraint(table, foreignKey));
                }
            }

            // Also need to disable any other foreign keys referring to the tables in the current set

            foreach (TableForeignKeyPair foreignKey in summary.ForeignKeysToBeDisabled)
            {
                if (!foreignKey.ForeignKey.Disabled)
                {
                    writer.AddMessage(new Message("dropforeignkey", null, target, WarningSeverity.Info,
                        "Drop constraint {0} from {1}", foreignKey.ForeignKey.Name,
                        foreignKey.Table.FullyQualifiedName));
                    AddSqlComment(writer, showComments);

                    if (ShouldDropConstraintsAndIndexes(writer))
                    {
                        writer.AddSQL(indexSqlGenerator.AlterTableDropConstraint(foreignKey.Table,
                           foreignKey.ForeignKey));
                    }
                    else
                    {
                        writer.AddSQL(indexSqlGenerator.AlterTableDisableConstraint(foreignKey.Table,
                            foreignKey.ForeignKey));
                    }
                }
            }
        }

        /// <summary>
        /// Disables only the triggers that are currently enabled. ReinstateDmlTriggers re-enables
        /// with the same filter, so triggers that were disabled before the script stay disabled.
        /// </summary>
        private static void DisableDmlTriggers(IWriter writer, bool showComments,
            ViewTableSuperClass target, IndexSqlGenerator indexSqlGenerator)
        {
            if (!DisableDmlTriggers(writer))
            {
                return;
            }

            bool firstPair = true;
            foreach (Trigger trigger in target.Triggers)
            {
                if (!trigger.IsDisabled)
                {
                    if (firstPair)
                    {
                        firstPair = false;
                        writer.AddMessage(new Message("droptrigger", null, target, WarningSeverity.Info,
                            "Disable DML triggers on {0}", target.FullyQualifiedName));
                        AddSqlComment(writer, showComments);
                    }
                    writer.AddSQL(indexSqlGenerator.AlterTableDisableTrigger(target, trigger));
                }
            }
        }

        private static bool IsMemoryOptimizedTable(ViewTableSuperClass target)
        {
            var table = target as Table;
            return table?.IsMemoryOptimized ?? false;
        }

        /// <summary>
        /// Reverses DisableConstraints, table by table in each step: clustered indexes first, then
        /// primary XML indexes, then secondary XML indexes, then non-clustered indexes, foreign
        /// keys, DML triggers, and finally columnstore rebuilds. droppingClustered must be the
        /// value DisableConstraints returned; the XML steps run only when it is true.
        /// </summary>
        internal static void ReenableConstraints(IWriter writer, TableDifferences tables, bool runOnTwo,
            bool showComments, SQLVersion targetMajorVersion, bool droppingClustered)
        {
            var indexSqlGenerator = new IndexSqlGenerator(ZalriLio.DalbeBex.Engine.Options.None, targetMajorVersion);

            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                Func<RelationalIndex, bool> isClustered = ri => ri != null && ri.Clustered;
                ReinstateIndexes(writer, runOnTwo, showComments, targetMajorVersion, target, summary, isClustered, indexSqlGenerator);
            }

            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                if (droppingClustered)
                {
                    ReinstateXmlIndexes(writer, target, indexSqlGenerator, target.Indexes.Xml.Where(index => index.XmlPrimaryIndex == null));
                }
            }

            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                if (droppingClustered)
                {
                    // Secondary XML indexes (XmlPrimaryIndex set) are created only after all
                    // primary XML indexes, which they are built on.
                    ReinstateXmlIndexes(writer, target, indexSqlGenerator, target.Indexes.Xml.Where(index => index.XmlPrimaryIndex != null));
                }
            }

            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                // A null RelationalIndex passes this predicate, so non-relational indexes such as
                // spatial ones are recreated in this pass, after the XML indexes.
                Func<RelationalIndex, bool> isNotClustered = ri => ri == null || !ri.Clustered;
                ReinstateIndexes(writer, runOnTwo, showComments, targetMajorVersion, target, summary, isNotClustered, indexSqlGenerator);
            }

            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                ReinstateForeignKeys(writer, showComments, target, indexSqlGenerator, summary);
            }

            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                ReinstateDmlTriggers(writer, showComments, target, indexSqlGenerator);
            }

            foreach (TableDifference tableDifference in tables)
            {
                var target = tableDifference.TargetTable(runOnTwo);
                RebuildColumnstoreIndexes(writer, tableDifference, target, indexSqlGenerator);
            }
        }

        /// <summary>
        /// Uses the same AllSql test as DisableColumnstoreIndexes, so only the non-clustered
        /// columnstore indexes that were disabled get the ALTER INDEX rebuild.
        /// </summary>
        private static void RebuildColumnstoreIndexes(IWriter writer, TableDifference summary, ViewTableSuperClass target, IndexSqlGenerator indexSqlGenerator)
        {
            if ((summary.SqlSynchronization & SqlSynchronization.AllSql) == 0)
            {
                return;
            }

            foreach (var idx in target.Indexes.ColumnstoreIndexes.Where(idx => !idx.Clustered))
            {
                writer.AddSQL(indexSqlGenerator.AlterIndexRebuild(idx, target));
            }
        }

        private static void ReinstateDmlTriggers(IWriter writer, bool showComments,
            ViewTableSuperClass target, IndexSqlGenerator indexSqlGenerator)
        {
            if (!DisableDmlTriggers(writer))
            {
                return;
            }

            bool firstPair = true;
            foreach (Trigger trigger in target.Triggers)
            {
                if (!trigger.IsDisabled)
                {
                    if (firstPair)
                    {
                        firstPair = false;
                        writer.AddMessage(new Message("addtrigger", null, target, WarningSeverity.Info,
                            "Add DML triggers to {0}", target.FullyQualifiedName));
                        AddSqlComment(writer, showComments);
                    }
                    writer.AddSQL(indexSqlGenerator.AlterTableEnableTrigger(target, trigger));
                }
            }
        }

        private static void ReinstateForeignKeys(IWriter writer, bool showComments,
            ViewTableSuperClass target, IndexSqlGenerator indexSqlGenerator, TableDifference summary)
        {
            // The integrity-check flag is passed to RestoreConstraintEnabledness only on the
            // disable path; keys that were dropped are added back through AlterTableAddConstraint
            // instead.
            bool skipIntegrityChecks = SkipIntegrityChecks(writer);
            Table table = target as Table;

            if (!ShouldDisableForeignKeys(writer) && !ShouldDropConstraintsAndIndexes(writer))
            {
                return;
            }

            if (table == null)
            {
                return;
            }

            bool firstPair = true;
            foreach (ForeignKey foreignKey in table.ForeignKeys)
            {
                if (firstPair)
                {
                    firstPair = false;
                    writer.AddMessage(new Message("addconstraint", null, target, WarningSeverity.Info,
                        "Add constraints to {0}", target.FullyQualifiedName));
                    AddSqlComment(writer, showComments);
                }

                // A dropped key is recreated with ALTER TABLE ADD, and its extended properties are
                // added again, since dropping the constraint removes them. A disabled key is set
                // back through RestoreConstraintEnabledness.
                if (ShouldDropConstraintsAndIndexes(writer))
                {
                    writer.AddSQL(indexSqlGenerator.AlterTableAddConstraint(target, foreignKey));
                    RestoreExtendedProperties(writer, indexSqlGenerator, target, foreignKey);
                }
                else
                {
                    writer.AddSQL(indexSqlGenerator.RestoreConstraintEnabledness(target, foreignKey, skipIntegrityChecks));
                }
            }

            foreach (TableForeignKeyPair foreignKey in summary.ForeignKeysToBeDisabled.Where(key => !key.ForeignKey.Disabled))
            {
                if (ShouldDropConstraintsAndIndexes(writer))
                {
                    writer.AddSQL(indexSqlGenerator.AlterTableAddConstraint(foreignKey.Table, foreignKey.ForeignKey));
                    RestoreExtendedProperties(writer, indexSqlGenerator, foreignKey.Table, foreignKey.ForeignKey);
                }
                else
                {
                    writer.AddSQL(indexSqlGenerator.RestoreConstraintEnabledness(foreignKey.Table, foreignKey.ForeignKey, skipIntegrityChecks));
                }
            }
        }

        private static void RestoreExtendedProperties(IWriter writer, IndexSqlGenerator sqlGenerator, ViewTableSuperClass vtsc, ForeignKey foreignKey)
        {
            // The table is cast to the SchemaObject type (imported as
            // ScriptableDatabaseObjectWithExtendedProperties) to reach its extended properties.
            // Only properties whose Level2Name equals the key's name belong to the key.
            var extendedProperties = ((ScriptableDatabaseObjectWithExtendedProperties)vtsc).ExtendedProperties.Where(x => x.Level2Name == foreignKey.Name);
            foreach (var ep in extendedProperties)
            {
                writer.AddSQL(sqlGenerator.AddExtendedProperty(vtsc, ep));
            }
        }

        private static void ReinstateXmlIndexes(IWriter writer, ViewTableSuperClass target, IndexSqlGenerator indexSqlGenerator, IEnumerable<XmlIndex> xmlIndexes)
        {
            foreach (XmlIndex index in xmlIndexes)
            {
                writer.AddSQL(indexSqlGenerator.CreateXmlIndex(index, target));
            }
        }

        /// <summary>
        /// Recreates the indexes DropIndexes removed, using the same option, memory-optimized and
        /// CanDisableIndex tests, plus the pass predicate. Relational primary keys and unique
        /// constraints use ALTER TABLE ADD, other relational indexes use CREATE INDEX. The "Add
        /// indexes" message is written once per call.
        /// </summary>
        private static void ReinstateIndexes(IWriter writer, bool runOnTwo, bool showComments, SQLVersion targetMajorVersion, ViewTableSuperClass target, TableDifference summary, Func<RelationalIndex, bool> shouldReinstate, IndexSqlGenerator indexSqlGenerator)
        {
            if (!ShouldDropConstraintsAndIndexes(writer) || IsMemoryOptimizedTable(target))
            {
                return;
            }
            bool firstPair = true;

            string comparisonIndexName = GetComparisonIndexName(runOnTwo, summary.TableMapping.IndexMapping);
            foreach (Index index in target.Indexes.Where(i=> CanDisableIndex(i, comparisonIndexName) && shouldReinstate(i as RelationalIndex)))
            {
                if (firstPair)
                {
                    firstPair = false;
                    writer.AddMessage(new Message("addindex", null, target, WarningSeverity.Info,
                        "Add indexes to {0}", target.FullyQualifiedName));
                    AddSqlComment(writer, showComments);
                }

                RelationalIndex rIndex = index as RelationalIndex;
                if (rIndex != null)
                {
                    if (rIndex.PrimaryKey || rIndex.UniqueConstraint)
                    {
                        writer.AddSQL(indexSqlGenerator.AlterTableAddIndex(target, rIndex));
                    }
                    else
                    {
                        writer.AddSQL(indexSqlGenerator.CreateIndex(rIndex, target));
                    }
                }

                SpatialIndex sIndex = index as SpatialIndex;
                if (sIndex != null)
                {
                    // Spatial indexes are recreated only when the target is SQL2008 or later. For
                    // older targets no statement is written for them.
                    if (targetMajorVersion >= SQLVersion.SQL2008)
                    {
                        writer.AddSQL(indexSqlGenerator.CreateSpatialIndex(sIndex, target));
                    }
                }
            }
        }
    }
}
