/*
 * Shows the synchronization script for one database object in a dialog. The constructor puts the
 * object name in a bold label and hands the execution block to the script text box. Copy places
 * the block's text on the clipboard, and Close, as the cancel button, dismisses the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;

namespace ZalriLio.SQLToolsUI.Common
{
    public class ObjectSyncScriptForm : Form
    {
        private IContainer components;
        private Panel m_BottomPanel;
        private Button m_CloseBtn;
        private Label m_ObjectNameHeader;
        private Label m_ObjectName;
        private Label m_ScriptDesc;
        private ZalriLio.Shared.Controls.SQL.LargeTextBox m_SyncScript;
        private Button m_CopyBtn;
        private Panel m_BottomBorder;

        public ObjectSyncScriptForm(string objectName, ExecutionBlock executionBlock)
        {
            InitializeComponent();
            m_ObjectName.Text = objectName;
            // This must come after InitializeComponent, which sets ExecutionBlock to null and
            // would otherwise overwrite it.
            m_SyncScript.ExecutionBlock = executionBlock;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Enter)
            {
                // Enter is consumed here and passed to NativeUtils.InvokeButton with the
                // focused-button check and AcceptButton, so default Enter handling does not also
                // run.
                NativeUtils.InvokeButton(NativeUtils.ActiveControlIsButton(Controls), AcceptButton);

                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void CopyBtn_Click(object sender, EventArgs e)
        {
            // Passing true keeps the copied script on the clipboard after the application exits.
            Clipboard.SetDataObject(m_SyncScript.ExecutionBlock.GetString(), true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            m_BottomPanel = new Panel();
            m_CopyBtn = new System.Windows.Forms.Button();
            m_CloseBtn = new System.Windows.Forms.Button();
            m_ObjectNameHeader = new System.Windows.Forms.Label();
            m_ObjectName = new System.Windows.Forms.Label();
            m_ScriptDesc = new System.Windows.Forms.Label();
            m_SyncScript = new ZalriLio.Shared.Controls.SQL.LargeTextBox();
            m_BottomBorder = new System.Windows.Forms.Panel();
            m_BottomPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_BottomPanel
            // 
            m_BottomPanel.BackColor = System.Drawing.SystemColors.Control;
            m_BottomPanel.Controls.Add(m_CopyBtn);
            m_BottomPanel.Controls.Add(m_CloseBtn);
            m_BottomPanel.Dock = DockStyle.Bottom;
            m_BottomPanel.Location = new System.Drawing.Point(0, 370);
            m_BottomPanel.Name = "m_BottomPanel";
            m_BottomPanel.Size = new System.Drawing.Size(656, 38);
            m_BottomPanel.TabIndex = 0;
            // 
            // m_CopyBtn
            // 
            m_CopyBtn.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            m_CopyBtn.Location = new System.Drawing.Point(458, 7);
            m_CopyBtn.Name = "m_CopyBtn";
            m_CopyBtn.Size = new System.Drawing.Size(105, 23);
            m_CopyBtn.TabIndex = 1;
            m_CopyBtn.Text = "Copy to Clipboard";
            m_CopyBtn.UseVisualStyleBackColor = true;
            m_CopyBtn.Click += new System.EventHandler(this.CopyBtn_Click);
            // 
            // m_CloseBtn
            // 
            m_CloseBtn.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            m_CloseBtn.DialogResult = DialogResult.Cancel;
            m_CloseBtn.Location = new System.Drawing.Point(569, 7);
            m_CloseBtn.Name = "m_CloseBtn";
            m_CloseBtn.Size = new System.Drawing.Size(75, 23);
            m_CloseBtn.TabIndex = 0;
            m_CloseBtn.Text = "Close";
            m_CloseBtn.UseVisualStyleBackColor = true;
            // 
            // m_ObjectNameHeader
            // 
            m_ObjectNameHeader.AutoSize = true;
            m_ObjectNameHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            m_ObjectNameHeader.Location = new System.Drawing.Point(12, 9);
            m_ObjectNameHeader.Name = "m_ObjectNameHeader";
            m_ObjectNameHeader.Size = new System.Drawing.Size(27, 13);
            m_ObjectNameHeader.TabIndex = 1;
            m_ObjectNameHeader.Text = "For:";
            // 
            // m_ObjectName
            // 
            m_ObjectName.AutoSize = true;
            m_ObjectName.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            m_ObjectName.Location = new System.Drawing.Point(43, 9);
            m_ObjectName.Name = "m_ObjectName";
            m_ObjectName.Size = new System.Drawing.Size(79, 13);
            m_ObjectName.TabIndex = 2;
            m_ObjectName.Text = "Object Name";
            // 
            // m_ScriptDesc
            // 
            m_ScriptDesc.AutoSize = true;
            m_ScriptDesc.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            m_ScriptDesc.Location = new System.Drawing.Point(12, 31);
            m_ScriptDesc.Name = "m_ScriptDesc";
            m_ScriptDesc.Size = new System.Drawing.Size(212, 13);
            m_ScriptDesc.TabIndex = 3;
            m_ScriptDesc.Text = "This script will synchronize this object only.";
            // 
            // m_SyncScript
            // 
            m_SyncScript.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            m_SyncScript.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_SyncScript.CaseSensitiveSearch = false;
            m_SyncScript.ExecutionBlock = null;
            m_SyncScript.Font = new System.Drawing.Font("Lucida Console", 9.75F);
            m_SyncScript.HighlightCurrentLine = false;
            m_SyncScript.Location = new System.Drawing.Point(15, 47);
            m_SyncScript.Name = "m_SyncScript";
            m_SyncScript.Size = new System.Drawing.Size(629, 315);
            m_SyncScript.TabIndex = 4;
            // 
            // m_BottomBorder
            // 
            m_BottomBorder.BackColor = System.Drawing.SystemColors.ActiveBorder;
            m_BottomBorder.Dock = DockStyle.Bottom;
            m_BottomBorder.Location = new System.Drawing.Point(0, 369);
            m_BottomBorder.Name = "m_BottomBorder";
            m_BottomBorder.Size = new System.Drawing.Size(656, 1);
            m_BottomBorder.TabIndex = 5;
            // 
            // ObjectSyncScriptForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Window;
            CancelButton = m_CloseBtn;
            ClientSize = new System.Drawing.Size(656, 408);
            Controls.Add(m_BottomBorder);
            Controls.Add(m_SyncScript);
            Controls.Add(m_ScriptDesc);
            Controls.Add(m_ObjectName);
            Controls.Add(m_ObjectNameHeader);
            Controls.Add(m_BottomPanel);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(265, 250);
            Name = "ObjectSyncScriptForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Single Object Synchronization Script";
            m_BottomPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
