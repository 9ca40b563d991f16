/*
 * Runs the application as a single instance. A named mutex decides whether this process becomes
 * the main window or only hands its command-line arguments to a proxy and exits. The main instance
 * shows the splash form, starts the parameter host listener and restores the last project. Files
 * and switches on the command line can then override that project before the Windows Forms message
 * loop starts. Settings kept through ProfilerUtilities carry the last project and the first-launch
 * flag between runs.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;
using System.Windows.Forms;

using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Transfer;
using ProfilerType = ZalriLio.Profiler.Engine.ProfilerType;
using ZalriLio.Profiler.UI;

[assembly: InternalsVisibleTo("Profiler")]

internal sealed class ProjectLoader
{
    /// <summary>
    /// A static initializer, so the splash exists before Main first calls ShowSplash; Main hides it
    /// once the main window is on screen.
    /// </summary>
    private static SplashForm splash = new SplashForm();

    [STAThread]
    internal static void Main(string[] args)
    {
        // The main window and the controller hand work to the UI thread by this name.
        System.Threading.Thread.CurrentThread.Name = "MainThread";
        System.Threading.Mutex appMutex = null;
        bool IsThisTheOnlyANTSGui = false;

        try
        {
            // The out flag is true only when this call created the mutex, so a second running copy
            // sees false. If construction throws, the flag stays false and this process forwards
            // as well.
            appMutex = new System.Threading.Mutex(false, @"AntsRunningMutex", out IsThisTheOnlyANTSGui);
        }
        catch (Exception ex)
        {
            Logger.WriteLine("UI - Exception trying to open AntsRunningMutex: " + ex.Message, new object[0]);
        }

        if (IsThisTheOnlyANTSGui == false)
        {
            // Another instance already owns the mutex, so the arguments go to it through the proxy
            // and this process ends without showing any UI; failures here are only logged.
            try
            {
                ParameterInjectionController injectionController = ParameterInjectionController.CreateProxy();
                injectionController.DealWithCommandLineArgs(args);
            }
            catch (Exception ex)
            {
                Logger.WriteLine("UI - PARAMHOST threw exception: {0}", ex.Message);
            }
        }
        else
        {
            splash.ShowSplash();

            AppSettings.ActiveProfile = new ParameterHostListener();
            AppSettings.ActiveProfile.Start();

            // This is the fallback project, either the saved one or the tutorial project; files
            // named on the command line can replace it below.
            Project lastOldProject = LoadLastProject();
            MainForm mainUI = AppSettings.MainWindow;

            // Pending messages are pumped before and after Show so the main window is handled
            // before the splash is hidden.
            ProfilerUtilities.PumpMessages();
            mainUI.Show();
            ProfilerUtilities.PumpMessages();
            splash.Hide();

            // Tutorials are registered only while the stored flag is nonzero, and the flag is
            // cleared right after, so this happens once per settings store.
            if (GetFirstLaunch())
                ProfilerUtilities.RegisterTutorials();

            SetFirstLaunch(false);

            MetaBaseStore.Init();
            
            bool nowizard = false;
            bool startImmediately = false;
            bool isADotProfilerFile = false;

            if (args.Length > 0)
            {
                // Arguments starting with '/' are switches matched case-insensitively, and unknown
                // ones are ignored. Every other argument is loaded as a file, and each one that
                // loads replaces lastOldProject, so with two valid files the later one wins.
                foreach (string arg in args)
                {

                    if (arg.StartsWith("/"))
                    {
                        switch (arg.ToLower().Substring(1))
                        {
                            case "nowizard":
                                nowizard = true;
                                break;
                            case "startimmediately":
                                startImmediately = true;
                                break;
                        }
                    }
                    else
                    {
                        try
                        {
                            bool isTempResults;
                            Project project = LoadProject(arg, out isTempResults);

                            if (project != null)
                            {
                                lastOldProject = project;
                                isADotProfilerFile = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A bad file only brings up an error box; the loop carries on with the
                            // remaining arguments.
                            MessageBox.Show(ex.Message, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }

            // The license type only decides which notice, if any, appears. isADotProfilerFile is
            // true only after a file loaded into lastOldProject, so its properties are read only
            // then.
            switch (AppSettings.CurrentLicenseType)
            {
                case LicenseType.NoLicense:
                    AppSettings.CheckLicenceIfTrial();
                    break;
                case LicenseType.TrialLicense:
                    if (isADotProfilerFile && lastOldProject.IsTemporaryProject)
                    {
                        MessageBox.Show("You are currently running an unlicensed version of ANTS Profiler. You will not be able to profile applications.", "ANTS Profiler 3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
                case LicenseType.FreeLicense:
                    if (isADotProfilerFile
                        && lastOldProject.IsTemporaryProject
                        && lastOldProject.ProfilerType == ProfilerType.Memory)
                    {
                        MessageBox.Show(ZalriLio.Profiler.UI.Resources.MemoryNotInStandardModeWarning, "ANTS Profiler 3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
            }

            // Either switch sets the project directly through SetProject; otherwise ChangeProject
            // is used.
            if ((nowizard == true || startImmediately == true))
            {
                ProfilerState.GetInstance().SetProject(lastOldProject);
            }
            else
            {
                ProfilerState.GetInstance().ChangeProject(lastOldProject);
            }

            if (!ProfilerState.GetInstance().IsProfiling)
            {
                mainUI.UpdateProfilingCommands();
                mainUI.UpdateResultsCommands();
            }

            // Profiling starts on its own only for /startimmediately, and only if a project ended
            // up set.
            if (startImmediately && ProfilerState.GetInstance().Project != null)
            {
                MainController.Instance.StartProfiling();
            }

            try
            {
                // Blocks until the main form closes. An exception escaping the loop is written to
                // the event log and reported in a message box, and then control reaches the mutex
                // cleanup.
                Application.Run(mainUI);
            }
            catch (Exception ex)
            {
                ProfilerUtilities.WriteEventLog("Unhandle exception. Exception details " + ex.ToString(), 
                    System.Diagnostics.EventLogEntryType.Error);

                MessageBox.Show("ANTS Profiler has generated an unhandled exception.\n\nPlease check the event log for details and contact support@contoso.example. Thank you.",
                    "ANTS Profiler Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        // Both branches reach this; any exception from closing the mutex is only logged.
        try
        {
            appMutex.Close();
        }
        catch (Exception ex)
        {
            Logger.WriteLine("UI - Exception trying to close mutex: " + ex.Message, new object[0]);
        }
    }

	/// <summary>
	/// Restores the project serialized under the Last project setting. A missing setting and a
	/// failed deserialization both fall back to CreateMandelbrotProject.
	/// </summary>
	private static Project LoadLastProject()
	{
		// search for stored project
        Project project;
        byte[] bytesSerialized = (byte[])ProfilerUtilities.ReadSetting("Last project", null);
        if (bytesSerialized != null)
        {
            try
            {
                project = (Project)ProfilerUtilities.DeserializeObject(bytesSerialized, typeof(Project));
            }
            catch (Exception)
            {
                project = ProfilerState.GetInstance().CreateMandelbrotProject();
            }
        }
        else
        {
            Logger.WriteLine("Last project could not be loaded - restoring to tutorial", new object[0]);
            project = ProfilerState.GetInstance().CreateMandelbrotProject();
        }
        return project;
	}

	/// <summary>
	/// Clears the dirty flag before loading. Only a non-temporary project is added to the recent
	/// files and has its path and directory recorded; a temporary one leaves the project file path
	/// empty.
	/// </summary>
	private static Project LoadProfilerProject(string projectFilePath)
	{
		// load the selected project just as if we'd opened it up from Tools.
		ProfilerState.GetInstance().SetDirty(false);

        Project newProject = Project.LoadFromDisk(projectFilePath);
		if (!newProject.IsTemporaryProject)
		{
			AppSettings.AddRecentFile(projectFilePath);
            ProfilerState.GetInstance().SetProjectFile(projectFilePath);
            AppSettings.ProjectDirectory = Path.GetDirectoryName(projectFilePath);
		}
		else
		{
            ProfilerState.GetInstance().SetProjectFile("");
		}
		return newProject;
	}

    /// <summary>
    /// Tries to load the passed in project and returns the project if successfull
    /// </summary>
    /// <param name="projectFilePath">The full filepth to the project (*.profiler or *.profilerresults)</param>
    /// <param name="isTempResults">true if results were loaded from a *.profilerresults file.</param>
    /// <returns>The Project, or null if the results could not be loaded; throws an exception for any other file type</returns>
    private static Project LoadProject(string projectFilePath, out bool isTempResults)
    {
        // Surrounding double quotes are trimmed from the path. The extension is upper-cased, so
        // run.Profiler and RUN.PROFILER both match .PROFILER.
        projectFilePath = projectFilePath.Trim(new Char[] { '"' });
        string extension = Path.GetExtension(projectFilePath).ToUpper();

        switch (extension)
        {
            case ".PROFILER":
                {
                    isTempResults = false;
                    return LoadProfilerProject(projectFilePath);
                }

            case ".PROFILERRESULTS":
                {
                    // On success the project returned is whatever ProfilerState holds after the
                    // load; a null result returns null, and Main then skips the argument.
                    IProfilerResults results = MainController.Instance.LoadResults(projectFilePath, true);
                    if (results == null)
                    {
                        isTempResults = false;
                        return null;
                    }

                    isTempResults = true;
                    return ProfilerState.GetInstance().Project;
                }
            default:
                {
                    // Main catches this and turns it into an error message box.
                    throw new Exception(projectFilePath + " is not a valid ANTS Profiler project or results file");
                }
        }
    }

    public static bool GetFirstLaunch()
    {
        // The default of 1 makes a missing setting count as a first launch, and any nonzero stored
        // value also returns true.
        int firstlaunch = (int)ProfilerUtilities.ReadSetting("First launch", 1);
        if (firstlaunch != 0)
        {
            return true;
        }
        return false;
    }

    public static void SetFirstLaunch(bool b)
    {
        ProfilerUtilities.WriteSetting("First launch", (b == true ? 1 : 0));
    }

    /// <summary>
    /// Does the same project load as LoadProfilerProject, but does not trim quotes. An unknown
    /// extension returns null instead of throwing, and a results file is loaded with false and also
    /// yields null.
    /// </summary>
    public static Project OpenProjectFromPath(string projectFilePath)
    {
        string extension = Path.GetExtension(projectFilePath).ToUpper();
        Project project = null;

        switch (extension)
        {
            case ".PROFILER":
                {
                    ProfilerState.GetInstance().SetDirty(false);
                    project = Project.LoadFromDisk(projectFilePath);
                    if (!project.IsTemporaryProject)
                    {
                        AppSettings.AddRecentFile(projectFilePath);
                        ProfilerState.GetInstance().SetProjectFile(projectFilePath);
                        AppSettings.ProjectDirectory = Path.GetDirectoryName(projectFilePath);
                    }
                    else
                    {
                        ProfilerState.GetInstance().SetProjectFile(string.Empty);
                    }
                    break;
                }

            case ".PROFILERRESULTS":
                {
                    MainController.Instance.LoadResults(projectFilePath, false);
                    break;
                }
        }
        return project;
    }
}
