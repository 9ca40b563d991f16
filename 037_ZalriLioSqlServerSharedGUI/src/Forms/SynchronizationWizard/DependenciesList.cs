/*
 * Dialog that lists the fully qualified name of each given difference row, one per line, in a
 * read-only scrolling text box with an OK button.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.Honeycomb.Winforms;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
	/// <summary>
	/// Dialog used to list the fully qualified names of dependent objects
	/// </summary>
	internal sealed class DependenciesList : BaseForm
	{
		private IContainer components;
		private TextBox m_DependenciesList;
		private HoneycombButton m_OKBtn;
		private Panel m_ButtonBar;
		private Panel m_TopPanel;

		public DependenciesList(IEnumerable<IDifferenceRow> dependencies)
		{
			InitializeComponent();
			
			// An empty sequence leaves the box empty. Otherwise each name ends with a line break,
			// so the text also ends with one.
			var sb = new StringBuilder();
			foreach (var difference in dependencies)
				sb.AppendLine(DifferenceUtils.GetFullyQualifiedName(difference));

			m_DependenciesList.Text = sb.ToString();
			m_ButtonBar.BackColor = HoneycombColors.Gray6;
		}
	
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// This clears any selection once the form is displayed, so the list doesn't open with
			// its text highlighted.
			m_DependenciesList.SelectionLength = 0;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.m_DependenciesList = new TextBox();
			this.m_OKBtn = new HoneycombButton();
			this.m_ButtonBar = new Panel();
			this.m_TopPanel = new Panel();
			m_ButtonBar.SuspendLayout();
			m_TopPanel.SuspendLayout();
			SuspendLayout();
			// 
			// m_DependenciesList
			// 
			m_DependenciesList.BackColor = SystemColors.Window;
			m_DependenciesList.Dock = DockStyle.Fill;
			m_DependenciesList.Location = new System.Drawing.Point(10, 10);
			m_DependenciesList.Multiline = true;
			m_DependenciesList.Name = "m_DependenciesList";
			m_DependenciesList.ReadOnly = true;
			m_DependenciesList.ScrollBars = ScrollBars.Both;
			m_DependenciesList.Size = new System.Drawing.Size(782, 578);
			m_DependenciesList.TabIndex = 0;
			// 
			// m_OKBtn
			// 
			m_OKBtn.ButtonStyle = HoneycombButtonStyle.Default;
			m_OKBtn.Dock = DockStyle.Right;
			m_OKBtn.DialogResult = DialogResult.OK;
			m_OKBtn.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			m_OKBtn.Location = new System.Drawing.Point(695, 5);
			m_OKBtn.Name = "m_OKBtn";
			m_OKBtn.Size = new System.Drawing.Size(87, 27);
			m_OKBtn.TabIndex = 1;
			m_OKBtn.Text = "OK";
			m_OKBtn.UseVisualStyleBackColor = true;
			// 
			// m_ButtonBar
			// 
			m_ButtonBar.Controls.Add(m_OKBtn);
			m_ButtonBar.Dock = DockStyle.Bottom;
			m_ButtonBar.Location = new System.Drawing.Point(0, 633);
			m_ButtonBar.Margin = new Padding(5, 5, 20, 5);
			m_ButtonBar.Name = "m_ButtonBar";
			m_ButtonBar.Padding = new Padding(5, 5, 20, 5);
			m_ButtonBar.Size = new System.Drawing.Size(802, 37);
			m_ButtonBar.TabIndex = 8;
			// 
			// m_TopPanel
			// 
			m_TopPanel.Controls.Add(m_DependenciesList);
			m_TopPanel.Dock = DockStyle.Fill;
			m_TopPanel.Location = new System.Drawing.Point(0, 35);
			m_TopPanel.Name = "m_TopPanel";
			m_TopPanel.Padding = new Padding(10);
			m_TopPanel.Size = new System.Drawing.Size(802, 598);
			m_TopPanel.TabIndex = 9;
			// 
			// DependenciesList
			// 
			AcceptButton = m_OKBtn;
			AutoScaleDimensions = new SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			ClientSize = new System.Drawing.Size(802, 670);
			Controls.Add(m_TopPanel);
			Controls.Add(m_ButtonBar);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DependenciesList";
			Text = "Dependencies for ";
			m_ButtonBar.ResumeLayout(false);
			m_TopPanel.ResumeLayout(false);
			m_TopPanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
