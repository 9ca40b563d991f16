/*
 * A dialog for creating or editing one snippet. It binds WinForms controls and two hosted WPF
 * controls (the code editor and the placeholders grid) to a SnippetViewModel. The move-up and
 * move-down buttons follow the view model's current placeholder through its CurrentChanged event,
 * which is subscribed in the constructor and removed in OnClosing. Saving, by button or
 * Ctrl+Enter, goes through SaveAndClose. That method may ask the caller's overwrite callback about
 * the shortcut, then sets SavedSnippet and closes with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Hooks;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    public sealed class AddEditSnippetForm : Form
    {
        /// <summary>
        /// Called with the shortcut being saved. When it returns true, the user is asked to confirm
        /// an overwrite before the dialog closes.
        /// </summary>
        private readonly Func<string, bool> _snippetOverwriteCheck;
        private readonly SnippetViewModel _viewModel;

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
        private CheckBox _sharedCheckBox;
        private InteractiveHelpAnchor interactiveHelpAnchor1;
        private NextTabStopLabel nextTabStopLabel1;
        private InteractiveHelpAnchor interactiveHelpAnchor2;
        private GradientPanel gradientPanel1;
        private NextTabStopLabel _codeLabel;

        /// <summary>
        /// Stays null unless SaveAndClose finishes. It then holds the same view model reference
        /// that was passed to the constructor.
        /// </summary>
        public SnippetViewModel SavedSnippet { get; private set; }

        /// <summary>
        /// OnActivated runs every time the form regains focus. This flag limits the initial focus
        /// placement to the first activation, so switching back to the dialog does not move the
        /// caret.
        /// </summary>
        private bool _isFirstActivation = true;

        public AddEditSnippetForm(SnippetViewModel viewModel, Func<string, bool> snippetOverwriteCheck)
        {
            InitializeComponent();

            // Only the visibility depends on platform availability. BindControls still binds the
            // checkbox to IsShared either way.
            _sharedCheckBox.Visible = ZalriLio.SqlPrompt.Platform.Client.PlatformClient.IsPlatformAvailable;

            _snippetOverwriteCheck = snippetOverwriteCheck;
            _viewModel = viewModel;

            Text = _viewModel.IsNew ? "SQL Prompt - Create New Snippet" : "SQL Prompt - Edit Snippet";

            FormUtils.SetTabOrder(this);
            WindowHooks.Instance.RegisterMouseWheelControl(this);

            ShortcutHintLabel.ForeColor = DrawingUtils.GreyText;

            // Removed again in OnClosing so the view model's collection no longer holds this
            // form's handler.
            _viewModel.Placeholders.Placeholders.CurrentChanged += SelectedPlaceholderChanged;

            // InitializeComponent must run first because these calls fill and bind the hosts and
            // controls it creates. The final call sets the initial button state, because
            // CurrentChanged has not fired yet.
            CreateWPFControls();
            BindControls();
            SetUpDownButtonsEnableState();
        }

        private void SelectedPlaceholderChanged(object sender, EventArgs eventArgs)
        {
            SetUpDownButtonsEnableState();
        }

        private void CreateWPFControls()
        {
            var snippetCodeHost = new SnippetCodeHost
            {
                DataContext = _viewModel
            };

            // The Source is set explicitly, so this binding does not depend on the DataContext
            // assigned above.
            var binding = new System.Windows.Data.Binding("AutoCompletionData")
            {
                Source = _viewModel
            };

            BindingOperations.SetBinding(snippetCodeHost, SnippetCodeHost.AutoCompletionDataProperty, binding);

            _codeWindowHost.Child = snippetCodeHost;

            _placeholdersGridHost.Child = new PlaceholdersGrid
            {
                DataContext = _viewModel.Placeholders
            };
        }

        private void BindControls()
        {
            // Shortcut uses the default update mode, so OnShortcutTextChanged pushes it manually.
            // Description uses OnPropertyChanged and updates on every keystroke. Save's Enabled
            // follows CanSave.
            _sharedCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", _viewModel, nameof(_viewModel.IsShared)));
            _shortcutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", _viewModel, nameof(_viewModel.Shortcut)));
            _descriptionTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", _viewModel, nameof(_viewModel.Description), false, DataSourceUpdateMode.OnPropertyChanged));
            _saveButton.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", _viewModel, nameof(_viewModel.CanSave)));
        }

        private void SetUpDownButtonsEnableState()
        {
            // CurrentPosition is negative when nothing is selected. With 3 placeholders, index 0
            // enables only Down, index 2 enables only Up, and index 1 enables both. A single
            // placeholder disables both buttons.
            var selectedPlaceholderIdx = _viewModel.Placeholders.Placeholders.CurrentPosition;
            var placeholdersCount = _viewModel.Placeholders.PlaceholdersList.Count;
            if (placeholdersCount <= 1 || selectedPlaceholderIdx < 0)
            {
                _movePlaceholderUpButton.Enabled = false;
                _movePlaceholderDownButton.Enabled = false;
            }
            else
            {
                _movePlaceholderUpButton.Enabled = selectedPlaceholderIdx > 0;
                _movePlaceholderDownButton.Enabled = selectedPlaceholderIdx < placeholdersCount - 1;
            }
        }

        private void OnSaveButtonClicked(object sender, EventArgs e)
        {
            ErrorReporter.Do(SaveAndClose);
        }

        private void SaveAndClose()
        {
            // The check runs only when the shortcut changed, so editing a snippet without renaming
            // it never prompts about itself. Answering anything but Yes returns early and leaves
            // the dialog open.
            if (_viewModel.ShortcutHasChanged && _snippetOverwriteCheck(_viewModel.Shortcut))
            {
                if (MessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Do you want to overwrite the existing snippet '{0}'?", _viewModel.Shortcut), "SQL Prompt", MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }
            }

            SavedSnippet = _viewModel;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnShortcutTextChanged(object sender, EventArgs e)
        {
            // Manually update the binding when the shortcut changes to fix the autocomplete. Trying to finish or force the binding through sometimes doesn't work as there's no focus. 
            _shortcutTextBox.DataBindings["Text"].WriteValue();
            // The value is written first so that IsInvalidShortcut is evaluated against the text
            // just typed.
            SetInvalidShortcutUIState();
        }

        private void SetInvalidShortcutUIState()
        {
            var invalidShortcut = _viewModel.IsInvalidShortcut;
            // The warning panel and the hint label share the same cell. Suspending layout lets the
            // swap between them relayout once.
            tableLayoutPanel3.SuspendLayout();
            InvalidShortcutWarningPanel.Visible = invalidShortcut;
            ShortcutHintLabel.Visible = !invalidShortcut;
            _shortcutTextBox.BackColor = invalidShortcut ? Color.Pink : SystemColors.Window;
            _shortcutTextBox.ForeColor = invalidShortcut ? Color.Black : SystemColors.WindowText;
            tableLayoutPanel3.ResumeLayout();
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpUtils.ShowHelpTopicByContextId(HelpContextId.SnippetsUsingPlaceholders);
        }

        private void OnMovePlaceholderUpButtonClick(object sender, EventArgs e)
        {
            // An offset of -1 moves the selected placeholder one position up; the Down handler
            // passes +1.
            ErrorReporter.Do(() => _viewModel.Placeholders.OffsetSelectedPlaceholder(-1));
        }

        private void OnMovePlaceholderDownButtonClick(object sender, EventArgs e)
        {
            ErrorReporter.Do(() => _viewModel.Placeholders.OffsetSelectedPlaceholder(1));
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (_isFirstActivation)
            {
                if (_viewModel.IsNew)
                {
                    // A new snippet starts in the shortcut box. An existing one starts at the
                    // first tab stop after the Code label, which is the code window.
                    ActiveControl = _shortcutTextBox;
                }
                else
                {
                    //Focus on the Code Window rather than the placeholder grid
                    _codeTablePanel.SelectNextControl(_codeLabel, true, true, true, false);
                }

                _isFirstActivation = false;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            _viewModel.Placeholders.Placeholders.CurrentChanged -= SelectedPlaceholderChanged;
            base.OnClosing(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            //ctrl + enter = save and close
            if (keyData == (Keys.Control | Keys.Return))
            {
                // The key is reported as handled even when saving is not allowed, so Ctrl+Enter
                // never reaches the focused control.
                if (_viewModel.CanSave)
                {
                    SaveAndClose();
                }

                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the two context menus created in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. In _codeTablePanel, rows 5 and 7 split the leftover height 60/40
        /// between the code window and the placeholders grid. ShortcutHintLabel and
        /// InvalidShortcutWarningPanel sit in the same cell (2,0), and SetInvalidShortcutUIState
        /// shows one at a time.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(AddEditSnippetForm));
            flowLayoutPanel1 = new FlowLayoutPanel();
            _cancelButton = new Button();
            _saveButton = new Button();
            PlaceholderDropDownMenu = new ContextMenuStrip(components);
            newPlaceholderToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            FunctionDropDownMenu = new ContextMenuStrip(components);
            currentDateToolStripMenuItem = new ToolStripMenuItem();
            currentTimeToolStripMenuItem = new ToolStripMenuItem();
            usernameToolStripMenuItem = new ToolStripMenuItem();
            passwordToolStripMenuItem = new ToolStripMenuItem();
            gradientPanel1 = new GradientPanel();
            _codeTablePanel = new TableLayoutPanel();
            tableLayoutPanel3 = new TableLayoutPanel();
            _shortcutTextBox = new TextBox();
            ShortcutHintLabel = new Label();
            InvalidShortcutWarningPanel = new TableLayoutPanel();
            label6 = new Label();
            interactiveHelpAnchor2 = new InteractiveHelpAnchor();
            _descriptionTextBox = new TextBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1 = new Panel();
            _codeWindowHost = new ElementHost();
            label1 = new Label();
            label2 = new Label();
            _codeLabel = new NextTabStopLabel();
            tableLayoutPanel4 = new TableLayoutPanel();
            nextTabStopLabel1 = new NextTabStopLabel();
            _movePlaceholderUpButton = new Button();
            _movePlaceholderDownButton = new Button();
            panel3 = new Panel();
            interactiveHelpAnchor1 = new InteractiveHelpAnchor();
            panel2 = new Panel();
            _placeholdersGridHost = new ElementHost();
            _sharedCheckBox = new CheckBox();
            flowLayoutPanel1.SuspendLayout();
            PlaceholderDropDownMenu.SuspendLayout();
            FunctionDropDownMenu.SuspendLayout();
            gradientPanel1.SuspendLayout();
            _codeTablePanel.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            InvalidShortcutWarningPanel.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            panel3.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            //
            // flowLayoutPanel1
            //
            flowLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            flowLayoutPanel1.Controls.Add(_cancelButton);
            flowLayoutPanel1.Controls.Add(_saveButton);
            flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new Point(171, 701);
            flowLayoutPanel1.Margin = new Padding(0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(512, 36);
            flowLayoutPanel1.TabIndex = 8;
            //
            // _cancelButton
            //
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Location = new Point(414, 4);
            _cancelButton.Margin = new Padding(4);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new Size(94, 29);
            _cancelButton.TabIndex = 8;
            _cancelButton.Text = "Cancel";
            _cancelButton.UseVisualStyleBackColor = true;
            //
            // _saveButton
            //
            _saveButton.Location = new Point(312, 4);
            _saveButton.Margin = new Padding(4);
            _saveButton.Name = "_saveButton";
            _saveButton.Size = new Size(94, 29);
            _saveButton.TabIndex = 7;
            _saveButton.Text = "&Save";
            _saveButton.UseVisualStyleBackColor = true;
            _saveButton.Click += OnSaveButtonClicked;
            //
            // PlaceholderDropDownMenu
            //
            PlaceholderDropDownMenu.ImageScalingSize = new Size(20, 20);
            PlaceholderDropDownMenu.Items.AddRange(new ToolStripItem[] { newPlaceholderToolStripMenuItem, toolStripMenuItem1 });
            PlaceholderDropDownMenu.Name = "PlaceholderDropDownMenu";
            PlaceholderDropDownMenu.Size = new Size(192, 34);
            //
            // newPlaceholderToolStripMenuItem
            //
            newPlaceholderToolStripMenuItem.Name = "newPlaceholderToolStripMenuItem";
            newPlaceholderToolStripMenuItem.Size = new Size(191, 24);
            newPlaceholderToolStripMenuItem.Text = "New placeholder";
            //
            // toolStripMenuItem1
            //
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new Size(188, 6);
            //
            // FunctionDropDownMenu
            //
            FunctionDropDownMenu.ImageScalingSize = new Size(20, 20);
            FunctionDropDownMenu.Items.AddRange(new ToolStripItem[] { currentDateToolStripMenuItem, currentTimeToolStripMenuItem, usernameToolStripMenuItem, passwordToolStripMenuItem });
            FunctionDropDownMenu.Name = "FunctionDropDownMenu";
            FunctionDropDownMenu.Size = new Size(161, 100);
            //
            // currentDateToolStripMenuItem
            //
            currentDateToolStripMenuItem.Name = "currentDateToolStripMenuItem";
            currentDateToolStripMenuItem.Size = new Size(160, 24);
            currentDateToolStripMenuItem.Text = "Current date";
            //
            // currentTimeToolStripMenuItem
            //
            currentTimeToolStripMenuItem.Name = "currentTimeToolStripMenuItem";
            currentTimeToolStripMenuItem.Size = new Size(160, 24);
            currentTimeToolStripMenuItem.Text = "Current time";
            //
            // usernameToolStripMenuItem
            //
            usernameToolStripMenuItem.Name = "usernameToolStripMenuItem";
            usernameToolStripMenuItem.Size = new Size(160, 24);
            usernameToolStripMenuItem.Text = "Username";
            //
            // passwordToolStripMenuItem
            //
            passwordToolStripMenuItem.Name = "passwordToolStripMenuItem";
            passwordToolStripMenuItem.Size = new Size(160, 24);
            passwordToolStripMenuItem.Text = "Password";
            //
            // gradientPanel1
            //
            gradientPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gradientPanel1.BackColor = Color.Transparent;
            gradientPanel1.Controls.Add(_codeTablePanel);
            gradientPanel1.Location = new Point(0, 0);
            gradientPanel1.Margin = new Padding(4);
            gradientPanel1.Name = "gradientPanel1";
            gradientPanel1.Padding = new Padding(15);
            gradientPanel1.Size = new Size(694, 698);
            gradientPanel1.TabIndex = 3;
            gradientPanel1.UseVisualStyles = true;
            //
            // _codeTablePanel
            //
            _codeTablePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _codeTablePanel.ColumnCount = 1;
            _codeTablePanel.ColumnStyles.Add(new ColumnStyle());
            _codeTablePanel.Controls.Add(tableLayoutPanel3, 1, 1);
            _codeTablePanel.Controls.Add(_descriptionTextBox, 1, 3);
            _codeTablePanel.Controls.Add(tableLayoutPanel1, 1, 5);
            _codeTablePanel.Controls.Add(label1, 1, 0);
            _codeTablePanel.Controls.Add(label2, 1, 2);
            _codeTablePanel.Controls.Add(_codeLabel, 1, 4);
            _codeTablePanel.Controls.Add(tableLayoutPanel4, 0, 6);
            _codeTablePanel.Controls.Add(panel2, 0, 7);
            _codeTablePanel.Location = new Point(6, 6);
            _codeTablePanel.Margin = new Padding(4);
            _codeTablePanel.Name = "_codeTablePanel";
            _codeTablePanel.RowCount = 8;
            _codeTablePanel.RowStyles.Add(new RowStyle());
            _codeTablePanel.RowStyles.Add(new RowStyle());
            _codeTablePanel.RowStyles.Add(new RowStyle());
            _codeTablePanel.RowStyles.Add(new RowStyle());
            _codeTablePanel.RowStyles.Add(new RowStyle());
            _codeTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 60F));
            _codeTablePanel.RowStyles.Add(new RowStyle());
            _codeTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            _codeTablePanel.Size = new Size(681, 682);
            _codeTablePanel.TabIndex = 2;
            //
            // tableLayoutPanel3
            //
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.ColumnCount = 3;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 181F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.66666F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 25F));
            tableLayoutPanel3.Controls.Add(_shortcutTextBox, 0, 0);
            tableLayoutPanel3.Controls.Add(ShortcutHintLabel, 2, 0);
            tableLayoutPanel3.Controls.Add(InvalidShortcutWarningPanel, 2, 0);
            tableLayoutPanel3.Dock = DockStyle.Top;
            tableLayoutPanel3.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
            tableLayoutPanel3.Location = new Point(0, 25);
            tableLayoutPanel3.Margin = new Padding(0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Size = new Size(685, 32);
            tableLayoutPanel3.TabIndex = 1;
            //
            // _shortcutTextBox
            //
            _shortcutTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _shortcutTextBox.Location = new Point(4, 4);
            _shortcutTextBox.Margin = new Padding(4);
            _shortcutTextBox.Name = "_shortcutTextBox";
            _shortcutTextBox.Size = new Size(173, 24);
            _shortcutTextBox.TabIndex = 0;
            _shortcutTextBox.TextChanged += OnShortcutTextChanged;
            //
            // ShortcutHintLabel
            //
            ShortcutHintLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            ShortcutHintLabel.AutoEllipsis = true;
            ShortcutHintLabel.ForeColor = SystemColors.GrayText;
            ShortcutHintLabel.Location = new Point(521, 8);
            ShortcutHintLabel.Margin = new Padding(4, 0, 4, 0);
            ShortcutHintLabel.Name = "ShortcutHintLabel";
            ShortcutHintLabel.Size = new Size(160, 16);
            ShortcutHintLabel.TabIndex = 1;
            ShortcutHintLabel.Text = "Type these characters in the editor to insert the snippet.";
            //
            // InvalidShortcutWarningPanel
            //
            InvalidShortcutWarningPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            InvalidShortcutWarningPanel.AutoSize = true;
            InvalidShortcutWarningPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            InvalidShortcutWarningPanel.ColumnCount = 3;
            InvalidShortcutWarningPanel.ColumnStyles.Add(new ColumnStyle());
            InvalidShortcutWarningPanel.ColumnStyles.Add(new ColumnStyle());
            InvalidShortcutWarningPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            InvalidShortcutWarningPanel.Controls.Add(label6, 1, 0);
            InvalidShortcutWarningPanel.Controls.Add(interactiveHelpAnchor2, 2, 0);
            InvalidShortcutWarningPanel.Location = new Point(181, 6);
            InvalidShortcutWarningPanel.Margin = new Padding(0);
            InvalidShortcutWarningPanel.Name = "InvalidShortcutWarningPanel";
            InvalidShortcutWarningPanel.RowCount = 1;
            InvalidShortcutWarningPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            InvalidShortcutWarningPanel.Size = new Size(336, 20);
            InvalidShortcutWarningPanel.TabIndex = 3;
            InvalidShortcutWarningPanel.Visible = false;
            //
            // label6
            //
            label6.Anchor = AnchorStyles.Left;
            label6.AutoEllipsis = true;
            label6.Location = new Point(0, 2);
            label6.Margin = new Padding(0, 1, 0, 0);
            label6.Name = "label6";
            label6.Size = new Size(278, 16);
            label6.TabIndex = 1;
            label6.Text = "The snippet name contains invalid characters";
            //
            // interactiveHelpAnchor2
            //
            interactiveHelpAnchor2.Anchor = AnchorStyles.Left;
            interactiveHelpAnchor2.Cursor = Cursors.Hand;
            interactiveHelpAnchor2.FileName = "SPT_IH_SnippetCharacters";
            interactiveHelpAnchor2.HelpFormSize = new Size(0, 0);
            interactiveHelpAnchor2.Location = new Point(282, 0);
            interactiveHelpAnchor2.Margin = new Padding(4, 0, 4, 0);
            interactiveHelpAnchor2.MaximumSize = new Size(20, 20);
            interactiveHelpAnchor2.MinimumSize = new Size(20, 20);
            interactiveHelpAnchor2.Name = "interactiveHelpAnchor2";
            interactiveHelpAnchor2.ResourceName = "SPT_IH_SnippetCharacters";
            interactiveHelpAnchor2.Size = new Size(20, 20);
            interactiveHelpAnchor2.TabIndex = 2;
            //
            // _descriptionTextBox
            //
            _descriptionTextBox.Dock = DockStyle.Top;
            _descriptionTextBox.Location = new Point(4, 86);
            _descriptionTextBox.Margin = new Padding(4);
            _descriptionTextBox.Name = "_descriptionTextBox";
            _descriptionTextBox.Size = new Size(677, 24);
            _descriptionTextBox.TabIndex = 2;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(panel1, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(4, 143);
            tableLayoutPanel1.Margin = new Padding(4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(677, 299);
            tableLayoutPanel1.TabIndex = 3;
            //
            // panel1
            //
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(_codeWindowHost);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Margin = new Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new Size(677, 299);
            panel1.TabIndex = 0;
            //
            // _codeWindowHost
            //
            _codeWindowHost.Dock = DockStyle.Fill;
            _codeWindowHost.Location = new Point(0, 0);
            _codeWindowHost.Margin = new Padding(0);
            _codeWindowHost.Name = "_codeWindowHost";
            _codeWindowHost.Size = new Size(675, 297);
            _codeWindowHost.TabIndex = 1;
            _codeWindowHost.Text = "elementHost1";
            _codeWindowHost.Child = null;
            //
            // label1
            //
            label1.Anchor = AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new Point(4, 4);
            label1.Margin = new Padding(4);
            label1.Name = "label1";
            label1.Size = new Size(59, 17);
            label1.TabIndex = 0;
            label1.Text = "S&nippet:";
            //
            // label2
            //
            label2.Anchor = AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new Point(4, 61);
            label2.Margin = new Padding(4);
            label2.Name = "label2";
            label2.Size = new Size(81, 17);
            label2.TabIndex = 1;
            label2.Text = "&Description:";
            //
            // _codeLabel
            //
            _codeLabel.AutoSize = true;
            _codeLabel.Location = new Point(4, 118);
            _codeLabel.Margin = new Padding(4);
            _codeLabel.Name = "_codeLabel";
            _codeLabel.Size = new Size(45, 17);
            _codeLabel.TabIndex = 2;
            _codeLabel.Text = "&Code:";
            //
            // tableLayoutPanel4
            //
            tableLayoutPanel4.ColumnCount = 5;
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            tableLayoutPanel4.Controls.Add(nextTabStopLabel1, 0, 0);
            tableLayoutPanel4.Controls.Add(_movePlaceholderUpButton, 3, 0);
            tableLayoutPanel4.Controls.Add(_movePlaceholderDownButton, 4, 0);
            tableLayoutPanel4.Controls.Add(panel3, 2, 0);
            tableLayoutPanel4.Dock = DockStyle.Fill;
            tableLayoutPanel4.Location = new Point(4, 446);
            tableLayoutPanel4.Margin = new Padding(4, 0, 1, 0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 1;
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel4.Size = new Size(680, 31);
            tableLayoutPanel4.TabIndex = 5;
            //
            // nextTabStopLabel1
            //
            nextTabStopLabel1.AutoSize = true;
            nextTabStopLabel1.Dock = DockStyle.Fill;
            nextTabStopLabel1.Location = new Point(0, 0);
            nextTabStopLabel1.Margin = new Padding(0, 0, 4, 0);
            nextTabStopLabel1.Name = "nextTabStopLabel1";
            nextTabStopLabel1.Size = new Size(88, 31);
            nextTabStopLabel1.TabIndex = 4;
            nextTabStopLabel1.Text = "&Placeholders:";
            nextTabStopLabel1.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _movePlaceholderUpButton
            //
            _movePlaceholderUpButton.Dock = DockStyle.Fill;
            _movePlaceholderUpButton.Image = (Image)resources.GetObject("_movePlaceholderUpButton.Image");
            _movePlaceholderUpButton.Location = new Point(605, 1);
            _movePlaceholderUpButton.Margin = new Padding(1);
            _movePlaceholderUpButton.Name = "_movePlaceholderUpButton";
            _movePlaceholderUpButton.Size = new Size(36, 29);
            _movePlaceholderUpButton.TabIndex = 6;
            _movePlaceholderUpButton.UseVisualStyleBackColor = true;
            _movePlaceholderUpButton.Click += OnMovePlaceholderUpButtonClick;
            //
            // _movePlaceholderDownButton
            //
            _movePlaceholderDownButton.Dock = DockStyle.Fill;
            _movePlaceholderDownButton.Image = (Image)resources.GetObject("_movePlaceholderDownButton.Image");
            _movePlaceholderDownButton.Location = new Point(643, 1);
            _movePlaceholderDownButton.Margin = new Padding(1);
            _movePlaceholderDownButton.Name = "_movePlaceholderDownButton";
            _movePlaceholderDownButton.Size = new Size(36, 29);
            _movePlaceholderDownButton.TabIndex = 7;
            _movePlaceholderDownButton.UseVisualStyleBackColor = true;
            _movePlaceholderDownButton.Click += OnMovePlaceholderDownButtonClick;
            //
            // panel3
            //
            panel3.Controls.Add(interactiveHelpAnchor1);
            panel3.Dock = DockStyle.Fill;
            panel3.Location = new Point(96, 4);
            panel3.Margin = new Padding(4);
            panel3.Name = "panel3";
            panel3.Size = new Size(504, 23);
            panel3.TabIndex = 8;
            //
            // interactiveHelpAnchor1
            //
            interactiveHelpAnchor1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            interactiveHelpAnchor1.Cursor = Cursors.Hand;
            interactiveHelpAnchor1.FileName = "SPT_IH_SnippetPlaceholders";
            interactiveHelpAnchor1.HelpFormSize = new Size(0, 0);
            interactiveHelpAnchor1.Location = new Point(0, 1);
            interactiveHelpAnchor1.Margin = new Padding(4);
            interactiveHelpAnchor1.MaximumSize = new Size(20, 20);
            interactiveHelpAnchor1.MinimumSize = new Size(20, 20);
            interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
            interactiveHelpAnchor1.ResourceName = "SPT_IH_SnippetPlaceholders";
            interactiveHelpAnchor1.Size = new Size(20, 20);
            interactiveHelpAnchor1.TabIndex = 6;
            //
            // panel2
            //
            panel2.BorderStyle = BorderStyle.FixedSingle;
            panel2.Controls.Add(_placeholdersGridHost);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(4, 481);
            panel2.Margin = new Padding(4);
            panel2.Name = "panel2";
            panel2.Size = new Size(677, 197);
            panel2.TabIndex = 6;
            //
            // _placeholdersGridHost
            //
            _placeholdersGridHost.Dock = DockStyle.Fill;
            _placeholdersGridHost.Location = new Point(0, 0);
            _placeholdersGridHost.Margin = new Padding(4);
            _placeholdersGridHost.Name = "_placeholdersGridHost";
            _placeholdersGridHost.Size = new Size(675, 195);
            _placeholdersGridHost.TabIndex = 7;
            _placeholdersGridHost.Child = null;
            //
            // _sharedCheckBox
            //
            _sharedCheckBox.Anchor = AnchorStyles.Left;
            _sharedCheckBox.AutoSize = true;
            _sharedCheckBox.Location = new Point(13, 710);
            _sharedCheckBox.Name = "_sharedCheckBox";
            _sharedCheckBox.Size = new Size(65, 21);
            _sharedCheckBox.TabIndex = 9;
            _sharedCheckBox.Text = "Share";
            _sharedCheckBox.UseVisualStyleBackColor = true;
            //
            // AddEditSnippetForm
            //
            AcceptButton = _saveButton;
            AutoScaleDimensions = new SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = _cancelButton;
            ClientSize = new Size(694, 749);
            Controls.Add(_sharedCheckBox);
            Controls.Add(flowLayoutPanel1);
            Controls.Add(gradientPanel1);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4);
            MinimizeBox = false;
            MinimumSize = new Size(693, 757);
            Name = "AddEditSnippetForm";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.CenterParent;
            Text = "SQL Prompt";
            HelpRequested += OnHelpRequested;
            flowLayoutPanel1.ResumeLayout(false);
            PlaceholderDropDownMenu.ResumeLayout(false);
            FunctionDropDownMenu.ResumeLayout(false);
            gradientPanel1.ResumeLayout(false);
            _codeTablePanel.ResumeLayout(false);
            _codeTablePanel.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            InvalidShortcutWarningPanel.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            panel3.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// A label whose mnemonic moves focus to the next tab-stop control after it within its
        /// parent. OnActivated also uses it as the start point for the same search.
        /// </summary>
        private sealed class NextTabStopLabel : Label
        {
            protected override bool ProcessMnemonic(char charCode)
            {
                // Returning false lets other controls handle the key when this label is hidden,
                // disabled, or not the owner of the mnemonic.
                if (!UseMnemonic || !Enabled || !Visible || !IsMnemonic(charCode, Text))
                {
                    return false;
                }

                if (Parent != null)
                {
                    if (Parent.SelectNextControl(this, true, true, true, false))
                    {
                        // Once a control is selected, the parent is also focused if focus is still
                        // outside it.
                        if (!Parent.ContainsFocus)
                        {
                            Parent.Focus();
                        }
                    }
                }

                // The mnemonic counts as handled even when no next control was found or there is
                // no parent.
                return true;
            }
        }
    }
}
