/*
 * Shows and edits the SQL-formatting options: which style is active and which actions Format SQL
 * runs. PopulateUi copies the Engine and Layout values from the page's options into the check
 * boxes, radio buttons and alias combo. UpdateOptionsFromUi copies them all back whenever one of
 * those controls changes. Each "add/remove" or "apply column alias style" check box enables or
 * disables the controls that belong to it. The edit button opens a modal styles window, then
 * stores the chosen active style name in both options objects and saves the original one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Format.UI;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Options.Controls;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;
using ZalriLio.SqlPrompt.Format.Layout;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Format
{
    // 087 declares a LineDivider in the global namespace, which would hide this one.
    using LineDivider = ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider;

    public class StylesPage : OptionsPageBase
    {
        /// <summary>
        /// Receives the active style name chosen in the styles window and is saved at once,
        /// separately from the _options being edited on this page.
        /// </summary>
        private readonly ZalriLio.SqlPrompt.Options.SqlPromptOptions _originalOptions;
        private readonly OptionsForm _parentOptionsForm;
        /// <summary>
        /// Read once in the constructor, so later changes to the query text are not seen; only the
        /// styles window uses it.
        /// </summary>
        private readonly string _currentQuery;

        private IContainer components;
        private LinkLabel FindOutMoreLink;
        private Label lblInfo;
        private Button _editStylesButton;
        private TableLayoutPanel _checkBoxesTableLayoutPanel;
        private Panel panel3;
        private Label ColumnAliasBehaviourLabel;
        private CheckBox _normaliseColumnAliasCheckBox;
        private Panel panel2;
        private RadioButton _removeAsFromTableAliasRadioButton;
        private RadioButton _addAsToTableAliasRadioButton;
        private CheckBox _addRemoveASToTableAliasCheckBox;
        private CheckBox _qualifyObjectNamesCheckBox;
        private CheckBox _expandWildcardsCheckBox;
        private CheckBox _insertSemicolonsCheckBox;
        private CheckBox _applyCasingCheckBox;
        private CheckBox _applyLayoutCheckBox;
        private Panel panel1;
        private RadioButton _removeBracketsRadioButton;
        private RadioButton _addBracketsRadioButton;
        private CheckBox _addRemoveSquareBracketsCheckBox;
        private CheckBox _unicodeStringRefactorCheckbox;
        private ColumnAliasBehaviourComboBox ColumnAliasStyleComboBox;
        private LineDivider lineDivider2;
        private LineDivider lineDivider1;

        public override HelpContextId HelpId => HelpContextId.OptionsStyles;

        public StylesPage(AllOptions options, ZalriLio.SqlPrompt.Options.SqlPromptOptions originalOptions, Func<string> getCurrentQueryText, OptionsForm parentOptionsForm) 
            : base(options)
        {
            InitializeComponent();
            _originalOptions = originalOptions;
            _parentOptionsForm = parentOptionsForm;
            // The delegate is called here, during construction, not when the styles window opens.
            _currentQuery = getCurrentQueryText();
        }

        /// <summary>
        /// Re-reading the options means rebuilding every control's state from _options.
        /// </summary>
        public override void RefreshData()
        {
            PopulateUi();
        }

        public override string Title => "Styles";

        protected override void PopulateUi()
        {
            EngineOptions engineOptions = _options.Engine;

            _addAsToTableAliasRadioButton.CheckedChanged -= UpdateOptionsFromUi;
            _removeAsFromTableAliasRadioButton.CheckedChanged -= UpdateOptionsFromUi;
            _addBracketsRadioButton.CheckedChanged -= UpdateOptionsFromUi;
            _removeBracketsRadioButton.CheckedChanged -= UpdateOptionsFromUi;

            _addAsToTableAliasRadioButton.Checked = engineOptions.IncludeAsInAliasDefinition;
            // Both buttons of each pair are set explicitly, so exactly one of them is checked
            // whatever their previous state was.
            _removeAsFromTableAliasRadioButton.Checked = !engineOptions.IncludeAsInAliasDefinition;
            _addBracketsRadioButton.Checked = engineOptions.EncloseIdentifiersInSquareBrackets;
            _removeBracketsRadioButton.Checked = !engineOptions.EncloseIdentifiersInSquareBrackets;

            _addAsToTableAliasRadioButton.CheckedChanged += UpdateOptionsFromUi;
            _removeAsFromTableAliasRadioButton.CheckedChanged += UpdateOptionsFromUi;
            _addBracketsRadioButton.CheckedChanged += UpdateOptionsFromUi;
            _removeBracketsRadioButton.CheckedChanged += UpdateOptionsFromUi;

            LayoutOptions layoutOptions = _options.Layout;

            // Only UpdateOptionsFromUi is detached; the enable handlers still fire. CheckedChanged
            // is raised only when the value changes, and the dependent controls start disabled, so
            // loading true enables them and loading false leaves them disabled.
            _applyLayoutCheckBox.CheckedChanged -= UpdateOptionsFromUi;
            _applyCasingCheckBox.CheckedChanged -= UpdateOptionsFromUi;
            _insertSemicolonsCheckBox.CheckedChanged -= UpdateOptionsFromUi;
            _expandWildcardsCheckBox.CheckedChanged -= UpdateOptionsFromUi;
            _qualifyObjectNamesCheckBox.CheckedChanged -= UpdateOptionsFromUi;
            _addRemoveSquareBracketsCheckBox.CheckedChanged -= UpdateOptionsFromUi;
            _addRemoveASToTableAliasCheckBox.CheckedChanged -= UpdateOptionsFromUi;
            _normaliseColumnAliasCheckBox.CheckedChanged -= UpdateOptionsFromUi;
            _unicodeStringRefactorCheckbox.CheckedChanged -= UpdateOptionsFromUi;
            ColumnAliasStyleComboBox.SelectedIndexChanged -= UpdateOptionsFromUi;

            _applyLayoutCheckBox.Checked = layoutOptions.FormatActionLayout;
            _applyCasingCheckBox.Checked = layoutOptions.FormatActionApplyCasing;
            _insertSemicolonsCheckBox.Checked = layoutOptions.FormatActionInsertSemicolons;
            _expandWildcardsCheckBox.Checked = layoutOptions.FormatActionExpandWildCards;
            _qualifyObjectNamesCheckBox.Checked = layoutOptions.FormatActionQualifyObjectNames;
            _addRemoveSquareBracketsCheckBox.Checked = layoutOptions.FormatActionRemoveSquareBrackets;
            _addRemoveASToTableAliasCheckBox.Checked = layoutOptions.FormatActionAddRemoveAsFromTableAlias;
            _normaliseColumnAliasCheckBox.Checked = layoutOptions.FormatActionNormaliseColumnAlias;
            _unicodeStringRefactorCheckbox.Checked = layoutOptions.FormatActionNUnicodeStrings;
            ColumnAliasStyleComboBox.SelectedBehaviour = layoutOptions.ColumnAliasBehaviour;

            _applyLayoutCheckBox.CheckedChanged += UpdateOptionsFromUi;
            _applyCasingCheckBox.CheckedChanged += UpdateOptionsFromUi;
            _insertSemicolonsCheckBox.CheckedChanged += UpdateOptionsFromUi;
            _expandWildcardsCheckBox.CheckedChanged += UpdateOptionsFromUi;
            _qualifyObjectNamesCheckBox.CheckedChanged += UpdateOptionsFromUi;
            _addRemoveSquareBracketsCheckBox.CheckedChanged += UpdateOptionsFromUi;
            _addRemoveASToTableAliasCheckBox.CheckedChanged += UpdateOptionsFromUi;
            _normaliseColumnAliasCheckBox.CheckedChanged += UpdateOptionsFromUi;
            _unicodeStringRefactorCheckbox.CheckedChanged += UpdateOptionsFromUi;
            ColumnAliasStyleComboBox.SelectedIndexChanged += UpdateOptionsFromUi;
        }

        /// <summary>
        /// Whichever control raised the event, all twelve values are rewritten, so the order of
        /// changes does not matter. The remove radio buttons are never read: each Engine flag comes
        /// from its "add" button alone. Values are written even while their radio buttons are
        /// disabled.
        /// </summary>
        private void UpdateOptionsFromUi(object sender, EventArgs e)
        {
            _options.Engine.IncludeAsInAliasDefinition = _addAsToTableAliasRadioButton.Checked;
            _options.Engine.EncloseIdentifiersInSquareBrackets = _addBracketsRadioButton.Checked;
            _options.Layout.FormatActionLayout = _applyLayoutCheckBox.Checked;
            _options.Layout.FormatActionApplyCasing = _applyCasingCheckBox.Checked;
            _options.Layout.FormatActionInsertSemicolons = _insertSemicolonsCheckBox.Checked;
            _options.Layout.FormatActionExpandWildCards = _expandWildcardsCheckBox.Checked;
            _options.Layout.FormatActionQualifyObjectNames = _qualifyObjectNamesCheckBox.Checked;
            _options.Layout.FormatActionRemoveSquareBrackets = _addRemoveSquareBracketsCheckBox.Checked;
            _options.Layout.FormatActionAddRemoveAsFromTableAlias = _addRemoveASToTableAliasCheckBox.Checked;
            _options.Layout.FormatActionNormaliseColumnAlias = _normaliseColumnAliasCheckBox.Checked;
            _options.Layout.FormatActionNUnicodeStrings = _unicodeStringRefactorCheckbox.Checked;
            _options.Layout.ColumnAliasBehaviour = ColumnAliasStyleComboBox.SelectedBehaviour;
        }

        /// <summary>
        /// Disabling the radio buttons does not clear their Checked state, so the Engine value is
        /// kept and still saved.
        /// </summary>
        private void _addRemoveSquareBracketsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _addBracketsRadioButton.Enabled = _addRemoveSquareBracketsCheckBox.Checked;
            _removeBracketsRadioButton.Enabled = _addRemoveSquareBracketsCheckBox.Checked;
        }

        private void _addRemoveASToTableAliasCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _addAsToTableAliasRadioButton.Enabled = _addRemoveASToTableAliasCheckBox.Checked;
            _removeAsFromTableAliasRadioButton.Enabled = _addRemoveASToTableAliasCheckBox.Checked;
        }

        private void _normaliseColumnAliasCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ColumnAliasStyleComboBox.Enabled = _normaliseColumnAliasCheckBox.Checked;
            ColumnAliasBehaviourLabel.Enabled = _normaliseColumnAliasCheckBox.Checked;
        }

        private void FindOutMoreLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HelpUtils.ShowHelpTopicByContextId(HelpContextId.StylesFindOutMore);
        }

        /// <summary>
        /// The dialog runs inside ErrorReporter.Do, which receives the whole body as a delegate.
        /// </summary>
        private void _editStylesButton_Click(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
                             {
                                 // FormattingStylesWindow is given the styles folder, the current
                                 // active style name and the query text captured at construction.
                                 var w = new FormattingStylesWindow(StorageFolders.GetFormattingV2StylesPath(), _options.UI.FormatterActiveStyleName, _currentQuery);
                                 // The styles window is a WPF window, so its owner is set through
                                 // WindowInteropHelper to the WinForms options form's handle. This
                                 // keeps it tied to that form while ShowDialog blocks.
                                 var helper = new System.Windows.Interop.WindowInteropHelper(w);
                                 helper.Owner = _parentOptionsForm.Handle;
                                 w.ShowDialog();
                                 // Runs after the window closes, however it was closed. The name
                                 // goes into both _options and _originalOptions, and the original
                                 // is saved straight away rather than waiting for the rest of this
                                 // page's changes.
                                 _originalOptions.UI.FormatterActiveStyleName = _options.UI.FormatterActiveStyleName = w.ActiveStyleName;
                                 _originalOptions.SaveOptions();
                             });
        }

        /// <summary>
        /// Releases the designer container, if there is one, before the base control cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The table rows run top to bottom in the order the label describes: N
        /// prefix, expand wildcards, qualify names, semicolons, column alias, brackets, AS keyword,
        /// layout, casing. Ten rows are declared but only nine are filled. Each Tag holds an option
        /// path, and a leading "!" marks the negated one of a pair. Dependent controls start
        /// disabled. UpdateOptionsFromUi is not attached here; it is attached only by PopulateUi,
        /// so no option is written before the first call to PopulateUi.
        /// </summary>
        private void InitializeComponent()
        {
            this.lineDivider1 = new LineDivider();
            this.FindOutMoreLink = new LinkLabel();
            this.lblInfo = new Label();
            this._editStylesButton = new Button();
            this.lineDivider2 = new LineDivider();
            this._checkBoxesTableLayoutPanel = new TableLayoutPanel();
            this.panel2 = new Panel();
            this._removeAsFromTableAliasRadioButton = new RadioButton();
            this._addAsToTableAliasRadioButton = new RadioButton();
            this._addRemoveASToTableAliasCheckBox = new CheckBox();
            this.panel1 = new Panel();
            this._removeBracketsRadioButton = new RadioButton();
            this._addBracketsRadioButton = new RadioButton();
            this._addRemoveSquareBracketsCheckBox = new CheckBox();
            this._applyCasingCheckBox = new CheckBox();
            this._applyLayoutCheckBox = new CheckBox();
            this._expandWildcardsCheckBox = new CheckBox();
            this._unicodeStringRefactorCheckbox = new CheckBox();
            this._qualifyObjectNamesCheckBox = new CheckBox();
            this._insertSemicolonsCheckBox = new CheckBox();
            this.panel3 = new Panel();
            this.ColumnAliasBehaviourLabel = new Label();
            this.ColumnAliasStyleComboBox = new ColumnAliasBehaviourComboBox();
            this._normaliseColumnAliasCheckBox = new CheckBox();
            Label label1 = new Label();
            this.lineDivider1.SuspendLayout();
            this.lineDivider2.SuspendLayout();
            this._checkBoxesTableLayoutPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(5, 22);
            label1.Margin = new Padding(0, 4, 0, 4);
            label1.Name = "label1";
            label1.Size = new Size(366, 15);
            label1.TabIndex = 34;
            label1.Text = "When you run Format SQL, SQL Prompt will (in the following order):";
            // 
            // lineDivider1
            // 
            this.lineDivider1.Controls.Add(this.FindOutMoreLink);
            this.lineDivider1.Controls.Add(this.lblInfo);
            this.lineDivider1.Controls.Add(this._editStylesButton);
            this.lineDivider1.Dock = DockStyle.Top;
            this.lineDivider1.HelpFileName = null;
            this.lineDivider1.LineColor = SystemColors.ControlDark;
            this.lineDivider1.LineText = "Styles";
            this.lineDivider1.Location = new Point(0, 0);
            this.lineDivider1.Margin = new Padding(3, 4, 3, 4);
            this.lineDivider1.Name = "lineDivider1";
            this.lineDivider1.Padding = new Padding(14, 10, 14, 14);
            this.lineDivider1.PostImage = null;
            this.lineDivider1.Size = new Size(829, 94);
            this.lineDivider1.TabIndex = 0;
            this.lineDivider1.TabStop = false;
            this.lineDivider1.Text = "Styles";
            this.lineDivider1.TextColor = Color.Black;
            this.lineDivider1.Vertical = false;
            // 
            // FindOutMoreLink
            // 
            this.FindOutMoreLink.AutoSize = true;
            this.FindOutMoreLink.Location = new Point(362, 26);
            this.FindOutMoreLink.Margin = new Padding(3, 0, 3, 2);
            this.FindOutMoreLink.Name = "FindOutMoreLink";
            this.FindOutMoreLink.Size = new Size(82, 15);
            this.FindOutMoreLink.TabIndex = 39;
            this.FindOutMoreLink.TabStop = true;
            this.FindOutMoreLink.Text = "Find out more";
            this.FindOutMoreLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.FindOutMoreLink_LinkClicked);
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new Point(5, 26);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(339, 15);
            this.lblInfo.TabIndex = 38;
            this.lblInfo.Text = "A style defines how your SQL will be formatted by SQL Prompt.";
            // 
            // _editStylesButton
            // 
            this._editStylesButton.Location = new Point(8, 51);
            this._editStylesButton.Margin = new Padding(3, 4, 3, 4);
            this._editStylesButton.Name = "_editStylesButton";
            this._editStylesButton.Size = new Size(166, 26);
            this._editStylesButton.TabIndex = 37;
            this._editStylesButton.Text = "Edit formatting styles...";
            this._editStylesButton.UseVisualStyleBackColor = true;
            this._editStylesButton.Click += new EventHandler(this._editStylesButton_Click);
            // 
            // lineDivider2
            // 
            this.lineDivider2.Controls.Add(this._checkBoxesTableLayoutPanel);
            this.lineDivider2.Controls.Add(label1);
            this.lineDivider2.Dock = DockStyle.Top;
            this.lineDivider2.HelpFileName = null;
            this.lineDivider2.LineColor = SystemColors.ControlDark;
            this.lineDivider2.LineText = "Actions";
            this.lineDivider2.Location = new Point(0, 94);
            this.lineDivider2.Margin = new Padding(3, 4, 3, 4);
            this.lineDivider2.Name = "lineDivider2";
            this.lineDivider2.Padding = new Padding(14, 10, 14, 14);
            this.lineDivider2.PostImage = null;
            this.lineDivider2.Size = new Size(829, 484);
            this.lineDivider2.TabIndex = 36;
            this.lineDivider2.TabStop = false;
            this.lineDivider2.Text = "Actions";
            this.lineDivider2.TextColor = Color.Black;
            this.lineDivider2.Vertical = false;
            // 
            // _checkBoxesTableLayoutPanel
            // 
            this._checkBoxesTableLayoutPanel.AutoSize = true;
            this._checkBoxesTableLayoutPanel.ColumnCount = 1;
            this._checkBoxesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._checkBoxesTableLayoutPanel.Controls.Add(this.panel2, 0, 6);
            this._checkBoxesTableLayoutPanel.Controls.Add(this.panel1, 0, 5);
            this._checkBoxesTableLayoutPanel.Controls.Add(this._applyCasingCheckBox, 0, 8);
            this._checkBoxesTableLayoutPanel.Controls.Add(this._applyLayoutCheckBox, 0, 7);
            this._checkBoxesTableLayoutPanel.Controls.Add(this._expandWildcardsCheckBox, 0, 1);
            this._checkBoxesTableLayoutPanel.Controls.Add(this._unicodeStringRefactorCheckbox, 0, 0);
            this._checkBoxesTableLayoutPanel.Controls.Add(this._qualifyObjectNamesCheckBox, 0, 2);
            this._checkBoxesTableLayoutPanel.Controls.Add(this._insertSemicolonsCheckBox, 0, 3);
            this._checkBoxesTableLayoutPanel.Controls.Add(this.panel3, 0, 4);
            this._checkBoxesTableLayoutPanel.Location = new Point(26, 49);
            this._checkBoxesTableLayoutPanel.Margin = new Padding(3, 4, 3, 4);
            this._checkBoxesTableLayoutPanel.Name = "_checkBoxesTableLayoutPanel";
            this._checkBoxesTableLayoutPanel.RowCount = 10;
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._checkBoxesTableLayoutPanel.Size = new Size(805, 482);
            this._checkBoxesTableLayoutPanel.TabIndex = 35;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.Controls.Add(this._removeAsFromTableAliasRadioButton);
            this.panel2.Controls.Add(this._addAsToTableAliasRadioButton);
            this.panel2.Controls.Add(this._addRemoveASToTableAliasCheckBox);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(3, 260);
            this.panel2.Margin = new Padding(3, 4, 3, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(799, 79);
            this.panel2.TabIndex = 6;
            // 
            // _removeAsFromTableAliasRadioButton
            // 
            this._removeAsFromTableAliasRadioButton.AutoSize = true;
            this._removeAsFromTableAliasRadioButton.Enabled = false;
            this._removeAsFromTableAliasRadioButton.Location = new Point(21, 56);
            this._removeAsFromTableAliasRadioButton.Margin = new Padding(3, 4, 3, 4);
            this._removeAsFromTableAliasRadioButton.Name = "_removeAsFromTableAliasRadioButton";
            this._removeAsFromTableAliasRadioButton.Size = new Size(133, 19);
            this._removeAsFromTableAliasRadioButton.TabIndex = 4;
            this._removeAsFromTableAliasRadioButton.TabStop = true;
            this._removeAsFromTableAliasRadioButton.Tag = "!Engine.IncludeAsInAliasDefinition";
            this._removeAsFromTableAliasRadioButton.Text = "Remove AS keyword";
            this._removeAsFromTableAliasRadioButton.UseVisualStyleBackColor = true;
            // 
            // _addAsToTableAliasRadioButton
            // 
            this._addAsToTableAliasRadioButton.AutoSize = true;
            this._addAsToTableAliasRadioButton.Enabled = false;
            this._addAsToTableAliasRadioButton.Location = new Point(21, 30);
            this._addAsToTableAliasRadioButton.Margin = new Padding(3, 4, 3, 4);
            this._addAsToTableAliasRadioButton.Name = "_addAsToTableAliasRadioButton";
            this._addAsToTableAliasRadioButton.Size = new Size(112, 19);
            this._addAsToTableAliasRadioButton.TabIndex = 3;
            this._addAsToTableAliasRadioButton.TabStop = true;
            this._addAsToTableAliasRadioButton.Tag = "Engine.IncludeAsInAliasDefinition";
            this._addAsToTableAliasRadioButton.Text = "Add AS keyword";
            this._addAsToTableAliasRadioButton.UseVisualStyleBackColor = true;
            // 
            // _addRemoveASToTableAliasCheckBox
            // 
            this._addRemoveASToTableAliasCheckBox.AutoSize = true;
            this._addRemoveASToTableAliasCheckBox.Location = new Point(0, 4);
            this._addRemoveASToTableAliasCheckBox.Margin = new Padding(3, 4, 3, 4);
            this._addRemoveASToTableAliasCheckBox.Name = "_addRemoveASToTableAliasCheckBox";
            this._addRemoveASToTableAliasCheckBox.Size = new Size(362, 19);
            this._addRemoveASToTableAliasCheckBox.TabIndex = 5;
            this._addRemoveASToTableAliasCheckBox.Tag = "Layout.FormatActionAddRemoveAsFromTableAlias";
            this._addRemoveASToTableAliasCheckBox.Text = "Add/remove AS keyword on alias definition for tables and views";
            this._addRemoveASToTableAliasCheckBox.UseVisualStyleBackColor = true;
            this._addRemoveASToTableAliasCheckBox.CheckedChanged += new EventHandler(this._addRemoveASToTableAliasCheckBox_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this._removeBracketsRadioButton);
            this.panel1.Controls.Add(this._addBracketsRadioButton);
            this.panel1.Controls.Add(this._addRemoveSquareBracketsCheckBox);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 173);
            this.panel1.Margin = new Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(799, 79);
            this.panel1.TabIndex = 5;
            // 
            // _removeBracketsRadioButton
            // 
            this._removeBracketsRadioButton.AutoSize = true;
            this._removeBracketsRadioButton.Enabled = false;
            this._removeBracketsRadioButton.Location = new Point(21, 56);
            this._removeBracketsRadioButton.Margin = new Padding(3, 4, 3, 4);
            this._removeBracketsRadioButton.Name = "_removeBracketsRadioButton";
            this._removeBracketsRadioButton.Size = new Size(183, 19);
            this._removeBracketsRadioButton.TabIndex = 4;
            this._removeBracketsRadioButton.TabStop = true;
            this._removeBracketsRadioButton.Tag = "!Engine.EncloseIdentifiersInSquareBrackets";
            this._removeBracketsRadioButton.Text = "Remove unnecessary brackets";
            this._removeBracketsRadioButton.UseVisualStyleBackColor = true;
            // 
            // _addBracketsRadioButton
            // 
            this._addBracketsRadioButton.AutoSize = true;
            this._addBracketsRadioButton.Enabled = false;
            this._addBracketsRadioButton.Location = new Point(21, 30);
            this._addBracketsRadioButton.Margin = new Padding(3, 4, 3, 4);
            this._addBracketsRadioButton.Name = "_addBracketsRadioButton";
            this._addBracketsRadioButton.Size = new Size(178, 19);
            this._addBracketsRadioButton.TabIndex = 3;
            this._addBracketsRadioButton.TabStop = true;
            this._addBracketsRadioButton.Tag = "Engine.EncloseIdentifiersInSquareBrackets";
            this._addBracketsRadioButton.Text = "Add brackets to all identifiers";
            this._addBracketsRadioButton.UseVisualStyleBackColor = true;
            // 
            // _addRemoveSquareBracketsCheckBox
            // 
            this._addRemoveSquareBracketsCheckBox.AutoSize = true;
            this._addRemoveSquareBracketsCheckBox.Location = new Point(0, 4);
            this._addRemoveSquareBracketsCheckBox.Margin = new Padding(3, 4, 3, 4);
            this._addRemoveSquareBracketsCheckBox.Name = "_addRemoveSquareBracketsCheckBox";
            this._addRemoveSquareBracketsCheckBox.Size = new Size(178, 19);
            this._addRemoveSquareBracketsCheckBox.TabIndex = 5;
            this._addRemoveSquareBracketsCheckBox.Tag = "Layout.FormatActionRemoveSquareBrackets";
            this._addRemoveSquareBracketsCheckBox.Text = "Add/remove square brackets";
            this._addRemoveSquareBracketsCheckBox.UseVisualStyleBackColor = true;
            this._addRemoveSquareBracketsCheckBox.CheckedChanged += new EventHandler(this._addRemoveSquareBracketsCheckBox_CheckedChanged);
            // 
            // _applyCasingCheckBox
            // 
            this._applyCasingCheckBox.AutoSize = true;
            this._applyCasingCheckBox.Location = new Point(3, 374);
            this._applyCasingCheckBox.Margin = new Padding(3, 4, 3, 4);
            this._applyCasingCheckBox.Name = "_applyCasingCheckBox";
            this._applyCasingCheckBox.Size = new Size(137, 19);
            this._applyCasingCheckBox.TabIndex = 1;
            this._applyCasingCheckBox.Tag = "Layout.FormatActionApplyCasing";
            this._applyCasingCheckBox.Text = "Apply casing options";
            this._applyCasingCheckBox.UseVisualStyleBackColor = true;
            // 
            // _applyLayoutCheckBox
            // 
            this._applyLayoutCheckBox.AutoSize = true;
            this._applyLayoutCheckBox.Location = new Point(3, 347);
            this._applyLayoutCheckBox.Margin = new Padding(3, 4, 3, 4);
            this._applyLayoutCheckBox.Name = "_applyLayoutCheckBox";
            this._applyLayoutCheckBox.Size = new Size(164, 19);
            this._applyLayoutCheckBox.TabIndex = 0;
            this._applyLayoutCheckBox.Tag = "Layout.FormatActionLayout";
            this._applyLayoutCheckBox.Text = "Apply layout (format SQL)";
            this._applyLayoutCheckBox.UseVisualStyleBackColor = true;
            // 
            // _expandWildcardsCheckBox
            // 
            this._expandWildcardsCheckBox.AutoSize = true;
            this._expandWildcardsCheckBox.Location = new Point(3, 31);
            this._expandWildcardsCheckBox.Margin = new Padding(3, 4, 3, 4);
            this._expandWildcardsCheckBox.Name = "_expandWildcardsCheckBox";
            this._expandWildcardsCheckBox.Size = new Size(118, 19);
            this._expandWildcardsCheckBox.TabIndex = 3;
            this._expandWildcardsCheckBox.Tag = "Layout.FormatActionExpandWildCards";
            this._expandWildcardsCheckBox.Text = "Expand wildcards";
            this._expandWildcardsCheckBox.UseVisualStyleBackColor = true;
            // 
            // _unicodeStringRefactorCheckbox
            // 
            this._unicodeStringRefactorCheckbox.AutoSize = true;
            this._unicodeStringRefactorCheckbox.Location = new Point(3, 4);
            this._unicodeStringRefactorCheckbox.Margin = new Padding(3, 4, 3, 4);
            this._unicodeStringRefactorCheckbox.Name = "_unicodeStringRefactorCheckbox";
            this._unicodeStringRefactorCheckbox.Size = new Size(306, 19);
            this._unicodeStringRefactorCheckbox.TabIndex = 8;
            this._unicodeStringRefactorCheckbox.Tag = "Layout.FormatActionNUnicodeStrings";
            this._unicodeStringRefactorCheckbox.Text = "Prefix N to unicode literal string variable assignments";
            this._unicodeStringRefactorCheckbox.UseVisualStyleBackColor = true;
            // 
            // _qualifyObjectNamesCheckBox
            // 
            this._qualifyObjectNamesCheckBox.AutoSize = true;
            this._qualifyObjectNamesCheckBox.Location = new Point(3, 58);
            this._qualifyObjectNamesCheckBox.Margin = new Padding(3, 4, 3, 4);
            this._qualifyObjectNamesCheckBox.Name = "_qualifyObjectNamesCheckBox";
            this._qualifyObjectNamesCheckBox.Size = new Size(138, 19);
            this._qualifyObjectNamesCheckBox.TabIndex = 4;
            this._qualifyObjectNamesCheckBox.Tag = "Layout.FormatActionQualifyObjectNames";
            this._qualifyObjectNamesCheckBox.Text = "Qualify object names";
            this._qualifyObjectNamesCheckBox.UseVisualStyleBackColor = true;
            // 
            // _insertSemicolonsCheckBox
            // 
            this._insertSemicolonsCheckBox.AutoSize = true;
            this._insertSemicolonsCheckBox.Location = new Point(3, 85);
            this._insertSemicolonsCheckBox.Margin = new Padding(3, 4, 3, 4);
            this._insertSemicolonsCheckBox.Name = "_insertSemicolonsCheckBox";
            this._insertSemicolonsCheckBox.Size = new Size(118, 19);
            this._insertSemicolonsCheckBox.TabIndex = 2;
            this._insertSemicolonsCheckBox.Tag = "Layout.FormatActionInsertSemicolons";
            this._insertSemicolonsCheckBox.Text = "Insert semicolons";
            this._insertSemicolonsCheckBox.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.Controls.Add(this.ColumnAliasBehaviourLabel);
            this.panel3.Controls.Add(this.ColumnAliasStyleComboBox);
            this.panel3.Controls.Add(this._normaliseColumnAliasCheckBox);
            this.panel3.Location = new Point(3, 112);
            this.panel3.Margin = new Padding(3, 4, 3, 4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(798, 53);
            this.panel3.TabIndex = 7;
            // 
            // ColumnAliasBehaviourLabel
            // 
            this.ColumnAliasBehaviourLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ColumnAliasBehaviourLabel.AutoSize = true;
            this.ColumnAliasBehaviourLabel.Enabled = false;
            this.ColumnAliasBehaviourLabel.Location = new Point(17, 30);
            this.ColumnAliasBehaviourLabel.Margin = new Padding(0, 4, 0, 4);
            this.ColumnAliasBehaviourLabel.Name = "ColumnAliasBehaviourLabel";
            this.ColumnAliasBehaviourLabel.Size = new Size(62, 15);
            this.ColumnAliasBehaviourLabel.TabIndex = 9;
            this.ColumnAliasBehaviourLabel.Text = "Alias style:";
            // 
            // ColumnAliasStyleComboBox
            // 
            this.ColumnAliasStyleComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ColumnAliasStyleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ColumnAliasStyleComboBox.Enabled = false;
            this.ColumnAliasStyleComboBox.FormattingEnabled = true;
            this.ColumnAliasStyleComboBox.Location = new Point(98, 26);
            this.ColumnAliasStyleComboBox.Margin = new Padding(3, 4, 3, 4);
            this.ColumnAliasStyleComboBox.Name = "ColumnAliasStyleComboBox";
            this.ColumnAliasStyleComboBox.SelectedBehaviour = default(NormaliseColumnAliasBehaviour);
            this.ColumnAliasStyleComboBox.Size = new Size(165, 23);
            this.ColumnAliasStyleComboBox.TabIndex = 10;
            this.ColumnAliasStyleComboBox.Tag = "Layout.ColumnAliasBehaviour";
            // 
            // _normaliseColumnAliasCheckBox
            // 
            this._normaliseColumnAliasCheckBox.AutoSize = true;
            this._normaliseColumnAliasCheckBox.Location = new Point(0, 4);
            this._normaliseColumnAliasCheckBox.Margin = new Padding(3, 4, 3, 4);
            this._normaliseColumnAliasCheckBox.Name = "_normaliseColumnAliasCheckBox";
            this._normaliseColumnAliasCheckBox.Size = new Size(154, 19);
            this._normaliseColumnAliasCheckBox.TabIndex = 5;
            this._normaliseColumnAliasCheckBox.Tag = "Layout.FormatActionNormaliseColumnAlias";
            this._normaliseColumnAliasCheckBox.Text = "Apply column alias style";
            this._normaliseColumnAliasCheckBox.UseVisualStyleBackColor = true;
            this._normaliseColumnAliasCheckBox.CheckedChanged += new EventHandler(this._normaliseColumnAliasCheckBox_CheckedChanged);
            // 
            // StylesPage
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.lineDivider2);
            this.Controls.Add(this.lineDivider1);
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "StylesPage";
            this.Size = new Size(829, 628);
            this.lineDivider1.ResumeLayout(false);
            this.lineDivider1.PerformLayout();
            this.lineDivider2.ResumeLayout(false);
            this.lineDivider2.PerformLayout();
            this._checkBoxesTableLayoutPanel.ResumeLayout(false);
            this._checkBoxesTableLayoutPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
