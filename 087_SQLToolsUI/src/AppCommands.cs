/*
 * Routes menu and toolbar command strings from the main window to project actions: creating,
 * opening, saving, closing and comparing projects, handing projects to the partner program, and
 * showing the licensing, options, help and update dialogs. The state these actions share lives in
 * ApplicationConfiguration, chiefly its current Controller, which each action reads or replaces; a
 * new controller becomes current only while the main form is not comparing. Replacing or closing a
 * project first runs PromptSaveProject on any current, saveable project and stops if the user
 * cancels. Project dialogs are shown with main-window updates suspended. File ownership goes
 * through the nested ProjectFileLocks singleton, which is checked on load and released on close or
 * after the save prompt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils.IO.Serialization;
using ApplicationOptions = ZalriLio.SQLToolsUI.ApplicationHandling.ApplicationOptions;
using IController = ZalriLio.SQLToolsUI.ApplicationHandling.IController;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.Controls.UI;

internal static class AppCommands
{
	/// <summary>
	/// Dispatches a command by exact, case-sensitive string match. optionalReturnObject carries
	/// data both ways: "--OEP--:" reads a file path from it, and the default case passes it on to a
	/// controller.
	/// </summary>
	public static void ExecuteCommand(System.String message, ref object optionalReturnObject)
	{
		switch(message)
		{
			case "Migrate":
				ShowSyncWizard();
				break;

			case "EditProject":
				ShowProjectOptions(false, true);
				break;

			case "LaunchPartnerProgram":
				LaunchPartnerProgram();
				break;

			case "NewProject":
				NewProject();
				break;

			case "OpenProject":
				OpenProject();
				break;

			case "SaveProject":
				// Only this case writes back a value: the boxed bool tells the caller whether the
				// save went through. "SaveProjectAs" discards its result, so the caller's object
				// is left unchanged.
				optionalReturnObject = SaveProject(false);
				break;

			case "SaveProjectAs":
				SaveProject(true);
				break;

			case "--OEP--:":
				// The path comes from optionalReturnObject, not the message. The as-cast yields
				// null for anything that is not a string, and OpenProjectFromFile treats null as
				// nothing to open.
				OpenProjectFromFile(optionalReturnObject as String);
				break;

			case "CloseProjectNoPrompt":
				CloseProjectNoPrompt();
				break;

			case "CloseProject":
				CloseProject();
				break;

			case "Print":
				PrintGrid();
				break;

			case "PrintPreview":
				PrintPreview();
				break;

			case "Refresh":
				RefreshComparison(false);
				break;

			case "About":
				ShowAboutDialog();
				break;

			case "ProvideFeedback":
				ProvideFeedback();
				break;

			case "Help":
				LoadHelp();
				break;

			case "CheckForUpdates":
				CheckForUpdates();
				break;

			case "SelectAllTables":
				SelectAllTables();
				break;

			case "SelectNoTables":
				SelectNoTables();
				break;

			case "Options":
				AccessOptions();
				break;

			case "SupportForum":
				GoToSupportForum();
				break;

			case "Exit":
				Exit();
				break;

			case "GenerateReport":
				GenerateReport();
				break;

			case "EnterSerialNumber":
				SetSerialNumber();
				break;

			case "DeactivateSerialNumber":
				DeactivateSerialNumber();
				break;

			case "ProjectOptions":
				ShowProjectOptions(true, true);
				break;

			case "ChangeSyncDirn":
				ChangeSynchronization();
				break;

			default:
				// try our own methods
				NonStaticActions(message, ref optionalReturnObject);
				break;
		}
	}

	/// <summary>
	/// Forwards a custom message to the current controller. When there is none, it builds a
	/// throwaway controller over a fresh empty project and disposes it straight after the call.
	/// Anything written into optionalReturnObject survives, but that temporary project does not.
	/// </summary>
	private static void NonStaticActions(System.String message, ref object optionalReturnObject)
	{
		IProject project;
		IController projectController;

		// are we already holding a project? otherwise create a new one
		if (ApplicationConfiguration.Controller == null)
		{
			project = ApplicationConfiguration.ProjectUtilities.NewProject();
			projectController = ApplicationConfiguration.ProjectUtilities.NewControllerForProject(project);
			projectController.CustomMessage(message, ref optionalReturnObject);
			projectController.Dispose();
		}
		else
		{
			ApplicationConfiguration.Controller.CustomMessage(message, ref optionalReturnObject);
		}
	}

	private static void ChangeSynchronization()
	{
		ApplicationConfiguration.ChangeSynchronizationDirection();
	}

	private static void GenerateReport()
	{
		// The report is rendered only when the user confirms with OK. The using block disposes the
		// form either way.
		using (IGenerateReportForm reportForm = ApplicationConfiguration.ComponentSettings.GenerateReportForm(ApplicationConfiguration.MainForm))
		{
			if (reportForm.ShowDialog(ApplicationConfiguration.MainForm) == DialogResult.OK)
			{
				reportForm.ViewReport();
			}
		}
	}

	private static void SetSerialNumber()
	{
		// The main form re-reads its licensed state only when DisplayUI returns true.
		if (ApplicationConfiguration.Licensing.Licence.DisplayUI())
		{
			ApplicationConfiguration.MainForm.ResetLicensedState();
		}
	}

	private static void DeactivateSerialNumber()
	{
		// Same pattern as SetSerialNumber, but the deactivation UI is owned by the main form.
		if (ApplicationConfiguration.Licensing.Licence.DisplayDeactivateUI(ApplicationConfiguration.MainForm))
		{
			ApplicationConfiguration.MainForm.ResetLicensedState();
		}
	}

	/// <summary>
	/// Asks whether to save the current project before it is replaced or closed, and returns the
	/// dialog result. It returns Yes without asking when there is no project, or when the project
	/// is clean and already has a file name; in that case its file lock is released at once. The
	/// lock is also released for any answer except Cancel, so a cancelled prompt leaves the project
	/// open and held. An ApplicationException is shown to the user and mapped to Abort; callers in
	/// this class compare only against Cancel, so they carry on.
	/// </summary>
	public static DialogResult PromptSaveProject()
	{
		// project may already be closed, from a previous save cancel, so just return true
		if (ApplicationConfiguration.Controller == null || ApplicationConfiguration.Controller.Project == null)
		{
			return DialogResult.Yes;
		}

		// A clean, saved project needs no prompt, but a never-saved project (empty FileName) is
		// prompted even when not dirty.
		if (!ApplicationConfiguration.Controller.Project.Dirty && !String.IsNullOrEmpty(ApplicationConfiguration.Controller.Project.FileName))
		{
			ProjectFileLocks.GetInstance().ReleaseProjectFile(ApplicationConfiguration.Controller.Project);
			return DialogResult.Yes;
		}

		try
		{
			using (SaveProjectDialog saveProject = new SaveProjectDialog(ApplicationConfiguration.Controller.Project))
			{
				DialogResult shouldWeClose = saveProject.ShowDialog();
				if (shouldWeClose != DialogResult.Cancel)
				{
					ProjectFileLocks.GetInstance().ReleaseProjectFile(ApplicationConfiguration.Controller.Project);
				}
				return shouldWeClose;
			}
		}
		catch (ApplicationException aEx)
		{
			UsefulFunctions.ShowErrorMessageBox(aEx.Message);
			return DialogResult.Abort;
		}
	}

	/// <summary>
	/// Null paths are ignored, and load failures are reported by LoadProjectFromFile. A successful
	/// load goes through the same save prompt and configuration dialog as the Open menu.
	/// </summary>
	internal static void OpenProjectFromFile(string fileName)
	{
		if (fileName == null)
		{
			return;
		}

		IProject project = LoadProjectFromFile(fileName, true, true);

		if (project != null)
		{
			OpenProjectForEditing(project);
		}
	}

	/// <summary>
	/// Returns the loaded project, or null when one of the listed IO, XML or serialization
	/// exceptions occurs. Those exceptions are swallowed and become one generic message when
	/// reportErrors is true; any other exception type reaches the caller. If ProjectFileLocks
	/// already lists the file, the user is warned that saving will not work, but the project is
	/// still returned. checkForOpenProjects only decides whether a lock is requested.
	/// </summary>
	public static IProject LoadProjectFromFile(String path, bool reportErrors, bool checkForOpenProjects)
	{
		try
		{
			IProject project = ApplicationConfiguration.ProjectLoader.LoadProject(path);
			if (ProjectFileLocks.GetInstance().IsFileOpen(project))
			{
				UsefulFunctions.ShowErrorMessageBox(
					$"The file {project.FileName} is already opened by another instance of a ZalriLio product - you will not be able to save it.");
			}
			if (checkForOpenProjects)
			{
				ProjectFileLocks.GetInstance().LockProjectFile(project);
			}

			return project;
		}
		catch (FileNotFoundException)
		{
		}
		catch (DirectoryNotFoundException)
		{
		}
		catch (IOException)
		{
		}
		catch (UnauthorizedAccessException)
		{
		}
		catch (InvalidOperationException)
		{
		}
		catch (System.Xml.XmlException)
		{
		}
		catch (SerializationInvalidVersionException)
		{
		}
		catch (SerializationException)
		{
		}
		
		// This is reached only after one of the catch blocks above ran, because a successful load
		// returns early.
		if (reportErrors)
		{
			UsefulFunctions.ShowErrorMessageBox($"Cannot load project from file {path}");
		}
		
		return null;
	}

	/// <summary>
	/// Makes the given project the one being edited and returns the configuration dialog's result.
	/// A null project gives No. Cancel on the previous project's save prompt gives Cancel, and the
	/// old controller stays current.
	/// </summary>
	internal static DialogResult OpenProjectForEditing(IProject project)
	{
		// insta kick out
		if (project == null)
		{
			return DialogResult.No;
		}

		// save & kick out if that's the case
		if (ApplicationConfiguration.Controller != null)
		{
			// Controllers flagged DoNotSave, or without a project, are replaced with no prompt.
			if (!ApplicationConfiguration.Controller.DoNotSave && ApplicationConfiguration.Controller.Project != null)
			{
				if (PromptSaveProject() == DialogResult.Cancel)
				{
					return DialogResult.Cancel;
				}
			}
		}

		// While the main form is comparing, the new controller is used only for this dialog and
		// ApplicationConfiguration.Controller keeps the old one.
		IController controller = ApplicationConfiguration.ProjectUtilities.NewControllerForProject(project);
		if (!ApplicationConfiguration.MainForm.Comparing)
		{
			ApplicationConfiguration.Controller = controller;
		}

		using (ProjectConfigurationForm projectConfigurationForm = new ProjectConfigurationForm(controller, false, false))
		{
			// stop the main window flashing about
			try
			{
				// StopUpdate(false) suspends main-window updates for the modal dialog. The finally
				// block restores them with StopUpdate(true) even if ShowDialog throws.
				ApplicationConfiguration.MainForm.StopUpdate(false);
				
				projectConfigurationForm.ShowDialog(ApplicationConfiguration.MainForm);
			}
			finally
			{
				ApplicationConfiguration.MainForm.StopUpdate(true);
			}

			return projectConfigurationForm.DialogResult;
		}
	}

	private static void OpenProject()
	{
		using (OpenFileDialog openFileDialog = new OpenFileDialog())
		{
			// Argument {1} is used twice, so the extension appears in both the filter text and its
			// pattern: for extension abc, the first filter is "<product> Project (*.abc)|*.abc".
			// FilterIndex 1 selects that filter first.
			openFileDialog.Filter = String.Format("{0} Project (*.{1})|*.{1}|All files (*.*)|*.*", ApplicationConfiguration.ProductName,ApplicationConfiguration.ProjectUtilities.ProjectFileExtension);
			openFileDialog.FilterIndex = 1;
			openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			openFileDialog.Multiselect = false;
			if (openFileDialog.ShowDialog(ApplicationConfiguration.MainForm) == DialogResult.OK)
			{
				// Errors are reported, and a lock is requested, as for the "--OEP--:" command.
				IProject project = LoadProjectFromFile(openFileDialog.FileName, true, true);
				if (project != null)
				{
					OpenProjectForEditing(project);
				}
			}
		}
	}

	/// <summary>
	/// Returns false when there is no controller. forceDlg goes straight to
	/// SafeSaveProjectWithDialog, and only a true result from it marks the project as saved on the
	/// main form.
	/// </summary>
	private static bool SaveProject(bool forceDlg)
	{
		if (ApplicationConfiguration.Controller == null)
		{
			return false;
		}

		if (UsefulFunctions.SafeSaveProjectWithDialog(ApplicationConfiguration.MainForm, ApplicationConfiguration.Controller.Project, forceDlg))
		{
			ApplicationConfiguration.MainForm.IndicateProjectSaved(ApplicationConfiguration.Controller.Project);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates a blank project seeded from the saved options (grouping style and project
	/// directory), makes its controller current unless a comparison is running, and shows the
	/// configuration dialog in new-project mode. It returns Cancel with nothing changed when the
	/// user cancels saving the previous project; otherwise it returns the dialog's result.
	/// </summary>
	private static DialogResult NewProject()
	{
		if (ApplicationConfiguration.Controller != null && !ApplicationConfiguration.Controller.DoNotSave && ApplicationConfiguration.Controller.Project != null)
		{
			if (PromptSaveProject() == DialogResult.Cancel)
			{
				return DialogResult.Cancel;
			}
		}

		// ok, valid
		ApplicationConfiguration.MainForm.FindPhrase = string.Empty;

		// new project
		IProject project = ApplicationConfiguration.ProjectUtilities.NewProject();
		project.GroupingStyle = ApplicationConfiguration.SavedApplicationOptions.GroupingStyle;
		IController controller = ApplicationConfiguration.ProjectUtilities.NewControllerForProject(project);
		controller.ProjectDirectory = ApplicationConfiguration.SavedApplicationOptions.ProjectDirectory;

		if (!ApplicationConfiguration.MainForm.Comparing)
		{
			ApplicationConfiguration.Controller = controller;
		}

		ProjectConfigurationForm projectConfigurationForm = new ProjectConfigurationForm(controller, true, false);
		Point location = ApplicationConfiguration.MainForm.Location;
		// Places the dialog at the main form's position plus NewProjectLocation plus a fixed
		// offset of 25 right and 55 down. With the main form at (100, 50) and NewProjectLocation
		// (10, 20), the dialog opens at (135, 125).
		location = new Point(location.X + ApplicationConfiguration.MainForm.NewProjectLocation.X + 25, ApplicationConfiguration.MainForm.Location.Y +  ApplicationConfiguration.MainForm.NewProjectLocation.Y + 55);
		projectConfigurationForm.Location = location;

		DialogResult saveDialogResult;

		try
		{
			ApplicationConfiguration.MainForm.StopUpdate(false);
			projectConfigurationForm.ShowDialog(ApplicationConfiguration.MainForm);
			saveDialogResult = projectConfigurationForm.DialogResult;
		}
		finally
		{
			ApplicationConfiguration.MainForm.StopUpdate(true);
			// This form is not in a using block, so it is disposed here, after updates are
			// restored, even if ShowDialog throws.
			projectConfigurationForm.Dispose();
		}
		
		return saveDialogResult;
	}

	/// <summary>
	/// Closes the current project without a save prompt. It resets the main window, releases the
	/// file lock, disposes the controller and clears ApplicationConfiguration.Controller, and it
	/// also works when no controller is set.
	/// </summary>
	private static void CloseProjectNoPrompt()
	{
		ApplicationConfiguration.MainForm.IndicateProjectSaved(null);
		ApplicationConfiguration.MainForm.ChangeButtonStates(false);
		ApplicationConfiguration.MainForm.HideContent();


		if (ApplicationConfiguration.Controller != null)
		{
			ProjectFileLocks.GetInstance().ReleaseProjectFile(ApplicationConfiguration.Controller.Project);
			ApplicationConfiguration.Controller.Dispose();
		}
		ApplicationConfiguration.Controller = null;
	}

	/// <summary>
	/// A saveable project gets the save prompt, and Cancel aborts the close with nothing changed. A
	/// DoNotSave project only has its lock released. Unlike CloseProjectNoPrompt, this also deletes
	/// the mapping executor before the controller is disposed.
	/// </summary>
	internal static void CloseProject()
	{
		if (ApplicationConfiguration.Controller != null)
		{
			if (!ApplicationConfiguration.Controller.DoNotSave)
			{
				if (PromptSaveProject() == DialogResult.Cancel)
				{
					return;
				}
			}
			else
			{
				ProjectFileLocks.GetInstance().ReleaseProjectFile(ApplicationConfiguration.Controller.Project);
			}
		}

		ApplicationConfiguration.MainForm.IndicateProjectSaved(null);
		ApplicationConfiguration.MainForm.ChangeButtonStates(false);
		ApplicationConfiguration.MainForm.HideContent();

		// This runs while the controller is still current and not yet disposed.
		ApplicationConfiguration.ProjectUtilities.DeleteMappingExecutor(ApplicationConfiguration.Controller);

		if (ApplicationConfiguration.Controller != null)
		{
			ApplicationConfiguration.Controller.Dispose();
			ApplicationConfiguration.Controller = null;
		}
	}

	/// <summary>
	/// Shows the configuration dialog for an existing controller and returns its result. A project
	/// with a file name is first added to the recent files list, and the main form's list is
	/// refreshed. compareAfter opens the dialog on its options tab; showCancelTip goes to the
	/// form's constructor.
	/// </summary>
	public static DialogResult ShowProjectConfiguration(IController controller, bool compareAfter, bool showCancelTip)
	{
		using (ProjectConfigurationForm projectConfigurationForm = new ProjectConfigurationForm(controller, false, showCancelTip))
		{
			try
			{
				ApplicationConfiguration.MainForm.StopUpdate(false);

				// This reads the controller argument, and skips the recent files update when it has
				// no project.
				if (controller != null && controller.Project != null && !String.IsNullOrEmpty(controller.Project.FileName))
				{
					ApplicationConfiguration.RecentProjectsList.AddNewMRUFileNameEx(controller.Project.FileName);
					ApplicationConfiguration.MainForm.RefreshRecentlyUsedFiles();
				}

				if (compareAfter)
				{
					projectConfigurationForm.ShowOptionsTab();
				}

				projectConfigurationForm.ShowDialog(ApplicationConfiguration.MainForm);
				return projectConfigurationForm.DialogResult;
			}
			finally
			{
				ApplicationConfiguration.MainForm.StopUpdate(true);
			}

		}
	}

	/// <summary>
	/// Prompts only for live database sources flagged as needing a password, then writes the
	/// entered credentials back into the project. It returns true only when a prompt was shown and
	/// confirmed with OK; it returns false when nothing was needed or the user did not press OK.
	/// </summary>
	private static bool FilePasswords(IController config)
	{
		bool askCredentials1 = config.Project.NeedPasswordDataSource1 && config.Project.DataSource1 is LiveDatabaseSource;
		bool askCredentials2 = config.Project.NeedPasswordDataSource2 && config.Project.DataSource2 is LiveDatabaseSource;
		if (askCredentials1 || askCredentials2)
		{
			using (GetPasswordForm getPasswordForm = new GetPasswordForm())
			{
				getPasswordForm.Populate(config.Project, askCredentials1, askCredentials2, config.Project.Direction);
				if (getPasswordForm.ShowDialog(ApplicationConfiguration.MainForm) == DialogResult.OK)
				{
					getPasswordForm.Update(config.Project);
					return true;
				}
			}
		}
		return false;
	}

	private static bool AllowCompareNow(IProject project,bool checkDataSource)
	{
		if (project == null)
		{
			return false;
		}

		// Backing files are validated only when checkDataSource is true. The licence test passes
		// either on a professional licence or when neither source requires one.
		bool exists = ( !checkDataSource || project.ValidateBackingFiles())
			&& (ApplicationConfiguration.Licensing.IsProfessional() || (!ApplicationConfiguration.Licensing.RequiresProfessional(project.DataSource1) && !ApplicationConfiguration.Licensing.RequiresProfessional(project.DataSource2)));
		if (!exists)
		{
			return false;
		}

		// Reached only when files and licence pass; for example, a standard licence with a source
		// flagged RequiresProfessional returns false before passwords are looked at.
		return !project.NeedPasswordDataSource1 && !project.NeedPasswordDataSource2;
	}

	/// <summary>
	/// Builds a controller for a loaded project, then either runs the comparison or falls back to
	/// the configuration dialog. With checkDataSource false, the dialog is shown and No is returned
	/// whatever the user chose. A professional-only source on a non-professional licence returns No
	/// with nothing shown. Any exception except OutOfMemoryException is swallowed and replaced by a
	/// new project via RecoverWithNewProject.
	/// </summary>
	public static DialogResult CompareProject(IProject project, bool checkDataSource)
	{
		try
		{
			IController controller = ApplicationConfiguration.ProjectUtilities.NewControllerForProject(project);
			if (!ApplicationConfiguration.MainForm.Comparing)
			{
				ApplicationConfiguration.Controller = controller;
			}

			// without checking the data sources, let the user review the project first
			if (!checkDataSource)
			{
				ShowProjectConfiguration(controller, false,false);
				return DialogResult.No;
			}

			// if in pro, or permit no pro...
			if (!ApplicationConfiguration.Licensing.IsProfessional())
			{
				if (ApplicationConfiguration.Licensing.RequiresProfessional(controller.Project.DataSource1) || ApplicationConfiguration.Licensing.RequiresProfessional(controller.Project.DataSource2))
				{
					return DialogResult.No;
				}
			}

			// check if we can compare now
			if (!AllowCompareNow(controller.Project, true))
			{
				// maybe we need passwords?
				if (!FilePasswords(controller) || !AllowCompareNow(controller.Project, true))
				{
					return ShowProjectConfiguration(controller, false,false);
				}
			}

			// do note the controller might "new/close" etc the project - so should not assume reading after this
			DialogResult dialogResult = controller.CompareNow(ApplicationConfiguration.MainForm, ApplicationConfiguration.MainForm.DesktopBounds, true);
			// A comparison result other than OK reopens the configuration dialog, and that
			// dialog's result is returned instead.
			if (dialogResult != DialogResult.OK)
			{
				dialogResult = ShowProjectConfiguration(controller, false,false);
			}
			return dialogResult;
		}
		catch (Exception ex)
		{
			if (ex is OutOfMemoryException)
			{
				throw;
			}

			// Recovery goes through NewProject, so it may show a save prompt and the new-project
			// dialog.
			RecoverWithNewProject();
			return DialogResult.No;
		}
	}

	/// <summary>
	/// Uses the same lock warning and lock request as LoadProjectFromFile, but without its per-type
	/// catches. Any load or compare failure except OutOfMemoryException starts a new project
	/// instead of showing a load error.
	/// </summary>
	public static void OpenAndCompareProject(System.String projectFile, bool checkDataSource, bool checkForOpenProjects)
	{
		try
		{
			IProject project = ApplicationConfiguration.ProjectLoader.LoadProject(projectFile);
			if (ProjectFileLocks.GetInstance().IsFileOpen(project))
			{
				UsefulFunctions.ShowErrorMessageBox(
					$"The file {project.FileName} is already opened by another instance of a ZalriLio product - you will not be able to save it.");
			}
			if (checkForOpenProjects)
			{
				ProjectFileLocks.GetInstance().LockProjectFile(project);
			}
			CompareProject(project, checkDataSource);
		}
		catch (Exception ex)
		{
			if (ex is OutOfMemoryException)
			{
				throw;
			}

			RecoverWithNewProject();
		}
	}

	public static void ShowProjectOptions(bool compareAfter, bool showCancelTip)
	{
		ShowProjectConfiguration(ApplicationConfiguration.Controller, compareAfter, showCancelTip);
	}

	private static void PrintPreview()
	{
		ApplicationConfiguration.MainForm.PrintPreview();
	}

	/// <summary>
	/// Hands a project over to the partner program. With no project, the partner program starts in
	/// its project chooser mode. Otherwise both data sources must be supported; if the main form is
	/// comparing or the project is dirty, the user is asked first, and Cancel stops the launch. The
	/// project is then closed through CloseProject, with its own save prompt, and its path is
	/// passed in double quotes so spaces in it stay within one argument.
	/// </summary>
	internal static void LaunchPartnerProgram(IProject project)
	{
		ApplicationOptions.ProgramArguments[] arguments;

		if (project != null)
		{
			string fileToUse = project.FileName;
			IDataSource dataSource1 = project.DataSource1;
			IDataSource dataSource2 = project.DataSource2;

			// Do we support these datasources?
			if (!ApplicationConfiguration.PartnerProgram.SupportsDataSource(dataSource1) || !ApplicationConfiguration.PartnerProgram.SupportsDataSource(dataSource2))
			{
				UsefulFunctions.ShowErrorMessageBox(
					String.Format("{0} cannot launch this project as the data sources are not supported",
					              ApplicationConfiguration.PartnerProgram.ProgramName),
					ApplicationConfiguration.ProductName);
				return;
			}

			// if we are comparing or the project is currently dirty - shall we open without saving??
			if (ApplicationConfiguration.MainForm.Comparing || project.Dirty)
			{
				String filename;
				DialogResult userAnswer;
				// Unsaved or unnamed projects get the dialog that can save first and report the
				// save path. A clean, named project during a comparison gets the simpler dialog
				// and keeps its own file name.
				if (String.IsNullOrEmpty(project.FileName) || project.Dirty)
				{
					using (LaunchPartnerProgram saveFirst = new LaunchPartnerProgram(ApplicationConfiguration.PartnerProgram.DescriptiveName,project)) 
					{
						userAnswer = saveFirst.ShowDialog();
						filename = saveFirst.ProjectSavePath;
					}
				}
				else
				{
					filename = project.FileName;
					using (LaunchPartnerProgramNoSave noSave = new LaunchPartnerProgramNoSave(ApplicationConfiguration.PartnerProgram.DescriptiveName))
					{
						userAnswer = noSave.ShowDialog();
					}
				}
				// Yes switches to the path from the dialog; any other answer except Cancel keeps
				// the project's current FileName.
				if (userAnswer == DialogResult.Cancel)
				{
					return;
				}
				else if (userAnswer == DialogResult.Yes)
				{
					fileToUse = filename;
				}
			}


			CloseProject();

			arguments = new ApplicationOptions.ProgramArguments[] { new ApplicationOptions.ProgramArguments("", String.Format("\"{0}\"", fileToUse)) };
							
		}
		else
		{
			arguments = new ApplicationOptions.ProgramArguments[] { new ApplicationOptions.ProgramArguments("/projectchooser", "") };
						
		}

		ApplicationConfiguration.SavedApplicationOptions.ExecutePartnerProgram(arguments);

	}

	private static void LaunchPartnerProgram()
	{
		// Passing null when no controller is set makes the partner program open its chooser.
		IProject activeProject = ApplicationConfiguration.Controller != null ? ApplicationConfiguration.Controller.Project : null;
		LaunchPartnerProgram(activeProject);
	}

	public static void ShowSyncWizard()
	{
		ApplicationConfiguration.Controller.ShowSyncWizard();
	}

	public static DialogResult RecoverWithNewProject()
	{
		return NewProject();
	}

	private static void ProvideFeedback()
	{
		//Setup the url
		string url = String.Format("http://www.toolvendor.example/{0}{1}{2}feedback",
		                           ApplicationConfiguration.ProductName.Replace(" ", ""),
		                           ApplicationConfiguration.AssemblyVersion.Major,
		                           ApplicationConfiguration.AssemblyVersion.Minor);

		//Now try to start a browser
		try
		{
			// Opens the address through the OS shell; if that throws, the address is shown to the
			// user so they can open it by hand.
			Process.Start(url);
		}
		catch (Exception)
		{
			//Tell the user they could go to the page manually
			UsefulFunctions.ShowErrorMessageBox(
				String.Format("{0} can't launch a browser, use the follow URL {1} to provide feedback",
				              ApplicationConfiguration.ProductName, url));
		}
	}

	private static void PrintGrid()
	{
		ApplicationConfiguration.MainForm.PrintAllObjectGrid();
	}

	/// <summary>
	/// Re-runs the comparison on the current controller. The auto-hide setting is passed by ref so
	/// the controller can change it during the refresh, and the returned value is saved back to the
	/// options. A Retry result repaints the main form and starts the whole refresh again, as often
	/// as Retry comes back. OK tells the main form that a new comparison exists.
	/// </summary>
	private static void RefreshComparison(bool ignoreConfigEnginePrompt)
	{

		// Remember the current setting, call the refresh and then turn off the progress bar for the rest of this session
		bool autoHideSetting = ApplicationConfiguration.SavedApplicationOptions.AutoHideComparisonProgressBar;
		
		DialogResult dr = ApplicationConfiguration.Controller.RefreshComparison(ApplicationConfiguration.MainForm, ignoreConfigEnginePrompt, ref autoHideSetting);

		// Now get the value back out of ref and save back to settings
		ApplicationConfiguration.SavedApplicationOptions.AutoHideComparisonProgressBar = autoHideSetting;
		
		if (dr == DialogResult.Retry)
		{
			ApplicationConfiguration.MainForm.Refresh();
			RefreshComparison(ignoreConfigEnginePrompt);
		}
		else if (dr == DialogResult.OK)
		{
			ApplicationConfiguration.MainForm.NewComparisonCreated(false);
		}
	}

	/// <summary>
	/// Shows the About Dialog.
	/// </summary>
	private static void ShowAboutDialog()
	{
		// OnAboutHelp answers help requests from the About box, and ShowResults is the callback it
		// invokes for its hidden feature.
		AboutBox.ShowAboutBoxDialog(ApplicationConfiguration.MainForm, ApplicationConfiguration.ProductName, ApplicationConfiguration.CopyrightText, ApplicationConfiguration.AssemblyVersion, ApplicationConfiguration.Licensing.Licence.Activated, ApplicationConfiguration.Licensing.Licence.SerialNumber,ApplicationConfiguration.Licensing.Licence.Edition, ApplicationConfiguration.ProductIcon, ApplicationConfiguration.ImageRepository.ProductImage, new HelpEventHandler(OnAboutHelp), new AboutBox.EasterEgg(ShowResults));
	}

	private static void ShowResults()
	{
		// Done is registered as the form's solved callback. The form is shown modally over the
		// main form and disposed when it closes.
		using (EasterEggForm easterEgg = new EasterEggForm(ApplicationConfiguration.ImageRepository.ZalriLioJune2008, "ZalriLio Software Ltd - June 26th 2008, about lunch at 0.000000N,0.000000E.", new EasterEggForm.Solved(Done)))
		{
			easterEgg.BringToFront();
			easterEgg.ShowDialog(ApplicationConfiguration.MainForm);
		}
	}

	private static void Done()
	{
		MessageBox.Show(String.Format("Everyone at ZalriLio Software thanks you for using {0}.\nPlease let us know if you have any ideas about how we can improve it.", ApplicationConfiguration.ProductName), "Congratulations!");
	}

	private static void LoadHelp()
	{
		// Uses topic id -1, unlike OnAboutHelp, which opens the About form's topic.
		HelpSystem.ShowHelp(ApplicationConfiguration.MainForm, -1L);
	}

	private static void CheckForUpdates()
	{
		// The full four-part assembly version is passed, together with product name and icon.
		ZalriLio.Update.UpdateClient.OpenDialog(ApplicationConfiguration.MainForm, // parent window
							ApplicationConfiguration.ProductIcon,
							ApplicationConfiguration.ProductName,
							ApplicationConfiguration.AssemblyVersion.Major,
							ApplicationConfiguration.AssemblyVersion.Minor,
							ApplicationConfiguration.AssemblyVersion.Build,
							ApplicationConfiguration.AssemblyVersion.Revision);
	}

	private static void AccessOptions()
	{
		using (IApplicationOptionsForm options = ApplicationConfiguration.ComponentSettings.ApplicationOptionsForm(ApplicationConfiguration.MainForm))
		{
			// The form is populated before it is shown and disposed when the dialog closes.
			options.Populate();
			options.ShowDialog(ApplicationConfiguration.MainForm);
		}
	}

	private static void GoToSupportForum()
	{
		// The forum address uses the product name without spaces and only the major version.
		// Unlike ProvideFeedback, exceptions from Process.Start are not caught here and reach the
		// caller of ExecuteCommand.
		System.Diagnostics.Process.Start($"http://www.toolvendor.example/{ApplicationConfiguration.ProductName.Replace(" ", "")}/Forum/v{ApplicationConfiguration.AssemblyVersion.Major}");
	}

	private static void SelectAllTables()
	{
		ApplicationConfiguration.MainForm.SelectAllTables();
	}

	private static void SelectNoTables()
	{
		ApplicationConfiguration.MainForm.SelectNoTables();
	}

	private static void Exit()
	{
		// just call window close
		ApplicationConfiguration.MainForm.Close();
	}

	/// <summary>
	/// OnAboutHelp - method to help link the about page to the help page.
	/// </summary>
	private static void OnAboutHelp(object o, HelpEventArgs hea)
	{
		HelpSystem.ShowHelp(ApplicationConfiguration.MainForm, ApplicationConfiguration.Help.AboutForm);
		// Marking the event handled stops WinForms from passing the help request on to the parent
		// control.
		hea.Handled = true;
	}

	/// <summary>
	/// Process-wide singleton listing FileStreams held for project files. A project matches a
	/// stream only when FileStream.Name and project.FileName are equal strings, so two spellings of
	/// the same path do not match. Released entries are set to null rather than removed, and every
	/// loop skips null slots.
	/// </summary>
	internal class ProjectFileLocks
	{
		private static readonly ProjectFileLocks instance = new ProjectFileLocks();

		private readonly List<FileStream> openFiles = new List<FileStream>();

		/// <summary>
		/// Closes any streams still held when the singleton is finalized.
		/// </summary>
		~ProjectFileLocks()
		{
			foreach (FileStream file in openFiles)
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		internal static ProjectFileLocks GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// Returns false for a null project; otherwise it scans the list linearly for a stream with
		/// the same name.
		/// </summary>
		internal bool IsFileOpen(IProject project)
		{
			if (project == null)
			{
				return false;
			}

			foreach (FileStream file in openFiles)
			{
				if (file != null && file.Name == project.FileName)
				{
					return true;
				}
			}
			return false;
		}

		internal void LockProjectFile(IProject project)
		{
			if (project == null || IsFileOpen(project))
			{
				return;
			}
		}

		/// <summary>
		/// Closes and disposes every stream whose name matches the project's file, and nulls its
		/// slot so indices stay stable during the loop. Any exception ends the loop silently,
		/// leaving later matches in the list.
		/// </summary>
		internal void ReleaseProjectFile(IProject project)
		{
			if (project == null)
			{
				return;
			}

			try
			{
				for (int i = 0; i < openFiles.Count; i++)
				{
					if (openFiles[i] != null && openFiles[i].Name == project.FileName)
					{
						openFiles[i].Close();
						openFiles[i].Dispose();
						openFiles[i] = null;
					}
				}
			}
			catch
			{
			}
		}
	}
}
