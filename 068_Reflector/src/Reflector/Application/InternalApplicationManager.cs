/*
 * Hosts the application's service container and handles its top-level commands. The constructor
 * reads the licence status and the command line, then creates the configuration, window, language,
 * assembly and XAP services and registers them in serviceTable, keyed by interface type, which
 * GetService reads back. Run starts the message loop. The window's Load event moves startup work
 * onto ApplicationManager.ThreadPool and queues UI steps back onto the form with BeginInvoke, and
 * its Closed event writes tabs, language, add-ins and assembly lists into the configuration file.
 * Messages from other processes arrive through DataReceived and are buffered in dataReceivedBuffer
 * until startup or a refresh finishes.
 */
namespace Reflector.Application
{
	using System;
    using System.Collections.Generic;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Runtime.InteropServices;
    using System.Security;
	using System.Text;
	using System.Threading;
    using System.Windows.Forms;
    using Annotations;
    using AppSupport;
    using ns32;
    using Reflector;
    using Reflector.AddinInstallation;
    using Reflector.Application;
    using Reflector.Application.Analyzer;
    using Reflector.Application.Browser;
    using Reflector.Application.Licensing;
    using Reflector.Application.Properties;
    using Reflector.Application.UserInterface;
    using Reflector.Application.UserInterface.CustomControls;
    using Reflector.Application.UserInterface.History;
    using Reflector.Application.Util;
    using Reflector.PowerCommands;
    using ReflectorCustomDialog.FeatureReporting;
    using ZalriLio.Reflector.Tools;
    using ZalriLio.Update;
    using Reflector.CodeModel;
    using Reflector.Application.Analyzer.Util;

	/// <summary>
	/// Provides the application's services and handles its commands.
	/// </summary>
	internal class InternalApplicationManager : IDisposable, IServiceProvider, ICommandTarget
	{
        /// <summary>
        /// Decorator over an IAssemblyManager2: every member shown passes straight to the wrapped
        /// manager except LoadFile, which also checks that the assembly returned matches the file
        /// on disk and asks the user whether to reload it. Callers wrap the registered manager in
        /// this class each time they load files on the user's behalf, so those loads get the check;
        /// the unwrapped manager is what GetService returns.
        /// </summary>
        [ExcludeFromCodeCoverage]
		private class AssemblyManager : IAssemblyManager2
		{
			#region AssemblyManager Data Members

			/// <summary>
			/// The wrapped manager. It owns the assembly collection and every event subscription,
			/// so the wrapper holds no state of its own beyond these two references.
			/// </summary>
			private IAssemblyManager2 assemblyManager;
            /// <summary>
            /// Used only to reach windowManager, which becomes the owner of the mismatch prompt.
            /// </summary>
            private InternalApplicationManager internalApplicationManager;

			#endregion

			#region AssemblyManager

			public AssemblyManager(IAssemblyManager2 assemblyManager, InternalApplicationManager internalApplicationManager)
			{
				this.assemblyManager = assemblyManager;
                this.internalApplicationManager = internalApplicationManager;
			}

			#endregion

			#region IAssemblyManager Members

			/// <summary>
			/// Handlers are added to and removed from the inner manager directly, so subscribing
			/// through the wrapper or through the inner manager has the same effect, and removing
			/// through either works.
			/// </summary>
			public event EventHandler AssemblyLoaded
			{
				add { this.assemblyManager.AssemblyLoaded += value; }
				remove { this.assemblyManager.AssemblyLoaded -= value; }
			}

            public event EventHandler<AssemblyEventArgs> AssemblyLoaded2
            {
                add { this.assemblyManager.AssemblyLoaded2 += value; }
                remove { this.assemblyManager.AssemblyLoaded2 -= value; }
            }

	        public event EventHandler<AssemblyEventArgs> AssemblyUnloading
	        {
                add { this.assemblyManager.AssemblyUnloading += value; }
                remove { this.assemblyManager.AssemblyUnloading -= value; }
	        } 

            public event EventHandler AssemblyUnloaded
			{
				add { this.assemblyManager.AssemblyUnloaded += value; }
				remove { this.assemblyManager.AssemblyUnloaded -= value; }
			}

			/// <summary>
			/// Loads through the inner manager, then builds a second model of the same path
			/// directly from the file and compares the two: first by assembly reference equality,
			/// then module by module by version. If they differ, the user is asked Yes/No/Cancel;
			/// Yes unloads the returned assembly and calls LoadFile again, so the check repeats on
			/// the new result. No, Cancel, a match or a null load all return whatever the inner
			/// manager gave back.
			/// </summary>
			public IAssembly LoadFile(string location)
			{
				IAssembly assembly = this.assemblyManager.LoadFile(location);
				if (assembly != null)
				{
					// A fresh model read straight from location, so the comparison is against the
					// file's real identity rather than against anything the inner manager may
					// already hold.
					IAssembly fileAssembly = new Reflector.CodeModel.Assembly.Assembly(this.assemblyManager, location);
					bool assemblyMismatch = false;
                    if (!Equality.AssemblyReferenceEquals(assembly, fileAssembly))
						assemblyMismatch = true;
					else
					{
                        // Runs only when the references are equal. Modules are paired by position
                        // up to fileAssembly's module count, and the first differing version sets
                        // the flag and stops the loop.
                        for (int index = 0; index < fileAssembly.Modules.Count; ++index)
                        {
                            if (!fileAssembly.Modules[index].Version.Equals(assembly.Modules[index].Version))
                            {
                                assemblyMismatch = true;
                                break;
                            }
                        }
					}

					if (assemblyMismatch)
					{
                        // The message names both paths: the location of the assembly that came
                        // back and the location that was asked for.
                        string message = string.Format(CultureInfo.InvariantCulture, Resources.AssemblyLoadErrorMessage, assembly.Location, location);
                        // The owner is windowManager cast to Form, or null when the window manager
                        // is not a Form. Only DialogResult.Yes triggers a reload; No and Cancel
                        // both keep the assembly already returned.
                        if (MessageBox.Show(this.internalApplicationManager.windowManager as Form, message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							// Unloading first stops the retry from returning the same assembly.
							// Because the retry is recursive, the prompt appears again each time a
							// mismatch remains.
							this.Unload(assembly);
							return this.LoadFile(location);
						}
                    }
				}

				return assembly;
			}

            public IAssembly Load(IAssemblyReference value, string localPath)
			{
                return this.assemblyManager.Load(value, localPath);
			}

            public void Unload(IAssembly value)
            {
                this.assemblyManager.Unload(value);
            }

            public void SaveFile(IAssembly value, string location)
            {
                this.assemblyManager.SaveFile(value, location);
            }

            public IAssemblyCollection Assemblies
			{
				get { return this.assemblyManager.Assemblies; }
			}

            public IAssemblyComparer Comparer
            {
                get { return this.assemblyManager.Comparer; }
                set { this.assemblyManager.Comparer = value; }
            }

			public IAssemblyResolver Resolver
			{
                get { return this.assemblyManager.Resolver; }
                set { this.assemblyManager.Resolver = value; }
			}

			public bool Symbols
			{
                get { return this.assemblyManager.Symbols; }
				set { this.assemblyManager.Symbols = value; }
			}

			#endregion
		}

        /// <summary>
        /// Resolves assembly references for the assembly manager. It first tries the location the
        /// assembly cache reports and then, failing that, asks the user with a file dialog. When an
        /// ISynchronizeInvoke is given (the browser's parent control, passed in the constructor),
        /// resolution is marshalled onto that control's thread so the dialog runs on the UI thread.
        /// </summary>
        [ExcludeFromCodeCoverage]
		private class AssemblyResolver : IAssemblyResolver
		{
			#region AssemblyResolver Data Members
            /// <summary>
            /// ISynchronizeInvoke.Invoke takes a Delegate plus an object array, so this typed
            /// delegate is needed to pass AsyncResolve with its two arguments.
            /// </summary>
            private delegate IAssembly ResolveCallback(IAssemblyReference assemblyReference, string localPath);
			/// <summary>
			/// When null, Resolve runs AsyncResolve on the calling thread.
			/// </summary>
			private System.ComponentModel.ISynchronizeInvoke synchronizeInvoke;
            private IWindowManager windowManager;
			private IAssemblyCache assemblyCache;
            /// <summary>
            /// Set to the wrapping AssemblyManager at construction, so assemblies loaded here also
            /// go through the mismatch prompt.
            /// </summary>
            private IAssemblyManager assemblyManager;
		    private IConfiguration configuration;
			#endregion

			#region AssemblyResolver

			public AssemblyResolver( IWindowManager windowManager, System.ComponentModel.ISynchronizeInvoke synchronizeInvoke, IAssemblyManager assemblyManager, IAssemblyCache assemblyCache, IConfiguration configuration)
			{
				this.windowManager = windowManager;
				this.synchronizeInvoke = synchronizeInvoke;
				this.assemblyCache = assemblyCache;
                this.assemblyManager = assemblyManager;
			    this.configuration = configuration;
			}

			#endregion

			#region IAssemblyResolver Members

            /// <summary>
            /// Invoke blocks the calling thread until AsyncResolve has finished on the control's
            /// thread and returns its result, which is cast back to IAssembly. AsyncResolve
            /// therefore runs synchronously from the caller's point of view, whatever thread the
            /// caller is on.
            /// </summary>
            public IAssembly Resolve(IAssemblyReference assemblyReference, string localPath)
			{
				if (this.synchronizeInvoke != null)
                    return (IAssembly) this.synchronizeInvoke.Invoke(new ResolveCallback(this.AsyncResolve), new object[] { assemblyReference, localPath });
				else
                    return this.AsyncResolve(assemblyReference, localPath);
			}

            private IAssembly AsyncResolve(IAssemblyReference assemblyReference, string localPath)
			{
				// A null or empty location, or one whose environment-expanded form does not exist,
				// skips straight to the dialog. The existence test uses the expanded path, but
				// LoadFile receives the unexpanded string.
				string location = this.assemblyCache.QueryLocation(assemblyReference, localPath);
				if (location != null && location.Length > 0 && File.Exists(Environment.ExpandEnvironmentVariables(location)))
				{
					// A null result from LoadFile also falls through to the dialog instead of
					// returning.
					IAssembly assembly = this.assemblyManager.LoadFile(location);
					if (assembly != null)
						return assembly;
				}

				// The dialog shows the reference text and is pre-filled with the cache's location,
				// which is queried again here. A cancelled dialog or a failed load leaves the
				// method returning null.
				AssemblyFileDialog dialog = new AssemblyFileDialog();
                dialog.AssemblyReference = assemblyReference.ToString();
				dialog.FileName = this.assemblyCache.QueryLocation(assemblyReference, localPath);
				if (dialog.ShowDialog(this.windowManager as IWin32Window) == DialogResult.OK)
				{
					IAssembly assembly = this.assemblyManager.LoadFile(dialog.FileName);
					if (assembly != null)
						return assembly;
				}

				return null;
			}

			#endregion
		}

        /// <summary>
        /// Treats two references as equal when their names and cultures are equal under string ==,
        /// ignoring version and every other field. For example, Foo version 1.0 and Foo version 2.0
        /// with the same culture compare equal. It is installed only when the stripVersions setting
        /// is on.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private class AssemblyComparer : IAssemblyComparer
        {
            #region IAssemblyComparer Members

            public bool Equals(IAssemblyReference assemblyReference1, IAssemblyReference assemblyReference2)
            {
                // A null name on the first reference gives false, even when the second name is
                // null too.
                if (assemblyReference1.Name != null)
                {
                    if (assemblyReference1.Name == assemblyReference2.Name && assemblyReference1.Culture == assemblyReference2.Culture)
                        return true;
                }

                return false;
            }

            #endregion
        }

        #region Load Assembly Configuration

        /// <summary>
        /// These delegate types exist so the methods can be queued through BeginInvoke calls that
        /// take a Delegate and an object array of arguments.
        /// </summary>
        private delegate void LoadAssemblyConfiguration_PostProcess_EmptyAssemblyListDelegate(AssemblyListManager assemblyListManager);
        private delegate void PopulateEmptyAssemblyListWithDefaultsDelegate(IAssemblyManager assemblyManager, AssemblyListManager defaultListManager);
        private delegate void UpdateAssemblyListDelegate(bool forceRightNow);

        #endregion

		#region InternalApplicationManager Data Members

        private const string c_CodeLinkNotResolved = ".NET Reflector could not resolve {0}";

