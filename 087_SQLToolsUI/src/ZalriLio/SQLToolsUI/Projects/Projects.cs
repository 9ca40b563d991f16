namespace ZalriLio.SQLToolsUI.Projects
{
	/// <summary>
	/// Flags describing the data source image style.
	/// </summary>
	[System.Flags]
	public enum DataSourceImageStyle
	{
		/// <summary>
		/// Image size mask.
		/// </summary>
		ImageSizeFlags = 7,

		/// <summary>
		/// 32 by 32 pixel image size.
		/// </summary>
		Size32 = 0,

		/// <summary>
		/// 24 by 24 pixel image size.
		/// </summary>
		Size24 = 1,

		/// <summary>
		/// 16 by 16 pixel image size.
		/// </summary>
		Size16 = 2,


		/// <summary>
		/// Image type mask.
		/// </summary>
		ImageTypeFlags = (8 - 1) * 8,

		/// <summary>
		/// Inactive image for the first data source.
		/// </summary>
		TypeInactiveLeft = 0,

		/// <summary>
		/// Inactive image for the second data source.
		/// </summary>
		TypeInactiveRight = 1 * 8,

		/// <summary>
		/// Active image for the first data source. 
		/// </summary>
		TypeLeft = 2 * 8,

		/// <summary>
		/// Active image for the second data source.
		/// </summary>
		TypeRight = 3 * 8,
	}

	/// <summary>
	/// Provides data source object properties used for sorting purposes.
	/// </summary>
	public interface IDataSourceSorter
	{
		/// <summary>
		/// Property used for sorting by database.
		/// </summary>
		string DatabaseText 
		{
			// Text compared when sorting data sources by database.
			get;
		}

		/// <summary>
		/// Property used for sorting by server.
		/// </summary>
		string ServerText 
		{
			// Text compared when sorting data sources by server.
			get;
		} 
	}

	/// <summary>
	/// Describes an object that can execute mapping tasks.
	/// </summary>
	public interface IMappingExecutor : System.IDisposable
	{
		/// <summary>
		/// Adds a listener to this object.
		/// </summary>
		/// <param name="listener">A listener for the shared mapping controller.</param>
		void AddListener(ISharedMappingControllerListener listener);

		/// <summary>
		/// Removes a listener from this object. 
		/// </summary>
		/// <param name="listener">A listener for the shared mapping controller.</param>
		void RemoveListener(ISharedMappingControllerListener listener);

		/// <summary>
		/// Starts the execution.
		/// </summary>
		/// <param name="refresh">True if the mapping tasks should be performed again on the underlying objects, 
		/// for example, due to changes to the project settings.</param>
		void StartMapping(bool refresh);

		/// <summary>
		/// Causes any execution of mapping tasks to stop. 
		/// </summary>
		void CancelMapping();

		/// <summary>
		/// Property representing the engine controller associated with this mapping controller.
		/// </summary>
		ZalriLio.SQLToolsUI.ApplicationHandling.IController Controller
		{
			// Engine controller this executor runs mapping tasks for; a project utility can also
			// look up the executor by it for cleanup.
			get;
		}  

		/// <summary>
		/// Current state just for show, accessed by StatusBarButton 
		/// to generate what to show in the ButtonDescription text field of ToolTipInfo
		/// </summary>
		int CurrentPercentage
		{
			// Progress value only for display in the status bar tooltip; nothing here makes it
			// drive task logic.
			get;
		}

		/// <summary>
		/// Current state just for show, accessed by StatusBarButton 
		/// to generate what to show in the ButtonDescription text field of ToolTipInfo
		/// </summary>
		string CurrentText
		{
			// Display-only text shown next to the progress value in the tooltip.
			get;
		}

		/// <summary>
		/// Current state just for show, accessed by StatusBarButton 
		/// to generate what to show in the ButtonDescription text field of ToolTipInfo
		/// </summary>
		string CurrentTaskName
		{
			// Display-only name of the task now running, shown in the tooltip.
			get;
		}

		/// <summary>
		/// Method used to fix the bug where the user switches from the schema tab to the data tab
		/// without stopping the mapper, and then back again.
		/// </summary>
		void ForceRefreshOfDisplay(System.Collections.Generic.IList<ZalriLio.DalbeBex.Engine.SelectTableEvent> ste); 
	}

	/// <summary>
	/// Provides a method to load projects from a project file.
	/// </summary>
	public interface IProjectLoader
	{ 
		/// <summary>
		/// Loads a project from the project file.
		/// </summary>
		/// <param name="filename">The project filename.</param>
		/// <returns>The loaded project object. Must be ready for mapping to be applied.</returns>
		IProject LoadProject(string filename);
	}

	/// <summary>
	/// Provides project utility methods.
	/// </summary>
	public interface IProjectUtilities
	{
		/// <summary>
		/// Returns a new or existing mapping controller for the given engine controller and project.
		/// </summary>
		/// <param name="engineController">The controller object for the engine link.</param>
		/// <param name="pc">A project configuration object.</param>
		/// <param name="p">A project object.</param>
		/// <param name="options">A list of options.</param>
		/// <param name="allOptions">The all options object.</param>
		IMappingExecutor GetMappingExecutor(ZalriLio.SQLToolsUI.ApplicationHandling.IController engineController, ZalriLio.SQLToolsUI.ProjectConfiguration.ProjectConfiguration pc, IProject p, System.Collections.Generic.IList<ZalriLio.SQLToolsUI.ProjectConfiguration.Options.IOption> options, long allOptions);

		/// <summary>
		/// Creates a new controller for the project.
		/// </summary>
		/// <param name="p">A project object.</param>
		/// <returns>The newly created project object.</returns>
		ZalriLio.SQLToolsUI.ApplicationHandling.IController NewControllerForProject(IProject p);

		/// <summary>
		/// Gets the file extension of project files.
		/// </summary>
		string ProjectFileExtension
		{
			// The single extension used when saving or opening project files; the chooser list
			// below may hold more.
			get;
		}

		/// <summary>
		/// Gets the file extensions used by the project chooser.
		/// </summary>
		System.Collections.Generic.IEnumerable<string> ProjectFileExtensionsForProjectChooser
		{
			// Every extension the project chooser lists, so older or related project files can be
			// offered as well.
			get;
		}

		/// <summary>
		/// Returns the data source painter to use for the given <see cref="ZalriLio.Shared.SQL.IDataSource"/> object.
		/// </summary>
		/// <param name="ds">The data source model object: either <see cref="ZalriLio.Shared.SQL.IDataSource"/> or one
		/// of the inherited classes.</param>
		/// <returns>The appropriate <see cref="ZalriLio.SQLToolsUI.Projects.DataSourcePainter"/> for these classes.</returns>
		DataSourcePainter PainterForDataSource(ZalriLio.Shared.SQL.IDataSource ds);

		/// <summary>
		/// Returns a clone of the indicated project.
		/// </summary>
		/// <param name="p">A project object.</param>
		/// <returns>A clone of the project <paramref name="p"/>.</returns>
		IProject Clone(IProject p);

		/// <summary>
		/// Returns a new project.
		/// </summary>
		/// <returns>A new project object.</returns>
		IProject NewProject();

		/// <summary>
		/// Gets the trimming to use for a <see cref="ZalriLio.Shared.SQL.IDataSource"/> object.
		/// </summary>
		/// <param name="ds">A data source object.</param>
		/// <returns>The trimming to use.</returns>
		System.Drawing.StringTrimming Trimming(ZalriLio.Shared.SQL.IDataSource ds);

		/// <summary>
		/// Project folder.
		/// </summary>
		string ProjectFolder
		{
			// Folder used as the default location for project files.
			get;
		}

		/// <summary>
		/// Cleans up any resources associated with the mapping controller.
		/// </summary>
		void DeleteMappingExecutor(ZalriLio.SQLToolsUI.ApplicationHandling.IController c);
	}

	/// <summary>
	/// Describes a listener for asynchronous events on a shared mapping controller.
	/// </summary>
	public interface ISharedMappingControllerListener
	{ 
		/// <summary>
		/// Occurs when an exception is thrown by the shared mapping controller.
		/// </summary>
		/// <param name="exMessage">The message associated with the exception.</param>
		void ExceptionOccured(string exMessage);

		/// <summary>
		/// Occurs when the mapping has been refreshed on the underlying controller.
		/// </summary>
		void RefreshMapping();

		/// <summary>
		/// Occurs when no more mapping tasks are executing.
		/// </summary>
		void TasksFinished();

		/// <summary>
		/// Occurs when some mapping tasks have started executing.
		/// </summary>
		void TasksStarting();

		/// <summary>
		/// Occurs when a task is cancelled.
		/// </summary>
		void CancelledTask();
	}

	/// <summary>
	/// <para><b>UIProjectChangesEffect</b> specifies whether a modification of some
	/// project property makes the displayed comparison results stale and requires
    /// recomparison; most options that do not apply "immediately" need recomparison.</para>
	/// 
	/// <para>For example, 
	///	<list type="bullet">
	///		<item> 
	///		<description>Both ends connected to SQL Server databases, and RefreshLocked changed from true to false requires
	///		recomparison because user code may have been altered between what is stored in the 
	///		project file and the reality carried over to the mapper.
	///		</description>
	///		</item> 
	///		<item> 
	///		<description>RefreshLocked changed from false to true requires no recomparison generally,
	///		because at the time it's toggled from false to true, the cached user code should 
	///		still be in sync with what drives the mapper.
	///		</description>
	///		</item> 
	///		<item> 
	///		<description>ObjectTypesToInclude option should lead to recomparison even if
	///		RefreshLocked was true before, because this is an explicit request to have
	///		the source data read again.
	///		</description>
	///		</item> 
	///	</list>
	/// </para>
	/// </summary>
	public enum UIProjectChangesEffect
	{
		/// <summary>
		/// Project property does not apply or has no immediate effect.
		/// </summary>
		None,

		/// <summary>
		/// A Compare is required before the result is displayed.
		/// </summary>
		NeedReCompare
	}

	/// <summary>
	/// Specifies the orientation of an asynchronous task; either from data source one to two
	/// or from data source two to one.
	/// </summary>
	public enum UISyncDirection
	{
		/// <summary>
		/// Data source one is the source and data source two the target.
		/// </summary>
		From1To2,
		/// <summary>
		/// Data source two is the source and data source one the target.
		/// </summary>
		From2To1
	}
}
