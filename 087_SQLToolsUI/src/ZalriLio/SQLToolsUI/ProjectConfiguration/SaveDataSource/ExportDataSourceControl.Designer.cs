using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
    public partial class ExportDataSourceControl
    {
        // Required by the Windows Form Designer
        private IContainer components;
        private PanelControl m_MainPanel;
        private PanelControl m_DividerControl;
        private PanelControl m_DataSourceEditor;
        private PanelControl m_TopPanel;
        private Label m_DataSourceTypeLabel;
        private ComboBoxEdit m_DataSourceType;
        private FlowLayoutPanel flowLayoutPanel1;

        // UserControl overrides dispose to clean up the component list.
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
            this.m_MainPanel = new DevExpress.XtraEditors.PanelControl();
            this.m_DataSourceEditor = new DevExpress.XtraEditors.PanelControl();
            this.m_TopPanel = new DevExpress.XtraEditors.PanelControl();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.m_DataSourceTypeLabel = new System.Windows.Forms.Label();
            this.m_DataSourceType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_DividerControl = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_MainPanel)).BeginInit();
            this.m_MainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataSourceEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TopPanel)).BeginInit();
            this.m_TopPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataSourceType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DividerControl)).BeginInit();
            this.SuspendLayout();
            // 
            // m_MainPanel
            // 
            this.m_MainPanel.Appearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.m_MainPanel.Appearance.Options.UseBorderColor = true;
            this.m_MainPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.m_MainPanel.Controls.Add(this.m_DataSourceEditor);
            this.m_MainPanel.Controls.Add(this.m_TopPanel);
            this.m_MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MainPanel.Location = new System.Drawing.Point(0, 0);
            this.m_MainPanel.Name = "m_MainPanel";
            this.m_MainPanel.Size = new System.Drawing.Size(352, 392);
            this.m_MainPanel.TabIndex = 1;
            // 
            // m_DataSourceEditor
            // 
            this.m_DataSourceEditor.Appearance.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_DataSourceEditor.Appearance.Options.UseBackColor = true;
            this.m_DataSourceEditor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_DataSourceEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DataSourceEditor.Location = new System.Drawing.Point(2, 49);
            this.m_DataSourceEditor.Name = "m_DataSourceEditor";
            this.m_DataSourceEditor.Size = new System.Drawing.Size(348, 341);
            this.m_DataSourceEditor.TabIndex = 2;
            // 
            // m_TopPanel
            // 
            this.m_TopPanel.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.m_TopPanel.Appearance.Options.UseBackColor = true;
            this.m_TopPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_TopPanel.Controls.Add(this.flowLayoutPanel1);
            this.m_TopPanel.Controls.Add(this.m_DividerControl);
            this.m_TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_TopPanel.Location = new System.Drawing.Point(2, 2);
            this.m_TopPanel.Name = "m_TopPanel";
            this.m_TopPanel.Size = new System.Drawing.Size(348, 47);
            this.m_TopPanel.TabIndex = 1;
            this.m_TopPanel.TabStop = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.m_DataSourceTypeLabel);
            this.flowLayoutPanel1.Controls.Add(this.m_DataSourceType);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(348, 45);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // m_DataSourceTypeLabel
            // 
            this.m_DataSourceTypeLabel.AutoSize = true;
            this.m_DataSourceTypeLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_DataSourceTypeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DataSourceTypeLabel.Location = new System.Drawing.Point(3, 11);
            this.m_DataSourceTypeLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.m_DataSourceTypeLabel.Name = "m_DataSourceTypeLabel";
            this.m_DataSourceTypeLabel.Padding = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this.m_DataSourceTypeLabel.Size = new System.Drawing.Size(102, 13);
            this.m_DataSourceTypeLabel.TabIndex = 0;
            this.m_DataSourceTypeLabel.Text = "Data source &type:";
            this.m_DataSourceTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_DataSourceType
            // 
            this.m_DataSourceType.EditValue = "comboBoxEdit1";
            this.m_DataSourceType.Location = new System.Drawing.Point(111, 10);
            this.m_DataSourceType.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.m_DataSourceType.Name = "m_DataSourceType";
            this.m_DataSourceType.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DataSourceType.Properties.Appearance.Options.UseFont = true;
            this.m_DataSourceType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_DataSourceType.Properties.Items.AddRange(new object[] {"Database", "Backup", "Snapshot", "Scripts Folder"});
            this.m_DataSourceType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_DataSourceType.Size = new System.Drawing.Size(170, 20);
            this.m_DataSourceType.TabIndex = 1;
            this.m_DataSourceType.SelectedIndexChanged += new System.EventHandler(this.OnDataSourceTypeValueChanged);
            // 
            // m_DividerControl
            // 
            this.m_DividerControl.Appearance.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_DividerControl.Appearance.Options.UseBackColor = true;
            this.m_DividerControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_DividerControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_DividerControl.Location = new System.Drawing.Point(0, 45);
            this.m_DividerControl.Name = "m_DividerControl";
            this.m_DividerControl.Size = new System.Drawing.Size(348, 2);
            this.m_DividerControl.TabIndex = 3;
            // 
            // ExportDataSourceControl
            // 
            this.Controls.Add(this.m_MainPanel);
            this.Name = "ExportDataSourceControl";
            this.Size = new System.Drawing.Size(352, 392);
            this.Load += new System.EventHandler(this.OnLoad);
            this.BackColorChanged += new System.EventHandler(this.UpdateColours);
            ((System.ComponentModel.ISupportInitialize)(this.m_MainPanel)).EndInit();
            this.m_MainPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_DataSourceEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TopPanel)).EndInit();
            this.m_TopPanel.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataSourceType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DividerControl)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
