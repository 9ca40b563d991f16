/*
 * Acts as the COM-visible add-in entry point that the host calls to load, unload, query and run
 * the add-in's commands. OnConnection checks the licence status and, only when active, builds one
 * shared object graph: the host object, a SQLite code location cache, resolvers, engines and the
 * CommandRegistry are wired into each command object. Initialize then registers commands and menus
 * once, guarded by the Initialized flag, and OnDisconnection undoes that registration. QueryStatus
 * and Exec turn a host command name into a ReflectorCommand through CommandRegistry.ParseCommand,
 * fetch the matching object from GetReflectorCommandObject, and apply per-command minimum-edition
 * rules from a static map.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using Adapters;
using Annotations;
using App.Resources;
using AppSupport;
using AssemblyCaching;
using Commands;
using DebuggerIntegration;
using LocalizedResources;
using LoggingSupport;
using RichTextFormatting;
using UsageReporting;
using ns31;
using ZalriLio.Reflector.Addin.ControlsJuggler;
using ZalriLio.Reflector.Addin.Engine;
using ZalriLio.Reflector.Tools;
using log4net;

namespace ZalriLio.Reflector.Addin
{
    /// <summary>The object for implementing an Add-in.</summary>
    /// <seealso class='IDTExtensibility2' />
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Connect : IDTExtensibility2, IDTCommandTarget
    {
        private DTE2 m_applicationObject;
        private AddIn m_addInInstance;
        /// <summary>
        /// Stays null if reading the host main window handle fails in OnConnection. It is still
        /// passed to most command objects and to the error handler.
        /// </summary>
        private MainWindowHandle m_mainWindow;
        private CommandBarInjector m_commandBarInjector;
        private CommandBarIntegration m_commandBarIntegration;
        private ICodeLocationCache m_codeLocationCache;
        private IEngine m_engine;
        private ISymbolPathEngine m_symbolPathEngine;
        private IIntegrationEngine m_integrationEngine;
        private IDefinitionJumper m_definitionJumper;
        private OpenInReflectorCommand m_openInReflectorCommand;
        /// <summary>
        /// Both trackers are handed to DualStoreWriter, which the assembly chooser uses, and to
        /// DebuggerWatcher, so both consumers see the same two indexes.
        /// </summary>
        private IAssemblyTracker m_primaryTracker;
        private IAssemblyTracker m_secondaryTracker;
        private DualStoreWriter m_dualStoreWriter;
        private IAssemblyChooserCommand m_dependencySorterCommand;
        private CleanupCommand m_cleanupCommand;
        private JumpToDefinitionCommand m_goToDecompiledDefinitionFromObjectBrowserCommand;
        private DecompiledCodeCommand m_goToDefinitionFromCodeCommand;
        private ProjectReferenceDecompiler m_assemblyBrowserToolWindowCommand;
        private IReferenceResolver m_referenceResolver;
        private NavigationSymbolResolver m_symbolResolver;
        private MemberReferenceBuilder m_memberReferenceBuilder;
        private DebugLauncher m_debugExecutableCommand;
        private DebuggerWatcher m_debuggerWatcher;
        private AssemblyExplorerController m_viewDefinitionInBrowserCommand;
        private HelpLauncher m_helpCommand;
        private LicenceAction m_activateCommand;
        private DeactivateAction m_deactivateCommand;
        private DevPathProbe m_resetDevPathCommand;
        private DefaultIntegrationState m_goToSupportForumCommand;
        private UpdateLauncher m_checkForUpdatesCommand;
        /// <summary>
        /// These statics belong to Connect, so Connect9 and Connect10 instances share them. The
        /// startup work in RecordStartup therefore runs once per AppDomain, however many instances
        /// connect.
        /// </summary>
        private static readonly object s_lockObj = new object();
        private static bool s_isTopWindowSet;
        private CommandRegistry m_commandRegistry;
        private DebuggerEvents m_debuggerEvents;
        /// <summary>
        /// Minimum edition for each command that has one. Commands not in the map, such as About or
        /// HelpTopics, are never limited by edition.
        /// </summary>
        private static readonly IDictionary<ReflectorCommand, Edition2> m_editionByReflectorCommand = new Dictionary<ReflectorCommand, Edition2>();
        private static readonly ILog s_log = LogService2.GetLogger((string)StringTable2.TextAt85464Len62());

        /// <summary>
        /// Runs once before any Connect instance is used. It fills the edition map and sets the
        /// licence manager's display parameters from localized resources.
        /// </summary>
        static Connect()
        {
            m_editionByReflectorCommand[ReflectorCommand.OpenInReflector] = Edition2.Reflect;
            m_editionByReflectorCommand[ReflectorCommand.AssemblyChooser] = Edition2.Ultimate;
            m_editionByReflectorCommand[ReflectorCommand.ObjectBrowserGoToDecompiledDefinition] = Edition2.Reflect;
            m_editionByReflectorCommand[ReflectorCommand.DecompiledCodeGoToDefinition] = Edition2.Reflect;
            m_editionByReflectorCommand[ReflectorCommand.DebugExe] = Edition2.Ultimate;
            m_editionByReflectorCommand[ReflectorCommand.ExploreDecompiled] = Edition2.Reflect;
            m_editionByReflectorCommand[ReflectorCommand.ViewInAssembliesTree] = Edition2.Reflect;
            LicenceManager.Parms = new Parms(ResourceStrings.GetIcon(), Messages.ProductTabTitle(),
                Messages.AssemblyBrowserCommandName(), Messages.MenuName());
        }

        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives
        /// notification that the Add-in is being loaded.</summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-in.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(Object application, ext_ConnectMode connectMode, Object addInInst, ref Array custom)
        {
            // Only the Active status builds anything. For the other statuses, m_commandRegistry
            // and m_commandBarInjector stay null, so QueryStatus, Exec and OnStartupComplete
            // return without doing anything.
            switch (LicenceStatusProvider.GetStatus(typeof(Connect)))
            {
                case TheOffice.Active:
                    // Construction runs inside the error handler with no exception types listed.
                    // An exception partway through leaves every later field null.
                    DoWithErrorHandling(delegate
                    {
                        LogService2.GetLogService().InitialiseLogging((string)StringTable2.TextAt111016Len112(), (string)StringTable2.TextAt238694Len32());
                        s_log.Info(StringTable2.TextAt108880Len72());
                        m_applicationObject = (DTE2) application;
                        try
                        {
                            // HWnd is an int handle widened to IntPtr. Failure is tolerated and
                            // leaves m_mainWindow null.
                            m_mainWindow = new MainWindowHandle(new IntPtr(m_applicationObject.MainWindow.HWnd));
                        }
                        catch (Exception)
                        {
                            // If this fails, it's not a disaster. Certain things might appear behind
                            // their parent but the addin will still work.
                        }
                        m_helpCommand = new HelpLauncher();
                        m_codeLocationCache = new SqliteCodeLocationCache();
                        m_engine = new AssemblyCacheEngine(m_codeLocationCache);
                        m_referenceResolver = new AssemblyAnalyzer();
                        // Must be assigned before CommandRegistry is created at the step below,
                        // which reads its ProgID.
                        m_addInInstance = (AddIn) addInInst;
                        // Created before CreateSymbolPathEngine because the base implementation
                        // passes m_integrationEngine to DteSymbolPathEngine. Swapping these two
                        // lines would hand it null.
                        m_integrationEngine = new VsIntegrationEngine(m_applicationObject, new GacLocator(), m_referenceResolver, new AssemblyReferenceComparer(), UserRegistrySubkey);
                        m_symbolPathEngine = CreateSymbolPathEngine(m_applicationObject);
                        m_commandRegistry = new CommandRegistry(m_applicationObject, m_addInInstance);
                        m_symbolResolver = new NavigationSymbolResolver(m_applicationObject);
                        m_memberReferenceBuilder = new MemberReferenceBuilder(m_applicationObject);
                        m_definitionJumper = new DefinitionJumper(m_applicationObject, m_codeLocationCache, m_symbolResolver, m_memberReferenceBuilder);
                        m_openInReflectorCommand = new OpenInReflectorCommand(m_applicationObject, m_integrationEngine, m_symbolResolver, m_memberReferenceBuilder, m_mainWindow, m_definitionJumper, m_codeLocationCache);
                        m_commandBarIntegration = new CommandBarIntegration(m_applicationObject, m_commandRegistry);
                        m_primaryTracker = new NameIndex();
                        m_secondaryTracker = new NameIndex();
                        m_dualStoreWriter = new DualStoreWriter(m_primaryTracker, m_secondaryTracker);
                        m_dependencySorterCommand = new AssemblyChooserCommand(m_integrationEngine, m_engine, m_symbolPathEngine, m_applicationObject, m_referenceResolver, m_codeLocationCache, m_dualStoreWriter);
                        m_cleanupCommand = new CleanupCommand(m_applicationObject, m_definitionJumper, m_mainWindow, m_symbolResolver, m_commandRegistry, m_codeLocationCache);
                        m_goToDecompiledDefinitionFromObjectBrowserCommand = new JumpToDefinitionCommand(m_applicationObject, m_commandRegistry, m_codeLocationCache, m_symbolResolver, m_definitionJumper, m_mainWindow);
                        m_goToDefinitionFromCodeCommand = new DecompiledCodeCommand(m_applicationObject, m_codeLocationCache, m_definitionJumper, m_commandRegistry);
                        m_commandBarInjector = new CommandBarInjector(m_applicationObject, m_commandRegistry);
                        m_debugExecutableCommand = new DebugLauncher(m_applicationObject, m_mainWindow);
                        // Receives the same trackers and engine as the assembly chooser path
                        // above.
                        m_debuggerWatcher = new DebuggerWatcher(m_applicationObject, m_primaryTracker, m_secondaryTracker, m_engine);
                        m_viewDefinitionInBrowserCommand = new AssemblyExplorerController(m_applicationObject, m_engine, m_addInInstance, m_definitionJumper);
                        m_activateCommand = new LicenceAction(m_mainWindow);
                        m_deactivateCommand = new DeactivateAction(m_mainWindow);
                        m_resetDevPathCommand = new DevPathProbe();
                        m_goToSupportForumCommand = new DefaultIntegrationState();
                        m_checkForUpdatesCommand = new UpdateLauncher();
                        // Built last because it takes m_viewDefinitionInBrowserCommand, which must
                        // already exist.
                        m_assemblyBrowserToolWindowCommand = new ProjectReferenceDecompiler(m_applicationObject, m_engine, m_commandRegistry, m_referenceResolver, m_viewDefinitionInBrowserCommand, m_integrationEngine, m_mainWindow);

                        // Registers commands and menus now. OnStartupComplete calls Initialize
                        // again, and the Initialized flag turns that call into a no-op.
                        Initialize();
                        RecordStartup();
                    });
                    break;
                case TheOffice.Inactive:
                    break;
                case TheOffice.UpdateRequired:
                    // An update launch failure is swallowed, and the add-in stays unloaded in that
                    // case.
                    try
                    {
                        new UpdateLauncher().Launch();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reports the VsVersion string and runs ApplicationStartup the first time any instance in
        /// this AppDomain connects. The lock keeps two instances from both passing the check.
        /// </summary>
        private void RecordStartup()
        {
            lock (s_lockObj)
            {
                if (!s_isTopWindowSet)
                {
                    UsageReporter.ReportTextUsage(VsVersion());
                    ApplicationStartup.Run();
                }
                // Set only after both calls return. If either throws, the flag stays false and the
                // next connection tries again.
                s_isTopWindowSet = true;
            }
        }

        /// <summary>
        /// True between a successful Initialize and the teardown in OnDisconnection. It stops
        /// commands and menus from being registered twice.
        /// </summary>
        private bool Initialized;

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-in is being unloaded.</summary>
        /// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            // Undoes what Initialize did, in this order. If any step throws, the later steps are
            // skipped and Initialized stays true.
            try
            {
                if (Initialized)
                {
                    TempFolders.DeleteCommonFolder();
                    m_commandBarIntegration.RemoveCommand();
                    m_goToDefinitionFromCodeCommand.RemoveCommand();
                    m_cleanupCommand.Cleanup();
                    m_commandBarInjector.RemoveMenu();
                    Initialized = false;
                }
            }
            catch (OutOfMemoryException)
            {
                // Fatal runtime exceptions are let through, and every other exception is swallowed
                // so unloading never fails in the host.
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (ExecutionEngineException)
            {
                throw;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hands the delegate, logger, main window and the command's exception type list to
        /// Form1.DoWithErrorHandling.
        /// </summary>
        private void DoWithErrorHandling(MethodInvoker methodInvoker, IList<Type> exceptionsToRethrow)
        {
            Form1.DoWithErrorHandling(s_log, m_mainWindow, methodInvoker, exceptionsToRethrow);
        }

        /// <summary>
        /// Same as above with an empty exception type list.
        /// </summary>
        private void DoWithErrorHandling(MethodInvoker methodInvoker)
        {
            DoWithErrorHandling(methodInvoker, new List<Type>());
        }

        /// <summary>
        /// Called once from OnConnection after m_integrationEngine is set. Connect9 overrides it to
        /// use the debugger-based engine.
        /// </summary>
        protected virtual ISymbolPathEngine CreateSymbolPathEngine(DTE2 applicationObject)
        {
            return new DteSymbolPathEngine(applicationObject, m_integrationEngine);
        }

        /// <summary>
        /// Passed to VsIntegrationEngine. Subclasses return a different table entry for their host
        /// version.
        /// </summary>
        protected virtual string UserRegistrySubkey
        {
            get
            {
                return (string)StringTable2.TextAt111808Len70();
            }
        }

        /// <summary>
        /// The text that RecordStartup reports through UsageReporter.
        /// </summary>
        protected virtual string VsVersion()
        {
            return (string)StringTable2.TextAt40552Len8();
        }

        /// <summary>
        /// Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        /// Receives notification when the collection of Add-ins
        /// has changed.
        /// </summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        /// <summary>
        /// Implements the OnStartupComplete method of the IDTExtensibility2 interface.
        /// Receives notification that the host application has completed loading.
        /// </summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref System.Array custom)
        {
            // A null m_commandBarInjector means OnConnection built nothing, so registering
            // commands would fail.
            if (m_commandBarInjector != null)
                Initialize();
        }

        /// <summary>
        /// Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
        /// Receives notification that the host application is being unloaded.
        /// </summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref System.Array custom)
        {
        }

        /// <summary>
        /// Add-in commands such as toolbar buttons or context menu buttons should
        /// Implement this method.
        /// </summary>
        /// <param term='commandName'>The specified command.</param>
        /// <param term='neededText'>Indicates the text is needed for a tooltip or
        /// for on-menu help for the button.</param>
        /// <param term='status'>Sets the status of the command.</param>
        /// <param term='commandText'>Contains the text needed, if applicable.</param>
        /// <seealso class='Exec' />
        public void QueryStatus(string commandName, EnvDTE.vsCommandStatusTextWanted neededText, ref EnvDTE.vsCommandStatus status, ref object commandText)
        {
            // Status is only set when no text is requested. For tooltip or description requests,
            // status is left as the host passed it.
            if (neededText == EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
            {
                // Starts as Hidden, so an unknown name, a missing command object or any exception
                // ends up as Unsupported.
                CommandState commandStatus = CommandState.Hidden;
                try
                {
                    if (m_commandRegistry == null)
                        return;
                    ReflectorCommand? reflectorCommand = m_commandRegistry.ParseCommand(commandName);
                    if (reflectorCommand != null)
                    {
                        IIntegrationCommand command = GetReflectorCommandObject(reflectorCommand.Value);
                        if (command != null)
                        {
                            commandStatus = command.Status();
                            if (commandStatus == CommandState.Enabled)
                            {
                                // put back the edition disabling
                                if (m_editionByReflectorCommand.ContainsKey(reflectorCommand.Value))
                                {
                                    Edition2 minimumEdition = m_editionByReflectorCommand[reflectorCommand.Value];
                                    // The Free edition is never disabled here. Any other edition
                                    // that compares below the command's minimum turns Enabled into
                                    // Disabled, so this rule depends on the Edition2 enum order.
                                    if (LicenceManager.Edition != Edition2.Free && LicenceManager.Edition < minimumEdition)
                                        commandStatus = CommandState.Disabled;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Hidden maps to Unsupported, Disabled to Supported only, and Enabled to Supported
                // plus Enabled.
                switch (commandStatus)
                {
                    case CommandState.Hidden:
                        status = EnvDTE.vsCommandStatus.vsCommandStatusUnsupported;
                        break;
                    case CommandState.Disabled:
                        status = EnvDTE.vsCommandStatus.vsCommandStatusSupported;
                        break;
                    case CommandState.Enabled:
                        status = EnvDTE.vsCommandStatus.vsCommandStatusSupported | EnvDTE.vsCommandStatus.vsCommandStatusEnabled;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Implements the Exec method of the IDTCommandTarget interface.
        /// This is called when the command is invoked.
        /// </summary>
        /// <param term='commandName'>The name of the command to execute.</param>
        /// <param term='executeOption'>Describes how the command should be run.</param>
        /// <param term='varIn'>Parameters passed from the caller to the command handler.</param>
        /// <param term='varOut'>Parameters passed from the command handler to the caller.</param>
        /// <param term='handled'>Informs the caller if the command was handled or not.</param>
        /// <seealso class='Exec' />
        public void Exec(string commandName, EnvDTE.vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
        {
            // Only the default execute option is handled. The host's other options return at once.
            handled = false;
            if (executeOption == EnvDTE.vsCommandExecOption.vsCommandExecOptionDoDefault)
            {
                if (m_commandRegistry == null)
                    return;
                // Parsed outside the delegate so the exception type list for this command can be
                // chosen before the handler runs.
                ReflectorCommand? reflectorCommand = m_commandRegistry.ParseCommand(commandName);
                DoWithErrorHandling(delegate
                {
                    if (reflectorCommand != null)
                    {
                        bool? enabled = null;
                        // enabled stays null for commands with no minimum edition. For example,
                        // HelpTopics always runs, while DebugExe runs only if
                        // LicenceManager.CheckEnabled returns true for Ultimate.
                        if (m_editionByReflectorCommand.ContainsKey(reflectorCommand.Value))
                            enabled = LicenceManager.CheckEnabled(m_mainWindow, m_editionByReflectorCommand[reflectorCommand.Value]);
                        // Only an explicit false from CheckEnabled blocks the command; null counts
                        // as allowed.
                        if (enabled != false)
                        {
                            IIntegrationCommand command = GetReflectorCommandObject(reflectorCommand.Value);
                            command.Execute();
                        }
                    }
                }, reflectorCommand==null ? new List<Type>() : m_commandRegistry.GetCommandTypes(reflectorCommand.Value));
            }
        }

        /// <summary>
        /// Returns the objects built in OnConnection, which are null if that construction stopped
        /// early. Unknown values throw.
        /// </summary>
        private IIntegrationCommand GetReflectorCommandObject(ReflectorCommand reflectorCommand)
        {
            switch (reflectorCommand)
            {
                case ReflectorCommand.OpenInReflector:
                    return m_openInReflectorCommand;
                case ReflectorCommand.AssemblyChooser:
                    return m_dependencySorterCommand;
                case ReflectorCommand.About:
                    // About is the only command that gets a new object on every call.
                    return new AboutAction(m_mainWindow);
                case ReflectorCommand.ObjectBrowserGoToDecompiledDefinition:
                    return m_goToDecompiledDefinitionFromObjectBrowserCommand;
                case ReflectorCommand.DecompiledCodeGoToDefinition:
                    return m_goToDefinitionFromCodeCommand;
                case ReflectorCommand.DebugExe:
                    return m_debugExecutableCommand;
                case ReflectorCommand.ExploreDecompiled:
                    return m_viewDefinitionInBrowserCommand;
                case ReflectorCommand.HelpTopics:
                    return m_helpCommand;
                case ReflectorCommand.Activate:
                    return m_activateCommand;
                case ReflectorCommand.Deactivate:
                    return m_deactivateCommand;
                case ReflectorCommand.ResetDevPath:
                    return m_resetDevPathCommand;
                case ReflectorCommand.ViewInAssembliesTree:
                    return m_assemblyBrowserToolWindowCommand;
                case ReflectorCommand.GoToSupportForum:
                    return m_goToSupportForumCommand;
                case ReflectorCommand.CheckForUpdates:
                    return m_checkForUpdatesCommand;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Runs its body once until OnDisconnection clears Initialized. It is called from both
        /// OnConnection and OnStartupComplete.
        /// </summary>
        private void Initialize()
        {
            if (!Initialized)
            {
                // Kept in a field for the lifetime of the connection.
                m_debuggerEvents = m_applicationObject.Events.DebuggerEvents;
                m_commandBarIntegration.AddCommand();
                m_goToDefinitionFromCodeCommand.AddCommand();
                m_commandBarInjector.AddMenu();
                Initialized = true;
            }
        }
    }
}
