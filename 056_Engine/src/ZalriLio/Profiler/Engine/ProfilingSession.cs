/*
 * Runs one profiling session from start to stop for a project's target application. StartProfiler
 * checks the license, registers a remoting TCP channel and creates and configures a PipeServer. It
 * then launches the target (a desktop process, an IIS or WebDev web application, a COM+ server
 * application or a Windows service) so that the profiler loads into it. PipeServer events are
 * passed on through this class's own events, so a GUI can follow connection, runtime load,
 * snapshots, transfer errors and unexpected termination. Results are pulled from the PipeServer as
 * raw bytes and unpacked into performance or memory results, and memory snapshots can be diffed
 * against the previous one. StopProfiling stops the pipe first and then shuts down the target in
 * the way that suits its type; the m_sessionInProgress flag makes the control calls do nothing
 * outside a session.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Transfer;
using ZalriLio.Profiler.Engine.IIS;
using ZalriLio.Profiler.Engine.Performance;
using System.Threading;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using ZalriLio.IIS.Management;
using System.Security.Principal;
using ZalriLio.Profiler.Interop.ComPlus;
using Microsoft.Win32;
using System.Security;

namespace ZalriLio.Profiler.Engine
{
    /// <summary>
    /// Represents an individual Profiling Session
    /// </summary>
    public sealed class ProfilingSession : MarshalByRefObject
    {
        #region Events

        /// <summary>
        /// Raised when the PipeServer reports ApplicationClosed; the EventArgs from the pipe are
        /// passed through unchanged.
        /// </summary>
        public event EventHandler SessionClosed;
        public event EventHandler ProcessClosing;
        public event EventHandler ProcessConnected;
        public event EventHandler RuntimeLoaded;
        public event EventHandler SnapshotReady;
        public event EventHandler<System.IO.ErrorEventArgs> TransferError;
        /// <summary>
        /// Raised from m_app_Exited only when the connected process exits while
        /// m_processClosedNormally is still false, so it is not raised when the session itself
        /// closed the process.
        /// </summary>
        public event EventHandler ProfiledProcessTerminated;
        /// <summary>
        /// All status messages go through OnStatus, including those relayed from the IIS controller
        /// through ServiceStatusCallback.
        /// </summary>
        public event StatusEventHandler Status;

        #endregion
        
        #region Members

        /// <summary>
        /// The project that drives every step: the application definition chooses the launch and
        /// stop path, and ProfilerType chooses the pipe parameters and the results format.
        /// </summary>
        private Project m_project;
        /// <summary>
        /// Set by OnProcessClosing and StopWin32, cleared at each StartProfiler, and read only by
        /// m_app_Exited to tell an exit the session started from an unexpected one.
        /// </summary>
        private bool m_processClosedNormally = false;
        /// <summary>
        /// Created anew by each StartProfiler. It is set to null by StopProfiling, by Close and by
        /// a failed start, and the results methods return null while it is null.
        /// </summary>
        private PipeServer m_pipeServer;
        /// <summary>
        /// First the process launched by StartWin32, then replaced in pipeServer_ProcessConnected
        /// by the process the pipe reports as connected, which can be a different process.
        /// </summary>
        private Process m_app;
        /// <summary>
        /// PID of the process StartWin32 launched. It is kept apart from m_app so StopWin32 can
        /// still kill the launched process after m_app has been replaced by the connected one.
        /// </summary>
        private int m_appPID;
        private bool m_sessionInProgress = false;
        private bool m_compareMemorySnapshots = true;
        /// <summary>
        /// True from StartProfiler until a connection arrives. If the target connects while it is
        /// being launched, the flag is already false and the waiting status is not shown.
        /// </summary>
        private bool m_waitingForConnection = true;
        /// <summary>
        /// Tracks the last enable state sent to the pipe server; for memory profiling it is always
        /// forced to true in SetupPipeServer.
        /// </summary>
        private bool m_enableProfiler;
        /// <summary>
        /// A new value for each StartProfiler, stamped on every result so that snapshots from the
        /// same run share it.
        /// </summary>
        private Guid m_sessionGuid;
        /// <summary>
        /// Baseline for memory snapshot differences. It is replaced after each compared snapshot
        /// and cleared by StopProfiling, so a new session starts with no baseline.
        /// </summary>
        private MemoryResults m_lastMemResults; // from previous snapshot
        /// <summary>
        /// Created by StartService and used later by StopService, so StopService relies on a
        /// StartService having run in this session.
        /// </summary>
        private ProfileWindowsServiceController m_profilingService;
        /// <summary>
        /// Static, so it is shared by all sessions in the process. It is set only when the fallback
        /// host executable is started, and StopIISProfileHost does nothing while it is null.
        /// </summary>
        private static Process m_iisProfileHost;
        /// <summary>
        /// Set to true after any call through GetProfilerResults returns, and never reset to false.
        /// </summary>
        private bool m_resultsObtained;

        /// <summary>
        /// Gets a value indicating whether there are results in this session
        /// </summary>
        public bool ResultsObtained
        {
            get { return m_resultsObtained; }
            private set{ m_resultsObtained = value; }
        }
        

        #endregion
        #region Constructors
        /// <summary>
        /// Creates a new instance of the ProfilingSession class.
        /// </summary>
        /// <param name="project">The Project to use in the new session</param>
        public ProfilingSession(Project project)
        {
            // Only stores the project; nothing is started or validated until Validate or
            // StartProfiler is called.
            m_project = project;
        }

        #endregion
        #region ProfilingSession Properties
        /// <summary>
        /// Gets a value indicating whether this session is in progress
        /// </summary>
        public bool InSession
        {
            // True from the start of StartProfiler until StopProfiling, Close or a failed start
            // clears it.
            get { return m_sessionInProgress; }
        }
        /// <summary>
        /// Gets and sets a value indicating whether memory snapshots will be compared
        /// </summary>
        public bool CompareMemorySnapshots
        {
            // Read by GetMemorySessionResults on each snapshot; while false the baseline in
            // m_lastMemResults is neither used nor updated.
            get { return m_compareMemorySnapshots; }
            set { m_compareMemorySnapshots = value; }
        }
        /// <summary>
        /// Gets a value indicating whether the profiler is logging
        /// </summary>
        public bool ProfilerEnabled
        {
            get { return m_enableProfiler; }
        }
        #endregion

        #region IPC Internal event handling methods
        // these are internal event handling methods that are used to signal events to the GUI etc.

        private void OnStatus(StatusEventArgs e)
        {
            // Event raisers copy nothing and check for null subscribers first, so raising with no
            // listeners is a no-op.
            if (Status != null)
            {
                Status(this, e);
            }
        }
        private void OnSessionClosed(EventArgs e)
        {
            if (SessionClosed != null)
            {
                SessionClosed(this, e);
            }
        }
        private void OnProcessClosing(EventArgs e)
        {
            // We are about to close the profiling session and disconnect from the profiled application.
            // Setting m_processClosedNormally lets us recognize that
            // application termination has been initiated by ANTS Profiler.
            // This prevents ProfiledProcessTerminated being called
            // in conjunction with the other events above, which would result in a second dialog.
            m_processClosedNormally = true;
            if (ProcessClosing != null)
            {
                ProcessClosing(this, e);
            }
        }
        private void OnProcessConnected(EventArgs e)
        {
            if (ProcessConnected != null)
            {
                ProcessConnected(this, e);
            }
            // Once connected, the status always moves to Profiling, after the ProcessConnected
            // subscribers have run.
            OnStatus(new StatusEventArgs(ProfilingState.Profiling, "Profiling ..."));
        }

        #endregion
        #region Public methods
        /// <summary>
        /// Gets or sets the project associated with this session
        /// </summary>
        public Project Project
        {
            get { return m_project; }
            set { m_project = value; }
        }
        #endregion Public methods
        #region PipeServer Event Handlers
        private void pipeServer_ApplicationClosed(object o, EventArgs e)
        {
            OnSessionClosed(e);
        }
        private void pipeServer_ProcessConnected(object o, EventArgs e)
        {
            // The args are cast with "as"; if they are not ProcessConnectedEventArgs the access
            // inside the try throws and is swallowed, and the flag and event below still run.
            ProcessConnectedEventArgs args = e as ProcessConnectedEventArgs;
            Logger.WriteLine("ENGINE Profiling connection established");
            // Connected OK, so now we wait for the dll to close again
            try
            {
                if (m_app != null)
                {
                    // Releases the handle of the previously tracked process, usually the one
                    // StartWin32 launched, before tracking the connected one.
                    m_app.Close();
                }
                m_app = Process.GetProcessById(args.ProcessInfo.ProcessId);
                // Exited is only raised when EnableRaisingEvents is true, so this must be set
                // before the handler is attached.
                m_app.EnableRaisingEvents = true;
                m_app.Exited += new EventHandler(m_app_Exited);
            }
            catch (Exception)
            {
            }

            // Cleared whether or not the process lookup above succeeded, so the waiting status is
            // never shown after a connection.
            m_waitingForConnection = false;
            OnProcessConnected(e);
        }

        private void pipeServer_ProcessClosing(object o, EventArgs e)
        {
            OnProcessClosing(e);
        }
        private void pipeServer_LogMessageCreated(object o, EventArgs e)
        {
            // The "as" cast yields null if the pipe passes other EventArgs, and the message access
            // then throws.
            LogMessageEventArgs args = e as LogMessageEventArgs;
            Logger.WriteLine("TRANSFER - {0}", args.Message);
        }
        #endregion Private Methods
        #region Methods

        /// <summary>
        /// Enables the Profiler after it has been disabled
        /// </summary>
        public void EnableProfiler()
        {
            Logger.WriteLine("ENGINE ProfilingSession.EnableProfiler");
            
            // Calls outside a session are ignored, because m_pipeServer is null then.
            if (!m_sessionInProgress)
            {
                return;
            }
            // The pipe is told first and the flag is updated afterwards, so if the pipe call
            // throws the flag keeps its old value.
            m_pipeServer.EnableProfiler();
            m_enableProfiler = true;
        }

        /// <summary>
        /// Disables the Profiler
        /// </summary>
        public void DisableProfiler()
        {
            if (!m_sessionInProgress)
            {
                return;
            }
            m_pipeServer.DisableProfiler();
            m_enableProfiler = false;
        }

        /// <summary>
        /// Resets Profiling data and starts new Profiling Session
        /// </summary>
        public void ResetProfiler()
        {
            Logger.WriteLine("ENGINE ProfilingSession.ResetProfiler");
            if (!m_sessionInProgress)
            {
                return;
            }
            // Only the pipe side is reset; no local state such as the memory baseline or the
            // session GUID is changed.
            m_pipeServer.ResetProfiler();
        }

        /// <summary>
        /// Forces a GC in the profiled Application
        /// </summary>
        public void ForceGC()
        {
            Logger.WriteLine("ENGINE Force GC");
            
            if (!m_sessionInProgress)
            {
                return;
            }
            // The GC request goes through the pipe to the profiled process, not to this process.
            m_pipeServer.ForceGC();
        }

        /// <summary>
        /// Checks if the Project is valid and the application can be profiled.
        /// </summary>
        public void Validate()
        {
            // Throws an exception with a user-facing message for the first problem it finds and
            // otherwise changes no state; it does not need a running session.
            ApplicationDefinition appDef = m_project.ApplicationDefinition;

            switch (appDef.Type)
            {
                case AppType.Desktop:
                    Win32ApplicationDefinition winappDef = appDef as Win32ApplicationDefinition;
                    string path = winappDef.ApplicationPath;
                    // XBAP targets are launched through the browser, so their file version is not
                    // checked.
                    if(winappDef.ApplicationType != Win32AppType.XBAP)
                        Utilities.CheckFileVersion(path);
                    break;
                case AppType.Web:
                    WebApplicationDefinition webappDef = appDef as WebApplicationDefinition;
                    string browseURL = webappDef.BrowseURL;
                    if (string.IsNullOrEmpty(browseURL))
                    {
                        throw new Exception("There is no web page to profile. Please edit your project and choose a valid web page.");
                    }
                    Uri uri;
                    try
                    {
                        uri = new Uri(browseURL);
                        // A local path such as C:\site\default.aspx parses as a file URI and is
                        // rejected here, because a web page must be reached over HTTP.
                        if (uri.IsFile)
                        {
                            string message = string.Format("{0} is not a valid url. Please edit your project and choose a valid web page.", browseURL);
                            throw new Exception(message);
                        }
                    }
                    catch (Exception)
                    {
                        // Both parse failures and the file-URI rejection above arrive here, so the
                        // user always sees the same message.
                        string message = string.Format("{0} is not a valid url. Please edit your project and choose a valid web page.", browseURL);
                        throw new Exception(message);
                    }
                    // Only reached when the URL parsed, so uri is always assigned here.
                    Utilities.ValidateHostName(uri.Host);
                    break;
                case AppType.COMPlus:
                    COMPlusApplicationDefinition comPlusAppDef = appDef as COMPlusApplicationDefinition;
                    string app = comPlusAppDef.COMPlusApplication;
                    // An empty name is rejected before the COM+ catalog is queried.
                    if (app.Length == 0)
                    {
                        throw new Exception("There is no COM+ application to profile. Please edit your project and choose a valid COM+ application.");
                    }
                    string id;
                    bool isServerApplication;
                    bool is64bit;
                    // Throws if no COM+ application has that name; the ID and bitness results are
                    // not used here.
                    GetCOMPlusSettings(app, out id, out isServerApplication, out is64bit);
                    // Activation value 1 marks a server application; library applications run
                    // inside the caller's process and cannot be launched on their own through
                    // dllhost.
                    if (!isServerApplication)
                    {
                        throw new Exception("You can only profile COM+ applications set up as server applications. You cannot profile library applications. You can change the COM+ application's configuration from the Windows Component Services snap-in");
                    }
                    break;
                case AppType.Service:
                    ServiceApplicationDefinition serviceAppDef = appDef as ServiceApplicationDefinition;
                    string filename = serviceAppDef.ExecutablePath;
                    Utilities.CheckFileVersion(filename);
                    break;
            }

            // if we're using a test harness ...
            if (m_project.UseTestHarness && m_project.StartInternetExplorer == false)
            {
                // check for invalid entries
                if (m_project.TestHarnessName.Trim().Length == 0)
                {
                    throw new Exception("There is no test harness defined");
                }

                if (!File.Exists(m_project.TestHarnessName))
                {
                    throw new Exception("The test harness application does not exist");
                }
            }
        }

        /// <summary>
        /// Public so it can be attached to the remoted IIS controller's Status event; it only
        /// passes the status on through OnStatus.
        /// </summary>
        public void ServiceStatusCallback(object sender, StatusEventArgs e)
        {
            OnStatus(e);
        }

        /// <summary>
        /// Attempts to start the Profiling Engine.
        /// </summary>
        public void StartProfiler()
        {
            // The license is checked before any state changes, so a licensing failure leaves the
            // session untouched.
            LicenseType lt = License;
            if (lt == LicenseType.NoLicense)
            {
                throw new LicensingException("Your ANTS Profiler license is not valid");
            }
            if (lt == LicenseType.Standard)
            {
                // A Standard license allows only ProfilerType.Performance; fast performance mode
                // and memory profiling are both rejected.
                if (this.m_project.ProfilerType == ProfilerType.PerformanceFast || this.m_project.ProfilerType == ProfilerType.Memory)
                {
                    throw new LicensingException("Your ANTS Profiler license is only a standard edition license, but you have requested a professional edition feature");
                }
            }
            LogMethodsToProfileType();
            // Registers a listening channel so remoted objects, such as the IIS controller when
            // its Status event is subscribed, can call back into this process.
            EnsureCanUseRemoting();
            // The flags are reset before SetupPipeServer; if it throws, SetupPipeServer clears
            // m_sessionInProgress itself before rethrowing.
            m_sessionInProgress = true;
            m_processClosedNormally = false;
            m_waitingForConnection = true;
            m_sessionGuid = Guid.NewGuid();
            SetupPipeServer();

            try
            {
                ApplicationDefinition appDef = m_project.ApplicationDefinition;
                switch (appDef.Type)
                {
                    case AppType.Desktop:
                        Win32ApplicationDefinition winappDef = appDef as Win32ApplicationDefinition;
                        // The pipe parameters for the application are filled in before the Start
                        // call for each type, alongside the general ones set in SetupPipeServer.
                        m_pipeServer.Parameters.ApplicationType = ZalriLio.Profiler.Transfer.ApplicationTypes.Win32;
                        m_pipeServer.Parameters.ApplicationFileName = winappDef.ProcessName;
                        StartWin32(winappDef.ApplicationPath, winappDef.Parameters, winappDef.StartPath);
                        break;
                    case AppType.Web:
                        WebApplicationDefinition webappDef = appDef as WebApplicationDefinition;
                        m_pipeServer.Parameters.ApplicationType = ZalriLio.Profiler.Transfer.ApplicationTypes.Web;
                        string parameters;
                        // The browse URL comes back through parameters and can be changed by the
                        // IIS controller, which takes it by ref.
                        StartWeb(webappDef, out parameters);
                        // set up some settings so that the test harness will load the test harness ...
                        m_project.UseTestHarness = true;
                        m_project.StartInternetExplorer = true;
                        m_project.TestHarnessParameters = parameters;
                        break;
                    case AppType.COMPlus:
                        COMPlusApplicationDefinition comPlusAppDef = appDef as COMPlusApplicationDefinition;
                        m_pipeServer.Parameters.ApplicationType = ZalriLio.Profiler.Transfer.ApplicationTypes.COMPlus;
                        m_pipeServer.Parameters.ApplicationFileName = Path.Combine(Environment.SystemDirectory, "dllhost.exe");
                        StartCOMPlus(comPlusAppDef.COMPlusApplication);
                        break;
                    case AppType.Service:
                        ServiceApplicationDefinition serviceAppDef = appDef as ServiceApplicationDefinition;
                        m_pipeServer.Parameters.ApplicationType = ZalriLio.Profiler.Transfer.ApplicationTypes.Service;
                        m_pipeServer.Parameters.ApplicationFileName = serviceAppDef.ExecutablePath;
                        StartService(serviceAppDef.ServiceName, serviceAppDef.Arguments);
                        break;
                }
                // Shown only if no connection arrived while the target was being launched.
                if (m_waitingForConnection)
                    OnStatus(new StatusEventArgs(ProfilingState.WaitingForConnection, "Waiting for connection ..."));
            }
            catch (Exception err)
            {
                Logger.WriteLine("ENGINE - Caught Exception in ProfilingSession: " + err.Message);
                // On failure only the pipe is stopped and the flags are cleared; target-specific
                // shutdown such as stopping the IIS host is not run from here.
                if (m_pipeServer != null)
                {
                    m_pipeServer.Stop();
                }
                m_sessionInProgress = false;
                m_pipeServer = null;
                throw err;
            }
        }

        /// <summary>
        /// Only writes log lines; any ProfilerType other than the two performance types is logged
        /// as memory profiling.
        /// </summary>
        private void LogMethodsToProfileType()
        {
            string desc = "Start profiling memory of";
            if (this.Project.ProfilerType == ProfilerType.Performance)
            {
                desc = "Start profiling performance of";
            }
            else if (this.Project.ProfilerType == ProfilerType.PerformanceFast)
            {
                desc = "Start profiling performance (fast mode) of";
            }


            ApplicationDefinition appDef = m_project.ApplicationDefinition;
            switch (appDef.Type)
            {
                case AppType.Desktop:
                    Win32ApplicationDefinition winappDef = appDef as Win32ApplicationDefinition;
                    Logger.WriteLine("ENGINE {0} desktop application {1}", desc, winappDef.ApplicationPath);
                    break;
                case AppType.Web:
                    // For web projects the logged value is the project's TestHarnessParameters at
                    // the time of the call, which StartProfiler overwrites only after this runs.
                    Logger.WriteLine("ENGINE {0} ASP.NET web application {1}", desc, m_project.TestHarnessParameters);
                    break;
                case AppType.COMPlus:
                    COMPlusApplicationDefinition comPlusAppDef = appDef as COMPlusApplicationDefinition;
                    Logger.WriteLine("ENGINE {0} COM+ application {1}", desc, comPlusAppDef.COMPlusApplication);
                    break;
                case AppType.Service:
                    ServiceApplicationDefinition serviceAppDef = appDef as ServiceApplicationDefinition;
                    Logger.WriteLine("ENGINE {0} windows service {1}", desc, serviceAppDef.ServiceName);
                    break;
            }
            if (this.Project.ProfilerEnabled)
                Logger.WriteLine("ENGINE The profiler is enabled");
            else
                Logger.WriteLine("ENGINE The profiler is NOT enabled");
        }

        /// <summary>
        /// The controller is kept in m_profilingService so StopService can use the same instance.
        /// </summary>
        private void StartService(string serviceName, string arguments)
        {
            m_profilingService = new ProfileWindowsServiceController();
            m_profilingService.StartProfiling(serviceName, arguments);
        }

        /// <summary>
        /// Handlers are attached before Start so that no event raised from the moment the pipe
        /// starts is missed.
        /// </summary>
        private void SetupPipeServer()
        {
            m_pipeServer = new PipeServer();
            m_pipeServer.ApplicationClosed += new EventHandler(this.pipeServer_ApplicationClosed);
            m_pipeServer.ProcessConnected += new EventHandler(this.pipeServer_ProcessConnected);
            m_pipeServer.RuntimeLoaded += new EventHandler(RuntimeLoadedHandler);
            m_pipeServer.ProcessClosing += new EventHandler(this.pipeServer_ProcessClosing);
            m_pipeServer.LogMessageCreated += new EventHandler(this.pipeServer_LogMessageCreated);
            m_pipeServer.SnapshotReady += new EventHandler(pipeServer_SnapshotReady);
            m_pipeServer.TransferError += new EventHandler<System.IO.ErrorEventArgs>(m_pipeServer_TransferError);
            try
            {
                m_pipeServer.Start();
            }
            catch (Exception e)
            {
                m_sessionInProgress = false;
                throw e;
            }

            // The parameters are filled in after Start succeeds; if Start throws, the pipe server
            // has no parameters and StartProfiler rethrows.
            m_pipeServer.Parameters.MethodsToProfileType = (int)m_project.MethodsToProfile;
            m_pipeServer.Parameters.MethodsToProfileFilter = m_project.JoinedNamespaces;
            m_pipeServer.Parameters.ProfilingEnabled = m_project.ProfilerEnabled;
            m_enableProfiler = m_project.ProfilerEnabled;

            // The project's ProfilerType is mapped to the transfer-layer enum of the same name,
            // with anything but the two performance types treated as memory.
            if (m_project.ProfilerType == ProfilerType.Performance)
            {
                m_pipeServer.Parameters.Type = ZalriLio.Profiler.Transfer.ProfilerType.Performance;
            }
            else if (m_project.ProfilerType == ProfilerType.PerformanceFast)
            {
                m_pipeServer.Parameters.Type = ZalriLio.Profiler.Transfer.ProfilerType.PerformanceFast;
            }
            else // memory
            {
                m_pipeServer.Parameters.Type = ZalriLio.Profiler.Transfer.ProfilerType.Memory;
                m_pipeServer.Parameters.ProfilingEnabled = true; //Need to force this to be true,
                //otherwise memory snapshots don't work. We can pass the project setting as to whether to show
                //this data back to the Gui.
                m_enableProfiler = true;
            }
            // The directory of the running engine executable is passed on, for example
            // "C:\Tools\Prof.exe" gives "C:\Tools".
            m_pipeServer.Parameters.ProfilerStartDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            // The license is read again here, after StartProfiler's checks, and sent along to the
            // profiled side.
            m_pipeServer.Parameters.LicenseType = this.License;
        }

        /// <summary>
        /// The pipe server is forwarded as the sender, unlike most other relayed events, which pass
        /// this session.
        /// </summary>
        void m_pipeServer_TransferError(object sender, System.IO.ErrorEventArgs e)
        {
            if (TransferError != null)
            {
                TransferError(sender, e);
            }
        }

        /// <summary>
        /// Forwards the snapshot notification with the pipe server as sender; results must then be
        /// pulled with GetProfilerResultsFromAPI or GetProfilerResults.
        /// </summary>
        void pipeServer_SnapshotReady(object sender, EventArgs e)
        {
            if (SnapshotReady != null)
            {
                SnapshotReady(sender, e);
            }
        }

        /// <summary>
        /// The third argument is the start directory; it becomes the working directory only if it
        /// names an existing directory and is ignored otherwise.
        /// </summary>
        private void StartWin32(string path, string arguments, string method)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();

            // XBAP files are opened in Internet Explorer with the path in quotes, and PDBs are
            // searched next to the file; for example "D:\apps\demo.xbap" gives the argument
            // "\"D:\apps\demo.xbap\"" and the PDB path "D:\apps".
            if (path.ToLower().EndsWith("xbap"))
            {
                startInfo.FileName = @"C:\Program Files\Internet Explorer\iexplore.exe";
                startInfo.Arguments = @"""" + path + @"""";
                Logger.WriteLine("Set PDB search path to {0}", Path.GetDirectoryName(path));
                m_pipeServer.Parameters.PathToPDBs = Path.GetDirectoryName(path);
            }
            else
            {
                startInfo.FileName = path;
                startInfo.Arguments = arguments;
            }

            // COR_PROFILER and Cor_Enable_Profiling are the CLR environment variables that make
            // the runtime load the profiler COM class with this CLSID, the same one
            // CheckCore2Registered looks up.
            startInfo.EnvironmentVariables["COR_PROFILER"] = "{9AE7D44D-DE91-47cb-9ABA-84BCAA0E5F54}";
            startInfo.EnvironmentVariables["Cor_Enable_Profiling"] = "1";
            if (method != null && method.Length > 0)
            {
                if (Directory.Exists(method))
                {
                    startInfo.WorkingDirectory = method;
                }
            }
            // EnvironmentVariables only reach the new process when UseShellExecute is false.
            startInfo.UseShellExecute = false;

            Logger.WriteLine("ENGINE - About to start process {0} startpath {1} arguments {2}", startInfo.FileName, startInfo.WorkingDirectory, startInfo.Arguments);
            m_app = Process.Start(startInfo);
            // The PID is kept apart from m_app, because pipeServer_ProcessConnected may later
            // replace m_app with another process.
            m_appPID = m_app.Id;
            Logger.WriteLine("ENGINE - Process started with PID {0}", m_app.Id);
        }

        private void StopWin32()
        {
            // Set before killing so that the Exited handler does not raise
            // ProfiledProcessTerminated for an exit the session caused.
            m_processClosedNormally = true;
            try
            {
                // Kill app nicely first
                m_app.Kill();
                m_app.WaitForExit(500);

                // kill app the hard way - kill launched process (may not be same as profiled process)
                Process p = null;
                try
                {
                    // GetProcessById throws ArgumentException when no process has that PID, which
                    // here means the launched process has already exited.
                    p = Process.GetProcessById(m_appPID);
                }
                catch (ArgumentException)
                {
                }
                if (p != null && !p.HasExited)
                {
                    p.Kill();
                }
            }
            catch (Exception e)
            {
                // Any failure, including a null m_app, is logged and turned into
                // CouldNotKillWin32ProcessException; StopProfiling's finally still clears the
                // session flags.
                Logger.WriteLine("Couldn't kill app: {0}", e.Message);
                throw new CouldNotKillWin32ProcessException();
            }
        }

        private void m_app_Exited(object sender, EventArgs e)
        {
            // The m_processClosedNormally check keeps this event from firing after a shutdown the
            // session started or after the process signalled that it is closing.
            if (!m_processClosedNormally && ProfiledProcessTerminated != null)
            {
                ProfiledProcessTerminated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Matches the name without regard to case by upper-casing both sides, for example "Orders"
        /// matches a catalog entry "ORDERS". Returns the application ID, sets server when
        /// Activation is 1, and sets is64bit from the first component that has a parseable Bitness
        /// value.
        /// </summary>
        private string GetCOMPlusSettings(string COMPlusApplication, out string id, out bool server, out bool is64bit)
        {
            server = false;
            id = null;
            is64bit = false;

            COMAdminCatalog cat = new COMAdminCatalogClass();
            COMAdminCatalogCollection apps = (COMAdminCatalogCollection)cat.GetCollection("Applications");
            COMPlusApplication = COMPlusApplication.ToUpper();

            apps.Populate();
            foreach (COMAdminCatalogObject obj in apps)
            {
                string name = obj.get_Value("Name").ToString().ToUpper();
                if (name == COMPlusApplication)
                {
                    id = obj.get_Value("ID").ToString();
                    // Activation 1 is the server (separate process) activation; any other value
                    // leaves server false.
                    server = (int)obj.get_Value("Activation") == 1;

                    COMAdminCatalogCollection cs = (COMAdminCatalogCollection)apps.GetCollection("Components", obj.Key);
                    cs.Populate();

                    foreach (COMAdminCatalogObject c in cs)
                    {
                        try
                        {
                            // Components whose Bitness is missing or does not parse are skipped by
                            // the empty catch; the loop stops at the first one that parses, and
                            // the code treats the value 2 as 64-bit.
                            is64bit = (int.Parse((c.get_Value("Bitness")).ToString()) == 2);
                            break;
                        }
                        catch { }
                    }
                    // Only the first matching application is used.
                    break;
                }
            }
            // An unmatched name leaves id null; the message shows the upper-cased name.
            if (id == null)
            {
                throw new Exception("The COM+ package '" + COMPlusApplication + "' does not exist");
            }
            return id;
        }

        private void StartCOMPlus(string COMPlusApplication)
        {
            // Shuts the application down first, so the dllhost started below is a fresh process
            // with the profiling environment variables; a failed shutdown aborts the start.
            StopCOMPlus(COMPlusApplication);

            OnStatus(new StatusEventArgs(ProfilingState.RetrievingCOMPlusInfo, "Retrieving COM+ information ..."));

            string id;
            bool server;
            bool is64bit;
            GetCOMPlusSettings(COMPlusApplication, out id, out server, out is64bit);

            ProcessStartInfo startInfo = new ProcessStartInfo();

            string path = Path.Combine(Environment.SystemDirectory, "dllhost.exe");

            startInfo.FileName = path;
            // dllhost runs the COM+ server application named by its ID through the /ProcessID:
            // argument.
            startInfo.Arguments = "/ProcessID:" + id;

            startInfo.EnvironmentVariables["COR_PROFILER"] = "{9AE7D44D-DE91-47cb-9ABA-84BCAA0E5F54}";
            startInfo.EnvironmentVariables["Cor_Enable_Profiling"] = "1";
            startInfo.UseShellExecute = false;

            OnStatus(new StatusEventArgs(ProfilingState.LoadingApplication, "Loading application ..."));

            IntPtr OldValue = IntPtr.Zero;
            try
            {
                if (is64bit==true)
                {
                    Logger.WriteLine("ENGINE - COM+ application should run in 64-bit, disabling FS Redirection");
                    // Turns off WOW64 file system redirection for this thread, so a 32-bit engine
                    // starts the 64-bit dllhost from System32 instead of the redirected 32-bit
                    // copy; the finally block turns it back on.
                    NativeMethods.Wow64DisableWow64FsRedirection(ref OldValue);
                }

                // The process handle is released at once; the session learns about the process
                // only when it connects through the pipe.
                using (Process.Start(startInfo))
                {
                }
            }
            finally
            {
                if (is64bit == true)
                {
                    NativeMethods.Wow64RevertWow64FsRedirection(OldValue);
                }
            }
        }

        private void StopCOMPlus(string COMPlusApplication)
        {
            COMAdminCatalog cat = new COMAdminCatalogClass();

            try
            {
                cat.ShutdownApplication(COMPlusApplication);
            }
            catch (Exception e)
            {
                throw new Exception("Could not shut down the COM+ application - it may not exist: " + e.Message);
            }
        }

        /// <summary>
        /// For IIS the URL in parameters can be changed by the controller; for WebDev it is
        /// returned unchanged. Any other host type throws.
        /// </summary>
        private void StartWeb(WebApplicationDefinition appDef, out string parameters)
        {
            parameters = appDef.BrowseURL;

            if (appDef.HostType == WebApplicationHostType.IIS)
            {
                ProfileIISController controller = null;
                bool gotStatusUpdates = false;
                try
                {
                    OnStatus(new StatusEventArgs(ProfilingState.StartingService, "Starting IIS Profiling Host"));
                    // Returns once the service or fallback host accepts connections on the
                    // controller port, or throws if the fallback host does not.
                    StartIISProfileHost();
                    Exception ex = null;

                    // Up to three attempts, each with a new controller; an attempt fails when
                    // subscribing to the remoted Status event throws, which needs the callback
                    // channel from EnsureCanUseRemoting.
                    for (int i = 0; i < 3 && !gotStatusUpdates; i++)
                    {
                        controller = ProfileIISController.GetIISProfileController();
                        try
                        {
                            controller.Status += new StatusEventHandler(ServiceStatusCallback);
                            gotStatusUpdates = true;
                        }
                        catch (Exception e)
                        {
                            Logger.WriteLine("ENGINE - Unable to hook into status updates from the IIS Profile Host (attempt {2}). Exception message {0}, Inner exception {1}", e.Message, e.InnerException != null ? e.InnerException.Message : "none", i);
                            ex = e;
                        }
                    }
                    if (!gotStatusUpdates)
                    {
                        // After three failures the last attempt's exception is rethrown.
                        throw ex;
                    }
                    
                    Logger.WriteLine("ENGINE - Managed to hook into status updates from IIS Profile Host");
                    OnStatus(new StatusEventArgs(ProfilingState.Initializing, "Initializing ..."));
                    try
                    {
                        // The current Windows user name is passed along, and parameters may come
                        // back with a different browse URL.
                        controller.StartProfilingIIS(WindowsIdentity.GetCurrent().Name, ref parameters, appDef);
                    }
                    catch
                    {
                        // On failure the handler is removed and controller is set to null so the
                        // finally block does not remove it again, then the host is stopped and the
                        // original exception is rethrown.
                        if (controller != null)
                            controller.Status -= new StatusEventHandler(ServiceStatusCallback);
                        controller = null;
                        StopIISProfileHost();
                        throw;
                    }
                }
                finally
                {
                    // The handler is removed after success too, so IIS status updates reach this
                    // session only while it is starting up.
                    if (controller != null && gotStatusUpdates)
                    {
                        controller.Status -= new StatusEventHandler(ServiceStatusCallback);
                    }
                }
            }
            else if (appDef.HostType == WebApplicationHostType.WebDev)
            {
                Logger.WriteLine("ENGINE - Profiling Web Application using the WebDev server");
                OnStatus(new StatusEventArgs(ProfilingState.Initializing, "Starting WebDev server..."));
                // The WebDev host is a single shared instance; StopWeb closes its server.
                WebDevHost.GetInstance().ProfileWebDev(appDef);
                return;
            }
            else
            {
                throw new Exception("Unknown WebApplicationHostType trying to profile Web Application");
            }
        }

        private void StopWeb(WebApplicationDefinition appDef)
        {
            // A new controller is fetched and status is relayed only during the stop call; the
            // finally block stops the host even if StopProfilingIIS throws.
            if (appDef.HostType == WebApplicationHostType.IIS)
            {
                ProfileIISController controller = null;
                try
                {
                    controller = ProfileIISController.GetIISProfileController();
                    controller.Status += ServiceStatusCallback;
                    controller.StopProfilingIIS();
                }
                finally
                {
                    if (controller != null)
                    {
                        controller.Status -= ServiceStatusCallback;
                    }
                    OnStatus(new StatusEventArgs(ProfilingState.StoppingService, "Stopping IIS Profiling Host"));
                    StopIISProfileHost();
                }
            }
            else if (appDef.HostType == WebApplicationHostType.WebDev)
            {
                // The WebDev path has no separate host process to stop, only the WebDev server.
                WebDevHost.GetInstance().CloseWebDevServer();
            }
        }

        /// <summary>
        /// Checks the registry that the Core dll is registered with the correct version
        /// </summary>
        public void CheckCore2Registered()
        {
            // Check registry that Core2.dll is registered.

            string core = null;
            // Reads the default value of InprocServer32 for the profiler CLSID, which holds the
            // path of the registered DLL. Registry errors are only logged, and the empty-value
            // check below reports them.
            try
            {
                RegistryKey key = Registry.ClassesRoot.OpenSubKey("CLSID\\{9AE7D44D-DE91-47cb-9ABA-84BCAA0E5F54}\\InprocServer32", false);
                if (key != null)
                {
                    core = (string)key.GetValue("");
                    key.Close();
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine("ENGINE - Exception caught trying to get registry entry for Core2.dll - " + e.Message);
            }
            if (string.IsNullOrEmpty(core))
            {
                Logger.WriteLine("ENGINE - Core2.dll does not appear to be registered");
                throw new Exception("Profiler Core does not appear to be registered");
            }

            // double check version - might be really old (1.0?)
            string version = FileVersionInfo.GetVersionInfo(core).FileVersion;
            if (!version.StartsWith("3"))
            {
                throw new Exception("Profiler Core version is incorrect - detected version: " + version);
            }

            Logger.WriteLine("ENGINE - Core2.dll found in regisry");
        }

        #endregion Methods

        #region Static / internal methods

        private static void StartIISProfileHost()
        {
            Logger.WriteLine("Starting IIS Profile host - checking if service available");

            try
            {
                // The installed Windows service is preferred whenever its registry key exists; the
                // fallback host executable is used otherwise.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\ANTS Profiler 3 Service", false);
                if (key != null)
                {
                    Logger.WriteLine("Found ANTS Profiler 3 Service, attempting start");

                    ServiceControl.StartServiceAndWait("ANTS Profiler 3 Service");
                    // service is up and running now
                    Logger.WriteLine("Service started. Checking port available");

                    try
                    {
                        // A port timeout on the service path is only logged and the method still
                        // returns, unlike the fallback path below, which throws.
                        IISUtilities.WaitForPort(ProfileIISController.GetPort(), 5000);
                        Logger.WriteLine("Port is accepting connections - service now running");
                    }
                    catch (PortTimeoutException)
                    {
                        Logger.WriteLine("Timeout trying to establish connection with the ANTS Profiler 3 Service");
                    }


                    return;
                }
            }
            catch (Exception e)
            {
                // Any failure while checking for or starting the service falls through to starting
                // the host executable.
                Logger.WriteLine("ANTS Profiler 3 Service not installed: {0}", e.Message);
            }

            Logger.WriteLine("Using IIS Profiler Host instead of service");
            // continue starting IIS host instead as before.
            // will be kept for uninstalls &co, but shouldn't be used in a fully installed 'production' system.
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // The host executable is expected next to the engine assembly and is started with the
            // "-process" argument.
            startInfo.FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ZalriLio.Profiler.IISProfileHost.exe");
            startInfo.Arguments = "-process";

            // private member hence static
            m_iisProfileHost = Process.Start(startInfo);

            // ensure connectible before returning, so even when we "start" the app within microseconds after this returns, it'll be ok
            try
            {
                // The port must accept connections before this returns, so the controller can be
                // used right away.
                IISUtilities.WaitForPort(ProfileIISController.GetPort(), 5000);
            }
            catch
            {
                throw new Exception("Timout trying to establish connection to ANTS IIS profiling host application");
            }
        }

        /// <summary>
        /// Only a host started by the fallback path is stopped: the controller is asked to close
        /// it, given 1.5 seconds, then killed if still running. When the Windows service is used,
        /// nothing is stopped here.
        /// </summary>
        private static void StopIISProfileHost()
        {
            if (m_iisProfileHost != null)
            {
                Logger.WriteLine("ENGINE - Closing IISProfileHost");
                ProfileIISController.GetIISProfileController().CloseHost();
                Thread.Sleep(1500);

                // and then just forcibly kill it if it still exists on us, no need to be subtle
                if (!m_iisProfileHost.HasExited)
                {
                    Logger.WriteLine("ENGINE - Closing IISProfileHost forcibly");
                    m_iisProfileHost.Kill();
                }

                m_iisProfileHost.Close();
                m_iisProfileHost = null;
            }


        }

        #endregion Static methods

        #region Results

        /// <summary>
        /// Returns the profiling results of the current (or last) session.
        /// </summary>
        /// <returns>IProfilerResults containing the results.</returns>
        public IProfilerResults GetProfilerResults()
        {
            // Passes true, so the pipe is asked only for results of a finished session.
            return GetProfilerResults(true);
        }
        /// <summary>
        /// Returns the profiling results at the time that this method is called
        /// </summary>
        /// <returns>IProfilerResults containing the results</returns>
        public IProfilerResults GetProfilerResultsFromAPI()
        {
            // Returns null outside a session; inside one it passes false, so results can be taken
            // while the target is still running.
            if (InSession && m_pipeServer != null)
            {
                return GetProfilerResults(false);
            }
            return null;
        }

        /// <summary>
        /// Gets the results from the remoted profiler.
        /// </summary>
        /// <param name="onlyIfFinished">Only return results if the profiling session is complete</param>
        /// <returns>A IProfilerResults object</returns>
        private IProfilerResults GetProfilerResults(bool onlyIfFinished)
        {
            IProfilerResults profilerResults;

            // Fast and normal performance modes share one unpacking path; the fast flag is passed
            // to the results object.
            if (m_project.ProfilerType == ProfilerType.Performance
                || m_project.ProfilerType == ProfilerType.PerformanceFast)
            {
                profilerResults = GetPerformanceSessionResults(onlyIfFinished);
                // Set whenever the results call returns, including when it returned null because
                // the pipe server was gone.
                ResultsObtained = true;
            }
            else if (m_project.ProfilerType == ProfilerType.Memory)
            {
                profilerResults = GetMemorySessionResults(onlyIfFinished);
                ResultsObtained = true;
            }
            else
            {
                throw new Exception("Unknown profiler type: " + m_project.ProfilerType);
            }

            return profilerResults;
        }

        private IProfilerResults GetPerformanceSessionResults(bool onlyIfFinished)
        {
            Logger.WriteLine("ENGINE Start get performance results");
            // Works on a local copy, so a StopProfiling that clears the field during this call
            // does not change the pipe server used here.
            PipeServer pipeServer = m_pipeServer;
            if (pipeServer == null)
                return null;

            // Timestamps and runtime version are read from the same pipe server right after the
            // raw state, so they belong to this snapshot.
            byte[] res = pipeServer.GetRawState(onlyIfFinished);
            System.DateTime profilingDataSent=pipeServer.ProfilingDataSent;
            System.DateTime profilingStartTime=pipeServer.ProfilingStartTime;
            System.Version runtimeVersion = pipeServer.ProcessInfo.RuntimeVersion;

            // A null or empty state becomes ResultsCorruptWarning instead of an unpacking error.
            if (res == null || res.Length == 0)
            {
                Logger.WriteLine("Performance results returned from pipe are null or empty");
                throw new ResultsCorruptWarning();
            }

            PerformanceData baseProfilerResults;
            try
            {
                // Only ArgumentOutOfRangeException from unpacking is turned into
                // ResultsCorruptWarning; other exceptions propagate.
                baseProfilerResults = PerformanceData.UnpackResults(res);
            }
            catch (ArgumentOutOfRangeException e)
            {
                Logger.WriteLine("ArgumentOutOfRangeException caught when trying to create performance results: {0}", e.Message);
                throw new ResultsCorruptWarning();
            }
            ZalriLio.Profiler.Engine.Performance.PerformanceResults profilerResults =
                new Performance.PerformanceResults(baseProfilerResults, m_project.ProfilerType == ProfilerType.PerformanceFast);


            profilerResults.SetVersion(3F);
            // A copy of the project is attached, so later changes to the session's project, such
            // as the web harness rewrite, do not change stored results.
            profilerResults.Project = Utilities.CreateCopyOfProject(m_project);
            profilerResults.CreatedTime = profilingDataSent;
            profilerResults.ProfilingStartTime = profilingStartTime;
            profilerResults.RuntimeVersion = runtimeVersion;
            profilerResults.SetSessionGuid(m_sessionGuid);
            Logger.WriteLine("ENGINE Finish get performance results");
            return profilerResults;
        }

        private IProfilerResults GetMemorySessionResults(bool onlyIfFinished)
        {
            Logger.WriteLine("ENGINE Start get memory results");
            PipeServer pipeServer = m_pipeServer;

            if (pipeServer == null)
            {
                Logger.WriteLine("ENGINE Pipeserver is null");
                return null;
            }

            byte[] res = pipeServer.GetRawState(onlyIfFinished);
            System.DateTime profilingDataSent = pipeServer.ProfilingDataSent;
            System.DateTime profilingStartTime=pipeServer.ProfilingStartTime;
            System.Version runtimeVersion = pipeServer.ProcessInfo.RuntimeVersion;

            if (res == null || res.Length == 0)
            {
                Logger.WriteLine("Performance results returned from pipe are null or empty");
                throw new ResultsCorruptWarning();
            }


            MemorySnapshot baseProfilerResults;
            try
            {
                // Bytes that are too short or malformed so that FromBytes throws
                // ArgumentOutOfRangeException are reported as corrupt results.
                baseProfilerResults = MemorySnapshot.FromBytes(res);
            }
            catch (ArgumentOutOfRangeException e)
            {
                Logger.WriteLine("ArgumentOutOfRangeException caught when trying to create performance results: {0}", e.Message);
                throw new ResultsCorruptWarning();
            }
            // create the memory results
            // set initial properties
            ZalriLio.Profiler.Engine.Memory.MemoryResults profilerResults = new Memory.MemoryResults(baseProfilerResults);
            profilerResults.SetVersion(3F);

            // now find out where the allocated bytes went etc. and fill in the remaining data
            
            if (m_compareMemorySnapshots)
            {
                // Each snapshot is diffed against the previous one and becomes the new baseline:
                // with snapshots A, B and C, B is compared with A and C with B, while A gets a
                // null baseline.
                ZalriLio.Profiler.Engine.Memory.MemoryResults.CalculateObjectDifferences(profilerResults, m_lastMemResults);
                m_lastMemResults = profilerResults;
            }
            profilerResults.Project = Utilities.CreateCopyOfProject(m_project);
            profilerResults.CreatedTime = profilingDataSent;
            profilerResults.ProfilingStartTime = profilingStartTime;
            profilerResults.RuntimeVersion = runtimeVersion;
            profilerResults.SetSessionGuid(m_sessionGuid);
            Logger.WriteLine("ENGINE Finish get memory results");
            return profilerResults;
        }


        #endregion

        #region Maintainance and Cleanups

        /// <summary>
        /// Finishes the Profiling Session
        /// </summary>
        public void Close()
        {
            Logger.WriteLine("ENGINE Closing profiling session");
            if (m_pipeServer != null)
            {
                m_pipeServer.Stop();
            }
            m_pipeServer = null;
            if (!(m_app == null))
            {
                m_app.Close();
                m_app = null;
            }

            m_sessionInProgress = false;
        }

        /// <summary>
        /// Returns the profiling results and ends the profiling session
        /// </summary>
        /// <returns>IProfilerResults containing the results</returns>
        public IProfilerResults GetResultsAndStopProfiling()
        {
            try
            {
                // Asks only for finished results; the finally block stops profiling even if
                // getting the results throws.
                IProfilerResults profilerResults = GetProfilerResults(true);
                return profilerResults;
            }
            finally
            {
                StopProfiling();
            }
        }

        /// <summary>
        /// Disconnects from the profiled process
        /// </summary>
        public void StopProfiling()
        {
            // The pipe is stopped before the target is shut down, and the finally block clears the
            // session flags and the memory baseline even if the shutdown throws.
            Logger.WriteLine("ENGINE Stopping profiler");

            try
            {
                if (m_pipeServer != null)
                {
                    m_pipeServer.Stop();
                }
                else
                {
                    Logger.WriteLine("ENGINE - PipeServer already null when attempting to stop");
                }
                m_pipeServer = null;

                ApplicationDefinition appDef = m_project.ApplicationDefinition;
                switch (appDef.Type)
                {
                    case AppType.Desktop:
                        // Kills the connected process and then the launched one if it is still
                        // running.
                        StopWin32();
                        break;
                    case AppType.Web:
                        StopWeb(appDef as WebApplicationDefinition);
                        break;
                    case AppType.COMPlus:
                        COMPlusApplicationDefinition comPlusAppDef = appDef as COMPlusApplicationDefinition;
                        // Only shuts the COM+ application down; it is not restarted without
                        // profiling.
                        StopCOMPlus(comPlusAppDef.COMPlusApplication);
                        break;
                    case AppType.Service:
                        StopService();
                        break;
                }
            }
            finally
            {
                m_sessionInProgress = false;
                m_waitingForConnection = false;
                m_lastMemResults = null;
            }
        }

        /// <summary>
        /// Uses the controller created by StartService, so a session that did not start a service
        /// cannot stop one.
        /// </summary>
        private void StopService()
        {
            ServiceApplicationDefinition appDef = m_project.ApplicationDefinition as ServiceApplicationDefinition;
            m_profilingService.StopProfiling(appDef.ServiceName, appDef.Arguments);
        }

        #endregion

        private void EnsureCanUseRemoting()
        {
            try
            {
                // Port 0 lets the system pick a free port for the callback listener.
                int port = 0; // atuomatically pick a port
                System.Collections.IDictionary sinkProperties = new Hashtable();
                // Full type filtering lets the binary formatter accept types such as delegates and
                // object references, which remoted event subscriptions need.
                sinkProperties["typeFilterLevel"] = "Full";
                BinaryServerFormatterSinkProvider serverSink = null;
                try
                {
                    // If the sink cannot be created, serverSink stays null and the channel uses
                    // its default formatter.
                    serverSink = new BinaryServerFormatterSinkProvider(sinkProperties, null);
                }
                catch { }

                IDictionary props = new Hashtable();
                props["port"] = port;
                // Only requests from the local machine are accepted.
                props["rejectRemoteRequests"] = true;
                TcpChannel channel = new TcpChannel(props, null, serverSink);

                // Every error is swallowed, including the one raised when the same channel is
                // registered again on a later StartProfiler, so an earlier registration is reused.
                ChannelServices.RegisterChannel(channel, true);
            }
            catch { }
        }

        /// <summary>
        /// Public handler attached to the pipe server's RuntimeLoaded; it raises RuntimeLoaded with
        /// this session as sender.
        /// </summary>
        public void RuntimeLoadedHandler(object sender, EventArgs e)
        {
            if (RuntimeLoaded != null)
            {
                RuntimeLoaded(this, e);
            }
        }

        public LicenseType License
        {
            // Read afresh on each access, so StartProfiler and SetupPipeServer each query the
            // current license.
            get { return Utilities.CurrentLicenseType; }
        }

        public static IProfilerResults LoadProfilerResultsFromDisk(string fileName)
        {
            // Loads a saved file without a session; any results type other than Performance is
            // loaded as memory results.
            ResultsFile resultsFile = new ResultsFile();
            resultsFile.Load(fileName);
            if (resultsFile.ResultsType == ProfilerResultsType.Performance)
            {
                return Performance.PerformanceResults.Load(resultsFile);
            }
            return Memory.MemoryResults.Load(resultsFile);
        }
    }
}
