namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    partial class ColumnBasic
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnBasic));
            this.m_Seed = new System.Windows.Forms.NumericUpDown();
            this.m_SeedLabel = new System.Windows.Forms.Label();
            this.m_Unique = new System.Windows.Forms.CheckBox();
            this.m_PercentNull = new System.Windows.Forms.NumericUpDown();
            this.m_NullsTitle = new System.Windows.Forms.Label();
            this.m_AllowNulls = new System.Windows.Forms.CheckBox();
            this.m_MinLabel = new System.Windows.Forms.Label();
            this.m_MaxLabel = new System.Windows.Forms.Label();
            this.m_MaxValue = new System.Windows.Forms.NumericUpDown();
            this.m_MinValue = new System.Windows.Forms.NumericUpDown();
            this.m_MinMaxIH = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.m_Sequence = new System.Windows.Forms.RadioButton();
            this.m_Distribution = new System.Windows.Forms.RadioButton();
            this.m_SequenceValue = new System.Windows.Forms.NumericUpDown();
            this.UniqueWarningIcon = new System.Windows.Forms.PictureBox();
            this.m_IncrementText = new System.Windows.Forms.Label();
            this.interactiveHelpAnchor1 = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.m_DistributionGroup = new System.Windows.Forms.GroupBox();
            this.interactiveHelpAnchor2 = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.AllowNullsWarning = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_SequenceDecimal = new DecimalUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.m_Seed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PercentNull)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MinValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SequenceValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UniqueWarningIcon)).BeginInit();
            this.m_DistributionGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AllowNullsWarning)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Seed
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.m_Seed, 2);
            this.m_Seed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Seed.Location = new System.Drawing.Point(117, 0);
            this.m_Seed.Margin = new System.Windows.Forms.Padding(0);
            this.m_Seed.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.m_Seed.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this.m_Seed.Name = "m_Seed";
            this.m_Seed.Size = new System.Drawing.Size(80, 21);
            this.m_Seed.TabIndex = 1;
            this.m_Seed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_Seed.ValueChanged += new System.EventHandler(this.OnChangedSeed);
            // 
            // m_SeedLabel
            // 
            this.m_SeedLabel.AutoSize = true;
            this.m_SeedLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_SeedLabel.Location = new System.Drawing.Point(83, 3);
            this.m_SeedLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_SeedLabel.Name = "m_SeedLabel";
            this.m_SeedLabel.Size = new System.Drawing.Size(31, 21);
            this.m_SeedLabel.TabIndex = 0;
            this.m_SeedLabel.Text = "Seed";
            // 
            // m_Unique
            // 
            this.m_Unique.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tableLayoutPanel1.SetColumnSpan(this.m_Unique, 2);
            this.m_Unique.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Unique.Location = new System.Drawing.Point(3, 30);
            this.m_Unique.Name = "m_Unique";
            this.m_Unique.Size = new System.Drawing.Size(132, 21);
            this.m_Unique.TabIndex = 2;
            this.m_Unique.Text = "Set unique";
            this.m_Unique.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_Unique.UseVisualStyleBackColor = true;
            this.m_Unique.CheckedChanged += new System.EventHandler(this.OnChangedUnique);
            // 
            // m_PercentNull
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.m_PercentNull, 2);
            this.m_PercentNull.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PercentNull.Location = new System.Drawing.Point(120, 84);
            this.m_PercentNull.Name = "m_PercentNull";
            this.m_PercentNull.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_PercentNull.Size = new System.Drawing.Size(74, 21);
            this.m_PercentNull.TabIndex = 5;
            this.m_PercentNull.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_PercentNull.ValueChanged += new System.EventHandler(this.OnPercentageNullsChanged);
            // 
            // m_NullsTitle
            // 
            this.m_NullsTitle.AutoSize = true;
            this.m_NullsTitle.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_NullsTitle.Location = new System.Drawing.Point(77, 84);
            this.m_NullsTitle.Margin = new System.Windows.Forms.Padding(3);
            this.m_NullsTitle.Name = "m_NullsTitle";
            this.m_NullsTitle.Size = new System.Drawing.Size(37, 37);
            this.m_NullsTitle.TabIndex = 4;
            this.m_NullsTitle.Text = "% null";
            this.m_NullsTitle.Click += new System.EventHandler(this.m_NullsTitle_Click);
            // 
            // m_AllowNulls
            // 
            this.m_AllowNulls.AutoSize = true;
            this.m_AllowNulls.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tableLayoutPanel1.SetColumnSpan(this.m_AllowNulls, 2);
            this.m_AllowNulls.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_AllowNulls.Location = new System.Drawing.Point(31, 57);
            this.m_AllowNulls.Name = "m_AllowNulls";
            this.m_AllowNulls.Size = new System.Drawing.Size(104, 21);
            this.m_AllowNulls.TabIndex = 3;
            this.m_AllowNulls.Text = "Allow null values";
            this.m_AllowNulls.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_AllowNulls.UseVisualStyleBackColor = true;
            this.m_AllowNulls.CheckedChanged += new System.EventHandler(this.OnAllowNullsValue);
            // 
            // m_MinLabel
            // 
            this.m_MinLabel.AutoSize = true;
            this.m_MinLabel.Location = new System.Drawing.Point(3, 6);
            this.m_MinLabel.Name = "m_MinLabel";
            this.m_MinLabel.Size = new System.Drawing.Size(27, 13);
            this.m_MinLabel.TabIndex = 6;
            this.m_MinLabel.Text = "Min:";
            // 
            // m_MaxLabel
            // 
            this.m_MaxLabel.AutoSize = true;
            this.m_MaxLabel.Location = new System.Drawing.Point(3, 35);
            this.m_MaxLabel.Name = "m_MaxLabel";
            this.m_MaxLabel.Size = new System.Drawing.Size(31, 13);
            this.m_MaxLabel.TabIndex = 9;
            this.m_MaxLabel.Text = "Max:";
            // 
            // m_MaxValue
            // 
            this.m_MaxValue.Location = new System.Drawing.Point(36, 33);
            this.m_MaxValue.Name = "m_MaxValue";
            this.m_MaxValue.Size = new System.Drawing.Size(164, 21);
            this.m_MaxValue.TabIndex = 10;
            this.m_MaxValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_MaxValue.ThousandsSeparator = true;
            this.m_MaxValue.Visible = false;
            this.m_MaxValue.ValueChanged += new System.EventHandler(this.OnMinMaxChanged);
            // 
            // m_MinValue
            // 
            this.m_MinValue.Location = new System.Drawing.Point(37, 4);
            this.m_MinValue.Name = "m_MinValue";
            this.m_MinValue.Size = new System.Drawing.Size(164, 21);
            this.m_MinValue.TabIndex = 7;
            this.m_MinValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_MinValue.ThousandsSeparator = true;
            this.m_MinValue.ValueChanged += new System.EventHandler(this.OnMinMaxChanged);
            // 
            // m_MinMaxIH
            // 
            this.m_MinMaxIH.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_MinMaxIH.HelpSource = null;
            this.m_MinMaxIH.HelpText = null;
            this.m_MinMaxIH.Location = new System.Drawing.Point(206, 4);
            this.m_MinMaxIH.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_MinMaxIH.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_MinMaxIH.Name = "m_MinMaxIH";
            this.m_MinMaxIH.Size = new System.Drawing.Size(16, 16);
            this.m_MinMaxIH.TabIndex = 8;
            // 
            // m_Sequence
            // 
            this.m_Sequence.AutoSize = true;
            this.m_Sequence.Location = new System.Drawing.Point(12, 47);
            this.m_Sequence.Name = "m_Sequence";
            this.m_Sequence.Size = new System.Drawing.Size(75, 17);
            this.m_Sequence.TabIndex = 11;
            this.m_Sequence.TabStop = true;
            this.m_Sequence.Text = "Sequential";
            this.m_Sequence.UseVisualStyleBackColor = true;
            this.m_Sequence.CheckedChanged += new System.EventHandler(this.OnSelectedSequence);
            // 
            // m_Distribution
            // 
            this.m_Distribution.AutoSize = true;
            this.m_Distribution.Location = new System.Drawing.Point(12, 22);
            this.m_Distribution.Name = "m_Distribution";
            this.m_Distribution.Size = new System.Drawing.Size(64, 17);
            this.m_Distribution.TabIndex = 13;
            this.m_Distribution.TabStop = true;
            this.m_Distribution.Text = "Random";
            this.m_Distribution.UseVisualStyleBackColor = true;
            this.m_Distribution.CheckedChanged += new System.EventHandler(this.OnSelectedDistribution);
            // 
            // m_SequenceValue
            // 
            this.m_SequenceValue.Location = new System.Drawing.Point(150, 65);
            this.m_SequenceValue.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.m_SequenceValue.Name = "m_SequenceValue";
            this.m_SequenceValue.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_SequenceValue.Size = new System.Drawing.Size(75, 21);
            this.m_SequenceValue.TabIndex = 12;
            this.m_SequenceValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_SequenceValue.Visible = false;
            this.m_SequenceValue.ValueChanged += new System.EventHandler(this.OnChangedSequence);
            // 
            // UniqueWarningIcon
            // 
            this.UniqueWarningIcon.Image = global::ZalriLio.SQLDataGenerator.UI.Properties.Resources.warning16;
            this.UniqueWarningIcon.Location = new System.Drawing.Point(141, 30);
            this.UniqueWarningIcon.Name = "UniqueWarningIcon";
            this.UniqueWarningIcon.Size = new System.Drawing.Size(18, 15);
            this.UniqueWarningIcon.TabIndex = 0;
            this.UniqueWarningIcon.TabStop = false;
            this.toolTip1.SetToolTip(this.UniqueWarningIcon, "Column has unique constraint!");
            // 
            // m_IncrementText
            // 
            this.m_IncrementText.AutoSize = true;
            this.m_IncrementText.Location = new System.Drawing.Point(28, 69);
            this.m_IncrementText.Name = "m_IncrementText";
            this.m_IncrementText.Size = new System.Drawing.Size(97, 13);
            this.m_IncrementText.TabIndex = 21;
            this.m_IncrementText.Text = "Incremental value:";
            // 
            // interactiveHelpAnchor1
            // 
            this.interactiveHelpAnchor1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.interactiveHelpAnchor1.HelpSource = null;
            this.interactiveHelpAnchor1.HelpText = null;
            this.interactiveHelpAnchor1.Location = new System.Drawing.Point(75, 0);
            this.interactiveHelpAnchor1.MaximumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.MinimumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
            this.interactiveHelpAnchor1.Size = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.TabIndex = 22;
            // 
            // m_DistributionGroup
            // 
            this.m_DistributionGroup.Controls.Add(this.interactiveHelpAnchor1);
            this.m_DistributionGroup.Controls.Add(this.m_Distribution);
            this.m_DistributionGroup.Controls.Add(this.m_Sequence);
            this.m_DistributionGroup.Controls.Add(this.m_SequenceValue);
            this.m_DistributionGroup.Controls.Add(this.m_IncrementText);
            this.m_DistributionGroup.Controls.Add(this.m_SequenceDecimal);
            this.m_DistributionGroup.Location = new System.Drawing.Point(6, 75);
            this.m_DistributionGroup.Name = "m_DistributionGroup";
            this.m_DistributionGroup.Size = new System.Drawing.Size(273, 100);
            this.m_DistributionGroup.TabIndex = 23;
            this.m_DistributionGroup.TabStop = false;
            this.m_DistributionGroup.Text = "Distribution  ";
            this.m_DistributionGroup.Enter += new System.EventHandler(this.Distribution_Enter);
            // 
            // interactiveHelpAnchor2
            // 
            this.interactiveHelpAnchor2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.interactiveHelpAnchor2.HelpSource = null;
            this.interactiveHelpAnchor2.HelpText = null;
            this.interactiveHelpAnchor2.Location = new System.Drawing.Point(200, 3);
            this.interactiveHelpAnchor2.MaximumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor2.MinimumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor2.Name = "interactiveHelpAnchor2";
            this.interactiveHelpAnchor2.Size = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor2.TabIndex = 24;
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.OwnerDraw = true;
            // 
            // AllowNullsWarning
            // 
            this.AllowNullsWarning.Image = global::ZalriLio.SQLDataGenerator.UI.Properties.Resources.warning16;
            this.AllowNullsWarning.Location = new System.Drawing.Point(141, 57);
            this.AllowNullsWarning.Name = "AllowNullsWarning";
            this.AllowNullsWarning.Size = new System.Drawing.Size(18, 15);
            this.AllowNullsWarning.TabIndex = 27;
            this.AllowNullsWarning.TabStop = false;
            this.toolTip1.SetToolTip(this.AllowNullsWarning, "The \'Set unique\' option is selected, so only a single NULL value will be generated.");
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 117F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 59F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 9F));
            this.tableLayoutPanel1.Controls.Add(this.m_SeedLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.AllowNullsWarning, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.m_Seed, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_PercentNull, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.UniqueWarningIcon, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_NullsTitle, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.interactiveHelpAnchor2, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Unique, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_AllowNulls, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(222, 124);
            this.tableLayoutPanel1.TabIndex = 28;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 228F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 49F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(558, 232);
            this.tableLayoutPanel2.TabIndex = 29;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_MinLabel);
            this.panel1.Controls.Add(this.m_DistributionGroup);
            this.panel1.Controls.Add(this.m_MinValue);
            this.panel1.Controls.Add(this.m_MinMaxIH);
            this.panel1.Controls.Add(this.m_MaxLabel);
            this.panel1.Controls.Add(this.m_MaxValue);
            this.panel1.Location = new System.Drawing.Point(231, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(282, 206);
            this.panel1.TabIndex = 29;
            // 
            // m_SequenceDecimal
            // 
            this.m_SequenceDecimal.Location = new System.Drawing.Point(149, 65);
            this.m_SequenceDecimal.Margin = new System.Windows.Forms.Padding(4);
            this.m_SequenceDecimal.Name = "m_SequenceDecimal";
            this.m_SequenceDecimal.Precision = 0;
            this.m_SequenceDecimal.Scale = 0;
            this.m_SequenceDecimal.Size = new System.Drawing.Size(75, 21);
            this.m_SequenceDecimal.TabIndex = 27;
            this.m_SequenceDecimal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_SequenceDecimal.Value = ((System.Data.SqlTypes.SqlDecimal)(resources.GetObject("m_SequenceDecimal.Value")));
            this.m_SequenceDecimal.Visible = false;
            this.m_SequenceDecimal.ValueChanged += new System.EventHandler(this.OnChangedSequence);
            // 
            // ColumnBasic
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ColumnBasic";
            this.Size = new System.Drawing.Size(558, 232);
            ((System.ComponentModel.ISupportInitialize)(this.m_Seed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PercentNull)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MinValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SequenceValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UniqueWarningIcon)).EndInit();
            this.m_DistributionGroup.ResumeLayout(false);
            this.m_DistributionGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AllowNullsWarning)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.NumericUpDown m_Seed;
        private System.Windows.Forms.Label m_SeedLabel;
        private System.Windows.Forms.CheckBox m_Unique;
        private System.Windows.Forms.NumericUpDown m_PercentNull;
        private System.Windows.Forms.Label m_NullsTitle;
        private System.Windows.Forms.CheckBox m_AllowNulls;
        private System.Windows.Forms.Label m_MinLabel;
        private System.Windows.Forms.Label m_MaxLabel;
        private System.Windows.Forms.NumericUpDown m_MaxValue;
        private System.Windows.Forms.NumericUpDown m_MinValue;
        private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_MinMaxIH;
        private System.Windows.Forms.RadioButton m_Sequence;
        private System.Windows.Forms.RadioButton m_Distribution;
        private System.Windows.Forms.NumericUpDown m_SequenceValue;
        private System.Windows.Forms.PictureBox UniqueWarningIcon;
        private System.Windows.Forms.Label m_IncrementText;
        private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor interactiveHelpAnchor1;
        private System.Windows.Forms.GroupBox m_DistributionGroup;
        private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor interactiveHelpAnchor2;
        private System.Windows.Forms.ToolTip toolTip1;
        private DecimalUpDown m_SequenceDecimal;
        private System.Windows.Forms.PictureBox AllowNullsWarning;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panel1;
    }
}
