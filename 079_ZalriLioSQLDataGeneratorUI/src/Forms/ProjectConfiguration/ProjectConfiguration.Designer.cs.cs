/*
 * Builds the project configuration dialog: a three-tab control for the database connection, the
 * pre and post scripts, and generation options, above OK and Cancel buttons. Layout uses fixed
 * positions plus two TableLayoutPanels. It wires the batch radio button, both buttons and the
 * form's help request to handlers in the other half of the class.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ZalriLio.SQLDataGenerator.UI.Properties;
using ZalriLio.Shared.Controls.InteractiveHelp;

namespace ZalriLio.SQLDataGenerator.UI.Forms.ProjectConfiguration
{
    public partial class ProjectConfiguration
    {
        /// <summary>
        /// Disposes the components container only when called from code; the base Form release runs
        /// in either case.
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
        /// Layout is suspended on every container until all properties are set. The batch-size
        /// spinner sits inside BeginInit/EndInit, so its Value of 1 is checked against the 1 to
        /// 10,000,000 range only after both limits are in place.
        /// </summary>
        private void InitializeComponent()
        {
            m_TabControl = new System.Windows.Forms.TabControl();
            m_DatabaseSelectionTab = new System.Windows.Forms.TabPage();
            m_DatabaseTabSpacer = new System.Windows.Forms.Panel();
            m_DatabaseLabel = new System.Windows.Forms.Label();
            m_ConnectionControl = new ZalriLio.SQLDataGenerator.UI.Controls.SQLAuthentication();
            m_ScriptsTab = new System.Windows.Forms.TabPage();
            m_ScriptsPanel = new System.Windows.Forms.TableLayoutPanel();
            m_ScriptsTitleLabel = new System.Windows.Forms.Label();
            m_PreScriptsLabel = new System.Windows.Forms.Label();
            m_PreScripts = new ZalriLio.SQLDataGenerator.UI.Controls.ListOfScripts();
            m_PostScriptsLabel = new System.Windows.Forms.Label();
            m_PostScriptsSeparator = new System.Windows.Forms.Panel();
            m_PostScripts = new ZalriLio.SQLDataGenerator.UI.Controls.ListOfScripts();
            m_PreScriptsSeparator = new System.Windows.Forms.Panel();
            m_OptionsTab = new System.Windows.Forms.TabPage();
            m_OptionsPanel = new System.Windows.Forms.TableLayoutPanel();
            panel1 = new System.Windows.Forms.Panel();
            m_AutoGeneratePreviewsCheckBox = new System.Windows.Forms.CheckBox();
            m_PreviewGroupLabel = new System.Windows.Forms.Label();
            m_InsertLabel = new System.Windows.Forms.Label();
            m_RowsPerTransactionLabel = new System.Windows.Forms.Label();
            m_FireDeleteTriggersHelp = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            m_InsertSeparator = new System.Windows.Forms.Panel();
            m_GenerateBatches = new System.Windows.Forms.RadioButton();
            m_FireDeleteTriggersCheckBox = new System.Windows.Forms.CheckBox();
            m_DeleteSeparator = new System.Windows.Forms.Panel();
            m_FireInsertTriggersCheckBox = new System.Windows.Forms.CheckBox();
            m_DeleteLabel = new System.Windows.Forms.Label();
            m_FireInsertTriggersHelp = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            m_EnforceCheckConstraintsCheckBox = new System.Windows.Forms.CheckBox();
            m_OptimizationLabel = new System.Windows.Forms.Label();
            m_OptimizationSeparator = new System.Windows.Forms.Panel();
            m_GenerateOneTransaction = new System.Windows.Forms.RadioButton();
            m_BatchSize = new System.Windows.Forms.NumericUpDown();
            m_OptionsLabel = new System.Windows.Forms.Label();
            m_btnOK = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            m_TabControl.SuspendLayout();
            m_DatabaseSelectionTab.SuspendLayout();
            m_ScriptsTab.SuspendLayout();
            m_ScriptsPanel.SuspendLayout();
            m_OptionsTab.SuspendLayout();
            m_OptionsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchSize)).BeginInit();
            this.SuspendLayout();
            // 
            // m_TabControl
            // 
            this.m_TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TabControl.Controls.Add(this.m_DatabaseSelectionTab);
            this.m_TabControl.Controls.Add(this.m_ScriptsTab);
            this.m_TabControl.Controls.Add(m_OptionsTab);
            this.m_TabControl.Location = new System.Drawing.Point(13, 13);
            this.m_TabControl.Name = "m_TabControl";
            this.m_TabControl.SelectedIndex = 0;
            this.m_TabControl.Size = new System.Drawing.Size(527, 486);
            this.m_TabControl.TabIndex = 0;
            // 
            // m_DatabaseSelectionTab
            // 
            this.m_DatabaseSelectionTab.Controls.Add(this.m_DatabaseTabSpacer);
            this.m_DatabaseSelectionTab.Controls.Add(this.m_DatabaseLabel);
            this.m_DatabaseSelectionTab.Controls.Add(this.m_ConnectionControl);
            this.m_DatabaseSelectionTab.Location = new System.Drawing.Point(4, 22);
            this.m_DatabaseSelectionTab.Name = "m_DatabaseSelectionTab";
            this.m_DatabaseSelectionTab.Padding = new System.Windows.Forms.Padding(3);
            this.m_DatabaseSelectionTab.Size = new System.Drawing.Size(519, 460);
            this.m_DatabaseSelectionTab.TabIndex = 0;
            this.m_DatabaseSelectionTab.Text = "Database";
            this.m_DatabaseSelectionTab.UseVisualStyleBackColor = true;
            // 
            // m_DatabaseTabSpacer
            // 
            this.m_DatabaseTabSpacer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DatabaseTabSpacer.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.m_DatabaseTabSpacer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_DatabaseTabSpacer.Location = new System.Drawing.Point(11, 62);
            this.m_DatabaseTabSpacer.Margin = new System.Windows.Forms.Padding(0);
            this.m_DatabaseTabSpacer.Name = "m_DatabaseTabSpacer";
            this.m_DatabaseTabSpacer.Size = new System.Drawing.Size(447, 1);
            this.m_DatabaseTabSpacer.TabIndex = 12;
            // 
            // m_DatabaseLabel
            // 
            this.m_DatabaseLabel.AutoSize = true;
            this.m_DatabaseLabel.Location = new System.Drawing.Point(18, 23);
            this.m_DatabaseLabel.Name = "m_DatabaseLabel";
            this.m_DatabaseLabel.Size = new System.Drawing.Size(341, 13);
            this.m_DatabaseLabel.TabIndex = 1;
            this.m_DatabaseLabel.Text = "Specify the location and name of the database you want to populate.";
            // 
            // m_ConnectionControl
            // 
            this.m_ConnectionControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ConnectionControl.Location = new System.Drawing.Point(21, 89);
            this.m_ConnectionControl.Name = "m_ConnectionControl";
            this.m_ConnectionControl.Size = new System.Drawing.Size(408, 306);
            this.m_ConnectionControl.TabIndex = 0;
            // 
            // m_ScriptsTab
            // 
            this.m_ScriptsTab.Controls.Add(m_ScriptsPanel);
            this.m_ScriptsTab.Location = new System.Drawing.Point(4, 22);
            this.m_ScriptsTab.Name = "m_ScriptsTab";
            this.m_ScriptsTab.Padding = new System.Windows.Forms.Padding(3);
            this.m_ScriptsTab.Size = new System.Drawing.Size(519, 460);
            this.m_ScriptsTab.TabIndex = 1;
            this.m_ScriptsTab.Text = "Scripts";
            this.m_ScriptsTab.UseVisualStyleBackColor = true;
            // 
            // m_ScriptsPanel
            // 
            this.m_ScriptsPanel.ColumnCount = 4;
            this.m_ScriptsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.m_ScriptsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.m_ScriptsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_ScriptsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_ScriptsPanel.Controls.Add(this.m_ScriptsTitleLabel, 0, 0);
            this.m_ScriptsPanel.Controls.Add(this.m_PreScriptsLabel, 0, 1);
            this.m_ScriptsPanel.Controls.Add(this.m_PreScripts, 1, 2);
            this.m_ScriptsPanel.Controls.Add(this.m_PostScriptsLabel, 0, 3);
            this.m_ScriptsPanel.Controls.Add(this.m_PostScriptsSeparator, 2, 3);
            this.m_ScriptsPanel.Controls.Add(this.m_PostScripts, 1, 4);
            this.m_ScriptsPanel.Controls.Add(this.m_PreScriptsSeparator, 2, 1);
            this.m_ScriptsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ScriptsPanel.Location = new System.Drawing.Point(3, 3);
            this.m_ScriptsPanel.Name = "m_ScriptsPanel";
            this.m_ScriptsPanel.RowCount = 6;
            this.m_ScriptsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_ScriptsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_ScriptsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 178F));
            this.m_ScriptsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_ScriptsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_ScriptsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.m_ScriptsPanel.Size = new System.Drawing.Size(513, 454);
            this.m_ScriptsPanel.TabIndex = 6;
            // 
            // m_ScriptsTitleLabel
            // 
            this.m_ScriptsTitleLabel.AutoSize = true;
            this.m_ScriptsPanel.SetColumnSpan(this.m_ScriptsTitleLabel, 4);
            this.m_ScriptsTitleLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ScriptsTitleLabel.Location = new System.Drawing.Point(3, 0);
            this.m_ScriptsTitleLabel.Name = "m_ScriptsTitleLabel";
            this.m_ScriptsTitleLabel.Size = new System.Drawing.Size(507, 13);
            this.m_ScriptsTitleLabel.TabIndex = 0;
            this.m_ScriptsTitleLabel.Text = "Type or select the scripts to run before and/or after data generation.";
            // 
            // m_PreScriptsLabel
            // 
            this.m_PreScriptsLabel.AutoSize = true;
            this.m_ScriptsPanel.SetColumnSpan(this.m_PreScriptsLabel, 2);
            this.m_PreScriptsLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_PreScriptsLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_PreScriptsLabel.Location = new System.Drawing.Point(3, 23);
            this.m_PreScriptsLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_PreScriptsLabel.Name = "m_PreScriptsLabel";
            this.m_PreScriptsLabel.Size = new System.Drawing.Size(122, 14);
            this.m_PreScriptsLabel.TabIndex = 3;
            this.m_PreScriptsLabel.Text = "Scripts to run before data generation";
            // 
            // m_PreScripts
            // 
            this.m_ScriptsPanel.SetColumnSpan(this.m_PreScripts, 3);
            this.m_PreScripts.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_PreScripts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_PreScripts.Location = new System.Drawing.Point(31, 43);
            this.m_PreScripts.Name = "m_PreScripts";
            this.m_PreScripts.Size = new System.Drawing.Size(479, 172);
            this.m_PreScripts.TabIndex = 5;
            // 
            // m_PostScriptsLabel
            // 
            this.m_PostScriptsLabel.AutoSize = true;
            this.m_ScriptsPanel.SetColumnSpan(this.m_PostScriptsLabel, 2);
            this.m_PostScriptsLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_PostScriptsLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_PostScriptsLabel.Location = new System.Drawing.Point(3, 221);
            this.m_PostScriptsLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_PostScriptsLabel.Name = "m_PostScriptsLabel";
            this.m_PostScriptsLabel.Size = new System.Drawing.Size(122, 14);
            this.m_PostScriptsLabel.TabIndex = 6;
            this.m_PostScriptsLabel.Text = "Scripts to run after data generation";
            // 
            // m_PostScriptsSeparator
            // 
            this.m_PostScriptsSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PostScriptsSeparator.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_ScriptsPanel.SetColumnSpan(this.m_PostScriptsSeparator, 2);
            this.m_PostScriptsSeparator.Location = new System.Drawing.Point(131, 230);
            this.m_PostScriptsSeparator.Margin = new System.Windows.Forms.Padding(3, 12, 3, 3);
            this.m_PostScriptsSeparator.Name = "m_PostScriptsSeparator";
            this.m_PostScriptsSeparator.Size = new System.Drawing.Size(379, 1);
            this.m_PostScriptsSeparator.TabIndex = 5;
            // 
            // m_PostScripts
            // 
            this.m_ScriptsPanel.SetColumnSpan(this.m_PostScripts, 3);
            this.m_PostScripts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PostScripts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_PostScripts.Location = new System.Drawing.Point(31, 241);
            this.m_PostScripts.Name = "m_PostScripts";
            this.m_PostScripts.Size = new System.Drawing.Size(479, 202);
            this.m_PostScripts.TabIndex = 2;
            // 
            // m_PreScriptsSeparator
            // 
            this.m_PreScriptsSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PreScriptsSeparator.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_ScriptsPanel.SetColumnSpan(this.m_PreScriptsSeparator, 2);
            this.m_PreScriptsSeparator.Location = new System.Drawing.Point(131, 32);
            this.m_PreScriptsSeparator.Margin = new System.Windows.Forms.Padding(3, 12, 3, 3);
            this.m_PreScriptsSeparator.Name = "m_PreScriptsSeparator";
            this.m_PreScriptsSeparator.Size = new System.Drawing.Size(379, 1);
            this.m_PreScriptsSeparator.TabIndex = 4;
            // 
            // m_OptionsTab
            // 
            this.m_OptionsTab.Controls.Add(m_OptionsPanel);
            this.m_OptionsTab.Controls.Add(m_OptionsLabel);
            this.m_OptionsTab.Location = new System.Drawing.Point(4, 22);
            this.m_OptionsTab.Name = "m_OptionsTab";
            this.m_OptionsTab.Size = new System.Drawing.Size(519, 460);
            this.m_OptionsTab.TabIndex = 2;
            this.m_OptionsTab.Text = "Options";
            this.m_OptionsTab.UseVisualStyleBackColor = true;
            // 
            // m_OptionsPanel
            // 
            this.m_OptionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OptionsPanel.ColumnCount = 5;
            this.m_OptionsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_OptionsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 55F));
            this.m_OptionsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.m_OptionsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.m_OptionsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_OptionsPanel.Controls.Add(this.panel1, 2, 9);
            this.m_OptionsPanel.Controls.Add(this.m_AutoGeneratePreviewsCheckBox, 1, 10);
            this.m_OptionsPanel.Controls.Add(this.m_PreviewGroupLabel, 0, 9);
            this.m_OptionsPanel.Controls.Add(this.m_InsertLabel, 0, 0);
            this.m_OptionsPanel.Controls.Add(this.m_RowsPerTransactionLabel, 2, 8);
            this.m_OptionsPanel.Controls.Add(this.m_FireDeleteTriggersHelp, 3, 4);
            this.m_OptionsPanel.Controls.Add(this.m_InsertSeparator, 2, 0);
            this.m_OptionsPanel.Controls.Add(this.m_GenerateBatches, 1, 7);
            this.m_OptionsPanel.Controls.Add(this.m_FireDeleteTriggersCheckBox, 1, 4);
            this.m_OptionsPanel.Controls.Add(this.m_DeleteSeparator, 2, 3);
            this.m_OptionsPanel.Controls.Add(this.m_FireInsertTriggersCheckBox, 1, 1);
            this.m_OptionsPanel.Controls.Add(this.m_DeleteLabel, 0, 3);
            this.m_OptionsPanel.Controls.Add(this.m_FireInsertTriggersHelp, 3, 1);
            this.m_OptionsPanel.Controls.Add(this.m_EnforceCheckConstraintsCheckBox, 1, 2);
            this.m_OptionsPanel.Controls.Add(this.m_OptimizationLabel, 0, 5);
            this.m_OptionsPanel.Controls.Add(this.m_OptimizationSeparator, 2, 5);
            this.m_OptionsPanel.Controls.Add(this.m_GenerateOneTransaction, 1, 6);
            this.m_OptionsPanel.Controls.Add(this.m_BatchSize, 4, 8);
            this.m_OptionsPanel.Location = new System.Drawing.Point(19, 26);
            this.m_OptionsPanel.Name = "m_OptionsPanel";
            this.m_OptionsPanel.RowCount = 11;
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_OptionsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.m_OptionsPanel.Size = new System.Drawing.Size(479, 418);
            this.m_OptionsPanel.TabIndex = 16;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_OptionsPanel.SetColumnSpan(this.panel1, 3);
            this.panel1.Location = new System.Drawing.Point(78, 220);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(398, 1);
            this.panel1.TabIndex = 18;
            // 
            // m_AutoGeneratePreviewsCheckBox
            // 
            this.m_AutoGeneratePreviewsCheckBox.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_AutoGeneratePreviewsCheckBox, 2);
            this.m_AutoGeneratePreviewsCheckBox.Location = new System.Drawing.Point(23, 233);
            this.m_AutoGeneratePreviewsCheckBox.Name = "m_AutoGeneratePreviewsCheckBox";
            this.m_AutoGeneratePreviewsCheckBox.Size = new System.Drawing.Size(142, 17);
            this.m_AutoGeneratePreviewsCheckBox.TabIndex = 17;
            this.m_AutoGeneratePreviewsCheckBox.Text = "Auto &generate previews";
            this.m_AutoGeneratePreviewsCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_PreviewGroupLabel
            // 
            this.m_PreviewGroupLabel.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_PreviewGroupLabel, 2);
            this.m_PreviewGroupLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PreviewGroupLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_PreviewGroupLabel.Location = new System.Drawing.Point(3, 213);
            this.m_PreviewGroupLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_PreviewGroupLabel.Name = "m_PreviewGroupLabel";
            this.m_PreviewGroupLabel.Size = new System.Drawing.Size(69, 14);
            this.m_PreviewGroupLabel.TabIndex = 16;
            this.m_PreviewGroupLabel.Text = "Preview";
            // 
            // m_InsertLabel
            // 
            this.m_InsertLabel.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_InsertLabel, 2);
            this.m_InsertLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_InsertLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_InsertLabel.Location = new System.Drawing.Point(3, 3);
            this.m_InsertLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_InsertLabel.Name = "m_InsertLabel";
            this.m_InsertLabel.Size = new System.Drawing.Size(69, 14);
            this.m_InsertLabel.TabIndex = 1;
            this.m_InsertLabel.Text = "Insert";
            // 
            // m_RowsPerTransactionLabel
            // 
            this.m_RowsPerTransactionLabel.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_RowsPerTransactionLabel, 2);
            this.m_RowsPerTransactionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RowsPerTransactionLabel.Enabled = false;
            this.m_RowsPerTransactionLabel.Location = new System.Drawing.Point(78, 189);
            this.m_RowsPerTransactionLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_RowsPerTransactionLabel.Name = "m_RowsPerTransactionLabel";
            this.m_RowsPerTransactionLabel.Size = new System.Drawing.Size(224, 18);
            this.m_RowsPerTransactionLabel.TabIndex = 14;
            this.m_RowsPerTransactionLabel.Text = "&Number of rows per transaction (batch size):";
            // 
            // m_FireDeleteTriggersHelp
            // 
            this.m_FireDeleteTriggersHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_FireDeleteTriggersHelp.HelpSource = null;
            this.m_FireDeleteTriggersHelp.HelpText = null;
            this.m_FireDeleteTriggersHelp.Location = new System.Drawing.Point(228, 89);
            this.m_FireDeleteTriggersHelp.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_FireDeleteTriggersHelp.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_FireDeleteTriggersHelp.Name = "m_FireDeleteTriggersHelp";
            this.m_FireDeleteTriggersHelp.Size = new System.Drawing.Size(16, 16);
            this.m_FireDeleteTriggersHelp.TabIndex = 9;
            // 
            // m_InsertSeparator
            // 
            this.m_InsertSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_InsertSeparator.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_OptionsPanel.SetColumnSpan(this.m_InsertSeparator, 3);
            this.m_InsertSeparator.Location = new System.Drawing.Point(78, 10);
            this.m_InsertSeparator.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.m_InsertSeparator.Name = "m_InsertSeparator";
            this.m_InsertSeparator.Size = new System.Drawing.Size(398, 1);
            this.m_InsertSeparator.TabIndex = 2;
            // 
            // m_GenerateBatches
            // 
            this.m_GenerateBatches.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_GenerateBatches, 3);
            this.m_GenerateBatches.Location = new System.Drawing.Point(23, 163);
            this.m_GenerateBatches.Name = "m_GenerateBatches";
            this.m_GenerateBatches.Size = new System.Drawing.Size(148, 17);
            this.m_GenerateBatches.TabIndex = 13;
            this.m_GenerateBatches.TabStop = true;
            this.m_GenerateBatches.Text = "Generate rows in &batches";
            this.m_GenerateBatches.UseVisualStyleBackColor = true;
            this.m_GenerateBatches.CheckedChanged += new System.EventHandler(this.OnCheckedBatcheSize);
            // 
            // m_FireDeleteTriggersCheckBox
            // 
            this.m_FireDeleteTriggersCheckBox.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_FireDeleteTriggersCheckBox, 2);
            this.m_FireDeleteTriggersCheckBox.Location = new System.Drawing.Point(23, 89);
            this.m_FireDeleteTriggersCheckBox.Name = "m_FireDeleteTriggersCheckBox";
            this.m_FireDeleteTriggersCheckBox.Size = new System.Drawing.Size(123, 17);
            this.m_FireDeleteTriggersCheckBox.TabIndex = 8;
            this.m_FireDeleteTriggersCheckBox.Text = "Fire &DELETE triggers";
            this.m_FireDeleteTriggersCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_DeleteSeparator
            // 
            this.m_DeleteSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DeleteSeparator.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_OptionsPanel.SetColumnSpan(this.m_DeleteSeparator, 3);
            this.m_DeleteSeparator.Location = new System.Drawing.Point(78, 76);
            this.m_DeleteSeparator.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.m_DeleteSeparator.Name = "m_DeleteSeparator";
            this.m_DeleteSeparator.Size = new System.Drawing.Size(398, 1);
            this.m_DeleteSeparator.TabIndex = 7;
            // 
            // m_FireInsertTriggersCheckBox
            // 
            this.m_FireInsertTriggersCheckBox.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_FireInsertTriggersCheckBox, 2);
            this.m_FireInsertTriggersCheckBox.Location = new System.Drawing.Point(23, 23);
            this.m_FireInsertTriggersCheckBox.Name = "m_FireInsertTriggersCheckBox";
            this.m_FireInsertTriggersCheckBox.Size = new System.Drawing.Size(123, 17);
            this.m_FireInsertTriggersCheckBox.TabIndex = 3;
            this.m_FireInsertTriggersCheckBox.Text = "Fire &INSERT triggers";
            this.m_FireInsertTriggersCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_DeleteLabel
            // 
            this.m_DeleteLabel.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_DeleteLabel, 2);
            this.m_DeleteLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DeleteLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_DeleteLabel.Location = new System.Drawing.Point(3, 69);
            this.m_DeleteLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_DeleteLabel.Name = "m_DeleteLabel";
            this.m_DeleteLabel.Size = new System.Drawing.Size(69, 14);
            this.m_DeleteLabel.TabIndex = 6;
            this.m_DeleteLabel.Text = "Delete";
            // 
            // m_FireInsertTriggersHelp
            // 
            this.m_FireInsertTriggersHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_FireInsertTriggersHelp.HelpSource = null;
            this.m_FireInsertTriggersHelp.HelpText = null;
            this.m_FireInsertTriggersHelp.Location = new System.Drawing.Point(228, 23);
            this.m_FireInsertTriggersHelp.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_FireInsertTriggersHelp.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_FireInsertTriggersHelp.Name = "m_FireInsertTriggersHelp";
            this.m_FireInsertTriggersHelp.Size = new System.Drawing.Size(16, 16);
            this.m_FireInsertTriggersHelp.TabIndex = 4;
            // 
            // m_EnforceCheckConstraintsCheckBox
            // 
            this.m_EnforceCheckConstraintsCheckBox.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_EnforceCheckConstraintsCheckBox, 2);
            this.m_EnforceCheckConstraintsCheckBox.Location = new System.Drawing.Point(23, 48);
            this.m_EnforceCheckConstraintsCheckBox.Name = "m_EnforceCheckConstraintsCheckBox";
            this.m_EnforceCheckConstraintsCheckBox.Size = new System.Drawing.Size(149, 15);
            this.m_EnforceCheckConstraintsCheckBox.TabIndex = 5;
            this.m_EnforceCheckConstraintsCheckBox.Text = "Enforce &check constraints";
            this.m_EnforceCheckConstraintsCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_OptimizationLabel
            // 
            this.m_OptimizationLabel.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_OptimizationLabel, 2);
            this.m_OptimizationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_OptimizationLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_OptimizationLabel.Location = new System.Drawing.Point(3, 116);
            this.m_OptimizationLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_OptimizationLabel.Name = "m_OptimizationLabel";
            this.m_OptimizationLabel.Size = new System.Drawing.Size(69, 13);
            this.m_OptimizationLabel.TabIndex = 10;
            this.m_OptimizationLabel.Text = "Optimization";
            // 
            // m_OptimizationSeparator
            // 
            this.m_OptimizationSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OptimizationSeparator.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_OptionsPanel.SetColumnSpan(this.m_OptimizationSeparator, 3);
            this.m_OptimizationSeparator.Location = new System.Drawing.Point(78, 123);
            this.m_OptimizationSeparator.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.m_OptimizationSeparator.Name = "m_OptimizationSeparator";
            this.m_OptimizationSeparator.Size = new System.Drawing.Size(398, 1);
            this.m_OptimizationSeparator.TabIndex = 11;
            // 
            // m_GenerateOneTransaction
            // 
            this.m_GenerateOneTransaction.AutoSize = true;
            this.m_OptionsPanel.SetColumnSpan(this.m_GenerateOneTransaction, 3);
            this.m_GenerateOneTransaction.Location = new System.Drawing.Point(23, 135);
            this.m_GenerateOneTransaction.Name = "m_GenerateOneTransaction";
            this.m_GenerateOneTransaction.Size = new System.Drawing.Size(198, 17);
            this.m_GenerateOneTransaction.TabIndex = 12;
            this.m_GenerateOneTransaction.TabStop = true;
            this.m_GenerateOneTransaction.Text = "Generate all rows in &one transaction";
            this.m_GenerateOneTransaction.UseVisualStyleBackColor = true;
            // 
            // m_BatchSize
            // 
            this.m_BatchSize.Enabled = false;
            this.m_BatchSize.Location = new System.Drawing.Point(308, 189);
            this.m_BatchSize.Maximum = new decimal(new int[] {
                10000000,
                0,
                0,
                0});
            this.m_BatchSize.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.m_BatchSize.Name = "m_BatchSize";
            this.m_BatchSize.Size = new System.Drawing.Size(70, 21);
            this.m_BatchSize.TabIndex = 15;
            this.m_BatchSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_BatchSize.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            // 
            // m_OptionsLabel
            // 
            this.m_OptionsLabel.AutoSize = true;
            this.m_OptionsLabel.Location = new System.Drawing.Point(16, 10);
            this.m_OptionsLabel.Name = "m_OptionsLabel";
            this.m_OptionsLabel.Size = new System.Drawing.Size(121, 13);
            this.m_OptionsLabel.TabIndex = 0;
            this.m_OptionsLabel.Text = "Set the project options.";
            // 
            // m_btnOK
            // 
            this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOK.Location = new System.Drawing.Point(382, 505);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(75, 23);
            this.m_btnOK.TabIndex = 4;
            this.m_btnOK.Text = "OK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(462, 505);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 5;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // ProjectConfiguration
            // 
            this.AcceptButton = this.m_btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(552, 537);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_TabControl);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(516, 553);
            this.Name = "ProjectConfiguration";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Project Configuration";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            this.m_TabControl.ResumeLayout(false);
            this.m_DatabaseSelectionTab.ResumeLayout(false);
            this.m_DatabaseSelectionTab.PerformLayout();
            this.m_ScriptsTab.ResumeLayout(false);
            this.m_ScriptsPanel.ResumeLayout(false);
            this.m_ScriptsPanel.PerformLayout();
            this.m_OptionsTab.ResumeLayout(false);
            this.m_OptionsTab.PerformLayout();
            this.m_OptionsPanel.ResumeLayout(false);
            this.m_OptionsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchSize)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl m_TabControl;
        private System.Windows.Forms.TabPage m_DatabaseSelectionTab;
        private System.Windows.Forms.TabPage m_ScriptsTab;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Label m_DatabaseLabel;
        private ZalriLio.SQLDataGenerator.UI.Controls.SQLAuthentication m_ConnectionControl;
        private System.Windows.Forms.TabPage m_OptionsTab;
        private System.Windows.Forms.CheckBox m_EnforceCheckConstraintsCheckBox;
        private System.Windows.Forms.CheckBox m_FireInsertTriggersCheckBox;
        private System.Windows.Forms.Panel m_DatabaseTabSpacer;
        private System.Windows.Forms.Label m_ScriptsTitleLabel;
        private System.Windows.Forms.Label m_OptionsLabel;
        private System.Windows.Forms.Label m_InsertLabel;
        private System.Windows.Forms.Panel m_InsertSeparator;
        private InteractiveHelpAnchor m_FireInsertTriggersHelp;
        private System.Windows.Forms.Panel m_OptimizationSeparator;
        private System.Windows.Forms.Label m_OptimizationLabel;
        private System.Windows.Forms.Label m_RowsPerTransactionLabel;
        /// <summary>
        /// Starts disabled together with its label; OnCheckedBatcheSize enables both only while the
        /// batches radio button is checked.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_BatchSize;
        private System.Windows.Forms.RadioButton m_GenerateBatches;
        private System.Windows.Forms.RadioButton m_GenerateOneTransaction;
        private System.Windows.Forms.Panel m_DeleteSeparator;
        private System.Windows.Forms.Label m_DeleteLabel;
        private System.Windows.Forms.CheckBox m_FireDeleteTriggersCheckBox;
        private InteractiveHelpAnchor m_FireDeleteTriggersHelp;
        private Controls.ListOfScripts m_PostScripts;
        private Controls.ListOfScripts m_PreScripts;
        private System.Windows.Forms.Panel m_PreScriptsSeparator;
        private System.Windows.Forms.Label m_PreScriptsLabel;
        private TableLayoutPanel m_OptionsPanel;
        private TableLayoutPanel m_ScriptsPanel;
        private Label m_PostScriptsLabel;
        private Panel m_PostScriptsSeparator;
        private CheckBox m_AutoGeneratePreviewsCheckBox;
        private Label m_PreviewGroupLabel;
        private Panel panel1;
    }
}
