using System;
using System.Collections.Generic;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ProjectChooser;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;

namespace ZalriLio.SQLToolsUI.Projects
{
	/// <summary>
	/// Abstract base for a comparison project; each side of the comparison has its own painter,
	/// sorter and data source, numbered 1 and 2.
	/// </summary>
	public abstract class IProject
	{
		public abstract DataSourcePainter PainterForDataSource1 { get; }
		public abstract DataSourcePainter PainterForDataSource2 { get; }

		public abstract IDataSourceSorter SorterForDataSource1 { get; }
		public abstract IDataSourceSorter SorterForDataSource2 { get; }

		/// <summary>
		/// Decides which side is source and which is target when choosing images.
		/// </summary>
		public abstract UISyncDirection Direction { get; }

		public abstract IDataSource DataSource1 { get; set; }
		public abstract IDataSource DataSource2 { get; set; }
		public abstract DateTime LastModified { get; set; }
		public abstract DateTime LastCompared { get; set; }
		public abstract string FileName { get; set; }

		public abstract int GroupingStyle { get; set; }

		public abstract bool RefreshFromSource();

		public abstract bool IsValid { get; }
		public abstract void ChangeSynchronizationDirection();

		public event EventHandler<EventArgs> ProjectDirtyStateChanged;
		public abstract bool Dirty { get; set; }

		/// <summary>
		/// The sender argument is ignored; the event is always raised with this project as sender.
		/// </summary>
		protected void FireProjectDirtyStateChanged(object sender)
		{
			// Copied to a local so a handler removed between the check and the call cannot cause a
			// null invocation.
			EventHandler<EventArgs> handler = ProjectDirtyStateChanged;

			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		// in order to do the right thing to seat windows that are
		// linked to the project, the calling thread needs to know when we're
		// saving.
		public abstract void SaveToDisk(string fileName);

		public abstract void ClearUserActions();
		public abstract void AddUserAction(SelectTableEvent e);

		/// <summary>
		/// Stores the chosen options, the combined option flags and the recorded table selections
		/// into the project.
		/// </summary>
		public abstract void SaveStatesIntoProject(IList<IOption> options, long allOptions, List<SelectTableEvent> userActions);

		public abstract bool NeedPasswordDataSource1 { get; }

		public abstract bool NeedPasswordDataSource2 { get; }

		public abstract bool ValidateBackingFiles();

		public abstract bool SyncToFolder { get; }

		// Let the (dalbebex) comparison engine know if the maps are equal. If we don't then it 
		// thinks we've changed the project. This is a deep and thorough comparison
		public abstract bool MappingEquals(IProject p);

		public abstract bool CaseSensitive { get; }

		/// <summary>
		/// Defaults to Loaded; subclasses override to report other states.
		/// </summary>
		public virtual ProjectItem.Status Status
		{
			get { return ProjectItem.Status.Loaded; }
		}

		public abstract UIProjectChangesEffect ChangesEffect { get; }
	}
}
