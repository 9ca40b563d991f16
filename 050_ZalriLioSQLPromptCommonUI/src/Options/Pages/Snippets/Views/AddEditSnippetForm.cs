/*
 * Shows a Windows Forms dialog for creating, editing or viewing one snippet. The code editor and
 * placeholder grid are WPF controls hosted through ElementHost. The constructor builds the
 * designer controls and sets the title from IsNew and the read-only flag. It then creates the WPF
 * children and the WinForms bindings, and all of them work against one shared SnippetViewModel.
 * Changes to the selected placeholder drive the up/down button state, and that handler is removed
 * on closing. Saving, by the Save button or Ctrl+Enter, checks for an overwrite, then sets
 * SavedSnippet and DialogResult.OK and closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Hooks;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using System.Globalization;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    public sealed class AddEditSnippetForm : Form
    {
        /// <summary>
        /// Given a shortcut, returns true when saving under it would overwrite an existing snippet.
        /// SaveAndClose calls it only when the shortcut has changed.
        /// </summary>
        private readonly Func<string, bool> _snippetOverwriteCheck;
        /// <summary>
        /// When true, the editors are disabled, Save is hidden, Cancel reads Close, and Ctrl+Enter
        /// saves nothing.
        /// </summary>
        private readonly bool _readOnly;

        private readonly SnippetViewModel _viewModel;

        /// <summary>
        /// Set only by SaveAndClose, to the same view model instance that was passed in. It stays
        /// null if the dialog is closed any other way.
        /// </summary>
        public SnippetViewModel SavedSnippet { get; private set; }

        public AddEditSnippetForm(SnippetViewModel viewModel,
            Func<string, bool> snippetOverwriteCheck,
            bool readOnly = false)
        {
            // Must run first, because every later step uses the controls it creates.
            InitializeComponent();
            _snippetOverwriteCheck = snippetOverwriteCheck;
            _readOnly = readOnly;
            _viewModel = viewModel;
            // IsNew is tested before the read-only flag, so a new snippet opened read-only is
            // still titled "Create New Snippet".
            Text = _viewModel.IsNew ? "SQL Prompt - Create New Snippet" : (_readOnly ? "SQL Prompt - View Snippet" : "SQL Prompt - Edit Snippet");
            FormUtils.SetTabOrder(this);
            WindowHooks.Instance.RegisterMouseWheelControl(this);
            ShortcutHintLabel.ForeColor = DrawingUtils.GreyText;
            // Removed again in OnClosing.
            _viewModel.Placeholders.Placeholders.CurrentChanged += SelectedPlaceholderChanged;

            CreateWpfControls();
            BindControls();

            // Sets the initial button state, because the handler above runs only on later
            // selection changes.
            SetUpDownButtonsEnableState();
        }

        private void SelectedPlaceholderChanged(object sender, EventArgs eventArgs)
        {
            SetUpDownButtonsEnableState();
        }

        private void CreateWpfControls()
        {
            // The editor uses the whole view model as its DataContext. Disabling it is how
            // read-only mode blocks code edits.
            var snippetCodeHost = new SnippetCodeHost
            {
                DataContext = _viewModel,
                IsEnabled = !_readOnly
            };
            // AutoCompletionData is bound with the view model as Source, so it is a binding rather
            // than a value copied once.
            var autoCompletionDataBinding = new System.Windows.Data.Binding(nameof(SnippetViewModel.AutoCompletionData)) { Source = _viewModel };
            System.Windows.Data.BindingOperations.SetBinding(snippetCodeHost, SnippetCodeHost.AutoCompletionDataProperty, autoCompletionDataBinding);

            _codeWindowHost.Child = snippetCodeHost;

            _placeholdersGridHost.Child = new PlaceholdersGrid
            {
                DataContext = _viewModel.Placeholders,
                IsEnabled = !_readOnly
            };
        }

        private void BindControls()
        {
            // The shortcut binding keeps the default update mode, so OnShortcutTextChanged pushes
            // each keystroke itself. The description binding pushes on every change through
            // OnPropertyChanged.
            _shortcutTextBox.DataBindings.Add(new Binding(nameof(Control.Text), _viewModel, nameof(SnippetViewModel.Shortcut)));
            _descriptionTextBox.DataBindings.Add(new Binding($"{nameof(Control.Text)}", _viewModel,
                nameof(SnippetViewModel.Description), false, DataSourceUpdateMode.OnPropertyChanged));
            // Save is enabled only while the view model reports CanSave.
            _saveButton.DataBindings.Add(new Binding($"{nameof(Button.Enabled)}", _viewModel, nameof(SnippetViewModel.CanSave)));
            _shortcutTextBox.Enabled = !_readOnly;
            _descriptionTextBox.Enabled = !_readOnly;
            _saveButton.Visible = !_readOnly;
            _cancelButton.Text = _readOnly ? "Close" : "Cancel";
        }

        private void SetUpDownButtonsEnableState()
        {
            var selectedPlaceholderPosition = _viewModel.Placeholders.Placeholders.CurrentPosition;
            var totalPlaceholderCount = _viewModel.Placeholders.PlaceholdersList.Count;

            // Example with 3 placeholders: position 0 enables only Down, position 2 only Up, and
            // position 1 both. With one placeholder, or no selection (position -1), both buttons
            // are disabled. Read-only mode disables both in every case.
            if (totalPlaceholderCount > 1 && selectedPlaceholderPosition >= 0)
            {
                _movePlaceholderUpButton.Enabled = !_readOnly && selectedPlaceholderPosition > 0;
                _movePlaceholderDownButton.Enabled = !_readOnly && selectedPlaceholderPosition < totalPlaceholderCount - 1;
            }
            else
            {
                _movePlaceholderUpButton.Enabled = false;
                _movePlaceholderDownButton.Enabled = false;
            }
        }

        private void OnSaveButtonClicked(object sender, EventArgs e)
        {
            // Uses the same ErrorReporterWithUI.Do wrapper as the Ctrl+Enter path and the move
            // buttons.
            ErrorReporterWithUI.Do(SaveAndClose);
        }

        private void SaveAndClose()
        {
            // Short-circuits, so the overwrite check runs only for a changed shortcut, and the
            // prompt appears only if the check returns true. Any answer other than Yes returns and
            // leaves the dialog open with SavedSnippet unchanged.
            if (_viewModel.ShortcutHasChanged &&
                _snippetOverwriteCheck(_viewModel.Shortcut) &&
                MessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Do you want to overwrite the existing snippet '{0}'?", _viewModel.Shortcut), "SQL Prompt", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            SavedSnippet = _viewModel;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnShortcutTextChanged(object sender, EventArgs e)
        {
            // Writes the text into the view model now, so IsInvalidShortcut reflects the current
            // text before the UI state is read.
            _shortcutTextBox.DataBindings["Text"].WriteValue();
            SetInvalidShortcutUIState();
        }

        private void SetInvalidShortcutUIState()
        {
            var isInvalid = _viewModel.IsInvalidShortcut;
            // The warning panel and the hint label share cell (2,0) and only one is visible at a
            // time. Suspending layout lets the swap happen in one layout pass.
            tableLayoutPanel3.SuspendLayout();
            InvalidShortcutWarningPanel.Visible = isInvalid;
            ShortcutHintLabel.Visible = !isInvalid;
            _shortcutTextBox.BackColor = isInvalid ? Color.Pink : SystemColors.Window;
            _shortcutTextBox.ForeColor = isInvalid ? Color.Black : SystemColors.WindowText;
            tableLayoutPanel3.ResumeLayout();
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpUtils.ShowHelpTopicByContextId(HelpContextId.SnippetsUsingPlaceholders);
        }

        private void OnMovePlaceholderUpButtonClick(object sender, EventArgs e)
        {
            // An offset of -1 moves the selected placeholder one place up. Any resulting
            // CurrentChanged re-runs SetUpDownButtonsEnableState.
            ErrorReporterWithUI.Do(() => _viewModel.Placeholders.OffsetSelectedPlaceholder(-1));
        }

        private void OnMovePlaceholderDownButtonClick(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(() => _viewModel.Placeholders.OffsetSelectedPlaceholder(1));
        }

        /// <summary>
        /// Focus is placed only on the first activation, so returning to the dialog later does not
        /// move the user's focus.
        /// </summary>
        private bool _isFirstActivation = true;
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (_isFirstActivation)
            {
                if (_viewModel.IsNew)
                {
                    ActiveControl = _shortcutTextBox;
                }
                else
                {
                    // Moves forward from the Code label to the next tab stop in the table, which
                    // gives focus to the code editor when an existing snippet opens.
                    _codeTablePanel.SelectNextControl(_codeLabel, true, true, true, false);
                }
                _isFirstActivation = false;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Unsubscribes so the placeholder collection no longer holds a reference to this form
            // once it closes.
            _viewModel.Placeholders.Placeholders.CurrentChanged -= SelectedPlaceholderChanged;
            base.OnClosing(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+Enter is always consumed here, even when nothing is saved, so it is never
            // passed on to the focused control.
            if (keyData == (Keys.Control | Keys.Enter))
            {
                if (!_readOnly && _saveButton.Enabled)
                {
                    ErrorReporterWithUI.Do(SaveAndClose);
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the two context menus created with it in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private TableLayoutPanel _codeTablePanel;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button _cancelButton;
        private Button _saveButton;
        private TableLayoutPanel tableLayoutPanel3;
        private Label label2;
        private TextBox _shortcutTextBox;
        private TextBox _descriptionTextBox;
        private Label label1;
        private TableLayoutPanel tableLayoutPanel1;
        private ContextMenuStrip PlaceholderDropDownMenu;
        private ToolStripMenuItem newPlaceholderToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ContextMenuStrip FunctionDropDownMenu;
        private ToolStripMenuItem currentDateToolStripMenuItem;
        private ToolStripMenuItem currentTimeToolStripMenuItem;
        private ToolStripMenuItem usernameToolStripMenuItem;
        private ToolStripMenuItem passwordToolStripMenuItem;
        private Label ShortcutHintLabel;
        private TableLayoutPanel InvalidShortcutWarningPanel;
        private Label label6;
        private Panel panel1;
        private ElementHost _codeWindowHost;
        private TableLayoutPanel tableLayoutPanel4;
        private Button _movePlaceholderUpButton;
        private Button _movePlaceholderDownButton;
        private Panel panel2;
        private ElementHost _placeholdersGridHost;
        private Panel panel3;
        private InteractiveHelpIcon interactiveHelpPlaceholders;
        private NextTabStopLabel nextTabStopLabel1;
        private InteractiveHelpIcon interactiveHelpCharacters;
        private GradientPanel gradientPanel1;
        private NextTabStopLabel _codeLabel;

        /// <summary>
        /// The code table stacks rows for the shortcut, the description, the code editor host (60%
        /// of the remaining height) and the placeholder grid host (40%). Both ElementHost children
        /// are left null here and filled by CreateWpfControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(AddEditSnippetForm));
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this._cancelButton = new Button();
            this._saveButton = new Button();
            this.PlaceholderDropDownMenu = new ContextMenuStrip(this.components);
            this.newPlaceholderToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.FunctionDropDownMenu = new ContextMenuStrip(this.components);
            this.currentDateToolStripMenuItem = new ToolStripMenuItem();
            this.currentTimeToolStripMenuItem = new ToolStripMenuItem();
            this.usernameToolStripMenuItem = new ToolStripMenuItem();
            this.passwordToolStripMenuItem = new ToolStripMenuItem();
            this.gradientPanel1 = new GradientPanel();
            this._codeTablePanel = new TableLayoutPanel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this._shortcutTextBox = new TextBox();
            this.ShortcutHintLabel = new Label();
            this.InvalidShortcutWarningPanel = new TableLayoutPanel();
            this.label6 = new Label();
            this.interactiveHelpCharacters = new InteractiveHelpIcon();
            this._descriptionTextBox = new TextBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this._codeWindowHost = new ElementHost();
            this.label1 = new Label();
            this.label2 = new Label();
            this._codeLabel = new NextTabStopLabel();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.nextTabStopLabel1 = new NextTabStopLabel();
            this._movePlaceholderUpButton = new Button();
            this._movePlaceholderDownButton = new Button();
            this.panel3 = new Panel();
            this.interactiveHelpPlaceholders = new InteractiveHelpIcon();
            this.panel2 = new Panel();
            this._placeholdersGridHost = new ElementHost();
            this.flowLayoutPanel1.SuspendLayout();
            this.PlaceholderDropDownMenu.SuspendLayout();
            this.FunctionDropDownMenu.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            this._codeTablePanel.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.InvalidShortcutWarningPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._saveButton);
            this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new Point(171, 701);
            this.flowLayoutPanel1.Margin = new Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(512, 36);
            this.flowLayoutPanel1.TabIndex = 8;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Location = new Point(414, 4);
            this._cancelButton.Margin = new Padding(4);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(94, 29);
            this._cancelButton.TabIndex = 8;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _saveButton
            // 
            this._saveButton.Location = new Point(312, 4);
            this._saveButton.Margin = new Padding(4);
            this._saveButton.Name = "_saveButton";
            this._saveButton.Size = new Size(94, 29);
            this._saveButton.TabIndex = 7;
            this._saveButton.Text = "&Save";
            this._saveButton.UseVisualStyleBackColor = true;
            this._saveButton.Click += new EventHandler(this.OnSaveButtonClicked);
            // 
            // PlaceholderDropDownMenu
            // 
            this.PlaceholderDropDownMenu.ImageScalingSize = new Size(20, 20);
            this.PlaceholderDropDownMenu.Items.AddRange(new ToolStripItem[] {
                this.newPlaceholderToolStripMenuItem,
                this.toolStripMenuItem1});
            this.PlaceholderDropDownMenu.Name = "PlaceholderDropDownMenu";
            this.PlaceholderDropDownMenu.Size = new Size(192, 34);
            // 
            // newPlaceholderToolStripMenuItem
            // 
            this.newPlaceholderToolStripMenuItem.Name = "newPlaceholderToolStripMenuItem";
            this.newPlaceholderToolStripMenuItem.Size = new Size(191, 24);
            this.newPlaceholderToolStripMenuItem.Text = "New placeholder";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(188, 6);
            // 
            // FunctionDropDownMenu
            // 
            this.FunctionDropDownMenu.ImageScalingSize = new Size(20, 20);
            this.FunctionDropDownMenu.Items.AddRange(new ToolStripItem[] {
                this.currentDateToolStripMenuItem,
                this.currentTimeToolStripMenuItem,
                this.usernameToolStripMenuItem,
                this.passwordToolStripMenuItem});
            this.FunctionDropDownMenu.Name = "FunctionDropDownMenu";
            this.FunctionDropDownMenu.Size = new Size(161, 100);
            // 
            // currentDateToolStripMenuItem
            // 
            this.currentDateToolStripMenuItem.Name = "currentDateToolStripMenuItem";
            this.currentDateToolStripMenuItem.Size = new Size(160, 24);
            this.currentDateToolStripMenuItem.Text = "Current date";
            // 
            // currentTimeToolStripMenuItem
            // 
            this.currentTimeToolStripMenuItem.Name = "currentTimeToolStripMenuItem";
            this.currentTimeToolStripMenuItem.Size = new Size(160, 24);
            this.currentTimeToolStripMenuItem.Text = "Current time";
            // 
            // usernameToolStripMenuItem
            // 
            this.usernameToolStripMenuItem.Name = "usernameToolStripMenuItem";
            this.usernameToolStripMenuItem.Size = new Size(160, 24);
            this.usernameToolStripMenuItem.Text = "Username";
            // 
            // passwordToolStripMenuItem
            // 
            this.passwordToolStripMenuItem.Name = "passwordToolStripMenuItem";
            this.passwordToolStripMenuItem.Size = new Size(160, 24);
            this.passwordToolStripMenuItem.Text = "Password";
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gradientPanel1.BackColor = Color.Transparent;
            this.gradientPanel1.Controls.Add(this._codeTablePanel);
            this.gradientPanel1.Location = new Point(0, 0);
            this.gradientPanel1.Margin = new Padding(4);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Padding = new Padding(15);
            this.gradientPanel1.Size = new Size(694, 698);
            this.gradientPanel1.TabIndex = 3;
            this.gradientPanel1.UseVisualStyles = true;
            // 
            // _codeTablePanel
            // 
            this._codeTablePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._codeTablePanel.ColumnCount = 1;
            this._codeTablePanel.ColumnStyles.Add(new ColumnStyle());
            this._codeTablePanel.Controls.Add(this.tableLayoutPanel3, 1, 1);
            this._codeTablePanel.Controls.Add(this._descriptionTextBox, 1, 3);
            this._codeTablePanel.Controls.Add(this.tableLayoutPanel1, 1, 5);
            this._codeTablePanel.Controls.Add(this.label1, 1, 0);
            this._codeTablePanel.Controls.Add(this.label2, 1, 2);
            this._codeTablePanel.Controls.Add(this._codeLabel, 1, 4);
            this._codeTablePanel.Controls.Add(this.tableLayoutPanel4, 0, 6);
            this._codeTablePanel.Controls.Add(this.panel2, 0, 7);
            this._codeTablePanel.Location = new Point(6, 6);
            this._codeTablePanel.Margin = new Padding(4);
            this._codeTablePanel.Name = "_codeTablePanel";
            this._codeTablePanel.RowCount = 8;
            this._codeTablePanel.RowStyles.Add(new RowStyle());
            this._codeTablePanel.RowStyles.Add(new RowStyle());
            this._codeTablePanel.RowStyles.Add(new RowStyle());
            this._codeTablePanel.RowStyles.Add(new RowStyle());
            this._codeTablePanel.RowStyles.Add(new RowStyle());
            this._codeTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 60F));
            this._codeTablePanel.RowStyles.Add(new RowStyle());
            this._codeTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            this._codeTablePanel.Size = new Size(681, 682);
            this._codeTablePanel.TabIndex = 2;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 181F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.66666F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 25F));
            this.tableLayoutPanel3.Controls.Add(this._shortcutTextBox, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.ShortcutHintLabel, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.InvalidShortcutWarningPanel, 2, 0);
            this.tableLayoutPanel3.Dock = DockStyle.Top;
            this.tableLayoutPanel3.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
            this.tableLayoutPanel3.Location = new Point(0, 25);
            this.tableLayoutPanel3.Margin = new Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new Size(685, 32);
            this.tableLayoutPanel3.TabIndex = 1;
            // 
            // _shortcutTextBox
            // 
            this._shortcutTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this._shortcutTextBox.Location = new Point(4, 4);
            this._shortcutTextBox.Margin = new Padding(4);
            this._shortcutTextBox.Name = "_shortcutTextBox";
            this._shortcutTextBox.Size = new Size(173, 24);
            this._shortcutTextBox.TabIndex = 0;
            this._shortcutTextBox.TextChanged += new EventHandler(this.OnShortcutTextChanged);
            // 
            // ShortcutHintLabel
            // 
            this.ShortcutHintLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.ShortcutHintLabel.AutoEllipsis = true;
            this.ShortcutHintLabel.ForeColor = SystemColors.GrayText;
            this.ShortcutHintLabel.Location = new Point(521, 8);
            this.ShortcutHintLabel.Margin = new Padding(4, 0, 4, 0);
            this.ShortcutHintLabel.Name = "ShortcutHintLabel";
            this.ShortcutHintLabel.Size = new Size(160, 16);
            this.ShortcutHintLabel.TabIndex = 1;
            this.ShortcutHintLabel.Text = "Type these characters in the editor to insert the snippet.";
            // 
            // InvalidShortcutWarningPanel
            // 
            this.InvalidShortcutWarningPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.InvalidShortcutWarningPanel.AutoSize = true;
            this.InvalidShortcutWarningPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.InvalidShortcutWarningPanel.ColumnCount = 3;
            this.InvalidShortcutWarningPanel.ColumnStyles.Add(new ColumnStyle());
            this.InvalidShortcutWarningPanel.ColumnStyles.Add(new ColumnStyle());
            this.InvalidShortcutWarningPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.InvalidShortcutWarningPanel.Controls.Add(this.label6, 1, 0);
            this.InvalidShortcutWarningPanel.Controls.Add(this.interactiveHelpCharacters, 2, 0);
            this.InvalidShortcutWarningPanel.Location = new Point(181, 6);
            this.InvalidShortcutWarningPanel.Margin = new Padding(0);
            this.InvalidShortcutWarningPanel.Name = "InvalidShortcutWarningPanel";
            this.InvalidShortcutWarningPanel.RowCount = 1;
            this.InvalidShortcutWarningPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.InvalidShortcutWarningPanel.Size = new Size(336, 20);
            this.InvalidShortcutWarningPanel.TabIndex = 3;
            this.InvalidShortcutWarningPanel.Visible = false;
            // 
            // label6
            // 
            this.label6.Anchor = AnchorStyles.Left;
            this.label6.AutoEllipsis = true;
            this.label6.Location = new Point(0, 2);
            this.label6.Margin = new Padding(0, 1, 0, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(278, 16);
            this.label6.TabIndex = 1;
            this.label6.Text = "The snippet name contains invalid characters";
            // 
            // interactiveHelpCharacters
            // 
            this.interactiveHelpCharacters.Anchor = AnchorStyles.Left;
            this.interactiveHelpCharacters.Cursor = Cursors.Hand;
            this.interactiveHelpCharacters.Location = new Point(282, 0);
            this.interactiveHelpCharacters.Margin = new Padding(7, 3, 7, 3);
            this.interactiveHelpCharacters.MaximumSize = new Size(20, 20);
            this.interactiveHelpCharacters.MinimumSize = new Size(20, 20);
            this.interactiveHelpCharacters.Name = "interactiveHelpCharacters";
            this.interactiveHelpCharacters.ResourceName = "SnippetValidCharacters";
            this.interactiveHelpCharacters.Size = new Size(14, 14);
            this.interactiveHelpCharacters.TabIndex = 2;
            // 
            // _descriptionTextBox
            // 
            this._descriptionTextBox.Dock = DockStyle.Top;
            this._descriptionTextBox.Location = new Point(4, 86);
            this._descriptionTextBox.Margin = new Padding(4);
            this._descriptionTextBox.Name = "_descriptionTextBox";
            this._descriptionTextBox.Size = new Size(677, 24);
            this._descriptionTextBox.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(4, 143);
            this.tableLayoutPanel1.Margin = new Padding(4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(677, 299);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this._codeWindowHost);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(677, 299);
            this.panel1.TabIndex = 0;
            // 
            // _codeWindowHost
            // 
            this._codeWindowHost.Dock = DockStyle.Fill;
            this._codeWindowHost.Location = new Point(0, 0);
            this._codeWindowHost.Margin = new Padding(0);
            this._codeWindowHost.Name = "_codeWindowHost";
            this._codeWindowHost.Size = new Size(675, 297);
            this._codeWindowHost.TabIndex = 1;
            this._codeWindowHost.Text = "elementHost1";
            this._codeWindowHost.Child = null;
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(4, 4);
            this.label1.Margin = new Padding(4);
            this.label1.Name = "label1";
            this.label1.Size = new Size(59, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "S&nippet:";
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(4, 61);
            this.label2.Margin = new Padding(4);
            this.label2.Name = "label2";
            this.label2.Size = new Size(81, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "&Description:";
            // 
            // _codeLabel
            // 
            this._codeLabel.AutoSize = true;
            this._codeLabel.Location = new Point(4, 118);
            this._codeLabel.Margin = new Padding(4);
            this._codeLabel.Name = "_codeLabel";
            this._codeLabel.Size = new Size(45, 17);
            this._codeLabel.TabIndex = 2;
            this._codeLabel.Text = "&Code:";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 5;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            this.tableLayoutPanel4.Controls.Add(this.nextTabStopLabel1, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this._movePlaceholderUpButton, 3, 0);
            this.tableLayoutPanel4.Controls.Add(this._movePlaceholderDownButton, 4, 0);
            this.tableLayoutPanel4.Controls.Add(this.panel3, 2, 0);
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.Location = new Point(4, 446);
            this.tableLayoutPanel4.Margin = new Padding(4, 0, 1, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new Size(680, 31);
            this.tableLayoutPanel4.TabIndex = 5;
            // 
            // nextTabStopLabel1
            // 
            this.nextTabStopLabel1.AutoSize = true;
            this.nextTabStopLabel1.Dock = DockStyle.Fill;
            this.nextTabStopLabel1.Location = new Point(0, 0);
            this.nextTabStopLabel1.Margin = new Padding(0, 0, 4, 0);
            this.nextTabStopLabel1.Name = "nextTabStopLabel1";
            this.nextTabStopLabel1.Size = new Size(88, 31);
            this.nextTabStopLabel1.TabIndex = 4;
            this.nextTabStopLabel1.Text = "&Placeholders:";
            this.nextTabStopLabel1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _movePlaceholderUpButton
            // 
            this._movePlaceholderUpButton.Dock = DockStyle.Fill;
            this._movePlaceholderUpButton.Image = (Image)resources.GetObject("_movePlaceholderUpButton.Image");
            this._movePlaceholderUpButton.Location = new Point(605, 1);
            this._movePlaceholderUpButton.Margin = new Padding(1);
            this._movePlaceholderUpButton.Name = "_movePlaceholderUpButton";
            this._movePlaceholderUpButton.Size = new Size(36, 29);
            this._movePlaceholderUpButton.TabIndex = 6;
            this._movePlaceholderUpButton.UseVisualStyleBackColor = true;
            this._movePlaceholderUpButton.Click += new EventHandler(this.OnMovePlaceholderUpButtonClick);
            // 
            // _movePlaceholderDownButton
            // 
            this._movePlaceholderDownButton.Dock = DockStyle.Fill;
            this._movePlaceholderDownButton.Image = (Image)resources.GetObject("_movePlaceholderDownButton.Image");
            this._movePlaceholderDownButton.Location = new Point(643, 1);
            this._movePlaceholderDownButton.Margin = new Padding(1);
            this._movePlaceholderDownButton.Name = "_movePlaceholderDownButton";
            this._movePlaceholderDownButton.Size = new Size(36, 29);
            this._movePlaceholderDownButton.TabIndex = 7;
            this._movePlaceholderDownButton.UseVisualStyleBackColor = true;
            this._movePlaceholderDownButton.Click += new EventHandler(this.OnMovePlaceholderDownButtonClick);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.interactiveHelpPlaceholders);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(96, 4);
            this.panel3.Margin = new Padding(4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(504, 23);
            this.panel3.TabIndex = 8;
            // 
            // interactiveHelpPlaceholders
            // 
            this.interactiveHelpPlaceholders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.interactiveHelpPlaceholders.Cursor = Cursors.Hand;
            this.interactiveHelpPlaceholders.Location = new Point(0, 1);
            this.interactiveHelpPlaceholders.Margin = new Padding(7);
            this.interactiveHelpPlaceholders.MaximumSize = new Size(20, 20);
            this.interactiveHelpPlaceholders.MinimumSize = new Size(20, 20);
            this.interactiveHelpPlaceholders.Name = "interactiveHelpPlaceholders";
            this.interactiveHelpPlaceholders.ResourceName = "SnippetPlaceholders";
            this.interactiveHelpPlaceholders.Size = new Size(14, 14);
            this.interactiveHelpPlaceholders.TabIndex = 6;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this._placeholdersGridHost);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(4, 481);
            this.panel2.Margin = new Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(677, 197);
            this.panel2.TabIndex = 6;
            // 
            // _placeholdersGridHost
            // 
            this._placeholdersGridHost.Dock = DockStyle.Fill;
            this._placeholdersGridHost.Location = new Point(0, 0);
            this._placeholdersGridHost.Margin = new Padding(4);
            this._placeholdersGridHost.Name = "_placeholdersGridHost";
            this._placeholdersGridHost.Size = new Size(675, 195);
            this._placeholdersGridHost.TabIndex = 7;
            this._placeholdersGridHost.Child = null;
            // 
            // AddEditSnippetForm
            // 
            this.AcceptButton = this._saveButton;
            this.AutoScaleDimensions = new SizeF(120F, 120F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new Size(694, 749);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.gradientPanel1);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(693, 757);
            this.Name = "AddEditSnippetForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "SQL Prompt";
            this.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.PlaceholderDropDownMenu.ResumeLayout(false);
            this.FunctionDropDownMenu.ResumeLayout(false);
            this.gradientPanel1.ResumeLayout(false);
            this._codeTablePanel.ResumeLayout(false);
            this._codeTablePanel.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.InvalidShortcutWarningPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// A label whose mnemonic moves focus to the next tab-stop control after it within its
        /// parent. This is how "&amp;Code:" and "&amp;Placeholders:" reach the hosted WPF controls.
        /// </summary>
        private class NextTabStopLabel : Label
        {
            protected override bool ProcessMnemonic(char charCode)
            {
                if (UseMnemonic && Enabled && Visible && IsMnemonic(charCode, Text))
                {
                    // If a next control was selected but focus still is not inside the parent, the
                    // parent itself is focused.
                    if (Parent != null
                        && Parent.SelectNextControl(this, true, true, true, false)
                        && !Parent.ContainsFocus)
                    {
                        Parent.Focus();
                    }

                    // Reports the mnemonic as handled whenever it matches, even if no next control
                    // was found.
                    return true;
                }
                return false;
            }
        }
    }
}
