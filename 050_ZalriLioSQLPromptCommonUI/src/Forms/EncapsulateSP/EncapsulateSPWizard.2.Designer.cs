using System.ComponentModel;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP
{
    public partial class EncapsulateSPWizard
    {
        /// <summary>
        ///   Required designer variable.
        /// </summary>
        IContainer components;

        private ActiproSoftware.Wizard.WizardPage wizardPage1;
        private ActiproSoftware.Wizard.WizardPage wizardPage2;
        private EncapsulateSPHeader encapsulateSPHeader1;
        private EncapsulateSPHeader encapsulateSPHeader2;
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
        private System.Windows.Forms.DataGridViewImageColumn warningDataGridViewTextBoxColumn;
        private System.Windows.Forms.Panel pParameterControls;
        private System.Windows.Forms.Button bMoveArgumentDown;
        private System.Windows.Forms.Button bMoveArgumentUp;
        private System.Windows.Forms.Label lblStep2Preview;
        private System.Windows.Forms.Panel panel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new Container();
            var wizardRenderer1 = new ActiproSoftware.Wizard.WindowsClassicWizardRenderer();
            wizardPage1 = new ActiproSoftware.Wizard.WizardPage();
            panel1 = new System.Windows.Forms.Panel();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            argNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            inOutDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            warningDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewImageColumn();
            argumentBindingSource = new System.Windows.Forms.BindingSource(components);
            pictureBox3 = new System.Windows.Forms.PictureBox();
            lblStep1Description = new System.Windows.Forms.Label();
            rtbStoredProcCode = new System.Windows.Forms.RichTextBox();
            tbName = new System.Windows.Forms.TextBox();
            tbOwner = new System.Windows.Forms.TextBox();
            lblParameters = new System.Windows.Forms.Label();
            lblStep1Preview = new System.Windows.Forms.Label();
            lblName = new System.Windows.Forms.Label();
            lblOwner = new System.Windows.Forms.Label();
            lblWindowTitle = new System.Windows.Forms.Label();
            encapsulateSPHeader1 = new EncapsulateSPHeader();
            pParameterControls = new System.Windows.Forms.Panel();
            bMoveArgumentDown = new System.Windows.Forms.Button();
            bMoveArgumentUp = new System.Windows.Forms.Button();
            wizardPage2 = new ActiproSoftware.Wizard.WizardPage();
            lblStep2Preview = new System.Windows.Forms.Label();
            rtbOriginalRewrittenCodeText = new System.Windows.Forms.RichTextBox();
            rbDoModify = new System.Windows.Forms.RadioButton();
            rbDoNotModify = new System.Windows.Forms.RadioButton();
            lblSourceScript = new System.Windows.Forms.Label();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            lblStep2Description = new System.Windows.Forms.Label();
            encapsulateSPHeader2 = new EncapsulateSPHeader();
            ((System.ComponentModel.ISupportInitialize) (Wizard)).BeginInit();
            wizardPage1.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (argumentBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (pictureBox3)).BeginInit();
            pParameterControls.SuspendLayout();
            wizardPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (pictureBox1)).BeginInit();
            SuspendLayout();
            // 
            // Wizard
            // 
            Wizard.BackButtonText = "< &Back";
            Wizard.FinishButtonText = "&View Script";
            Wizard.FormAcceptButton = ActiproSoftware.Wizard.WizardAcceptButtonDefault.FinishButton;
            Wizard.FormCancelButton = ActiproSoftware.Wizard.WizardCancelButtonDefault.CancelButton;
            Wizard.HelpButtonAlignLeft = true;
            Wizard.HelpButtonTabIndex = 0;
            Wizard.NextButtonText = "&Next >";
            Wizard.Pages.AddRange(new ActiproSoftware.Wizard.WizardPage[] { wizardPage1, wizardPage2 });
            Wizard.Renderer = wizardRenderer1;
            Wizard.Size = new System.Drawing.Size(567, 546);
            Wizard.NextButtonClick += Wizard_NextButtonClick;
            var dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EncapsulateSPWizard));
            //
            // wizardPage1
            // 
            wizardPage1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            wizardPage1.BackColor = System.Drawing.SystemColors.Window;
            wizardPage1.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
            wizardPage1.Controls.Add(panel1);
            wizardPage1.Controls.Add(pictureBox3);
            wizardPage1.Controls.Add(lblStep1Description);
            wizardPage1.Controls.Add(rtbStoredProcCode);
            wizardPage1.Controls.Add(tbName);
            wizardPage1.Controls.Add(tbOwner);
            wizardPage1.Controls.Add(lblParameters);
            wizardPage1.Controls.Add(lblStep1Preview);
            wizardPage1.Controls.Add(lblName);
            wizardPage1.Controls.Add(lblOwner);
            wizardPage1.Controls.Add(lblWindowTitle);
            wizardPage1.Controls.Add(encapsulateSPHeader1);
            wizardPage1.Controls.Add(pParameterControls);
            wizardPage1.IsInteriorPage = false;
            wizardPage1.Location = new System.Drawing.Point(0, 0);
            wizardPage1.Name = "wizardPage1";
            wizardPage1.Size = new System.Drawing.Size(567, 507);
            wizardPage1.TabIndex = 0;
            wizardPage1.HelpButtonClick += bHelpButtonClick;
            wizardPage1.Load += wizardPage1_Load;
            //
            // panel1
            //
            panel1.BackColor = System.Drawing.SystemColors.Control;
            panel1.Controls.Add(dataGridView1);
            panel1.Location = new System.Drawing.Point(99, 174);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(441, 117);
            panel1.TabIndex = 13;
            //
            // dataGridView1
            //
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToOrderColumns = true;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView1.BackgroundColor = System.Drawing.SystemColors.Control;
            dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridView1.CausesValidation = false;
            dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.ColumnHeadersVisible = false;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { argNameDataGridViewTextBoxColumn, dataTypeDataGridViewTextBoxColumn, inOutDataGridViewTextBoxColumn, warningDataGridViewTextBoxColumn });
            dataGridView1.DataSource = argumentBindingSource;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridView1.EnableHeadersVisualStyles = false;
            dataGridView1.GridColor = System.Drawing.SystemColors.Control;
            dataGridView1.Location = new System.Drawing.Point(0, 0);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle2;
            dataGridView1.RowTemplate.Height = 16;
            dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new System.Drawing.Size(441, 117);
            dataGridView1.TabIndex = 6;
            dataGridView1.CellFormatting += dataGridView1_CellFormatting;
            dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;
            dataGridView1.Leave += dataGridView1_Leave;
            //
            // argNameDataGridViewTextBoxColumn
            //
            argNameDataGridViewTextBoxColumn.DataPropertyName = "ArgName";
            argNameDataGridViewTextBoxColumn.HeaderText = "Name";
            argNameDataGridViewTextBoxColumn.Name = "argNameDataGridViewTextBoxColumn";
            argNameDataGridViewTextBoxColumn.ReadOnly = true;
            argNameDataGridViewTextBoxColumn.Width = 5;
            //
            // dataTypeDataGridViewTextBoxColumn
            //
            dataTypeDataGridViewTextBoxColumn.DataPropertyName = "DataType";
            dataTypeDataGridViewTextBoxColumn.FillWeight = 60F;
            dataTypeDataGridViewTextBoxColumn.HeaderText = "Data Type";
            dataTypeDataGridViewTextBoxColumn.Name = "dataTypeDataGridViewTextBoxColumn";
            dataTypeDataGridViewTextBoxColumn.ReadOnly = true;
            dataTypeDataGridViewTextBoxColumn.Width = 5;
            //
            // inOutDataGridViewTextBoxColumn
            //
            inOutDataGridViewTextBoxColumn.DataPropertyName = "InOut";
            inOutDataGridViewTextBoxColumn.FillWeight = 30F;
            inOutDataGridViewTextBoxColumn.HeaderText = "In/Out";
            inOutDataGridViewTextBoxColumn.Name = "inOutDataGridViewTextBoxColumn";
            inOutDataGridViewTextBoxColumn.ReadOnly = true;
            inOutDataGridViewTextBoxColumn.Width = 5;
            //
            // warningDataGridViewTextBoxColumn
            //
            warningDataGridViewTextBoxColumn.FillWeight = 10F;
            warningDataGridViewTextBoxColumn.HeaderText = "Warning";
            warningDataGridViewTextBoxColumn.Name = "warningDataGridViewTextBoxColumn";
            warningDataGridViewTextBoxColumn.ReadOnly = true;
            warningDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            warningDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            warningDataGridViewTextBoxColumn.Width = 5;
            //
            // argumentBindingSource
            //
            argumentBindingSource.DataSource = typeof (Argument);
            //
            // pictureBox3
            //
            pictureBox3.BackColor = System.Drawing.SystemColors.Control;
            pictureBox3.Image = (System.Drawing.Image)resources.GetObject("pictureBox3.Image");
            pictureBox3.InitialImage = (System.Drawing.Image)resources.GetObject("pictureBox3.InitialImage");
            pictureBox3.Location = new System.Drawing.Point(16, 460);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new System.Drawing.Size(34, 33);
            pictureBox3.TabIndex = 12;
            pictureBox3.TabStop = false;
            //
            // lblStep1Description
            // 
            lblStep1Description.BackColor = System.Drawing.SystemColors.Control;
            lblStep1Description.Location = new System.Drawing.Point(56, 460);
            lblStep1Description.Name = "lblStep1Description";
            lblStep1Description.Size = new System.Drawing.Size(505, 43);
            lblStep1Description.TabIndex = 0;
            lblStep1Description.Text = "Note that SQL Prompt does not check for duplicate names. If a stored procedure with the owner and name you enter already exists, the new stored procedure script will fail when you run it.";
            //
            // rtbStoredProcCode
            //
            rtbStoredProcCode.AccessibleDescription = "Preview of the generated code.";
            rtbStoredProcCode.AccessibleName = "Preview of the generated code";
            rtbStoredProcCode.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rtbStoredProcCode.Location = new System.Drawing.Point(99, 305);
            rtbStoredProcCode.Name = "rtbStoredProcCode";
            rtbStoredProcCode.ReadOnly = true;
            rtbStoredProcCode.Size = new System.Drawing.Size(464, 143);
            rtbStoredProcCode.TabIndex = 11;
            rtbStoredProcCode.Text = "";
            //
            // tbName
            //
            tbName.AccessibleDescription = "The name of the new object";
            tbName.AccessibleName = "New object name";
            tbName.Location = new System.Drawing.Point(99, 142);

            tbName.MaxLength = 128;
            tbName.Name = "tbName";
            tbName.Size = new System.Drawing.Size(176, 20);
            tbName.TabIndex = 4;
            tbName.Text = @"EncapsulatedProcedure";
            tbName.TextChanged += tbName_TextChanged;
            //
            // tbOwner
            //
            tbOwner.AccessibleDescription = "The owner of the new object";
            tbOwner.AccessibleName = "Object owner";
            tbOwner.Location = new System.Drawing.Point(99, 115);
            tbOwner.MaxLength = 128;
            tbOwner.Name = "tbOwner";
            tbOwner.Size = new System.Drawing.Size(176, 20);
            tbOwner.TabIndex = 2;
            tbOwner.Text = @"dbo";
            tbOwner.TextChanged += tbOwner_TextChanged;
            //
            // lblParameters
            //
            lblParameters.BackColor = System.Drawing.SystemColors.Control;
            lblParameters.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblParameters.Location = new System.Drawing.Point(13, 174);
            lblParameters.Name = "lblParameters";
            lblParameters.Size = new System.Drawing.Size(79, 13);
            lblParameters.TabIndex = 5;
            lblParameters.Text = "&Parameters:";
            lblParameters.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // lblStep1Preview
            //
            lblStep1Preview.BackColor = System.Drawing.SystemColors.Control;
            lblStep1Preview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblStep1Preview.Location = new System.Drawing.Point(13, 305);
            lblStep1Preview.Name = "lblStep1Preview";
            lblStep1Preview.Size = new System.Drawing.Size(79, 13);
            lblStep1Preview.TabIndex = 10;
            lblStep1Preview.Text = "P&review:";
            lblStep1Preview.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // lblName
            //
            lblName.BackColor = System.Drawing.SystemColors.Control;
            lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblName.Location = new System.Drawing.Point(13, 145);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(79, 13);
            lblName.TabIndex = 3;
            lblName.Text = "N&ame:";
            lblName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // lblOwner
            //
            lblOwner.BackColor = System.Drawing.SystemColors.Control;
            lblOwner.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblOwner.Location = new System.Drawing.Point(13, 118);
            lblOwner.Name = "lblOwner";
            lblOwner.Size = new System.Drawing.Size(79, 13);
            lblOwner.TabIndex = 1;
            lblOwner.Text = "&Owner:";
            lblOwner.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // lblWindowTitle
            //
            lblWindowTitle.AutoSize = true;
            lblWindowTitle.BackColor = System.Drawing.SystemColors.Control;
            lblWindowTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblWindowTitle.Location = new System.Drawing.Point(13, 92);
            lblWindowTitle.Name = "lblWindowTitle";
            lblWindowTitle.Size = new System.Drawing.Size(132, 13);
            lblWindowTitle.TabIndex = 0;
            lblWindowTitle.Text = "New stored procedure";
            //
            // encapsulateSPHeader1
            //
            encapsulateSPHeader1.BackColor = System.Drawing.SystemColors.Control;
            encapsulateSPHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            encapsulateSPHeader1.Location = new System.Drawing.Point(0, 0);
            encapsulateSPHeader1.MaximumSize = new System.Drawing.Size(800, 85);
            encapsulateSPHeader1.MinimumSize = new System.Drawing.Size(500, 85);
            encapsulateSPHeader1.Name = "encapsulateSPHeader1";
            encapsulateSPHeader1.Padding = new System.Windows.Forms.Padding(2);
            encapsulateSPHeader1.Size = new System.Drawing.Size(567, 85);
            encapsulateSPHeader1.State = EncapsulateSPHeader.HeaderState.SpecifyName;
            encapsulateSPHeader1.TabIndex = 0;
            //
            // pParameterControls
            //
            pParameterControls.BackColor = System.Drawing.SystemColors.Control;
            pParameterControls.Controls.Add(bMoveArgumentDown);
            pParameterControls.Controls.Add(bMoveArgumentUp);
            pParameterControls.Location = new System.Drawing.Point(543, 196);
            pParameterControls.Name = "pParameterControls";
            pParameterControls.Size = new System.Drawing.Size(27, 78);
            pParameterControls.TabIndex = 9;
            pParameterControls.Leave += dataGridView1_Leave;
            //
            // bMoveArgumentDown
            //
            bMoveArgumentDown.AccessibleDescription = "Moves selected columns down";
            bMoveArgumentDown.AccessibleName = "Move columns down";
            bMoveArgumentDown.Enabled = false;
            bMoveArgumentDown.Image = (System.Drawing.Image)resources.GetObject("bMoveArgumentDown.Image");
            bMoveArgumentDown.Location = new System.Drawing.Point(2, 40);
            bMoveArgumentDown.Margin = new System.Windows.Forms.Padding(2);
            bMoveArgumentDown.Name = "bMoveArgumentDown";
            bMoveArgumentDown.Padding = new System.Windows.Forms.Padding(1);
            bMoveArgumentDown.Size = new System.Drawing.Size(20, 31);
            bMoveArgumentDown.TabIndex = 0;
            bMoveArgumentDown.UseVisualStyleBackColor = true;
            bMoveArgumentDown.Click += bMoveArgumentDown_Click;
            //
            // bMoveArgumentUp
            //
            bMoveArgumentUp.AccessibleDescription = "Moves the selected parameters up";
            bMoveArgumentUp.AccessibleName = "Move columns up";
            bMoveArgumentUp.Enabled = false;
            bMoveArgumentUp.Image = (System.Drawing.Image)resources.GetObject("bMoveArgumentUp.Image");
            bMoveArgumentUp.Location = new System.Drawing.Point(2, 3);
            bMoveArgumentUp.Margin = new System.Windows.Forms.Padding(2);
            bMoveArgumentUp.Name = "bMoveArgumentUp";
            bMoveArgumentUp.Padding = new System.Windows.Forms.Padding(1);
            bMoveArgumentUp.Size = new System.Drawing.Size(20, 33);
            bMoveArgumentUp.TabIndex = 1;
            bMoveArgumentUp.UseVisualStyleBackColor = true;
            bMoveArgumentUp.Click += bMoveArgumentUp_Click;
            //
            // wizardPage2
            // 
            wizardPage2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            wizardPage2.BackColor = System.Drawing.SystemColors.Window;
            wizardPage2.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
            wizardPage2.Controls.Add(lblStep2Preview);

            wizardPage2.Controls.Add(rtbOriginalRewrittenCodeText);

            wizardPage2.Controls.Add(rbDoModify);
            wizardPage2.Controls.Add(rbDoNotModify);
            wizardPage2.Controls.Add(lblSourceScript);
            wizardPage2.Controls.Add(pictureBox1);
            wizardPage2.Controls.Add(lblStep2Description);
            wizardPage2.Controls.Add(encapsulateSPHeader2);
            wizardPage2.IsInteriorPage = false;
            wizardPage2.Location = new System.Drawing.Point(0, 0);
            wizardPage2.Name = "wizardPage2";
            wizardPage2.Size = new System.Drawing.Size(567, 507);
            wizardPage2.TabIndex = 1;
            wizardPage2.HelpButtonClick += bHelpButtonClick;
            //
            // lblStep2Preview
            //
            lblStep2Preview.AutoSize = true;
            lblStep2Preview.BackColor = System.Drawing.SystemColors.Control;
            lblStep2Preview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblStep2Preview.Location = new System.Drawing.Point(13, 174);
            lblStep2Preview.Name = "lblStep2Preview";
            lblStep2Preview.Size = new System.Drawing.Size(56, 13);
            lblStep2Preview.TabIndex = 4;
            lblStep2Preview.Text = "&Preview:";
            //
            // rtbOriginalRewrittenCodeText
            //
            rtbOriginalRewrittenCodeText.AccessibleDescription = "Preview the source script modifications";
            rtbOriginalRewrittenCodeText.AccessibleName = "Preview";
            rtbOriginalRewrittenCodeText.BackColor = System.Drawing.SystemColors.Control;
            rtbOriginalRewrittenCodeText.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rtbOriginalRewrittenCodeText.HideSelection = false;
            rtbOriginalRewrittenCodeText.Location = new System.Drawing.Point(16, 190);
            rtbOriginalRewrittenCodeText.Name = "rtbOriginalRewrittenCodeText";
            rtbOriginalRewrittenCodeText.ReadOnly = true;
            rtbOriginalRewrittenCodeText.Size = new System.Drawing.Size(545, 256);
            rtbOriginalRewrittenCodeText.TabIndex = 5;
            rtbOriginalRewrittenCodeText.Text = "";
            //
            // rbDoModify
            //
            rbDoModify.AccessibleDescription = "Should modify the source script";
            rbDoModify.AccessibleName = "Should modify the source script";
            rbDoModify.AutoSize = true;
            rbDoModify.BackColor = System.Drawing.SystemColors.Control;
            rbDoModify.Checked = true;
            rbDoModify.Location = new System.Drawing.Point(35, 143);
            rbDoModify.Name = "rbDoModify";
            rbDoModify.Size = new System.Drawing.Size(253, 17);
            rbDoModify.TabIndex = 2;
            rbDoModify.TabStop = true;
            rbDoModify.Text = "&Replace with reference to new stored procedure";
            rbDoModify.UseVisualStyleBackColor = false;
            rbDoModify.CheckedChanged += rbDoModify_CheckedChanged;
            //
            // rbDoNotModify
            //
            rbDoNotModify.AccessibleDescription = "Should not modify the source script";
            rbDoNotModify.AccessibleName = "Should not modify the source script";
            rbDoNotModify.AutoSize = true;
            rbDoNotModify.BackColor = System.Drawing.SystemColors.Control;
            rbDoNotModify.Location = new System.Drawing.Point(35, 120);
            rbDoNotModify.Name = "rbDoNotModify";
            rbDoNotModify.Size = new System.Drawing.Size(95, 17);
            rbDoNotModify.TabIndex = 1;
            rbDoNotModify.Text = "&Do not replace";
            rbDoNotModify.UseVisualStyleBackColor = false;
            rbDoNotModify.CheckedChanged += rbDoNotModify_CheckedChanged;
            //
            // lblSourceScript
            //
            lblSourceScript.AutoSize = true;
            lblSourceScript.BackColor = System.Drawing.SystemColors.Control;
            lblSourceScript.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblSourceScript.Location = new System.Drawing.Point(13, 92);
            lblSourceScript.Name = "lblSourceScript";
            lblSourceScript.Size = new System.Drawing.Size(75, 13);
            lblSourceScript.TabIndex = 0;
            lblSourceScript.Text = "Source SQL";
            //
            // pictureBox1
            //
            pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            pictureBox1.Image = (System.Drawing.Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.InitialImage = (System.Drawing.Image)resources.GetObject("pictureBox1.InitialImage");
            pictureBox1.Location = new System.Drawing.Point(16, 460);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(34, 33);
            pictureBox1.TabIndex = 14;
            pictureBox1.TabStop = false;
            //
            // lblStep2Description
            // 
            lblStep2Description.BackColor = System.Drawing.SystemColors.Control;
            lblStep2Description.Location = new System.Drawing.Point(56, 460);
            lblStep2Description.Name = "lblStep2Description";
            lblStep2Description.Size = new System.Drawing.Size(505, 43);
            lblStep2Description.TabIndex = 6;
            lblStep2Description.Text = "If you choose to replace the source SQL, it will be replaced when you run the new stored procedure script.";
            //
            // encapsulateSPHeader2
            //
            encapsulateSPHeader2.BackColor = System.Drawing.SystemColors.Control;
            encapsulateSPHeader2.Dock = System.Windows.Forms.DockStyle.Top;
            encapsulateSPHeader2.Location = new System.Drawing.Point(0, 0);
            encapsulateSPHeader2.MaximumSize = new System.Drawing.Size(800, 85);
            encapsulateSPHeader2.MinimumSize = new System.Drawing.Size(500, 85);
            encapsulateSPHeader2.Name = "encapsulateSPHeader2";
            encapsulateSPHeader2.Padding = new System.Windows.Forms.Padding(2);
            encapsulateSPHeader2.Size = new System.Drawing.Size(567, 85);
            encapsulateSPHeader2.State = EncapsulateSPHeader.HeaderState.ChoseSourceScriptModification;
            encapsulateSPHeader2.TabIndex = 0;
            //
            // EncapsulateSpWizard
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(567, 546);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(583, 584);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(583, 584);
            Name = "EncapsulateSPWizard";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            TitleBarText = "SQL Prompt - Encapsulate As New Stored Procedure";
            Load += EncapsulateSPWizard_Load;
            ((System.ComponentModel.ISupportInitialize) (Wizard)).EndInit();
            wizardPage1.ResumeLayout(false);
            wizardPage1.PerformLayout();
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (argumentBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (pictureBox3)).EndInit();
            pParameterControls.ResumeLayout(false);
            wizardPage2.ResumeLayout(false);
            wizardPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (pictureBox1)).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
