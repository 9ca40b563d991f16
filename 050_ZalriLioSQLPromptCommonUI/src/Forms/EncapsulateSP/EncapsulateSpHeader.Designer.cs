namespace ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP
{
	internal partial class EncapsulateSpHeader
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
			((System.ComponentModel.ISupportInitialize)(this.pbStep1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbStep2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbStep3)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(7, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(304, 13);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "To encapsulate the SQL as a new stored procedure:";
			// 
			// lblStep1
			// 
			this.lblStep1.AutoSize = true;
			this.lblStep1.Location = new System.Drawing.Point(33, 30);
			this.lblStep1.Name = "lblStep1";
			this.lblStep1.Size = new System.Drawing.Size(231, 13);
			this.lblStep1.TabIndex = 1;
			this.lblStep1.Text = "1. Specify a name for the new stored procedure";
			// 
			// lblStep2
			// 
			this.lblStep2.AutoSize = true;
			this.lblStep2.Location = new System.Drawing.Point(33, 46);
			this.lblStep2.Name = "lblStep2";
			this.lblStep2.Size = new System.Drawing.Size(223, 13);
			this.lblStep2.TabIndex = 2;
			this.lblStep2.Text = "2. Choose whether to replace the source SQL";
			// 
			// lblStep3
			// 
			this.lblStep3.AutoSize = true;
			this.lblStep3.Location = new System.Drawing.Point(33, 62);
			this.lblStep3.Name = "lblStep3";
			this.lblStep3.Size = new System.Drawing.Size(266, 13);
			this.lblStep3.TabIndex = 3;
			this.lblStep3.Text = "3. View the new stored procedure script in a new query";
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
			this.panel1.Size = new System.Drawing.Size(165, 80);
			this.panel1.TabIndex = 6;
			// 
			// pHorizontalLine
			// 
			this.pHorizontalLine.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pHorizontalLine.Location = new System.Drawing.Point(2, 82);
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
			// EncapsulateSpHeader
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.pbStep3);
			this.Controls.Add(this.pbStep2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pbStep1);
			this.Controls.Add(this.lblStep3);
			this.Controls.Add(this.lblStep2);
			this.Controls.Add(this.lblStep1);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.pHorizontalLine);
			this.MaximumSize = new System.Drawing.Size(800, 85);
			this.MinimumSize = new System.Drawing.Size(500, 85);
			this.Name = "EncapsulateSpHeader";
			this.Padding = new System.Windows.Forms.Padding(2);
			this.Size = new System.Drawing.Size(620, 85);
			((System.ComponentModel.ISupportInitialize)(this.pbStep1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbStep2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbStep3)).EndInit();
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
	}
}
