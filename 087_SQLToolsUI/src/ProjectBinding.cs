using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ProjectChooser;
using ZalriLio.SQLToolsUI.StringFilter;

/// <summary>
/// The project grid's data source: the projects of one folder, read by a ProjectItemList on a pool
/// thread, narrowed to those matching FilterPhrase. Refreshing and Refreshed are raised on the owner
/// control's thread.
/// </summary>
internal sealed class ProjectBinding : BindingList<ProjectItem>, IDisposable
{
	private readonly ProjectItemList m_Updater;
	private readonly Control m_Owner;
	private readonly List<ProjectItem> m_AllItems = new List<ProjectItem>();
	private string m_FilterPhrase = string.Empty;

	public event EventHandler Refreshing;
	public event EventHandler Refreshed;

	public ProjectBinding(string directory, Control owner)
	{
		m_Owner = owner;
		m_Updater = new ProjectItemList(directory);
		m_Updater.AddLoadStarted(delegate { OnOwnerThread(Refreshing); });
		m_Updater.AddProjectsChanged(delegate(ProjectItemList list, ProjectListChangedEventArgs e) {
			if (e.Updated) {
				OnOwnerThread(delegate(object sender, EventArgs args) { Rebuild(); Raise(Refreshed); });
			}
		});
	}

	public ProjectItemList ProjectListUpdater
	{
		get { return m_Updater; }
	}

	/// <summary>
	/// Setting it reads the new folder.
	/// </summary>
	public string Directory
	{
		get { return m_Updater.CurrentDirectory; }
		set { m_Updater.RequestLoad(value); }
	}

	/// <summary>
	/// Reads the current folder again.
	/// </summary>
	public void RefreshList()
	{
		m_Updater.RequestLoad(null);
	}

	public bool IsValid
	{
		get { return m_Updater.Successful; }
	}

	public Exception LastFailureReason
	{
		get { return m_Updater.Error; }
	}

	/// <summary>
	/// Every project of the folder, whatever the filter.
	/// </summary>
	public IList<ProjectItem> AllItems
	{
		get { return m_AllItems; }
	}

	/// <summary>
	/// Words all of which a shown project must match; empty shows every project.
	/// </summary>
	public string FilterPhrase
	{
		get { return m_FilterPhrase; }
		set
		{
			m_FilterPhrase = value ?? string.Empty;
			ApplyFilter();
		}
	}

	/// <summary>
	/// The index of the shown project with that file (case ignored), or -1.
	/// </summary>
	public int IndexOfFilename(string filename)
	{
		for (int i = 0; i < Count; i++) {
			if (string.Equals(this[i].Filename, filename, StringComparison.OrdinalIgnoreCase)) {
				return i;
			}
		}
		return -1;
	}

	private void Rebuild()
	{
		m_AllItems.Clear();
		m_AllItems.AddRange(m_Updater);
		ApplyFilter();
	}

	private void ApplyFilter()
	{
		RaiseListChangedEvents = false;
		Clear();
		if (m_FilterPhrase.Trim().Length == 0) {
			foreach (ProjectItem item in m_AllItems) {
				Add(item);
			}
		} else {
			foreach (int index in new Filter<ProjectItem>(m_AllItems).IndexesForFilterPhrase(m_FilterPhrase)) {
				Add(m_AllItems[index]);
			}
		}
		RaiseListChangedEvents = true;
		ResetBindings();
	}

	private void OnOwnerThread(EventHandler handler)
	{
		if (handler == null) {
			return;
		}
		if (m_Owner != null && m_Owner.IsHandleCreated && m_Owner.InvokeRequired) {
			m_Owner.BeginInvoke(handler, this, EventArgs.Empty);
		} else {
			handler(this, EventArgs.Empty);
		}
	}

	private void Raise(EventHandler handler)
	{
		if (handler != null) {
			handler(this, EventArgs.Empty);
		}
	}

	public void Dispose()
	{
		m_Updater.Cancel();
	}
}

/// <summary>
/// Which projects a browsed folder lists; the grid keeps it, and no caller names a value.
/// </summary>
internal enum ProjectListScope
{
}
