/*
 * Base user control for the panels that edit a project data source. Most virtual members are
 * placeholders: getters return fixed values, setters ignore their input, and GetNewDataSource and
 * PopulateFrom throw until a subclass overrides them. Subclasses report edits through
 * OnConfigurationChanged, which raises ConfigurationChanged to the hosting code. Only Persistent
 * keeps real state here.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	public class DataSourceBase : DevExpress.XtraEditors.XtraUserControl 
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Starts as true and is only stored; nothing in this class reads it.
        /// </summary>
        private bool m_persistent = true;

        public DataSourceBase()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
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
			this.SuspendLayout();
			// 
			// DataSourceBase
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Name = "DataSourceBase";
			this.Size = new System.Drawing.Size(348, 341);
			this.ResumeLayout( false );

		}
		#endregion
		#region attributes

        #region properties

        /// <summary>
        /// The base getter returns true whatever was set; only an override can change the result.
        /// </summary>
        public virtual bool HeaderVisible
        {
            get
            {
                return true;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// The base getter returns false and the setter discards its value.
        /// </summary>
        public virtual bool ShowSourceControl
        {
            get
            {
                return false;
            }
            set{
            }
        }

        public virtual bool HelpAnchorVisible
        {
            set
            {
            }
        }

        /// <summary>
        /// Write-only flag that overrides use to adjust layout for the first or second data source;
        /// the base ignores it.
        /// </summary>
        public virtual bool DataSource1
        {
            set
            {
            }
        }

        public virtual System.Windows.Forms.Form SetParent
        {
            set
            {
              
            }
        }
        #endregion
        #endregion

        #region events

        /// <summary>
        /// The event args carry a flag telling handlers whether mappings need refreshing.
        /// </summary>
        public event System.EventHandler<ConfigurationChangedEventArgs> ConfigurationChanged;

        protected virtual void OnConfigurationChanged(bool refreshMappings)
        {
            // With no subscribers the call is skipped instead of throwing NullReferenceException.
            if (ConfigurationChanged != null)
                ConfigurationChanged(this, new ConfigurationChangedEventArgs(refreshMappings));
        }

		#endregion

		#region Méthode
        
        /// <summary>
        /// Throws NotImplementedException, so callers must hold a subclass that overrides it.
        /// </summary>
        public virtual IDataSource GetNewDataSource()
        {
            throw new NotImplementedException("Cannot get a data source for the selected type of project");
        }

        public virtual void PopulateFrom(IDataSource source, bool dataSource1)
        {
            throw new NotImplementedException("Cannot get a data source for the selected type of project");
        }
        
        /// <summary>
        /// The base never reports a valid configuration.
        /// </summary>
        public virtual bool IsValid { get { return false; } }

        public virtual bool Persistent
        {
            get { return m_persistent; }
            set { m_persistent = value; }
        }
		#endregion

	}
}
