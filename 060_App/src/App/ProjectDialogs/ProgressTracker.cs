using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZalriLio.Shared.Controls;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DependencyViewer.Graph;

using App.Core;


namespace App.ProjectDialogs
{
	/// <summary>
	/// Progress dialog engine with which we can configure sequential task controls etc.
	/// </summary>
	internal class ProgressTracker : IProgressReporter, ICancellable
	{
	    private static readonly ResourceStrings strings;
		public bool CancelRequested = false;
		private ProgressDialogEx progressDialog;
		private GraphPanel graphPanel;
		private Project2 project;
		/// <summary>
		/// These fields are static, so the last message and percent are shared by all trackers, and
		/// ReportStatus and ReportPercent reuse the other value.
		/// </summary>
		private static string lastMessage = string.Empty;
		private static int lastPercent = 0;
		private StatusEventHandler statusHandler;

		static ProgressTracker()
		{
			strings = AppHost.CreateResourceStrings("Projects.ProjectStartProgress");
		}

		public bool Cancelled 
		{
			get { return this.CancelRequested; }
		}

		/// <summary>
		/// Invoke building of the dependency diagram, from the specified project object. 
		/// Load the objects into the project's diagram.
		/// </summary>
		public void Start(Project2 projectToLoad, IWin32Window owner, GraphPanel panel)
		{
			this.CancelRequested = false;

			// Start can be called again; the dialog from an earlier run is disposed first.
			if (progressDialog != null)
				progressDialog.Dispose();
			this.CancelRequested = false;
			this.statusHandler = null;

			this.project = projectToLoad;
			this.graphPanel = panel;

			// With no logins, the three mapping and layout steps are never run.
			if (projectToLoad.LoginCredentials.Count == 0)
			{
				// There aren't any connections, so just run the tasks without a dialog
				ExecuteTasksDirectly();
			}
			else
				// Connections are OK, so run the progress system
				ShowProgress(owner);
		}

		/// <summary>
		/// Don't create a dialog, just run through the first tasks.
		/// </summary>
		public void ExecuteTasksDirectly()
		{
			RegisterLogins();
			LoadDiagramData();
		}

		/// <summary>
		/// Progress dialog invokes a set of progress tasks with a certain configuration.
		/// </summary>
		public void ShowProgress(IWin32Window owner)
		{
			progressDialog = new ProgressDialogEx();
			progressDialog.HideMinimizeButton = true;
			progressDialog.ProgressTitle = ProgressTracker.strings["Title"];
			progressDialog.TitleAborted = ProgressTracker.strings["Aborted"];
			progressDialog.TitleCancelled = ProgressTracker.strings["Cancelled"];
			progressDialog.TitleRunning = ProgressTracker.strings["Running"];
			progressDialog.TitleSuccess = ProgressTracker.strings["Success"];
			// The dialog's choice to close automatically is saved back into the project options
			// once it closes.
			progressDialog.AutoQuitDialogBox = project.Options.HideProgressDialogs;

            List<ProgressTask> taskList = new List<ProgressTask>();
            ProgressTask step;

		    // Tasks run in the order they are added; each step relies on the data produced by the
		    // step before it.
		    step = new ProgressTask(RegisterLogins, this);
            step.TaskName = ProgressTracker.strings["TaskRegister"];
            step.ProgressText = step.TaskName;
            taskList.Add(step);

            step = new ProgressTask(LoadDiagramData, this);
            step.TaskName = ProgressTracker.strings["TaskLoad"];
            step.ProgressText = step.TaskName;
            taskList.Add(step);

            step = new ProgressTask(MapNodes, this);
            step.TaskName = ProgressTracker.strings["TaskMapNodes"];
            step.ProgressText = step.TaskName;
            taskList.Add(step);

            step = new ProgressTask(MapEdges, this);
            step.TaskName = ProgressTracker.strings["TaskMapEdges"];
            step.ProgressText = step.TaskName;
            taskList.Add(step);

            step = new ProgressTask(LayoutDiagram, this);
            step.TaskName = ProgressTracker.strings["TaskLayout"];
            step.ProgressText = step.TaskName;
            taskList.Add(step);

		    progressDialog.SetTasks(taskList);
			progressDialog.ShowDialog(owner);

			project.Options.HideProgressDialogs = progressDialog.AutoQuitDialogBox;
		}

		/// <summary>
		/// Step 1: Reset the diagram and register the servers and databases of the project's logins.
		/// </summary>
		public void RegisterLogins()
		{
			// The diagram is reset first, so registering again does not add servers twice.
			project.ResetDiagram();
			if (project.LoginCredentials.Count > 0)
				project.Diagram.Populate(project.LoginCredentials, progressDialog, this);
		}

		/// <summary>
		/// Step 2: Load the database objects and their dependencies.
		/// </summary>
		public void LoadDiagramData()
		{
			try
			{
                project.Diagram.Load(project.Options.ShowConstraintsAsDependencies, this);
				project.Diagram.SetupEngineForUI(this);
			}
			catch (Exception ex)
			{
				AppHost.ShowUnhandledError(ex, null);
				// The error is shown and then thrown again, so the progress task is marked as
				// failed.
				throw;
			}
		}

		/// <summary>
		/// Step 3: Map the objects onto diagram nodes.
		/// </summary>
		public void MapNodes()
		{
			try
			{
				project.Diagram.MapDatabaseObjectsOnly(this);
			}
			catch (Exception ex)
			{
				AppHost.ShowUnhandledError(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Step 4: Map the dependencies onto diagram edges.
		/// </summary>
		public void MapEdges()
		{
			try
			{
				project.Diagram.MapAllEdges(this);
			}
			catch (Exception ex)
			{
				AppHost.ShowUnhandledError(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Step 5: Lay out the diagram.
		/// </summary>
		public void LayoutDiagram()
		{
			try
			{
				project.Diagram.Controller.RefreshLayoutStatus(this);
			}
			catch (Exception ex)
			{
				AppHost.ShowUnhandledError(ex, null);
				throw;
			}
		}

		public void ReportMessage(string message, int percent)
		{
			if (statusHandler != null)
			{
				// Only a handler set through ICancellable.Status receives status updates.
				statusHandler(this, new StatusEventArgs(message, percent));
			}

			lastMessage = message;
			lastPercent = percent;
		}

		public void ReportStatus(string message)
		{
			ReportMessage(message, lastPercent);
		}

		public void ReportPercent(int percent)
		{
			ReportMessage(lastMessage, percent);
		}

        #region ICancellable
        void ICancellable.CancelOperation()
        {
            // Only sets a flag; registration checks it between logins, and a step that is already
            // running is not stopped.
            this.CancelRequested = true;
        }

        StatusEventHandler ICancellable.Status
        {
            get
            {
                return this.statusHandler;
            }
            set
            {
                this.statusHandler = value;
            }
        }
        #endregion ICancellable
    }
}
