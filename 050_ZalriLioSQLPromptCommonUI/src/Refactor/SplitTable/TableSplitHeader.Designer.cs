namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    sealed partial class TableSplitHeader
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
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblStep1 = new System.Windows.Forms.Label();
            this.lblStep2 = new System.Windows.Forms.Label();
            this.lblStep3 = new System.Windows.Forms.Label();
            this.pbStep1 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pHorizontalLine = new System.Windows.Forms.Panel();
            this.pbStep2 = new System.Windows.Forms.PictureBox();
            this.pbStep3 = new System.Windows.Forms.PictureBox();
            this.pbStep4 = new System.Windows.Forms.PictureBox();
            this.lblStep4 = new System.Windows.Forms.Label();
            this.pbStep5 = new System.Windows.Forms.PictureBox();
            this.lblStep5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbStep1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbStep2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbStep3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbStep4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbStep5)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(7, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(107, 13);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "To split the table:";
            // 
            // lblStep1
            // 
            this.lblStep1.AutoSize = true;
            this.lblStep1.Location = new System.Drawing.Point(33, 30);
            this.lblStep1.Name = "lblStep1";
            this.lblStep1.Size = new System.Drawing.Size(226, 13);
            this.lblStep1.TabIndex = 1;
            this.lblStep1.Text = "1. Specify a name for the new secondary table";
            // 
            // lblStep2
            // 
            this.lblStep2.AutoSize = true;
            this.lblStep2.Location = new System.Drawing.Point(33, 46);
            this.lblStep2.Name = "lblStep2";
            this.lblStep2.Size = new System.Drawing.Size(92, 13);
            this.lblStep2.TabIndex = 2;
            this.lblStep2.Text = "2. Assign columns";
            // 
            // lblStep3
            // 
            this.lblStep3.AutoSize = true;
            this.lblStep3.Location = new System.Drawing.Point(33, 62);
            this.lblStep3.Name = "lblStep3";
            this.lblStep3.Size = new System.Drawing.Size(161, 13);
            this.lblStep3.TabIndex = 3;
            this.lblStep3.Text = "3. Create foreign key relationship";
            // 
            // pbStep1
            // 
            this.pbStep1.Location = new System.Drawing.Point(19, 33);
            this.pbStep1.Name = "pbStep1";
            this.pbStep1.Size = new System.Drawing.Size(8, 8);
            this.pbStep1.TabIndex = 4;
            this.pbStep1.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ZalriLio.SQLPrompt.CommonUI.Resources.Images.ZalrilioLogo;
            this.pictureBox1.Location = new System.Drawing.Point(30, 15);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(132, 42);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(453, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(165, 107);
            this.panel1.TabIndex = 6;
            // 
            // pHorizontalLine
            // 
            this.pHorizontalLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pHorizontalLine.Location = new System.Drawing.Point(2, 109);
            this.pHorizontalLine.Margin = new System.Windows.Forms.Padding(0);
            this.pHorizontalLine.MaximumSize = new System.Drawing.Size(0, 1);
            this.pHorizontalLine.MinimumSize = new System.Drawing.Size(0, 1);
            this.pHorizontalLine.Name = "pHorizontalLine";
            this.pHorizontalLine.Size = new System.Drawing.Size(616, 1);
            this.pHorizontalLine.TabIndex = 7;
            this.pHorizontalLine.Paint += new System.Windows.Forms.PaintEventHandler(this.pHorizontalLine_Paint);
            // 
            // pbStep2
            // 
            this.pbStep2.Location = new System.Drawing.Point(19, 49);
            this.pbStep2.Name = "pbStep2";
            this.pbStep2.Size = new System.Drawing.Size(8, 8);
            this.pbStep2.TabIndex = 8;
            this.pbStep2.TabStop = false;
            // 
            // pbStep3
            // 
            this.pbStep3.Location = new System.Drawing.Point(19, 65);
            this.pbStep3.Name = "pbStep3";
            this.pbStep3.Size = new System.Drawing.Size(8, 8);
            this.pbStep3.TabIndex = 9;
            this.pbStep3.TabStop = false;
            // 
            // pbStep4
            // 
            this.pbStep4.Location = new System.Drawing.Point(19, 80);
            this.pbStep4.Name = "pbStep4";
            this.pbStep4.Size = new System.Drawing.Size(8, 8);
            this.pbStep4.TabIndex = 11;
            this.pbStep4.TabStop = false;
            // 
            // lblStep4
            // 
            this.lblStep4.AutoSize = true;
            this.lblStep4.Location = new System.Drawing.Point(33, 77);
            this.lblStep4.Name = "lblStep4";
            this.lblStep4.Size = new System.Drawing.Size(171, 13);
            this.lblStep4.TabIndex = 10;
            this.lblStep4.Text = "4. Review the summary information";
            // 
            // pbStep5
            // 
            this.pbStep5.Location = new System.Drawing.Point(19, 95);
            this.pbStep5.Name = "pbStep5";
            this.pbStep5.Size = new System.Drawing.Size(8, 8);
            this.pbStep5.TabIndex = 13;
            this.pbStep5.TabStop = false;
            // 
            // lblStep5
            // 
            this.lblStep5.AutoSize = true;
            this.lblStep5.Location = new System.Drawing.Point(33, 92);
            this.lblStep5.Name = "lblStep5";
            this.lblStep5.Size = new System.Drawing.Size(207, 13);
            this.lblStep5.TabIndex = 12;
            this.lblStep5.Text = "5. View the split table script in a new query";
            // 
            // TableSplitHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbStep5);
            this.Controls.Add(this.lblStep5);
            this.Controls.Add(this.pbStep4);
            this.Controls.Add(this.lblStep4);
            this.Controls.Add(this.pbStep3);
            this.Controls.Add(this.pbStep2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pbStep1);
            this.Controls.Add(this.lblStep3);
            this.Controls.Add(this.lblStep2);
            this.Controls.Add(this.lblStep1);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pHorizontalLine);
            this.MaximumSize = new System.Drawing.Size(800, 112);
            this.MinimumSize = new System.Drawing.Size(500, 112);
            this.Name = "TableSplitHeader";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(620, 112);
            ((System.ComponentModel.ISupportInitialize)(this.pbStep1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbStep2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbStep3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbStep4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbStep5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblStep1;
        private System.Windows.Forms.Label lblStep2;
        private System.Windows.Forms.Label lblStep3;
        private System.Windows.Forms.PictureBox pbStep1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pHorizontalLine;
        private System.Windows.Forms.PictureBox pbStep2;
        private System.Windows.Forms.PictureBox pbStep3;
        private System.Windows.Forms.PictureBox pbStep4;
        private System.Windows.Forms.Label lblStep4;
        private System.Windows.Forms.PictureBox pbStep5;
        private System.Windows.Forms.Label lblStep5;
    }
}
