namespace ZalriLio.SQLDataGenerator.Generators.CLR
{
    partial class HierarchyIDGeneratorUI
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
            this.m_MinDepthLabel = new System.Windows.Forms.Label();
            this.m_MaxDepthLabel = new System.Windows.Forms.Label();
            this.m_Rangelbl = new System.Windows.Forms.Label();
            this.m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_MinRange = new System.Windows.Forms.NumericUpDown();
            this.m_MinRangeLabel = new System.Windows.Forms.Label();
            this.m_MaxRangeLabel = new System.Windows.Forms.Label();
            this.m_MaxDepth = new System.Windows.Forms.NumericUpDown();
            this.m_MinDepth = new System.Windows.Forms.NumericUpDown();
            this.m_MaxRange = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_MinRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxDepth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MinDepth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxRange)).BeginInit();
            this.SuspendLayout();
            // 
            // m_MinDepthLabel
            // 
            this.m_MinDepthLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.m_MinDepthLabel.AutoSize = true;
            this.m_MinDepthLabel.Location = new System.Drawing.Point(10, 42);
            this.m_MinDepthLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_MinDepthLabel.Name = "m_MinDepthLabel";
            this.m_MinDepthLabel.Size = new System.Drawing.Size(27, 13);
            this.m_MinDepthLabel.TabIndex = 0;
            this.m_MinDepthLabel.Text = "Min:";
            // 
            // m_MaxDepthLabel
            // 
            this.m_MaxDepthLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.m_MaxDepthLabel.AutoSize = true;
            this.m_MaxDepthLabel.Location = new System.Drawing.Point(136, 42);
            this.m_MaxDepthLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_MaxDepthLabel.Name = "m_MaxDepthLabel";
            this.m_MaxDepthLabel.Size = new System.Drawing.Size(31, 13);
            this.m_MaxDepthLabel.TabIndex = 1;
            this.m_MaxDepthLabel.Text = "Max:";
            // 
            // m_Rangelbl
            // 
            this.m_Rangelbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_Rangelbl.AutoSize = true;
            this.m_TableLayoutPanel.SetColumnSpan(this.m_Rangelbl, 6);
            this.m_Rangelbl.Location = new System.Drawing.Point(3, 76);
            this.m_Rangelbl.Name = "m_Rangelbl";
            this.m_Rangelbl.Size = new System.Drawing.Size(72, 13);
            this.m_Rangelbl.TabIndex = 2;
            this.m_Rangelbl.Text = "Range values";
            // 
            // m_TableLayoutPanel
            // 
            this.m_TableLayoutPanel.ColumnCount = 6;
            this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_TableLayoutPanel.Controls.Add(this.m_MinRange, 2, 5);
            this.m_TableLayoutPanel.Controls.Add(this.m_MinRangeLabel, 1, 5);
            this.m_TableLayoutPanel.Controls.Add(this.m_MaxRangeLabel, 4, 5);
            this.m_TableLayoutPanel.Controls.Add(this.m_MaxDepthLabel, 4, 2);
            this.m_TableLayoutPanel.Controls.Add(this.m_MaxDepth, 5, 2);
            this.m_TableLayoutPanel.Controls.Add(this.m_MinDepth, 2, 2);
            this.m_TableLayoutPanel.Controls.Add(this.m_MinDepthLabel, 1, 2);
            this.m_TableLayoutPanel.Controls.Add(this.m_MaxRange, 5, 5);
            this.m_TableLayoutPanel.Controls.Add(this.m_Rangelbl, 0, 3);
            this.m_TableLayoutPanel.Controls.Add(this.label1, 0, 0);
            this.m_TableLayoutPanel.Location = new System.Drawing.Point(0, -15);
            this.m_TableLayoutPanel.Name = "m_TableLayoutPanel";
            this.m_TableLayoutPanel.RowCount = 6;
            this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel.Size = new System.Drawing.Size(256, 121);
            this.m_TableLayoutPanel.TabIndex = 3;
            // 
            // m_MinRange
            // 
            this.m_MinRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_MinRange.Location = new System.Drawing.Point(40, 97);
            this.m_MinRange.Maximum = new decimal(new int[] {
            2147483646,
            0,
            0,
            0});
            this.m_MinRange.Name = "m_MinRange";
            this.m_MinRange.Size = new System.Drawing.Size(83, 21);
            this.m_MinRange.TabIndex = 4;
            this.m_MinRange.ValueChanged += new System.EventHandler(this.m_MinRange_ValueChanged);
            // 
            // m_MinRangeLabel
            // 
            this.m_MinRangeLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.m_MinRangeLabel.AutoSize = true;
            this.m_MinRangeLabel.Location = new System.Drawing.Point(10, 101);
            this.m_MinRangeLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_MinRangeLabel.Name = "m_MinRangeLabel";
            this.m_MinRangeLabel.Size = new System.Drawing.Size(27, 13);
            this.m_MinRangeLabel.TabIndex = 5;
            this.m_MinRangeLabel.Text = "Min:";
            // 
            // m_MaxRangeLabel
            // 
            this.m_MaxRangeLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.m_MaxRangeLabel.AutoSize = true;
            this.m_MaxRangeLabel.Location = new System.Drawing.Point(136, 101);
            this.m_MaxRangeLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_MaxRangeLabel.Name = "m_MaxRangeLabel";
            this.m_MaxRangeLabel.Size = new System.Drawing.Size(31, 13);
            this.m_MaxRangeLabel.TabIndex = 6;
            this.m_MaxRangeLabel.Text = "Max:";
            // 
            // m_MaxDepth
            // 
            this.m_MaxDepth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_MaxDepth.Location = new System.Drawing.Point(170, 38);
            this.m_MaxDepth.Name = "m_MaxDepth";
            this.m_MaxDepth.Size = new System.Drawing.Size(83, 21);
            this.m_MaxDepth.TabIndex = 4;
            this.m_MaxDepth.ValueChanged += new System.EventHandler(this.m_MaxDepth_ValueChanged);
            // 
            // m_MinDepth
            // 
            this.m_MinDepth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_MinDepth.Location = new System.Drawing.Point(40, 38);
            this.m_MinDepth.Name = "m_MinDepth";
            this.m_MinDepth.Size = new System.Drawing.Size(83, 21);
            this.m_MinDepth.TabIndex = 4;
            this.m_MinDepth.ValueChanged += new System.EventHandler(this.m_MinDepth_ValueChanged);
            // 
            // m_MaxRange
            // 
            this.m_MaxRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_MaxRange.Location = new System.Drawing.Point(170, 97);
            this.m_MaxRange.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.m_MaxRange.Name = "m_MaxRange";
            this.m_MaxRange.Size = new System.Drawing.Size(83, 21);
            this.m_MaxRange.TabIndex = 8;
            this.m_MaxRange.Value = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.m_MaxRange.ValueChanged += new System.EventHandler(this.m_MaxRange_ValueChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.m_TableLayoutPanel.SetColumnSpan(this.label1, 6);
            this.label1.Location = new System.Drawing.Point(3, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(193, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Number hierarchical levels (tree depth)";
            // 
            // HierarchyIDGeneratorUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "HierarchyIDGeneratorUI";
            this.Size = new System.Drawing.Size(362, 190);
            this.m_TableLayoutPanel.ResumeLayout(false);
            this.m_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_MinRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxDepth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MinDepth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxRange)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label m_MinDepthLabel;
        private System.Windows.Forms.Label m_MaxDepthLabel;
        private System.Windows.Forms.Label m_Rangelbl;
        private System.Windows.Forms.TableLayoutPanel m_TableLayoutPanel;
        private System.Windows.Forms.NumericUpDown m_MinRange;
        private System.Windows.Forms.NumericUpDown m_MaxDepth;
        private System.Windows.Forms.NumericUpDown m_MinDepth;
        private System.Windows.Forms.Label m_MinRangeLabel;
        private System.Windows.Forms.Label m_MaxRangeLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_MaxRange;
    }
}
