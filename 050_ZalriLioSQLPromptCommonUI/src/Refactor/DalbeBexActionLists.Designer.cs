namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
	partial class DalbeBexActionLists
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
			if (disposing && components != null)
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
			this.components = new System.ComponentModel.Container();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageActionPlan = new System.Windows.Forms.TabPage();
			this.pbBusyIconStep2 = new ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing.SpinnyWidget();
			this.lbActionPlan = new System.Windows.Forms.ListBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.tabPageWarnings = new System.Windows.Forms.TabPage();
			this.lbWarnings = new System.Windows.Forms.ListBox();
			this.panelWarnings = new System.Windows.Forms.Panel();
			this.label7 = new System.Windows.Forms.Label();
			this.tabPageDependents = new System.Windows.Forms.TabPage();
			this.lbReferencingObjects = new System.Windows.Forms.ListBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.toolTipWarnings = new System.Windows.Forms.ToolTip(this.components);
			this.tabControl1.SuspendLayout();
			this.tabPageActionPlan.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tabPageWarnings.SuspendLayout();
			this.panelWarnings.SuspendLayout();
			this.tabPageDependents.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.AccessibleDescription = "";
			this.tabControl1.AccessibleName = "";
			this.tabControl1.Controls.Add(this.tabPageActionPlan);
			this.tabControl1.Controls.Add(this.tabPageWarnings);
			this.tabControl1.Controls.Add(this.tabPageDependents);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(523, 219);
			this.tabControl1.TabIndex = 18;
			// 
			// tabPageActionPlan
			// 
			this.tabPageActionPlan.AccessibleDescription = "The refactorings in the order in which they occur";
			this.tabPageActionPlan.AccessibleName = "Actions";
			this.tabPageActionPlan.Controls.Add(this.pbBusyIconStep2);
			this.tabPageActionPlan.Controls.Add(this.lbActionPlan);
			this.tabPageActionPlan.Controls.Add(this.panel1);
			this.tabPageActionPlan.Location = new System.Drawing.Point(4, 22);
			this.tabPageActionPlan.Name = "tabPageActionPlan";
			this.tabPageActionPlan.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageActionPlan.Size = new System.Drawing.Size(515, 193);
			this.tabPageActionPlan.TabIndex = 2;
			this.tabPageActionPlan.Text = "Actions";
			this.tabPageActionPlan.UseVisualStyleBackColor = true;
			// 
			// pbBusyIconStep2
			// 
			this.pbBusyIconStep2.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.pbBusyIconStep2.BackColor = System.Drawing.SystemColors.Window;
			this.pbBusyIconStep2.Location = new System.Drawing.Point(242, 76);
			this.pbBusyIconStep2.MaximumSize = new System.Drawing.Size(32, 32);
			this.pbBusyIconStep2.MinimumSize = new System.Drawing.Size(32, 32);
			this.pbBusyIconStep2.Name = "pbBusyIconStep2";
			this.pbBusyIconStep2.Size = new System.Drawing.Size(32, 32);
			this.pbBusyIconStep2.TabIndex = 20;
			// 
			// lbActionPlan
			// 
			this.lbActionPlan.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbActionPlan.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.lbActionPlan.FormattingEnabled = true;
			this.lbActionPlan.ItemHeight = 16;
			this.lbActionPlan.Location = new System.Drawing.Point(3, 28);
			this.lbActionPlan.Name = "lbActionPlan";
			this.lbActionPlan.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.lbActionPlan.Size = new System.Drawing.Size(509, 162);
			this.lbActionPlan.TabIndex = 0;
			this.lbActionPlan.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbActionPlan_DrawItem);
			this.lbActionPlan.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbGenericMessageListBox_MeasureItem);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(509, 25);
			this.panel1.TabIndex = 19;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(249, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "The rename script will perform the following actions.";
			// 
			// tabPageWarnings
			// 
			this.tabPageWarnings.AccessibleDescription = "The warnings that apply to the generated script";
			this.tabPageWarnings.AccessibleName = "Warnings";
			this.tabPageWarnings.Controls.Add(this.lbWarnings);
			this.tabPageWarnings.Controls.Add(this.panelWarnings);
			this.tabPageWarnings.Location = new System.Drawing.Point(4, 22);
			this.tabPageWarnings.Name = "tabPageWarnings";
			this.tabPageWarnings.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageWarnings.Size = new System.Drawing.Size(515, 193);
			this.tabPageWarnings.TabIndex = 0;
			this.tabPageWarnings.Text = "Warnings";
			this.tabPageWarnings.UseVisualStyleBackColor = true;
			this.tabPageWarnings.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tabPage1_MouseMove);
			// 
			// lbWarnings
			// 
			this.lbWarnings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbWarnings.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.lbWarnings.FormattingEnabled = true;
			this.lbWarnings.ItemHeight = 16;
			this.lbWarnings.Location = new System.Drawing.Point(3, 28);
			this.lbWarnings.Name = "lbWarnings";
			this.lbWarnings.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.lbWarnings.Size = new System.Drawing.Size(509, 162);
			this.lbWarnings.TabIndex = 1;
			this.lbWarnings.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lbWarnings_MouseClick);
			this.lbWarnings.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbWarnings_DrawItem);
			this.lbWarnings.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbGenericMessageListBox_MeasureItem);
			// 
			// panelWarnings
			// 
			this.panelWarnings.Controls.Add(this.label7);
			this.panelWarnings.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelWarnings.Location = new System.Drawing.Point(3, 3);
			this.panelWarnings.Name = "panelWarnings";
			this.panelWarnings.Size = new System.Drawing.Size(509, 25);
			this.panelWarnings.TabIndex = 0;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(3, 0);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(242, 13);
			this.label7.TabIndex = 0;
			this.label7.Text = "The following warnings apply to the rename script.";
			// 
			// tabPageDependents
			// 
			this.tabPageDependents.AccessibleDescription = "The referencing objects";
			this.tabPageDependents.AccessibleName = "Dependencies";
			this.tabPageDependents.Controls.Add(this.lbReferencingObjects);
			this.tabPageDependents.Controls.Add(this.panel3);
			this.tabPageDependents.Location = new System.Drawing.Point(4, 22);
			this.tabPageDependents.Name = "tabPageDependents";
			this.tabPageDependents.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageDependents.Size = new System.Drawing.Size(515, 193);
			this.tabPageDependents.TabIndex = 1;
			this.tabPageDependents.Text = "Dependencies";
			this.tabPageDependents.UseVisualStyleBackColor = true;
			// 
			// lbReferencingObjects
			// 
			this.lbReferencingObjects.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbReferencingObjects.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.lbReferencingObjects.FormattingEnabled = true;
			this.lbReferencingObjects.Location = new System.Drawing.Point(3, 28);
			this.lbReferencingObjects.Name = "lbReferencingObjects";
			this.lbReferencingObjects.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.lbReferencingObjects.Size = new System.Drawing.Size(509, 162);
			this.lbReferencingObjects.TabIndex = 0;
			this.lbReferencingObjects.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbReferencingObjects_DrawItem);
			this.lbReferencingObjects.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbGenericMessageListBox_MeasureItem);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.label3);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(3, 3);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(509, 25);
			this.panel3.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(391, 26);
			this.label3.TabIndex = 0;
			this.label3.Text = "The following objects that reference, or are referenced by, the object you want to \n rename will be modified by the rename script.";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(255, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "The following warnings apply to the rename script.";
			// 
			// toolTipWarnings
			// 
			this.toolTipWarnings.AutoPopDelay = 10000;
			this.toolTipWarnings.InitialDelay = 300;
			this.toolTipWarnings.ReshowDelay = 50;
			// 
			// DalbeBexActionLists
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl1);
			this.Name = "DalbeBexActionLists";
			this.Size = new System.Drawing.Size(523, 219);
			this.tabControl1.ResumeLayout(false);
			this.tabPageActionPlan.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tabPageWarnings.ResumeLayout(false);
			this.panelWarnings.ResumeLayout(false);
			this.panelWarnings.PerformLayout();
			this.tabPageDependents.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageWarnings;
		private System.Windows.Forms.ListBox lbWarnings;
		private System.Windows.Forms.Panel panelWarnings;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TabPage tabPageDependents;
		private System.Windows.Forms.TabPage tabPageActionPlan;
		private System.Windows.Forms.ListBox lbActionPlan;
		private System.Windows.Forms.ListBox lbReferencingObjects;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ToolTip toolTipWarnings;
		private ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing.SpinnyWidget pbBusyIconStep2;
	}
}
