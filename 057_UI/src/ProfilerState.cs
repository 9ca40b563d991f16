/*
 * Holds the UI's single shared profiling state: the loaded project and its file name, the dirty
 * flag, the running session, the profiling, paused and locked flags, and a results collection.
 * Callers reach it through GetInstance and subscribe through the Add and Remove methods.
 * StateChanged fires when the file name or dirty flag is set, and when ChangeProject swaps in a
 * different project, after which ProjectChanged fires too. SetProject and the session, profiling,
 * paused and locked setters raise no events.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Transfer;
using ZalriLio.Licensing.Client;

internal sealed class ProfilerState
{
    private EventHandler _stateChanged;
    private EventHandler _projectChanged;

    /// <summary>
    /// Synchronized on an instance method locks this object, so concurrent subscribers cannot lose
    /// each other's combined delegates.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddStateChanged(EventHandler handler)
    {
        _stateChanged += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveStateChanged(EventHandler handler)
    {
        _stateChanged -= handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddProjectChanged(EventHandler handler)
    {
        _projectChanged += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveProjectChanged(EventHandler handler)
    {
        _projectChanged -= handler;
    }

    private ProfilerState()
    {
    }

    /// <summary>
    /// Created once when the class is initialized; with the constructor private, GetInstance always
    /// returns this object.
    /// </summary>
    private static ProfilerState _instance = new ProfilerState();
    private ResultsCollection _results = new ResultsCollection();
    private string _projectFilename = string.Empty;
    private Project _project;
    private ProfilingSession _profilingSession;
    private bool _isProfiling = false;
    private bool _isProjectChanged = false;
    private bool _isPaused = false;
    private bool _isLocked = false;

    public ResultsCollection Results
    {
        get { return _results; }
    }

    public bool IsProfiling
    {
        get { return _isProfiling; }
    }

    public void SetProfiling(bool value)
    {
        _isProfiling = value;
        // Ending profiling also clears the paused flag, leaving IsPaused false.
        if( !_isProfiling )
        {
            _isPaused = false;
        }
    }

    public bool IsLocked
    {
        get { return _isLocked; }
    }

    public void SetLocked(bool value)
    {
        _isLocked = value;
    }

    public ProfilingSession ProfilingSession
    {
        get { return _profilingSession; }
    }

    public void SetSession(ProfilingSession session)
    {
        _profilingSession = session;
    }

    public bool IsPaused()
    {
        return _isPaused;
    }

    public void SetPaused(bool value)
    {
        _isPaused = value;
    }

    public Project Project
    {
        get { return _project; }
    }

    public void SetProject(Project p)
    {
        _project = p;
    }

    public void ChangeProject(Project p)
    {
        // Compares references, so passing the same project again raises no events.
        if( _project != p )
        {
            _project = p;

            FireStateChanged();
            FireProjectChanged();
        }
    }

    public string TitleText
    {
        get
        {
            // For file name Demo.profiler with unsaved changes the title is "ANTS Profiler -
            // Demo.profiler*"; with neither it is just "ANTS Profiler".
            string title = "ANTS Profiler";

            if( _projectFilename.Length > 0 )
            {
                title += " - " + _projectFilename;
            }

            if( _isProjectChanged )
            {
                title += "*";
            }

            return title;
        }
    }

    public string GetProjectFile()
    {
        return _projectFilename;
    }

    public void SetProjectFile(string value)
    {
        _projectFilename = value;
        // Fires even when the name is unchanged.
        FireStateChanged();
    }

    public bool IsDirty()
    {
        return _isProjectChanged;
    }

    public void SetDirty(bool value)
    {
        _isProjectChanged = value;
        FireStateChanged();
    }

    public static ProfilerState GetInstance()
    {
        return _instance;
    }

    public Project CreateEmptyProject()
    {
        // Clears the dirty flag and file name without firing StateChanged and without storing the
        // new project. The caller installs it, for example with ChangeProject, which then raises
        // the events.
        _isProjectChanged = false;
        _projectFilename = "";

        Project project = new Project();
        project.StartInternetExplorer = false;
        project.UseTestHarness = false;

        Win32ApplicationDefinition definition = new Win32ApplicationDefinition();

        definition.ApplicationPath = string.Empty;
        definition.Parameters = string.Empty;
        definition.StartPath = string.Empty;

        project.ApplicationDefinition = definition;

        return project;
    }

    public Project CreateMandelbrotProject()
    {
        _isProjectChanged = false;
        _projectFilename = "";

        Project project = new Project();
        project.StartInternetExplorer = false;
        project.UseTestHarness = false;

        // Points at the Mandelbrot tutorial executable under the application's startup folder,
        // with no parameters, and runs it from that folder.
        Win32ApplicationDefinition definition = new Win32ApplicationDefinition(System.Windows.Forms.Application.StartupPath + @"\Tutorials\CS\Mandelbrot\Mandelbrot.exe", string.Empty );

        definition.StartPath = System.Windows.Forms.Application.StartupPath + @"\Tutorials\CS\Mandelbrot";

        project.ApplicationDefinition = definition;

        return project;
    }

    private void FireStateChanged()
    {
        // Copies the delegate first, so a handler removed on another thread between the null check
        // and the call cannot cause a null invocation.
        EventHandler handler = _stateChanged;
        if( handler != null )
        {
            handler( this, EventArgs.Empty );
        }
    }

    private void FireProjectChanged()
    {
        EventHandler handler = _projectChanged;
        if( handler != null )
        {
            handler( this, EventArgs.Empty );
        }
    }

}
