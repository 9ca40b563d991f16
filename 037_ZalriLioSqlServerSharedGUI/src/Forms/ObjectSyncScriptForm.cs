/*
 * Resizable dialog that shows the deployment script for a single object and lets the user copy it
 * to the clipboard. The constructor builds the designer layout and then applies the bottom panel
 * colors, the product image, the object name with a matching tooltip, and the script's execution
 * block. Both the text box and the Copy button read that block. The Return key is caught before
 * normal key handling and routed through the accept button, which the designer sets to Copy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Shared.Controls.SQL;
using ZalriLio.SqlServer.SharedGUI.Controls;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.ExecutionBlock;
using System.ComponentModel;
using ZalriLio.Honeycomb.Winforms;

namespace ZalriLio.SqlServer.SharedGUI.Forms
{
	public class ObjectSyncScriptForm : HoneycombDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		private HoneycombButton m_CloseBtn;
		private SizeGripPanel m_BottomPanel;
		private Label m_ObjectNameHeader;
		private ZalriLio.SQLToolsUI.Common.EllipseLabel m_ObjectName;
		private Label m_ScriptDesc;
		private LargeTextBox m_SyncScript;
		private HoneycombButton m_CopyBtn;
		private ToolTip m_ToolTip;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;

		public ObjectSyncScriptForm(Image image, string objectName, IExecutionBlock executionBlock)
		{
			InitializeComponent();

			// This runs after InitializeComponent so it replaces the designer's Control back color
			// and border.
			m_BottomPanel.BackColor = SystemInformation.HighContrast ? SystemColors.Window : HoneycombColors.Gray6;
			m_BottomPanel.BorderStyle = BorderStyle.None;

			ProductImage = image;
			m_ObjectName.Text = objectName;
			m_ToolTip.SetToolTip(m_ObjectName, m_ObjectName.Text);
			// The cast needs the concrete ExecutionBlock type: any other IExecutionBlock
			// implementation throws InvalidCastException here, while null passes through
			// unchanged.
			m_SyncScript.ExecutionBlock = (ExecutionBlock) executionBlock;
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
		{
			//Bug fix DMS #5526 - DD allows return to be pressed when form is focused, when the form is focused
			if ((keyData & Keys.KeyCode) == Keys.Return)
			{
				Native.InvokeButton(Native.ActiveControlIsButton(Controls), this.AcceptButton);
				// Returning true consumes Return so the base class never processes it.
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void m_CopyBtn_Click(object sender, EventArgs e)
		{
			// The copied text comes from the block set in the constructor, not from the text box.
			ClipboardHelper.SetDataObject(m_SyncScript.ExecutionBlock.GetString(), true);
		}

		/// <summary>
		/// Disposing the container also disposes the ToolTip, which was created with the container
		/// in InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectSyncScriptForm));
			m_ObjectNameHeader = new System.Windows.Forms.Label();
			m_ObjectName = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
			m_ScriptDesc = new System.Windows.Forms.Label();
			m_SyncScript = new ZalriLio.Shared.Controls.SQL.LargeTextBox();
			m_ToolTip = new System.Windows.Forms.ToolTip(components);
			tableLayoutPanel1 = new TableLayoutPanel();
			panel1 = new Panel();
			m_CopyBtn = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_CloseBtn = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_BottomPanel = new ZalriLio.SqlServer.SharedGUI.Controls.SizeGripPanel();
			tableLayoutPanel1.SuspendLayout();
			panel1.SuspendLayout();
			m_BottomPanel.SuspendLayout();
			SuspendLayout();
			// 
			// m_ObjectNameHeader
			// 
			m_ObjectNameHeader.AutoSize = true;
			m_ObjectNameHeader.Location = new System.Drawing.Point(0, 0);
			m_ObjectNameHeader.Margin = new Padding(0, 0, 3, 0);
			m_ObjectNameHeader.Name = "m_ObjectNameHeader";
			m_ObjectNameHeader.Size = new System.Drawing.Size(27, 15);
			m_ObjectNameHeader.TabIndex = 1;
			m_ObjectNameHeader.Text = "For:";
			// 
			// m_ObjectName
			// 
			m_ObjectName.Dock = DockStyle.Fill;
			m_ObjectName.Location = new System.Drawing.Point(33, 0);
			m_ObjectName.Name = "m_ObjectName";
			m_ObjectName.Size = new System.Drawing.Size(707, 15);
			m_ObjectName.TabIndex = 2;
			m_ObjectName.Text = "Object name";
			m_ObjectName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_ScriptDesc
			// 
			m_ScriptDesc.AutoSize = true;
			tableLayoutPanel1.SetColumnSpan(m_ScriptDesc, 2);
			m_ScriptDesc.Location = new System.Drawing.Point(0, 20);
			m_ScriptDesc.Margin = new Padding(0, 5, 3, 0);
			m_ScriptDesc.Name = "m_ScriptDesc";
			m_ScriptDesc.Size = new System.Drawing.Size(208, 15);
			m_ScriptDesc.TabIndex = 3;
			m_ScriptDesc.Text = "This script will deploy this object only.";
			// 
			// m_SyncScript
			// 
			m_SyncScript.BorderStyle = BorderStyle.FixedSingle;
			m_SyncScript.CaseSensitiveSearch = false;
			tableLayoutPanel1.SetColumnSpan(m_SyncScript, 2);
			m_SyncScript.Dock = DockStyle.Fill;
			m_SyncScript.ExecutionBlock = null;
			m_SyncScript.FindMenuItemChecked = false;
			m_SyncScript.Font = new Font("Courier New", 9.75F);
			m_SyncScript.HighlightBorderColor = SystemColors.WindowText;
			m_SyncScript.HighlightColor = Color.Empty;
			m_SyncScript.HighlightCurrentLine = false;
			m_SyncScript.HighlightWithoutFocus = true;
			m_SyncScript.Location = new Point(0, 40);
			m_SyncScript.Margin = new Padding(0, 5, 0, 0);
			m_SyncScript.Name = "m_SyncScript";
			m_SyncScript.Size = new Size(743, 335);
			m_SyncScript.TabIndex = 4;
			m_SyncScript.TabWidth = 8;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 2;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(m_ObjectNameHeader, 0, 0);
			tableLayoutPanel1.Controls.Add(m_ObjectName, 1, 0);
			tableLayoutPanel1.Controls.Add(m_ScriptDesc, 0, 1);
			tableLayoutPanel1.Controls.Add(m_SyncScript, 0, 2);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(10, 10);
			tableLayoutPanel1.Margin = new Padding(10);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			tableLayoutPanel1.Size = new Size(743, 375);
			tableLayoutPanel1.TabIndex = 8;
			// 
			// panel1
			// 
			panel1.Controls.Add(tableLayoutPanel1);
			panel1.Dock = DockStyle.Fill;
			panel1.ForeColor = SystemColors.WindowText;
			panel1.Location = new Point(0, 35);
			panel1.Name = "panel1";
			panel1.Padding = new Padding(10);
			panel1.Size = new Size(763, 395);
			panel1.TabIndex = 9;
			// 
			// m_CopyBtn
			// 
			m_CopyBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			m_CopyBtn.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Default;
			m_CopyBtn.Location = new System.Drawing.Point(521, 4);
			m_CopyBtn.Name = "m_CopyBtn";
			m_CopyBtn.Size = new System.Drawing.Size(122, 27);
			m_CopyBtn.TabIndex = 1;
			m_CopyBtn.Text = "Copy to clipboard";
			m_CopyBtn.UseVisualStyleBackColor = true;
			m_CopyBtn.Click += new System.EventHandler(this.m_CopyBtn_Click);
			// 
			// m_CloseBtn
			// 
			m_CloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			m_CloseBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_CloseBtn.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Cancel;
			m_CloseBtn.Location = new System.Drawing.Point(650, 4);
			m_CloseBtn.Name = "m_CloseBtn";
			m_CloseBtn.Size = new System.Drawing.Size(87, 27);
			m_CloseBtn.TabIndex = 0;
			m_CloseBtn.Text = "Close";
			m_CloseBtn.UseVisualStyleBackColor = true;
			// 
			// m_BottomPanel
			// 
			m_BottomPanel.BackColor = System.Drawing.SystemColors.Control;
			m_BottomPanel.Controls.Add(m_CopyBtn);
			m_BottomPanel.Controls.Add(m_CloseBtn);
			m_BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			m_BottomPanel.GripImage = ((System.Drawing.Image)(resources.GetObject("m_BottomPanel.GripImage")));
			m_BottomPanel.ImagePadding = new Padding(6);
			m_BottomPanel.Location = new System.Drawing.Point(0, 430);
			m_BottomPanel.Name = "m_BottomPanel";
			m_BottomPanel.Size = new System.Drawing.Size(763, 35);
			m_BottomPanel.TabIndex = 0;
			// 
			// ObjectSyncScriptForm
			// 
			AcceptButton = m_CopyBtn;
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.Window;
			CancelButton = m_CloseBtn;
			ClientSize = new System.Drawing.Size(763, 465);
			Controls.Add(panel1);
			Controls.Add(m_BottomPanel);
			MinimumSize = new System.Drawing.Size(341, 282);
			Name = "ObjectSyncScriptForm";
			Text = "Single object deployment script";
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			panel1.ResumeLayout(false);
			m_BottomPanel.ResumeLayout(false);
			ResumeLayout(false);

		}
		#endregion
	}
}
