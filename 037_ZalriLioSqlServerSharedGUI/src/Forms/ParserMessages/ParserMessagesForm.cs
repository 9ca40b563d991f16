/*
 * Shows the parser messages for a scripts folder in a read-only grid, so the user can open the
 * script behind a message in an external editor and then choose how to go on. The constructor
 * builds the controls, applies styling and fills the grid with at most MaxMessageRows rows. It
 * sorts them with the nested comparer: severity, then subfolder, file name and line number. The
 * registration flag picks between two button sets, and the caller reads the outcome from
 * DialogResult: OK to continue, Cancel, or Retry to parse or refresh again. The minimum form width
 * is recomputed whenever the editor name shown in the top panel changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpTextService;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Forms.ParserMessages
{
    public class ParserMessagesForm : HoneycombDialog
    {
        /// <summary>
        /// Applied to the incoming sequence before sorting, so only the first 100 messages in input
        /// order are shown and later ones are dropped even if more severe.
        /// </summary>
        private const int MaxMessageRows = 100;

        private readonly IApplicationConfiguration m_ApplicationConfiguration;
        private readonly IExternalEditorService m_ExternalEditorService;
        private IContainer components;
        private HoneycombButton m_Cancel;
        private HoneycombButton m_Continue;
        private HoneycombButton m_ReParse;
        private ZalriLio.SqlServer.SharedGUI.Controls.SizeGripPanel m_BottomPanel;
        private Panel m_LinePanel;
        private ToolTip m_Tooltip;
        private DataGridViewImageColumn dataGridViewImageColumn1;
        private Button m_Refresh;
        private Panel m_TopPanel;
        private Panel m_MiddlePanel;
        private DataGridView m_ParserMessagesGrid;
        private DataGridViewImageColumn colSeverity;
        private DataGridViewTextBoxColumn colMessage;
        private DataGridViewTextBoxColumn colFileName;
        private DataGridViewTextBoxColumn colLineNumber;
        private DataGridViewTextBoxColumn colSubfolder;
        private HoneycombButton m_OpenInEditor;
        private ZalriLio.Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor m_LabelDescHelp;
        private Label m_DialogDescLabel;
        private LinkLabel m_SelectEditorLink;
        private TextBox m_RootPath;
        private Label m_RootPathLabel;
        private Label m_EditorLabel;

        public ParserMessagesForm(
            IApplicationConfiguration applicationConfiguration,
            IExternalEditorService externalEditorService,
            IHelpTextService helpTextService,
            string folderPath,
            IEnumerable<IParserMessage> messages,
            bool registration)
        {
            m_ApplicationConfiguration = applicationConfiguration;
            m_ExternalEditorService = externalEditorService;
            // Must run before ApplyStyling and every other use of the control fields, since it is
            // what creates them.
            InitializeComponent();

            ApplyStyling();

            m_LabelDescHelp.HelpText = helpTextService.ParserMessagesForm;
            UpdateViewerType();

            // One monospace font, sized to the grid font that ApplyStyling just set, is shared by
            // every row; the Disposed handler releases it together with the form.
            var normalFont = new Font(FontFamily.GenericMonospace, m_ParserMessagesGrid.Font.Size);
            Disposed += (s, args) => normalFont.Dispose();
            foreach (var msg in messages.Take(MaxMessageRows))
            {
                var parserMessagesGridRow = new ParserMessagesGridRow(normalFont);
                parserMessagesGridRow.CreateCells(m_ParserMessagesGrid, folderPath, msg);
                m_ParserMessagesGrid.Rows.Add(parserMessagesGridRow);
            }

            // All columns are NotSortable, so this call is the only ordering the grid gets.
            m_ParserMessagesGrid.Sort(new ParserMessagesGridComparer());
            m_RootPath.Text = folderPath;

            // Outside registration the dialog only offers Refresh (Retry) and OK, which is the
            // relabelled Cancel button, so it still returns Cancel.
            if (!registration)
            {
                m_ReParse.Visible = false;
                m_Continue.Visible = false;
                m_Refresh.Visible = true;
                m_Cancel.Text = "OK";
                m_Tooltip.SetToolTip(m_Cancel, "Return to the comparison results");
                m_DialogDescLabel.Text = "Changes to scripts will only register\r\nwhen you refresh the comparison";
            }
            SetMinimumSize();

        }

        private sealed class ParserMessagesGridComparer : Comparer<ParserMessagesGridRow>
        {
            public override int Compare(ParserMessagesGridRow x, ParserMessagesGridRow y)
            {
                int sortIndexSeverity = GetSortIndexForWarningSeverity(x.Severity);
                int sortIndexSeverity2 = GetSortIndexForWarningSeverity(y.Severity);

                var result = sortIndexSeverity.CompareTo(sortIndexSeverity2);
                if (result != 0)
                    return result;

                result = x.SubFolder.CompareTo(y.SubFolder);
                if (result != 0)
                    return result;

                result = x.ParserFile.Name.CompareTo(y.ParserFile.Name);
                if (result != 0)
                    return result;

                result = x.LineNumber.CompareTo(y.LineNumber);
                return result;
            }

            /// <summary>
            /// Any severity outside the four known values throws, and the exception leaves the Sort
            /// call in the constructor.
            /// </summary>
            private static int GetSortIndexForWarningSeverity(WarningSeverity severity)
            {
                switch (severity)
                {
                    case WarningSeverity.High: return 1;
                    case WarningSeverity.Medium: return 2;
                    case WarningSeverity.Low: return 3;
                    case WarningSeverity.Information: return 4;
                    default: throw new ArgumentException("Unexpected Enum value in WarningSeverity");
                }
            }
        }

        /// <summary>
        /// Only the key code is masked, so Enter with any modifier is caught here. Returning true
        /// stops the key going to the focused control or to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            const Keys MAP_KEY = Keys.Return;

            if ((keyData & Keys.KeyCode) == MAP_KEY)
            {
                Native.InvokeButton(Native.ActiveControlIsButton(Controls), AcceptButton);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Overrides the designer fonts and colours, and uses system colours when high contrast is
        /// on so selection and panel colours stay readable.
        /// </summary>
        private void ApplyStyling()
        {
            MaximizeBox = false;
            MinimizeBox = false;
            ProductImage = m_ApplicationConfiguration.DialogueIcon;

            m_BottomPanel.BackColor = SystemInformation.HighContrast ? SystemColors.Window : HoneycombColors.Gray6;
            m_BottomPanel.BorderStyle = BorderStyle.None;
            m_SelectEditorLink.ActiveLinkColor = HoneycombColors.Blue4;
            m_SelectEditorLink.DisabledLinkColor = HoneycombColors.Gray5;
            m_SelectEditorLink.LinkColor = HoneycombColors.Blue4;
            m_SelectEditorLink.VisitedLinkColor = HoneycombColors.Blue4;
            m_SelectEditorLink.LinkBehavior = LinkBehavior.NeverUnderline;

            m_SelectEditorLink.Font = UIColors.NormalFont;
            m_DialogDescLabel.Font = UIColors.NormalFont;
            m_EditorLabel.Font = UIColors.NormalFont;
            m_RootPathLabel.Font = UIColors.NormalFont;
            m_RootPath.Font = UIColors.NormalFont;
            m_ParserMessagesGrid.Font = UIColors.NormalFont;
            m_ParserMessagesGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            m_ParserMessagesGrid.Paint += ParserMessagesGridPaint;
            m_LabelDescHelp.ForeColor = HoneycombColors.White;
            // The severity column gets its custom cell type here, before the constructor adds any
            // rows.
            colSeverity.CellTemplate = new ParserMessagesSeverityGridCell();

            m_ParserMessagesGrid.AdvancedCellBorderStyle.Left = DataGridViewAdvancedCellBorderStyle.None;
            m_ParserMessagesGrid.AdvancedCellBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
            m_ParserMessagesGrid.AdvancedCellBorderStyle.Top = DataGridViewAdvancedCellBorderStyle.None;
            m_ParserMessagesGrid.AdvancedCellBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.None;

            m_ParserMessagesGrid.DefaultCellStyle.SelectionBackColor = SystemInformation.HighContrast ? SystemColors.Highlight : HoneycombColors.Blue1;
            m_ParserMessagesGrid.DefaultCellStyle.SelectionForeColor = SystemColors.WindowText;
        }

        /// <summary>
        /// Draws a separator directly under the column headers, inset one pixel at each side; the
        /// header height is read from the first column.
        /// </summary>
        private void ParserMessagesGridPaint(object sender, PaintEventArgs args)
        {
            var top = m_ParserMessagesGrid.Columns[0].HeaderCell.Size.Height;
            args.Graphics.DrawLine(HoneycombPens.Gray2, 1, top, m_ParserMessagesGrid.Width - 2, top);
        }

        private void UpdateViewerType()
        {
            // When no external editor is returned, the label reads just "Use: ".
            m_EditorLabel.Text = $"Use: {m_ExternalEditorService.GetExternalEditor()?.Name}";
            SetMinimumSize();
        }

        /// <summary>
        /// Only the width is raised; the height keeps its current minimum. The width is the help
        /// anchor's right edge plus the editor label's preferred width, the link width, the right
        /// margin after the link and 10. With the designer layout the anchor ends at 408+19=427 and
        /// the link is 80 wide. A 100-pixel label and a 21-pixel margin then give
        /// 427+100+80+21+10=638.
        /// </summary>
        private void SetMinimumSize()
        {
            var minimumWidth = m_LabelDescHelp.Right
                               + m_EditorLabel.PreferredWidth
                               + m_SelectEditorLink.Width
                               + (Width - m_SelectEditorLink.Right)
                               + 10;
            var minimumSize = MinimumSize;
            minimumSize.Width = minimumWidth;
            MinimumSize = minimumSize;
        }

        private void m_OpenInEditor_Click(object sender, EventArgs e)
        {
            // MultiSelect is off and selection is by full row, so index 0 is the only selected
            // row. With no row selected, nothing is opened.
            if (m_ParserMessagesGrid.SelectedRows.Count == 0)
                return;
            var parserMessagesGridRow = (ParserMessagesGridRow)m_ParserMessagesGrid.SelectedRows[0];
            // Opens the full path of the file behind the selected row; the first argument is
            // passed as null.
            m_ExternalEditorService.LaunchExternalEditor(null, parserMessagesGridRow.ParserFile.FullName);
        }

        private void m_SelectEditorLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Once the options window returns, the label and minimum width are refreshed to show
            // whichever editor is now configured.
            m_ApplicationConfiguration.ShowApplicationOptions();
            UpdateViewerType();
        }

        /// <summary>
        /// Only the designer container, which holds the tooltip, is disposed here; the shared row
        /// font is released by the Disposed handler set in the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three docked panels: top for the folder and editor controls, middle for the
        /// grid, bottom for the buttons. Continue returns OK, Cancel returns Cancel, and both Parse
        /// again and Refresh return Retry. Continue is the accept button, and Cancel also closes
        /// the dialog on Escape.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var dataGridViewCellStyle2 = new DataGridViewCellStyle();
            var dataGridViewCellStyle3 = new DataGridViewCellStyle();
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            var componentResourceManager = new ComponentResourceManager(typeof(ParserMessagesForm));
            m_Tooltip = new ToolTip(components);
            m_TopPanel = new Panel();
            m_MiddlePanel = new Panel();
            m_ParserMessagesGrid = new DataGridView();
            colMessage = new DataGridViewTextBoxColumn();
            colFileName = new DataGridViewTextBoxColumn();
            colLineNumber = new DataGridViewTextBoxColumn();
            colSubfolder = new DataGridViewTextBoxColumn();
            m_OpenInEditor = new HoneycombButton();
            m_LabelDescHelp = new ZalriLio.Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor();
            m_DialogDescLabel = new Label();
            m_SelectEditorLink = new LinkLabel();
            m_RootPath = new TextBox();
            m_RootPathLabel = new Label();
            m_EditorLabel = new Label();
            m_Continue = new HoneycombButton();
            m_Cancel = new HoneycombButton();
            dataGridViewImageColumn1 = new DataGridViewImageColumn();
            colSeverity = new DataGridViewImageColumn();
            m_BottomPanel = new ZalriLio.SqlServer.SharedGUI.Controls.SizeGripPanel();
            m_Refresh = new Button();
            m_LinePanel = new Panel();
            m_ReParse = new HoneycombButton();
            m_TopPanel.SuspendLayout();
            m_MiddlePanel.SuspendLayout();
            ((ISupportInitialize)(m_ParserMessagesGrid)).BeginInit();
            m_BottomPanel.SuspendLayout();
            SuspendLayout();
            // m_TopPanel
            m_TopPanel.Controls.Add(m_OpenInEditor);
            m_TopPanel.Controls.Add(m_LabelDescHelp);
            m_TopPanel.Controls.Add(m_DialogDescLabel);
            m_TopPanel.Controls.Add(m_SelectEditorLink);
            m_TopPanel.Controls.Add(m_RootPath);
            m_TopPanel.Controls.Add(m_RootPathLabel);
            m_TopPanel.Controls.Add(m_EditorLabel);
            m_TopPanel.Dock = DockStyle.Top;
            m_TopPanel.Location = new Point(0, 35);
            m_TopPanel.Name = "m_TopPanel";
            m_TopPanel.Size = new Size(914, 98);
            m_TopPanel.TabIndex = 10;
            // m_MiddlePanel
            m_MiddlePanel.Controls.Add(m_ParserMessagesGrid);
            m_MiddlePanel.Dock = DockStyle.Fill;
            m_MiddlePanel.Location = new Point(0, 133);
            m_MiddlePanel.Name = "m_MiddlePanel";
            m_MiddlePanel.Padding = new Padding(15);
            m_MiddlePanel.Size = new Size(914, 281);
            m_MiddlePanel.TabIndex = 11;
            // m_ParserMessagesGrid
            m_ParserMessagesGrid.AllowUserToAddRows = false;
            m_ParserMessagesGrid.AllowUserToDeleteRows = false;
            m_ParserMessagesGrid.AllowUserToResizeColumns = false;
            m_ParserMessagesGrid.AllowUserToResizeRows = false;
            m_ParserMessagesGrid.BackgroundColor = SystemColors.Window;
            m_ParserMessagesGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
            m_ParserMessagesGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_ParserMessagesGrid.Columns.AddRange(new DataGridViewColumn[] { colSeverity, colMessage, colFileName, colLineNumber, colSubfolder });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            m_ParserMessagesGrid.DefaultCellStyle = dataGridViewCellStyle2;
            m_ParserMessagesGrid.Dock = DockStyle.Fill;
            m_ParserMessagesGrid.Location = new Point(15, 15);
            m_ParserMessagesGrid.MultiSelect = false;
            m_ParserMessagesGrid.Name = "m_ParserMessagesGrid";
            m_ParserMessagesGrid.ReadOnly = true;
            m_ParserMessagesGrid.RowHeadersVisible = false;
            m_ParserMessagesGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_ParserMessagesGrid.Size = new Size(884, 251);
            m_ParserMessagesGrid.StandardTab = true;
            m_ParserMessagesGrid.TabIndex = 4;
            // colMessage
            colMessage.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colMessage.HeaderText = "Issue";
            colMessage.MinimumWidth = 50;
            colMessage.Name = "colMessage";
            colMessage.ReadOnly = true;
            colMessage.SortMode = DataGridViewColumnSortMode.NotSortable;
            // colFileName
            colFileName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colFileName.HeaderText = "File name";
            colFileName.Name = "colFileName";
            colFileName.ReadOnly = true;
            colFileName.SortMode = DataGridViewColumnSortMode.NotSortable;
            colFileName.Width = 64;
            // colLineNumber
            colLineNumber.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colLineNumber.HeaderText = "Line number";
            colLineNumber.Name = "colLineNumber";
            colLineNumber.ReadOnly = true;
            colLineNumber.SortMode = DataGridViewColumnSortMode.NotSortable;
            colLineNumber.Width = 80;
            // colSubfolder
            colSubfolder.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colSubfolder.HeaderText = "Subfolder";
            colSubfolder.Name = "colSubfolder";
            colSubfolder.ReadOnly = true;
            colSubfolder.SortMode = DataGridViewColumnSortMode.NotSortable;
            colSubfolder.Width = 64;
            // m_OpenInEditor
            m_OpenInEditor.BackColor = SystemColors.Control;
            m_OpenInEditor.Font = new Font("Segoe UI", 8.25F);
            m_OpenInEditor.Location = new Point(16, 46);
            m_OpenInEditor.Name = "m_OpenInEditor";
            m_OpenInEditor.Size = new Size(125, 27);
            m_OpenInEditor.TabIndex = 21;
            m_OpenInEditor.Text = "&Edit selected file";
            m_Tooltip.SetToolTip(m_OpenInEditor, "Open the selected script in your default SQL editor");
            m_OpenInEditor.UseVisualStyleBackColor = true;
            m_OpenInEditor.Click += m_OpenInEditor_Click;
            // m_LabelDescHelp
            m_LabelDescHelp.Cursor = Cursors.Hand;
            m_LabelDescHelp.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            m_LabelDescHelp.HelpSource = null;
            m_LabelDescHelp.Location = new Point(408, 51);
            m_LabelDescHelp.MaximumSize = new Size(19, 18);
            m_LabelDescHelp.MinimumSize = new Size(19, 18);
            m_LabelDescHelp.Name = "m_LabelDescHelp";
            m_LabelDescHelp.Size = new Size(19, 18);
            m_LabelDescHelp.TabIndex = 27;
            // m_DialogDescLabel
            m_DialogDescLabel.Font = new Font("Segoe UI", 8.25F);
            m_DialogDescLabel.Location = new Point(148, 44);
            m_DialogDescLabel.Name = "m_DialogDescLabel";
            m_DialogDescLabel.Size = new Size(261, 30);
            m_DialogDescLabel.TabIndex = 26;
            m_DialogDescLabel.Text = "Edit the script and parse again to re-check,\r\nor continue without resolving the errors";
            m_DialogDescLabel.TextAlign = ContentAlignment.MiddleLeft;
            // m_SelectEditorLink
            m_SelectEditorLink.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_SelectEditorLink.AutoSize = true;
            m_SelectEditorLink.Font = new Font("Segoe UI", 8.25F);
            m_SelectEditorLink.Location = new Point(813, 52);
            m_SelectEditorLink.Name = "m_SelectEditorLink";
            m_SelectEditorLink.Size = new Size(80, 13);
            m_SelectEditorLink.TabIndex = 22;
            m_SelectEditorLink.TabStop = true;
            m_SelectEditorLink.Text = "Select editor...";
            m_SelectEditorLink.LinkClicked += m_SelectEditorLink_LinkClicked;
            // m_RootPath
            m_RootPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_RootPath.Font = new Font("Segoe UI", 8.25F);
            m_RootPath.Location = new Point(109, 13);
            m_RootPath.Name = "m_RootPath";
            m_RootPath.ReadOnly = true;
            m_RootPath.Size = new Size(793, 22);
            m_RootPath.TabIndex = 24;
            m_RootPath.TabStop = false;
            // m_RootPathLabel
            m_RootPathLabel.AutoSize = true;
            m_RootPathLabel.Font = new Font("Segoe UI", 8.25F);
            m_RootPathLabel.Location = new Point(13, 16);
            m_RootPathLabel.Name = "m_RootPathLabel";
            m_RootPathLabel.Size = new Size(78, 13);
            m_RootPathLabel.TabIndex = 23;
            m_RootPathLabel.Text = "Scripts folder:";
            // m_EditorLabel
            m_EditorLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_EditorLabel.Location = new Point(459, 52);
            m_EditorLabel.Name = "m_EditorLabel";
            m_EditorLabel.Size = new Size(348, 34);
            m_EditorLabel.TabIndex = 25;
            m_EditorLabel.TextAlign = ContentAlignment.TopRight;
            // m_Continue
            m_Continue.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_Continue.ButtonStyle = HoneycombButtonStyle.Primary;
            m_Continue.DialogResult = DialogResult.OK;
            m_Continue.Font = new Font("Segoe UI", 8.25F);
            m_Continue.Location = new Point(558, 9);
            m_Continue.Name = "m_Continue";
            m_Continue.Size = new Size(227, 27);
            m_Continue.TabIndex = 5;
            m_Continue.Text = "Co&ntinue without resolving errors";
            m_Tooltip.SetToolTip(m_Continue, "View the comparison results for these scripts without editing");
            m_Continue.UseVisualStyleBackColor = true;
            // m_Cancel
            m_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_Cancel.ButtonStyle = HoneycombButtonStyle.Secondary;
            m_Cancel.DialogResult = DialogResult.Cancel;
            m_Cancel.Font = new Font("Segoe UI", 8.25F);
            m_Cancel.Location = new Point(793, 9);
            m_Cancel.Name = "m_Cancel";
            m_Cancel.Size = new Size(91, 27);
            m_Cancel.TabIndex = 7;
            m_Cancel.Text = "&Cancel";
            m_Cancel.UseVisualStyleBackColor = true;
            // dataGridViewImageColumn1
            dataGridViewImageColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle3.NullValue = ((object)(componentResourceManager.GetObject("dataGridViewCellStyle3.NullValue")));
            dataGridViewCellStyle3.Padding = new Padding(2);
            dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle3;
            dataGridViewImageColumn1.HeaderText = "Severity";
            dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            dataGridViewImageColumn1.ReadOnly = true;
            dataGridViewImageColumn1.Width = 51;
            // colSeverity
            colSeverity.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle1.NullValue = ((object)(componentResourceManager.GetObject("dataGridViewCellStyle1.NullValue")));
            dataGridViewCellStyle1.Padding = new Padding(2);
            colSeverity.DefaultCellStyle = dataGridViewCellStyle1;
            colSeverity.HeaderText = "Severity";
            colSeverity.Name = "colSeverity";
            colSeverity.ReadOnly = true;
            colSeverity.Width = 54;
            // m_BottomPanel
            m_BottomPanel.BackColor = SystemColors.Control;
            m_BottomPanel.Controls.Add(m_Refresh);
            m_BottomPanel.Controls.Add(m_LinePanel);
            m_BottomPanel.Controls.Add(m_Cancel);
            m_BottomPanel.Controls.Add(m_Continue);
            m_BottomPanel.Controls.Add(m_ReParse);
            m_BottomPanel.Dock = DockStyle.Bottom;
            m_BottomPanel.GripImage = ((Image)(componentResourceManager.GetObject("m_BottomPanel.GripImage")));
            m_BottomPanel.ImagePadding = new Padding(6);
            m_BottomPanel.Location = new Point(0, 414);
            m_BottomPanel.Name = "m_BottomPanel";
            m_BottomPanel.Size = new Size(914, 45);
            m_BottomPanel.TabIndex = 9;
            // m_Refresh
            m_Refresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_Refresh.DialogResult = DialogResult.Retry;
            m_Refresh.Font = new Font("Segoe UI", 8.25F);
            m_Refresh.Location = new Point(639, 9);
            m_Refresh.Name = "m_Refresh";
            m_Refresh.Size = new Size(164, 27);
            m_Refresh.TabIndex = 6;
            m_Refresh.Text = "&Refresh comparison";
            m_Tooltip.SetToolTip(m_Refresh, "Compare the data sources again to check for errors after editing");
            m_Refresh.UseVisualStyleBackColor = true;
            m_Refresh.Visible = false;
            // m_LinePanel
            m_LinePanel.BackColor = SystemColors.ActiveBorder;
            m_LinePanel.Dock = DockStyle.Top;
            m_LinePanel.Location = new Point(0, 0);
            m_LinePanel.Name = "m_LinePanel";
            m_LinePanel.Size = new Size(914, 1);
            m_LinePanel.TabIndex = 9;
            // m_ReParse
            m_ReParse.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_ReParse.ButtonStyle = HoneycombButtonStyle.Secondary;
            m_ReParse.DialogResult = DialogResult.Retry;
            m_ReParse.Font = new Font("Segoe UI", 8.25F);
            m_ReParse.Location = new Point(430, 9);
            m_ReParse.Name = "m_ReParse";
            m_ReParse.Size = new Size(121, 27);
            m_ReParse.TabIndex = 4;
            m_ReParse.Text = "&Parse again";
            m_Tooltip.SetToolTip(m_ReParse, "Check for errors again. If there are no errors, view the results.");
            m_ReParse.UseVisualStyleBackColor = true;
            // ParserMessagesForm
            AcceptButton = m_Continue;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            CancelButton = m_Cancel;
            ClientSize = new Size(914, 459);
            Controls.Add(m_MiddlePanel);
            Controls.Add(m_TopPanel);
            Controls.Add(m_BottomPanel);
            ForeColor = SystemColors.WindowText;
            Icon = ((Icon)(componentResourceManager.GetObject("$this.Icon")));
            MinimumSize = new Size(581, 254);
            Name = "ParserMessagesForm";
            Text = "Error parsing scripts";
            m_TopPanel.ResumeLayout(false);
            m_TopPanel.PerformLayout();
            m_MiddlePanel.ResumeLayout(false);
            ((ISupportInitialize)(m_ParserMessagesGrid)).EndInit();
            m_BottomPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
