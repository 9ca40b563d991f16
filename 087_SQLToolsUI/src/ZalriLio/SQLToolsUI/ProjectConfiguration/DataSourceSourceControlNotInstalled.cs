/*
 * A data-source page that holds only the link panel instead of connection settings. PopulateFrom
 * ignores its arguments and IsValid always reports false, yet GetNewDataSource still returns a
 * fresh SourceControlDataSource. Dispose releases the designer container before the base class
 * runs.
 */
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ProjectConfiguration.SourceContolAd;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	public class DataSourceSourceControlNotInstalled : DataSourceBase
	{
		public DataSourceSourceControlNotInstalled()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			m_SourceControlAdPanel = new SourceControlAdPanel();
			SuspendLayout();
			// 
			// sourceControlAdPanel1
			// 
			m_SourceControlAdPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			m_SourceControlAdPanel.BackColor = System.Drawing.SystemColors.Window;
			m_SourceControlAdPanel.Location = new System.Drawing.Point(24, 31);
			m_SourceControlAdPanel.Name = "sourceControlAdPanel1";
			m_SourceControlAdPanel.Size = new System.Drawing.Size(422, 54);
			m_SourceControlAdPanel.TabIndex = 0;
			// 
			// DataSourceSourceControlNotInstalled
			// 
			this.Appearance.BackColor = System.Drawing.SystemColors.Window;
			this.Appearance.Options.UseBackColor = true;
			Controls.Add(m_SourceControlAdPanel);
			Name = "DataSourceSourceControlNotInstalled";
			Size = new System.Drawing.Size(470, 341);
			ResumeLayout(false);

		}
		#endregion

		public override IDataSource GetNewDataSource()
		{
			return new SourceControlDataSource();
		}

		public override void PopulateFrom(IDataSource source, bool dataSource1)
		{}

		public override bool IsValid
		{
			get { return false; }
		}

	    private SourceControlAdPanel m_SourceControlAdPanel;
	    private System.ComponentModel.IContainer components = null;
	}
}
