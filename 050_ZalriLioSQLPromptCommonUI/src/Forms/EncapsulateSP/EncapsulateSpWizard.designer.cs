using System;
using System.Windows.Forms;
using ActiproSoftware.Drawing;
using ActiproSoftware.Wizard;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Engine.Refactor;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP
{
    partial class EncapsulateSpWizard
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
	   private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ActiproSoftware.Wizard.WindowsClassicWizardRenderer windowsClassicWizardRenderer1 = new ActiproSoftware.Wizard.WindowsClassicWizardRenderer();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EncapsulateSpWizard));
            this.wizardPage1 = new ActiproSoftware.Wizard.WizardPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.argNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.inOutDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.warningDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.argumentBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.lblStep1Description = new System.Windows.Forms.Label();
            this.rtbStoredProcCode = new System.Windows.Forms.RichTextBox();
            this.tbName = new System.Windows.Forms.TextBox();
            this.tbOwner = new System.Windows.Forms.TextBox();
            this.lblParameters = new System.Windows.Forms.Label();
            this.lblStep1Preview = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblOwner = new System.Windows.Forms.Label();
            this.lblWindowTitle = new System.Windows.Forms.Label();
            this.encapsulateSPHeader1 = new ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP.EncapsulateSpHeader();
            this.pParameterControls = new System.Windows.Forms.Panel();
            this.bMoveArgumentDown = new System.Windows.Forms.Button();
            this.bMoveArgumentUp = new System.Windows.Forms.Button();
            this.wizardPage2 = new ActiproSoftware.Wizard.WizardPage();
            this.lblStep2Preview = new System.Windows.Forms.Label();
            this.rtbOriginalRewrittenCodeText = new System.Windows.Forms.RichTextBox();
            this.rbDoModify = new System.Windows.Forms.RadioButton();
            this.rbDoNotModify = new System.Windows.Forms.RadioButton();
            this.lblSourceScript = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblStep2Description = new System.Windows.Forms.Label();
            this.encapsulateSPHeader2 = new ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP.EncapsulateSpHeader();
            ((System.ComponentModel.ISupportInitialize)(this.Wizard)).BeginInit();
            this.wizardPage1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.argumentBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.pParameterControls.SuspendLayout();
            this.wizardPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // Wizard
            // 
            this.Wizard.BackButtonText = "< &Back";
            this.Wizard.FinishButtonText = "&View Script";
            this.Wizard.FormAcceptButton = ActiproSoftware.Wizard.WizardAcceptButtonDefault.Finish;
            this.Wizard.FormCancelButton = ActiproSoftware.Wizard.WizardCancelButtonDefault.Cancel;
            this.Wizard.HelpButtonAlignLeft = true;
            this.Wizard.HelpButtonTabIndex = 0;
            this.Wizard.NextButtonText = "&Next >";
            this.Wizard.Pages.AddRange(new ActiproSoftware.Wizard.WizardPage[] {
            this.wizardPage1,
            this.wizardPage2});
            this.Wizard.Renderer = windowsClassicWizardRenderer1;
            this.Wizard.Size = new System.Drawing.Size(567, 546);
            this.Wizard.NextButtonClick += new ActiproSoftware.Wizard.WizardPageCancelEventHandler(this.Wizard_NextButtonClick);
            // 
            // wizardPage1
            // 
            this.wizardPage1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.wizardPage1.BackColor = System.Drawing.SystemColors.Window;
            this.wizardPage1.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
            this.wizardPage1.Controls.Add(this.panel1);
            this.wizardPage1.Controls.Add(this.pictureBox3);
            this.wizardPage1.Controls.Add(this.lblStep1Description);
            this.wizardPage1.Controls.Add(this.rtbStoredProcCode);
            this.wizardPage1.Controls.Add(this.tbName);
            this.wizardPage1.Controls.Add(this.tbOwner);
            this.wizardPage1.Controls.Add(this.lblParameters);
            this.wizardPage1.Controls.Add(this.lblStep1Preview);
            this.wizardPage1.Controls.Add(this.lblName);
            this.wizardPage1.Controls.Add(this.lblOwner);
            this.wizardPage1.Controls.Add(this.lblWindowTitle);
            this.wizardPage1.Controls.Add(this.encapsulateSPHeader1);
            this.wizardPage1.Controls.Add(this.pParameterControls);
            this.wizardPage1.IsInteriorPage = false;
            this.wizardPage1.Location = new System.Drawing.Point(0, 0);
            this.wizardPage1.Name = "wizardPage1";
            this.wizardPage1.Size = new System.Drawing.Size(567, 507);
            this.wizardPage1.TabIndex = 0;
            this.wizardPage1.HelpButtonClick += new System.EventHandler(this.BHelpButtonClick);
            this.wizardPage1.Load += new System.EventHandler(this.wizardPage1_Load);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.dataGridView1);
            this.panel1.Location = new System.Drawing.Point(99, 174);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(441, 117);
            this.panel1.TabIndex = 13;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView1.CausesValidation = false;
            this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.argNameDataGridViewTextBoxColumn,
            this.dataTypeDataGridViewTextBoxColumn,
            this.inOutDataGridViewTextBoxColumn,
            this.warningDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.argumentBindingSource;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.GridColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.RowTemplate.Height = 16;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(441, 117);
            this.dataGridView1.TabIndex = 6;
            this.dataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            this.dataGridView1.Leave += new System.EventHandler(this.dataGridView1_Leave);
            // 
            // argNameDataGridViewTextBoxColumn
            // 
            this.argNameDataGridViewTextBoxColumn.DataPropertyName = "ArgName";
            this.argNameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.argNameDataGridViewTextBoxColumn.Name = "argNameDataGridViewTextBoxColumn";
            this.argNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.argNameDataGridViewTextBoxColumn.Width = 5;
            // 
            // dataTypeDataGridViewTextBoxColumn
            // 
            this.dataTypeDataGridViewTextBoxColumn.DataPropertyName = "DataType";
            this.dataTypeDataGridViewTextBoxColumn.FillWeight = 60F;
            this.dataTypeDataGridViewTextBoxColumn.HeaderText = "Data Type";
            this.dataTypeDataGridViewTextBoxColumn.Name = "dataTypeDataGridViewTextBoxColumn";
            this.dataTypeDataGridViewTextBoxColumn.ReadOnly = true;
            this.dataTypeDataGridViewTextBoxColumn.Width = 5;
            // 
            // inOutDataGridViewTextBoxColumn
            // 
            this.inOutDataGridViewTextBoxColumn.DataPropertyName = "InOut";
            this.inOutDataGridViewTextBoxColumn.FillWeight = 30F;
            this.inOutDataGridViewTextBoxColumn.HeaderText = "In/Out";
            this.inOutDataGridViewTextBoxColumn.Name = "inOutDataGridViewTextBoxColumn";
            this.inOutDataGridViewTextBoxColumn.ReadOnly = true;
            this.inOutDataGridViewTextBoxColumn.Width = 5;
            // 
            // warningDataGridViewTextBoxColumn
            // 
            this.warningDataGridViewTextBoxColumn.FillWeight = 10F;
            this.warningDataGridViewTextBoxColumn.HeaderText = "Warning";
            this.warningDataGridViewTextBoxColumn.Name = "warningDataGridViewTextBoxColumn";
            this.warningDataGridViewTextBoxColumn.ReadOnly = true;
            this.warningDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.warningDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.warningDataGridViewTextBoxColumn.Width = 5;
            // 
            // argumentBindingSource
            // 
            this.argumentBindingSource.DataSource = typeof(ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP.EncapsulateSpWizard.Argument);
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.InitialImage")));
            this.pictureBox3.Location = new System.Drawing.Point(16, 460);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(34, 33);
            this.pictureBox3.TabIndex = 12;
            this.pictureBox3.TabStop = false;
            // 
            // lblStep1Description
            // 
            this.lblStep1Description.BackColor = System.Drawing.SystemColors.Control;
            this.lblStep1Description.Location = new System.Drawing.Point(56, 460);
            this.lblStep1Description.Name = "lblStep1Description";
            this.lblStep1Description.Size = new System.Drawing.Size(505, 43);
            this.lblStep1Description.TabIndex = 0;
            this.lblStep1Description.Text = "Note that SQL Prompt does not check for duplicate names. If a stored procedure wi" +
    "th the owner and name you enter already exists, the new stored procedure script " +
    "will fail when you run it.";
            // 
            // rtbStoredProcCode
            // 
            this.rtbStoredProcCode.AccessibleDescription = "Preview of the generated code.";
            this.rtbStoredProcCode.AccessibleName = "Preview of the generated code";
            this.rtbStoredProcCode.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbStoredProcCode.Location = new System.Drawing.Point(99, 305);
            this.rtbStoredProcCode.Name = "rtbStoredProcCode";
            this.rtbStoredProcCode.ReadOnly = true;
            this.rtbStoredProcCode.Size = new System.Drawing.Size(464, 143);
            this.rtbStoredProcCode.TabIndex = 11;
            this.rtbStoredProcCode.Text = "";
            // 
            // tbName
            // 
            this.tbName.AccessibleDescription = "The name of the new object";
            this.tbName.AccessibleName = "New object name";
            this.tbName.Location = new System.Drawing.Point(99, 142);
            this.tbName.MaxLength = 128;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(176, 20);
            this.tbName.TabIndex = 4;
            this.tbName.Text = "EncapsulatedProcedure";
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // tbOwner
            // 
            this.tbOwner.AccessibleDescription = "The owner of the new object";
            this.tbOwner.AccessibleName = "Object owner";
            this.tbOwner.Location = new System.Drawing.Point(99, 115);
            this.tbOwner.MaxLength = 128;
            this.tbOwner.Name = "tbOwner";
            this.tbOwner.Size = new System.Drawing.Size(176, 20);
            this.tbOwner.TabIndex = 2;
            this.tbOwner.Text = "dbo";
            this.tbOwner.TextChanged += new System.EventHandler(this.tbOwner_TextChanged);
            // 
            // lblParameters
            // 
            this.lblParameters.BackColor = System.Drawing.SystemColors.Control;
            this.lblParameters.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblParameters.Location = new System.Drawing.Point(13, 174);
            this.lblParameters.Name = "lblParameters";
            this.lblParameters.Size = new System.Drawing.Size(79, 13);
            this.lblParameters.TabIndex = 5;
            this.lblParameters.Text = "&Parameters:";
            this.lblParameters.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblStep1Preview
            // 
            this.lblStep1Preview.BackColor = System.Drawing.SystemColors.Control;
            this.lblStep1Preview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStep1Preview.Location = new System.Drawing.Point(13, 305);
            this.lblStep1Preview.Name = "lblStep1Preview";
            this.lblStep1Preview.Size = new System.Drawing.Size(79, 13);
            this.lblStep1Preview.TabIndex = 10;
            this.lblStep1Preview.Text = "P&review:";
            this.lblStep1Preview.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblName
            // 
            this.lblName.BackColor = System.Drawing.SystemColors.Control;
            this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblName.Location = new System.Drawing.Point(13, 145);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(79, 13);
            this.lblName.TabIndex = 3;
            this.lblName.Text = "N&ame:";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblOwner
            // 
            this.lblOwner.BackColor = System.Drawing.SystemColors.Control;
            this.lblOwner.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOwner.Location = new System.Drawing.Point(13, 118);
            this.lblOwner.Name = "lblOwner";
            this.lblOwner.Size = new System.Drawing.Size(79, 13);
            this.lblOwner.TabIndex = 1;
            this.lblOwner.Text = "&Owner:";
            this.lblOwner.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblWindowTitle
            // 
            this.lblWindowTitle.AutoSize = true;
            this.lblWindowTitle.BackColor = System.Drawing.SystemColors.Control;
            this.lblWindowTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWindowTitle.Location = new System.Drawing.Point(13, 92);
            this.lblWindowTitle.Name = "lblWindowTitle";
            this.lblWindowTitle.Size = new System.Drawing.Size(132, 13);
            this.lblWindowTitle.TabIndex = 0;
            this.lblWindowTitle.Text = "New stored procedure";
            // 
            // encapsulateSPHeader1
            // 
            this.encapsulateSPHeader1.BackColor = System.Drawing.SystemColors.Control;
            this.encapsulateSPHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.encapsulateSPHeader1.Location = new System.Drawing.Point(0, 0);
            this.encapsulateSPHeader1.MaximumSize = new System.Drawing.Size(800, 85);
            this.encapsulateSPHeader1.MinimumSize = new System.Drawing.Size(500, 85);
            this.encapsulateSPHeader1.Name = "encapsulateSPHeader1";
            this.encapsulateSPHeader1.Padding = new System.Windows.Forms.Padding(2);
            this.encapsulateSPHeader1.Size = new System.Drawing.Size(567, 85);
            this.encapsulateSPHeader1.State = ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP.EncapsulateSpHeader.HeaderState.SpecifyName;
            this.encapsulateSPHeader1.TabIndex = 0;
            // 
            // pParameterControls
            // 
            this.pParameterControls.BackColor = System.Drawing.SystemColors.Control;
            this.pParameterControls.Controls.Add(this.bMoveArgumentDown);
            this.pParameterControls.Controls.Add(this.bMoveArgumentUp);
            this.pParameterControls.Location = new System.Drawing.Point(543, 196);
            this.pParameterControls.Name = "pParameterControls";
            this.pParameterControls.Size = new System.Drawing.Size(27, 78);
            this.pParameterControls.TabIndex = 9;
            this.pParameterControls.Leave += new System.EventHandler(this.dataGridView1_Leave);
            // 
            // bMoveArgumentDown
            // 
            this.bMoveArgumentDown.AccessibleDescription = "Moves selected columns down";
            this.bMoveArgumentDown.AccessibleName = "Move columns down";
            this.bMoveArgumentDown.Enabled = false;
            this.bMoveArgumentDown.Image = ((System.Drawing.Image)(resources.GetObject("bMoveArgumentDown.Image")));
            this.bMoveArgumentDown.Location = new System.Drawing.Point(2, 40);
            this.bMoveArgumentDown.Margin = new System.Windows.Forms.Padding(2);
            this.bMoveArgumentDown.Name = "bMoveArgumentDown";
            this.bMoveArgumentDown.Padding = new System.Windows.Forms.Padding(1);
            this.bMoveArgumentDown.Size = new System.Drawing.Size(20, 31);
            this.bMoveArgumentDown.TabIndex = 0;
            this.bMoveArgumentDown.UseVisualStyleBackColor = true;
            this.bMoveArgumentDown.Click += new System.EventHandler(this.bMoveArgumentDown_Click);
            // 
            // bMoveArgumentUp
            // 
            this.bMoveArgumentUp.AccessibleDescription = "Moves the selected parameters up";
            this.bMoveArgumentUp.AccessibleName = "Move columns up";
            this.bMoveArgumentUp.Enabled = false;
            this.bMoveArgumentUp.Image = ((System.Drawing.Image)(resources.GetObject("bMoveArgumentUp.Image")));
            this.bMoveArgumentUp.Location = new System.Drawing.Point(2, 3);
            this.bMoveArgumentUp.Margin = new System.Windows.Forms.Padding(2);
            this.bMoveArgumentUp.Name = "bMoveArgumentUp";
            this.bMoveArgumentUp.Padding = new System.Windows.Forms.Padding(1);
            this.bMoveArgumentUp.Size = new System.Drawing.Size(20, 33);
            this.bMoveArgumentUp.TabIndex = 1;
            this.bMoveArgumentUp.UseVisualStyleBackColor = true;
            this.bMoveArgumentUp.Click += new System.EventHandler(this.bMoveArgumentUp_Click);
            // 
            // wizardPage2
            // 
            this.wizardPage2.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.wizardPage2.BackColor = System.Drawing.SystemColors.Window;
            this.wizardPage2.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
            this.wizardPage2.Controls.Add(this.lblStep2Preview);
            this.wizardPage2.Controls.Add(this.rtbOriginalRewrittenCodeText);
            this.wizardPage2.Controls.Add(this.rbDoModify);
            this.wizardPage2.Controls.Add(this.rbDoNotModify);
            this.wizardPage2.Controls.Add(this.lblSourceScript);
            this.wizardPage2.Controls.Add(this.pictureBox1);
            this.wizardPage2.Controls.Add(this.lblStep2Description);
            this.wizardPage2.Controls.Add(this.encapsulateSPHeader2);
            this.wizardPage2.IsInteriorPage = false;
            this.wizardPage2.Location = new System.Drawing.Point(0, 0);
            this.wizardPage2.Name = "wizardPage2";
            this.wizardPage2.Size = new System.Drawing.Size(567, 507);
            this.wizardPage2.TabIndex = 1;
            this.wizardPage2.HelpButtonClick += new System.EventHandler(this.BHelpButtonClick);
            // 
            // lblStep2Preview
            // 
            this.lblStep2Preview.AutoSize = true;
            this.lblStep2Preview.BackColor = System.Drawing.SystemColors.Control;
            this.lblStep2Preview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStep2Preview.Location = new System.Drawing.Point(13, 174);
            this.lblStep2Preview.Name = "lblStep2Preview";
            this.lblStep2Preview.Size = new System.Drawing.Size(56, 13);
            this.lblStep2Preview.TabIndex = 4;
            this.lblStep2Preview.Text = "&Preview:";
            // 
            // rtbOriginalRewrittenCodeText
            // 
            this.rtbOriginalRewrittenCodeText.AccessibleDescription = "Preview the source script modifications";
            this.rtbOriginalRewrittenCodeText.AccessibleName = "Preview";
            this.rtbOriginalRewrittenCodeText.BackColor = System.Drawing.SystemColors.Control;
            this.rtbOriginalRewrittenCodeText.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbOriginalRewrittenCodeText.HideSelection = false;
            this.rtbOriginalRewrittenCodeText.Location = new System.Drawing.Point(16, 190);
            this.rtbOriginalRewrittenCodeText.Name = "rtbOriginalRewrittenCodeText";
            this.rtbOriginalRewrittenCodeText.ReadOnly = true;
            this.rtbOriginalRewrittenCodeText.Size = new System.Drawing.Size(545, 256);
            this.rtbOriginalRewrittenCodeText.TabIndex = 5;
            this.rtbOriginalRewrittenCodeText.Text = "";
            // 
            // rbDoModify
            // 
            this.rbDoModify.AccessibleDescription = "Should modify the source script";
            this.rbDoModify.AccessibleName = "Should modify the source script";
            this.rbDoModify.AutoSize = true;
            this.rbDoModify.BackColor = System.Drawing.SystemColors.Control;
            this.rbDoModify.Checked = true;
            this.rbDoModify.Location = new System.Drawing.Point(35, 143);
            this.rbDoModify.Name = "rbDoModify";
            this.rbDoModify.Size = new System.Drawing.Size(253, 17);
            this.rbDoModify.TabIndex = 2;
            this.rbDoModify.TabStop = true;
            this.rbDoModify.Text = "&Replace with reference to new stored procedure";
            this.rbDoModify.UseVisualStyleBackColor = false;
            this.rbDoModify.CheckedChanged += new System.EventHandler(this.rbDoModify_CheckedChanged);
            // 
            // rbDoNotModify
            // 
            this.rbDoNotModify.AccessibleDescription = "Should not modify the source script";
            this.rbDoNotModify.AccessibleName = "Should not modify the source script";
            this.rbDoNotModify.AutoSize = true;
            this.rbDoNotModify.BackColor = System.Drawing.SystemColors.Control;
            this.rbDoNotModify.Location = new System.Drawing.Point(35, 120);
            this.rbDoNotModify.Name = "rbDoNotModify";
            this.rbDoNotModify.Size = new System.Drawing.Size(95, 17);
            this.rbDoNotModify.TabIndex = 1;
            this.rbDoNotModify.Text = "&Do not replace";
            this.rbDoNotModify.UseVisualStyleBackColor = false;
            this.rbDoNotModify.CheckedChanged += new System.EventHandler(this.rbDoNotModify_CheckedChanged);
            // 
            // lblSourceScript
            // 
            this.lblSourceScript.AutoSize = true;
            this.lblSourceScript.BackColor = System.Drawing.SystemColors.Control;
            this.lblSourceScript.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSourceScript.Location = new System.Drawing.Point(13, 92);
            this.lblSourceScript.Name = "lblSourceScript";
            this.lblSourceScript.Size = new System.Drawing.Size(75, 13);
            this.lblSourceScript.TabIndex = 0;
            this.lblSourceScript.Text = "Source SQL";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.InitialImage")));
            this.pictureBox1.Location = new System.Drawing.Point(16, 460);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(34, 33);
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            // 
            // lblStep2Description
            // 
            this.lblStep2Description.BackColor = System.Drawing.SystemColors.Control;
            this.lblStep2Description.Location = new System.Drawing.Point(56, 460);
            this.lblStep2Description.Name = "lblStep2Description";
            this.lblStep2Description.Size = new System.Drawing.Size(505, 43);
            this.lblStep2Description.TabIndex = 6;
            this.lblStep2Description.Text = "If you choose to replace the source SQL, it will be replaced when you run the new" +
    " stored procedure script.";
            // 
            // encapsulateSPHeader2
            // 
            this.encapsulateSPHeader2.BackColor = System.Drawing.SystemColors.Control;
            this.encapsulateSPHeader2.Dock = System.Windows.Forms.DockStyle.Top;
            this.encapsulateSPHeader2.Location = new System.Drawing.Point(0, 0);
            this.encapsulateSPHeader2.MaximumSize = new System.Drawing.Size(800, 85);
            this.encapsulateSPHeader2.MinimumSize = new System.Drawing.Size(500, 85);
            this.encapsulateSPHeader2.Name = "encapsulateSPHeader2";
            this.encapsulateSPHeader2.Padding = new System.Windows.Forms.Padding(2);
            this.encapsulateSPHeader2.Size = new System.Drawing.Size(567, 85);
            this.encapsulateSPHeader2.State = ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP.EncapsulateSpHeader.HeaderState.ChoseSourceScriptModification;
            this.encapsulateSPHeader2.TabIndex = 0;
            // 
            // EncapsulateSpWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(567, 546);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(583, 584);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(583, 584);
            this.Name = "EncapsulateSpWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TitleBarText = "SQL Prompt - Encapsulate As New Stored Procedure";
            this.Load += new System.EventHandler(this.EncapsulateSPWizard_Load);
            ((System.ComponentModel.ISupportInitialize)(this.Wizard)).EndInit();
            this.wizardPage1.ResumeLayout(false);
            this.wizardPage1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.argumentBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.pParameterControls.ResumeLayout(false);
            this.wizardPage2.ResumeLayout(false);
            this.wizardPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private ActiproSoftware.Wizard.WizardPage wizardPage1;
        private ActiproSoftware.Wizard.WizardPage wizardPage2;
        private System.Windows.Forms.Label lblWindowTitle;
        private System.Windows.Forms.Label lblParameters;
        private System.Windows.Forms.Label lblStep1Preview;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblOwner;
        private System.Windows.Forms.RichTextBox rtbStoredProcCode;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.TextBox tbOwner;
        private System.Windows.Forms.BindingSource argumentBindingSource;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label lblStep1Description;
        private System.Windows.Forms.Label lblSourceScript;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblStep2Description;
        private System.Windows.Forms.RadioButton rbDoModify;
        private System.Windows.Forms.RadioButton rbDoNotModify;
        private System.Windows.Forms.RichTextBox rtbOriginalRewrittenCodeText;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn argNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataTypeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn inOutDataGridViewTextBoxColumn;
        private DataGridViewImageColumn warningDataGridViewTextBoxColumn;
        private EncapsulateSpHeader encapsulateSPHeader1;
        private EncapsulateSpHeader encapsulateSPHeader2;
        private Panel pParameterControls;
        private Button bMoveArgumentDown;
        private Button bMoveArgumentUp;
        private Label lblStep2Preview;
        private Panel panel1;
    }
}