		/// <summary>
		/// Service registry keyed by interface Type. Hashtable.Add throws on a duplicate key, so a
		/// service must be removed before it is registered again. A missing key reads as null, and
		/// the whole table is set to null on Dispose.
		/// </summary>
		private IDictionary serviceTable;
		/// <summary>
		/// Path of the XML configuration file, resolved in the constructor and written back by
		/// SaveConfigurationFile when the window closes.
		/// </summary>
		private string configurationFile;
		private ConfigurationManager configurationManager;
		private IWindowManager windowManager;
		private UpdateManager updateManager;
        private AssemblyBrowser assemblyBrowser;
		private IFormatterViewer formatterViewer;
        /// <summary>
        /// False while Refresh or a committed Options dialog is reloading assemblies; QueryStatus
        /// reports it as the enabled state of view.refresh.
        /// </summary>
        private bool canRefresh;
        /// <summary>
        /// Non-null means incoming DataReceived messages are queued; null means they are handled at
        /// once. SuspendDataReceived and ResumeDataReceived switch between the two states.
        /// </summary>
        private IList dataReceivedBuffer;
        private ProAdBanner m_ProAdBanner;
        /// <summary>
        /// Licence status read once in the constructor. Any value other than Running disables
        /// add-ins, command-line assembly loading, queued startup commands and the add-in dialog.
        /// </summary>
        private TheOffice m_Expired;
        /// <summary>
        /// Set while LoadAssemblyConfiguration loads many files, so each load event does not
        /// refresh the browser; one forced update follows once the flag is cleared.
        /// </summary>
        private bool m_BlockAssemblyListUpdates;
        
        /// <summary>
        /// Extensions whose files go to the XAP manager instead of the assembly manager.
        /// Path.GetExtension keeps the dot and matching ignores case, so both "a.ZIP" and "b.xap"
        /// match.
        /// </summary>
        private static readonly HashSet<string> s_ZipFormatFileExtensions = 
            new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

        #endregion

		static InternalApplicationManager()
        {
            s_ZipFormatFileExtensions.Add(".zip");
            s_ZipFormatFileExtensions.Add(".xap");
        }

		/// <summary>
		/// The full desktop entry point; hosted false creates the user-interface windows and the
		/// idle and message-filter hooks.
		/// </summary>
		public InternalApplicationManager( IWindowManager windowManager )
            : this(windowManager, false)
		{
		}

