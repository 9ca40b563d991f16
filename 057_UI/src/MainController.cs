using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Threading;

using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.IIS;
using ZalriLio.Update;
using Version = System.Version;
using ZalriLio.Profiler.Transfer;
using ProfilerType = ZalriLio.Profiler.Engine.ProfilerType;

// Main controller - interacts with the profiler state and the main form
sealed class MainController
{
	delegate IProfilerResults GetResultsDelegate();
	delegate void ResultsAvailableHandler(IProfilerResults results);
	delegate void StopProfilingDelegate();

	string m_LockString = "LockString";
	ProfilerState m_Controller;
	TestHarnessController m_TestHarness;
	ProjectWizardForm m_ProjectWizard;
	ManualResetEvent m_ManualResetEvent = new ManualResetEvent(true);
	AutoResetEvent m_AutoResetEvent = new AutoResetEvent(true);

	private static MainController _instance = new MainController();

	public static MainController Instance
	{
		get { return _instance; }
	}

	private MainController()
	{
		m_Controller = ProfilerState.GetInstance();
		m_TestHarness = new TestHarnessController();

		m_TestHarness.AddExited(new EventHandler(TestHarnessExited));

		m_Controller.AddProjectChanged(new EventHandler(this.ProjectChanged));
	}

	public void ExecuteCommand(string command, Object parameter)
	{
		switch (command)
		{
			case "NewFile":
				this.NewProject();
				break;
			case "SaveFile":
				this.SaveProject();
				break;
			case "SaveFileAs":
				this.MenuFile_SaveProject_As();
				break;
			case "SaveResults":
				IProfilerResults profilerResults = (IProfilerResults)parameter;
				this.SaveResults(profilerResults);
				break;
			case "CloseResults":
				IProfilerResults results = (IProfilerResults)parameter;
				this.CloseResults(results);
				break;
			case "CloseAllResults":
				this.CloseAllResults();
				break;
			case "SaveResultsAs":
				IProfilerResults profilerResults2 = (IProfilerResults)parameter;
				if (profilerResults2 == null) break;
				this.SaveResultsAs(profilerResults2);
				break;
			case "OpenFile":
				this.OpenProject();
				break;
			case "OpenFileWithName":
				String filename = (String)parameter;
				this.Load_ANTS_Profiler_File(filename);
				break;
			case "OpenResults":
				this.OpenResults();
				break;
			case "StartProfiling":
				this.StartProfiling();
				break;
			case "StopProfiling":
				this.StopProfiling();
				break;
			case "GetSnapshot":
				this.MenuProfile_Snapshot();
				break;
			case "ResetProfiler":
				this.MenuProfile_Reset();
				break;
			case "EnableProfiler":
				this.MenuProfile_Enable();
				break;
			case "DisableProfiler":
				this.MenuProfile_Disable();
				break;
			case "EditProject":
				this.EditProject();
				break;
			case "About":
				this.HelpAbout();
				break;
			case "Help":
				this.ShowHelp();
				break;
			case "CheckForUpdates":
				this.HelpCheckForUpdates();
				break;
			case "Exit":
				this.MenuFile_Exit();
				break;
			case "Explorer":
				this.MenuView_Explorer();
				break;
			case "Editor":
				this.MenuView_Editor();
				break;
			case "Callstack":
				this.MenuView_Callstack();
				break;
			case "Details":
				this.MenuView_DetailsView();
				break;
			case "Summary":
				this.MenuView_SummaryView();
				break;
			case "Methods":
				this.MenuView_Methods();
				break;
			case "Classes":
				this.MenuView_Classes();
				break;
			case "Objects":
				this.MenuView_Objects();
				break;
			case "StartPage":
				this.MenuView_StartPage();
				break;
			case "Print":
				this.MenuFile_Print();
				break;
			case "Back":
				this.MenuView_Back();
				break;
			case "Forward":
				this.MenuView_Forward();
				break;
			case "Export":
				this.Export();
				break;
			case "ForceGC":
				this.MenuProfile_ForceGC();
				break;
		}
	}

	public void CloseWizard()
	{
		if (Thread.CurrentThread.Name == "MainThread")
		{
			Thread thread = new Thread(new ThreadStart(CloseWizard));
			thread.Start();
			return;
		}

		m_AutoResetEvent.WaitOne();
		m_ManualResetEvent.Reset();
		if (m_ProjectWizard != null)
		{
			AppSettings.MainWindow.Invoke(new MethodInvoker(m_ProjectWizard.Close));
			m_ManualResetEvent.WaitOne();
		}
		m_AutoResetEvent.Set();
	}

	// Invoked from the main menu
	public void EditProject()
	{
		Logger.WriteLine("EditProjectClosingWizard start");

		if (Thread.CurrentThread.Name == "MainThread")
		{
			Thread thread = new Thread(new ThreadStart(EditProject));
			thread.Start();
			return;
		}

		m_AutoResetEvent.WaitOne();
		m_ManualResetEvent.Reset();
		if (m_ProjectWizard != null)
		{
			AppSettings.MainWindow.Invoke(new MethodInvoker(m_ProjectWizard.Close));
			m_ManualResetEvent.WaitOne();
		}

		AppSettings.MainWindow.Invoke(new MethodInvoker(ShowEditProject));
	}

