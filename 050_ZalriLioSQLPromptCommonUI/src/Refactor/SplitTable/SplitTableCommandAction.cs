/*
 * Runs the table split wizard for one table and, when the user confirms, turns its result into a
 * script that opens in a new query window on the same connection. RunSplitTableWizard drives the
 * whole flow: it reports usage, sets the primary table, shows the wizard as a modal dialog, and
 * then writes a header comment, an optional summary from GetScriptSummary and the wizard's
 * execution block into one buffer. Line endings are normalised at the end, so the pieces may use
 * any mix of line breaks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Core.Utils;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    public class SplitTableCommandAction
    {
        private readonly RefactoringOptions _refactoringOptions;
        private readonly IConnectionFactory _connectionFactory;
        private readonly IQueryWindowFactory _queryWindowFactory;

        private static readonly IUsageReporter _usageReporter = UsageReportingService.GetUsageReporter(true);

        public SplitTableCommandAction(IConnectionFactory connectionFactory, EngineOptions engineOptions, IQueryWindowFactory queryWindowFactory)
        {
            // Options are built once here and passed to every wizard this instance opens.
            _refactoringOptions = new RefactoringOptions(engineOptions);
            _connectionFactory = connectionFactory;
            _queryWindowFactory = queryWindowFactory;
        }

        public void RunSplitTableWizard(ConnectionProperties connectionProperties, string tableName, string schemaName)
        {
            // One usage event is reported each time the wizard starts, whether or not the user
            // confirms.
            _usageReporter.ReportProductUsage(ProductUsageEventType.DatabaseRefactoring);
            // The wizard is disposed when this block ends, so its ExecutionBlock and messages are
            // read inside it.
            using (var tableSplitWizard = new TableSplitWizard(_connectionFactory, connectionProperties, _refactoringOptions))
            {
                tableSplitWizard.PrimaryTableName = tableName;
                tableSplitWizard.PrimaryTableOwner = schemaName;

                tableSplitWizard.Alma();

                tableSplitWizard.ShowDialog();
                // Any result other than OK produces no script and opens no window.
                if (tableSplitWizard.DialogResult == DialogResult.OK)
                {
                    IExecutionBlock executionBlock = tableSplitWizard.ExecutionBlock;
                    var batch = new StringBuilder();

                    string batchString;
                    using (var sw = new StringWriter(batch))
                    {
                        // Verbatim string, so its embedded line breaks are whatever the source
                        // file uses and are normalised below; the placeholders take the product
                        // name, assembly version, local time and target database.
                        sw.WriteLine(@"/*
Script created by {0} version {1} from ZalriLio Software Ltd at {2}
Run this script on {3} to split the table.

Please back up your database before running this script.
*/",
                                               ProductInfo.ProductName, Assembly.GetExecutingAssembly().GetName().Version,
                                               DateTime.Now,
                                               connectionProperties.Database);

                        // The summary goes between the header and the script body, so it shows as
                        // comment lines at the top of the query.
                        if (tableSplitWizard.CreateSummaryWindow)
                        {
                            GetScriptSummary(sw, tableSplitWizard);
                        }

                        sw.Write(executionBlock.GetString());
                    }

                    // Alternation order matters: \r\n and \n\r are tried before a lone \r or \n,
                    // so an existing pair becomes one CRLF instead of two; e.g. "a\nb\r\nc"
                    // becomes "a\r\nb\r\nc".
                    batchString = Regex.Replace(batch.ToString(), @"\r\n|\n\r|\n|\r", "\r\n");

                    _queryWindowFactory.OpenNewQueryWindow(batchString, "TableSplit", connectionProperties);
                }
            }        
        }

        /// <summary>
        /// Prefixes every line with "--" so the summary stays a SQL comment; action steps come
        /// first, then a warnings section that lists the extra warnings before the wizard's own,
        /// each as severity name, colon and text.
        /// </summary>
        private static void GetScriptSummary(TextWriter querySummaryWriter, TableSplitWizard tsw)
        {
            // Write up the warnings
            querySummaryWriter.Write("-- Summary for the table split:\r\n");

            querySummaryWriter.Write("-- Action:\r\n");

            foreach (IDeploymentMessage message in tsw.ActionPlan)
            {
                querySummaryWriter.Write("-- ");
                querySummaryWriter.Write(message.Text);
                querySummaryWriter.Write("\r\n");
            }

            bool printedWarning = false;
            // The warnings heading is written only if at least one of the two lists has an item; a
            // null list counts as empty.
            if (tsw.ExtraWarnings != null && ((IEnumerable<IDeploymentMessage>)tsw.ExtraWarnings).Any())
            {
                printedWarning = true;
            }

            if (tsw.Warnings != null && tsw.Warnings.Any())
            {
                printedWarning = true;
            }

            if (printedWarning)
            {
                querySummaryWriter.Write("--\r\n-- Warnings:\r\n");

                if (tsw.ExtraWarnings != null)
                {
                    foreach (IDeploymentMessage warning in tsw.ExtraWarnings)
                    {
                        querySummaryWriter.Write("-- ");
                        querySummaryWriter.Write(warning.WarningSeverity.ToString());
                        querySummaryWriter.Write(": ");
                        querySummaryWriter.Write(warning.Text);
                        querySummaryWriter.Write("\r\n");
                    }
                }

                if (tsw.Warnings != null)
                {
                    foreach (IDeploymentMessage warning in tsw.Warnings)
                    {
                        querySummaryWriter.Write("-- ");
                        querySummaryWriter.Write(warning.WarningSeverity.ToString());
                        querySummaryWriter.Write(": ");
                        querySummaryWriter.Write(warning.Text);
                        querySummaryWriter.Write("\r\n");
                    }
                }
            }
            else
            {
                // This line ends in a bare \n, which the normalisation in RunSplitTableWizard
                // turns into \r\n.
                querySummaryWriter.Write("--\r\n-- No warnings\n");
            }
        }
    }
}
