/*
 * Runs a table-split wizard and, if the user confirms, builds a SQL script from its result and
 * opens it in a new query window. RunSplitTableWizard reports usage, gives the wizard the table
 * and schema, and shows it as a modal dialog. It then writes a header comment, an optional summary
 * from GetScriptSummary and the wizard's execution block into one StringBuilder. Line endings are
 * normalized before the text reaches the query window factory.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using System;
using System.IO;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Core;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Options;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Text;
using System.Linq;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    public class SplitTableCommandAction
    {
        /// <summary>
        /// Static, so every instance of the action shares one reporter.
        /// </summary>
        private static readonly IUsageReporter s_UsageReporter = UsageReportingService.GetUsageReporter(true);
        private readonly RefactoringOptions _refactoringOptions;
        private readonly IQueryWindowFactory _queryWindowFactory;

        public SplitTableCommandAction(IEngineOptions engineOptions, IQueryWindowFactory queryWindowFactory)
        {
            // The options are built once here, and every wizard run by this instance gets the same
            // object.
            _refactoringOptions = new RefactoringOptions(engineOptions);
            _queryWindowFactory = queryWindowFactory;
        }

        public void RunSplitTableWizard(ConnectionProperties connectionProperties, string tableName, string schemaName)
        {
            s_UsageReporter.ReportProductUsage(ProductUsageEventType.DatabaseRefactoring);

            // The using block disposes the wizard once the dialog closes, whether the user
            // confirmed or cancelled.
            using (var wizard = new TableSplitWizard(connectionProperties, _refactoringOptions))
            {
                wizard.PrimaryTableName = tableName;
                wizard.PrimaryTableOwner = schemaName;

                // alma is called after the table name and owner are set and before the dialog is
                // shown, so keep this order.
                wizard.alma();

                wizard.ShowDialog();

                // Any result other than OK ends the method with no script and no window.
                if (wizard.DialogResult == DialogResult.OK)
                {
                    IExecutionBlock executionBlock = wizard.ExecutionBlock;
                    StringBuilder sb = new StringBuilder();

                    string sqlPromptQuery;

                    using (var writer = new StringWriter(sb))
                    {
                        // In the header, placeholder {2} is the current local time and {3} is the
                        // database from the connection.
                        writer.WriteLine(
                            @"/*
Script created by {0} version {1} from Example Vendor at {2}
Run this script on {3} to split the table.

Please back up your database before running this script.
*/",
                            ProductInfo.ProductName,
                            Assembly.GetExecutingAssembly().GetName().Version,
                            DateTime.Now,
                            connectionProperties.Database);

                        // The summary is written before the execution block, so it appears as SQL
                        // comments above the statements.
                        if (wizard.CreateSummaryWindow)
                        {
                            GetScriptSummary(writer, wizard);
                        }

                        writer.Write(executionBlock.GetString());
                    }

                    // The alternation tries \r\n first, so an existing CRLF stays one break;
                    // "a\nb\rc" becomes "a\r\nb\r\nc", and "\n\r" becomes a single CRLF.
                    sqlPromptQuery =
                        Regex.Replace(sb.ToString(), @"\r\n|\n\r|\n|\r", "\r\n");

                    _queryWindowFactory.OpenNewQueryWindow(sqlPromptQuery, "TableSplit", connectionProperties);
                }
            }
        }

        /// <summary>
        /// Every line starts with "-- ", so the summary runs as comments inside the script.
        /// ActionPlan is enumerated with no null check, so the wizard must provide it.
        /// </summary>
        private static void GetScriptSummary(TextWriter querySummaryWriter, TableSplitWizard tsw)
        {
            querySummaryWriter.Write("-- Summary for the table split:\r\n");
            querySummaryWriter.Write("-- Action:\r\n");

            foreach (var msg in tsw.ActionPlan)
            {
                querySummaryWriter.Write("-- ");
                querySummaryWriter.Write(msg.Text);
                querySummaryWriter.Write("\r\n");
            }

            // A null list and an empty list both count as no warnings, so the warnings section
            // appears only when at least one list has an item.
            var hasAnyWarningMessages = false;

            if (tsw.ExtraWarnings != null &&
                tsw.ExtraWarnings.Any())
            {
                hasAnyWarningMessages = true;
            }
            if (tsw.Warnings != null && tsw.Warnings.Any())
            {
                hasAnyWarningMessages = true;
            }

            if (hasAnyWarningMessages)
            {
                querySummaryWriter.Write("--\r\n-- Warnings:\r\n");

                // Extra warnings are written before the wizard's own warnings, each as "--
                // severity: text".
                if (tsw.ExtraWarnings != null)
                {
                    foreach (var msg in tsw.ExtraWarnings)
                    {
                        querySummaryWriter.Write("-- ");
                        querySummaryWriter.Write(msg.WarningSeverity.ToString());
                        querySummaryWriter.Write(": ");
                        querySummaryWriter.Write(msg.Text);
                        querySummaryWriter.Write("\r\n");
                    }
                }

                if (tsw.Warnings != null)
                {
                    foreach (var msg in tsw.Warnings)
                    {
                        querySummaryWriter.Write("-- ");
                        querySummaryWriter.Write(msg.WarningSeverity.ToString());
                        querySummaryWriter.Write(": ");
                        querySummaryWriter.Write(msg.Text);
                        querySummaryWriter.Write("\r\n");
                    }
                }
            }
            else
            {
                // The bare \n here becomes \r\n through the normalization in RunSplitTableWizard.
                querySummaryWriter.Write("--\r\n-- No warnings\n");
            }
        }
    }
}
