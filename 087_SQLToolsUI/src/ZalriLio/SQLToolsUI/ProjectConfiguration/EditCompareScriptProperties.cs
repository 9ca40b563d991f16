/*
 * Shows a fixed dialog for the default collation and SQL Server version of a script folder used in
 * comparison. The caller fills it from a ScriptDatabaseInformation with Init, shows it, and on OK
 * copies the choices back with MergeSettings. Both methods rely on the order of the version
 * combo's items set up in the constructor: index 0, 1 and 2 stand for SQL2000, SQL2005 and
 * SQL2008.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.SQL;


namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	public class EditCompareScriptProperties : ZalriLio.SQLToolsUI.Common.BaseForm
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel m_BottomPanel;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.Panel m_PanelDarkStrip;
		protected System.Windows.Forms.TableLayoutPanel m_tlpScripts;
		private System.Windows.Forms.ComboBox m_DefaultServer;
		private System.Windows.Forms.Label m_lblDefaultCollation;
		private System.Windows.Forms.Label m_lblSqlServerVersion;
		private System.Windows.Forms.ComboBox m_DefaultCollation;
		private System.Windows.Forms.Label m_CompareScriptPropertiesDescription;

		public EditCompareScriptProperties()
		{
			InitializeComponent();
			m_OKButton.Click    += new System.EventHandler(this.m_OKButton_Click);
			m_CancelButton.Click    += new System.EventHandler(this.m_CancelButton_Click);
			m_lblDefaultCollation.Text = ProjectStrings.DataSourceScriptDefaultCollationLabelText;
			m_lblSqlServerVersion.Text = ProjectStrings.DataSourceScriptVersionText;
			m_CompareScriptPropertiesDescription.Text = ProjectStrings.DataSourceScriptEditCompareScriptPropertiesText;			
			this.Text = ProjectStrings.DataSourceScriptEditCompareScriptPropertiesTitle;

			// Load collations
			foreach (string s in CollationCatalog.Collations)
			{
				// The collations are loaded in the constructor, before Init can run, because Init
				// selects the saved collation by matching it against these items.
				m_DefaultCollation.Items.Add(s);
			}
			// Init and MergeSettings switch on the position of these three items, so inserting or
			// reordering an entry changes both mappings.
			m_DefaultServer.Items.AddRange(new object[] {
															"SQL Server 2000",
															"SQL Server 2005",
															"SQL Server 2008"});
			HelpRequested += new HelpEventHandler(this.EditScriptPropertiesForm_OnHelpRequested);
		}

		private void EditScriptPropertiesForm_OnHelpRequested(object sender, HelpEventArgs e)
		{
			HelpSystem.ShowHelp(this, (long)ApplicationConfiguration.Help.EditCompareScriptProperties);
			e.Handled = true;
		}

		/// <summary>
		/// The designer also sets this button's DialogResult to Cancel and makes it the form's
		/// CancelButton, so pressing Escape reaches this handler too.
		/// </summary>
		private void m_CancelButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

        private void m_OKButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

        

		/// <summary>
		/// Selects the saved collation and version. Any version other than SQL2005 or SQL2008 falls
		/// to index 0. For example, SQL2000 or an unlisted value both show "SQL Server 2000".
		/// </summary>
		public void Init(ScriptDatabaseInformation sdi)
		{
			m_DefaultCollation.SelectedItem = sdi.DefaultCollation;
			switch (sdi.SQLServerDBVersion)
			{
				case SQLVersion.SQL2005:
					m_DefaultServer.SelectedIndex = 1;
					break;
				case SQLVersion.SQL2008:
					m_DefaultServer.SelectedIndex = 2;
					break;
				default:
					m_DefaultServer.SelectedIndex = 0;
					break;
			}
		}

		/// <summary>
		/// Writes the chosen collation and version into the passed object and returns that same
		/// instance. If no version item is selected, the index is -1, no case matches, and the
		/// version already in source is kept.
		/// </summary>
		public ScriptDatabaseInformation MergeSettings(ScriptDatabaseInformation source)
		{
			source.DefaultCollation = (string) m_DefaultCollation.SelectedItem;
		    switch (m_DefaultServer.SelectedIndex)
		    {
		        case 0:
		            source.SQLServerDBVersion = SQLVersion.SQL2000;                    
		            break;
                case 1:
                    source.SQLServerDBVersion = SQLVersion.SQL2005;
                    break;
                case 2:
                    source.SQLServerDBVersion = SQLVersion.SQL2008;
		            break;
		    }

			return source;
		}
		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_BottomPanel = new System.Windows.Forms.Panel();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_PanelDarkStrip = new System.Windows.Forms.Panel();
			this.m_tlpScripts = new System.Windows.Forms.TableLayoutPanel();
			this.m_DefaultServer = new System.Windows.Forms.ComboBox();
			this.m_lblDefaultCollation = new System.Windows.Forms.Label();
			this.m_lblSqlServerVersion = new System.Windows.Forms.Label();
			this.m_DefaultCollation = new System.Windows.Forms.ComboBox();
			this.m_CompareScriptPropertiesDescription = new System.Windows.Forms.Label();
			this.m_BottomPanel.SuspendLayout();
			this.m_tlpScripts.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_BottomPanel
			// 
			this.m_BottomPanel.BackColor = System.Drawing.SystemColors.ControlLight;
			this.m_BottomPanel.Controls.Add(this.m_OKButton);
			this.m_BottomPanel.Controls.Add(this.m_CancelButton);
			this.m_BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_BottomPanel.Location = new System.Drawing.Point(0, 151);
			this.m_BottomPanel.Name = "m_BottomPanel";
			this.m_BottomPanel.Size = new System.Drawing.Size(473, 51);
			this.m_BottomPanel.TabIndex = 2;
			// 
			// m_OKButton
			// 
			this.m_OKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_OKButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_OKButton.Location = new System.Drawing.Point(284, 14);
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.Size = new System.Drawing.Size(94, 25);
			this.m_OKButton.TabIndex = 0;
			this.m_OKButton.Text = "Apply Now";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_CancelButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_CancelButton.Location = new System.Drawing.Point(384, 14);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(79, 25);
			this.m_CancelButton.TabIndex = 1;
			this.m_CancelButton.Text = "Cancel";
			this.m_CancelButton.UseVisualStyleBackColor = true;
			// 
			// m_PanelDarkStrip
			// 
			this.m_PanelDarkStrip.BackColor = System.Drawing.SystemColors.ControlDark;
			this.m_PanelDarkStrip.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_PanelDarkStrip.Location = new System.Drawing.Point(0, 150);
			this.m_PanelDarkStrip.Margin = new System.Windows.Forms.Padding(0);
			this.m_PanelDarkStrip.Name = "m_PanelDarkStrip";
			this.m_PanelDarkStrip.Size = new System.Drawing.Size(473, 1);
			this.m_PanelDarkStrip.TabIndex = 3;
			// 
			// m_tlpScripts
			// 
			this.m_tlpScripts.ColumnCount = 2;
			this.m_tlpScripts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.m_tlpScripts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
			this.m_tlpScripts.Controls.Add(this.m_DefaultServer, 1, 2);
			this.m_tlpScripts.Controls.Add(this.m_lblDefaultCollation, 0, 1);
			this.m_tlpScripts.Controls.Add(this.m_lblSqlServerVersion, 0, 2);
			this.m_tlpScripts.Controls.Add(this.m_DefaultCollation, 1, 1);
			this.m_tlpScripts.Controls.Add(this.m_CompareScriptPropertiesDescription, 0, 0);
			this.m_tlpScripts.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_tlpScripts.Location = new System.Drawing.Point(0, 0);
			this.m_tlpScripts.Name = "m_tlpScripts";
			this.m_tlpScripts.RowCount = 4;
			this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_tlpScripts.Size = new System.Drawing.Size(473, 153);
			this.m_tlpScripts.TabIndex = 4;
			// 
			// m_DefaultServer
			// 
			this.m_DefaultServer.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_DefaultServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_DefaultServer.Location = new System.Drawing.Point(144, 85);
			this.m_DefaultServer.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.m_DefaultServer.Name = "m_DefaultServer";
			this.m_DefaultServer.Size = new System.Drawing.Size(237, 21);
			this.m_DefaultServer.TabIndex = 6;
			// 
			// m_lblDefaultCollation
			// 
			this.m_lblDefaultCollation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_lblDefaultCollation.Enabled = false;
			this.m_lblDefaultCollation.Location = new System.Drawing.Point(3, 50);
			this.m_lblDefaultCollation.Name = "m_lblDefaultCollation";
			this.m_lblDefaultCollation.Size = new System.Drawing.Size(135, 30);
			this.m_lblDefaultCollation.TabIndex = 3;
			this.m_lblDefaultCollation.Text = "Collation:";
			this.m_lblDefaultCollation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_lblDefaultCollation.UseMnemonic = false;
			// 
			// m_lblSqlServerVersion
			// 
			this.m_lblSqlServerVersion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_lblSqlServerVersion.Enabled = false;
			this.m_lblSqlServerVersion.Location = new System.Drawing.Point(3, 80);
			this.m_lblSqlServerVersion.Name = "m_lblSqlServerVersion";
			this.m_lblSqlServerVersion.Size = new System.Drawing.Size(135, 30);
			this.m_lblSqlServerVersion.TabIndex = 5;
			this.m_lblSqlServerVersion.Text = "SQL Server Version:";
			this.m_lblSqlServerVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_DefaultCollation
			// 
			this.m_DefaultCollation.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_DefaultCollation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_DefaultCollation.Location = new System.Drawing.Point(144, 55);
			this.m_DefaultCollation.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.m_DefaultCollation.Name = "m_DefaultCollation";
			this.m_DefaultCollation.Size = new System.Drawing.Size(237, 21);
			this.m_DefaultCollation.TabIndex = 4;
			// 
			// m_CompareScriptPropertiesDescription
			// 
			this.m_tlpScripts.SetColumnSpan(this.m_CompareScriptPropertiesDescription, 2);
			this.m_CompareScriptPropertiesDescription.Location = new System.Drawing.Point(3, 3);
			this.m_CompareScriptPropertiesDescription.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.m_CompareScriptPropertiesDescription.Name = "m_CompareScriptPropertiesDescription";
			this.m_CompareScriptPropertiesDescription.Size = new System.Drawing.Size(467, 47);
			this.m_CompareScriptPropertiesDescription.TabIndex = 7;
			this.m_CompareScriptPropertiesDescription.Text = "You can modify the script folder settings used for comparison:";
			this.m_CompareScriptPropertiesDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EditCompareScriptProperties
			// 
			this.AcceptButton = this.m_OKButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.CancelButton = this.m_CancelButton;
			this.ClientSize = new System.Drawing.Size(473, 202);
			this.Controls.Add(this.m_tlpScripts);
			this.Controls.Add(this.m_PanelDarkStrip);
			this.Controls.Add(this.m_BottomPanel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditCompareScriptProperties";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Compare Script Properties";
			this.m_BottomPanel.ResumeLayout(false);
			this.m_tlpScripts.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
