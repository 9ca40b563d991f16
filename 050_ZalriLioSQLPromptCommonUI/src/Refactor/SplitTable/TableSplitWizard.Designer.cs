namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    sealed partial class TableSplitWizard
    {
        private readonly System.ComponentModel.BackgroundWorker _bW = new System.ComponentModel.BackgroundWorker();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                if (_refactorer != null) _refactorer.Dispose();
                if (_executionBlock != null) _executionBlock.Dispose();
                if (_database != null) _database.Dispose();
            }

            base.Dispose(disposing);
        }

        private bool _initialState = true;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var wizardRenderer1 = new ActiproSoftware.Wizard.WindowsClassicWizardRenderer();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableSplitWizard));
            this.wizardPageSetTableName = new ActiproSoftware.Wizard.WizardPage();
            this.pbStep1Waiting = new ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing.SpinnyWidget();
            this.Step1ErrorPanel = new System.Windows.Forms.Panel();
            this.lbStep1ErrorPanelName = new System.Windows.Forms.Label();
            this.lblNameExists = new System.Windows.Forms.Label();
            this.pbErrorInStep1 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lbPrimaryTableColumnsStep1 = new System.Windows.Forms.ListBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.lblStep1Description = new System.Windows.Forms.Label();
            this.tbSecondaryTableName = new System.Windows.Forms.TextBox();
            this.cbSecondaryTableOwner = new System.Windows.Forms.ComboBox();
            this.lblStep1SecondaryTableTitle = new System.Windows.Forms.Label();
            this.lblPrimaryTableName = new System.Windows.Forms.Label();
            this.lblStep1PrimaryTableTitle = new System.Windows.Forms.Label();
            this.boxedPanel3 = new ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.BoxedPanel();
            this.boxedPanel2 = new ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.BoxedPanel();
            this.tableSplitHeader1 = new ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.TableSplitHeader();
            this.wizardPageSelectColumns = new ActiproSoftware.Wizard.WizardPage();
            this.lbPreliminaryWarnings = new System.Windows.Forms.ListBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblStep2Description = new System.Windows.Forms.Label();
            this.tableSplitHeader2 = new ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.TableSplitHeader();
            this.tableSplitColumnChoser1 = new ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.TableSplitColumnChoser();
            this.wizardPageActionPlan = new ActiproSoftware.Wizard.WizardPage();
            this.cbIncludeSummary = new System.Windows.Forms.CheckBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.lblPrimaryTableNameStep4 = new System.Windows.Forms.Label();
            this.lblStep4PrimaryTableTitle = new System.Windows.Forms.Label();
            this.lbSecondaryTableColumnsStep4 = new System.Windows.Forms.ListBox();
            this.lbPrimaryTableColumnsStep4 = new System.Windows.Forms.ListBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblStep4Description = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSecondaryTableNameStep4 = new System.Windows.Forms.Label();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.lblStep4SecondaryTableTitle = new System.Windows.Forms.Label();
            this.dalbeBexActionLists1 = new ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.DalbeBexActionLists();
            this.tableSplitHeader4 = new ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.TableSplitHeader();
            this.wizardPageForeignKeys = new ActiproSoftware.Wizard.WizardPage();
            this.tableSplitForeignKeySelector1 = new ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.TableSplitForeignKeySelector();
            this.pictureBox9 = new System.Windows.Forms.PictureBox();
            this.lblStep3Description = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.lblPrimaryTableNameStep3 = new System.Windows.Forms.Label();
            this.lblStep3PrimaryTableTitle = new System.Windows.Forms.Label();
            this.lbSecondaryTableColumnsStep3 = new System.Windows.Forms.ListBox();
            this.lbPrimaryTableColumnsStep3 = new System.Windows.Forms.ListBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblSecondaryTableNameStep3 = new System.Windows.Forms.Label();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.lblStep3SecondaryTableTitle = new System.Windows.Forms.Label();
            this.tableSplitHeader3 = new ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.TableSplitHeader();
            ((System.ComponentModel.ISupportInitialize)(this.Wizard)).BeginInit();
            this.wizardPageSetTableName.SuspendLayout();
            this.Step1ErrorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbErrorInStep1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.wizardPageSelectColumns.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.wizardPageActionPlan.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panel6.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            this.wizardPageForeignKeys.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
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
            this.wizardPageSetTableName,
            this.wizardPageSelectColumns,
            this.wizardPageForeignKeys,
            this.wizardPageActionPlan});
            this.Wizard.Renderer = wizardRenderer1;
            this.Wizard.Size = new System.Drawing.Size(614, 650);
            this.Wizard.BackButtonClick += new ActiproSoftware.Wizard.WizardPageCancelEventHandler(this.Wizard_BackButtonClick);
            this.Wizard.CancelButtonClick += new System.EventHandler(this.Wizard_CancelButtonClick);
            this.Wizard.NextButtonClick += new ActiproSoftware.Wizard.WizardPageCancelEventHandler(this.Wizard_NextButtonClick);
            // 
            // wizardPageSetTableName
            // 
            this.wizardPageSetTableName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.wizardPageSetTableName.BackColor = System.Drawing.SystemColors.Control;
            this.wizardPageSetTableName.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
            this.wizardPageSetTableName.Controls.Add(this.pbStep1Waiting);
            this.wizardPageSetTableName.Controls.Add(this.Step1ErrorPanel);
            this.wizardPageSetTableName.Controls.Add(this.pictureBox4);
            this.wizardPageSetTableName.Controls.Add(this.lbPrimaryTableColumnsStep1);
            this.wizardPageSetTableName.Controls.Add(this.pictureBox3);
            this.wizardPageSetTableName.Controls.Add(this.lblStep1Description);
            this.wizardPageSetTableName.Controls.Add(this.tbSecondaryTableName);
            this.wizardPageSetTableName.Controls.Add(this.cbSecondaryTableOwner);
            this.wizardPageSetTableName.Controls.Add(this.lblStep1SecondaryTableTitle);
            this.wizardPageSetTableName.Controls.Add(this.lblPrimaryTableName);
            this.wizardPageSetTableName.Controls.Add(this.lblStep1PrimaryTableTitle);
            this.wizardPageSetTableName.Controls.Add(this.boxedPanel3);
            this.wizardPageSetTableName.Controls.Add(this.boxedPanel2);
            this.wizardPageSetTableName.Controls.Add(this.tableSplitHeader1);
            this.wizardPageSetTableName.IsInteriorPage = false;
            this.wizardPageSetTableName.Location = new System.Drawing.Point(0, 0);
            this.wizardPageSetTableName.Name = "wizardPageSetTableName";
            this.wizardPageSetTableName.NextButtonEnabled = ActiproSoftware.Wizard.WizardButtonEnabledDefault.True;
            this.wizardPageSetTableName.Size = new System.Drawing.Size(614, 611);
            this.wizardPageSetTableName.TabIndex = 0;
            this.wizardPageSetTableName.HelpButtonClick += new System.EventHandler(this.bHelpButtonClick);
            // 
            // pbStep1Waiting
            // 
            this.pbStep1Waiting.BackColor = System.Drawing.Color.Transparent;
            this.pbStep1Waiting.Location = new System.Drawing.Point(436, 224);
            this.pbStep1Waiting.MaximumSize = new System.Drawing.Size(32, 32);
            this.pbStep1Waiting.MinimumSize = new System.Drawing.Size(32, 32);
            this.pbStep1Waiting.Name = "pbStep1Waiting";
            this.pbStep1Waiting.Size = new System.Drawing.Size(32, 32);
            this.pbStep1Waiting.TabIndex = 16;
            this.pbStep1Waiting.TabStop = false;
            // 
            // Step1ErrorPanel
            // 
            this.Step1ErrorPanel.Controls.Add(this.lbStep1ErrorPanelName);
            this.Step1ErrorPanel.Controls.Add(this.lblNameExists);
            this.Step1ErrorPanel.Controls.Add(this.pbErrorInStep1);
            this.Step1ErrorPanel.Location = new System.Drawing.Point(356, 196);
            this.Step1ErrorPanel.Name = "Step1ErrorPanel";
            this.Step1ErrorPanel.Size = new System.Drawing.Size(200, 100);
            this.Step1ErrorPanel.TabIndex = 22;
            this.Step1ErrorPanel.Visible = false;
            // 
            // lbStep1ErrorPanelName
            // 
            this.lbStep1ErrorPanelName.AutoEllipsis = true;
            this.lbStep1ErrorPanelName.Location = new System.Drawing.Point(3, 50);
            this.lbStep1ErrorPanelName.Name = "lbStep1ErrorPanelName";
            this.lbStep1ErrorPanelName.Size = new System.Drawing.Size((200) - 6, (50 - 28));
            this.lbStep1ErrorPanelName.TabIndex = 23;
            this.lbStep1ErrorPanelName.Text = "[].[]";
            this.lbStep1ErrorPanelName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblNameExists
            // 
            this.lblNameExists.ForeColor = System.Drawing.Color.Red;
            this.lblNameExists.Location = new System.Drawing.Point(3, (50 - 22));
            this.lblNameExists.Name = "lblNameExists";
            this.lblNameExists.Size = new System.Drawing.Size((200) - 6, 22);
            this.lblNameExists.TabIndex = 22;
            this.lblNameExists.Text = "lblNameExists";
            this.lblNameExists.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pbErrorInStep1
            // 
            this.pbErrorInStep1.Image = ((System.Drawing.Image)(resources.GetObject("pbErrorInStep1.Image")));
            this.pbErrorInStep1.Location = new System.Drawing.Point(88, 0);
            this.pbErrorInStep1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.pbErrorInStep1.Name = "pbErrorInStep1";
            this.pbErrorInStep1.Size = new System.Drawing.Size(16, 16);
            this.pbErrorInStep1.TabIndex = 21;
            this.pbErrorInStep1.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(35, 145);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(16, 16);
            this.pictureBox4.TabIndex = 18;
            this.pictureBox4.TabStop = false;
            // 
            // lbPrimaryTableColumnsStep1
            // 
            this.lbPrimaryTableColumnsStep1.AccessibleName = "Primary table columns";
            this.lbPrimaryTableColumnsStep1.BackColor = System.Drawing.SystemColors.Control;
            this.lbPrimaryTableColumnsStep1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbPrimaryTableColumnsStep1.FormattingEnabled = true;
            this.lbPrimaryTableColumnsStep1.HorizontalScrollbar = true;
            this.lbPrimaryTableColumnsStep1.Location = new System.Drawing.Point(35, 172);
            this.lbPrimaryTableColumnsStep1.Name = "lbPrimaryTableColumnsStep1";
            this.lbPrimaryTableColumnsStep1.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lbPrimaryTableColumnsStep1.Size = new System.Drawing.Size(230, 147);
            this.lbPrimaryTableColumnsStep1.TabIndex = 17;
            this.lbPrimaryTableColumnsStep1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DisabledColumnsListsDrawItem);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.InitialImage")));
            this.pictureBox3.Location = new System.Drawing.Point(35, 535);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(34, 33);
            this.pictureBox3.TabIndex = 12;
            this.pictureBox3.TabStop = false;
            // 
            // lblStep1Description
            // 
            this.lblStep1Description.Location = new System.Drawing.Point(75, 535);
            this.lblStep1Description.Name = "lblStep1Description";
            this.lblStep1Description.Size = new System.Drawing.Size(499, 53);
            this.lblStep1Description.TabIndex = 11;
            this.lblStep1Description.Text = "lblStep1Description";
            // 
            // tbSecondaryTableName
            // 
            this.tbSecondaryTableName.AccessibleName = "Set secondary table name";
            this.tbSecondaryTableName.Location = new System.Drawing.Point(446, 147);
            this.tbSecondaryTableName.MaxLength = 128;
            this.tbSecondaryTableName.Name = "tbSecondaryTableName";
            this.tbSecondaryTableName.Size = new System.Drawing.Size(127, 20);
            this.tbSecondaryTableName.TabIndex = 5;
            this.tbSecondaryTableName.TextChanged += new System.EventHandler(this.tbSecondaryTableName_TextChanged);
            // 
            // cbSecondaryTableOwner
            // 
            this.cbSecondaryTableOwner.AccessibleName = "Set secondary table owner";
            this.cbSecondaryTableOwner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSecondaryTableOwner.DropDownWidth = 235;
            this.cbSecondaryTableOwner.FormattingEnabled = true;
            this.cbSecondaryTableOwner.Location = new System.Drawing.Point(340, 146);
            this.cbSecondaryTableOwner.Name = "cbSecondaryTableOwner";
            this.cbSecondaryTableOwner.Size = new System.Drawing.Size(100, 21);
            this.cbSecondaryTableOwner.TabIndex = 4;
            this.cbSecondaryTableOwner.SelectedValueChanged += new System.EventHandler(this.cbSecondaryTableOwner_SelectedValueChanged);
            // 
            // lblStep1SecondaryTableTitle
            // 
            this.lblStep1SecondaryTableTitle.AutoSize = true;
            this.lblStep1SecondaryTableTitle.Location = new System.Drawing.Point(457, 130);
            this.lblStep1SecondaryTableTitle.Name = "lblStep1SecondaryTableTitle";
            this.lblStep1SecondaryTableTitle.Size = new System.Drawing.Size(143, 13);
            this.lblStep1SecondaryTableTitle.TabIndex = 3;
            this.lblStep1SecondaryTableTitle.Text = "lblStep1SecondaryTableTitle";
            this.lblStep1SecondaryTableTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblPrimaryTableName
            // 
            this.lblPrimaryTableName.AccessibleName = "Primary table name";
            this.lblPrimaryTableName.AutoEllipsis = true;
            this.lblPrimaryTableName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrimaryTableName.Location = new System.Drawing.Point(57, 146);
            this.lblPrimaryTableName.Name = "lblPrimaryTableName";
            this.lblPrimaryTableName.Size = new System.Drawing.Size(207, 15);
            this.lblPrimaryTableName.TabIndex = 2;
            this.lblPrimaryTableName.Text = "lblPrimaryTableName";
            // 
            // lblStep1PrimaryTableTitle
            // 
            this.lblStep1PrimaryTableTitle.AutoSize = true;
            this.lblStep1PrimaryTableTitle.Location = new System.Drawing.Point(33, 129);
            this.lblStep1PrimaryTableTitle.Name = "lblStep1PrimaryTableTitle";
            this.lblStep1PrimaryTableTitle.Size = new System.Drawing.Size(126, 13);
            this.lblStep1PrimaryTableTitle.TabIndex = 1;
            this.lblStep1PrimaryTableTitle.Text = "lblStep1PrimaryTableTitle";
            // 
            // boxedPanel3
            // 
            this.boxedPanel3.Location = new System.Drawing.Point(35, 336);
            this.boxedPanel3.Name = "boxedPanel3";
            this.boxedPanel3.Size = new System.Drawing.Size(539, 191);
            this.boxedPanel3.TabIndex = 15;
            this.boxedPanel3.TabStop = false;
            // 
            // boxedPanel2
            // 
            this.boxedPanel2.Location = new System.Drawing.Point(341, 172);
            this.boxedPanel2.Name = "boxedPanel2";
            this.boxedPanel2.Size = new System.Drawing.Size(233, 147);
            this.boxedPanel2.TabIndex = 14;
            // 
            // tableSplitHeader1
            // 
            this.tableSplitHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableSplitHeader1.Location = new System.Drawing.Point(0, 0);
            this.tableSplitHeader1.MaximumSize = new System.Drawing.Size(800, 112);
            this.tableSplitHeader1.MinimumSize = new System.Drawing.Size(500, 112);
            this.tableSplitHeader1.Name = "tableSplitHeader1";
            this.tableSplitHeader1.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tableSplitHeader1.Size = new System.Drawing.Size(614, 112);
            this.tableSplitHeader1.State = TableSplitHeader.HeaderState.SpecifyName;
            this.tableSplitHeader1.TabIndex = 0;
            // 
            // wizardPageSelectColumns
            // 
            this.wizardPageSelectColumns.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.wizardPageSelectColumns.BackColor = System.Drawing.SystemColors.Control;
            this.wizardPageSelectColumns.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
            this.wizardPageSelectColumns.Controls.Add(this.lbPreliminaryWarnings);
            this.wizardPageSelectColumns.Controls.Add(this.pictureBox1);
            this.wizardPageSelectColumns.Controls.Add(this.lblStep2Description);
            this.wizardPageSelectColumns.Controls.Add(this.tableSplitHeader2);
            this.wizardPageSelectColumns.Controls.Add(this.tableSplitColumnChoser1);
            this.wizardPageSelectColumns.IsInteriorPage = false;
            this.wizardPageSelectColumns.Location = new System.Drawing.Point(0, 0);
            this.wizardPageSelectColumns.Name = "wizardPageSelectColumns";
            this.wizardPageSelectColumns.Size = new System.Drawing.Size(711, 874);
            this.wizardPageSelectColumns.TabIndex = 1;
            this.wizardPageSelectColumns.HelpButtonClick += new System.EventHandler(this.bHelpButtonClick);
            // 
            // lbPreliminaryWarnings
            // 
            this.lbPreliminaryWarnings.BackColor = System.Drawing.SystemColors.Control;
            this.lbPreliminaryWarnings.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbPreliminaryWarnings.FormattingEnabled = true;
            this.lbPreliminaryWarnings.Location = new System.Drawing.Point(35, 336);
            this.lbPreliminaryWarnings.Margin = new System.Windows.Forms.Padding(4, 3, 3, 3);
            this.lbPreliminaryWarnings.Name = "lbPreliminaryWarnings";
            this.lbPreliminaryWarnings.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lbPreliminaryWarnings.Size = new System.Drawing.Size(539, 191);
            this.lbPreliminaryWarnings.TabIndex = 14;
            this.lbPreliminaryWarnings.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbPreliminaryWarnings_DrawItem);
            this.lbPreliminaryWarnings.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbPreliminaryWarnings_MeasureItem);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.InitialImage")));
            this.pictureBox1.Location = new System.Drawing.Point(35, 535);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(35, 33);
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // lblStep2Description
            // 
            this.lblStep2Description.Location = new System.Drawing.Point(75, 535);
            this.lblStep2Description.Name = "lblStep2Description";
            this.lblStep2Description.Size = new System.Drawing.Size(499, 54);
            this.lblStep2Description.TabIndex = 11;
            this.lblStep2Description.Text = "lblStep2Description";
            // 
            // tableSplitHeader2
            // 
            this.tableSplitHeader2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableSplitHeader2.Location = new System.Drawing.Point(0, 0);
            this.tableSplitHeader2.MaximumSize = new System.Drawing.Size(800, 112);
            this.tableSplitHeader2.MinimumSize = new System.Drawing.Size(500, 112);
            this.tableSplitHeader2.Name = "tableSplitHeader2";
            this.tableSplitHeader2.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tableSplitHeader2.Size = new System.Drawing.Size(711, 112);
            this.tableSplitHeader2.State = TableSplitHeader.HeaderState.AssignColumns;
            this.tableSplitHeader2.TabIndex = 0;
            // 
            // tableSplitColumnChoser1
            // 
            this.tableSplitColumnChoser1.Location = new System.Drawing.Point(12, 123);
            this.tableSplitColumnChoser1.Name = "tableSplitColumnChoser1";
            this.tableSplitColumnChoser1.PrimaryTable = null;
            this.tableSplitColumnChoser1.SecondaryTableName = null;
            this.tableSplitColumnChoser1.SecondaryTableOwner = null;
            this.tableSplitColumnChoser1.Size = new System.Drawing.Size(607, 238);
            this.tableSplitColumnChoser1.TabIndex = 1;
            // 
            // wizardPageActionPlan
            // 
            this.wizardPageActionPlan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.wizardPageActionPlan.BackColor = System.Drawing.SystemColors.Control;
            this.wizardPageActionPlan.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
            this.wizardPageActionPlan.Controls.Add(this.cbIncludeSummary);
            this.wizardPageActionPlan.Controls.Add(this.pictureBox6);
            this.wizardPageActionPlan.Controls.Add(this.lblPrimaryTableNameStep4);
            this.wizardPageActionPlan.Controls.Add(this.lblStep4PrimaryTableTitle);
            this.wizardPageActionPlan.Controls.Add(this.lbSecondaryTableColumnsStep4);
            this.wizardPageActionPlan.Controls.Add(this.lbPrimaryTableColumnsStep4);
            this.wizardPageActionPlan.Controls.Add(this.pictureBox2);
            this.wizardPageActionPlan.Controls.Add(this.lblStep4Description);
            this.wizardPageActionPlan.Controls.Add(this.panel6);
            this.wizardPageActionPlan.Controls.Add(this.dalbeBexActionLists1);
            this.wizardPageActionPlan.Controls.Add(this.tableSplitHeader4);
            this.wizardPageActionPlan.FinishButtonEnabled = ActiproSoftware.Wizard.WizardButtonEnabledDefault.False;
            this.wizardPageActionPlan.IsInteriorPage = false;
            this.wizardPageActionPlan.Location = new System.Drawing.Point(0, 0);
            this.wizardPageActionPlan.Name = "wizardPageActionPlan";
            this.wizardPageActionPlan.NextButtonVisible = false;
            this.wizardPageActionPlan.Size = new System.Drawing.Size(711, 874);
            this.wizardPageActionPlan.TabIndex = 2;
            this.wizardPageActionPlan.HelpButtonClick += new System.EventHandler(this.bHelpButtonClick);
            // 
            // cbIncludeSummary
            // 
            this.cbIncludeSummary.AutoSize = true;
            this.cbIncludeSummary.Checked = true;
            this.cbIncludeSummary.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIncludeSummary.Location = new System.Drawing.Point(36, 594);
            this.cbIncludeSummary.Name = "cbIncludeSummary";
            this.cbIncludeSummary.Size = new System.Drawing.Size(116, 17);
            this.cbIncludeSummary.TabIndex = 28;
            this.cbIncludeSummary.Text = "cbIncludeSummary";
            this.cbIncludeSummary.UseVisualStyleBackColor = true;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox6.Image")));
            this.pictureBox6.Location = new System.Drawing.Point(35, 145);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(16, 16);
            this.pictureBox6.TabIndex = 23;
            this.pictureBox6.TabStop = false;
            // 
            // lblPrimaryTableNameStep4
            // 
            this.lblPrimaryTableNameStep4.AccessibleName = "Primary table name";
            this.lblPrimaryTableNameStep4.AutoEllipsis = true;
            this.lblPrimaryTableNameStep4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrimaryTableNameStep4.Location = new System.Drawing.Point(57, 146);
            this.lblPrimaryTableNameStep4.Name = "lblPrimaryTableNameStep4";
            this.lblPrimaryTableNameStep4.Size = new System.Drawing.Size(199, 18);
            this.lblPrimaryTableNameStep4.TabIndex = 20;
            this.lblPrimaryTableNameStep4.Text = "dbo.primary table";
            // 
            // lblStep4PrimaryTableTitle
            // 
            this.lblStep4PrimaryTableTitle.AutoSize = true;
            this.lblStep4PrimaryTableTitle.Location = new System.Drawing.Point(33, 129);
            this.lblStep4PrimaryTableTitle.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblStep4PrimaryTableTitle.Name = "lblStep4PrimaryTableTitle";
            this.lblStep4PrimaryTableTitle.Size = new System.Drawing.Size(126, 13);
            this.lblStep4PrimaryTableTitle.TabIndex = 21;
            this.lblStep4PrimaryTableTitle.Text = "lblStep4PrimaryTableTitle";
            // 
            // lbSecondaryTableColumnsStep4
            // 
            this.lbSecondaryTableColumnsStep4.AccessibleName = "Secondary table columns";
            this.lbSecondaryTableColumnsStep4.BackColor = System.Drawing.SystemColors.Control;
            this.lbSecondaryTableColumnsStep4.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbSecondaryTableColumnsStep4.FormattingEnabled = true;
            this.lbSecondaryTableColumnsStep4.HorizontalScrollbar = true;
            this.lbSecondaryTableColumnsStep4.Location = new System.Drawing.Point(341, 172);
            this.lbSecondaryTableColumnsStep4.Name = "lbSecondaryTableColumnsStep4";
            this.lbSecondaryTableColumnsStep4.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lbSecondaryTableColumnsStep4.Size = new System.Drawing.Size(233, 147);
            this.lbSecondaryTableColumnsStep4.TabIndex = 14;
            this.lbSecondaryTableColumnsStep4.Tag = "secondary";
            this.lbSecondaryTableColumnsStep4.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DisabledColumnsListsDrawItem);
            // 
            // lbPrimaryTableColumnsStep4
            // 
            this.lbPrimaryTableColumnsStep4.AccessibleName = "Primary table columns";
            this.lbPrimaryTableColumnsStep4.BackColor = System.Drawing.SystemColors.Control;
            this.lbPrimaryTableColumnsStep4.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbPrimaryTableColumnsStep4.FormattingEnabled = true;
            this.lbPrimaryTableColumnsStep4.HorizontalScrollbar = true;
            this.lbPrimaryTableColumnsStep4.Location = new System.Drawing.Point(35, 172);
            this.lbPrimaryTableColumnsStep4.Name = "lbPrimaryTableColumnsStep4";
            this.lbPrimaryTableColumnsStep4.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lbPrimaryTableColumnsStep4.Size = new System.Drawing.Size(230, 147);
            this.lbPrimaryTableColumnsStep4.TabIndex = 13;
            this.lbPrimaryTableColumnsStep4.Tag = "primary";
            this.lbPrimaryTableColumnsStep4.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DisabledColumnsListsDrawItem);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.InitialImage")));
            this.pictureBox2.Location = new System.Drawing.Point(35, 535);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(34, 33);
            this.pictureBox2.TabIndex = 12;
            this.pictureBox2.TabStop = false;
            // 
            // lblStep4Description
            // 
            this.lblStep4Description.Location = new System.Drawing.Point(75, 535);
            this.lblStep4Description.Name = "lblStep4Description";
            this.lblStep4Description.Size = new System.Drawing.Size(498, 56);
            this.lblStep4Description.TabIndex = 11;
            this.lblStep4Description.Text = "lblStep4Description";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel1);
            this.panel6.Controls.Add(this.pictureBox8);
            this.panel6.Controls.Add(this.lblStep4SecondaryTableTitle);
            this.panel6.Location = new System.Drawing.Point(341, 126);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(230, 46);
            this.panel6.TabIndex = 27;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.lblSecondaryTableNameStep4);
            this.panel1.Location = new System.Drawing.Point(0, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(205, 18);
            this.panel1.TabIndex = 13;
            // 
            // lblSecondaryTableNameStep4
            // 
            this.lblSecondaryTableNameStep4.AccessibleName = "Secondary table name";
            this.lblSecondaryTableNameStep4.AutoEllipsis = true;
            this.lblSecondaryTableNameStep4.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblSecondaryTableNameStep4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSecondaryTableNameStep4.Location = new System.Drawing.Point(6, 0);
            this.lblSecondaryTableNameStep4.Name = "lblSecondaryTableNameStep4";
            this.lblSecondaryTableNameStep4.Size = new System.Drawing.Size(199, 18);
            this.lblSecondaryTableNameStep4.TabIndex = 10;
            this.lblSecondaryTableNameStep4.Text = "dbo.secondaryTable";
            this.lblSecondaryTableNameStep4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pictureBox8
            // 
            this.pictureBox8.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox8.Image")));
            this.pictureBox8.Location = new System.Drawing.Point(211, 22);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(16, 16);
            this.pictureBox8.TabIndex = 11;
            this.pictureBox8.TabStop = false;
            // 
            // lblStep4SecondaryTableTitle
            // 
            this.lblStep4SecondaryTableTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStep4SecondaryTableTitle.AutoSize = true;
            this.lblStep4SecondaryTableTitle.Location = new System.Drawing.Point(116, 4);
            this.lblStep4SecondaryTableTitle.Name = "lblStep4SecondaryTableTitle";
            this.lblStep4SecondaryTableTitle.Size = new System.Drawing.Size(143, 13);
            this.lblStep4SecondaryTableTitle.TabIndex = 11;
            this.lblStep4SecondaryTableTitle.Text = "lblStep4SecondaryTableTitle";
            this.lblStep4SecondaryTableTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // dalbeBexActionLists1
            // 
            this.dalbeBexActionLists1.BackColor = System.Drawing.SystemColors.Control;
            this.dalbeBexActionLists1.Location = new System.Drawing.Point(35, 335);
            this.dalbeBexActionLists1.Name = "dalbeBexActionLists1";
            this.dalbeBexActionLists1.Size = new System.Drawing.Size(541, 194);
            this.dalbeBexActionLists1.TabIndex = 1;
            // 
            // tableSplitHeader4
            // 
            this.tableSplitHeader4.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableSplitHeader4.Location = new System.Drawing.Point(0, 0);
            this.tableSplitHeader4.MaximumSize = new System.Drawing.Size(800, 112);
            this.tableSplitHeader4.MinimumSize = new System.Drawing.Size(500, 112);
            this.tableSplitHeader4.Name = "tableSplitHeader4";
            this.tableSplitHeader4.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tableSplitHeader4.Size = new System.Drawing.Size(711, 112);
            this.tableSplitHeader4.State = TableSplitHeader.HeaderState.ReviewWarnings;
            this.tableSplitHeader4.TabIndex = 0;
            // 
            // wizardPageForeignKeys
            // 
            this.wizardPageForeignKeys.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.wizardPageForeignKeys.BackColor = System.Drawing.SystemColors.Window;
            this.wizardPageForeignKeys.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
            this.wizardPageForeignKeys.Controls.Add(this.tableSplitForeignKeySelector1);
            this.wizardPageForeignKeys.Controls.Add(this.pictureBox9);
            this.wizardPageForeignKeys.Controls.Add(this.lblStep3Description);
            this.wizardPageForeignKeys.Controls.Add(this.pictureBox5);
            this.wizardPageForeignKeys.Controls.Add(this.lblPrimaryTableNameStep3);
            this.wizardPageForeignKeys.Controls.Add(this.lblStep3PrimaryTableTitle);
            this.wizardPageForeignKeys.Controls.Add(this.lbSecondaryTableColumnsStep3);
            this.wizardPageForeignKeys.Controls.Add(this.lbPrimaryTableColumnsStep3);
            this.wizardPageForeignKeys.Controls.Add(this.panel2);
            this.wizardPageForeignKeys.Controls.Add(this.tableSplitHeader3);
            this.wizardPageForeignKeys.IsInteriorPage = false;
            this.wizardPageForeignKeys.Location = new System.Drawing.Point(0, 0);
            this.wizardPageForeignKeys.Name = "wizardPageForeignKeys";
            this.wizardPageForeignKeys.Size = new System.Drawing.Size(711, 874);
            this.wizardPageForeignKeys.TabIndex = 3;
            this.wizardPageForeignKeys.HelpButtonClick += new System.EventHandler(this.bHelpButtonClick);
            // 
            // tableSplitForeignKeySelector1
            // 
            this.tableSplitForeignKeySelector1.BackColor = System.Drawing.SystemColors.Control;
            this.tableSplitForeignKeySelector1.Location = new System.Drawing.Point(35, 336);
            this.tableSplitForeignKeySelector1.Name = "tableSplitForeignKeySelector1";
            this.tableSplitForeignKeySelector1.Size = new System.Drawing.Size(539, 191);
            this.tableSplitForeignKeySelector1.TabIndex = 30;
            // 
            // pictureBox9
            // 
            this.pictureBox9.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox9.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox9.Image")));
            this.pictureBox9.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox9.InitialImage")));
            this.pictureBox9.Location = new System.Drawing.Point(35, 535);
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.Size = new System.Drawing.Size(35, 33);
            this.pictureBox9.TabIndex = 35;
            this.pictureBox9.TabStop = false;
            // 
            // lblStep3Description
            // 
            this.lblStep3Description.BackColor = System.Drawing.SystemColors.Control;
            this.lblStep3Description.Location = new System.Drawing.Point(75, 535);
            this.lblStep3Description.Name = "lblStep3Description";
            this.lblStep3Description.Size = new System.Drawing.Size(499, 54);
            this.lblStep3Description.TabIndex = 34;
            this.lblStep3Description.Text = "lblStep3Description";
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
            this.pictureBox5.Location = new System.Drawing.Point(35, 145);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(16, 16);
            this.pictureBox5.TabIndex = 32;
            this.pictureBox5.TabStop = false;
            // 
            // lblPrimaryTableNameStep3
            // 
            this.lblPrimaryTableNameStep3.AccessibleName = "Primary table name";
            this.lblPrimaryTableNameStep3.AutoEllipsis = true;
            this.lblPrimaryTableNameStep3.BackColor = System.Drawing.SystemColors.Control;
            this.lblPrimaryTableNameStep3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrimaryTableNameStep3.Location = new System.Drawing.Point(57, 146);
            this.lblPrimaryTableNameStep3.Name = "lblPrimaryTableNameStep3";
            this.lblPrimaryTableNameStep3.Size = new System.Drawing.Size(199, 18);
            this.lblPrimaryTableNameStep3.TabIndex = 30;
            this.lblPrimaryTableNameStep3.Text = "dbo.primary table";
            // 
            // lblStep3PrimaryTableTitle
            // 
            this.lblStep3PrimaryTableTitle.AutoSize = true;
            this.lblStep3PrimaryTableTitle.BackColor = System.Drawing.SystemColors.Control;
            this.lblStep3PrimaryTableTitle.Location = new System.Drawing.Point(33, 129);
            this.lblStep3PrimaryTableTitle.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblStep3PrimaryTableTitle.Name = "lblStep3PrimaryTableTitle";
            this.lblStep3PrimaryTableTitle.Size = new System.Drawing.Size(126, 13);
            this.lblStep3PrimaryTableTitle.TabIndex = 31;
            this.lblStep3PrimaryTableTitle.Text = "lblStep3PrimaryTableTitle";
            // 
            // lbSecondaryTableColumnsStep3
            // 
            this.lbSecondaryTableColumnsStep3.AccessibleName = "Secondary table columns";
            this.lbSecondaryTableColumnsStep3.BackColor = System.Drawing.SystemColors.Control;
            this.lbSecondaryTableColumnsStep3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbSecondaryTableColumnsStep3.FormattingEnabled = true;
            this.lbSecondaryTableColumnsStep3.HorizontalScrollbar = true;
            this.lbSecondaryTableColumnsStep3.Location = new System.Drawing.Point(341, 172);
            this.lbSecondaryTableColumnsStep3.Name = "lbSecondaryTableColumnsStep3";
            this.lbSecondaryTableColumnsStep3.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lbSecondaryTableColumnsStep3.Size = new System.Drawing.Size(233, 147);
            this.lbSecondaryTableColumnsStep3.TabIndex = 29;
            this.lbSecondaryTableColumnsStep3.Tag = "secondary";
            this.lbSecondaryTableColumnsStep3.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DisabledColumnsListsDrawItem);
            // 
            // lbPrimaryTableColumnsStep3
            // 
            this.lbPrimaryTableColumnsStep3.AccessibleName = "Primary table columns";
            this.lbPrimaryTableColumnsStep3.BackColor = System.Drawing.SystemColors.Control;
            this.lbPrimaryTableColumnsStep3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbPrimaryTableColumnsStep3.FormattingEnabled = true;
            this.lbPrimaryTableColumnsStep3.HorizontalScrollbar = true;
            this.lbPrimaryTableColumnsStep3.Location = new System.Drawing.Point(35, 172);
            this.lbPrimaryTableColumnsStep3.Name = "lbPrimaryTableColumnsStep3";
            this.lbPrimaryTableColumnsStep3.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lbPrimaryTableColumnsStep3.Size = new System.Drawing.Size(230, 147);
            this.lbPrimaryTableColumnsStep3.TabIndex = 28;
            this.lbPrimaryTableColumnsStep3.Tag = "primary";
            this.lbPrimaryTableColumnsStep3.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DisabledColumnsListsDrawItem);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.pictureBox7);
            this.panel2.Controls.Add(this.lblStep3SecondaryTableTitle);
            this.panel2.Location = new System.Drawing.Point(341, 126);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(230, 46);
            this.panel2.TabIndex = 33;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.lblSecondaryTableNameStep3);
            this.panel3.Location = new System.Drawing.Point(0, 23);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(205, 18);
            this.panel3.TabIndex = 13;
            // 
            // lblSecondaryTableNameStep3
            // 
            this.lblSecondaryTableNameStep3.AccessibleName = "Secondary table name";
            this.lblSecondaryTableNameStep3.AutoEllipsis = true;
            this.lblSecondaryTableNameStep3.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblSecondaryTableNameStep3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSecondaryTableNameStep3.Location = new System.Drawing.Point(6, 0);
            this.lblSecondaryTableNameStep3.Name = "lblSecondaryTableNameStep3";
            this.lblSecondaryTableNameStep3.Size = new System.Drawing.Size(199, 18);
            this.lblSecondaryTableNameStep3.TabIndex = 10;
            this.lblSecondaryTableNameStep3.Text = "dbo.secondaryTable";
            this.lblSecondaryTableNameStep3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pictureBox7
            // 
            this.pictureBox7.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox7.Image")));
            this.pictureBox7.Location = new System.Drawing.Point(211, 22);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(16, 16);
            this.pictureBox7.TabIndex = 11;
            this.pictureBox7.TabStop = false;
            // 
            // lblStep3SecondaryTableTitle
            // 
            this.lblStep3SecondaryTableTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStep3SecondaryTableTitle.AutoSize = true;
            this.lblStep3SecondaryTableTitle.Location = new System.Drawing.Point(116, 4);
            this.lblStep3SecondaryTableTitle.Name = "lblStep3SecondaryTableTitle";
            this.lblStep3SecondaryTableTitle.Size = new System.Drawing.Size(143, 13);
            this.lblStep3SecondaryTableTitle.TabIndex = 11;
            this.lblStep3SecondaryTableTitle.Text = "lblStep3SecondaryTableTitle";
            this.lblStep3SecondaryTableTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tableSplitHeader3
            // 
            this.tableSplitHeader3.BackColor = System.Drawing.SystemColors.Control;
            this.tableSplitHeader3.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableSplitHeader3.Location = new System.Drawing.Point(0, 0);
            this.tableSplitHeader3.MaximumSize = new System.Drawing.Size(800, 112);
            this.tableSplitHeader3.MinimumSize = new System.Drawing.Size(500, 112);
            this.tableSplitHeader3.Name = "tableSplitHeader3";
            this.tableSplitHeader3.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tableSplitHeader3.Size = new System.Drawing.Size(711, 112);
            this.tableSplitHeader3.State = TableSplitHeader.HeaderState.ForeignKeys;
            this.tableSplitHeader3.TabIndex = 1;
            // 
            // TableSplitWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(614, 650);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(630, 689);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(630, 689);
            this.Name = "TableSplitWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TitleBarText = "TitleBarText";
            this.Load += new System.EventHandler(this.TableSplitWizard_Load);
            ((System.ComponentModel.ISupportInitialize)(this.Wizard)).EndInit();
            this.wizardPageSetTableName.ResumeLayout(false);
            this.wizardPageSetTableName.PerformLayout();
            this.Step1ErrorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbErrorInStep1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.wizardPageSelectColumns.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.wizardPageActionPlan.ResumeLayout(false);
            this.wizardPageActionPlan.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            this.wizardPageForeignKeys.ResumeLayout(false);
            this.wizardPageForeignKeys.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private ActiproSoftware.Wizard.WizardPage wizardPageSetTableName;
        private TableSplitHeader tableSplitHeader1;
        private ActiproSoftware.Wizard.WizardPage wizardPageSelectColumns;
        private TableSplitHeader tableSplitHeader2;
        private ActiproSoftware.Wizard.WizardPage wizardPageActionPlan;
        private TableSplitHeader tableSplitHeader4;
        private TableSplitColumnChoser tableSplitColumnChoser1;
        private System.Windows.Forms.TextBox tbSecondaryTableName;
        private System.Windows.Forms.ComboBox cbSecondaryTableOwner;
        private System.Windows.Forms.Label lblStep1SecondaryTableTitle;
        private System.Windows.Forms.Label lblPrimaryTableName;
        private System.Windows.Forms.Label lblStep1PrimaryTableTitle;
        private DalbeBexActionLists dalbeBexActionLists1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label lblStep1Description;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblStep2Description;
        private System.Windows.Forms.PictureBox pictureBox2;
        private BoxedPanel boxedPanel3;
        private BoxedPanel boxedPanel2;
        private System.Windows.Forms.ListBox lbSecondaryTableColumnsStep4;
        private System.Windows.Forms.ListBox lbPrimaryTableColumnsStep4;
        private Controls.SpinnyThing.SpinnyWidget pbStep1Waiting;
        private System.Windows.Forms.ListBox lbPrimaryTableColumnsStep1;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.Label lblPrimaryTableNameStep4;
        private System.Windows.Forms.Label lblStep4PrimaryTableTitle;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblSecondaryTableNameStep4;
        private System.Windows.Forms.PictureBox pictureBox8;
        private System.Windows.Forms.Label lblStep4SecondaryTableTitle;
        private System.Windows.Forms.Label lblStep4Description;
        private System.Windows.Forms.CheckBox cbIncludeSummary;
        private System.Windows.Forms.PictureBox pbErrorInStep1;
        private System.Windows.Forms.Panel Step1ErrorPanel;
        private System.Windows.Forms.Label lblNameExists;
        private System.Windows.Forms.ListBox lbPreliminaryWarnings;
        private ActiproSoftware.Wizard.WizardPage wizardPageForeignKeys;
        private TableSplitHeader tableSplitHeader3;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.Label lblPrimaryTableNameStep3;
        private System.Windows.Forms.Label lblStep3PrimaryTableTitle;
        private System.Windows.Forms.ListBox lbSecondaryTableColumnsStep3;
        private System.Windows.Forms.ListBox lbPrimaryTableColumnsStep3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblSecondaryTableNameStep3;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.Label lblStep3SecondaryTableTitle;
        private TableSplitForeignKeySelector tableSplitForeignKeySelector1;
        private System.Windows.Forms.PictureBox pictureBox9;
        private System.Windows.Forms.Label lbStep1ErrorPanelName;
        private System.Windows.Forms.Label lblStep3Description;
    }
}
