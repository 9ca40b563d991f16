namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    partial class ConnectionPage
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
            this.loadReferencedSynonymDatabasesCheckBox = new System.Windows.Forms.CheckBox();
            this.loadSynonymsCheckbox = new System.Windows.Forms.CheckBox();
            this.loadLinkedServersCheckbox = new System.Windows.Forms.CheckBox();
            this._loadLinkedServersHelpAnchor = new ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.connectionTimeoutUpDown = new ZalriLio.SQLPrompt.CommonUI.Controls.NumericUpDownWithDpiScaling();
            this.commandTimeoutUpDown = new ZalriLio.SQLPrompt.CommonUI.Controls.NumericUpDownWithDpiScaling();
            this.suggestionsToLoadComboBox = new ZalriLio.SQLPrompt.CommonUI.Options.Controls.ServerFilterComboBox();
            this.includedDataGridView = new System.Windows.Forms.DataGridView();
            this.excludedDataGridView = new System.Windows.Forms.DataGridView();
            this.wildcardsLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label specifyDatabasesLabel = new System.Windows.Forms.Label();
            ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider linkedServersLineDivider = new ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp.InteractiveHelpAnchor interactiveHelpAnchor1 = new ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp.InteractiveHelpAnchor();
            ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider timeoutsLineDivider = new ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Label connectionTimeoutLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label commandTimeoutLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider databasesLineDivider = new ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider();
            linkedServersLineDivider.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            timeoutsLineDivider.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.connectionTimeoutUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commandTimeoutUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.includedDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.excludedDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // specifyDatabasesLabel
            // 
            specifyDatabasesLabel.AutoSize = true;
            specifyDatabasesLabel.Location = new System.Drawing.Point(0, 232);
            specifyDatabasesLabel.Name = "specifyDatabasesLabel";
            specifyDatabasesLabel.Size = new System.Drawing.Size(299, 15);
            specifyDatabasesLabel.TabIndex = 0;
            specifyDatabasesLabel.Text = "Specify the databases you want to load suggestions for:";
            // 
            // linkedServersLineDivider
            // 
            linkedServersLineDivider.AutoSize = true;
            linkedServersLineDivider.Controls.Add(tableLayoutPanel4);
            linkedServersLineDivider.Dock = System.Windows.Forms.DockStyle.Top;
            linkedServersLineDivider.HelpFileName = null;
            linkedServersLineDivider.LineColor = System.Drawing.SystemColors.ControlDark;
            linkedServersLineDivider.LineText = "Linked servers and synonyms";
            linkedServersLineDivider.Location = new System.Drawing.Point(0, 0);
            linkedServersLineDivider.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            linkedServersLineDivider.Name = "linkedServersLineDivider";
            linkedServersLineDivider.Padding = new System.Windows.Forms.Padding(14, 6, 0, 6);
            linkedServersLineDivider.PostImage = null;
            linkedServersLineDivider.Size = new System.Drawing.Size(825, 103);
            linkedServersLineDivider.TabIndex = 4;
            linkedServersLineDivider.TabStop = false;
            linkedServersLineDivider.Text = "Linked servers and synonyms";
            linkedServersLineDivider.TextColor = System.Drawing.Color.Black;
            linkedServersLineDivider.Vertical = false;
            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.AutoSize = true;
            tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel4.ColumnCount = 2;
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel4.Controls.Add(interactiveHelpAnchor1, 1, 2);
            tableLayoutPanel4.Controls.Add(this.loadReferencedSynonymDatabasesCheckBox, 0, 2);
            tableLayoutPanel4.Controls.Add(this.loadSynonymsCheckbox, 0, 1);
            tableLayoutPanel4.Controls.Add(this.loadLinkedServersCheckbox, 0, 0);
            tableLayoutPanel4.Controls.Add(this._loadLinkedServersHelpAnchor, 1, 0);
            tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel4.Location = new System.Drawing.Point(14, 22);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 3;
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel4.Size = new System.Drawing.Size(811, 75);
            tableLayoutPanel4.TabIndex = 4;
            // 
            // interactiveHelpAnchor1
            // 
            interactiveHelpAnchor1.Cursor = System.Windows.Forms.Cursors.Hand;
            interactiveHelpAnchor1.Dock = System.Windows.Forms.DockStyle.Fill;
            interactiveHelpAnchor1.FileName = "SPT_IH_LoadSynonymReferencedDBs";
            interactiveHelpAnchor1.HelpFormSize = new System.Drawing.Size(0, 0);
            interactiveHelpAnchor1.Location = new System.Drawing.Point(219, 53);
            interactiveHelpAnchor1.MaximumSize = new System.Drawing.Size(19, 18);
            interactiveHelpAnchor1.MinimumSize = new System.Drawing.Size(19, 18);
            interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
            interactiveHelpAnchor1.ResourceName = "SPT_IH_LoadSynonymReferencedDBs";
            interactiveHelpAnchor1.Size = new System.Drawing.Size(19, 18);
            interactiveHelpAnchor1.TabIndex = 7;
            // 
            // loadReferencedSynonymDatabasesCheckBox
            // 
            this.loadReferencedSynonymDatabasesCheckBox.AutoSize = true;
            this.loadReferencedSynonymDatabasesCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.loadReferencedSynonymDatabasesCheckBox.Location = new System.Drawing.Point(29, 53);
            this.loadReferencedSynonymDatabasesCheckBox.Margin = new System.Windows.Forms.Padding(29, 3, 3, 3);
            this.loadReferencedSynonymDatabasesCheckBox.Name = "loadReferencedSynonymDatabasesCheckBox";
            this.loadReferencedSynonymDatabasesCheckBox.Size = new System.Drawing.Size(184, 19);
            this.loadReferencedSynonymDatabasesCheckBox.TabIndex = 6;
            this.loadReferencedSynonymDatabasesCheckBox.Tag = "Engine.CacheSynonymDatabases";
            this.loadReferencedSynonymDatabasesCheckBox.Text = "Load referenced databases";
            this.loadReferencedSynonymDatabasesCheckBox.UseVisualStyleBackColor = true;
            // 
            // loadSynonymsCheckbox
            // 
            this.loadSynonymsCheckbox.AutoSize = true;
            this.loadSynonymsCheckbox.Dock = System.Windows.Forms.DockStyle.Top;
            this.loadSynonymsCheckbox.Location = new System.Drawing.Point(3, 28);
            this.loadSynonymsCheckbox.Name = "loadSynonymsCheckbox";
            this.loadSynonymsCheckbox.Size = new System.Drawing.Size(210, 19);
            this.loadSynonymsCheckbox.TabIndex = 5;
            this.loadSynonymsCheckbox.Tag = "Engine.SynonymsEnabled";
            this.loadSynonymsCheckbox.Text = "Load suggestions for &synonyms";
            this.loadSynonymsCheckbox.UseVisualStyleBackColor = true;
            this.loadSynonymsCheckbox.CheckedChanged += new System.EventHandler(this._loadSynonymsCheckbox_CheckedChanged);
            // 
            // loadLinkedServersCheckbox
            // 
            this.loadLinkedServersCheckbox.AutoSize = true;
            this.loadLinkedServersCheckbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loadLinkedServersCheckbox.Location = new System.Drawing.Point(3, 3);
            this.loadLinkedServersCheckbox.Name = "loadLinkedServersCheckbox";
            this.loadLinkedServersCheckbox.Size = new System.Drawing.Size(210, 19);
            this.loadLinkedServersCheckbox.TabIndex = 3;
            this.loadLinkedServersCheckbox.Tag = "Engine.CacheLinkedServers";
            this.loadLinkedServersCheckbox.Text = "&Load suggestions for &linked servers";
            this.loadLinkedServersCheckbox.UseVisualStyleBackColor = true;
            // 
            // _loadLinkedServersHelpAnchor
            // 
            this._loadLinkedServersHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this._loadLinkedServersHelpAnchor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._loadLinkedServersHelpAnchor.FileName = "SPT_IH_EnableLinkedServerSupport";
            this._loadLinkedServersHelpAnchor.HelpFormSize = new System.Drawing.Size(0, 0);
            this._loadLinkedServersHelpAnchor.Location = new System.Drawing.Point(219, 3);
            this._loadLinkedServersHelpAnchor.MaximumSize = new System.Drawing.Size(19, 18);
            this._loadLinkedServersHelpAnchor.MinimumSize = new System.Drawing.Size(19, 18);
            this._loadLinkedServersHelpAnchor.Name = "_loadLinkedServersHelpAnchor";
            this._loadLinkedServersHelpAnchor.ResourceName = "SPT_IH_EnableLinkedServerSupport";
            this._loadLinkedServersHelpAnchor.Size = new System.Drawing.Size(19, 18);
            this._loadLinkedServersHelpAnchor.TabIndex = 4;
            // 
            // timeoutsLineDivider
            // 
            timeoutsLineDivider.Controls.Add(tableLayoutPanel1);
            timeoutsLineDivider.Dock = System.Windows.Forms.DockStyle.Top;
            timeoutsLineDivider.HelpFileName = null;
            timeoutsLineDivider.LineColor = System.Drawing.SystemColors.ControlDark;
            timeoutsLineDivider.LineText = "Time-outs";
            timeoutsLineDivider.Location = new System.Drawing.Point(0, 103);
            timeoutsLineDivider.Name = "timeoutsLineDivider";
            timeoutsLineDivider.Padding = new System.Windows.Forms.Padding(14, 6, 0, 6);
            timeoutsLineDivider.PostImage = null;
            timeoutsLineDivider.Size = new System.Drawing.Size(825, 103);
            timeoutsLineDivider.TabIndex = 5;
            timeoutsLineDivider.TabStop = false;
            timeoutsLineDivider.Text = "Time-outs";
            timeoutsLineDivider.TextColor = System.Drawing.Color.Black;
            timeoutsLineDivider.Vertical = false;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 82F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(connectionTimeoutLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(commandTimeoutLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(label4, 2, 0);
            tableLayoutPanel1.Controls.Add(label5, 2, 1);
            tableLayoutPanel1.Controls.Add(this.connectionTimeoutUpDown, 1, 0);
            tableLayoutPanel1.Controls.Add(this.commandTimeoutUpDown, 1, 1);
            tableLayoutPanel1.Location = new System.Drawing.Point(14, 21);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(266, 58);
            tableLayoutPanel1.TabIndex = 5;
            // 
            // connectionTimeoutLabel
            // 
            connectionTimeoutLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            connectionTimeoutLabel.AutoSize = true;
            connectionTimeoutLabel.Location = new System.Drawing.Point(3, 8);
            connectionTimeoutLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            connectionTimeoutLabel.Name = "connectionTimeoutLabel";
            connectionTimeoutLabel.Size = new System.Drawing.Size(122, 15);
            connectionTimeoutLabel.TabIndex = 0;
            connectionTimeoutLabel.Text = "Connection time-out:";
            // 
            // commandTimeoutLabel
            // 
            commandTimeoutLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            commandTimeoutLabel.AutoSize = true;
            commandTimeoutLabel.Location = new System.Drawing.Point(14, 36);
            commandTimeoutLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            commandTimeoutLabel.Name = "commandTimeoutLabel";
            commandTimeoutLabel.Size = new System.Drawing.Size(111, 15);
            commandTimeoutLabel.TabIndex = 1;
            commandTimeoutLabel.Text = "Execution time-out:";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(213, 8);
            label4.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(50, 15);
            label4.TabIndex = 4;
            label4.Text = "seconds";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(213, 37);
            label5.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(50, 15);
            label5.TabIndex = 5;
            label5.Text = "seconds";
            // 
            // connectionTimeoutUpDown
            // 
            this.connectionTimeoutUpDown.Location = new System.Drawing.Point(131, 3);
            this.connectionTimeoutUpDown.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.connectionTimeoutUpDown.Name = "connectionTimeoutUpDown";
            this.connectionTimeoutUpDown.Size = new System.Drawing.Size(75, 23);
            this.connectionTimeoutUpDown.TabIndex = 6;
            this.connectionTimeoutUpDown.Tag = "Engine.ConnectionTimeout";
            // 
            // commandTimeoutUpDown
            // 
            this.commandTimeoutUpDown.Location = new System.Drawing.Point(131, 32);
            this.commandTimeoutUpDown.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.commandTimeoutUpDown.Name = "commandTimeoutUpDown";
            this.commandTimeoutUpDown.Size = new System.Drawing.Size(75, 23);
            this.commandTimeoutUpDown.TabIndex = 7;
            this.commandTimeoutUpDown.Tag = "Engine.CommandTimeout";
            // 
            // databasesLineDivider
            // 
            databasesLineDivider.Dock = System.Windows.Forms.DockStyle.Top;
            databasesLineDivider.HelpFileName = null;
            databasesLineDivider.LineColor = System.Drawing.SystemColors.ControlDark;
            databasesLineDivider.LineText = "Databases";
            databasesLineDivider.Location = new System.Drawing.Point(0, 206);
            databasesLineDivider.Name = "databasesLineDivider";
            databasesLineDivider.Padding = new System.Windows.Forms.Padding(14, 6, 0, 6);
            databasesLineDivider.PostImage = null;
            databasesLineDivider.Size = new System.Drawing.Size(825, 23);
            databasesLineDivider.TabIndex = 6;
            databasesLineDivider.TabStop = false;
            databasesLineDivider.Text = "Databases";
            databasesLineDivider.TextColor = System.Drawing.Color.Black;
            databasesLineDivider.Vertical = false;
            // 
            // suggestionsToLoadComboBox
            // 
            this.suggestionsToLoadComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.suggestionsToLoadComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.suggestionsToLoadComboBox.FormattingEnabled = true;
            this.suggestionsToLoadComboBox.IntegralHeight = false;
            this.suggestionsToLoadComboBox.Location = new System.Drawing.Point(3, 256);
            this.suggestionsToLoadComboBox.Name = "suggestionsToLoadComboBox";
            this.suggestionsToLoadComboBox.SelectedBehaviour = ZalriLio.SqlPrompt.Metadata.Options.ServerFilterType.NoFilter;
            this.suggestionsToLoadComboBox.Size = new System.Drawing.Size(347, 23);
            this.suggestionsToLoadComboBox.TabIndex = 1;
            this.suggestionsToLoadComboBox.Tag = "Engine.FilterServers";
            this.suggestionsToLoadComboBox.SelectedIndexChanged += new System.EventHandler(this.SuggestionsToLoadComboBoxOnSelectedIndexChanged);
            // 
            // includedDataGridView
            // 
            this.includedDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.includedDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.includedDataGridView.BackgroundColor = System.Drawing.SystemColors.Control;
            this.includedDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.includedDataGridView.Location = new System.Drawing.Point(3, 287);
            this.includedDataGridView.Name = "includedDataGridView";
            this.includedDataGridView.Size = new System.Drawing.Size(699, 173);
            this.includedDataGridView.TabIndex = 2;
            this.includedDataGridView.Tag = "Engine.IncludedServersAndDatabases";
            this.includedDataGridView.Visible = false;
            // 
            // excludedDataGridView
            // 
            this.excludedDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.excludedDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.excludedDataGridView.BackgroundColor = System.Drawing.SystemColors.Control;
            this.excludedDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.excludedDataGridView.Location = new System.Drawing.Point(3, 287);
            this.excludedDataGridView.Name = "excludedDataGridView";
            this.excludedDataGridView.Size = new System.Drawing.Size(699, 173);
            this.excludedDataGridView.TabIndex = 2;
            this.excludedDataGridView.Tag = "Engine.ExcludedServersAndDatabases";
            this.excludedDataGridView.Visible = false;
            // 
            // wildcardsLabel
            // 
            this.wildcardsLabel.AutoSize = true;
            this.wildcardsLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.wildcardsLabel.Location = new System.Drawing.Point(0, 465);
            this.wildcardsLabel.Name = "wildcardsLabel";
            this.wildcardsLabel.Size = new System.Drawing.Size(170, 15);
            this.wildcardsLabel.TabIndex = 3;
            this.wildcardsLabel.Text = "You can use wildcards (* and ?)";
            this.wildcardsLabel.Visible = false;
            // 
            // ConnectionPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoSize = true;
            this.Controls.Add(databasesLineDivider);
            this.Controls.Add(timeoutsLineDivider);
            this.Controls.Add(this.wildcardsLabel);
            this.Controls.Add(this.includedDataGridView);
            this.Controls.Add(this.excludedDataGridView);
            this.Controls.Add(this.suggestionsToLoadComboBox);
            this.Controls.Add(specifyDatabasesLabel);
            this.Controls.Add(linkedServersLineDivider);
            this.Name = "ConnectionPage";
            this.Size = new System.Drawing.Size(825, 674);
            linkedServersLineDivider.ResumeLayout(false);
            linkedServersLineDivider.PerformLayout();
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            timeoutsLineDivider.ResumeLayout(false);
            timeoutsLineDivider.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.connectionTimeoutUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commandTimeoutUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.includedDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.excludedDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView includedDataGridView;
        private System.Windows.Forms.DataGridView excludedDataGridView;
        private System.Windows.Forms.Label wildcardsLabel;
        private ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp.InteractiveHelpAnchor _loadLinkedServersHelpAnchor;
        private System.Windows.Forms.CheckBox loadLinkedServersCheckbox;
        private Options.Controls.ServerFilterComboBox suggestionsToLoadComboBox;
        private System.Windows.Forms.CheckBox loadSynonymsCheckbox;
        private ZalriLio.SQLPrompt.CommonUI.Controls.NumericUpDownWithDpiScaling connectionTimeoutUpDown;
        private ZalriLio.SQLPrompt.CommonUI.Controls.NumericUpDownWithDpiScaling commandTimeoutUpDown;
        private System.Windows.Forms.CheckBox loadReferencedSynonymDatabasesCheckBox;
    }
}
