namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    sealed partial class TableSplitForeignKeySelector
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblForeignKeyLocation = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.lblRightTableName = new System.Windows.Forms.Label();
            this.lblLeftTableName = new System.Windows.Forms.Label();
            this.pbDirectionArrow = new System.Windows.Forms.PictureBox();
            this.rbForeignKeyDirection2 = new System.Windows.Forms.RadioButton();
            this.rbForeignKeyDirection1 = new System.Windows.Forms.RadioButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDirectionArrow)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel1.Controls.Add(this.lblForeignKeyLocation);
            this.panel1.Controls.Add(this.richTextBox1);
            this.panel1.Controls.Add(this.lblRightTableName);
            this.panel1.Controls.Add(this.lblLeftTableName);
            this.panel1.Controls.Add(this.pbDirectionArrow);
            this.panel1.Controls.Add(this.rbForeignKeyDirection2);
            this.panel1.Controls.Add(this.rbForeignKeyDirection1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(539, 193);
            this.panel1.TabIndex = 5;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // lblForeignKeyLocation
            // 
            this.lblForeignKeyLocation.AutoSize = true;
            this.lblForeignKeyLocation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblForeignKeyLocation.Location = new System.Drawing.Point(4, 12);
            this.lblForeignKeyLocation.Name = "lblForeignKeyLocation";
            this.lblForeignKeyLocation.Size = new System.Drawing.Size(132, 13);
            this.lblForeignKeyLocation.TabIndex = 13;
            this.lblForeignKeyLocation.Text = "Create foreign key on:";
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.CausesValidation = false;
            this.richTextBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.richTextBox1.DetectUrls = false;
            this.richTextBox1.Location = new System.Drawing.Point(7, 138);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextBox1.Size = new System.Drawing.Size(522, 40);
            this.richTextBox1.TabIndex = 12;
            this.richTextBox1.TabStop = false;
            this.richTextBox1.Text = "";
            // 
            // lblRightTableName
            // 
            this.lblRightTableName.AccessibleName = "secondary table name";
            this.lblRightTableName.AutoEllipsis = true;
            this.lblRightTableName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRightTableName.Location = new System.Drawing.Point(308, 82);
            this.lblRightTableName.Name = "lblRightTableName";
            this.lblRightTableName.Size = new System.Drawing.Size(225, 42);
            this.lblRightTableName.TabIndex = 9;
            this.lblRightTableName.Text = "label2";
            this.lblRightTableName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLeftTableName
            // 
            this.lblLeftTableName.AccessibleName = "primary table name";
            this.lblLeftTableName.AutoEllipsis = true;
            this.lblLeftTableName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLeftTableName.Location = new System.Drawing.Point(7, 82);
            this.lblLeftTableName.Name = "lblLeftTableName";
            this.lblLeftTableName.Size = new System.Drawing.Size(225, 42);
            this.lblLeftTableName.TabIndex = 8;
            this.lblLeftTableName.Text = "label1";
            this.lblLeftTableName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pbDirectionArrow
            // 
            this.pbDirectionArrow.AccessibleName = "relationship direction";
            this.pbDirectionArrow.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbDirectionArrow.Location = new System.Drawing.Point(238, 71);
            this.pbDirectionArrow.MaximumSize = new System.Drawing.Size(64, 64);
            this.pbDirectionArrow.MinimumSize = new System.Drawing.Size(64, 64);
            this.pbDirectionArrow.Name = "pbDirectionArrow";
            this.pbDirectionArrow.Size = new System.Drawing.Size(64, 64);
            this.pbDirectionArrow.TabIndex = 7;
            this.pbDirectionArrow.TabStop = false;
            this.pbDirectionArrow.Click += new System.EventHandler(this.pbDirectionArrow_Click);
            // 
            // rbForeignKeyDirection2
            // 
            this.rbForeignKeyDirection2.AccessibleName = "Set foreign key on secondary table";
            this.rbForeignKeyDirection2.Location = new System.Drawing.Point(17, 60);
            this.rbForeignKeyDirection2.Name = "rbForeignKeyDirection2";
            this.rbForeignKeyDirection2.Size = new System.Drawing.Size(202, 22);
            this.rbForeignKeyDirection2.TabIndex = 6;
            this.rbForeignKeyDirection2.Text = "Secondary table";
            this.rbForeignKeyDirection2.UseVisualStyleBackColor = true;
            this.rbForeignKeyDirection2.CheckedChanged += new System.EventHandler(this.rbForeignKeyDirection2_CheckedChanged);
            // 
            // rbForeignKeyDirection1
            // 
            this.rbForeignKeyDirection1.AccessibleName = "Set foreign key on primary table";
            this.rbForeignKeyDirection1.Checked = true;
            this.rbForeignKeyDirection1.Location = new System.Drawing.Point(17, 32);
            this.rbForeignKeyDirection1.Name = "rbForeignKeyDirection1";
            this.rbForeignKeyDirection1.Size = new System.Drawing.Size(202, 22);
            this.rbForeignKeyDirection1.TabIndex = 5;
            this.rbForeignKeyDirection1.TabStop = true;
            this.rbForeignKeyDirection1.Text = "Primary table";
            this.rbForeignKeyDirection1.UseVisualStyleBackColor = true;
            this.rbForeignKeyDirection1.CheckedChanged += new System.EventHandler(this.rbForeignKeyDirection1_CheckedChanged);
            // 
            // TableSplitForeignKeySelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "TableSplitForeignKeySelector";
            this.Size = new System.Drawing.Size(539, 193);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDirectionArrow)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblForeignKeyLocation;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label lblRightTableName;
        private System.Windows.Forms.Label lblLeftTableName;
        private System.Windows.Forms.PictureBox pbDirectionArrow;
        private System.Windows.Forms.RadioButton rbForeignKeyDirection2;
        private System.Windows.Forms.RadioButton rbForeignKeyDirection1;
    }
}
