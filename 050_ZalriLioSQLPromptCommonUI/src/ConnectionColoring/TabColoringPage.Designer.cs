namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring
{
	partial class TabColoringPage
	{
		private System.Windows.Forms.Button _editEnvironmentsButton;
		private System.Windows.Forms.Integration.ElementHost elementHost1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.Label wildcardsLabel;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this._editEnvironmentsButton = new System.Windows.Forms.Button();
			this.wildcardsLabel = new System.Windows.Forms.Label();
			this.tableLayoutPanel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// elementHost1
			// 
			this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
								| System.Windows.Forms.AnchorStyles.Left)
								| System.Windows.Forms.AnchorStyles.Right)));
			this.elementHost1.Location = new System.Drawing.Point(0, 0);
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Size = new System.Drawing.Size(635, 307);
			this.elementHost1.TabIndex = 0;
			this.elementHost1.Text = "elementHost1";
			this.elementHost1.Child = null;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 5);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.Size = new System.Drawing.Size(343, 19);
			this.tableLayoutPanel2.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 3);
			this.label1.Margin = new System.Windows.Forms.Padding(3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(321, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Color query tabs connected to the following servers and databases";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
								| System.Windows.Forms.AnchorStyles.Left)
								| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.elementHost1);
			this.panel1.Location = new System.Drawing.Point(6, 36);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(637, 309);
			this.panel1.TabIndex = 2;
			// 
			// _editEnvironmentsButton
			// 
			this._editEnvironmentsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._editEnvironmentsButton.Location = new System.Drawing.Point(531, 351);
			this._editEnvironmentsButton.Name = "_editEnvironmentsButton";
			this._editEnvironmentsButton.Size = new System.Drawing.Size(113, 23);
			this._editEnvironmentsButton.TabIndex = 3;
			this._editEnvironmentsButton.Text = "&Edit environments";
			this._editEnvironmentsButton.UseVisualStyleBackColor = true;
			// 
			// wildcardsLabel
			// 
			this.wildcardsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.wildcardsLabel.AutoSize = true;
			this.wildcardsLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.wildcardsLabel.Location = new System.Drawing.Point(4, 351);
			this.wildcardsLabel.Name = "wildcardsLabel";
			this.wildcardsLabel.Size = new System.Drawing.Size(142, 13);
			this.wildcardsLabel.TabIndex = 4;
			this.wildcardsLabel.Text = "You can use wildcards (eg *)";
			// 
			// TabColoringPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.wildcardsLabel);
			this.Controls.Add(this._editEnvironmentsButton);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.tableLayoutPanel2);
			this.Name = "TabColoringPage";
			this.Size = new System.Drawing.Size(646, 481);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
