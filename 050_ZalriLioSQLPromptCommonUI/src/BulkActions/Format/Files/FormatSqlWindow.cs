/*
 * Lets the user choose a directory and a set of SQL formatting actions, then bulk-formats that
 * directory's scripts and reports progress elsewhere. The constructor fills the controls from the
 * injected styles, active style, engine options and format actions, and UpdateState enables each
 * sub-option panel to match its checkbox. Clicking Format closes the dialog and points the shared
 * formatter's callbacks at a new progress view model. FormatFiles then builds refactoring steps
 * from the current control values and runs the formatter on a thread-pool task with a cancellation
 * token. The settings are read into a new LayoutOptions object rather than written back to the
 * injected settings.
 */
using Format.Engine.Styles;
using Format.Engine.Styles.Loading;
using Ookii.Dialogs;
using ZalriLio.SqlPrompt.Formatting.Bulk;
using ZalriLio.SqlPrompt.Formatting.Bulk.Refactorings;
using ZalriLio.SqlPrompt.Formatting.Bulk.Refactorings.Scripts;
using ZalriLio.SqlPrompt.Metadata.UI;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;
using ZalriLio.SqlPrompt.Options.Layout;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.CommonUI.Options.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using PayloadItem = ZalriLio.SQLPrompt.UsageReporting.UsageData.PayloadItem;

namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.Format.Files
{
	internal class FormatSqlWindow : Form
	{
		/// <summary>
		/// These dependencies are kept for when formatting starts; the style tracker, engine
		/// options and format actions are used only in the constructor and are not stored.
		/// </summary>
		private readonly IRefactoringStepsFactory _refactoringStepsFactory;
		private readonly IBulkFormatter _formatter;
		private readonly IStylesSource _stylesSource;
		private readonly IUsageReporter _usageReporter;
		private readonly IBulkFormatProgressProvider _bulkFormatProgressProvider;
		private readonly IScriptsProvider _scriptsProvider;

		private IContainer components;
		private Button startFormatButton;
		private CheckBox createBackupsCheckBox;
		private TextBox directoryTextbox;
		private Button directoryBrowseButton;
		private Panel mainContentPanel;
		private CheckBox applyLayoutCheckBox;
		private CheckBox applyCasingCheckBox;
		private RadioButton removeAsKeywordRadioButton;
		private RadioButton addAsKeywordRadioButton;
		private RadioButton removeBracketsRadioButton;
		private RadioButton addBracketsRadioButton;
		private CheckBox addRemoveAsKeywordCheckBox;
		private CheckBox addRemoveSquareBracketsCheckBox;
		private CheckBox applyColumnAliasStyleCheckBox;
		private CheckBox insertSemicolonsCheckBox;
		private CheckBox prefixUnicodeCheckbox;
		private ColumnAliasBehaviourComboBox aliasStyleComboBox;
		private Panel addRemoveAsKeywordPanel;
		private Panel addRemoveSquareBracketsPanel;
		private ComboBox styleComboBox;
		private Panel applyColumnAliasStylePanel;
		private Panel applyLayoutPanel;

		public FormatSqlWindow(
			IRefactoringStepsFactory refactoringStepsFactory,
			IBulkFormatter formatter,
			IStylesSource stylesSource,
			IActiveStyleTracker activeStyleTracker,
			EngineOptions engineOptions,
			IFormatActions formatActions,
			IUsageReporter usageReporter,
			IBulkFormatProgressProvider bulkFormatProgressProvider,
			IScriptsProvider scriptsProvider)
		{
			_refactoringStepsFactory = refactoringStepsFactory;
			_formatter = formatter;
			_stylesSource = stylesSource;
			_usageReporter = usageReporter;
			_bulkFormatProgressProvider = bulkFormatProgressProvider;
			_scriptsProvider = scriptsProvider;
			InitializeComponent();

			InitializeState(stylesSource, activeStyleTracker, engineOptions, formatActions);

			// Usage is reported each time the window is constructed, before the user does
			// anything.
			_usageReporter.ReportFeatureUsage("bulkaction.format.opened",
				new PayloadItem("toolbelt.essentials.feature", true));
		}

		private void InitializeState(
			IStylesSource stylesSource,
			IActiveStyleTracker activeStyleTracker,
			EngineOptions engineOptions,
			IFormatActions formatActions)
		{
			try
			{
				styleComboBox.SuspendLayout();
				styleComboBox.Items.Clear();

				// DisplayMember and ValueMember are set before DataSource, so the list shows Name
				// and SelectedValue yields Id, which FormatFiles casts to Guid.
				styleComboBox.DisplayMember = "Name";
				styleComboBox.ValueMember = "Id";
				styleComboBox.DataSource = stylesSource.GetStyles()
					.Select(s => new
					{
						Name = s.Name,
						Id = s.Id
					})
					.ToArray();
			}
			finally
			{
				// Runs in the finally block so layout resumes even if GetStyles throws.
				styleComboBox.ResumeLayout();
			}

			prefixUnicodeCheckbox.Checked = formatActions.FormatActionNUnicodeStrings;
			insertSemicolonsCheckBox.Checked = formatActions.FormatActionInsertSemicolons;
			applyColumnAliasStyleCheckBox.Checked = formatActions.FormatActionNormaliseColumnAlias;
			aliasStyleComboBox.SelectedBehaviour = formatActions.ColumnAliasBehaviour;
			addRemoveSquareBracketsCheckBox.Checked = formatActions.FormatActionRemoveSquareBrackets;

			// Both radio buttons are set explicitly so exactly one is checked whatever the
			// option's value; the same holds for the AS keyword pair below.
			addBracketsRadioButton.Checked = engineOptions.EncloseIdentifiersInSquareBrackets;
			removeBracketsRadioButton.Checked = !engineOptions.EncloseIdentifiersInSquareBrackets;

			addRemoveAsKeywordCheckBox.Checked = formatActions.FormatActionAddRemoveAsFromTableAlias;
			addAsKeywordRadioButton.Checked = engineOptions.IncludeAsInAliasDefinition;
			removeAsKeywordRadioButton.Checked = !engineOptions.IncludeAsInAliasDefinition;
			applyLayoutCheckBox.Checked = formatActions.FormatActionLayout;

			var activeStyle = activeStyleTracker.GetActiveStyle();
			// A new anonymous object with the same property names, types and order shares the type
			// of the DataSource items and compares equal by value, so this selects the matching
			// list entry.
			styleComboBox.SelectedItem = new { Name = activeStyle.Name, Id = activeStyle.Id };

			applyCasingCheckBox.Checked = formatActions.FormatActionApplyCasing;

			// CheckedChanged fires only when a value actually changes, so a box left unchecked
			// would leave its panel enabled; this call syncs every panel once.
			UpdateState(null, null);
		}

		/// <summary>
		/// Wired to the CheckedChanged event of four checkboxes; each one enables only its own
		/// dependent controls.
		/// </summary>
		private void UpdateState(object sender, EventArgs e)
		{
			applyColumnAliasStylePanel.Enabled = applyColumnAliasStyleCheckBox.Checked;
			addRemoveSquareBracketsPanel.Enabled = addRemoveSquareBracketsCheckBox.Checked;
			addRemoveAsKeywordPanel.Enabled = addRemoveAsKeywordCheckBox.Checked;
			styleComboBox.Enabled = applyLayoutCheckBox.Checked;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			directoryTextbox.Focus();
		}

		private void OnDirectoryBrowseButtonClicked(object sender, EventArgs e)
		{
			using (var dialog = new VistaFolderBrowserDialog
			{
				UseDescriptionForTitle = true,
				Description = "Select a folder to format",
				ShowNewFolderButton = false
			})
			{
				// Only an OK result updates the textbox; its TextChanged handler then re-checks
				// whether Format can be enabled.
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					directoryTextbox.Text = dialog.SelectedPath;
				}
			}
		}

		private void OnDirectoryTextBoxChanged(object sender, EventArgs e)
		{
			var directory = directoryTextbox.Text;
			// Format stays disabled until the text names an existing directory; the designer also
			// starts the button disabled.
			startFormatButton.Enabled = !string.IsNullOrEmpty(directory) && Directory.Exists(directory);
		}

		private void OnFormatButtonClicked(object sender, EventArgs e)
		{
			// The dialog closes first. The directory, backup checkbox and option controls are
			// still read afterwards, in this method and in FormatFiles.
			Close();

			var cancellationTokenSource = new CancellationTokenSource();

			string directory = directoryTextbox.Text;
			var viewModel = new ProgressToolWindowViewModel(directory);

			// These assignments replace any callbacks left on the shared formatter by an earlier
			// run, so progress goes only to this run's view model.
			_formatter.OnFormatStart = (percentComplete, fileName) => OnStartProgress(viewModel, percentComplete, fileName);
			_formatter.OnFormatEnd = (percentComplete, fileName) => OnEndProgress(viewModel, percentComplete, fileName);
			_formatter.OnFormatError = (script, errorMessage, errors) => OnError(viewModel, script, errorMessage, errors);
			// Cancel signals the token and clears the in-progress flag at once, without waiting
			// for the formatter to stop.
			viewModel.CancelCommand = new RelayCommand(() =>
			{
				cancellationTokenSource.Cancel();
				viewModel.FormattingInProgress = false;
			});
			viewModel.OpenFileCommand = new RelayCommand<ErrorRowViewModel>(error => error.ShowError(error.Area?.Start.Line ?? 0, error.Area?.Start.Column ?? 0));

			_bulkFormatProgressProvider.ShowProgressPane(viewModel);
			FormatFiles(viewModel, directory, createBackupsCheckBox.Checked, cancellationTokenSource.Token);
		}

		private static void OnStartProgress(ProgressToolWindowViewModel viewModel, int percentComplete, string fileName)
		{
			viewModel.FormatProgress = percentComplete;
			viewModel.ProgressMessage = $"Formatting {fileName}...";
		}

		/// <summary>
		/// Same as OnStartProgress but marks the file as finished; the percentage comes straight
		/// from the formatter.
		/// </summary>
		private static void OnEndProgress(ProgressToolWindowViewModel viewModel, int percentComplete, string fileName)
		{
			viewModel.FormatProgress = percentComplete;
			viewModel.ProgressMessage = $"Formatting {fileName}... Complete";
		}

		private static void OnError(ProgressToolWindowViewModel viewModel, IScript script, string errorMessage, IEnumerable<RefactorError> errors)
		{
			// The formatter runs on a thread-pool task, so error rows are queued onto the WPF
			// dispatcher rather than added to Errors directly.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
			{
				if (errors == null)
				{
					// With no detailed errors the message becomes a single row with no area;
					// otherwise each error becomes its own row.
					viewModel.Errors.Add(new ErrorRowViewModel(errorMessage, script, null));
				}
				else
				{
					foreach (var error in errors)
					{
						viewModel.Errors.Add(new ErrorRowViewModel(error.Message, script, error.Area));
					}
				}
			}));

			// This runs at once, outside the dispatcher call, so the Failed message may appear
			// before the queued error rows.
			viewModel.ProgressMessage = $"Formatting {script.Name()}... Failed";
		}

		/// <summary>
		/// Everything before the await runs on the calling UI thread, including reading the
		/// controls and enumerating the scripts. Only the Format call itself runs in the
		/// background.
		/// </summary>
		private async void FormatFiles(ProgressToolWindowViewModel viewModel, string directory, bool createBackups, CancellationToken cancellationToken)
		{
			viewModel.FormattingInProgress = true;

			// The cast needs a selected style whose Id is a Guid; SelectedValue is the Id because
			// of the ValueMember set earlier.
			var styleId = (Guid)styleComboBox.SelectedValue;
			var style = _stylesSource.GetStyle(styleId);
			var formatActions = GetFormatActions();
			// The radio button values are passed as they stand; disabling their panel does not
			// change Checked.
			var refactorings = _refactoringStepsFactory.Create(style, formatActions, addBracketsRadioButton.Checked, addAsKeywordRadioButton.Checked).ToList();
			// ToList enumerates the scripts once, so the count reported below matches the list
			// given to the formatter.
			var scripts = _scriptsProvider.GetScripts(directory, createBackups).ToList();

			_usageReporter.ReportFeatureUsage(
				"bulkaction.format.started",
				new PayloadItem("files", scripts.Count),
				new PayloadItem("backups", createBackups),
				new PayloadItem("toolbelt.essentials.feature", true));

			// If the token is already cancelled, StartNew does not run the delegate, and only the
			// cancel command will have cleared FormattingInProgress.
			await Task.Factory.StartNew(() =>
			{
				_formatter.Format(scripts, refactorings, cancellationToken);
				// Cleared on the background thread after Format returns, whether the run finished
				// or stopped early on cancellation.
				viewModel.FormattingInProgress = false;
			}, cancellationToken, TaskCreationOptions.None, TaskScheduler.Default);
		}

		private IFormatActions GetFormatActions()
		{
			// Only the checkbox states are copied; each property of the new object takes its value
			// from one checkbox.
			return new LayoutOptions
			{
				FormatActionNUnicodeStrings = prefixUnicodeCheckbox.Checked,
				FormatActionInsertSemicolons = insertSemicolonsCheckBox.Checked,
				FormatActionNormaliseColumnAlias = applyColumnAliasStyleCheckBox.Checked,
				FormatActionRemoveSquareBrackets = addRemoveSquareBracketsCheckBox.Checked,
				FormatActionAddRemoveAsFromTableAlias = addRemoveAsKeywordCheckBox.Checked,
				FormatActionLayout = applyLayoutCheckBox.Checked,
				FormatActionApplyCasing = applyCasingCheckBox.Checked
			};
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormatSqlWindow));
			System.Windows.Forms.Label label1;
			System.Windows.Forms.Label directoryLabel;
			System.Windows.Forms.Label label4;
			System.Windows.Forms.GroupBox groupBox1;
			System.Windows.Forms.Label label2;
			System.Windows.Forms.Label label3;
			this.startFormatButton = new System.Windows.Forms.Button();
			this.createBackupsCheckBox = new System.Windows.Forms.CheckBox();
			this.directoryTextbox = new System.Windows.Forms.TextBox();
			this.directoryBrowseButton = new System.Windows.Forms.Button();
			this.mainContentPanel = new System.Windows.Forms.Panel();
			this.addAsKeywordRadioButton = new System.Windows.Forms.RadioButton();
			this.removeAsKeywordRadioButton = new System.Windows.Forms.RadioButton();
			this.removeBracketsRadioButton = new System.Windows.Forms.RadioButton();
			this.addBracketsRadioButton = new System.Windows.Forms.RadioButton();
			this.applyLayoutCheckBox = new System.Windows.Forms.CheckBox();
			this.applyCasingCheckBox = new System.Windows.Forms.CheckBox();
			this.addRemoveAsKeywordCheckBox = new System.Windows.Forms.CheckBox();
			this.addRemoveSquareBracketsCheckBox = new System.Windows.Forms.CheckBox();
			this.applyColumnAliasStyleCheckBox = new System.Windows.Forms.CheckBox();
			this.insertSemicolonsCheckBox = new System.Windows.Forms.CheckBox();
			this.prefixUnicodeCheckbox = new System.Windows.Forms.CheckBox();
			this.aliasStyleComboBox = new ZalriLio.SQLPrompt.CommonUI.Options.Controls.ColumnAliasBehaviourComboBox();
			this.addRemoveAsKeywordPanel = new System.Windows.Forms.Panel();
			this.addRemoveSquareBracketsPanel = new System.Windows.Forms.Panel();
			this.styleComboBox = new System.Windows.Forms.ComboBox();
			this.applyColumnAliasStylePanel = new System.Windows.Forms.Panel();
			this.applyLayoutPanel = new System.Windows.Forms.Panel();
			label1 = new System.Windows.Forms.Label();
			directoryLabel = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			groupBox1 = new System.Windows.Forms.GroupBox();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			this.mainContentPanel.SuspendLayout();
			groupBox1.SuspendLayout();
			this.applyColumnAliasStylePanel.SuspendLayout();
			this.applyLayoutPanel.SuspendLayout();
			this.addRemoveAsKeywordPanel.SuspendLayout();
			this.addRemoveSquareBracketsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(12, 12);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(187, 13);
			label1.TabIndex = 1;
			label1.Text = "Bulk format all SQL files in a directory.\r\n";
			// 
			// directoryLabel
			// 
			directoryLabel.AutoSize = true;
			directoryLabel.Location = new System.Drawing.Point(12, 45);
			directoryLabel.Name = "directoryLabel";
			directoryLabel.Size = new System.Drawing.Size(52, 13);
			directoryLabel.TabIndex = 4;
			directoryLabel.Text = "Directory:";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(3, 6);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(56, 13);
			label2.TabIndex = 16;
			label2.Text = "Alias style:";
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(3, 6);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(33, 13);
			label3.TabIndex = 26;
			label3.Text = "Style:";
			// 
			// startFormatButton
			// 
			this.startFormatButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.startFormatButton.Enabled = false;
			this.startFormatButton.Location = new System.Drawing.Point(525, 450);
			this.startFormatButton.Name = "startFormatButton";
			this.startFormatButton.Size = new System.Drawing.Size(75, 23);
			this.startFormatButton.TabIndex = 0;
			this.startFormatButton.Text = "Format";
			this.startFormatButton.UseVisualStyleBackColor = true;
			this.startFormatButton.Click += new System.EventHandler(this.OnFormatButtonClicked);
			// 
			// createBackupsCheckBox
			// 
			this.createBackupsCheckBox.AutoSize = true;
			this.createBackupsCheckBox.Checked = true;
			this.createBackupsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.createBackupsCheckBox.Location = new System.Drawing.Point(70, 68);
			this.createBackupsCheckBox.Name = "createBackupsCheckBox";
			this.createBackupsCheckBox.Size = new System.Drawing.Size(181, 17);
			this.createBackupsCheckBox.TabIndex = 2;
			this.createBackupsCheckBox.Text = "Create backups of formatted files";
			this.createBackupsCheckBox.UseVisualStyleBackColor = true;
			// 
			// directoryTextbox
			// 
			this.directoryTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.directoryTextbox.Location = new System.Drawing.Point(70, 42);
			this.directoryTextbox.Name = "directoryTextbox";
			this.directoryTextbox.Size = new System.Drawing.Size(497, 20);
			this.directoryTextbox.TabIndex = 3;
			this.directoryTextbox.TextChanged += new System.EventHandler(this.OnDirectoryTextBoxChanged);
			// 
			// directoryBrowseButton
			// 
			this.directoryBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.directoryBrowseButton.Location = new System.Drawing.Point(573, 42);
			this.directoryBrowseButton.Name = "directoryBrowseButton";
			this.directoryBrowseButton.Size = new System.Drawing.Size(31, 20);
			this.directoryBrowseButton.TabIndex = 5;
			this.directoryBrowseButton.Text = "...";
			this.directoryBrowseButton.UseVisualStyleBackColor = true;
			this.directoryBrowseButton.Click += new System.EventHandler(this.OnDirectoryBrowseButtonClicked);
			// 
			// mainContentPanel
			// 
			this.mainContentPanel.Controls.Add(label4);
			this.mainContentPanel.Controls.Add(groupBox1);
			this.mainContentPanel.Controls.Add(label1);
			this.mainContentPanel.Controls.Add(this.startFormatButton);
			this.mainContentPanel.Controls.Add(this.directoryBrowseButton);
			this.mainContentPanel.Controls.Add(this.createBackupsCheckBox);
			this.mainContentPanel.Controls.Add(directoryLabel);
			this.mainContentPanel.Controls.Add(this.directoryTextbox);
			this.mainContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainContentPanel.Location = new System.Drawing.Point(0, 0);
			this.mainContentPanel.Name = "mainContentPanel";
			this.mainContentPanel.Size = new System.Drawing.Size(612, 485);
			this.mainContentPanel.TabIndex = 9;
			// 
			// addAsKeywordRadioButton
			// 
			this.addAsKeywordRadioButton.AutoSize = true;
			this.addAsKeywordRadioButton.Location = new System.Drawing.Point(3, 3);
			this.addAsKeywordRadioButton.Name = "addAsKeywordRadioButton";
			this.addAsKeywordRadioButton.Size = new System.Drawing.Size(104, 17);
			this.addAsKeywordRadioButton.TabIndex = 19;
			this.addAsKeywordRadioButton.TabStop = true;
			this.addAsKeywordRadioButton.Text = "Add AS keyword";
			this.addAsKeywordRadioButton.UseVisualStyleBackColor = true;
			// 
			// removeAsKeywordRadioButton
			// 
			this.removeAsKeywordRadioButton.AutoSize = true;
			this.removeAsKeywordRadioButton.Location = new System.Drawing.Point(3, 26);
			this.removeAsKeywordRadioButton.Name = "removeAsKeywordRadioButton";
			this.removeAsKeywordRadioButton.Size = new System.Drawing.Size(125, 17);
			this.removeAsKeywordRadioButton.TabIndex = 20;
			this.removeAsKeywordRadioButton.TabStop = true;
			this.removeAsKeywordRadioButton.Text = "Remove AS keyword";
			this.removeAsKeywordRadioButton.UseVisualStyleBackColor = true;
			// 
			// removeBracketsRadioButton
			// 
			this.removeBracketsRadioButton.AutoSize = true;
			this.removeBracketsRadioButton.Location = new System.Drawing.Point(3, 26);
			this.removeBracketsRadioButton.Name = "removeBracketsRadioButton";
			this.removeBracketsRadioButton.Size = new System.Drawing.Size(172, 17);
			this.removeBracketsRadioButton.TabIndex = 18;
			this.removeBracketsRadioButton.TabStop = true;
			this.removeBracketsRadioButton.Text = "Remove unnecessary brackets";
			this.removeBracketsRadioButton.UseVisualStyleBackColor = true;
			// 
			// addBracketsRadioButton
			// 
			this.addBracketsRadioButton.AutoSize = true;
			this.addBracketsRadioButton.Location = new System.Drawing.Point(3, 3);
			this.addBracketsRadioButton.Name = "addBracketsRadioButton";
			this.addBracketsRadioButton.Size = new System.Drawing.Size(160, 17);
			this.addBracketsRadioButton.TabIndex = 17;
			this.addBracketsRadioButton.TabStop = true;
			this.addBracketsRadioButton.Text = "Add brackets to all identifiers";
			this.addBracketsRadioButton.UseVisualStyleBackColor = true;
			// 
			// applyLayoutCheckBox
			// 
			this.applyLayoutCheckBox.AutoSize = true;
			this.applyLayoutCheckBox.Location = new System.Drawing.Point(6, 271);
			this.applyLayoutCheckBox.Name = "applyLayoutCheckBox";
			this.applyLayoutCheckBox.Size = new System.Drawing.Size(145, 17);
			this.applyLayoutCheckBox.TabIndex = 22;
			this.applyLayoutCheckBox.Text = "Apply layout (format SQL)";
			this.applyLayoutCheckBox.UseVisualStyleBackColor = true;
			this.applyLayoutCheckBox.CheckedChanged += new System.EventHandler(this.UpdateState);
			// 
			// applyCasingCheckBox
			// 
			this.applyCasingCheckBox.AutoSize = true;
			this.applyCasingCheckBox.Location = new System.Drawing.Point(6, 327);
			this.applyCasingCheckBox.Name = "applyCasingCheckBox";
			this.applyCasingCheckBox.Size = new System.Drawing.Size(123, 17);
			this.applyCasingCheckBox.TabIndex = 21;
			this.applyCasingCheckBox.Text = "Apply casing options";
			this.applyCasingCheckBox.UseVisualStyleBackColor = true;
			// 
			// addRemoveAsKeywordCheckBox
			// 
			this.addRemoveAsKeywordCheckBox.AutoSize = true;
			this.addRemoveAsKeywordCheckBox.Location = new System.Drawing.Point(6, 196);
			this.addRemoveAsKeywordCheckBox.Name = "addRemoveAsKeywordCheckBox";
			this.addRemoveAsKeywordCheckBox.Size = new System.Drawing.Size(326, 17);
			this.addRemoveAsKeywordCheckBox.TabIndex = 15;
			this.addRemoveAsKeywordCheckBox.Text = "Add/remove AS keyword on alias definition for tables and views";
			this.addRemoveAsKeywordCheckBox.UseVisualStyleBackColor = true;
			this.addRemoveAsKeywordCheckBox.CheckedChanged += new System.EventHandler(this.UpdateState);
			// 
			// addRemoveSquareBracketsCheckBox
			// 
			this.addRemoveSquareBracketsCheckBox.AutoSize = true;
			this.addRemoveSquareBracketsCheckBox.Location = new System.Drawing.Point(6, 121);
			this.addRemoveSquareBracketsCheckBox.Name = "addRemoveSquareBracketsCheckBox";
			this.addRemoveSquareBracketsCheckBox.Size = new System.Drawing.Size(164, 17);
			this.addRemoveSquareBracketsCheckBox.TabIndex = 14;
			this.addRemoveSquareBracketsCheckBox.Text = "Add/remove square brackets";
			this.addRemoveSquareBracketsCheckBox.UseVisualStyleBackColor = true;
			this.addRemoveSquareBracketsCheckBox.CheckedChanged += new System.EventHandler(this.UpdateState);
			// 
			// applyColumnAliasStyleCheckBox
			// 
			this.applyColumnAliasStyleCheckBox.AutoSize = true;
			this.applyColumnAliasStyleCheckBox.Location = new System.Drawing.Point(6, 65);
			this.applyColumnAliasStyleCheckBox.Name = "applyColumnAliasStyleCheckBox";
			this.applyColumnAliasStyleCheckBox.Size = new System.Drawing.Size(137, 17);
			this.applyColumnAliasStyleCheckBox.TabIndex = 13;
			this.applyColumnAliasStyleCheckBox.Text = "Apply column alias style";
			this.applyColumnAliasStyleCheckBox.UseVisualStyleBackColor = true;
			this.applyColumnAliasStyleCheckBox.CheckedChanged += new System.EventHandler(this.UpdateState);
			// 
			// insertSemicolonsCheckBox
			// 
			this.insertSemicolonsCheckBox.AutoSize = true;
			this.insertSemicolonsCheckBox.Location = new System.Drawing.Point(6, 42);
			this.insertSemicolonsCheckBox.Name = "insertSemicolonsCheckBox";
			this.insertSemicolonsCheckBox.Size = new System.Drawing.Size(107, 17);
			this.insertSemicolonsCheckBox.TabIndex = 12;
			this.insertSemicolonsCheckBox.Text = "Insert semicolons";
			this.insertSemicolonsCheckBox.UseVisualStyleBackColor = true;
			// 
			// prefixUnicodeCheckbox
			// 
			this.prefixUnicodeCheckbox.AutoSize = true;
			this.prefixUnicodeCheckbox.Location = new System.Drawing.Point(6, 19);
			this.prefixUnicodeCheckbox.Name = "prefixUnicodeCheckbox";
			this.prefixUnicodeCheckbox.Size = new System.Drawing.Size(272, 17);
			this.prefixUnicodeCheckbox.TabIndex = 9;
			this.prefixUnicodeCheckbox.Text = "Prefix N to unicode literal string variable assignments";
			this.prefixUnicodeCheckbox.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			groupBox1.Controls.Add(this.applyColumnAliasStylePanel);
			groupBox1.Controls.Add(this.applyLayoutPanel);
			groupBox1.Controls.Add(this.addRemoveAsKeywordPanel);
			groupBox1.Controls.Add(this.addRemoveSquareBracketsPanel);
			groupBox1.Controls.Add(this.applyLayoutCheckBox);
			groupBox1.Controls.Add(this.applyCasingCheckBox);
			groupBox1.Controls.Add(this.addRemoveAsKeywordCheckBox);
			groupBox1.Controls.Add(this.addRemoveSquareBracketsCheckBox);
			groupBox1.Controls.Add(this.applyColumnAliasStyleCheckBox);
			groupBox1.Controls.Add(this.insertSemicolonsCheckBox);
			groupBox1.Controls.Add(this.prefixUnicodeCheckbox);
			groupBox1.Location = new System.Drawing.Point(12, 91);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(588, 353);
			groupBox1.TabIndex = 6;
			groupBox1.TabStop = false;
			groupBox1.Text = "Actions";
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(12, 455);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(187, 13);
			label4.TabIndex = 7;
			label4.Text = "Any changes to the above options will only apply to the current bulk formatting run.";
			// 
			// applyColumnAliasStylePanel
			// 
			this.applyColumnAliasStylePanel.AutoSize = true;
			this.applyColumnAliasStylePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.applyColumnAliasStylePanel.Controls.Add(this.aliasStyleComboBox);
			this.applyColumnAliasStylePanel.Controls.Add(label2);
			this.applyColumnAliasStylePanel.Location = new System.Drawing.Point(29, 88);
			this.applyColumnAliasStylePanel.Name = "applyColumnAliasStylePanel";
			this.applyColumnAliasStylePanel.Size = new System.Drawing.Size(237, 27);
			this.applyColumnAliasStylePanel.TabIndex = 28;
			// 
			// aliasStyleComboBox
			// 
			this.aliasStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.aliasStyleComboBox.FormattingEnabled = true;
			this.aliasStyleComboBox.Location = new System.Drawing.Point(65, 3);
			this.aliasStyleComboBox.Name = "aliasStyleComboBox";
			this.aliasStyleComboBox.SelectedBehaviour = ZalriLio.SqlPrompt.Options.Layout.NormaliseColumnAliasBehaviour.Default;
			this.aliasStyleComboBox.Size = new System.Drawing.Size(169, 21);
			this.aliasStyleComboBox.TabIndex = 8;
			// 
			// applyLayoutPanel
			// 
			this.applyLayoutPanel.AutoSize = true;
			this.applyLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.applyLayoutPanel.Controls.Add(this.styleComboBox);
			this.applyLayoutPanel.Controls.Add(label3);
			this.applyLayoutPanel.Location = new System.Drawing.Point(29, 294);
			this.applyLayoutPanel.Name = "applyLayoutPanel";
			this.applyLayoutPanel.Size = new System.Drawing.Size(228, 27);
			this.applyLayoutPanel.TabIndex = 27;
			// 
			// styleComboBox
			// 
			this.styleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.styleComboBox.FormattingEnabled = true;
			this.styleComboBox.Location = new System.Drawing.Point(42, 3);
			this.styleComboBox.Name = "styleComboBox";
			this.styleComboBox.Size = new System.Drawing.Size(183, 21);
			this.styleComboBox.TabIndex = 25;
			// 
			// addRemoveAsKeywordPanel
			// 
			this.addRemoveAsKeywordPanel.AutoSize = true;
			this.addRemoveAsKeywordPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.addRemoveAsKeywordPanel.Controls.Add(this.addAsKeywordRadioButton);
			this.addRemoveAsKeywordPanel.Controls.Add(this.removeAsKeywordRadioButton);
			this.addRemoveAsKeywordPanel.Location = new System.Drawing.Point(29, 219);
			this.addRemoveAsKeywordPanel.Name = "addRemoveAsKeywordPanel";
			this.addRemoveAsKeywordPanel.Size = new System.Drawing.Size(131, 46);
			this.addRemoveAsKeywordPanel.TabIndex = 24;
			// 
			// addRemoveSquareBracketsPanel
			// 
			this.addRemoveSquareBracketsPanel.AutoSize = true;
			this.addRemoveSquareBracketsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.addRemoveSquareBracketsPanel.Controls.Add(this.addBracketsRadioButton);
			this.addRemoveSquareBracketsPanel.Controls.Add(this.removeBracketsRadioButton);
			this.addRemoveSquareBracketsPanel.Location = new System.Drawing.Point(29, 144);
			this.addRemoveSquareBracketsPanel.Name = "addRemoveSquareBracketsPanel";
			this.addRemoveSquareBracketsPanel.Size = new System.Drawing.Size(178, 46);
			this.addRemoveSquareBracketsPanel.TabIndex = 23;
			// 
			// FormatSqlWindow
			// 
			this.AcceptButton = this.startFormatButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(612, 485);
			this.Controls.Add(this.mainContentPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormatSqlWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Bulk Action: Format SQL";
			this.mainContentPanel.ResumeLayout(false);
			this.mainContentPanel.PerformLayout();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			this.applyColumnAliasStylePanel.ResumeLayout(false);
			this.applyColumnAliasStylePanel.PerformLayout();
			this.applyLayoutPanel.ResumeLayout(false);
			this.applyLayoutPanel.PerformLayout();
			this.addRemoveAsKeywordPanel.ResumeLayout(false);
			this.addRemoveAsKeywordPanel.PerformLayout();
			this.addRemoveSquareBracketsPanel.ResumeLayout(false);
			this.addRemoveSquareBracketsPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
