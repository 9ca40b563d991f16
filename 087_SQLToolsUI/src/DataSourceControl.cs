/*
 * Hosts the data source editor controls listed in the application's component settings and shows
 * at most one at a time: the one whose project type matches the type chosen in the attached
 * project header. A header change swaps the visible editor and raises a configuration-changed
 * event with refresh set to true. Persistence, destination mode, parent form and back color are
 * pushed down to every editor, not only the visible one. LoadDataSource fills the header and then
 * the matching editor from a data source, and ApplyNewDataSource reloads from what the editor
 * builds. Until ProjectHeader is set, ProjectType stays -1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.ProjectConfiguration;

internal class DataSourceControl : XtraUserControl
{
	private PanelControl m_MainPanel;
	private PanelControl m_DataSourceEditor;
	private readonly Container components = null;
	/// <summary>
	/// Fixed at construction: the configured editors, or an empty array when no component settings
	/// exist, so the loops below then do nothing.
	/// </summary>
	private readonly IList<DataSourceBase> m_DataSources;
	/// <summary>
	/// The editor currently shown; it is compared by reference with CurrentDataSource to decide
	/// whether a swap is needed.
	/// </summary>
	private DataSourceBase m_CurrentDataSource = null;
	private bool m_AllowPersistence = true;
	private ProjectHeaderNewControl m_ProjectHeader = null;
	private bool m_IsDestinationDataSource = false;
	private EventHandler<ConfigurationChangedEventArgs> m_ConfigurationChanged;

	/// <summary>
	/// Sets the project header display control to use with this control.
	/// </summary>
	internal ProjectHeaderNewControl ProjectHeader
	{
		set
		{
			// Assigning the same header again returns early, so the handler is not subscribed
			// twice.
			if (value == this.m_ProjectHeader) return;
			if(this.m_ProjectHeader != null)
			{
				// Detach from the old header so its changes no longer swap editors here.
				this.m_ProjectHeader.ConfigurationChanged -= this.ChangedProjectType;
			}
			this.m_ProjectHeader = value;
			if(this.m_ProjectHeader != null)
			{
				this.m_ProjectHeader.ConfigurationChanged += this.ChangedProjectType;
			}
		}
	}

	/// <summary>
	/// Sets whether this control is the Destination control (e.g. the
	/// destination Server Connection control).
	/// </summary>
	internal bool IsNewMode
	{
		set
		{
			this.m_IsDestinationDataSource = value;
			foreach (DataSourceBase dataSource in this.m_DataSources)
			{
				// Every editor gets the flag, so an editor shown after a later swap is already in
				// the right mode.
				dataSource.DataSource1 = value;
			}
		}
	}

	/// <summary>
	/// Sets the parent form for this control.
	/// </summary>
	internal Form ParentForm
	{
		set
		{
			foreach (DataSourceBase dataSource in this.m_DataSources)
			{
				dataSource.SetParent = value;
			}
		}
	}

	#region Constructors

	/// <summary>
	/// Creates a new DataSourceControl.
	/// </summary>
	public DataSourceControl()
	{
		// This call is required by the Windows.Forms Designer.
		this.InitializeComponent();
		// Loads the DataSource controls...
		if (ApplicationConfiguration.ComponentSettings != null)
		{
			this.m_DataSources = ApplicationConfiguration.ComponentSettings.DataSourceControls;
			foreach (DataSourceBase d in this.m_DataSources)
			{
				// All editors start hidden; LoadDataSourceControl shows the one matching the
				// project type.
				d.Persistent = this.Persistent;
				d.Visible = false;
				this.m_DataSourceEditor.Controls.Add(d);
			}
		}
		else
		{
			this.m_DataSources = new DataSourceBase[0];
		}
	}

	#endregion

	#region Dispose

	/// <summary>
	/// Dispose of any resources the control is using.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			this.components?.Dispose();
		}
		base.Dispose(disposing);
	}
	#endregion

	#region Designer Controls etc

	private void ControlLoaded(object sender, EventArgs e)
	{
		// Pushes the back color to the editors at load, in addition to each later
		// BackColorChanged.
		this.ColorSchemeChanged(sender, e);
	}

	private void ColorSchemeChanged(object sender, EventArgs e)
	{
		var c = this.BackColor;
		foreach (DataSourceBase d in this.m_DataSources)
		{
			d.BackColor = c;
		}
		this.m_DataSourceEditor.BackColor = c;
	}
	#region Component Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.m_MainPanel = new PanelControl();
		this.m_DataSourceEditor = new PanelControl();
		((System.ComponentModel.ISupportInitialize)(this.m_MainPanel)).BeginInit();
		this.m_MainPanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_DataSourceEditor)).BeginInit();
		this.SuspendLayout();
		// 
		// m_MainPanel
		// 
		this.m_MainPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.m_MainPanel.Controls.Add(this.m_DataSourceEditor);
		this.m_MainPanel.Dock = DockStyle.Fill;
		this.m_MainPanel.Location = new System.Drawing.Point(0, 0);
		this.m_MainPanel.Name = "m_MainPanel";
		this.m_MainPanel.Size = new Size(352, 392);
		this.m_MainPanel.TabIndex = 1;
		this.m_MainPanel.Text = "panelControl2";
		// 
		// m_DataSourceEditor
		// 
		this.m_DataSourceEditor.Appearance.BackColor = SystemColors.ControlLight;
		this.m_DataSourceEditor.Appearance.Options.UseBackColor = true;
		this.m_DataSourceEditor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.m_DataSourceEditor.Dock = DockStyle.Fill;
		this.m_DataSourceEditor.Location = new System.Drawing.Point(1, 48);
		this.m_DataSourceEditor.Name = "m_DataSourceEditor";
		this.m_DataSourceEditor.Size = new Size(350, 343);
		this.m_DataSourceEditor.TabIndex = 2;
		this.m_DataSourceEditor.Text = "panelControl1";
		// 
		// DataSourceControl
		// 
		this.Controls.Add(this.m_MainPanel);
		this.Name = "DataSourceControl";
		this.Size = new Size(352, 392);
		this.Load += this.ControlLoaded;
		this.BackColorChanged += this.ColorSchemeChanged;
		((System.ComponentModel.ISupportInitialize)(this.m_MainPanel)).EndInit();
		this.m_MainPanel.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.m_DataSourceEditor)).EndInit();
		this.ResumeLayout(false);
	}

	#endregion
	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets whether state is saved for this client
	/// application.
	/// </summary>
	public bool Persistent
	{
		get => this.m_AllowPersistence;

		set
		{
			this.m_AllowPersistence = value;
			foreach (var d in this.m_DataSources)
			{
				d.Persistent = value;
			}
		}
	}

	/// <summary>
	/// Gets the data source editor for the chosen project type.
	/// </summary>
	private DataSourceBase CurrentDataSource
	{
		get
		{
			foreach (var d in this.m_DataSources)
			{
				// The first editor whose configured project type equals ProjectType wins; with no
				// header ProjectType is -1, so only an editor typed -1 could match.
				if (ApplicationConfiguration.ComponentSettings.GetProjectType(d) == this.ProjectType)
				{
					return d;
				}
			}
			return null;
		}
	}
	#endregion
	#region Change Management

	private void LoadDataSourceControl()
	{
		this.m_DataSourceEditor.SuspendLayout();
		try
		{
			// Returning here still runs ResumeLayout in the finally block.
			if (this.m_CurrentDataSource == this.CurrentDataSource)
			{
				return;
			}
			if (this.m_CurrentDataSource != null)
			{
				// The old editor is only hidden, not removed, so it can be shown again on a later
				// switch.
				this.m_CurrentDataSource.Visible = false;
			}
			this.m_CurrentDataSource = this.CurrentDataSource;
			if (this.m_CurrentDataSource != null)
			{
				this.m_CurrentDataSource.Dock = DockStyle.Fill;
				this.m_CurrentDataSource.Visible = true;
				this.m_DataSourceEditor.Controls.Add(this.m_CurrentDataSource);
			}
		}
		finally
		{
			this.m_DataSourceEditor.ResumeLayout();
		}
	}

	private void ChangedProjectType(object sender, EventArgs e)
	{
		this.LoadDataSourceControl();
		// Passes true so subscribers refresh their mappings after the project type switch.
		this.OnConfigurationChanged(true);
	}

	/// <summary>
	/// Allows event subscribers to subscribe to the
	/// configuration changed event.
	/// </summary>
	public void AddConfigurationChangedHandler(EventHandler<ConfigurationChangedEventArgs> handler)
	{
		// The handler goes on this control and on every editor, so it hears both project-type
		// switches and editor-level changes; RemoveConfigurationChangedHandler mirrors this.
		this.m_ConfigurationChanged += handler;
		foreach (var d in this.m_DataSources)
		{
			d.ConfigurationChanged += handler;
		}
	}

	public void RemoveConfigurationChangedHandler(EventHandler<ConfigurationChangedEventArgs> handler)
	{
		this.m_ConfigurationChanged -= handler;
		foreach (var d in this.m_DataSources)
		{
			d.ConfigurationChanged -= handler;
		}
	}

	private void OnConfigurationChanged(bool refreshMappings)
	{
		this.m_ConfigurationChanged?.Invoke(this, new ConfigurationChangedEventArgs(refreshMappings));
	}
	#endregion
	#region Public Methods

	private static int GetProjectType(IDataSource dataSource)
	{
		return ApplicationConfiguration.ComponentSettings.GetProjectType(dataSource);
	}

	internal void LoadDataSource(IDataSource dataSource)
	{
		if (this.m_ProjectHeader != null)
		{
			// A destination fills the first Populate slot and passes true; a source fills the
			// second slot and passes false.
			if (this.m_IsDestinationDataSource)
			{
				this.m_ProjectHeader.Populate(dataSource, null);
				this.m_ProjectHeader.SetRequiredProjectType(true, DataSourceControl.GetProjectType(dataSource));
			}
			else
			{
				this.m_ProjectHeader.Populate(null, dataSource);
				this.m_ProjectHeader.SetRequiredProjectType(false, DataSourceControl.GetProjectType(dataSource));
			}
		}
		// The header is populated first so ProjectType reflects this data source before the editor
		// is picked and filled.
		this.LoadDataSourceControl();
		this.m_CurrentDataSource?.PopulateFrom(dataSource, this.m_IsDestinationDataSource);
	}

	/// <summary>
	/// Reloads the display from a new DataSource built by the current
	/// data source editor.
	/// </summary>
	internal void ApplyNewDataSource()
	{
		if (this.m_CurrentDataSource == null) return;
		IDataSource newValue = this.m_CurrentDataSource.GetNewDataSource();
		// A null result means the editor built nothing, and the display is left unchanged.
		if (newValue != null)
		{
			this.LoadDataSource(newValue);
		}
	}

	/// <summary>
	/// Creates a copy of the current DataSource.
	/// </summary>
	/// <returns></returns>
	internal IDataSource GetDataSource()
	{
		return this.m_CurrentDataSource?.GetNewDataSource();
	}
	#endregion
	#region Public Properties

	internal bool IsDataSourceValid
	{
		// False when no editor is shown, because comparing with true turns a null result into
		// false.
		get => this.m_CurrentDataSource?.IsValid == true;
	}

	internal int ProjectType
	{
		get
		{
			// With no header there is no chosen type, so -1 is returned.
			if (this.m_ProjectHeader == null) return -1;
			return this.m_ProjectHeader.GetChosenProjectType(this.m_IsDestinationDataSource);
		}
	}
	#endregion
}
