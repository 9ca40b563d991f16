using System;
using System.Windows.Forms;
using ZalriLio.Profiler.Transfer;

/// <summary>
/// The main window's start page: buttons for a new project, opening a project and starting to
/// profile, run through the main controller as the menus are. It was in no file; written plainly
/// from MainForm's calls.
/// </summary>
internal sealed class StartPageControl : UserControl
{
    private readonly Button mNewProject = new Button();
    private readonly Button mOpenProject = new Button();
    private readonly Button mStartProfiling = new Button();

    public StartPageControl()
    {
        AddButton(mNewProject, "New project...", "NewFile", 0);
        AddButton(mOpenProject, "Open project...", "OpenFile", 1);
        AddButton(mStartProfiling, "Start profiling", "StartProfiling", 2);
    }

    private void AddButton(Button button, string text, string command, int row)
    {
        button.SetBounds(24, 24 + row * 40, 160, 30);
        button.Text = text;
        button.Click += delegate { MainController.Instance.ExecuteCommand(command, null); };
        Controls.Add(button);
    }

    /// <summary>
    /// Follows the main window's commands: enabled while not profiling and not locked, and, as the
    /// personal edition blocks project creation, opening and starting, not in that edition.
    /// </summary>
    public void EnableButtons()
    {
        ProfilerState state = ProfilerState.GetInstance();
        bool licensed = AppSettings.CurrentLicenseType != LicenseType.PersonalEdition;
        bool enabled = !state.IsProfiling && !state.IsLocked && licensed;
        mNewProject.Enabled = enabled;
        mOpenProject.Enabled = enabled;
        mStartProfiling.Enabled = enabled;
    }
}
