/*
 * Shared flow for the Smart Rename menu items. A subclass supplies a configured wizard, this class
 * shows it, and on confirmation it assembles a T-SQL script from a header comment, an optional
 * summary and the wizard's execution block. It then opens that script in a new query window on the
 * node's connection; nothing is executed against the database here. Subclasses must return wizards
 * only for nodes that carry connection properties, because the node is cast to that type after the
 * dialog closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Dialogs;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Shell;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public abstract class RenameItemBase : ObjectExplorerMenuItemBase
	{
		#region Constants and Fields

		private readonly IQueryWindowFactory _queryWindowFactory;
		/// <summary>
		/// One reporter is shared by every instance.
		/// </summary>
		private static readonly IUsageReporter _usageReporter = UsageReportingService.GetUsageReporter(true);
        protected IConnectionPropertiesConverter ConnectionPropertiesConverter { get; }

		#endregion

		protected RenameItemBase(IDteAddinServices services, IObjectExplorer objectExplorer, ILicence licence, string name, IQueryWindowFactory queryWindowFactory, IConnectionPropertiesConverter connectionPropertiesConverter)
			: base(services, objectExplorer, licence, name)
		{
			_queryWindowFactory = queryWindowFactory;
			ConnectionPropertiesConverter = connectionPropertiesConverter;
		}

		public override string ItemText => "Smart Rename...";

		/// <summary>
		/// Returns a wizard already set up for the node; the caller owns it and disposes it.
		/// </summary>
		internal abstract IRenameWizard GetWizard(IObjectExplorerNode node);

		protected override void OnUIThreadAction(IObjectExplorerNode node)
		{
			_usageReporter.ReportProductUsage(ProductUsageEventType.DatabaseRefactoring);

            using (var renameWizard = GetWizard(node))
            {
                renameWizard.ShowDialog();

                // Cancel or any other result ends the flow without building a script.
                if (renameWizard.DialogResult != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                if (string.IsNullOrEmpty(renameWizard.NewName))
                {
                    return;
                }

                var executionBlock = renameWizard.ExecutionBlock;
                var querySummary = new StringBuilder();
                var cpNode = (IObjectExplorerNodeWithAssociatedConnection)node;

                using (var querySummaryWriter = new System.IO.StringWriter(querySummary))
                {
                    // The header is a block comment naming the product, this assembly's version,
                    // the local time and the database the script targets.
                    querySummaryWriter.WriteLine(
                        "/*\r\nScript created by {0} version {1} from Contoso Inc at {2}\r\nRun this script on {3} to perform the Smart Rename refactoring.\r\n\r\nPlease back up your database before running this script.\r\n*/",
                        ZalriLio.SqlPrompt.Metadata.ProductInfo.ProductName, Assembly.GetExecutingAssembly().GetName().Version, DateTime.Now, cpNode.ConnectionProperties.Database);

                    // The summary sits between the header and the execution block, so the reader
                    // sees it before the statements.
                    if (renameWizard.CreateSummaryWindow)
                    {
                        GetSummaryScript(renameWizard, querySummaryWriter);
                    }

                    querySummaryWriter.Write(executionBlock.GetString());
                }

                // The assembled text, not a file, is handed to the new window.
                _queryWindowFactory.OpenNewQueryWindow(querySummary.ToString(), "SmartRename", cpNode.ConnectionProperties);
            }
		}

		private static void GetSummaryScript(IRenameWizard renameWizard, TextWriter querySummaryWriter)
		{
			querySummaryWriter.Write("-- Summary for the smart rename:\r\n");
			querySummaryWriter.Write("--\r\n-- Action:\n");
			foreach (var message in renameWizard.ActionPlan)
			{
				querySummaryWriter.Write("-- ");
				querySummaryWriter.Write(message.Text);
				querySummaryWriter.Write("\r\n");
			}

			var warnings = renameWizard.Warnings;
			if (warnings.Any())
			{
				querySummaryWriter.Write("--\r\n-- Warnings:\r\n");
				foreach (var wizardWarning in warnings)
				{
					querySummaryWriter.Write("-- ");
					querySummaryWriter.Write(wizardWarning.WarningSeverity);
					querySummaryWriter.Write(": ");
					querySummaryWriter.Write(wizardWarning.Text);
					querySummaryWriter.Write("\r\n");
				}
			}
			else
			{
				querySummaryWriter.Write("--\r\n-- No warnings\r\n");
			}
		}
	}
}
