/*
 * Shows the outcome of a synchronization wizard run as a wizard page with three tabs. The first
 * tab is the deployment script, or the affected files when the action is GenerateReport; the other
 * two are a grouped summary of sync actions and the warnings. The constructor injects services,
 * builds the designer controls, finishes grid, view-model and splitter setup, subscribes to the
 * controller's SyncScriptChanged event and arranges the tabs. Each time that event fires, every
 * tab, the object count and IsValid are rebuilt from the controller's DeploymentResult. Above the
 * tabs, only the operations strip for the selected tab is visible; each strip copies its tab's
 * content to the clipboard, and the script strip also finds text and saves the script.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Controls._Resources;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries.ViewModels;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Warnings;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Warnings.ViewModels;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.Shared.Controls.TextBoxControls;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
	/// <summary>
	/// Wizard page whose content is driven entirely by the controller passed to the constructor; it
	/// holds no deployment data of its own beyond what the controls display.
	/// </summary>
	internal sealed class SyncReviewPage : SyncPageBase
	{
		private IContainer components;

		private ZalriLio.Honeycomb.Winforms.HoneycombTabControl m_TabControl;

		private TabPage tabSyncScript;

		private TabPage tabSummary;

		private TabPage tabWarnings;

		private ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes.SqlTextBox m_SyncScriptTextBox;

		private DevExpress.XtraGrid.Columns.GridColumn m_WarningsGridColumn;

		private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit1;

		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;

		private SummaryGroupsDataGridView m_SummaryGroupsGridView;

		private TabPage tabFolderFiles;

		private DataGridView m_FilesDataGrid;

		private SplitContainer m_SummarySplitContainer;

		private TableLayoutPanel tableLayoutPanel1;

		private TableLayoutPanel tableLayoutPanel2;

		private FlowLayoutPanel flowLayoutPanel1;

		private Label m_ObjectNumber;

		private Label m_ObjectNumberLabel;

		private Panel panel2;

		private TableLayoutPanel m_WarningOperations;

		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_CopyWarningsBtn;

		private TableLayoutPanel m_FileOperations;

		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_CopyFilesBtn;

		private TableLayoutPanel m_SummaryOperations;

		private Label m_ViewByLabel;

		private ComboBox m_ViewByComboBox;

		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_CopyActionsBtn;

		private TableLayoutPanel m_DeploymentScriptOperations;

		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_FindUp;

		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_FindDown;

		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_SaveScriptBtn;

		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_CopyScriptButton;

		private Label m_FindLabel;

		private TextBox m_SearchText;

		private System.Windows.Forms.Integration.ElementHost m_WarningsPanelHost;

		private System.Windows.Forms.Integration.ElementHost m_SummaryDetailsHost;

		/// <summary>
		/// Source of the sync action, the deployment result, selections, warnings and issues; also
		/// raises SyncScriptChanged, which triggers a refresh of this page.
		/// </summary>
		private readonly ISynchronizationWizardController m_Controller;

		private readonly ILogger m_Logger;

		/// <summary>
		/// Shared with the hosted WarningsPanel as its DataContext; SetWarnings replaces its list
		/// and the copy button reads it back.
		/// </summary>
		private WarningsPanelViewModel m_WarningsPanelViewModel;

		/// <summary>
		/// The call order matters: injection fills LoggingService before GetLogger reads it, and
		/// InitializeComponent must create the controls before the setup methods touch them.
		/// </summary>
		public SyncReviewPage(ISynchronizationWizardController controller)
		{
			m_Controller = controller;
			ObjectFactory.Inject(this);
			m_Logger = LoggingService.GetLogger("Project Service");
			InitializeComponent();
			SetUpDataGridViews();
			SetUpController();
			SetUpTabControl();
		}

		[Ninject.Inject]
		[Obfuscation(Exclude = true)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IErrorService ErrorService { get; set; }

		[Ninject.Inject]
		[Obfuscation(Exclude = true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ILoggingService LoggingService { get; set; }

		[Ninject.Inject]
		[Obfuscation(Exclude = true)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IDeploymentScriptSettingsService DeploymentScriptSettingsService { get; set; }

		[Ninject.Inject]
		[Obfuscation(Exclude = true)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IFur Fur { get; set; }

		/// <summary>
		/// Picks the help topic from the selected tab; the script tab and the files tab both fall
		/// through to the deployment-script topic.
		/// </summary>
		public override HelpContextId HelpContextId
		{
			get
			{
				TabPage selectedTab = m_TabControl.SelectedTab;
				if (selectedTab == tabWarnings)
				{
					return HelpContextId.ReviewWarningsPage;
				}
				if (selectedTab == tabSummary)
				{
					return HelpContextId.ReviewSummaryPage;
				}
				return HelpContextId.ReviewDeploymentScriptPage;
			}
		}

		public override void OnShowPage()
		{
			SetUpTabControl();
			// The title also follows the action, so that a report run does not claim to review a
			// deployment script.
			base.Text = (m_Controller.SyncAction == SynchronizationAction.GenerateReport) ? "Review" : "Review Deployment Script";
		}

		/// <summary>
		/// Builds an unnamed column that takes up the remaining width of a grid.
		/// </summary>
		private DataGridViewColumn GetFillColumn()
		{
			return new DataGridViewColumn(new DataGridViewTextBoxCell())
			{
				Name = string.Empty,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
			};
		}

		/// <summary>
		/// Adds one content-sized column to the summary grid before the combo box is filled,
		/// because setting SelectedIndex to 0 raises SelectedIndexChanged. That handler renames
		/// Columns[0] and calls SetSummary, which does nothing while DeploymentResult is still
		/// null.
		/// </summary>
		private void SetUpDataGridViews()
		{
			m_SummaryGroupsGridView.Columns.Add(new DataGridViewColumn(new DataGridViewTextBoxCell())
			{
				AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
				Name = string.Empty
			});
			m_FilesDataGrid.Columns.Add(new DataGridViewColumn(new DataGridViewTextBoxCell())
			{
				Name = "Affected files",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
			});
			m_SummaryGroupsGridView.Columns.Add(GetFillColumn());
			// Adds one combo item per SummaryGroupBy value, in enum order, so index 0 is the first
			// declared grouping.
			System.Array.ForEach((SummaryGroupBy[])System.Enum.GetValues(typeof(SummaryGroupBy)), delegate (SummaryGroupBy i)
			{
				m_ViewByComboBox.Items.Add(new GroupByItem(i));
			});
			m_ViewByComboBox.SelectedIndex = 0;
			// The same view model goes to the WPF details panel and to the grid, so the panel
			// shows whatever the grid writes into it.
			SummaryDetailsViewModel summaryDetailsViewModel = new SummaryDetailsViewModel();
			((SummaryDetailsPanel)m_SummaryDetailsHost.Child).DataContext = summaryDetailsViewModel;
			m_SummaryGroupsGridView.SummaryDetailsViewModel = summaryDetailsViewModel;
			m_WarningsPanelViewModel = new WarningsPanelViewModel();
			((Warnings.WarningsPanel)m_WarningsPanelHost.Child).DataContext = m_WarningsPanelViewModel;
			// Scales the 300-pixel splitter position by the screen DPI: at 144 DPI it becomes 300
			// × 1.5 = 450, and at 96 DPI it stays 300.
			int splitterDistance;
			using (var graphics = CreateGraphics())
			{
				splitterDistance = (int)(300.0 * (graphics.DpiY / 96.0));
			}

			m_SummarySplitContainer.SplitterDistance = splitterDistance;
		}

		private void SetUpController()
		{
			m_Controller.SyncScriptChanged += SyncScriptChanged;
		}

		/// <summary>
		/// Rebuilds the tab list each time the page is shown, because the action can change between
		/// visits. The first slot holds the files tab for a report and the script tab otherwise.
		/// Both sets have three tabs, so the restored index keeps Summary or Warnings selected
		/// across a switch.
		/// </summary>
		private void SetUpTabControl()
		{
			int selectedIndex = m_TabControl.SelectedIndex;
			m_TabControl.Controls.Clear();
			if (m_Controller.SyncAction == SynchronizationAction.GenerateReport)
			{
				m_TabControl.Controls.Add(tabFolderFiles);
			}
			else
			{
				m_TabControl.Controls.Add(tabSyncScript);
			}
			m_TabControl.Controls.Add(tabSummary);
			m_TabControl.Controls.Add(tabWarnings);
			m_TabControl.SelectedIndex = selectedIndex;
			// The operations strips must be updated here too, because setting SelectedIndex to an
			// unchanged value does not raise SelectedIndexChanged.
			MakeSelectedTabOperationsVisible();
		}

		/// <summary>
		/// Refreshes every tab from the new deployment result. SetWarnings runs after the script
		/// and summary are filled and may switch to the Warnings tab.
		/// </summary>
		private void SyncScriptChanged(object sender, System.EventArgs e)
		{
			PopulateFilesDataGrid();
			m_SyncScriptTextBox.Populate(m_Controller.DeploymentResult.DeploymentScript.Lines);
			SetSummary();
			SetWarnings();
			// Included dependencies count as well: 3 selected plus 2 dependencies gives 5, so the
			// container name is asked for in plural form.
			int totalNumberOfObjectsToDeploy = m_Controller.SelectedObjects.Count + m_Controller.IncludedDependencies.Count;
			m_ObjectNumberLabel.Text = string.Format("{0} selected for deployment", SQLApplication.GetSyncContainerName(totalNumberOfObjectsToDeploy > 1, true));
			SetObjectCount(m_ObjectNumber, m_ObjectNumberLabel, totalNumberOfObjectsToDeploy);
			// The wizard can only move on when at least one sync action was produced.
			IsValid = m_Controller.DeploymentResult.SyncActions.Count > 0;
		}

		/// <summary>
		/// Clears the grid first, so repeated refreshes do not stack rows. Each file action becomes
		/// one row whose single cell holds a FilesSummaryGroup built from the object type
		/// description and the file name.
		/// </summary>
		private void PopulateFilesDataGrid()
		{
			m_FilesDataGrid.Rows.Clear();
			foreach (ZalriLio.Compare.CommonUI.Shared.Model.Syncronization.ISyncFileAction syncFileAction in m_Controller.DeploymentResult.FileOperations.Actions)
			{
				FilesSummaryGroup filesSummaryGroup = new FilesSummaryGroup(ObjectTypeDescription.GetDescription(new ObjectType?(syncFileAction.ObjectType)), syncFileAction.FileName);
				DataGridViewRow dataGridViewRow = new DataGridViewRow();
				dataGridViewRow.Cells.Add(new SummaryDataGridViewGroupCell(filesSummaryGroup));
				m_FilesDataGrid.Rows.Add(dataGridViewRow);
			}
		}

		/// <summary>
		/// Copies one GroupTitle per row, each ended by CRLF; rows whose first cell is not a group
		/// cell are skipped.
		/// </summary>
		private void m_CopyFilesBtn_Click(object sender, System.EventArgs e)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			foreach (DataGridViewRow dataGridViewRow in m_FilesDataGrid.Rows)
			{
				SummaryDataGridViewGroupCell summaryDataGridViewGroupCell = dataGridViewRow.Cells[0] as SummaryDataGridViewGroupCell;
				if (summaryDataGridViewGroupCell != null)
				{
					FilesSummaryGroup filesSummaryGroup = (FilesSummaryGroup)summaryDataGridViewGroupCell.Value;
					stringBuilder.Append(filesSummaryGroup.GroupTitle);
					stringBuilder.Append("\r\n");
				}
			}
			ClipboardHelper.SetDataObject(stringBuilder.ToString(), true);
		}

		private void m_TabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			MakeSelectedTabOperationsVisible();
		}

		/// <summary>
		/// The four strips are docked on top of one another in the same panel, so showing only the
		/// one for the selected tab keeps them from overlapping.
		/// </summary>
		private void MakeSelectedTabOperationsVisible()
		{
			m_DeploymentScriptOperations.Visible = (m_TabControl.SelectedTab == tabSyncScript);
			m_SummaryOperations.Visible = (m_TabControl.SelectedTab == tabSummary);
			m_WarningOperations.Visible = (m_TabControl.SelectedTab == tabWarnings);
			m_FileOperations.Visible = (m_TabControl.SelectedTab == tabFolderFiles);
		}

		/// <summary>
		/// The button's Enabled state follows the search result, so a search that finds nothing
		/// greys it out until the caret moves or the search text changes.
		/// </summary>
		private void m_FindDown_Click(object sender, System.EventArgs e)
		{
			m_FindDown.Enabled = m_SyncScriptTextBox.FindString(m_SearchText.Text, true, false);
		}

		private void m_FindUp_Click(object sender, System.EventArgs e)
		{
			m_FindUp.Enabled = m_SyncScriptTextBox.FindString(m_SearchText.Text, false, false);
		}

		private void m_SearchText_TextChanged(object sender, System.EventArgs e)
		{
			// Both directions are disabled for empty text, so no search runs on an empty string.
			bool enabled = m_SearchText.Text.Length > 0;
			m_FindUp.Enabled = enabled;
			m_FindDown.Enabled = enabled;
		}

		private void m_SyncScriptTextBox_CaretPositionChanged(object sender, CaretPositionChangedEventArgs e)
		{
			m_FindUp.Enabled = true;
			m_FindDown.Enabled = true;
		}

		/// <summary>
		/// Enter searches downward, and SuppressKeyPress keeps the key from reaching the text box,
		/// which has AcceptsReturn set.
		/// </summary>
		private void m_SearchText_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				m_FindDown_Click(this, System.EventArgs.Empty);
				e.SuppressKeyPress = true;
			}
		}

		/// <summary>
		/// Script lines may end in CR; trimming it before AppendLine prevents a doubled carriage
		/// return on each copied line.
		/// </summary>
		private void m_CopyScriptButton_Click(object sender, System.EventArgs e)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			foreach (string value in m_Controller.DeploymentResult.DeploymentScript.Lines)
			{
				stringBuilder.AppendLine(value.TrimEnd('\r'));
			}
			ClipboardHelper.SetText(stringBuilder.ToString());
			Fur.ReportFeatureUsage(FeatureEventType.DeploymentScriptCopied, new ZalriLio.DalbeBex.Engine.Facts.FurPayload());
		}

		/// <summary>
		/// The suggested file name comes from the configured script folder plus the source and
		/// target names, and the initial directory comes from the controller.
		/// </summary>
		private void m_SaveScriptBtn_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				Filter = "Query files (*.sql)|*.sql",
				FileName = FileNameGenerator.GetFileInfo(DeploymentScriptSettingsService.DeploymentScriptFolderPath, m_Controller.SourceName, m_Controller.TargetName, ".sql").FullName,
				InitialDirectory = m_Controller.SaveSyncScriptFileInfo.DirectoryName
			};
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					System.IO.FileInfo fileInfo = new System.IO.FileInfo(saveFileDialog.FileName);
					// The chosen folder is stored before the save, so it is kept even when writing
					// the script fails.
					DeploymentScriptSettingsService.DeploymentScriptFolderPath = fileInfo.DirectoryName;
					m_Controller.DeploymentResult.SaveScript(fileInfo, EncodingTypeUtils.GetEncoding(m_Controller.ScriptEncodingType));
					Fur.ReportFeatureUsage(FeatureEventType.DeploymentScriptSaved, new ZalriLio.DalbeBex.Engine.Facts.FurPayload());
				}
				catch (System.Exception ex)
				{
					string text = "Error saving script: " + ex.Message;
					m_Logger.Error(text, new object[]
					{
						ex
					});
					ErrorService.DisplayError(ex, text);
				}
			}
		}

		/// <summary>
		/// Does nothing until a deployment result exists; otherwise it regroups the sync actions by
		/// the grouping chosen in the combo box.
		/// </summary>
		private void SetSummary()
		{
			if (m_Controller.DeploymentResult != null)
			{
				SummaryGroupBy groupBy = ((GroupByItem)m_ViewByComboBox.SelectedItem).GroupBy;
				m_SummaryGroupsGridView.Summary = new Summary(m_Controller.DeploymentResult.SyncActions, m_Controller.Direction, groupBy);
			}
		}

		/// <summary>
		/// Regroups the summary, then renames the first column to match, for example "Objects
		/// affected" for the Object grouping.
		/// </summary>
		private void m_ViewByComboBox_SelectedItemChanged(object sender, System.EventArgs e)
		{
			SetSummary();
			GroupByItem groupByItem = (GroupByItem)m_ViewByComboBox.SelectedItem;
			m_SummaryGroupsGridView.Columns[0].Name = groupByItem.GroupsColumnName;
		}

		/// <summary>
		/// Writes each group title, then that group's action descriptions, each on its own line and
		/// indented by a tab.
		/// </summary>
		private void m_CopyActionsBtn_Click(object sender, System.EventArgs e)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			foreach (SummaryGroup summaryGroup in m_SummaryGroupsGridView.Summary)
			{
				stringBuilder.AppendLine(summaryGroup.GroupTitle);
				foreach (ISyncAction syncAction in summaryGroup.SyncActions)
				{
					stringBuilder.Append("\t");
					stringBuilder.AppendLine(syncAction.Description);
				}
			}
			ClipboardHelper.SetDataObject(stringBuilder.ToString(), true);
		}

		/// <summary>
		/// Merges the controller's warnings with those derived from sync issues and sorts them with
		/// the default comparer. When there are any, the tab title shows the count, e.g. "Warnings
		/// (4)", and the tab is brought to the front.
		/// </summary>
		private void SetWarnings()
		{
			List<IWarning> warnings = new List<IWarning>(m_Controller.SyncWarnings);
			warnings.AddRange(GetWarnings());
			warnings.Sort();
			m_WarningsPanelViewModel.Warnings = warnings;
			if (warnings.Count > 0)
			{
				tabWarnings.Text = string.Format("Warnings ({0})", warnings.Count);
				m_TabControl.SelectedTab = tabWarnings;
				return;
			}
			tabWarnings.Text = "Warnings";
		}

		/// <summary>
		/// Lazily flattens the warnings of every sync issue into one sequence.
		/// </summary>
		private IEnumerable<IWarning> GetWarnings()
		{
			foreach (NotifyIssue notifyIssue in m_Controller.SyncIssues)
			{
				foreach (IWarning warning in notifyIssue.GetWarnings())
				{
					yield return warning;
				}
			}
			yield break;
		}

		/// <summary>
		/// Writes one block per warning: severity, the object name only when HasDifference is true,
		/// the title, the description, and a dashed separator.
		/// </summary>
		private void m_CopyWarningsBtn_Click(object sender, System.EventArgs e)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			using (IEnumerator<IWarning> enumerator = m_WarningsPanelViewModel.Warnings.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IWarning warning = enumerator.Current;
					stringBuilder.Append("Severity: ");
					stringBuilder.AppendLine(warning.Severity.ToString());
					if (warning.HasDifference)
					{
						stringBuilder.Append("Object: ");
						stringBuilder.AppendLine(warning.FullyQualifiedName);
					}
					stringBuilder.Append("Title: ");
					stringBuilder.AppendLine(warning.Title);
					stringBuilder.AppendLine(warning.Description);
					stringBuilder.Append("----------------------------------------------------\r\n");
				}
			}
			ClipboardHelper.SetDataObject(stringBuilder.ToString(), true);
		}

		/// <summary>
		/// Empties the script text box before the designer container is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_SyncScriptTextBox.Populate(new IndexableList<string>(new System.Collections.Generic.List<string>(0)));

				IContainer container = components;
				container?.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The tab control starts with all four tabs; SetUpTabControl later keeps
		/// only three of them.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			m_TabControl = new ZalriLio.Honeycomb.Winforms.HoneycombTabControl();
			tabFolderFiles = new TabPage();
			m_FilesDataGrid = new DataGridView();
			tabSyncScript = new TabPage();
			m_SyncScriptTextBox = new ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes.SqlTextBox();
			tabSummary = new TabPage();
			m_SummarySplitContainer = new SplitContainer();
			m_SummaryGroupsGridView = new SummaryGroupsDataGridView();
			tabWarnings = new TabPage();
			m_WarningsGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
			repositoryItemMemoEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
			repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			tableLayoutPanel1 = new TableLayoutPanel();
			tableLayoutPanel2 = new TableLayoutPanel();
			flowLayoutPanel1 = new FlowLayoutPanel();
			m_ObjectNumber = new Label();
			m_ObjectNumberLabel = new Label();
			panel2 = new Panel();
			m_SummaryOperations = new TableLayoutPanel();
			m_ViewByLabel = new Label();
			m_ViewByComboBox = new ComboBox();
			m_CopyActionsBtn = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_DeploymentScriptOperations = new TableLayoutPanel();
			m_FindUp = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_FindDown = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_SaveScriptBtn = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_CopyScriptButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_FindLabel = new Label();
			m_SearchText = new TextBox();
			m_WarningOperations = new TableLayoutPanel();
			m_CopyWarningsBtn = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_FileOperations = new TableLayoutPanel();
			m_CopyFilesBtn = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_WarningsPanelHost = new System.Windows.Forms.Integration.ElementHost();
			m_SummaryDetailsHost = new System.Windows.Forms.Integration.ElementHost();
			m_TabControl.SuspendLayout();
			tabFolderFiles.SuspendLayout();
			((ISupportInitialize)m_FilesDataGrid).BeginInit();
			tabSyncScript.SuspendLayout();
			tabSummary.SuspendLayout();
			((ISupportInitialize)m_SummarySplitContainer).BeginInit();
			m_SummarySplitContainer.Panel1.SuspendLayout();
			m_SummarySplitContainer.Panel2.SuspendLayout();
			m_SummarySplitContainer.SuspendLayout();
			((ISupportInitialize)m_SummaryGroupsGridView).BeginInit();
			tabWarnings.SuspendLayout();
			((ISupportInitialize)repositoryItemMemoEdit1).BeginInit();
			((ISupportInitialize)repositoryItemTextEdit1).BeginInit();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			panel2.SuspendLayout();
			m_SummaryOperations.SuspendLayout();
			m_DeploymentScriptOperations.SuspendLayout();
			m_WarningOperations.SuspendLayout();
			m_FileOperations.SuspendLayout();
			SuspendLayout();
			// 
			// m_TabControl
			// 
			m_TabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_TabControl.Controls.Add(tabFolderFiles);
			m_TabControl.Controls.Add(tabSyncScript);
			m_TabControl.Controls.Add(tabSummary);
			m_TabControl.Controls.Add(tabWarnings);
			m_TabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
			m_TabControl.Font = new Font("Segoe UI", 8.25f);
			m_TabControl.Location = new Point(0, 40);
			m_TabControl.Margin = new Padding(0);
			m_TabControl.Name = "m_TabControl";
			m_TabControl.SelectedIndex = 0;
			m_TabControl.Size = new Size(869, 364);
			m_TabControl.TabIndex = 3;
			m_TabControl.SelectedIndexChanged += m_TabControl_SelectedIndexChanged;
			// 
			// tabFolderFiles
			// 
			tabFolderFiles.Controls.Add(m_FilesDataGrid);
			tabFolderFiles.Location = new Point(0, 21);
			tabFolderFiles.Margin = new Padding(0);
			tabFolderFiles.Name = "tabFolderFiles";
			tabFolderFiles.Size = new Size(869, 343);
			tabFolderFiles.TabIndex = 3;
			tabFolderFiles.Text = "Files";
			tabFolderFiles.UseVisualStyleBackColor = true;
			// 
			// m_FilesDataGrid
			// 
			m_FilesDataGrid.AllowUserToAddRows = false;
			m_FilesDataGrid.AllowUserToDeleteRows = false;
			m_FilesDataGrid.AllowUserToResizeColumns = false;
			m_FilesDataGrid.AllowUserToResizeRows = false;
			m_FilesDataGrid.BackgroundColor = SystemColors.Window;
			m_FilesDataGrid.BorderStyle = BorderStyle.None;
			m_FilesDataGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
			m_FilesDataGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			m_FilesDataGrid.ColumnHeadersHeight = 31;
			dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = SystemColors.Window;
			dataGridViewCellStyle1.Font = new Font("Segoe UI", 8.25f);
			dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = SystemColors.Window;
			dataGridViewCellStyle1.SelectionForeColor = SystemColors.ControlText;
			dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
			m_FilesDataGrid.DefaultCellStyle = dataGridViewCellStyle1;
			m_FilesDataGrid.Dock = DockStyle.Fill;
			m_FilesDataGrid.EnableHeadersVisualStyles = false;
			m_FilesDataGrid.Location = new Point(0, 0);
			m_FilesDataGrid.Margin = new Padding(0);
			m_FilesDataGrid.MultiSelect = false;
			m_FilesDataGrid.Name = "m_FilesDataGrid";
			m_FilesDataGrid.ReadOnly = true;
			m_FilesDataGrid.RowHeadersVisible = false;
			m_FilesDataGrid.RowTemplate.Height = 24;
			m_FilesDataGrid.Size = new Size(869, 343);
			m_FilesDataGrid.StandardTab = true;
			m_FilesDataGrid.TabIndex = 2;
			// 
			// tabSyncScript
			// 
			tabSyncScript.Controls.Add(m_SyncScriptTextBox);
			tabSyncScript.Location = new Point(0, 21);
			tabSyncScript.Name = "tabSyncScript";
			tabSyncScript.Size = new Size(869, 343);
			tabSyncScript.TabIndex = 0;
			tabSyncScript.Text = "Deployment Script";
			tabSyncScript.UseVisualStyleBackColor = true;
			// 
			// m_SyncScriptTextBox
			// 
			m_SyncScriptTextBox.BackColor = SystemColors.Window;
			m_SyncScriptTextBox.CaseSensitiveSearch = false;
			m_SyncScriptTextBox.Dock = DockStyle.Fill;
			m_SyncScriptTextBox.EnableSyntaxHighlighting = true;
			m_SyncScriptTextBox.FindMenuItemChecked = false;
			m_SyncScriptTextBox.Font = new Font("Lucida Console", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			m_SyncScriptTextBox.HighlightBorderColor = SystemColors.WindowText;
			m_SyncScriptTextBox.HighlightColor = Color.Empty;
			m_SyncScriptTextBox.HighlightCurrentLine = false;
			m_SyncScriptTextBox.HighlightWithoutFocus = true;
			m_SyncScriptTextBox.Location = new Point(0, 0);
			m_SyncScriptTextBox.Name = "m_SyncScriptTextBox";
			m_SyncScriptTextBox.Size = new Size(869, 343);
			m_SyncScriptTextBox.TabIndex = 5;
			m_SyncScriptTextBox.TabWidth = 8;
			m_SyncScriptTextBox.CaretPositionChanged += m_SyncScriptTextBox_CaretPositionChanged;
			// 
			// tabSummary
			// 
			tabSummary.Controls.Add(m_SummarySplitContainer);
			tabSummary.Location = new Point(0, 21);
			tabSummary.Name = "tabSummary";
			tabSummary.Size = new Size(869, 343);
			tabSummary.TabIndex = 1;
			tabSummary.Text = "Summary";
			tabSummary.UseVisualStyleBackColor = true;
			// 
			// m_SummarySplitContainer
			// 
			m_SummarySplitContainer.BackColor = Color.FromArgb(224, 224, 224);
			m_SummarySplitContainer.Dock = DockStyle.Fill;
			m_SummarySplitContainer.Location = new Point(0, 0);
			m_SummarySplitContainer.Name = "m_SummarySplitContainer";
			m_SummarySplitContainer.Panel1.Controls.Add(m_SummaryGroupsGridView);
			m_SummarySplitContainer.Panel1MinSize = 50;
			m_SummarySplitContainer.Panel2.Controls.Add(m_SummaryDetailsHost);
			m_SummarySplitContainer.Panel2MinSize = 50;
			m_SummarySplitContainer.Size = new Size(869, 343);
			m_SummarySplitContainer.SplitterDistance = 450;
			m_SummarySplitContainer.TabIndex = 6;
			// 
			// m_SummaryGroupsGridView
			// 
			m_SummaryGroupsGridView.AllowUserToAddRows = false;
			m_SummaryGroupsGridView.AllowUserToDeleteRows = false;
			m_SummaryGroupsGridView.AllowUserToResizeColumns = false;
			m_SummaryGroupsGridView.AllowUserToResizeRows = false;
			m_SummaryGroupsGridView.BackgroundColor = SystemColors.Window;
			m_SummaryGroupsGridView.BorderStyle = BorderStyle.None;
			m_SummaryGroupsGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
			m_SummaryGroupsGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
			m_SummaryGroupsGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			m_SummaryGroupsGridView.ColumnHeadersHeight = 35;
			m_SummaryGroupsGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			m_SummaryGroupsGridView.Dock = DockStyle.Fill;
			m_SummaryGroupsGridView.EnableHeadersVisualStyles = false;
			m_SummaryGroupsGridView.Location = new Point(0, 0);
			m_SummaryGroupsGridView.Margin = new Padding(2, 3, 3, 3);
			m_SummaryGroupsGridView.MultiSelect = false;
			m_SummaryGroupsGridView.Name = "m_SummaryGroupsGridView";
			m_SummaryGroupsGridView.ReadOnly = true;
			m_SummaryGroupsGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			m_SummaryGroupsGridView.RowHeadersVisible = false;
			m_SummaryGroupsGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			m_SummaryGroupsGridView.Size = new Size(450, 343);
			m_SummaryGroupsGridView.StandardTab = true;
			m_SummaryGroupsGridView.Summary = null;
			m_SummaryGroupsGridView.TabIndex = 4;
			// 
			// m_SummaryDetailsHost
			// 
			m_SummaryDetailsHost.Dock = DockStyle.Fill;
			m_SummaryDetailsHost.Location = new Point(0, 0);
			m_SummaryDetailsHost.TabIndex = 2;
			m_SummaryDetailsHost.Child = new SummaryDetailsPanel();
			m_SummaryDetailsHost.BackColor = SystemColors.Window;
			// 
			// tabWarnings
			// 
			tabWarnings.Controls.Add(m_WarningsPanelHost);
			tabWarnings.Location = new Point(0, 21);
			tabWarnings.Name = "tabWarnings";
			tabWarnings.Size = new Size(869, 343);
			tabWarnings.TabIndex = 2;
			tabWarnings.Text = "Warnings";
			tabWarnings.UseVisualStyleBackColor = true;
			// 
			// m_WarningsPanelHost
			// 
			m_WarningsPanelHost.Dock = DockStyle.Fill;
			m_WarningsPanelHost.Location = new Point(0, 0);
			m_WarningsPanelHost.TabIndex = 2;
			m_WarningsPanelHost.Child = new Warnings.WarningsPanel();
			// 
			// m_WarningsGridColumn
			// 
			m_WarningsGridColumn.Caption = "Warning";
			m_WarningsGridColumn.ColumnEdit = repositoryItemMemoEdit1;
			m_WarningsGridColumn.FieldName = "Text";
			m_WarningsGridColumn.Name = "m_WarningsGridColumn";
			m_WarningsGridColumn.UnboundType = DevExpress.Data.UnboundColumnType.String;
			m_WarningsGridColumn.Visible = true;
			m_WarningsGridColumn.VisibleIndex = 0;
			// 
			// repositoryItemMemoEdit1
			// 
			repositoryItemMemoEdit1.Appearance.Options.UseTextOptions = true;
			repositoryItemMemoEdit1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			repositoryItemMemoEdit1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			repositoryItemMemoEdit1.Name = "repositoryItemMemoEdit1";
			// 
			// repositoryItemTextEdit1
			// 
			repositoryItemTextEdit1.Appearance.Options.UseTextOptions = true;
			repositoryItemTextEdit1.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			repositoryItemTextEdit1.AutoHeight = false;
			repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
			tableLayoutPanel1.Controls.Add(m_TabControl, 0, 1);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.Size = new Size(869, 404);
			tableLayoutPanel1.TabIndex = 0;
			// 
			// tableLayoutPanel2
			// 
			tableLayoutPanel2.ColumnCount = 2;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel2.Controls.Add(flowLayoutPanel1, 0, 0);
			tableLayoutPanel2.Controls.Add(panel2, 1, 0);
			tableLayoutPanel2.Dock = DockStyle.Fill;
			tableLayoutPanel2.Location = new Point(3, 3);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 1;
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));
			tableLayoutPanel2.Size = new Size(863, 34);
			tableLayoutPanel2.TabIndex = 1;
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.Anchor = AnchorStyles.Left;
			flowLayoutPanel1.AutoSize = true;
			flowLayoutPanel1.Controls.Add(m_ObjectNumber);
			flowLayoutPanel1.Controls.Add(m_ObjectNumberLabel);
			flowLayoutPanel1.Location = new Point(10, 7);
			flowLayoutPanel1.Margin = new Padding(10, 3, 3, 3);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new Size(200, 19);
			flowLayoutPanel1.TabIndex = 2;
			flowLayoutPanel1.WrapContents = false;
			// 
			// m_ObjectNumber
			// 
			m_ObjectNumber.Anchor = AnchorStyles.Left;
			m_ObjectNumber.AutoSize = true;
			m_ObjectNumber.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
			m_ObjectNumber.Location = new Point(3, 0);
			m_ObjectNumber.Name = "m_ObjectNumber";
			m_ObjectNumber.Size = new Size(17, 19);
			m_ObjectNumber.TabIndex = 3;
			m_ObjectNumber.Text = "0";
			// 
			// m_ObjectNumberLabel
			// 
			m_ObjectNumberLabel.Anchor = AnchorStyles.Left;
			m_ObjectNumberLabel.AutoSize = true;
			m_ObjectNumberLabel.Font = new Font("Segoe UI", 8.25f);
			m_ObjectNumberLabel.Location = new Point(26, 3);
			m_ObjectNumberLabel.Name = "m_ObjectNumberLabel";
			m_ObjectNumberLabel.Size = new Size(171, 13);
			m_ObjectNumberLabel.TabIndex = 4;
			m_ObjectNumberLabel.Text = "objects selected for deployment";
			// 
			// panel2
			// 
			panel2.Controls.Add(m_SummaryOperations);
			panel2.Controls.Add(m_DeploymentScriptOperations);
			panel2.Controls.Add(m_WarningOperations);
			panel2.Controls.Add(m_FileOperations);
			panel2.Dock = DockStyle.Fill;
			panel2.Location = new Point(216, 3);
			panel2.Name = "panel2";
			panel2.Size = new Size(644, 28);
			panel2.TabIndex = 5;
			// 
			// m_SummaryOperations
			// 
			m_SummaryOperations.ColumnCount = 3;
			m_SummaryOperations.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			m_SummaryOperations.ColumnStyles.Add(new ColumnStyle());
			m_SummaryOperations.ColumnStyles.Add(new ColumnStyle());
			m_SummaryOperations.Controls.Add(m_ViewByLabel, 0, 0);
			m_SummaryOperations.Controls.Add(m_ViewByComboBox, 1, 0);
			m_SummaryOperations.Controls.Add(m_CopyActionsBtn, 2, 0);
			m_SummaryOperations.Dock = DockStyle.Fill;
			m_SummaryOperations.Location = new Point(0, 0);
			m_SummaryOperations.Name = "m_SummaryOperations";
			m_SummaryOperations.RowCount = 1;
			m_SummaryOperations.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			m_SummaryOperations.Size = new Size(644, 28);
			m_SummaryOperations.TabIndex = 6;
			// 
			// m_ViewByLabel
			// 
			m_ViewByLabel.Anchor = AnchorStyles.Right;
			m_ViewByLabel.AutoSize = true;
			m_ViewByLabel.Location = new Point(373, 7);
			m_ViewByLabel.Name = "m_ViewByLabel";
			m_ViewByLabel.Size = new Size(50, 13);
			m_ViewByLabel.TabIndex = 7;
			m_ViewByLabel.Text = "&View by:";
			// 
			// m_ViewByComboBox
			// 
			m_ViewByComboBox.Anchor = AnchorStyles.Right;
			m_ViewByComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			m_ViewByComboBox.FormattingEnabled = true;
			m_ViewByComboBox.Location = new Point(429, 3);
			m_ViewByComboBox.Name = "m_ViewByComboBox";
			m_ViewByComboBox.Size = new Size(146, 21);
			m_ViewByComboBox.TabIndex = 8;
			m_ViewByComboBox.SelectedIndexChanged += m_ViewByComboBox_SelectedItemChanged;
			// 
			// m_CopyActionsBtn
			// 
			m_CopyActionsBtn.Anchor = AnchorStyles.Right;
			m_CopyActionsBtn.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Toolbar;
			m_CopyActionsBtn.Location = new Point(581, 4);
			m_CopyActionsBtn.Name = "m_CopyActionsBtn";
			m_CopyActionsBtn.Size = new Size(60, 20);
			m_CopyActionsBtn.TabIndex = 9;
			m_CopyActionsBtn.Text = "C&opy";
			m_CopyActionsBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
			m_CopyActionsBtn.UseVisualStyleBackColor = true;
			m_CopyActionsBtn.Click += m_CopyActionsBtn_Click;
			// 
			// m_DeploymentScriptOperations
			// 
			m_DeploymentScriptOperations.ColumnCount = 7;
			m_DeploymentScriptOperations.ColumnStyles.Add(new ColumnStyle());
			m_DeploymentScriptOperations.ColumnStyles.Add(new ColumnStyle());
			m_DeploymentScriptOperations.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
			m_DeploymentScriptOperations.ColumnStyles.Add(new ColumnStyle());
			m_DeploymentScriptOperations.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			m_DeploymentScriptOperations.ColumnStyles.Add(new ColumnStyle());
			m_DeploymentScriptOperations.ColumnStyles.Add(new ColumnStyle());
			m_DeploymentScriptOperations.Controls.Add(m_FindUp, 6, 0);
			m_DeploymentScriptOperations.Controls.Add(m_FindDown, 5, 0);
			m_DeploymentScriptOperations.Controls.Add(m_SaveScriptBtn, 0, 0);
			m_DeploymentScriptOperations.Controls.Add(m_CopyScriptButton, 1, 0);
			m_DeploymentScriptOperations.Controls.Add(m_FindLabel, 3, 0);
			m_DeploymentScriptOperations.Controls.Add(m_SearchText, 4, 0);
			m_DeploymentScriptOperations.Dock = DockStyle.Fill;
			m_DeploymentScriptOperations.Location = new Point(0, 0);
			m_DeploymentScriptOperations.Name = "m_DeploymentScriptOperations";
			m_DeploymentScriptOperations.RowCount = 1;
			m_DeploymentScriptOperations.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			m_DeploymentScriptOperations.Size = new Size(644, 28);
			m_DeploymentScriptOperations.TabIndex = 11;
			// 
			// m_FindUp
			// 
			m_FindUp.Anchor = AnchorStyles.Right;
			m_FindUp.BackColor = SystemColors.Control;
			m_FindUp.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Toolbar;
			m_FindUp.Image = Properties.Resources.up_16x16;
			m_FindUp.Location = new Point(621, 4);
			m_FindUp.Name = "m_FindUp";
			m_FindUp.Size = new Size(20, 20);
			m_FindUp.TabIndex = 17;
			m_FindUp.TextImageRelation = TextImageRelation.ImageBeforeText;
			m_FindUp.UseVisualStyleBackColor = true;
			m_FindUp.Click += m_FindUp_Click;
			// 
			// m_FindDown
			// 
			m_FindDown.Anchor = AnchorStyles.Right;
			m_FindDown.BackColor = SystemColors.Control;
			m_FindDown.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Toolbar;
			m_FindDown.Image = Properties.Resources.down_16x16;
			m_FindDown.Location = new Point(595, 4);
			m_FindDown.Name = "m_FindDown";
			m_FindDown.Size = new Size(20, 20);
			m_FindDown.TabIndex = 16;
			m_FindDown.TextImageRelation = TextImageRelation.ImageBeforeText;
			m_FindDown.UseVisualStyleBackColor = true;
			m_FindDown.Click += m_FindDown_Click;
			// 
			// m_SaveScriptBtn
			// 
			m_SaveScriptBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			m_SaveScriptBtn.BackColor = SystemColors.Control;
			m_SaveScriptBtn.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Toolbar;
			m_SaveScriptBtn.Image = Properties.Resources.save_16x16;
			m_SaveScriptBtn.Location = new Point(3, 3);
			m_SaveScriptBtn.Name = "m_SaveScriptBtn";
			m_SaveScriptBtn.Size = new Size(96, 21);
			m_SaveScriptBtn.TabIndex = 12;
			m_SaveScriptBtn.Text = "&Save Script...";
			m_SaveScriptBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
			m_SaveScriptBtn.UseVisualStyleBackColor = true;
			m_SaveScriptBtn.Click += m_SaveScriptBtn_Click;
			// 
			// m_CopyScriptButton
			// 
			m_CopyScriptButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			m_CopyScriptButton.BackColor = SystemColors.Control;
			m_CopyScriptButton.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Toolbar;
			m_CopyScriptButton.Location = new Point(105, 3);
			m_CopyScriptButton.Name = "m_CopyScriptButton";
			m_CopyScriptButton.Size = new Size(60, 20);
			m_CopyScriptButton.TabIndex = 13;
			m_CopyScriptButton.Text = "C&opy";
			m_CopyScriptButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			m_CopyScriptButton.UseVisualStyleBackColor = true;
			m_CopyScriptButton.Click += m_CopyScriptButton_Click;
			// 
			// m_FindLabel
			// 
			m_FindLabel.Anchor = AnchorStyles.Right;
			m_FindLabel.AutoSize = true;
			m_FindLabel.Location = new Point(191, 7);
			m_FindLabel.Name = "m_FindLabel";
			m_FindLabel.Size = new Size(30, 13);
			m_FindLabel.TabIndex = 14;
			m_FindLabel.Text = "&Find";
			// 
			// m_SearchText
			// 
			m_SearchText.AcceptsReturn = true;
			m_SearchText.Dock = DockStyle.Fill;
			m_SearchText.Location = new Point(227, 3);
			m_SearchText.Name = "m_SearchText";
			m_SearchText.Size = new Size(362, 22);
			m_SearchText.TabIndex = 15;
			m_SearchText.TextChanged += m_SearchText_TextChanged;
			m_SearchText.KeyDown += m_SearchText_KeyDown;
			// 
			// m_WarningOperations
			// 
			m_WarningOperations.ColumnCount = 2;
			m_WarningOperations.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			m_WarningOperations.ColumnStyles.Add(new ColumnStyle());
			m_WarningOperations.Controls.Add(m_CopyWarningsBtn, 1, 0);
			m_WarningOperations.Dock = DockStyle.Fill;
			m_WarningOperations.Location = new Point(0, 0);
			m_WarningOperations.Name = "m_WarningOperations";
			m_WarningOperations.RowCount = 1;
			m_WarningOperations.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			m_WarningOperations.Size = new Size(644, 28);
			m_WarningOperations.TabIndex = 18;
			// 
			// m_CopyWarningsBtn
			// 
			m_CopyWarningsBtn.Anchor = AnchorStyles.Right;
			m_CopyWarningsBtn.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Toolbar;
			m_CopyWarningsBtn.Location = new Point(581, 4);
			m_CopyWarningsBtn.Name = "m_CopyWarningsBtn";
			m_CopyWarningsBtn.Size = new Size(60, 20);
			m_CopyWarningsBtn.TabIndex = 19;
			m_CopyWarningsBtn.Text = "C&opy";
			m_CopyWarningsBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
			m_CopyWarningsBtn.UseVisualStyleBackColor = true;
			m_CopyWarningsBtn.Click += m_CopyWarningsBtn_Click;
			// 
			// m_FileOperations
			// 
			m_FileOperations.ColumnCount = 2;
			m_FileOperations.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			m_FileOperations.ColumnStyles.Add(new ColumnStyle());
			m_FileOperations.Controls.Add(m_CopyFilesBtn, 1, 0);
			m_FileOperations.Dock = DockStyle.Fill;
			m_FileOperations.Location = new Point(0, 0);
			m_FileOperations.Name = "m_FileOperations";
			m_FileOperations.RowCount = 1;
			m_FileOperations.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			m_FileOperations.Size = new Size(644, 28);
			m_FileOperations.TabIndex = 20;
			// 
			// m_CopyFilesBtn
			// 
			m_CopyFilesBtn.Anchor = AnchorStyles.Right;
			m_CopyFilesBtn.BackColor = SystemColors.Control;
			m_CopyFilesBtn.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Toolbar;
			m_CopyFilesBtn.Location = new Point(581, 4);
			m_CopyFilesBtn.Name = "m_CopyFilesBtn";
			m_CopyFilesBtn.Size = new Size(60, 20);
			m_CopyFilesBtn.TabIndex = 21;
			m_CopyFilesBtn.Text = "C&opy";
			m_CopyFilesBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
			m_CopyFilesBtn.UseVisualStyleBackColor = true;
			m_CopyFilesBtn.Click += m_CopyFilesBtn_Click;
			// 
			// SyncReviewPage
			// 
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tableLayoutPanel1);
			ForeColor = SystemColors.WindowText;
			Margin = new Padding(4);
			Name = "SyncReviewPage";
			SyncStepName = "Deploy";
			m_TabControl.ResumeLayout(false);
			tabFolderFiles.ResumeLayout(false);
			((ISupportInitialize)m_FilesDataGrid).EndInit();
			tabSyncScript.ResumeLayout(false);
			tabSummary.ResumeLayout(false);
			m_SummarySplitContainer.Panel1.ResumeLayout(false);
			m_SummarySplitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)m_SummarySplitContainer).EndInit();
			m_SummarySplitContainer.ResumeLayout(false);
			((ISupportInitialize)m_SummaryGroupsGridView).EndInit();
			tabWarnings.ResumeLayout(false);
			((ISupportInitialize)repositoryItemMemoEdit1).EndInit();
			((ISupportInitialize)repositoryItemTextEdit1).EndInit();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel2.PerformLayout();
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			panel2.ResumeLayout(false);
			m_SummaryOperations.ResumeLayout(false);
			m_SummaryOperations.PerformLayout();
			m_DeploymentScriptOperations.ResumeLayout(false);
			m_DeploymentScriptOperations.PerformLayout();
			m_WarningOperations.ResumeLayout(false);
			m_FileOperations.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Combo box item that wraps one SummaryGroupBy value and supplies its display text and the
		/// header for the summary grid's first column.
		/// </summary>
		private sealed class GroupByItem
		{
			public GroupByItem(SummaryGroupBy groupBy)
			{
				GroupBy = groupBy;
			}

			public SummaryGroupBy GroupBy { get; }

			/// <summary>
			/// The Modification and ModificationInOrder groupings share one header; any other value
			/// yields an empty header.
			/// </summary>
			public string GroupsColumnName
			{
				get
				{
					switch (GroupBy)
					{
						case SummaryGroupBy.Object:
							return "Objects affected";
						case SummaryGroupBy.Modification:
						case SummaryGroupBy.ModificationInOrder:
							return "Modifications";
						default:
							return string.Empty;
					}
				}
			}

			/// <summary>
			/// Equality and hash depend only on the grouping value, so two items for the same value
			/// count as equal.
			/// </summary>
			public override bool Equals(object obj)
			{
				GroupByItem other = obj as GroupByItem;
				return other != null && GroupBy == other.GroupBy;
			}

			public override int GetHashCode()
			{
				return GroupBy.GetHashCode();
			}

			/// <summary>
			/// Only ModificationInOrder gets custom wording; every other value is shown by its enum
			/// name.
			/// </summary>
			public override string ToString()
			{
				if (GroupBy == SummaryGroupBy.ModificationInOrder)
				{
					return "Modification (in order)";
				}
				return GroupBy.ToString();
			}
		}
	}
}