        /// <summary>
        /// Used by tests where main UI part is not required.
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="hosted"></param>
        internal InternalApplicationManager(IWindowManager windowManager, bool hosted)
		{
			// Construction order matters: the licence check and command-line early exits come
			// first, then the configuration manager (whose data other services read), then core
			// services, the window manager and, unless an integration install or uninstall was
			// requested, the UI, language and assembly services.
			this.serviceTable = new Hashtable();
			
			this.configurationFile = string.Empty;
            this.canRefresh = true;

            // Shutdown, or any status not listed, ends the process at once with exit code -1;
            // Running and Lockout both continue.
            m_Expired = TheOffice.Shutdown;
            m_Expired = LicenceStatusProvider.GetStatus(null);
            switch (m_Expired)
            {
                case TheOffice.Running:
                    break;
                case TheOffice.Lockout:
                    break;
                case TheOffice.Shutdown:
                default:
                    Environment.Exit(-1);
                    break;
            }

            // A hosted instance refuses to start without an evaluation or a licence, by throwing.
            if (hosted && !TheBouncer.CheckIsEvaluationOrLicensed())
                throw new ProductActivationException("Hosted version requires a valid license.");            

			// Messages arriving before startup finishes are queued from here until
			// ResumeDataReceived in WindowManager_Load_PostProcess_UIActions replays them.
			this.SuspendDataReceived();

            // The module path of the assembly that defines IPackage; its directory and file name
            // give the default configuration file location.
            string executablePath = typeof(IPackage).Module.FullyQualifiedName;

            // With /shell and an instance available to take the arguments, the constructor returns
            // with no services registered and windowManager null, so Run neither initialises an
            // installer nor starts a message loop.
            if (CommandLineHelper.GetArgument("shell") != null && ShareCommandLine())
            {
                return;
            }
            
            ShellIntegration.RegisterCodeProtocol();

            StartupCommands startupCommands;
            // /? shows the usage text in a message box and returns early, with the same effect on
            // Run as the /shell path.
            if (CommandLineHelper.GetArgument("?") != null)
            {
                using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
                {
                    writer.WriteLine("usage: reflector [options] [files]");
                    writer.WriteLine("/asmlist <list>");
                    writer.WriteLine();

                    writer.WriteLine("/close <files>");
                    writer.WriteLine("/config <filename>");
                    writer.WriteLine("/name[space] <namespace>");
                    writer.WriteLine("/new <files>");
                    writer.WriteLine("/open <files>");
                    writer.WriteLine("/refresh");
                    writer.WriteLine("/shell");
                    writer.WriteLine("/source <source-code-file-location>");
                    MessageBox.Show(null, writer.ToString(), StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                return;
            }

            // The flag means "retry needed" and starts true so the loop runs at least once when
            // /db is given. There are at most 10 tries with a 100 ms pause after each failed one.
            // After the last failure startup continues without the files being deleted.
            bool unloaded = true;
            // delete the database file and its backup
            if (CommandLineHelper.GetArgument("db") != null)
            {
                const int maxRetry = 10;
                int retries = maxRetry;
                string databaseFile = CommandLineHelper.GetArgument("db");
                while (unloaded && retries > 0)
                {
                    unloaded = false;
                    retries--;
                    try
                    {
                        // Deletes the file named by /db and its sibling with ".bak" appended. An
                        // IOException or access denial on either marks the attempt for retry.
                        if (File.Exists(databaseFile)) File.Delete(databaseFile);
                        string backupDatabaseFile = databaseFile + ".bak";
                        if (File.Exists(backupDatabaseFile)) File.Delete(backupDatabaseFile);
                    }
                    catch (IOException)
                    {
                        unloaded = true;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        unloaded = true;
                    }

                    if (unloaded)
                        Thread.Sleep(100);
                }
            }
            
            // load options
            if (CommandLineHelper.GetArgument("shell") == null)
                 this.configurationFile = CommandLineHelper.GetArgument("config");
            // Without /config, or whenever /shell was given, the file is the executable path with
            // a .xml extension. If that does not exist, a file of the same name in the local
            // application data path is used. For example, C:\Tools\App.exe gives C:\Tools\App.xml,
            // falling back to App.xml in that data folder.
            if ((this.configurationFile == null) || (this.configurationFile.Length == 0))
            {
                this.configurationFile = Path.ChangeExtension(executablePath, ".xml");
                if (!File.Exists(this.configurationFile))
                    this.configurationFile = Path.Combine(AppDataPaths.GetLocalApplicationDataPath(), Path.GetFileNameWithoutExtension(executablePath) + ".xml");
            }

            // load startup commands
			startupCommands = new StartupCommands();
			// Each /command argument is queued here and executed later, in order, on the UI thread
			// by WindowManager_Load_PostProcess_UIActions.
			startupCommands.Add( CommandLineHelper.GetArguments( "command" ) );
		    this.serviceTable.Add( typeof( IStartupCommands ), startupCommands );
		    // Registered before Load, so that when Load throws an IOException the partly loaded
		    // manager can be removed and replaced by a fresh, empty one. The Remove is required
		    // because Hashtable.Add rejects a key that is already present. Other exception types
		    // propagate.
		    CreateAndRegisterConfigurationManager();
		    try
		    {
		    	this.configurationManager.Load( this.configurationFile );
		    }
			catch (IOException exception)
            {
			    MessageBox.Show(string.Concat("The configuration file is not valid. ", exception.Message), "Reflector", MessageBoxButtons.OK);
			    this.serviceTable.Remove(typeof(IConfigurationManager));
			    CreateAndRegisterConfigurationManager();
            }

            //
            // Setup core services.
            //
			ITemporaryFileService temporaryFileManager = new TemporaryFileManager();
			// Disposed in Dispose, the only service that Dispose releases.
			this.serviceTable.Add( typeof( ITemporaryFileService ), temporaryFileManager );

			IPropertyPageManager propertyPageManager = new PropertyPageManager();
			this.serviceTable.Add( typeof( IPropertyPageManager ), propertyPageManager );
			// Added first; the three pages inserted at index 0 further down end up ahead of it.
			propertyPageManager.OptionsPages.Add(new ProxyServerPropertyPage(this.configurationManager));

			// Kept in a field for CheckForUpdatesDownloadCallBack.
			this.updateManager = new UpdateManager(this.configurationManager, temporaryFileManager);

			// One history object is registered under two service keys, so both interfaces see the
			// same tab history.
			WrappedHistory<ITabModel> tabHistory = new WrappedHistory<ITabModel>();
			this.serviceTable.Add( typeof( IHistory<ITabModel> ), tabHistory );
			this.serviceTable.Add( typeof( IHistoryWrapper<ITabModel> ), tabHistory );

			CommandManager commandManager = new CommandManager();
			this.serviceTable.Add( typeof( ICommandManager ), commandManager );
			// This object becomes a command target, so Execute and QueryStatus below serve the
			// command names they switch on.
			commandManager.AddTarget( this );

			// create window manager
			this.windowManager = windowManager != null ? windowManager : new ApplicationWindow();
			this.serviceTable.Add( typeof( IWindowManager ), this.windowManager );
			this.windowManager.Closed += new EventHandler(this.WindowManager_Closed);
			this.windowManager.Load += new EventHandler(this.WindowManager_Load);

            //
            // Setup add-in services.
            //
			AddInStall addInStall = new AddInStall();
			this.serviceTable.Add( typeof( IAddInStall ), addInStall );

			DefaultVisualIntegrationInstallService visualIntegrationInstallService = new DefaultVisualIntegrationInstallService(this);
			this.serviceTable.Add( typeof( IVisualIntegrationInstallService ), visualIntegrationInstallService );

			// The install branch runs only with a Running licence, while uninstall is allowed
			// under any status. Both register or remove shell extensions, install or remove
			// add-ins, and set windowManager to null, so Run only initialises the installer and
			// returns without a message loop; no browser, language or assembly services are
			// created on these paths.
			if (CommandLineHelper.GetArgument("installintegration") != null && m_Expired == TheOffice.Running)
			{
				ShellIntegration.RegisterAllExtensions();
				
				// install add-ins
				IAddInStall installationManager = GetService(typeof(IAddInStall)) as IAddInStall;
				if (installationManager != null)
				{
					installationManager.InstallAll();
				}

				this.windowManager = null;
			}
			else if (CommandLineHelper.GetArgument("uninstallintegration") != null)
			{
				ShellIntegration.UnregisterAllExtensions();

				// uninstall add-ins
				IAddInStall installationManager = GetService(typeof(IAddInStall)) as IAddInStall;
				if (installationManager != null)
				{
					installationManager.RemoveAll();
				}

				this.windowManager = null;
			}
			else
			{
				// The bar identifiers "Main Menu" and "Tool Bar" are the keys that
				// PopulateMenuBar, PopulateToolBar and Application_Idle look up.
				ICommandBarManager commandBarManager = new CommandBarManager();
				this.serviceTable.Add( typeof( ICommandBarManager ), commandBarManager );
	            commandBarManager.CommandBars.AddMenuBar("Main Menu");
				commandBarManager.CommandBars.AddToolBar("Tool Bar");
				this.windowManager.CommandBarManager = ((Control)commandBarManager);

				// create the assembly browser window
				this.assemblyBrowser = new AssemblyBrowser( this );
				this.serviceTable.Add( typeof( IAssemblyBrowser ), this.assemblyBrowser );
                this.assemblyBrowser.Configuration = this.configurationManager["assemblyBrowser"];
                this.assemblyBrowser.TabIndex = 0;
                this.assemblyBrowser.Dock = DockStyle.Fill;
				this.assemblyBrowser.AllowDrop = true;
				this.assemblyBrowser.DragEnter += new DragEventHandler(AssemblyBrowser_DragEnter);
				this.assemblyBrowser.DragDrop += new DragEventHandler(AssemblyBrowser_DragDrop);
				// A change of selection in the browser re-renders the formatter viewer through
				// UpdateActiveItem.
				this.assemblyBrowser.ActiveItemChanged += new EventHandler<AssemblyTreeViewActiveItemChangedEventArgs>(AssemblyBrowser_ActiveItemChanged);

				// create the formatter viewer
                this.formatterViewer = new HtmlFormatterViewer(commandBarManager, true);
				this.formatterViewer.Navigating += new NavigatingEventHandler(FormatterViewer_Navigating);

				// DataReceived is wired only when the window manager is an ApplicationWindow;
				// another supplied window manager receives no messages from other processes.
				ApplicationWindow applicationWindow = this.windowManager as ApplicationWindow;
				if( applicationWindow != null )
				{
                    applicationWindow.Configuration = this.configurationManager["Reflector"];
					applicationWindow.DataReceived += new DataReceivedEventHandler(this.WindowManager_DataReceived);
				}
				// splitter between the browser and the formatter viewer
				Splitter splitter = new Splitter();
				splitter.Dock = DockStyle.Bottom;
				splitter.BorderStyle = BorderStyle.None;

                m_ProAdBanner = new ProAdBanner();
                m_ProAdBanner.Clicked += new EventHandler( BannerOnClicked );

                // The formatter viewer sits docked at the bottom with a fixed initial height of
                // 140 pixels, under the splitter.
                Control formatterViewerControl = (Control)this.formatterViewer;
                formatterViewerControl.Dock = DockStyle.Bottom;
                formatterViewerControl.Size = new Size(100, 140);
               
				// assembly browser parent control
				Control assemblyBrowserParent = new Control();
                assemblyBrowserParent.TabStop = false;
				assemblyBrowserParent.GotFocus += new EventHandler(this.Content_GotFocus);
                assemblyBrowserParent.Dock = DockStyle.Fill;
                // WinForms docks controls from the end of the collection backwards, so the
                // Fill-docked browser, listed first, takes the space left once the controls after
                // it have been placed.
                assemblyBrowserParent.Controls.AddRange(new Control[] { this.assemblyBrowser, splitter, formatterViewerControl, m_ProAdBanner});
				this.windowManager.Content = assemblyBrowserParent;
				// Reading Handle creates the control's window handle now, on the constructing
				// thread; a control needs a handle before Invoke can marshal calls to it, and this
				// control is the resolver's ISynchronizeInvoke.
				IntPtr handle = assemblyBrowserParent.Handle;

				// visibility configuration
				VisibilityConfiguration visibilityConfiguration = new VisibilityConfiguration();
				visibilityConfiguration.Configuration = this.configurationManager["assemblyBrowser"];
				this.serviceTable.Add( typeof( IVisibilityConfiguration ), visibilityConfiguration );

            //
            // Setup language services.
            //
				// create the language manager
				LanguageManager languageManager = new LanguageManager();
				this.serviceTable.Add( typeof( ILanguageManager ), languageManager );
				// A language switch re-renders the active item in the new language.
				languageManager.ActiveLanguageChanged += new EventHandler(LanguageManager_ActiveLanguageChanged);

				// create the translator manager
				TranslatorManager translatorManager = new TranslatorManager(this.configurationManager);
				this.serviceTable.Add( typeof( ITranslatorManager ), translatorManager );

				// register il language
                Reflector.Application.Languages.IntermediateLanguage il = new Reflector.Application.Languages.IntermediateLanguage();
				languageManager.RegisterLanguage(il);

				// register csharp language
                Reflector.Application.Languages.CSharpLanguage csLang = new Reflector.Application.Languages.CSharpLanguage();
				languageManager.RegisterLanguage(csLang);
				// C# becomes the default here; LoadLanguageConfiguration may replace it later with
				// the language saved in the configuration.
				languageManager.ActiveLanguage = csLang;

				// register visualbasic language
                Reflector.Application.Languages.VisualBasicLanguage vbLang = new Reflector.Application.Languages.VisualBasicLanguage();
				languageManager.RegisterLanguage(vbLang);

				// register delphi language
                Reflector.Application.Languages.DelphiLanguage delphiLang = new Reflector.Application.Languages.DelphiLanguage();
				languageManager.RegisterLanguage(delphiLang);

				// register C++ managed language
                Reflector.Application.Languages.MCppLanguage cppLanguage = new Reflector.Application.Languages.MCppLanguage();
				languageManager.RegisterLanguage(cppLanguage);

                // register Oxygene language
                Reflector.Application.Languages.OxygeneLanguage oxygeneLang = new Reflector.Application.Languages.OxygeneLanguage();
                languageManager.RegisterLanguage(oxygeneLang);

                // register F# language
                Reflector.Application.Languages.FSharpLanguage fsLanguage = new Reflector.Application.Languages.FSharpLanguage();
                languageManager.RegisterLanguage(fsLanguage);

            //
            // Setup assembly services.
            //
				// create assembly cache
                Reflector.CodeModel.Assembly.GacAssemblyCache assemblyCache = new Reflector.CodeModel.Assembly.GacAssemblyCache();
				this.serviceTable.Add( typeof( IAssemblyCache ), assemblyCache );

				// create the assembly manager
				IAssemblyManager2 assemblyManager = new Reflector.CodeModel.Assembly.AssemblyManager();
                // The resolver gets the wrapping AssemblyManager, so references it resolves also
                // pass the mismatch check, and it gets assemblyBrowserParent as the control whose
                // thread runs resolution dialogs.
                assemblyManager.Resolver = new AssemblyResolver(this.windowManager, assemblyBrowserParent, new AssemblyManager(assemblyManager, this), assemblyCache, this.configurationManager["assemblyBrowser"]);
				// Loads request a non-forced browser update and unloads a forced one, through
				// UpdateAssemblyListSafe.
				assemblyManager.AssemblyLoaded += new EventHandler(AssemblyManager_AssemblyLoaded);
				assemblyManager.AssemblyUnloaded += new EventHandler(AssemblyManager_AssemblyUnloaded);
				this.serviceTable.Add( typeof( IAssemblyManager ), assemblyManager );

				// create xap manager
                IXapManager xapManager = new XapManager(this);
                this.serviceTable.Add(typeof(IXapManager), xapManager);
                xapManager.XapLoaded += this.xapManager_XapLoaded;
                xapManager.XapUnloaded += this.xapManager_XapUnloaded;

                // Hosted instances skip the dockable windows, bookmarks, add-ins, menus and
                // toolbar.
                if (!hosted)
                {
                    //
                    // Setup user-interface services.
                    //
                    // create bookmark manager
                    BookmarkManager bookmarkManager = new BookmarkManager();
                    bookmarkManager.Configuration = this.configurationManager["bookmarkManager"];
                    this.serviceTable.Add(typeof(IBookmarkManager), bookmarkManager);

                    AddInManager addInManager = new AddInManager(this);
                    this.serviceTable.Add(typeof(IAddInManager), addInManager);

                    // The window collection is assumed to implement IWindowCollection2; the Add
                    // overloads used below come from that interface.
                    IWindowCollection2 windowCollection = this.windowManager.Windows as IWindowCollection2;

                    // create bookmarks window
                    BookmarkWindow favoritesWindow = new BookmarkWindow(bookmarkManager, assemblyCache, assemblyManager, this.assemblyBrowser, this.windowManager, commandBarManager, xapManager);
                    windowCollection.Add("Bookmarks", favoritesWindow, Resources.FeatureBookmarksCaption);

                    // create search window
                    SearchWindow searchWindow = new SearchWindow(assemblyManager, this.assemblyBrowser, this.windowManager, commandBarManager, visibilityConfiguration);
                    windowCollection.Add("Search", searchWindow, Resources.FeatureSearchCaption, true, null, searchWindow);

                    // persistence strategy for disassembler tabs
                    DisassemblerTabPersistenceManager tabPersistenceManager = new DisassemblerTabPersistenceManager(assemblyManager, xapManager, assemblyCache);
                    this.serviceTable.Add(typeof(ITabPersistenceManager), tabPersistenceManager);

                    // create disassembler window
                    DisassemblerWindow disassemblerWindow = new DisassemblerWindow(this.assemblyBrowser, assemblyManager, languageManager, translatorManager, commandBarManager, this.configurationManager, tabHistory, tabPersistenceManager, xapManager);
                    disassemblerWindow.VisibilityConfiguration = visibilityConfiguration;
                    // The disassembler window is registered as a second command target alongside
                    // this object.
                    commandManager.AddTarget(disassemblerWindow);
                    // Registered under the key "Disassembler", which GetDisassemblerWindow and the
                    // startup UI step look up.
                    windowCollection.Add("Disassembler", disassemblerWindow, "disassembler", false, disassemblerWindow, disassemblerWindow);

                    // create analyzer window
                    Analyzer.AnalyzerWindow analyzerWindow = new Analyzer.AnalyzerWindow(this.assemblyBrowser, assemblyManager, commandBarManager, this.windowManager);
                    windowCollection.Add("Analyzer", analyzerWindow, Resources.FeatureAnalyzerCaption, true, null, analyzerWindow);

                    // Must run after the command target and windows exist, since buttons only
                    // store command names that are executed later.
                    PopulateMenuBar(commandBarManager.CommandBars["Main Menu"]);
                    PopulateToolBar(commandBarManager.CommandBars["Tool Bar"]);

                    // initialize PowerCommands package
                    PowerCommandsPackage powerCommandsPackage = new PowerCommandsPackage();
                    powerCommandsPackage.Load(this);

					// load add-ins only at Full functionality
					if (m_Expired == TheOffice.Running)
						LoadAddInConfiguration();
                }

                // Runs after every language is registered, because the saved name is matched
                // against the registered list.
                this.LoadLanguageConfiguration();

                // Each Insert at index 0 pushes earlier pages down, so the final order is
                // Disassembler, Browser, Appearance, then the proxy page added earlier.
                propertyPageManager.OptionsPages.Insert(0, new AppearancePropertyPage(this.configurationManager, this.windowManager, this.formatterViewer, CommandLineHelper.GetArgument("style"), CommandLineHelper.GetArgument("stylesheet")));
                propertyPageManager.OptionsPages.Insert(0, new BrowserPropertyPage(this.configurationManager));
                propertyPageManager.OptionsPages.Insert(0, new DisassemblerPropertyPage(this.configurationManager, languageManager));

                // An empty title gives just the application name and version;
                // LoadAssemblyConfiguration later adds the active list's name.
                this.SetTitle(string.Empty);

                // The /jit switch is rejected by throwing at the end of construction.
                if (CommandLineHelper.GetArgument("jit") != null)
                    throw new NotSupportedException();

                if (!hosted)
                {
                    // The idle handler keeps toolbar buttons enabled or disabled by QueryStatus;
                    // Dispose removes it again.
                    System.Windows.Forms.Application.Idle += new EventHandler(Application_Idle);
                    System.Windows.Forms.Application.AddMessageFilter(new MouseWheelFilter());
                }
			}
		}

		private void CreateAndRegisterConfigurationManager()
		{
			// Throws if IConfigurationManager is already registered, so callers remove any
			// previous entry first.
			this.configurationManager = new ConfigurationManager();
			this.serviceTable.Add( typeof( IConfigurationManager ), this.configurationManager );
		}

		#region IDisposable

		/// <summary>
		/// Unsubscribing with a new delegate works because delegates compare equal when target and
		/// method match. Only the temporary file service is disposed; after the fields are nulled,
		/// GetService returns null for every type.
		/// </summary>
		public void Dispose()
		{
			System.Windows.Forms.Application.Idle -= new EventHandler(Application_Idle);

			this.assemblyBrowser = null;

			IDictionary serviceTable = this.serviceTable;
			if (serviceTable != null)
			{
				IDisposable serviceManager = serviceTable[typeof(ITemporaryFileService)] as IDisposable;
				if (serviceManager != null)
					serviceManager.Dispose();
			}

			this.serviceTable = null;
			this.windowManager = null;
			this.formatterViewer = null;
		}

		#endregion
		#region IServiceProvider Members

		/// <summary>
		/// Returns null for an unregistered type and after Dispose, so callers that cast the result
		/// must expect null.
		/// </summary>
		public object GetService( Type serviceType )
		{
			return this.serviceTable != null ? this.serviceTable[serviceType] : null;
		}
		public T GetService<T>() where T : class
		{
			return GetService(typeof(T)) as T;
		}

		/// <summary>
		/// Initialises the add-in installer when one is registered, then blocks in the WinForms
		/// message loop until the main form closes. The loop is skipped when windowManager is null,
		/// as after the early exits or integration install paths in the constructor.
		/// </summary>
		[FeatureUsage]
		public void Run()
		{
			ReflectorUsageReporter.FeatureUsed(244u);
            ApplicationStartup.Initialize();
			IAddInStall installationManager = GetService(typeof(IAddInStall)) as IAddInStall;
			if (installationManager != null)
			{
				installationManager.Initialize();
			}

			if (this.windowManager != null)
				System.Windows.Forms.Application.Run( ( Form ) this.windowManager );
		}

		#endregion
		#region ICommandTarget Members

		/// <summary>
		/// Command names not listed here do nothing in this target.
		/// </summary>
		public void Execute( string commandName )
        {
			switch (commandName)
			{
				case "file.open": OpenFile(); break;
                case "file.cache" : OpenCache(); break;
                case "file.list" : OpenList(); break;
                case "file.close": CloseFile(); break;
                case "file.exit": Exit(); break;
				case "window.bookmarks": Bookmark(); break;
				case "window.search": Search(); break;
                case "view.refresh": Refresh(); break;
                case "tools.addins": AddIns(); break;
                case "tools.options": Options(); break;
                case "tools.installintegration": InstallVSAddin(false); break;
                case "help.topics": HelpTopics(); break;
                case "help.supportforum": GoToSupportForum(); break;
                case "help.update": CheckForUpdates(); break;            
                case "help.activate": Activate(); break;
                case "help.deactivate": Deactivate(); break;
                case "help.about": About(); break;
			}
		}
		/// <summary>
		/// Unknown names report false. file.close is enabled only while assemblies are loaded,
		/// view.refresh follows canRefresh, and help.deactivate is enabled only for an evaluation
		/// licence.
		/// </summary>
		public bool QueryStatus( string commandName )
        {
			switch (commandName)
			{
				case "file.open": return true;
                case "file.cache" : return true;
                case "file.list" : return true;
				case "file.close": return ( ( IAssemblyManager ) GetService( typeof( IAssemblyManager ) ) ).Assemblies.Count != 0;
                case "file.exit": return true;
				case "window.bookmarks": return true;
				case "window.search": return true;
                case "view.refresh": return this.canRefresh;
                case "tools.addins": return true;
                case "tools.options": return true;
                case "tools.installintegration": return true;
				case "help.topics": return true;
				case "help.supportforum": return true;
				case "help.update": return true;
				case "help.activate": return true;
				case "help.deactivate": return TheBouncer.Licence.IsEvaluation();
				case "help.about": return true;
				default: return false;
            }
		}

		#endregion

		/// <summary>
		/// Focus given to the container is passed on to the assembly browser.
		/// </summary>
		private void Content_GotFocus(object sender, EventArgs e)
		{
			this.assemblyBrowser.Focus();
		}

		/// <summary>
		/// Re-renders the browser's active view into the formatter viewer with the active language.
		/// Indentation comes from the "disassembler" section and is clamped to 0..128: "200" gives
		/// 128, "-3" gives 0, and text that does not parse or overflows gives 0. The writer
		/// configuration turns on the listed output flags on top of the stored settings.
		/// </summary>
		private void UpdateActiveItem()
		{
			IVisibilityConfiguration visibility = (IVisibilityConfiguration) this.GetService( typeof( IVisibilityConfiguration ) );
			ILanguageManager languageManager = (ILanguageManager) this.GetService( typeof( ILanguageManager ) );
			IConfigurationManager configurationManager = (IConfigurationManager) this.GetService( typeof( IConfigurationManager ) );

			IConfiguration configuration = configurationManager["disassembler"];
			string indentation = configuration.GetProperty("formatter.indentation", "4");
			configuration.GetProperty("formatter.curpos", "None");

            this.formatterViewer.AllowProperties = true;
            try { this.formatterViewer.Indentation = Math.Min(128, Math.Max(0, int.Parse(indentation, CultureInfo.InvariantCulture))); }
			catch (FormatException) { this.formatterViewer.Indentation = 0; }
			catch (OverflowException ) { this.formatterViewer.Indentation = 0; }
			this.formatterViewer.Reset();

			// set language configuration
			LanguageWriterConfiguration languageConfiguration = new LanguageWriterConfiguration();
			languageConfiguration.Configuration = configuration;
			languageConfiguration.Visibility = visibility;
			languageConfiguration["TextErrors"] = Boolean.TrueString;
            languageConfiguration["TextWarnings"] = Boolean.TrueString;
		    languageConfiguration["VerifyIL"] = Boolean.TrueString;
            languageConfiguration["ShowInlineLocalTypes"] = Boolean.TrueString;
		    languageConfiguration["CILMetadata"] = Boolean.TrueString;
            languageConfiguration["CILMethodTokens"] = Boolean.TrueString;
            // With no active view the viewer is still reset and flushed, which leaves it empty.
            AssemblyBrowserItem item = this.assemblyBrowser.ActiveView;
            if (item != null)
            {
                item.Write(this.formatterViewer, languageManager.ActiveLanguage, languageConfiguration);
            }
			this.formatterViewer.Flush();
		}

		/// <summary>
		/// Runs on a thread-pool thread, queued from the final UI step, and does nothing unless the
		/// licence is Running. If any /select is given, each identifier is resolved and the method
		/// returns without loading /assembly, /new or /open files. UI work goes back to the form
		/// through BeginInvoke because this is not the UI thread.
		/// </summary>
		private void WindowManager_Load_LoadCommandLineAssemblies()
		{
            if (m_Expired == TheOffice.Running)
            {  
                // select code items given on the command line
                if (CommandLineHelper.GetArguments("select") != null)
                {
                    IAssemblyBrowser assemblyBrowser = (IAssemblyBrowser)this.GetService( typeof( IAssemblyBrowser ) );
                    IXapManager xapManager = this.GetService<IXapManager>();
                    IAssemblyCache assemblyCache = (IAssemblyCache)this.GetService( typeof( IAssemblyCache ) );	
                    IAssemblyManager2 assemblyManager = (IAssemblyManager2)this.GetService( typeof( IAssemblyManager ) );
                    // Resolution goes through the wrapper so files it loads get the mismatch
                    // prompt.
                    assemblyManager = new AssemblyManager(assemblyManager, this);

                    MethodInvoker methodInvokerToUpdateUIAfterFailure = null;

                    string[] selects = CommandLineHelper.GetArguments( "select" );
                    foreach (string select in selects)
                    {
                        MethodInvoker methodInvokerToUpdateUI = null;
                        CodeIdentifier codeIdentifier = new CodeIdentifier(select);
                        object value = codeIdentifier.Resolve(assemblyManager, xapManager, assemblyCache);
                        Form form = this.windowManager as Form;

                        if (form != null)
                        {
                            if (value != null)
                            {
                                // The success delegate is reset to null at the top of each
                                // iteration, so each resolved identifier gets its own delegate
                                // that selects its own value after a forced list update.
                                if (methodInvokerToUpdateUI == null)
                                    methodInvokerToUpdateUI = delegate
                                    {
                                        this.UpdateAssemblyListSafe(true);
                                        assemblyBrowser.ActiveItem = value;
                                    };

                                form.BeginInvoke(methodInvokerToUpdateUI);
                            }
                            else
                            {
                                // A new failure delegate is made for each unresolved identifier,
                                // so each message names its own identifier.
                                    methodInvokerToUpdateUIAfterFailure = delegate
                                    {
                                        MessageBoxEx.Show(this.windowManager as ApplicationWindow, string.Format(Resources.Codeltentifier_NotResolved, select), "Reflector");
                                    };

                                form.BeginInvoke(methodInvokerToUpdateUIAfterFailure);
                            }
                        }
                    }
                    return;
                }

                // load assembly
                string[] assemblies = CommandLineHelper.GetFiles(new string[] { "assembly", "new", "open" });
                if (assemblies != null)
                {
                    foreach (string assembly in assemblies)
                    {
                        this.LoadAssembly(assembly);
                    }
                }
            }
        }

		/// <summary>
		/// Runs on the UI thread, queued by WindowManager_Load_PostProcess. It first replays
		/// buffered messages, then queues the remaining steps with BeginInvoke so they run in order
		/// after the current message. With any status other than Running, only the update check,
		/// which then shows the expired dialog and exits, and the command-line hop are queued.
		/// </summary>
		private void WindowManager_Load_PostProcess_UIActions()
		{
			this.ResumeDataReceived();

            Form form = this.windowManager as Form;
			if (form != null)
			{
                if (m_Expired == TheOffice.Running)
                {
                    form.BeginInvoke(new MethodInvoker(delegate
                    {
                        this.windowManager.Windows["Disassembler"].Visible = true;
                    }));

                    IStartupCommands startupCommands = this.serviceTable[typeof(IStartupCommands)] as IStartupCommands;
                    ICommandManager commandManager = this.serviceTable[typeof(ICommandManager)] as ICommandManager;
                    while (startupCommands.HasMoreCommands)
                    {
                        // command is declared inside the loop, so each queued delegate captures
                        // its own command rather than the last one.
                        string command = startupCommands.NextCommand;
                        form.BeginInvoke(new MethodInvoker(delegate
                                             {
                                                 commandManager.Execute(command);
                                             }));
                    }

                    form.BeginInvoke(new MethodInvoker(delegate
                    {
                        DoSysTrayCheckForUpdates(form);
                    }));

                    // Tab restore on startup, like SaveTabs on close, is controlled by the
                    // "LoadAllAddins" setting of the "disassembler" section, which defaults to
                    // true.
                    if (this.configurationManager["disassembler"].GetProperty("LoadAllAddins", Resources.BooleanTrue) == Resources.BooleanTrue)
                    {
                        form.BeginInvoke(new ThreadStart(this.RestoreTabsOnLoad));
                    }

                    var checker = new LicenceChecker(this, form, m_ProAdBanner);
                    form.BeginInvoke(new ThreadStart(delegate
                    {
                        checker.CheckLicense(this);
                    }));
                }
                else
                {
                    form.BeginInvoke(new ThreadStart(this.CheckForUpdates));
                }

                form.BeginInvoke(new MethodInvoker(delegate
                {
                    // The command-line loading is sent back to the thread pool from the UI thread,
                    // so it starts only after the steps queued before it.
                    ApplicationManager.ThreadPool.BeginInvoke(new MethodInvoker(this.WindowManager_Load_LoadCommandLineAssemblies));
                }));
            }
        }

		/// <summary>
		/// Runs on a thread-pool thread. It loads the /asmlist lists, then the saved assembly
		/// configuration, and only then queues the UI-side steps on the form, so those steps see
		/// the assemblies already loaded.
		/// </summary>
		private void WindowManager_Load_PostProcess()
        {
            {
                // load assembly lists
                string[] assemblyLists = CommandLineHelper.GetFiles(new string[] { "asmlist" });
                if (assemblyLists != null)
                {
                    // Each list is merged into the configuration by LoadAssemblyList, which also
                    // reloads the configuration after every list.
                    foreach (string assemblyList in assemblyLists)
                    LoadAssemblyList( assemblyList );
                }
            }

            // load start up list
            this.LoadAssemblyConfiguration();

            Form form = this.windowManager as Form;
            if (form != null)
                form.BeginInvoke(new MethodInvoker(WindowManager_Load_PostProcess_UIActions));
		}

		/// <summary>
		/// Shows and activates the window first, then moves the slow loading onto the thread pool
		/// so the window appears before assemblies load.
		/// </summary>
		private void WindowManager_Load( object sender, EventArgs e )
        {
			this.windowManager.Visible = true;
			this.windowManager.Activate();
            HideAdBannerIfAddInInstalled();

            ApplicationManager.ThreadPool.BeginInvoke( new MethodInvoker( this.WindowManager_Load_PostProcess ) );
        }

        /// <summary>
        /// Returns null when no window named "Disassembler" exists; the window's content is cast
        /// directly to DisassemblerWindow.
        /// </summary>
        private DisassemblerWindow GetDisassemblerWindow()
        {
            IWindowManager windowManager = (IWindowManager)this.GetService(typeof(IWindowManager));
            IWindow window = windowManager.Windows["Disassembler"];
            if (window != null)
            {
                return (DisassemblerWindow)window.Content;
            }
            return null;
        }

        private void RestoreTabsOnLoad()
        {
            DisassemblerWindow disassemblerWindow = GetDisassemblerWindow();
            if (disassemblerWindow != null)
            {
                disassemblerWindow.RestoreTabs();
            }
        }

        private void SaveTabs()
        {
            if (this.configurationManager["disassembler"].GetProperty("LoadAllAddins", Resources.BooleanTrue) != Resources.BooleanTrue)
                return;

            DisassemblerWindow disassemblerWindow = GetDisassemblerWindow();
            if (disassemblerWindow != null)
            {
                disassemblerWindow.SaveTabs();
            }
        }

        /// <summary>
        /// Falls back to an icon read from an embedded resource when the form has none, then starts
        /// a quiet update check.
        /// </summary>
        private static void DoSysTrayCheckForUpdates(Form form)
        {
            if (form != null)
            {
                Icon icon = form.Icon ?? new Icon(typeof(InternalApplicationManager).Assembly.GetManifestResourceStream("Images/ZalriLio_app_icon_16.ico"));
                Client.CheckForUpdateQuietly(form, icon, "Reflector", Resources.Checking_for_updates, null);
            }
        }

		/// <summary>
		/// Order matters: windows are hidden first, add-in locations are saved before the add-ins
		/// are unloaded (unloading empties the list), and the configuration file is written last so
		/// it includes every section updated above.
		/// </summary>
		private void WindowManager_Closed( object sender, EventArgs e )
		{
			foreach( IWindow window in this.windowManager.Windows )
				window.Visible = false;

            this.SaveTabs();
			this.SaveLanguageConfiguration();
			this.SaveAddInConfiguration();
			this.UnloadAddInConfiguration();
			this.SaveAssemblyConfiguration();
			this.SaveConfigurationFile();
		}

		/// <summary>
		/// Starts queueing only if not already queueing, so nested suspends share one buffer.
		/// </summary>
		private void SuspendDataReceived()
		{
			if( this.dataReceivedBuffer == null )
				this.dataReceivedBuffer = new ArrayList();
		}
		/// <summary>
		/// The field is nulled before the replay, so a message arriving during the replay is
		/// handled directly by WindowManager_DataReceived instead of being appended to the list
		/// being read. Messages are replayed in arrival order.
		/// </summary>
		private void ResumeDataReceived()
		{
			if( this.dataReceivedBuffer != null )
			{
				IList list = this.dataReceivedBuffer;
				this.dataReceivedBuffer = null;
				for( int index = 0; index < list.Count; index++ )
				{
					string value = ( string ) list[index];
					this.InvokeDataReceived( value );
				}
			}
		}

		/// <summary>
		/// Each message is a first line naming the action and a second line carrying its argument.
		/// For example "Assembly" then "C:\lib\a.dll" loads that file, and "Close" then a path
		/// unloads every assembly with a module at that path. Assembly lookups use the wrapping
		/// manager, so loads here get the mismatch prompt.
		/// </summary>
		private void InvokeDataReceived( string value )
		{
			IAssemblyBrowser assemblyBrowser = ( IAssemblyBrowser ) this.GetService( typeof( IAssemblyBrowser ) );
			IAssemblyCache assemblyCache = ( IAssemblyCache ) this.GetService( typeof( IAssemblyCache ) );
			IAssemblyManager2 assemblyManager = ( IAssemblyManager2 ) this.GetService( typeof( IAssemblyManager ) );
	        IXapManager xapManager = this.GetService<IXapManager>();
			assemblyManager = new AssemblyManager(assemblyManager, this);

			StringReader reader = new StringReader(value);
			switch (reader.ReadLine())
            {
				case "CodeId":
				case "CodePath":
                case "Select":
                    {
                        string codeIdentifierString = reader.ReadLine();
                        if (codeIdentifierString != null)
                        {
                            CodeIdentifier codeIdentifier = new CodeIdentifier(codeIdentifierString);
                            object value1 = codeIdentifier.Resolve(assemblyManager, xapManager, assemblyCache);
                            if (value1 != null)
                            {
                                assemblyBrowser.ActiveItem = value1;
                                this.windowManager.Activate();
                            }
                            else
                                MessageBoxEx.Show(this.windowManager as ApplicationWindow, string.Format(Resources.Codeltentifier_NotResolved, codeIdentifier.Identifier), "Reflector");
                        }
                        else
                            MessageBoxEx.Show(this.windowManager as ApplicationWindow, Resources.CodeIdentifier_Null, "Reflector");
                        break;
                    }
				case "Assembly":
					this.LoadAssembly(reader.ReadLine());
					this.windowManager.Activate();
					break;
				case "Close":
                    // Environment variables are expanded on both sides, so "%TEMP%\a.dll" matches
                    // a module stored with its expanded path.
                    string closeTarget = Environment.ExpandEnvironmentVariables(reader.ReadLine());
                    // Walks assemblies from the last index down, so an Unload that removes an
                    // entry does not shift assemblies not yet checked; the break moves on after
                    // the first matching module of an assembly.
                    for (int index = assemblyManager.Assemblies.Count - 1; index >= 0; --index)
					{
                        for (int module = 0; module < assemblyManager.Assemblies[index].Modules.Count; ++module)
						{
                            if (closeTarget == Environment.ExpandEnvironmentVariables(assemblyManager.Assemblies[index].Modules[module].Location))
							{
                                assemblyManager.Unload(assemblyManager.Assemblies[index]);
                                break;
							}
						}
					}
					this.windowManager.Activate();
					break;
                case "AssemblyList":
                    this.LoadAssemblyList(reader.ReadLine());
                    this.windowManager.Activate();
                    break;

				case "Xap":
                    this.LoadXap(reader.ReadLine());
					this.windowManager.Activate();
					break;
            }
        }

        /// <summary>
        /// Passes the path straight to the XAP manager; the load event then refreshes the browser
        /// list.
        /// </summary>
        private void LoadXap(string location)
        {
            IXapManager xapManager = this.GetService<IXapManager>();
            xapManager.LoadFile(location);
        }

		/// <summary>
		/// Runs the listed commands now, or queues them while a buffer exists, and marks them
		/// handled. "Focus" is marked handled only when its second line is a true string; any other
		/// line leaves the message unhandled.
		/// </summary>
		private void WindowManager_DataReceived( object sender, DataReceivedEventArgs e )
		{
			StringReader reader = new StringReader( e.Data );
			switch( reader.ReadLine() )
			{
				case "Focus":
					switch( reader.ReadLine() )
					{
						case StringTable.TrueString:
						case "True":
							e.Handled = true;
							return;
					}
					break;
				case "CodeId":
				case "CodePath":
				case "Select":
				case "Assembly":
				case "Close":
                case "AssemblyList":
				case "Xap":
					if( this.dataReceivedBuffer != null )
						this.dataReceivedBuffer.Add( e.Data );
					else
						InvokeDataReceived( e.Data );
					e.Handled = true;
					break;
			}
		}

		/// <summary>
		/// A denied write is ignored without a message; any other failure is reported, and the
		/// application closes either way.
		/// </summary>
		private void SaveConfigurationFile()
		{
			try
			{
				this.configurationManager.Save(this.configurationFile);
			}
			catch( UnauthorizedAccessException )
			{}
			catch( Exception exception )
            {
				MessageBox.Show(String.Format(CultureInfo.InvariantCulture, "Failed to save configuration file: {0}", exception.Message), StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

        /// <summary>
        /// The banner closes only when the integration install reports success.
        /// </summary>
        private void BannerOnClicked( object sender, EventArgs eventArgs )
        {
            if( InstallVSAddin(true) )
                m_ProAdBanner.Close();
        }

		private void AssemblyBrowser_ActiveItemChanged( object sender, AssemblyTreeViewActiveItemChangedEventArgs e )
		{
			this.UpdateActiveItem();
		}

		private void AssemblyBrowser_DragEnter( object sender, DragEventArgs e )
		{
            // Any drag is accepted on entry; only file drops do anything on DragDrop.
            e.Effect = DragDropEffects.All;
        }
		/// <summary>
		/// Each dropped file with a zip-format extension goes to LoadXap and every other file to
		/// the wrapping assembly manager, so dropped assemblies get the mismatch prompt.
		/// </summary>
		private void AssemblyBrowser_DragDrop( object sender, DragEventArgs e )
        {
			IAssemblyManager2 assemblyManager = (IAssemblyManager2) this.GetService( typeof( IAssemblyManager ) );
			assemblyManager = new AssemblyManager(assemblyManager, this);

			if (e.Data.GetDataPresent( DataFormats.FileDrop ))
			{
				string[] fileNames = (string[]) e.Data.GetData(DataFormats.FileDrop);
				foreach (string fileName in fileNames)
				{
                    if( s_ZipFormatFileExtensions.Contains(Path.GetExtension(fileName)) )
                        LoadXap(fileName);
                    else
                        assemblyManager.LoadFile( fileName );
				}
			}
		}

        private void LanguageManager_ActiveLanguageChanged(object sender, EventArgs e)
		{
            this.UpdateActiveItem();
		}

        /// <summary>
        /// Skips the update entirely while a bulk load has set m_BlockAssemblyListUpdates. Off the
        /// UI thread the call is posted with BeginInvoke and does not wait for the browser to
        /// update.
        /// </summary>
        private void UpdateAssemblyListSafe(bool forceRightNow)
        {
            if (m_BlockAssemblyListUpdates)
                return;
            if (this.assemblyBrowser.InvokeRequired)
            {
                this.assemblyBrowser.BeginInvoke(new UpdateAssemblyListDelegate(this.assemblyBrowser.UpdateAssemblyList), new object[] { forceRightNow });
            }
            else
            {
                this.assemblyBrowser.UpdateAssemblyList(forceRightNow);
            }
        }

		/// <summary>
		/// A load asks for a non-forced update, while unloads below ask for a forced one.
		/// </summary>
		private void AssemblyManager_AssemblyLoaded( object sender, EventArgs e )
        {
            this.UpdateAssemblyListSafe(false);
		}
		private void AssemblyManager_AssemblyUnloaded( object sender, EventArgs e )
        {
            this.UpdateAssemblyListSafe(true);
        }
        private void xapManager_XapLoaded(object sender, EventArgs e)
        {
            this.UpdateAssemblyListSafe(false);
        }
        private void xapManager_XapUnloaded(object sender, EventArgs e)
        {
            this.UpdateAssemblyListSafe(true);
        }

        /// <summary>
        /// Prefers the internal browser interface, which can honour the request to open the target
        /// in a new tab; otherwise the target is simply made the active item.
        /// </summary>
        private void FormatterViewer_Navigating(object sender, NavigatingEventArgs e)
        {
            IAssemblyBrowser assemblyBrowser = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
            IAssemblyBrowserInternal internalAssemblyBrowser = assemblyBrowser as IAssemblyBrowserInternal;
            if (internalAssemblyBrowser == null)
                assemblyBrowser.ActiveItem = e.Target;
            else
                internalAssemblyBrowser.SetActiveItem(e.Target, e.OpenInNewTab);
        }

		/// <summary>
		/// Each button stores its command name in Value; clicks run that name through the command
		/// manager, and opening a menu re-queries each name's status. Names such as "Save", "Back"
		/// or "Reload" are not handled in this class's Execute.
		/// </summary>
		private void PopulateMenuBar( ICommandBar menuBar )
        {
			ICommandManager commandManager = ( ICommandManager ) this.GetService( typeof( ICommandManager ) );

			ICommandBarMenu menu;
			menu = this.AddCommandMenu(menuBar, Resources.FeatureFileCaption, Resources.FeatureFileDescription);
			this.AddCommandButton(menu, CommandIcons.Open, Resources.FeatureOpenCaption, Keys.O | Keys.Control, "file.open");
			this.AddCommandButton(menu, null, Resources.FeatureCacheCaption, Keys.None, "file.cache");
			this.AddCommandButton(menu, null, Resources.FeatureListCaption, Keys.L | Keys.Control, "file.list");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, CommandIcons.Save, Resources.FeatureSaveCaption, Keys.S | Keys.Control, "Save");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, CommandIcons.Delete, Resources.FeatureCloseCaption, Keys.None, "file.close");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, null, Resources.FeatureExitCaption, Keys.None, "file.exit");

			menu = this.AddCommandMenu(menuBar, Resources.FeatureEditCaption, Resources.FeatureEditDescription);
			this.AddCommandButton(menu, null, Resources.FeatureCopyCaption, Keys.C | Keys.Control | Keys.Alt, "CopyFormatted");

			menu = this.AddCommandMenu(menuBar, "View", "Allows to set windows appearance.");
			this.AddCommandButton(menu, CommandIcons.Back, "Back", Keys.LButton | Keys.MButton | Keys.Space | Keys.Alt, "Back");
			this.AddCommandButton(menu, CommandIcons.Forward, "Forward", Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt, "Forward");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, null, "Code Editor", Keys.LButton | Keys.Back | Keys.Shift | Keys.Control, "PreviousCodeLocation");
			this.AddCommandButton(menu, null, "Recent Code Editor", Keys.LButton | Keys.Back | Keys.Control, "RecentCodeLocations");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, null, "Toggle Edit Mode", Keys.F4 | Keys.Control, "ToggleCodeEditMode");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, CommandIcons.Favorites, Resources.FeatureBookmarksCaption, Keys.F2, "window.bookmarks");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, CommandIcons.Refresh, Resources.FeatureRefreshCaption, Keys.F5, "view.refresh");

