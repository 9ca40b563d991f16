/*
 * Lets the user choose one of three project actions (start a new project, edit the current one, or
 * use an existing project file) and reports the choice through GetMode and a list of Changed
 * handlers managed by AddChanged and RemoveChanged. On load it fills a list box with recent
 * project paths. Picking an entry copies its path into the text box, and typing a path selects any
 * matching entry. UpdateEnabledState recomputes which child controls are enabled from the
 * control's own Enabled flag, m_CanEditCurrent and the existing-project radio button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using ZalriLio.LogRescue.Engine;

namespace ZalriLio.LogRescue.UI
{
	internal class ProjectActionControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label m_ChooseInstructions;
		private System.Windows.Forms.RadioButton m_NewProject;
		private System.Windows.Forms.RadioButton m_BrowseExisting;
		private System.Windows.Forms.ListBox m_Filenames;
		private System.Windows.Forms.TextBox m_Filename;
		#region Nested Type: ProjectItem
		/// <summary>
		/// Wraps one recent-project path; ToString returns the path unchanged, so the list box
		/// displays it as stored.
		/// </summary>
		private class ProjectItem
		{
			#region Fields
			private string m_Path;
			#endregion

			#region Constructors
			public ProjectItem(string filename) { m_Path = filename; }
			#endregion

			#region Properties
			public string Filename { get { return m_Path; } }
            public string DisplayText { get { return m_Path; } }
			#endregion

			#region Members
			public override string ToString() { return this.DisplayText; }
			#endregion
		}
		#endregion
		private System.Windows.Forms.RadioButton m_EditCurrent;
        private System.Windows.Forms.Button m_Browse;
		private System.EventHandler m_Changed;
		/// <summary>
		/// True while UpdateSelection runs, so a CheckedChanged raised during that time (for
		/// example by a Changed handler toggling a radio button) returns at once instead of
		/// notifying again.
		/// </summary>
		private bool m_Updating;
		/// <summary>
		/// Synchronized locks on the instance, so concurrent add and remove calls cannot lose an
		/// update to the combined delegate.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void AddChanged(System.EventHandler e) { m_Changed += e; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void RemoveChanged(System.EventHandler e) { m_Changed -= e; }

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Starts true; EnableEditCurrent and DisableEditCurrent set it, and UpdateEnabledState
		/// combines it with Enabled for the edit-current radio button.
		/// </summary>
		private bool m_CanEditCurrent = true;
		public ProjectActionControl()
		{
			this.InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProjectActionControl));
            this.m_ChooseInstructions = new System.Windows.Forms.Label();
            this.m_NewProject = new System.Windows.Forms.RadioButton();
            this.m_BrowseExisting = new System.Windows.Forms.RadioButton();
            this.m_Filenames = new System.Windows.Forms.ListBox();
            this.m_Filename = new System.Windows.Forms.TextBox();
            this.m_EditCurrent = new System.Windows.Forms.RadioButton();
            this.m_Browse = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_ChooseInstructions
            // 
            this.m_ChooseInstructions.AccessibleDescription = resources.GetString("m_ChooseInstructions.AccessibleDescription");
            this.m_ChooseInstructions.AccessibleName = resources.GetString("m_ChooseInstructions.AccessibleName");
            this.m_ChooseInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ChooseInstructions.Anchor")));
            this.m_ChooseInstructions.AutoSize = ((bool)(resources.GetObject("m_ChooseInstructions.AutoSize")));
            this.m_ChooseInstructions.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ChooseInstructions.Dock")));
            this.m_ChooseInstructions.Enabled = ((bool)(resources.GetObject("m_ChooseInstructions.Enabled")));
            this.m_ChooseInstructions.Font = ((System.Drawing.Font)(resources.GetObject("m_ChooseInstructions.Font")));
            this.m_ChooseInstructions.Image = ((System.Drawing.Image)(resources.GetObject("m_ChooseInstructions.Image")));
            this.m_ChooseInstructions.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_ChooseInstructions.ImageAlign")));
            this.m_ChooseInstructions.ImageIndex = ((int)(resources.GetObject("m_ChooseInstructions.ImageIndex")));
            this.m_ChooseInstructions.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ChooseInstructions.ImeMode")));
            this.m_ChooseInstructions.Location = ((System.Drawing.Point)(resources.GetObject("m_ChooseInstructions.Location")));
            this.m_ChooseInstructions.Name = "m_ChooseInstructions";
            this.m_ChooseInstructions.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ChooseInstructions.RightToLeft")));
            this.m_ChooseInstructions.Size = ((System.Drawing.Size)(resources.GetObject("m_ChooseInstructions.Size")));
            this.m_ChooseInstructions.TabIndex = ((int)(resources.GetObject("m_ChooseInstructions.TabIndex")));
            this.m_ChooseInstructions.Text = resources.GetString("m_ChooseInstructions.Text");
            this.m_ChooseInstructions.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_ChooseInstructions.TextAlign")));
            this.m_ChooseInstructions.Visible = ((bool)(resources.GetObject("m_ChooseInstructions.Visible")));
            // 
            // m_NewProject
            // 
            this.m_NewProject.AccessibleDescription = resources.GetString("m_NewProject.AccessibleDescription");
            this.m_NewProject.AccessibleName = resources.GetString("m_NewProject.AccessibleName");
            this.m_NewProject.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_NewProject.Anchor")));
            this.m_NewProject.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_NewProject.Appearance")));
            this.m_NewProject.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_NewProject.BackgroundImage")));
            this.m_NewProject.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_NewProject.CheckAlign")));
            this.m_NewProject.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_NewProject.Dock")));
            this.m_NewProject.Enabled = ((bool)(resources.GetObject("m_NewProject.Enabled")));
            this.m_NewProject.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_NewProject.FlatStyle")));
            this.m_NewProject.Font = ((System.Drawing.Font)(resources.GetObject("m_NewProject.Font")));
            this.m_NewProject.Image = ((System.Drawing.Image)(resources.GetObject("m_NewProject.Image")));
            this.m_NewProject.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_NewProject.ImageAlign")));
            this.m_NewProject.ImageIndex = ((int)(resources.GetObject("m_NewProject.ImageIndex")));
            this.m_NewProject.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_NewProject.ImeMode")));
            this.m_NewProject.Location = ((System.Drawing.Point)(resources.GetObject("m_NewProject.Location")));
            this.m_NewProject.Name = "m_NewProject";
            this.m_NewProject.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_NewProject.RightToLeft")));
            this.m_NewProject.Size = ((System.Drawing.Size)(resources.GetObject("m_NewProject.Size")));
            this.m_NewProject.TabIndex = ((int)(resources.GetObject("m_NewProject.TabIndex")));
            this.m_NewProject.Text = resources.GetString("m_NewProject.Text");
            this.m_NewProject.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_NewProject.TextAlign")));
            this.m_NewProject.Visible = ((bool)(resources.GetObject("m_NewProject.Visible")));
            this.m_NewProject.CheckedChanged += new System.EventHandler(this.NewProject_CheckedChanged);
            // 
            // m_BrowseExisting
            // 
            this.m_BrowseExisting.AccessibleDescription = resources.GetString("m_BrowseExisting.AccessibleDescription");
            this.m_BrowseExisting.AccessibleName = resources.GetString("m_BrowseExisting.AccessibleName");
            this.m_BrowseExisting.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_BrowseExisting.Anchor")));
            this.m_BrowseExisting.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_BrowseExisting.Appearance")));
            this.m_BrowseExisting.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_BrowseExisting.BackgroundImage")));
            this.m_BrowseExisting.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_BrowseExisting.CheckAlign")));
            this.m_BrowseExisting.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_BrowseExisting.Dock")));
            this.m_BrowseExisting.Enabled = ((bool)(resources.GetObject("m_BrowseExisting.Enabled")));
            this.m_BrowseExisting.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_BrowseExisting.FlatStyle")));
            this.m_BrowseExisting.Font = ((System.Drawing.Font)(resources.GetObject("m_BrowseExisting.Font")));
            this.m_BrowseExisting.Image = ((System.Drawing.Image)(resources.GetObject("m_BrowseExisting.Image")));
            this.m_BrowseExisting.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_BrowseExisting.ImageAlign")));
            this.m_BrowseExisting.ImageIndex = ((int)(resources.GetObject("m_BrowseExisting.ImageIndex")));
            this.m_BrowseExisting.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_BrowseExisting.ImeMode")));
            this.m_BrowseExisting.Location = ((System.Drawing.Point)(resources.GetObject("m_BrowseExisting.Location")));
            this.m_BrowseExisting.Name = "m_BrowseExisting";
            this.m_BrowseExisting.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_BrowseExisting.RightToLeft")));
            this.m_BrowseExisting.Size = ((System.Drawing.Size)(resources.GetObject("m_BrowseExisting.Size")));
            this.m_BrowseExisting.TabIndex = ((int)(resources.GetObject("m_BrowseExisting.TabIndex")));
            this.m_BrowseExisting.Text = resources.GetString("m_BrowseExisting.Text");
            this.m_BrowseExisting.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_BrowseExisting.TextAlign")));
            this.m_BrowseExisting.Visible = ((bool)(resources.GetObject("m_BrowseExisting.Visible")));
            this.m_BrowseExisting.CheckedChanged += new System.EventHandler(this.BrowseExisting_CheckedChanged);
            // 
            // m_Filenames
            // 
            this.m_Filenames.AccessibleDescription = resources.GetString("m_Filenames.AccessibleDescription");
            this.m_Filenames.AccessibleName = resources.GetString("m_Filenames.AccessibleName");
            this.m_Filenames.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Filenames.Anchor")));
            this.m_Filenames.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Filenames.BackgroundImage")));
            this.m_Filenames.ColumnWidth = ((int)(resources.GetObject("m_Filenames.ColumnWidth")));
            this.m_Filenames.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Filenames.Dock")));
            this.m_Filenames.Enabled = ((bool)(resources.GetObject("m_Filenames.Enabled")));
            this.m_Filenames.Font = ((System.Drawing.Font)(resources.GetObject("m_Filenames.Font")));
            this.m_Filenames.HorizontalExtent = ((int)(resources.GetObject("m_Filenames.HorizontalExtent")));
            this.m_Filenames.HorizontalScrollbar = ((bool)(resources.GetObject("m_Filenames.HorizontalScrollbar")));
            this.m_Filenames.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Filenames.ImeMode")));
            this.m_Filenames.IntegralHeight = ((bool)(resources.GetObject("m_Filenames.IntegralHeight")));
            this.m_Filenames.ItemHeight = ((int)(resources.GetObject("m_Filenames.ItemHeight")));
            this.m_Filenames.Location = ((System.Drawing.Point)(resources.GetObject("m_Filenames.Location")));
            this.m_Filenames.Name = "m_Filenames";
            this.m_Filenames.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Filenames.RightToLeft")));
            this.m_Filenames.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_Filenames.ScrollAlwaysVisible")));
            this.m_Filenames.Size = ((System.Drawing.Size)(resources.GetObject("m_Filenames.Size")));
            this.m_Filenames.TabIndex = ((int)(resources.GetObject("m_Filenames.TabIndex")));
            this.m_Filenames.Visible = ((bool)(resources.GetObject("m_Filenames.Visible")));
            this.m_Filenames.SelectedIndexChanged += new System.EventHandler(this.Filenames_SelectedIndexChanged);
            // 
            // m_Filename
            // 
            this.m_Filename.AccessibleDescription = resources.GetString("m_Filename.AccessibleDescription");
            this.m_Filename.AccessibleName = resources.GetString("m_Filename.AccessibleName");
            this.m_Filename.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Filename.Anchor")));
            this.m_Filename.AutoSize = ((bool)(resources.GetObject("m_Filename.AutoSize")));
            this.m_Filename.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Filename.BackgroundImage")));
            this.m_Filename.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Filename.Dock")));
            this.m_Filename.Enabled = ((bool)(resources.GetObject("m_Filename.Enabled")));
            this.m_Filename.Font = ((System.Drawing.Font)(resources.GetObject("m_Filename.Font")));
            this.m_Filename.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Filename.ImeMode")));
            this.m_Filename.Location = ((System.Drawing.Point)(resources.GetObject("m_Filename.Location")));
            this.m_Filename.MaxLength = ((int)(resources.GetObject("m_Filename.MaxLength")));
            this.m_Filename.Multiline = ((bool)(resources.GetObject("m_Filename.Multiline")));
            this.m_Filename.Name = "m_Filename";
            this.m_Filename.PasswordChar = ((char)(resources.GetObject("m_Filename.PasswordChar")));
            this.m_Filename.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Filename.RightToLeft")));
            this.m_Filename.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_Filename.ScrollBars")));
            this.m_Filename.Size = ((System.Drawing.Size)(resources.GetObject("m_Filename.Size")));
            this.m_Filename.TabIndex = ((int)(resources.GetObject("m_Filename.TabIndex")));
            this.m_Filename.Text = resources.GetString("m_Filename.Text");
            this.m_Filename.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_Filename.TextAlign")));
            this.m_Filename.Visible = ((bool)(resources.GetObject("m_Filename.Visible")));
            this.m_Filename.WordWrap = ((bool)(resources.GetObject("m_Filename.WordWrap")));
            this.m_Filename.TextChanged += new System.EventHandler(this.Filename_TextChanged);
            // 
            // m_EditCurrent
            // 
            this.m_EditCurrent.AccessibleDescription = resources.GetString("m_EditCurrent.AccessibleDescription");
            this.m_EditCurrent.AccessibleName = resources.GetString("m_EditCurrent.AccessibleName");
            this.m_EditCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_EditCurrent.Anchor")));
            this.m_EditCurrent.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_EditCurrent.Appearance")));
            this.m_EditCurrent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_EditCurrent.BackgroundImage")));
            this.m_EditCurrent.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_EditCurrent.CheckAlign")));
            this.m_EditCurrent.Checked = true;
            this.m_EditCurrent.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_EditCurrent.Dock")));
            this.m_EditCurrent.Enabled = ((bool)(resources.GetObject("m_EditCurrent.Enabled")));
            this.m_EditCurrent.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_EditCurrent.FlatStyle")));
            this.m_EditCurrent.Font = ((System.Drawing.Font)(resources.GetObject("m_EditCurrent.Font")));
            this.m_EditCurrent.Image = ((System.Drawing.Image)(resources.GetObject("m_EditCurrent.Image")));
            this.m_EditCurrent.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_EditCurrent.ImageAlign")));
            this.m_EditCurrent.ImageIndex = ((int)(resources.GetObject("m_EditCurrent.ImageIndex")));
            this.m_EditCurrent.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_EditCurrent.ImeMode")));
            this.m_EditCurrent.Location = ((System.Drawing.Point)(resources.GetObject("m_EditCurrent.Location")));
            this.m_EditCurrent.Name = "m_EditCurrent";
            this.m_EditCurrent.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_EditCurrent.RightToLeft")));
            this.m_EditCurrent.Size = ((System.Drawing.Size)(resources.GetObject("m_EditCurrent.Size")));
            this.m_EditCurrent.TabIndex = ((int)(resources.GetObject("m_EditCurrent.TabIndex")));
            this.m_EditCurrent.TabStop = true;
            this.m_EditCurrent.Text = resources.GetString("m_EditCurrent.Text");
            this.m_EditCurrent.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_EditCurrent.TextAlign")));
            this.m_EditCurrent.Visible = ((bool)(resources.GetObject("m_EditCurrent.Visible")));
            this.m_EditCurrent.CheckedChanged += new System.EventHandler(this.EditCurrent_CheckedChanged);
            // 
            // m_Browse
            // 
            this.m_Browse.AccessibleDescription = resources.GetString("m_Browse.AccessibleDescription");
            this.m_Browse.AccessibleName = resources.GetString("m_Browse.AccessibleName");
            this.m_Browse.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Browse.Anchor")));
            this.m_Browse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Browse.BackgroundImage")));
            this.m_Browse.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Browse.Dock")));
            this.m_Browse.Enabled = ((bool)(resources.GetObject("m_Browse.Enabled")));
            this.m_Browse.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_Browse.FlatStyle")));
            this.m_Browse.Font = ((System.Drawing.Font)(resources.GetObject("m_Browse.Font")));
            this.m_Browse.Image = ((System.Drawing.Image)(resources.GetObject("m_Browse.Image")));
            this.m_Browse.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Browse.ImageAlign")));
            this.m_Browse.ImageIndex = ((int)(resources.GetObject("m_Browse.ImageIndex")));
            this.m_Browse.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Browse.ImeMode")));
            this.m_Browse.Location = ((System.Drawing.Point)(resources.GetObject("m_Browse.Location")));
            this.m_Browse.Name = "m_Browse";
            this.m_Browse.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Browse.RightToLeft")));
            this.m_Browse.Size = ((System.Drawing.Size)(resources.GetObject("m_Browse.Size")));
            this.m_Browse.TabIndex = ((int)(resources.GetObject("m_Browse.TabIndex")));
            this.m_Browse.Text = resources.GetString("m_Browse.Text");
            this.m_Browse.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Browse.TextAlign")));
            this.m_Browse.Visible = ((bool)(resources.GetObject("m_Browse.Visible")));
            this.m_Browse.Click += new System.EventHandler(this.Browse_Click);
            // 
            // $this
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.m_Browse);
            this.Controls.Add(this.m_EditCurrent);
            this.Controls.Add(this.m_Filename);
            this.Controls.Add(this.m_Filenames);
            this.Controls.Add(this.m_BrowseExisting);
            this.Controls.Add(this.m_NewProject);
            this.Controls.Add(this.m_ChooseInstructions);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "ProjectActionControl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.EnabledChanged += new System.EventHandler(this.ProjectActionControl_EnabledChanged);
            this.Load += new System.EventHandler(this.ProjectActionControl_Load);
            this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// The list is filled first because UpdateEnabledState hides the list box when it has no
		/// items.
		/// </summary>
		private void ProjectActionControl_Load(object sender, EventArgs e)
		{
			this.LoadRecentProjects();
			this.UpdateEnabledState();
		}
		#region Actions Selection Event Handling
		private void UpdateSelection()
		{
			if (m_Updating) { return;}
			m_Updating = true;
			this.UpdateEnabledState();
			this.OnChanged();
			m_Updating = false;
		}
		private void NewProject_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateSelection();
		}
		private void EditCurrent_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateSelection();
		}
		private void BrowseExisting_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateSelection();
		}
		/// <summary>
		/// When the selection is cleared (index -1), the text box keeps its text, but handlers are
		/// still notified.
		/// </summary>
		private void Filenames_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_Filenames.SelectedIndex >= 0)
			{
				ProjectActionControl.ProjectItem x = m_Filenames.Items[m_Filenames.SelectedIndex] as ProjectActionControl.ProjectItem;
				if (x != null)
				{
					m_Filename.Text = x.Filename;
				}
			}
			this.OnChanged();
			this.UpdateEnabledState();
		}
		/// <summary>
		/// Throws ThreadStateException when called off the control's thread, so handlers only ever
		/// run on the UI thread.
		/// </summary>
		protected void OnChanged()
		{
		    if (InvokeRequired) throw new System.Threading.ThreadStateException();					
		  
			if (m_Changed != null) m_Changed(this, EventArgs.Empty);
		}
		#endregion

		private void ProjectActionControl_EnabledChanged(object sender, EventArgs e)
		{
			this.UpdateEnabledState();
		}
		/// <summary>
		/// Example: with the control enabled and the existing-project radio unchecked, the text
		/// box, browse button and list box are disabled and any list selection is cleared. The list
		/// box is visible only when it holds at least one item.
		/// </summary>
		private void UpdateEnabledState()
		{
			bool enabled = base.Enabled;
			m_NewProject.Enabled = enabled;
			m_EditCurrent.Enabled = enabled && m_CanEditCurrent;
			m_BrowseExisting.Enabled = enabled;
			m_Filename.Enabled = enabled && m_BrowseExisting.Checked;
			m_Browse.Enabled = enabled && m_BrowseExisting.Checked;
			m_Filenames.Enabled = enabled && m_BrowseExisting.Checked;
			if (!m_Filenames.Enabled)
			{
				m_Filenames.ClearSelected();
			}
			bool visible = m_Filenames.Items != null && m_Filenames.Items.Count > 0;
			m_Filenames.Visible = visible;
		}
		/// <summary>
		/// The new-project radio wins over the existing-project radio. If neither is checked,
		/// edit-current is returned, even when that radio button is disabled.
		/// </summary>
		public ProjectAction GetMode()
		{
			if (m_NewProject.Checked)
			{
				return ProjectAction.NEW_PROJECT;
			}
			if (m_BrowseExisting.Checked)
			{
				return ProjectAction.USE_EXISTING_PROJECT;
			}
			else
			{
				return ProjectAction.EDIT_CURRENT_PROJECT;
			}
		}
		#region Events
		/// <summary>
		/// Security and argument exceptions leave the list empty; any other exception propagates.
		/// Each call replaces all items.
		/// </summary>
		private void LoadRecentProjects()
		{
			string[] filenames;
			try
			{
				filenames = RescueUtilities.GetRecentProjects();
			}
			catch (System.Security.SecurityException)
			{
                filenames = new string[0];
			}
			catch (System.ArgumentException)
			{
				filenames = new string[0];
			}
            
			System.Windows.Forms.ListBox.ObjectCollection items = m_Filenames.Items;
			if (items == null) items = new System.Windows.Forms.ListBox.ObjectCollection(m_Filenames);
			items.Clear();
			foreach (string path in filenames)
				items.Add(new ProjectActionControl.ProjectItem(path));
			m_Filenames.Refresh();
		}
		private void Browse_Click(object sender, EventArgs e)
		{
			// A null result leaves the text box unchanged and sends no notification.
			string filename = ProjectFileService.ChooseProjectFile(this, Messages.GetString("CAPTION_BROWSEPROJECT"));
			if (filename != null)
			{
				m_Filename.Text = filename;
				this.OnChanged();
			}
		}
		private void Filename_TextChanged(object sender, EventArgs e)
		{
			// Matching ignores case, so "c:\logs\a.prj" selects a stored "C:\Logs\A.prj". If
			// nothing matches, the selection is cleared and handlers are notified.
			string text = m_Filename.Text.ToUpper();
			for (int k = 0; k < m_Filenames.Items.Count; ++k)
			{
				ProjectActionControl.ProjectItem p = m_Filenames.Items[k] as ProjectActionControl.ProjectItem;
				if (p != null && p.Filename.ToUpper() == text)
				{
					// Setting SelectedIndex raises SelectedIndexChanged, which notifies listeners
					// itself, so returning here avoids a second notification. When k is already
					// selected no event fires, so listeners are notified here.
					if (m_Filenames.SelectedIndex == k)
					{
						this.OnChanged();
						return;
					}
					m_Filenames.SelectedIndex = k;
					return;
				}
			}
			m_Filenames.SelectedIndex = -1;
			this.OnChanged();
		}
		#endregion
		/// <summary>
		/// Only re-enables the radio button if the control itself is enabled; the other children
		/// are left as they are.
		/// </summary>
		public void EnableEditCurrent()
		{
			m_CanEditCurrent = true;
			if (!m_EditCurrent.Enabled)
			{
				m_EditCurrent.Enabled = base.Enabled;
			}
		}
		public void DisableEditCurrent()
		{
			// The radio button's Checked state is left alone, so GetMode can still return
			// EDIT_CURRENT_PROJECT.
			m_CanEditCurrent = false;
			if (m_EditCurrent.Enabled)
			{
				m_EditCurrent.Enabled = false;
			}
		}
	}
}