	void ShowEditProject()
	{
		try
		{
			if (AppSettings.CurrentLicenseType == LicenseType.Deactivated)
			{
				m_AutoResetEvent.Set();
				m_ManualResetEvent.Set();
				return;
			}

			// Don't show the wizard if there is a profiling session going on
			if (m_Controller.IsProfiling)
			{
				MessageBox.Show("There is a profiling session running - please wait until it has finished.", "Profiling session",
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				m_ManualResetEvent.Set();
				m_AutoResetEvent.Set();
				return;
			}


			m_ProjectWizard = new ProjectWizardForm();
			m_AutoResetEvent.Set();

			m_ProjectWizard.CurrentProject = m_Controller.Project;
			Logger.WriteLine("About to show wizard");
			DialogResult dialogResult = m_ProjectWizard.ShowDialog(AppSettings.MainWindow);
			Logger.WriteLine("Wizard dialog returned");
			// Wizard form modal loop has exited - release the image list and all the images within it
			m_ProjectWizard.Dispose();
			m_ProjectWizard = null;
			AppSettings.MainWindow.UpdateProfilingCommands();
			// If OK has been pressed, ask the user if they want to start profiling
			if (dialogResult == DialogResult.OK)
			{
				DesiredPrivilegesForProcess();
			}
			// Set the status bar
			AppSettings.MainWindow.SetStatusMessage("Ready");
			m_ManualResetEvent.Set();
		}
		catch (NullReferenceException e)
		{
			MessageBox.Show(String.Format("There was a problem showing the wizard:{0}", e.Message));
			Logger.WriteLine("There was a problem showing the wizard:{0}\n{1}", e.Message, e.StackTrace);
			throw;
		}
	}

	void DesiredPrivilegesForProcess()
	{
		string requestText = String.Format("Do you want to start profiling {0} now?", m_Controller.Project.Description);
		DialogResult response = MessageBox.Show(requestText, "Start profiling", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

		if (response == DialogResult.Yes)
		{
			StartProfiling();
		}
	}

	// Receives the project changed notification
	private void ProjectChanged(object sender, EventArgs e)
	{
		AppSettings.MainWindow.SetDisableProfilerDown(m_Controller.Project.ProfilerEnabled);
		this.EditProject();
	}

	private void HelpAbout()
	{
		AboutForm aboutBox = new AboutForm();
		aboutBox.ShowDialog();
		aboutBox.Dispose();
	}

	// Called from the UI when the user has requested a help topic
	public void ShowHelp()
	{
		ProfilerUtilities.RefreshControl(AppSettings.MainWindow);
	}

	// Called from the menu to check for updates
	private void HelpCheckForUpdates()
	{
		// The client's instance check is obsolete (it throws); its dialog is the written way in.
		UpdateClient.OpenDialog(AppSettings.MainWindow, null, "ANTS Profiler", "ANTS Profiler");
	}

	private void MenuFile_Exit()
	{
		AppSettings.MainWindow.Close();
	}

	// Called to load a saved results file
	public void OpenResults()
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		// Use the last used results directory
		openFileDialog.InitialDirectory = AppSettings.ResultsDirectory;
		openFileDialog.Filter = "ANTS Profiler results (*.profilerresults)|*.profilerresults";
		openFileDialog.FilterIndex = 1;
		openFileDialog.RestoreDirectory = true;

		if (openFileDialog.ShowDialog() == DialogResult.OK)
		{
			LoadResults(openFileDialog.FileName, true);
		}
	}

	// Loads a saved profiler results file
	public IProfilerResults LoadResults(string filename, bool fUpdateCurrentProject)
	{
		try
		{
			// Set the cursor
			Cursor.Current = Cursors.WaitCursor;
			// Load the old results from disk
			IProfilerResults profilerResults = ProfilingSession.LoadProfilerResultsFromDisk(filename);
			if (fUpdateCurrentProject)
			{
				m_Controller.SetProject(profilerResults.Project);
			}
			UpdateProfilerView(profilerResults);
			// Add the file to the MRU list
			AppSettings.AddRecentReportFile(filename);
			AppSettings.ResultsDirectory = Path.GetDirectoryName(filename);
			return profilerResults;
		}
		catch (SerializerException ex)
		{
			MessageBox.Show("Unable to open the profiler results file:\n\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		catch (Exception e)
		{
			ProfilerUtilities.WriteEventLog("Unable to open results file - exception details " + e.Message, EventLogEntryType.Error);
			MessageBox.Show("Unable to open the profiler results file:\n\nPlease see the event log for more details", "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		return null;
	}

	// Loads a ANTS Profiler profile
	private void Load_ANTS_Profiler_File(string filename)
	{
		// Check if the file has a .profiler extension - if so, offer to save the current project first
		bool bProjectFile = filename.ToLower().EndsWith(".profiler");
		if (bProjectFile)
		{
			if (!ConfirmSaveProject())
			{
				return;
			}
		}

		try
		{
			// Set the cursor
			Cursor.Current = Cursors.WaitCursor;
			// Load the profile file
			Project newProject = ProjectLoader.OpenProjectFromPath(filename);
			if (newProject != null)
			{
				m_Controller.ChangeProject(newProject);
			}
		}
		catch (Exception exception)
		{
			ProfilerUtilities.WriteEventLog("Unable to open profiler file - exception details " + exception.Message, EventLogEntryType.Error);
			MessageBox.Show("Unable to open the ANTS Profiler file:\n\nPlease check the event log for more information",
				"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		finally
		{
			AppSettings.MainWindow.ResetCursor();
		}
	}

	// Called from the UI
	public void OpenProject()
	{
		// Don't show the dialog if there a profiling session running
		if (m_Controller.IsProfiling)
		{
			MessageBox.Show("There is a profiling session running - please wait until it has finished.", "Profiling session",
				MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return;
		}

		if (!ConfirmSaveProject())
		{
			return;
		}


		try
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			// Use the last used directory
			openFileDialog.InitialDirectory = AppSettings.ProjectDirectory;
			openFileDialog.Filter = "ANTS Profiler Projects (*.profiler)|*.profiler|ANTS Profiler Results (*.profilerresults)|*.profilerresults";
			openFileDialog.FilterIndex = 1;

			// Show the dialog
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				// Set the cursor
				Cursor.Current = Cursors.WaitCursor;
				// Load the profile file
				Project newProject = ProjectLoader.OpenProjectFromPath(openFileDialog.FileName);
				if (newProject != null)
				{
					m_Controller.ChangeProject(newProject);
				}
			}
		}
		catch (Exception exception)
		{
			ProfilerUtilities.WriteEventLog("Unable to open profiler file - exception details " + exception.Message, EventLogEntryType.Error);
			MessageBox.Show("Unable to open the ANTS Profiler file:\n\nPlease check the event log for more information",
				"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	// Called from the UI
	public void NewProject()
	{
		// Don't create a new project if there a profiling session running
		if (m_Controller.IsProfiling)
		{
			MessageBox.Show("There is a profiling session running - please wait until it has finished.", "Profiling session",
				MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return;
		}

		if (!ConfirmSaveProject())
		{
			return;
		}

		m_Controller.ChangeProject(m_Controller.CreateEmptyProject());
	}

	// Called before loading any project/results
	// Should be called to ensure that you don't open a new one on top of an unsaved one and loose data
	// Returns true to continue the load, false to cancel
	public bool ConfirmSaveProject()
	{
		if (m_Controller.IsDirty() == false)
		{
			return true;
		}

		switch (MessageBox.Show("Do you want to save the changes you have made to your ANTS Profiler project?",
			"Save changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
		{
			// Don't save changes
			case DialogResult.No:
				return true;
			// Cancel
			case DialogResult.Cancel:
				return false;
			// Save the changes
			case DialogResult.Yes:
				if (!this.SaveProject())
				{
					return false;
				}
				return true;
		}

		return false;
	}

	// Called from the UI
	private bool MenuFile_SaveProject_As()
	{
		try
		{
			// Use a save file dialog
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Title = "Save Project As";
			saveFileDialog.InitialDirectory = AppSettings.ProjectDirectory;
			saveFileDialog.Filter = "ANTS Profiler projects (*.profiler)|*.profiler";
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.FileName = m_Controller.GetProjectFile();

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{

				Cursor.Current = Cursors.WaitCursor;
				AppSettings.AddRecentFile(saveFileDialog.FileName);

				m_Controller.Project.SaveToDisk(saveFileDialog.FileName);

				Cursor.Current = Cursors.Default;

				m_Controller.SetDirty(false);
				m_Controller.Project.IsTemporaryProject = false;
				m_Controller.SetProjectFile(saveFileDialog.FileName);
				AppSettings.ProjectDirectory = Path.GetDirectoryName(saveFileDialog.FileName);
				return true;
			}
		}
		catch (Exception a_Exception)
		{
			Cursor.Current = Cursors.Default;
			MessageBox.Show(a_Exception.Message, "Problem saving project", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		return false;
	}

	// Called from the UI to save the current project
	public bool SaveProject()
	{
		if (m_Controller.GetProjectFile().Length == 0)
		{
			return this.MenuFile_SaveProject_As();
		}
		try
		{
			Cursor.Current = Cursors.WaitCursor;

			m_Controller.Project.SaveToDisk(m_Controller.GetProjectFile());
			AppSettings.AddRecentFile(m_Controller.GetProjectFile());

			Cursor.Current = Cursors.Default;
			m_Controller.SetDirty(false);
			return true;
		}
		catch (Exception e)
		{
			Cursor.Current = Cursors.Default;
			MessageBox.Show(e.Message, "Problem saving project", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		return false;
	}

	// Updates the profiler view when new profiling results are available
	private void UpdateProfilerView(IProfilerResults results)
	{
		// Attach to an event on the profiler results to allow us to update the title quickly when the filter is
		// changed.
		IFilterable filterable = results as IFilterable;
		if (filterable != null)
		{
			filterable.FilterChanged += new EventHandler(this.OnFilterChanged);
		}

		m_Controller.Results.Add(results);

		AppSettings.MainWindow.ResetCursor();
	}

	// Filter changed handler - update the view
	public void OnFilterChanged(object sender, EventArgs e)
	{
		IProfilerResults profilerResults = sender as IProfilerResults;
		AppSettings.MainWindow.RemoveResults(profilerResults);
	}

	// Save the profiler results to disk
	public bool SaveResults(IProfilerResults profilerResults)
	{
		if (profilerResults == null)
		{
			return true;
		}

		string filename = profilerResults.FileName;

		try
		{
			if (profilerResults.FileName.Length == 0)
			{
				// Ask the user for the name of the file to save
				return this.SaveResultsAs(profilerResults);
			}
			else
			{
				Cursor.Current = Cursors.WaitCursor;
				// Add the file to the MRU list
				AppSettings.AddRecentReportFile(filename);
				// Save the profiler results to disk
				profilerResults.SaveToDisk(filename);
				// Add the file to the MRU list
				AppSettings.AddRecentReportFile(filename);
				Cursor.Current = Cursors.Default;
				return true;
			}
		}
		catch (Exception exception)
		{
			ProfilerUtilities.WriteEventLog("Unable to save profiler results file - exception details " + exception, EventLogEntryType.Error);
			MessageBox.Show(exception.Message, "Problem saving results", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		return false;
	}

	// Called from the UI to close all results
	public void CloseAllResults()
	{
		// Make sure that all the results are saved
		if (!this.SaveUnsavedResults(null))
		{
			m_Controller.Results.ClearAll();
			AppSettings.MainWindow.UpdateResultsCommands();
		}
	}

	// Called from the UI to close all results except the specified results set
	public void CloseOtherResults(IProfilerResults results)
	{
		if (results == null)
		{
			return;
		}
		// Make sure that all the other results are saved
		if ((m_Controller.Results.Count > 1 && !this.SaveUnsavedResults(results)))
		{
			// Remove the results and the tab!!
			List<IProfilerResults> tempList = new List<IProfilerResults>();
			foreach (IProfilerResults profilerResults in m_Controller.Results)
			{
				tempList.Add(profilerResults);
			}
			foreach (IProfilerResults profilerResults in tempList)
			{
				if (profilerResults != results)
				{
					m_Controller.Results.Remove(profilerResults.Guid);
				}
			}
			AppSettings.MainWindow.UpdateResultsCommands();
		}
	}

	// Closes the specified results - asks the user if they want to save them if they have not been saved
	public void CloseResults(IProfilerResults results)
	{
		if (results == null)
		{
			return;
		}
		bool fContinue = true;
		if (!results.Saved)
		{
			switch (MessageBox.Show("Do you want to save the ANTS Profiler results for " + results.Project.Description +
				" from " + results.CreatedTime
				+ " ?", "Save results", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
			{
				case DialogResult.No:
					// Continue - just close it
					fContinue = true;
					break;
				case DialogResult.Yes:
					fContinue = this.SaveResults(results);
					break;
				case DialogResult.Cancel:
					fContinue = false;
					break;
				default:
					break;

			}
		}

		if (fContinue)
		{
			m_Controller.Results.Remove(results.Guid);
		}
	}

	// Saves any results pages that have not been saved - asks the user if they want to save them
	// Returns true if the user cancelled
	public bool SaveUnsavedResults(IProfilerResults results)
	{
		int numUnsaved = 0;
		foreach (IProfilerResults profilerResults in m_Controller.Results)
		{
			if (profilerResults == results)
				continue;

			if (!profilerResults.Saved)
			{
				numUnsaved++;
			}
		}

		if (numUnsaved == 0)
		{
			// Everything is saved - close the results
			return false;
		}
			// Ask the user if they want to save the results first
		else
		{
			switch (MessageBox.Show("Do you want to save any unsaved ANTS Profiler results?", "Save results",
				MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
			{
				case DialogResult.No:
					// Just go ahead and close all the results
					return false;
				case DialogResult.Cancel:
					return true;
				case DialogResult.Yes:
				default:
					int resultNo = m_Controller.Results.Count;
					for (int i = 0; i < resultNo; i++)
					{
						IProfilerResults profilerResults = m_Controller.Results[resultNo - i - 1];
						if (profilerResults != results)
						{
							if (!profilerResults.Saved)
							{
								switch (MessageBox.Show("Do you want to save the ANTS Profiler results for " + profilerResults.Project.Description +
									" from " + profilerResults.CreatedTime
									+ " ?", "Save results", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
								{
									case DialogResult.No:
										// Continue - just close it
										break;
									case DialogResult.Yes:
										bool fContinue = SaveResults(profilerResults);
										if (fContinue == false)
										{
											return true;
										}
										break;
									case DialogResult.Cancel:
										return true;
								}
							}
						}
					}
					return false;
			}
		}
	}

	// Called from the UI to save the current results under a new name
	public void SaveCurrentResults()
	{
		IProfilerResults profilerResults = m_Controller.Results.Current;
		if (profilerResults != null)
		{
			SaveResultsAs(profilerResults);
		}
	}

	// Called from the UI to save the results under a file name chosen by the user
	public bool SaveResultsAs(IProfilerResults profilerResults)
	{
		if (profilerResults == null)
		{
			return true;
		}

		try
		{
			// Use a save file dialog
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Title = "Save Results As";
			saveFileDialog.InitialDirectory = AppSettings.ResultsDirectory;
			saveFileDialog.Filter = "Profiler results (*.profilerresults)|*.profilerresults";
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.RestoreDirectory = true;
			saveFileDialog.FileName = profilerResults.FileName;

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{

				Cursor.Current = Cursors.WaitCursor;
				if (profilerResults != null)
				{
					// Add the file to the MRU list
					AppSettings.AddRecentReportFile(saveFileDialog.FileName);
					profilerResults.SaveToDisk(saveFileDialog.FileName);
				}

				Cursor.Current = Cursors.Default;
				// Update the last results directory settings
				AppSettings.ResultsDirectory = Path.GetDirectoryName(saveFileDialog.FileName);
				return true;
			}
		}
		catch (Exception e)
		{
			ProfilerUtilities.WriteEventLog("Unable to save profiler results - exception details " + e, EventLogEntryType.Error);
			MessageBox.Show(e.Message, "Problem saving results", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		return false;
	}

	//***********************************************************************
	// Menu functions
	//***********************************************************************
	private void MenuView_Explorer()
	{
		AppSettings.MainWindow.ActivateExplorerWindow();
	}

	private void MenuView_Callstack()
	{
		AppSettings.MainWindow.ActivateCallStackWindow();
	}

	private void MenuView_Editor()
	{
		AppSettings.MainWindow.ActivateEditorWindow();
	}

	private void MenuView_DetailsView()
	{
		AppSettings.MainWindow.ActivateHierarchyWindow();
	}

	private void MenuView_SummaryView()
	{
		AppSettings.MainWindow.ActivateSummaryWindow();
	}

	private void MenuView_Methods()
	{
		AppSettings.MainWindow.ActivateAllMethodsWindow();
	}

	private void MenuView_Classes()
	{
		AppSettings.MainWindow.ActivateAllClassesWindow();
	}

	private void MenuView_Objects()
	{
		AppSettings.MainWindow.ActivateAllObjectsWindow();
	}

	private void MenuView_StartPage()
	{
		AppSettings.MainWindow.ActivateStartPageWindow();
	}

	// Called from the UI to print the currently selected report
	private void MenuFile_Print()
	{
		MessageBox.Show("Printing results is not implemented in the beta version. Printing results will be supported in the final release."
			, "ANTS Profiler beta", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
	}

	private void Export()
	{
		AppSettings.MainWindow.ExportResults();
	}

	private void MenuView_Back()
	{
		AppSettings.MainWindow.NavigateBack();
	}

	private void MenuView_Forward()
	{
		AppSettings.MainWindow.NavigateForward();
	}

	//****************************************
	// Profiling functions on main menu
	//****************************************
	public void StartProfiling()
	{
		// Check for unlicensed
		if (AppSettings.CurrentLicenseType == LicenseType.Deactivated)
		{
			return;
		}
		// Check for standard license and memory mode
		if (AppSettings.CurrentLicenseType == LicenseType.Standard)
		{
			if (m_Controller.Project.ProfilerType == ProfilerType.Memory)
			{
				MessageBox.Show(ZalriLio.Profiler.UI.Resources.MemoryNotInStandardModeWarning, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			if (m_Controller.Project.ProfilerType == ProfilerType.PerformanceFast)
			{
				MessageBox.Show("Fast mode is only available in ANTS Profiler Professional Edition", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
		}
		// Don't start a new session if there a profiling session running
		if (m_Controller.IsProfiling == true)
		{
			MessageBox.Show("There is a profiling session running - please wait until it has finished.", "Profiling session",
				MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return;
		}

		if (m_Controller.Project.ProfilerType == ProfilerType.Memory)
		{
			MessageDialog.ShowWarning("You are about to profile the memory usage of a .NET application. To see how the memory " +
				"is being used up you should take snapshots of the application while it is running.",
				"MemoryWarningDialog");
		}
		else if (m_Controller.Project.ApplicationDefinition.Type == AppType.Desktop &&
			(m_Controller.Project.ApplicationDefinition as Win32ApplicationDefinition).ApplicationType == Win32AppType.XBAP)
		{
			MessageDialog.ShowOkOnly("You are about to profile an XBAP application. A final snapshot will not be taken " +
				"automatically - you should take snapshots of the application while it is running.",
				"XBAPSnapshotWarningDialog");
		}

		if (m_Controller.Project.ProfilerType == ProfilerType.PerformanceFast)
		{
			if (!m_Controller.Project.ProfilerEnabled)
			{
				MessageDialog.ShowOkOnly("You are starting a profiling session with the profiler disabled. " +
					"You will need to enable the profiler when your .NET application is running to obtain useful results.",
					"DisabledProfilerDialog");
			}
		}

		Logger.WriteLine("UI Start profiling");

		m_Controller.SetSession(new ProfilingSession(m_Controller.Project));
		try
		{
			m_Controller.ProfilingSession.Validate();
			m_Controller.ProfilingSession.CheckCore2Registered();

		}
		catch (NotDotNetException e)
		{
			string message = "Not .NET application";
			if (m_Controller.Project.ApplicationDefinition.Type == AppType.Desktop)
			{
				message = e.Message + "\n\nDo you want to continue profiling anyway?";
			}
			if (m_Controller.Project.ApplicationDefinition.Type == AppType.Service)
			{
				ServiceApplicationDefinition service = m_Controller.Project.ApplicationDefinition as ServiceApplicationDefinition;
				message = string.Format("The Windows service {0} runs the process {1}. This is not a .NET application. " +
					"\n\nDo you want to continue profiling anyway?", service.ServiceName, service.ExecutablePath);
			}
			DialogResult result = MessageDialog.ShowMessage(message, "Hide not dotnet warning");
			if (result == DialogResult.Cancel)
				return;
		}
		catch (Exception exception)
		{
			MessageBox.Show(exception.Message, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}
		if (m_Controller.Project.ApplicationDefinition == null)
		{
			MessageBox.Show("There is no application to profile", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return;
		}

		if (m_Controller.Project.ApplicationDefinition is WebApplicationDefinition)
		{
			WebApplicationDefinition webApplicationDefinition = m_Controller.Project.ApplicationDefinition as WebApplicationDefinition;
			if (webApplicationDefinition.HostType == WebApplicationHostType.IIS)
			{
				switch (webApplicationDefinition.IISVersion)
				{
					case IISVersion.IIS5:
						break;
					default:
						if (MessageDialog.ShowMessage("You are about to profile a web application. ANTS Profiler must " +
							"stop and then restart Internet Information Services to achieve this. Although this is safe in a development / " +
							"test environment, you should not do this on a live server. Do you want to continue?", "Hide web app warning")
							!= DialogResult.OK)
						{
							return;
						}
						break;
				}
			}
		}
		if (m_Controller.Project.ApplicationDefinition is COMPlusApplicationDefinition)
		{
			if (MessageDialog.ShowMessage("You are about to profile a COM+ application. ANTS Profiler must " +
				"unload the COM+ application to achieve this. Although this is safe in a development / " +
				"test environment, you should not do this on a live server. Do you want to continue?", "Hide web app warning")
				!= DialogResult.OK)
			{
				return;
			}
		}
		if (m_Controller.Project.ApplicationDefinition is ServiceApplicationDefinition)
		{
			if (MessageDialog.ShowMessage("You are about to profile a .NET windows service. " +
				"ANTS Profiler must stop the service to achieve this. Do you want to continue?", "Hide windows service warning")
				!= DialogResult.OK)
			{
				return;
			}
		}

		// Disable the start profiling controls
		AppSettings.MainWindow.SetProfilingControlsEnabled(false);

		// Session has been created
		m_Controller.ProfilingSession.SessionClosed += new EventHandler(this.SessionClosed);
		m_Controller.ProfilingSession.ProcessConnected += new EventHandler(this.ProcessConnected);
		m_Controller.ProfilingSession.RuntimeLoaded += new EventHandler(this.OnRuntimeLoaded);
		m_Controller.ProfilingSession.TransferError += new EventHandler<ErrorEventArgs>(this.TransferError);
		m_Controller.ProfilingSession.Status += new StatusEventHandler(this.OnStatus);
		m_Controller.ProfilingSession.ProfiledProcessTerminated += new EventHandler(this.ProcessTerminated);
		m_Controller.ProfilingSession.SnapshotReady += new EventHandler(this.SnapshotAvailable);

		// Start the profiler asynchronously - we do this otherwise the user will be unable to cancel
		// profiling during the EE loading phase. Desktop applications are started directly.
		if (m_Controller.Project.ApplicationDefinition is Win32ApplicationDefinition == false)
		{
			AsyncCallback startProgressCallback = new AsyncCallback(CompleteProfilerStart);
			MethodInvoker startProfilerMethodInvoker = new MethodInvoker(m_Controller.ProfilingSession.StartProfiler);
			startProfilerMethodInvoker.BeginInvoke(startProgressCallback, null);
			m_Controller.SetProfiling(true);
			m_Controller.SetPaused(true);
			AppSettings.MainWindow.ShowWaitDialog("Initializing...");
		}
		else
		{
			try
			{
				m_Controller.ProfilingSession.StartProfiler();
			}
			catch (System.ComponentModel.Win32Exception)
			{
				MessageBox.Show("ANTS Profiler cannot start the process for this desktop application. " +
					"Please check that the application runs correctly outside of the profiler.",
					"Invalid process", MessageBoxButtons.OK, MessageBoxIcon.Error);
				m_Controller.SetProfiling(false);
				m_Controller.SetPaused(false);
				m_Controller.SetLocked(false);
				AppSettings.MainWindow.UpdateProfilingCommands();
				return;
			}
			m_Controller.SetProfiling(true);
			m_Controller.SetPaused(true);
			AppSettings.MainWindow.UpdateProfilingCommands();
		}
	}

	// Called on the event log thread - marshal the error onto the UI thread
	void TransferError(object sender, ErrorEventArgs transferErrorEventArgs)
	{
		MethodInvoker methodInvoker = delegate
		{
			TransferErrorInternal(transferErrorEventArgs);
		};
		AppSettings.MainWindow.Invoke(methodInvoker);
	}

	void TransferErrorInternal(ErrorEventArgs e)
	{
		Exception exception = e.GetException();
		if (e == null || exception == null)
		{
			return;
		}

		if (exception is TransferWarning)
		{
			MessageBox.Show(exception.Message, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return;
		}
		MessageBox.Show(String.Format("There was a problem profiling your application:\n\n{0}", exception.Message), "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Error);
		ProfilerUtilities.WriteEventLog(String.Format(
			"Error profiling application: TransferError triggered.\n{0}\nInnerException: {1}"
			, exception.StackTrace, exception.InnerException != null ? exception.InnerException.ToString() : "Not present"),
			EventLogEntryType.Error);
		this.StopProfiling();
	}

	// Called when a snapshot has been requested through the API
	private void SnapshotAvailable(object sender, EventArgs e)
	{
		Logger.WriteLine("UI Retrieve API snapshot");

		// Disable the UI and set the status bar
		AppSettings.MainWindow.SetSnapshotEnabled(false);
		AppSettings.MainWindow.SetStopProfilingEnabled(false);
		AppSettings.MainWindow.SetForceGcEnabled(false);
		AppSettings.MainWindow.SetDisableProfilerEnabled(false);
		AppSettings.MainWindow.SetResetEnabled(false);
		AppSettings.MainWindow.SetStatusMessage("Retrieving snapshot");

		AppSettings.MainWindow.ResetCursor();

		AsyncCallback getResultsCallback = new AsyncCallback(SnapshotProgressCallback);
		GetResultsDelegate getResultsFromApiMethodInvoker =
			new GetResultsDelegate(m_Controller.ProfilingSession.GetProfilerResultsFromAPI);
		getResultsFromApiMethodInvoker.BeginInvoke(getResultsCallback, null);
	}

	// Called from the main menu
	public void StopProfiling()
	{
		// Prompt the user if they are going to loose data
		if (MessageDialog.ShowMessage("You are about to stop the application that you are profiling. If you want to obtain profiling results, please take a snapshot."
			, "Stop profiling warning") == DialogResult.Cancel)
		{
			return;
		}
		Logger.WriteLine("UI Stop profiling");
		BeginStopProfiling();
	}

	// Stops profiling without asking the user
	public void StopProfilingNow()
	{
		Logger.WriteLine("UI Stop profiling");
		BeginStopProfiling();
	}

	private void BeginStopProfiling()
	{
		// Set the UI state so the user can't stop the profiler whilst we are stopping it!
		AppSettings.MainWindow.SetProfilingControlsEnabled(false);
		AppSettings.MainWindow.SetStatusMessage("Stopping profiler");
		AppSettings.MainWindow.ResetCursor();
		m_Controller.SetLocked(true);
		m_TestHarness.Stop();

		AsyncCallback callback = new AsyncCallback(StopProgressCallback);
		StopProfilingDelegate stopProfilingDelegate = new StopProfilingDelegate(m_Controller.ProfilingSession.StopProfiling);
		stopProfilingDelegate.BeginInvoke(callback, null);
	}

	// Called from the UI to attempt to enable the profiler
	private void MenuProfile_Enable()
	{
		if (m_Controller.IsProfiling)
		{
			m_Controller.ProfilingSession.EnableProfiler();
		}
	}

	// Called from the UI to attempt to disable the profiler
	private void MenuProfile_Disable()
	{
		if (m_Controller.IsProfiling)
		{
			m_Controller.ProfilingSession.DisableProfiler();
		}
	}

	// Called from the UI to attempt to reset the profiler
	private void MenuProfile_Reset()
	{
		// Check that we are profiling
		if (m_Controller.IsProfiling)
		{
			DialogResult response = MessageDialog.ShowYesNo("Do you want to reset the performance profiler and remove all performance data collected up to this point?", "ResetProfilerWarning");
			if (response == DialogResult.Yes)
			{
				try
				{
					m_Controller.ProfilingSession.ResetProfiler();
				}
				catch (Exception exception)
				{
					ProfilerUtilities.WriteEventLog("Unable to reset profiler - exception details " + exception, EventLogEntryType.Error);
					MessageBox.Show(
						"There was a problem resetting the profiler - the process being profiled might have already exited.\n\nPlease check the event log for more details",
						"Reset profiler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}
	}

	// Async call back from the task that shuts down the profiler
	private void StopProgressCallback(IAsyncResult asyncResult)
	{
		try
		{
			// Get the task
			StopProfilingDelegate task = (StopProfilingDelegate)((AsyncResult)asyncResult).AsyncDelegate;
			AppSettings.MainWindow.ResetCursor();
		}
		catch (Exception e)
		{
			AppSettings.MainWindow.ResetCursor();
			// Handle the exception
			if (!(e is CouldNotKillWin32ProcessException))
			{
				ProfilerUtilities.WriteEventLog("Unable to stop profiler - exception details " + e, EventLogEntryType.Error);
				MessageBox.Show("There was a problem stopping the profiler - the process being profiled might have already exited.\n\nPlease check the event log for more details"
					, "Stop profiling", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		finally
		{
			// Cleanup the state
			m_Controller.SetProfiling(false);
			m_Controller.SetPaused(false);
			m_Controller.SetLocked(false);
			AppSettings.MainWindow.UpdateProfilingCommands();
			try
			{
				// This may be invoked twice (we already would have called it when we took the
				// snapshot) but we need to close the session
				m_Controller.ProfilingSession.Close();
			}
			catch (Exception e)
			{
				// Handle the exception
				ProfilerUtilities.WriteEventLog("Unable to stop profiler - exception details " + e, EventLogEntryType.Error);
				MessageBox.Show("There was a problem stopping the profiler\n\nPlease check the event log for more details", "Stop profiling",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			AppSettings.MainWindow.SetStatusMessage("Ready");
			AppSettings.MainWindow.CloseIfRequested();
		}
	}

	// Called when the test harness exits - stop profiling and get the final results
	private void StopProfilingWithResults()
	{
		AppSettings.MainWindow.SetProfilingControlsEnabled(false);
		AppSettings.MainWindow.SetStatusMessage("Stopping profiler");
		m_Controller.SetLocked(true);

		AsyncCallback callback = new AsyncCallback(StopProfiling_CompletedSuccessfully);
		GetResultsDelegate getResultsDelegate = new GetResultsDelegate(m_Controller.ProfilingSession.GetResultsAndStopProfiling);
		getResultsDelegate.BeginInvoke(callback, null);
	}

	// Called from the UI to take a snapshot
	private void MenuProfile_Snapshot()
	{
		Logger.WriteLine("UI Take snapshot");

		// Disable the UI
		AppSettings.MainWindow.SetSnapshotEnabled(false);
		AppSettings.MainWindow.SetStopProfilingEnabled(false);
		AppSettings.MainWindow.SetForceGcEnabled(false);
		AppSettings.MainWindow.SetDisableProfilerEnabled(false);
		AppSettings.MainWindow.SetResetEnabled(false);
		AppSettings.MainWindow.SetStatusMessage("Taking snapshot");

		AppSettings.MainWindow.ResetCursor();

		// Create the task to take the snapshot - results will be added to the view when complete
		AsyncCallback callback = new AsyncCallback(SnapshotProgressCallback);
		GetResultsDelegate delegateMethodInvoker = new GetResultsDelegate(
			m_Controller.ProfilingSession.GetProfilerResults);

		delegateMethodInvoker.BeginInvoke(callback, null);
	}

	// Called from the UI to force a garbage collection
	private void MenuProfile_ForceGC()
	{
		Logger.WriteLine("UI Force GC");

		// Disable the UI
		AppSettings.MainWindow.SetSnapshotEnabled(false);
		AppSettings.MainWindow.SetStopProfilingEnabled(false);
		AppSettings.MainWindow.SetForceGcEnabled(false);
		AppSettings.MainWindow.SetDisableProfilerEnabled(false);
		AppSettings.MainWindow.SetResetEnabled(false);
		AppSettings.MainWindow.SetStatusMessage("Forcing garbage collection");

		if (m_Controller.IsProfiling)
		{
			m_Controller.ProfilingSession.ForceGC();
			ShowMessage();
		}
	}

	void ShowMessage()
	{
		if (Thread.CurrentThread.Name == "MainThread")
		{
			Thread thread = new Thread(new ThreadStart(ShowMessage));
			thread.Start();
			return;
		}
		System.Threading.Thread.Sleep(1000);
		AppSettings.MainWindow.Invoke(new MethodInvoker(MethodInvoker));
	}

	void MethodInvoker()
	{
		AppSettings.MainWindow.SetStatusMessage("Ready");
		AppSettings.MainWindow.ResetCursor();
		AppSettings.MainWindow.UpdateProfilingCommands();
	}

	private void StopProfiling_CompletedSuccessfully(IAsyncResult asyncResult)
	{
		try
		{
			// Get the results
			GetResultsDelegate task = (GetResultsDelegate)((AsyncResult)asyncResult).AsyncDelegate;
			IProfilerResults results = null;
			try
			{
				results = task.EndInvoke(asyncResult);
			} catch (ResultsCorruptWarning e)
			{
				MethodInvoker methodInvoker = delegate {
					MessageBox.Show(e.Message, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				};
				AppSettings.MainWindow.Invoke(methodInvoker);
			}
			// Check to see if we have some results
			if (results != null)
			{
				object[] param;
				param = new object[] { results };
				AppSettings.MainWindow.Invoke(new ResultsAvailableHandler(this.UpdateProfilerView), param);
			}
		}
		catch (PipeHandlerException e)
		{
			AppSettings.MainWindow.SetStatusMessage("Ready");
			AppSettings.MainWindow.ResetCursor();
			// Handle the exception
			PipeHandlerException2MessageBox(e, true);
		}
		catch (Exception e)
		{
			// Handle the exception
			AppSettings.MainWindow.ResetCursor();
			MessageBox.Show("Unable to create profiler results " + e.Message);
			Logger.WriteLine("UI - Exception trying to create profiler results. Stacktrace:\n" + e.StackTrace);
		}
		finally
		{
			// Cleanup the state
			try
			{
				m_Controller.ProfilingSession.Close();
			}
			catch (Exception e)
			{
				AppSettings.MainWindow.ResetCursor();
				// Handle the exception
				MessageBox.Show(e.ToString());
			}
			finally
			{
				m_Controller.SetProfiling(false);
				m_Controller.SetLocked(false);
				AppSettings.MainWindow.ResetCursor();
				AppSettings.MainWindow.UpdateProfilingCommands();
				AppSettings.MainWindow.SetStatusMessage("Ready");
			}
		}
	}

	private void SnapshotProgressCallback(IAsyncResult asyncResult)
	{
		try
		{
			AppSettings.MainWindow.SetStatusMessage("Creating results");
			// Get the results
			GetResultsDelegate task = (GetResultsDelegate)((AsyncResult)asyncResult).AsyncDelegate;
			IProfilerResults results = null;
			try
			{
				results = task.EndInvoke(asyncResult);
			} catch (ResultsCorruptWarning e)
			{
				MethodInvoker methodInvoker = delegate
				{
					MessageBox.Show(e.Message, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				};
				AppSettings.MainWindow.Invoke(methodInvoker);
			}
			// Check to see if we have some results
			if (results != null)
			{
				object[] param;
				param = new object[] { results };
				AppSettings.MainWindow.Invoke(new ResultsAvailableHandler(this.UpdateProfilerView), param);
			}
		}
		catch (PipeHandlerException phException)
		{
			lock (m_LockString)
			{
				if (!m_Controller.IsLocked)
				{
					AppSettings.MainWindow.SetStatusMessage("Ready");
					AppSettings.MainWindow.ResetCursor();
					PipeHandlerException2MessageBox(phException, false);
					// Stop profiling after these errors
					switch (phException.Error)
					{
						case PipeHandlerErrors.PipeException:
						case PipeHandlerErrors.Closed:
						case PipeHandlerErrors.InsufficientMemory:
						case PipeHandlerErrors.ResultsCorrupt:
							BeginStopProfiling();
							break;
					}
				}
			}
		}
		catch (Exception e)
		{
			// Handle the exception
			AppSettings.MainWindow.ResetCursor();
			MessageBox.Show(e.ToString());
		}
		finally
		{
			// Cleanup the state
			AppSettings.MainWindow.UpdateProfilingCommands();
			AppSettings.MainWindow.SetStatusMessage("Ready");
		}
	}

	// Called from either UI or progress reporting threads
	private void PipeHandlerException2MessageBox(PipeHandlerException phException, bool fSessionShutDown)
	{
		string message = string.Empty;
		MessageBoxIcon messageBoxIcon = MessageBoxIcon.Warning;
		switch (phException.Error)
		{
			case PipeHandlerErrors.NoDotNetContent:
				switch (m_Controller.Project.ApplicationDefinition.Type)
				{
					case AppType.Desktop:
						string s;
						if (fSessionShutDown)
						{
							s = "exited before a final set of results could be obtained. Please take snapshots as " +
								"required during your application's execution.";
						}
						else
						{
							s = "not loaded the .NET Framework. Please check that " + m_Controller.Project.Description +
								" is a .NET application or one that hosts the Common Language Runtime.";
						}
						message = String.Format("The profiled application {0} has {1}",
							m_Controller.Project.Description, s);
						break;
					case AppType.Web:
						message = String.Format("The web application {0} has not loaded the .NET Framework. Please check that "
							+ "{0} is an ASP.NET web application. Please note that accessing cached web pages will not load the .NET Framework.",
							m_Controller.Project.Description);
						break;
					case AppType.COMPlus:
						message = String.Format("The COM+ application {0} has not loaded the .NET Framework. Please check that "
							+ "{0} is a .NET application or one that hosts the Common Language Runtime. Please note that the COM+ application will not be loaded until the client application accesses it.",
							m_Controller.Project.Description);
						break;
					case AppType.Service:
						message = String.Format("The Windows service {0} has not loaded the .NET Framework. Please check that "
							+ "{0} is a .NET service or one that hosts the Common Language Runtime",
							m_Controller.Project.Description);
						break;
				}
				break;
			case PipeHandlerErrors.Busy:
				message = "The profiler is too busy to generate results. Please wait and try again.";
				break;
			case PipeHandlerErrors.PipeException:
			case PipeHandlerErrors.Closed:
				AppSettings.MainWindow.SetDisableProfilerEnabled(false);
				messageBoxIcon = MessageBoxIcon.Error;
				message = "The profiled application has exited whilst sending data, profiling will " +
					"now stop. Please try again.";
				break;
			case PipeHandlerErrors.InsufficientMemory:
				AppSettings.MainWindow.SetDisableProfilerEnabled(false);
				messageBoxIcon = MessageBoxIcon.Error;
				message = "There are insufficient system resources available for profiling, " +
					"profiling will now stop. Please try again.";
				break;
			case PipeHandlerErrors.ResultsCorrupt:
				AppSettings.MainWindow.SetDisableProfilerEnabled(false);
				messageBoxIcon = MessageBoxIcon.Error;
				message = "Corrupt data received during profiling, profiling will not stop. Please try again.";
				break;
		}
		MessageBox.Show(message, "ANTS Profiler", MessageBoxButtons.OK, messageBoxIcon);
	}

	// Called to update status bar
	public void OnStatus(object sender, StatusEventArgs e)
	{
		AppSettings.MainWindow.SetStatusMessage(e.Message);
	}

	// Called when the profiled application shuts down
	private void SessionClosed(object sender, EventArgs e)
	{
		Logger.WriteLine("UI SessionClosedHandler");

		AppSettings.MainWindow.SetProfilingControlsEnabled(false);

		if (m_Controller.ProfilingSession.Project.ProfilerType == ProfilerType.Memory)
		{
			// We haven't already taken snapshot results
			if (!m_Controller.ProfilingSession.ResultsObtained)
			{
				// Warn the user that they didn't obtain a snapshot
				AppSettings.MainWindow.Invoke(new MethodInvoker(DisplayMemoryAppExitWarning));
			}
			// Stop profiling!
			BeginStopProfiling();
		}
		else
		{
			m_Controller.SetLocked(true);
			if (m_Controller.Project.ApplicationDefinition.Type == AppType.Desktop &&
				(m_Controller.Project.ApplicationDefinition as Win32ApplicationDefinition).ApplicationType == Win32AppType.XBAP)
			{
				// We haven't already taken snapshot results
				if (!m_Controller.ProfilingSession.ResultsObtained)
				{
					// Warn the user that they didn't obtain a snapshot
					AppSettings.MainWindow.Invoke(new MethodInvoker(DisplayXbapAppExitWarning));
				}
				// Stop profiling!
				BeginStopProfiling();
			}
			else
			{
				AppSettings.MainWindow.SetStatusMessage("Getting profiler results");

				// Retrieve the results and then shut down the profiler
				AsyncCallback callback = new AsyncCallback(StopProfiling_CompletedSuccessfully);
				GetResultsDelegate getResultsMethodInvoker =
					new GetResultsDelegate(m_Controller.ProfilingSession.GetProfilerResults);
				getResultsMethodInvoker.BeginInvoke(callback, null);
			}
		}
	}

	private void ProcessTerminated(object sender, EventArgs e)
	{
		lock (m_LockString)
		{
			if (m_Controller.IsLocked == false)
			{
				m_Controller.SetLocked(true);
				AppSettings.MainWindow.UpdateProfilingCommands();

				Win32ApplicationDefinition controllerDefinition = m_Controller.Project.ApplicationDefinition as Win32ApplicationDefinition;
				if (controllerDefinition == null || controllerDefinition.ApplicationType != Win32AppType.XBAP)
				{
					MessageBox.Show("The application that you are profiling has exited without shutting down normally. Profiling will now stop.",
						"Process exited", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				BeginStopProfiling();
			}
		}
	}

	// Called when the process has been connected
	private void ProcessConnected(object sender, EventArgs e)
	{
		m_Controller.SetPaused(false);
		AppSettings.MainWindow.UpdateProfilingCommands();
		// Update the status bar
		AppSettings.MainWindow.SetStatusMessage("Profiling " + m_Controller.Project.Description);
	}

	// Callback from the delegate that starts the profiler asynchronously
	public void CompleteProfilerStart(IAsyncResult asyncResult)
	{
		// Get the task
		try
		{
			MethodInvoker task = (MethodInvoker)((AsyncResult)asyncResult).AsyncDelegate;
			task.EndInvoke(asyncResult);

			m_TestHarness.Start2();
		}
		catch (Exception e)
		{
			m_Controller.SetProfiling(false);

			AppSettings.MainWindow.SetProfilingStartEnabled(false);
			AppSettings.MainWindow.SetSnapshotEnabled(false);
			AppSettings.MainWindow.SetStatusMessage("Ready");
			// Log the error - we have not connected to the process
			ProfilerUtilities.WriteEventLog("Unable to start profiler - exception details " + e, EventLogEntryType.Error);
			String innerExceptionString;
			if (e is IISException)
			{
				innerExceptionString = string.Format(
					"There was a problem profiling the web application:\n\n{0}", e.Message);
			}
			else if (e.Message == "The IIS service does not exist")
			{
				innerExceptionString = "You cannot profile web applications because IIS is not installed.";
			}
			else if (e is System.Security.SecurityException)
			{
				innerExceptionString = ZalriLio.Profiler.UI.Resources.SecurityExceptionWarning;
			}
			else
			{
				innerExceptionString = string.Format("There was a problem starting the profiler.\n\n{0}" +
					"\n\nPlease check the event log for more details",
					e.Message);
			}
			MessageBox.Show(innerExceptionString, "Start profiling", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		finally
		{
			AppSettings.MainWindow.UpdateProfilingCommands();
			AppSettings.MainWindow.ResetCursor();
		}
	}

	// Called when the test harness exits
	private void TestHarnessExited(object sender, EventArgs e)
	{
		if (m_Controller.IsProfiling)
		{
			StopProfilingWithResults();
		}
	}

	// Called from the profiler application when the runtime gets loaded - we check the version
	// of the runtime for compatability
	public void OnRuntimeLoaded(object sender, EventArgs args)
	{
		RuntimeLoadedEventArgs runtimeArgs = args as RuntimeLoadedEventArgs;
		Version runtimeVersion = runtimeArgs.ProcessInfo.RuntimeVersion;
		if (runtimeVersion.Major == 3)
		{
			MessageBox.Show("The application that you are profiling is using .NET Framework version 3. " +
				"ANTS Profiler does not support .NET Framework version 3. Profiling will now stop."
				, "Invalid .NET Framework", MessageBoxButtons.OK, MessageBoxIcon.Error);
			this.StopProfiling();
		}
		// Check for early v2.0 betas
		if (runtimeVersion.Major == 2)
		{
			if (runtimeVersion < new Version("2.0.50215"))
			{
				MessageBox.Show("The application that you are profiling is using an early beta of .NET Framework version 2. " +
					"ANTS Profiler only supports .NET Framework 2.0 beta 2. Profiling will now stop."
					, "Invalid .NET Framework", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.StopProfiling();
			}
		}
	}

	private static void DisplayMemoryAppExitWarning()
	{
		MessageDialog.ShowOkOnly("The .NET application that you were profiling has closed. To see how the memory is " +
			"being used up you should take snapshots of the application while it is running.",
			"Memory app exit warning");
	}

	private static void DisplayXbapAppExitWarning()
	{
		MessageDialog.ShowOkOnly("The XBAP application that you were profiling has closed. To see which areas of code " +
			"are slowest, you should take snapshots of the application while it is running.",
			"XBAP app exit warning");
	}
}