			menu = this.AddCommandMenu(menuBar, "Tools", "Various tools for your viewing pleasure.");
            this.AddCommandButton(menu, CommandIcons.List, Resources.FeatureAssemblyListCaption, Keys.Space, "AssemblyList");
			this.AddCommandButton(menu, ImageCache.GetImageCache( Assembly.GetAssembly( typeof( InternalApplicationManager ) ) )["Tools/Reload"], "Reload assemblies", Keys.R | Keys.Control, "Reload");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, CommandIcons.Search, Resources.FeatureSearchCaption, Keys.F3, "window.search");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, null, "Editors", Keys.B | Keys.Control, "CodeEditors");
			this.AddCommandButton(menu, null, "Macro", Keys.M | Keys.Control, "MacroEditor");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, null, Resources.FeatureAddInsCaption, Keys.None, "tools.addins");
			menu.Items.AddSeparator();
			this.AddCommandButton(menu, null, Resources.FeatureOptionsCaption, Keys.I | Keys.Control, "tools.installintegration");
			this.AddCommandButton(menu, CommandIcons.Properties, "Properties", Keys.None, "tools.options");

			menu = this.AddCommandMenu(menuBar, "Help", "Access help topics and other informative content about .NET Reflector.");
			this.AddCommandButton(menu, CommandIcons.HelpTopics, Resources.FeatureHelpTopicsCaption, Keys.F1, "help.topics");
			this.AddCommandButton(menu, null, Resources.FeatureSupportCaption, Keys.None, "help.supportforum");
			this.AddCommandButton(menu, null, Resources.FeatureWebCaption, Keys.None, "help.update");
			this.AddCommandButton(menu, null, "Activatet", Keys.None, "help.activate");
            this.AddCommandButton(menu, null, "Deactivate", Keys.None, "help.deactivate");
            menu.Items.AddSeparator();
			this.AddCommandButton(menu, null, Resources.FeatureAboutCaption, Keys.None, "help.about");
        }

		/// <summary>
		/// Does nothing when no toolbar is given. The two combo boxes are wired to the language
		/// manager and the "disassembler" section rather than to command names.
		/// </summary>
		private void PopulateToolBar( ICommandBar toolBar )
		{
			if (toolBar!=null)
			{
				ICommandManager commandManager = (ICommandManager) this.GetService( typeof( ICommandManager ) );
				LanguageManager languageManager = (LanguageManager) this.GetService( typeof( ILanguageManager ) );
				this.AddCommandButton(toolBar, CommandIcons.Back, "Back", Keys.LButton | Keys.MButton | Keys.Space | Keys.Alt, "Back");
				this.AddCommandButton(toolBar, CommandIcons.Forward, "Forward", Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt, "Forward");
				toolBar.Items.AddSeparator();
				this.AddCommandButton(toolBar, CommandIcons.Open, Resources.FeatureOpenCaption, Keys.O | Keys.Control, "file.open");
				this.AddCommandButton(toolBar, CommandIcons.Save, Resources.FeatureSaveCaption, Keys.S | Keys.Control, "Save");
				this.AddCommandButton(toolBar, CommandIcons.Refresh, Resources.FeatureRefreshCaption, Keys.F5, "view.refresh");
				toolBar.Items.AddSeparator();
                this.AddCommandButton(toolBar, CommandIcons.List, Resources.FeatureAssemblyListCaption, Keys.Space, "AssemblyList");
				this.AddCommandButton(toolBar, ImageCache.GetImageCache( Assembly.GetAssembly( typeof( InternalApplicationManager ) ) )["Tools/Reload"], "Reload assemblies", Keys.R | Keys.Control, "Reload");
				this.AddCommandButton(toolBar, CommandIcons.Search, Resources.FeatureSearchCaption, Keys.F3, "window.search");
				toolBar.Items.AddSeparator();
				this.AddCommandButton(toolBar, CommandIcons.Favorites, Resources.FeatureBookmarksCaption, Keys.F2, "window.bookmarks");
				toolBar.Items.AddSeparator();
				toolBar.Items.AddComboBox("Language", new LanguagePicker(languageManager));
				toolBar.Items.AddComboBox("Code Optimization", new OptimizationPicker(this.configurationManager["disassembler"]));
				toolBar.Items.AddSeparator();
				this.AddCommandButton(toolBar, CommandIcons.Properties, "Properties", Keys.None, "tools.options");
				toolBar.Items.AddSeparator();
			}
		}

		private ICommandBarMenu AddCommandMenu( ICommandBar commandBar, string identifier, string text )
        {
			ICommandBarMenu commandBarMenu = commandBar.Items.AddMenu(identifier, text);
			commandBarMenu.DropDown += new EventHandler(this.CommandMenu_DropDown);
			return commandBarMenu;
        }
		/// <summary>
		/// Before a menu opens, each item whose Value is a command name is enabled or disabled by
		/// the command manager's QueryStatus; items with other values are left alone.
		/// </summary>
		private void CommandMenu_DropDown( object sender, EventArgs e )
		{
			ICommandBarMenu menu = (ICommandBarMenu) sender;
            ICommandManager commandManager = (ICommandManager)this.GetService( typeof( ICommandManager ) );

			foreach( ICommandBarItem item in menu.Items )
			{
				if( item.Value != null )
				{
					if (item.Value is string)
					{
						string commandName = (string) item.Value;
						item.Enabled = commandManager.QueryStatus(commandName);
					}
				}
			}
		}

		/// <summary>
		/// The command name is stored on the button itself, so one click handler serves every
		/// button.
		/// </summary>
		private void AddCommandButton( ICommandBar commandBar, Image image, string text, Keys keys, string commandName )
        {
			ICommandBarButton button = commandBar.Items.AddButton(text, image, new EventHandler(this.CommandButton_Click), keys);
			button.Value = commandName;
		}
		/// <summary>
		/// Buttons with a null Value do nothing when clicked.
		/// </summary>
		private void CommandButton_Click( object sender, EventArgs e )
        {
			ICommandBarButton button = (ICommandBarButton) sender;
			if( button.Value != null )
			{
				ICommandManager commandManager = ( ICommandManager ) this.GetService( typeof( ICommandManager ) );
				string commandName = (string) button.Value;
				commandManager.Execute( commandName );
			}
		}

		/// <summary>
		/// Runs on every idle cycle and refreshes enabled state only for the "Tool Bar" items;
		/// menus are refreshed when they drop down instead.
		/// </summary>
		private void Application_Idle( object sender, EventArgs e )
        {
			ICommandManager commandManager = ( ICommandManager ) this.GetService( typeof( ICommandManager ) );
			ICommandBarManager commandBarManager = ( ICommandBarManager ) this.GetService( typeof( ICommandBarManager ) );
			foreach( ICommandBar commandBar in commandBarManager.CommandBars )
			{
				if( commandBar.Identifier == "Tool Bar" )
				{
					foreach( ICommandBarItem item in commandBar.Items )
					{
						if (item.Value != null)
						{
							if (item.Value is string )
							{
								string commandName = ( string ) item.Value;
								item.Enabled = commandManager.QueryStatus(commandName);					
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Splits the argument into a directory and a file-name pattern and loads every match. For
        /// example "C:\libs\*.dll" loads each DLL in C:\libs, and a bare "Foo.dll" is looked up in
        /// the current directory. Errors are shown and leave empty defaults. Only the last assembly
        /// loaded becomes the active item.
        /// </summary>
        private void LoadAssembly(string pattern)
        {
            IAssemblyBrowser assemblyBrowser = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
            IAssemblyManager2 assemblyManager = (IAssemblyManager2)this.GetService(typeof(IAssemblyManager));
            assemblyManager = new AssemblyManager(assemblyManager, this);

            // extract directory
            string directory = string.Empty;
            try { directory = Path.GetDirectoryName(pattern); }
            catch (ArgumentException exception) { MessageBox.Show(null, exception.Message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error); }
            if (directory == null || directory.Length == 0)
                directory = Environment.CurrentDirectory;

            // extract name
            string name = string.Empty;
            try { name = Path.GetFileName(pattern); }
            catch (ArgumentException exception) { MessageBox.Show(null, exception.Message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error); }

            // find files
            string[] files = new string[0];
            // The file name is used as the search pattern, so wildcards in it are expanded here.
            try { files = Directory.GetFiles(directory, name); }
            catch (ArgumentException exception) { MessageBox.Show(null, exception.Message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error); }
            catch (DirectoryNotFoundException exception) { MessageBox.Show(null, exception.Message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error); }
            catch (NotSupportedException exception) { MessageBox.Show(null, exception.Message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error); }
            catch (IOException exception) { MessageBox.Show(null, exception.Message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error); }

            // reflect on files
            IAssembly assembly = null;
            foreach (string file in files)
                assembly = assemblyManager.LoadFile(file);

            if (assembly != null)
            {
				Form form = this.windowManager as Form;
				if (form != null)
				{
					form.BeginInvoke(new MethodInvoker(delegate
					{
						this.UpdateAssemblyListSafe(true);
						assemblyBrowser.ActiveItem = assembly;
					}));
				}
            }
		}

        /// <summary>
        /// Saves the current state first so the active list keeps the assemblies open now, then
        /// loads the list file into the configuration and rereads the configuration, loading the
        /// listed files.
        /// </summary>
        private void LoadAssemblyList(string location)
		{
            this.SaveAssemblyConfiguration();

			AssemblyListManager assemblyListManager = new AssemblyListManager();
            assemblyListManager.LoadConfiguration(this.configurationManager);
            assemblyListManager.LoadAssemblyList(location);
            assemblyListManager.SaveConfiguration(this.configurationManager);

            this.LoadAssemblyConfiguration();
        }

        /// <summary>
        /// Loads the chosen default list's locations; a manager with no active list loads nothing.
        /// </summary>
        private void PopulateEmptyAssemblyListWithDefaults(IAssemblyManager assemblyManager, AssemblyListManager defaultListManager)
        {
            if (defaultListManager.ActiveList != null)
            {
                foreach (string location in defaultListManager.ActiveList.Locations)
                    assemblyManager.LoadFile(location);
            }
        }

		/// <summary>
		/// Applies configuration to the assembly services and loads the active list. Comparer and
		/// symbol loading come from settings, and cache directories start as the four framework
		/// defaults. Saved paths under keys "0", "1", and so on replace the defaults only if any
		/// saved path is not a default. For example, a saved "C:\Libs" leaves only C:\Libs. Browser
		/// updates are blocked during the loads and one forced update follows.
		/// </summary>
		private void LoadAssemblyConfiguration()
        {
            m_BlockAssemblyListUpdates = true;
            try
            {
                IAssemblyManager assemblyManager = (IAssemblyManager)this.GetService(typeof(IAssemblyManager));

                IConfiguration bowserConfiguration = this.configurationManager["assemblyBrowser"];
                // Stripping versions, which is the default, matches references by name and culture
                // only. Otherwise no comparer is set.
                assemblyManager.Comparer = (bowserConfiguration.GetProperty("stripVersions", Boolean.TrueString) == Resources.BooleanTrue) ? new AssemblyComparer() : null;

                IConfiguration diassemblerConfiguration = this.configurationManager["disassembler"];
                assemblyManager.Symbols = diassemblerConfiguration.GetProperty("symbols", Resources.BooleanTrue) == Resources.BooleanTrue;

                //
                // Setup assembly cache paths.
                //
                string[] windowsFrameworkPaths = new string[] { @"%SYSTEMROOT%\Microsoft.NET\Framework\v2.0.50727", @"%SYSTEMROOT%\Microsoft.NET\Framework\v1.1.4322", @"%SYSTEMROOT%\Microsoft.NET\Framework\v1.0.3705", @"%ProgramFiles%\Reference Assemblies\Microsoft\Framework" };
                IAssemblyCache assemblyCache = (IAssemblyCache)this.GetService(typeof(IAssemblyCache));

                // The default directories are added each time. The list is cleared first, which
                // keeps repeated loads from adding them twice.
                assemblyCache.Directories.Clear();
                assemblyCache.Directories.AddRange(windowsFrameworkPaths); // add default paths

                // look for assembly cache configuration
                IConfiguration assemblyCacheConfiguration = this.configurationManager["assemblyCache"];
                // The "count" key only signals that paths were saved; the read loop stops at the
                // first missing index.
                if (assemblyCacheConfiguration.HasProperty("count"))
                {
                    bool reconfiguration = false;
                    ArrayList paths = new ArrayList();

                    // replace the defaults if the configuration holds other paths
                    for (int i = 0; assemblyCacheConfiguration.HasProperty(i.ToString(CultureInfo.InvariantCulture)); i++)
                    {
                        string assemblyCachePath = assemblyCacheConfiguration.GetProperty(i.ToString(CultureInfo.InvariantCulture));
                        paths.Add(assemblyCachePath);
                        if (Array.IndexOf(windowsFrameworkPaths, assemblyCachePath) == -1)
                            reconfiguration = true;
                    }

                    if (reconfiguration)
                    {
                        assemblyCache.Directories.Clear();
                        assemblyCache.Directories.AddRange(paths);
                    }
                }

                AssemblyListManager assemblyListManager = new AssemblyListManager();
                assemblyListManager.LoadConfiguration(this.configurationManager);
                this.SetTitle(assemblyListManager.ActiveList.Name);

                // Each location is loaded by extension: zip formats go to the XAP manager,
                // everything else to the unwrapped assembly manager, so no mismatch prompt appears
                // here.
                if (assemblyListManager.ActiveList.Locations.Count > 0)
                {
                    for (int index = 0; index < assemblyListManager.ActiveList.Locations.Count; index++)
                    {
                        string location = assemblyListManager.ActiveList.Locations[index];

                        if (s_ZipFormatFileExtensions.Contains(Path.GetExtension(location)))
                            LoadXap(location);
                        else
                            assemblyManager.LoadFile(location);
                    }
                }
                else
                {
                    // An empty list opens a dialog for choosing a default list, posted to the UI
                    // thread since this method may run on a pool thread.
                    Form form = this.windowManager as Form;
                    if (form != null)
                        form.BeginInvoke(new LoadAssemblyConfiguration_PostProcess_EmptyAssemblyListDelegate(this.LoadAssemblyConfiguration_PostProcess_EmptyAssemblyList), new object[] { assemblyListManager });
                }
            }
            finally
            {
                // Cleared in finally so a failed load does not leave browser updates blocked for
                // good.
                m_BlockAssemblyListUpdates = false;
            }
            this.UpdateAssemblyListSafe(true);
        }

        /// <summary>
        /// Runs on the UI thread. The dialog title names the current list, or the "none" text when
        /// its name is empty. On OK the chosen list's files load on the thread pool.
        /// </summary>
        private void LoadAssemblyConfiguration_PostProcess_EmptyAssemblyList(AssemblyListManager assemblyListManager)
        {
            //
            // Allow user to point to a different default list
            //
            IAssemblyManager assemblyManager = (IAssemblyManager)this.GetService(typeof(IAssemblyManager));
            AssemblyListManager defaultListManager = AssemblyListManager.DefaultManager;
            AssemblyListDialog assemblyListDialog = new AssemblyListDialog();
            assemblyListDialog.Text = string.Format(CultureInfo.InvariantCulture, PropertyPageResources.CurrentDefaultAssemblyList, assemblyListManager.ActiveList.Name.Length == 0 ? PropertyPageResources.None : assemblyListManager.ActiveList.Name);
            assemblyListDialog.Message = PropertyPageResources.ChooseANewDefaultAssemblyList;
            assemblyListDialog.AssemblyListManager = defaultListManager;
            if (assemblyListDialog.ShowDialog(this.windowManager as IWin32Window) == DialogResult.OK)
                ApplicationManager.ThreadPool.BeginInvoke(new PopulateEmptyAssemblyListWithDefaultsDelegate(this.PopulateEmptyAssemblyListWithDefaults), new object[] { assemblyManager, assemblyListDialog.AssemblyListManager });
        }

        /// <summary>
        /// Rewrites the active list from what is open now. Assemblies that came out of a XAP are
        /// skipped and the XAP file locations are stored instead, so a reload goes through LoadXap.
        /// The cache section is cleared and rewritten under keys "0", "1", and so on.
        /// </summary>
        private void SaveAssemblyConfiguration()
        {
            IAssemblyManager assemblyManager = this.GetService<IAssemblyManager>();
            IXapManager xapManager = this.GetService<IXapManager>();
            
            AssemblyListManager assemblyListManager = new AssemblyListManager();
            assemblyListManager.LoadConfiguration(this.configurationManager);
            assemblyListManager.ActiveList.Locations.Clear();
            foreach (IAssembly assembly in assemblyManager.Assemblies)
            {
                if (!xapManager.IsAssemblyFromXap(assembly))
                    assemblyListManager.ActiveList.Locations.Add(assembly.Location);
            }
            foreach (IXapFile xapFile in xapManager.Xaps)
            {
                assemblyListManager.ActiveList.Locations.Add(xapFile.Location);
            }

            assemblyListManager.SaveConfiguration(this.configurationManager);

            IAssemblyCache assemblyCache = (IAssemblyCache)this.GetService(typeof(IAssemblyCache));
            IConfiguration assemblyCacheConfiguration = this.configurationManager["assemblyCache"];
            assemblyCacheConfiguration.Clear();
            for (int index = 0; index < assemblyCache.Directories.Count; index++)
                assemblyCacheConfiguration.SetProperty(index.ToString(CultureInfo.InvariantCulture), assemblyCache.Directories[index]);
        }

        /// <summary>
        /// Unloads from the last index down so removals do not shift entries still to be visited.
        /// Assemblies from XAPs are left to the XAP unloads that follow, and the cache directories
        /// are cleared for the next LoadAssemblyConfiguration.
        /// </summary>
        private void UnloadAssemblyConfiguration()
        {
            IAssemblyManager assemblyManager = this.GetService<IAssemblyManager>();
            IXapManager xapManager = this.GetService<IXapManager>();

            for (int index = assemblyManager.Assemblies.Count - 1; index >= 0; --index)
            {
                IAssembly assembly = assemblyManager.Assemblies[index];
                if (!xapManager.IsAssemblyFromXap(assembly))
                    assemblyManager.Unload(assembly);
            }

            for (int index = xapManager.Xaps.Count - 1; index >= 0; --index)
            {
                xapManager.Unload(xapManager.Xaps[index]);
            }

            IAssemblyCache assemblyCache = (IAssemblyCache)this.GetService(typeof(IAssemblyCache));
            assemblyCache.Directories.Clear();
        }

		/// <summary>
		/// Reads locations under keys "0", "1", and so on until the first missing index, and passes
		/// them to the add-in manager in one call. Nothing loads unless the section has a "count"
		/// key.
		/// </summary>
		private void LoadAddInConfiguration()
		{
			IAddInManager addInManager = (IAddInManager) this.GetService( typeof( IAddInManager ) );
			IConfiguration addInsConfiguration = this.configurationManager["addIns"];
			if (addInsConfiguration.HasProperty("count"))
			{
				ArrayList list = new ArrayList();
				for (int index = 0; addInsConfiguration.HasProperty(index.ToString(CultureInfo.InvariantCulture)); index ++)
				{
					string location = addInsConfiguration.GetProperty(index.ToString(CultureInfo.InvariantCulture));
					list.Add( location );
				}

				string[] locations = new string[list.Count];
				list.CopyTo( locations, 0 );
				addInManager.Load( locations );
			}
		}
		/// <summary>
		/// The section is cleared before writing, so add-ins removed since the last save do not
		/// linger under old indexes.
		/// </summary>
		private void SaveAddInConfiguration()
		{
			IConfiguration addInsConfiguration = this.configurationManager["addIns"];
			addInsConfiguration.Clear();
			IAddInManager addInManager = (IAddInManager) this.GetService( typeof( IAddInManager ) );
			for (int index = 0; index < addInManager.AddIns.Count; index ++)
				addInsConfiguration.SetProperty(index.ToString(CultureInfo.InvariantCulture), addInManager.AddIns[index].Location);
		}
		/// <summary>
		/// Unloads from the last add-in down so removals do not shift the indexes still to come.
		/// </summary>
		private void UnloadAddInConfiguration()
		{
			IAddInManager addInManager = (IAddInManager) this.GetService( typeof( IAddInManager ) );
			for (int index = addInManager.AddIns.Count - 1; index >= 0; --index)
				addInManager.Unload( addInManager.AddIns[index] );
		}

		/// <summary>
		/// A name that matches no registered language keeps the current one; if several match, the
		/// last match wins.
		/// </summary>
		private void LoadLanguageConfiguration()
        {
			IConfiguration languageConfiguration = this.configurationManager["language"];
			ILanguageManager languageManager = (ILanguageManager) this.GetService( typeof( ILanguageManager ) );
			string languageName = languageConfiguration.GetProperty("name");
			if (languageName != null)
			{
				for (int index = 0; index < languageManager.Languages.Count; index ++)
				{
					ILanguage language = languageManager.Languages[index];
					if (languageName == language.Name)
					{
						languageManager.ActiveLanguage = language;
					}
				}
			}
		}
		private void SaveLanguageConfiguration()
        {
			IConfiguration languageConfiguration = this.configurationManager["language"];
			languageConfiguration.Clear();
			ILanguageManager languageManager = (ILanguageManager) this.GetService( typeof( ILanguageManager ) );
			languageConfiguration.SetProperty("name", languageManager.ActiveLanguage.Name);
		}

		/// <summary>
		/// Loads each selected file, sending zip-format files to LoadXap and the rest through the
		/// wrapping manager. Only SEHException is caught per file; the failures are gathered and
		/// shown together with the first error's message. For example, two failures give the plural
		/// wording and both names joined by the bulleted-list separator.
		/// </summary>
		[FeatureUsage]
		private void OpenFile()
        {
			ReflectorUsageReporter.FeatureUsed(282u);
			IAssemblyManager2 assemblyManager = (IAssemblyManager2) this.GetService( typeof( IAssemblyManager ) );
			assemblyManager = new AssemblyManager(assemblyManager, this);
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Open";
            dialog.Filter = StringTable.GetString("OpenFilter");
            dialog.Multiselect = true;
            DialogResult result = DialogResult.None;
			// A failure to show the dialog is reported, and result stays None so nothing is
			// loaded.
			try
			{
	            result = dialog.ShowDialog(this.windowManager as IWin32Window);
			}
			catch (InvalidOperationException exception)
			{
				MessageBoxEx.Show(this.windowManager as IWin32Window, exception.Message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
			catch (SystemException exception)
			{
                MessageBoxEx.Show(this.windowManager as IWin32Window, exception.Message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

            if (result == DialogResult.OK)
            {
                List<string> failedFiles = new List<string>();
                string lastError = null;
                foreach (string fileName in dialog.FileNames)
                    try
                    {
                        if (s_ZipFormatFileExtensions.Contains(Path.GetExtension(fileName)))
                            LoadXap(fileName);
                        else
                            assemblyManager.LoadFile(fileName);
                    }
                    catch (SEHException sehException)
                    {
                        if (lastError == null)
                            lastError = sehException.Message;
                        failedFiles.Add(fileName);
                    }
                if (failedFiles.Count > 0)
                {
                    StringBuilder missedFileNamesBuilder = new StringBuilder();
                    foreach (string failedFile in failedFiles)
                    {
                        if (missedFileNamesBuilder.Length > 0) missedFileNamesBuilder.Append(Resources.BulletedList);
                        missedFileNamesBuilder.Append(failedFile);
                    }

                    MessageBoxEx.Show(this.windowManager as IWin32Window,
                        string.Format(Resources.FileDataLoadFailedDialogText,
                        failedFiles.Count == 1 ? Resources.File : Resources.Files,
                        missedFileNamesBuilder.ToString(),
                        lastError ?? Resources.UnknownError), 
                        StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

		/// <summary>
		/// Loads each assembly selected in the cache dialog through a new wrapper, so each gets the
		/// mismatch prompt.
		/// </summary>
		[FeatureUsage]
		private void OpenCache()
		{
			ReflectorUsageReporter.FeatureUsed(283u);
			IAssemblyCache assemblyCache = (IAssemblyCache)this.GetService( typeof( IAssemblyCache ) );
			AssemblyCacheDialog dialog = new AssemblyCacheDialog(assemblyCache);
			if( dialog.ShowDialog( this.windowManager as IWin32Window ) == DialogResult.OK )
			{
				foreach( string location in dialog.GetSelectedAssemblies() )
				{
					IAssemblyManager2 assemblyManager = ( IAssemblyManager2 ) this.GetService( typeof( IAssemblyManager ) );
					assemblyManager = new AssemblyManager(assemblyManager, this);
					assemblyManager.LoadFile( location );
				}
			}
		}

		/// <summary>
		/// Saves the current state so edits made in the dialog start from what is open. On OK
		/// everything is unloaded, the dialog's lists replace the configuration, and the new active
		/// list is loaded; on cancel nothing changes.
		/// </summary>
		[FeatureUsage]
		private void OpenList()
		{
			ReflectorUsageReporter.FeatureUsed(284u);
			this.SaveAssemblyConfiguration();

			AssemblyListManager assemblyListManager = new AssemblyListManager();
			assemblyListManager.LoadConfiguration(this.configurationManager);
            AssemblyListDialog assemblyListDialog = new AssemblyListDialog();
            assemblyListDialog.Text = PropertyPageResources.OpenAListWithActiveList;
            assemblyListDialog.Message = PropertyPageResources.SelectAListToOpen;
            assemblyListDialog.AllowEdit = true;
            assemblyListDialog.AssemblyListManager = assemblyListManager;
            assemblyListDialog.AcceptText = PropertyPageResources.OpenList;
            assemblyListDialog.CancelText = PropertyPageResources.Cancel;
            if (assemblyListDialog.ShowDialog(this.windowManager as IWin32Window) == DialogResult.OK)
            {
                this.UnloadAssemblyConfiguration();
                assemblyListDialog.AssemblyListManager.SaveConfiguration(this.configurationManager);
                this.LoadAssemblyConfiguration();
            }
        }

		/// <summary>
		/// Unloads only the assemblies selected in the dialog.
		/// </summary>
		[FeatureUsage]
		private void CloseFile()
        {
			ReflectorUsageReporter.FeatureUsed(285u);
			IAssemblyManager assemblyManager = (IAssemblyManager) this.GetService( typeof( IAssemblyManager ) );
            UnloadAssemblyDialog dialog = new UnloadAssemblyDialog(assemblyManager);
            if (dialog.ShowDialog(this.windowManager as IWin32Window) == DialogResult.OK)
            {
                foreach (IAssembly assembly in dialog.Selection)
                    assemblyManager.Unload(assembly);
            }
        }

		/// <summary>
		/// Closing the window raises Closed, which saves settings before the message loop ends.
		/// </summary>
		[FeatureUsage]
        internal void Exit()
        {
			ReflectorUsageReporter.FeatureUsed(286u);
            if (this.windowManager != null)
                this.windowManager.Close();
		}

        private SearchWindow GetSearchWindow()
        {
			IWindow window = this.windowManager.Windows["Search"];
			return window != null ? window.Content as SearchWindow : null;
        }

        /// <summary>
        /// With onlyIfVisible true, a hidden search window is left hidden; otherwise it is shown
        /// and then activated.
        /// </summary>
        private void Search(bool onlyIfVisible)
		{
			if( !onlyIfVisible )
				this.windowManager.Windows["Search"].Visible = true;

			if( this.windowManager.Windows["Search"].Visible )
			{
				SearchWindow searchWindow = (SearchWindow) this.windowManager.Windows["Search"].Content;
                searchWindow.Activate();
            }
        }
		[FeatureUsage]
        private void Search()
        {
			ReflectorUsageReporter.FeatureUsed(234u);
			Search( false );
        }

		[FeatureUsage]
		private void Bookmark()
		{
			ReflectorUsageReporter.FeatureUsed(235u);
			this.windowManager.Windows["Bookmarks"].Visible = true;
		}

		/// <summary>
		/// Windows without refresh support are hidden before a reload; a window with support stays
		/// visible only if its pre-refresh action returns true.
		/// </summary>
		private void DoPreRefreshWindowActions()
		{
			IWindowManager windowManager = this.windowManager;
			if (windowManager != null)
			{
				foreach (IWindow window in windowManager.Windows)
				{
					IWindow2 window2 = window as IWindow2;
					IRefreshSupport refreshSupport = window2 == null ? null : window2.RefreshSupport;
					if (refreshSupport == null)
						window.Visible = false;
					else
					{
						if (!refreshSupport.DoPreRefreshActions(window.Visible))
							window.Visible = false;
					}
				}
			}
		}
		/// <summary>
		/// A window's post-refresh action returning false hides it; windows without refresh support
		/// are left as they are.
		/// </summary>
		private void DoPostRefreshWindowActions()
		{
			IWindowManager windowManager = this.windowManager;
			if (windowManager != null)
			{
				foreach (IWindow window in windowManager.Windows)
				{
					IWindow2 window2 = window as IWindow2;
					IRefreshSupport refreshSupport = window2 == null ? null : window2.RefreshSupport;
					if (refreshSupport != null)
					{
						if (!refreshSupport.DoPostRefreshActions(window.Visible))
							window.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Reloads every assembly by saving the list, unloading all and loading it again. Messages
		/// from other processes are queued during the reload and replayed after it, and
		/// view.refresh reports disabled until the end.
		/// </summary>
		[FeatureUsage]
		private void Refresh()
        {
			ReflectorUsageReporter.FeatureUsed(287u);
            this.canRefresh = false;

            this.SuspendDataReceived();
			this.DoPreRefreshWindowActions();

			IAssemblyBrowser assemblyBrowser = (IAssemblyBrowser) this.GetService( typeof( IAssemblyBrowser ) );
			IAssemblyManager2 assemblyManager = (IAssemblyManager2) this.GetService( typeof( IAssemblyManager ) );
			assemblyManager = new AssemblyManager(assemblyManager, this);

			// save configuration
			this.SaveAssemblyConfiguration();

			// clobber the environment
			this.UnloadAssemblyConfiguration();

			// restore the configuration
			this.LoadAssemblyConfiguration();

            this.ResumeDataReceived();

			this.DoPostRefreshWindowActions();

            this.canRefresh = true;
        }

		/// <summary>
		/// On OK the settings are committed between the unload and the reload, so the reload uses
		/// the new settings, such as cache paths or version stripping. The active item is kept as a
		/// CodeIdentifier before unloading and resolved again afterwards. Cancel rolls the pages
		/// back, and view.refresh stays disabled while this runs.
		/// </summary>
		[FeatureUsage]
        private void Options()
        {
			ReflectorUsageReporter.FeatureUsed(288u);
			IConfigurationManager configurationManager = ( IConfigurationManager ) this.GetService( typeof( IConfigurationManager ) );
			IPropertyPageManager propertyPageManager = ( IPropertyPageManager ) this.GetService( typeof( IPropertyPageManager ) );
			ILanguageManager languageManager = ( ILanguageManager ) this.GetService( typeof( ILanguageManager ) );
			IAssemblyManager assemblyManager = (IAssemblyManager) this.GetService( typeof( IAssemblyManager ) );
			IAssemblyBrowser assemblyBrowser = (IAssemblyBrowser) this.GetService( typeof( IAssemblyBrowser ) );
			IWindowManager windowManager = (IWindowManager) this.GetService( typeof( IWindowManager ) );
            IXapManager xapManager = this.GetService<IXapManager>();

			OptionsDialog dialog = new OptionsDialog(propertyPageManager.OptionsPages);
			DialogResult result = dialog.ShowDialog(this.windowManager as IWin32Window);
            this.canRefresh = false;
			if( result == DialogResult.OK )
			{
                this.canRefresh = false;

                CodeIdentifier activeItemIdentifier = null;
                if (assemblyBrowser.ActiveItem != null)
                    activeItemIdentifier = new CodeIdentifier(assemblyBrowser.ActiveItem);

				this.DoPreRefreshWindowActions();
				this.SaveAssemblyConfiguration();
				this.UnloadAssemblyConfiguration();
				dialog.Commit();
				this.LoadAssemblyConfiguration();
				this.DoPostRefreshWindowActions();

                // Resolution is given no assembly cache, so it works only with assemblies already
                // loaded.
                if (activeItemIdentifier != null)
                    assemblyBrowser.ActiveItem = activeItemIdentifier.Resolve(assemblyManager, xapManager, null);
            }
			if( result == DialogResult.Cancel )
				dialog.Cancel();

            this.canRefresh = true;
        }

		/// <summary>
		/// Closes the banner when the installer reports at least one installed add-in.
		/// </summary>
		private void HideAdBannerIfAddInInstalled()
		{
			IAddInStall addInInstaller = ( IAddInStall ) this.GetService( typeof( IAddInStall ) );
			if(addInInstaller.InstalledAddinsCount > 0)
                m_ProAdBanner.Close();	
		}

		/// <summary>
		/// Returns false when no integration service is registered; the banner click passes true so
		/// the user is told when nothing was installed.
		/// </summary>
		[FeatureUsage]
		private bool InstallVSAddin(bool showNothingInstalledDialog)
        {
			ReflectorUsageReporter.FeatureUsed(236u);
			IVisualIntegrationInstallService service = (IVisualIntegrationInstallService) this.GetService( typeof( IVisualIntegrationInstallService ) );
			if( service != null )
				return service.InstallIntegrations(this.windowManager as IWin32Window, showNothingInstalledDialog);
			return false;
        }

		/// <summary>
		/// Does nothing unless the licence is Running.
		/// </summary>
		[FeatureUsage]
		private void AddIns()
		{
			ReflectorUsageReporter.FeatureUsed(289u);
            if (m_Expired != TheOffice.Running)
				return;
			
			AddInDialog addInDialog = new AddInDialog();
			addInDialog.AddInManager = ( IAddInManager ) this.GetService( typeof( IAddInManager ) );
			addInDialog.ShowDialog(this.windowManager as IWin32Window);
		}

		[FeatureUsage]
		private void HelpTopics()
		{
			ReflectorUsageReporter.FeatureUsed(290u);
            try
            {
                HelpLauncher.OpenHelpTopic(10501L);
            }
            catch (ZalriLio.Reflector.Tools.WebHelpException exception)
            {
                MessageBox.Show(this.windowManager as IWin32Window, exception.Message, StringTable.GetString(Resources.FeatureFailureCaption), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		[FeatureUsage]
		private void GoToSupportForum()
		{
			ReflectorUsageReporter.FeatureUsed(291u);
            Startup.ContactSupport();
		}

		/// <summary>
		/// Checks for updates when the window is a Form. Any status other than Running then shows
		/// the expired dialog and exits.
		/// </summary>
		[FeatureUsage]
		private void CheckForUpdates()
		{
			ReflectorUsageReporter.FeatureUsed(292u);
			Form form = this.windowManager as Form;
            if (form != null)
				Client.CheckForUpdate(form, form.Icon, "Reflector", Resources.Checking_for_updates, new FileCallback(this.CheckForUpdatesDownloadCallBack));

            if (m_Expired != TheOffice.Running)
            {
                Startup.ShowExpiredDialog();
                this.Exit();
            }            
		}

        /// <summary>
        /// Exits when the update manager reports it has started an update.
        /// </summary>
        private void CheckForUpdatesDownloadCallBack(string downloadURL, bool requestElevation)
        {
            if (this.updateManager.CheckForUpdates(downloadURL, requestElevation))
                this.Exit();
        }

		[FeatureUsage]
        private void Activate()
        {
			ReflectorUsageReporter.FeatureUsed(1906u);
            Form form = this.windowManager as Form;
            if (form != null)
            {
                TheBouncer.EnterSerialNumber(form);
            }
        }

		/// <summary>
		/// Exits when deactivation returns false.
		/// </summary>
		[FeatureUsage]
        private void Deactivate()
        {
			ReflectorUsageReporter.FeatureUsed(942u);
            Form form = this.windowManager as Form;
            if( form != null )
                if( !TheBouncer.DeactivateSerialNumber( form, this ) )
                    Exit();
        }

		[FeatureUsage]
		private void About()
		{
			ReflectorUsageReporter.FeatureUsed(293u);
			AboutDialog dialog = new AboutDialog();
			dialog.ShowDialog(this.windowManager as IWin32Window);
        }

		#region InternalApplicationManager Implementation

		/// <summary>
		/// Builds "title plus formatted version" from the assembly's title attribute and the four
		/// version parts passed to the "Version" string-table format. When the assembly cannot be
		/// found, the text falls back to the application caption.
		/// </summary>
		private static string AppNameAndVersion
		{
			get
			{
                StringBuilder versionName = new StringBuilder();
                System.Version version = AssemblyVersion.GetVersion(typeof(InternalApplicationManager));
                Assembly assembly = Assembly.GetAssembly(typeof(InternalApplicationManager));
                if (assembly != null)
                {
                    versionName.Append(((AssemblyTitleAttribute)assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true)[0]).Title);
                    new AssemblyName(assembly.FullName);
                    versionName.Append(' ');
                    versionName.Append(string.Format(StringTable.GetString("Version"), version.Major, version.Minor, version.Build, version.Revision));
                }
                if (versionName.Length == 0)
                    versionName.Append(StringTable.GetString(Resources.FeatureApplicationCaption));

				return versionName.ToString();
			}
		}

		/// <summary>
		/// Does nothing unless the window manager is a Form. A non-empty value is appended in
		/// brackets, as in "Name - [Default]". The text is set on the form's thread, since this is
		/// called from pool threads.
		/// </summary>
		private void SetTitle(string value)
		{
			if (this.windowManager is Form)
            {
				Form applicationWindow = (Form) this.windowManager;
				string applicationName = AppNameAndVersion;

				if (value.Length > 0)
					applicationName = applicationName + " - [" + value + "]";
				   
				DoActionOnappropriateThread(applicationWindow, 
                    delegate
                      {
                          applicationWindow.Text = applicationName;
                      });
            }
        }

		/// <summary>
		/// Off the control's thread the call uses Invoke, so the caller waits until the action has
		/// run.
		/// </summary>
		private static void DoActionOnappropriateThread(Control targetControl, Action func)
        {
			if( targetControl.InvokeRequired)
            {
				targetControl.Invoke(func);
            }
            else
	    	{
				func.Invoke();
            }
        }

        /// <summary>
        /// Sends this process's /select, /asmlist, file and /zip arguments to an instance found by
        /// RemoteController, and returns true only when one is available, which stops this
        /// constructor.
        /// </summary>
        private bool ShareCommandLine()
        {
            RemoteController controller = new RemoteController();
            if( controller.Available )
		    {
				string[] selects = CommandLineHelper.GetArguments( "select" );
				if( selects != null )
				{
					foreach( string select in selects )
						controller.Select( select );
				}
				string[] assemblyLists = CommandLineHelper.GetFiles(new string[] { "asmlist" });
				if( assemblyLists != null )
				{
					foreach( string assemblyList in assemblyLists )
						controller.LoadAssemblyList( assemblyList );
				}
				string[] assemblies = CommandLineHelper.GetFiles(new string[] { "assembly", "new", "open" } );
				if( assemblies != null )
				{
					foreach( string assembly in assemblies )
						controller.LoadAssembly( assembly );
				}
                string[] assemblyReferencedFiles = CommandLineHelper.GetFiles(new string[] { "zip" });
                if (assemblyReferencedFiles != null)
                {
                    foreach (string assemblyReferencedFile in assemblyReferencedFiles)
                        controller.LoadXap(assemblyReferencedFile);
                }
                return true;
			}
            return false;
		}

		#endregion
	}
}
