using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SqlPrompt.Options.UI;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Commands.Decorators;
using ZalriLio.SQLPrompt.CommonUI.Commands.Menu;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.CommonUI.TaskExecuter;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.CommonVS.Editor;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using Format.Engine;
using Format.Engine.Styles;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.Views;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using FontManager = ZalriLio.SQLPrompt.CommonUI.FontManager;

namespace ZalriLio.SQLPrompt.CommonVS
{
    /// <summary>
    /// The add-in object the host loads (010's and 019's Connect derive from it): on connection it begins
    /// the add-in's log, keeps the host's automation object, builds the main window, the licence status and the main menu's
    /// commands, and an editor window for each SQL text view the host has open. Written from the callers:
    /// each host says which language is SQL, its font category and its editor window.
    /// </summary>
    public abstract class BaseConnect : IDTExtensibility2, IDteAddinServices
    {
        // The connected add-in, for the editor windows' static frame lookup.
        private static BaseConnect s_Connected;

        private readonly List<VSEditorWindow> m_EditorWindows = new List<VSEditorWindow>();
        private readonly EditorWindowController m_EditorWindowController = new EditorWindowController();
        private UIThreadInvoker m_UIThreadInvoker;

        // The add-in's own type: its ProgId (ProgID) is what the host registers it under.
        protected BaseConnect(Type connectType)
        {
        }

        public abstract Guid FontAndColorCategory { get; }

        public virtual bool NeedToReattachEvents => false;

        public DTE2 Application { get; private set; }

        public ISynchronizeInvoke UIInvoker => m_UIThreadInvoker;

        public VSMainWindow MainWindow { get; private set; }

        public ILicensingStatus LicensingStatus { get; private set; }

        public IList<MenuCommand> MainMenuItems { get; private set; }

        public IEnumerable<VSEditorWindow> EditorWindows => m_EditorWindows;

        public abstract bool IsSqlEditor(Guid langServiceID);

        public abstract VSEditorWindow CreateVSEditorWindow(IVsTextView textView, Executer taskExecuter, UIThreadInvoker uiThreadInvoker, FontManager fontManager,
            EngineOptions engineOptions, LayoutOptions layoutOptions, UIOptions uiOptions, VSMainWindow vsMainWindow);

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            ZalriLio.SqlPrompt.Metadata.Logging.LogService.GetLogService().InitialiseLogging();
            Application = (DTE2)application;
            s_Connected = this;
            m_UIThreadInvoker = new UIThreadInvoker();
            MainWindow = new VSMainWindow(Application.MainWindow.HWnd);

            var licensing = new LicensingWrapper();
            licensing.Initialize();
            LicensingStatus = licensing;

            var options = SqlPromptOptions.Load();
            var executer = new Executer();
            MainMenuItems = GetMainMenuItems(options, executer).ToList();

            var fontManager = new FontManager(FontAndColorCategory, this);
            foreach (var textView in DocumentFrames().Select(DocView).OfType<IVsTextView>())
            {
                if (!IsSqlEditor(LanguageOf(textView)))
                    continue;
                m_EditorWindows.Add(CreateVSEditorWindow(textView, executer, m_UIThreadInvoker, fontManager, options.Engine, options.Layout, options.UI, MainWindow));
                // The window the host opened last is the one in front.
                SqlPromptApplication.CurrentEditorWindow = m_EditorWindows.Last();
                try
                {
                    SetCurrentEditorWindow(m_EditorWindows.Last());
                }
                catch (TypeLoadException)
                {
                    // A runtime without WPF (Mono) can't load the editor commands' window interface (its
                    // child-window member names WPF's Window): the window then gets no editor commands.
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCurrentEditorWindow(VSEditorWindow window)
        {
            m_EditorWindowController.CurrentEditorWindow = window.AsEditorWindow();
        }

        /// <summary>
        /// The commands every host's main menu shows (a host adds its own in front of the first
        /// separator); the close-tabs command needs a licence, as in the package's command list.
        /// </summary>
        protected virtual IEnumerable<MenuCommand> GetMainMenuItems(SqlPromptOptions options, Executer executer)
        {
            yield return new MenuCommand(new TogglePromptEnabledCommand(CommonCommandNames.TogglePromptEnable.Name(), LicensingStatus, options.UI, new UIOptionsSaver(), UsageReportingService.GetUsageReporter(true)));
            yield return new MenuCommand(new LicensedFeatureDecorator(new CloseAllUnmodifiedTabsCommand("CloseAllUnmodifiedTabs", "Close All Unmodified", this), LicensingStatus));
            yield return MenuCommand.Separator;
            yield return new MenuCommand(new VerboseLoggingCommand(CommonCommandNames.VerboseLogging.Name()));
            MenuCommand formatSql = null;
            try
            {
                formatSql = FormatSqlMenuCommand(options);
            }
            catch (TypeLoadException)
            {
                // Without WPF (Mono) the command's error dialogs and window interface can't load: no entry.
            }
            if (formatSql != null)
                yield return formatSql;
        }

        /// <summary>
        /// Format SQL lays the front window's script out with the active style (the one the options name:
        /// the styles window and the style menu set it; 009's built-in default until then); licensed, as the package's editor commands are.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private MenuCommand FormatSqlMenuCommand(SqlPromptOptions options)
        {
            var activeStyle = new ActiveStyleTracker(new FormattingStyle(Guid.Empty, "Default", new Format.Engine.Formatting.Options.LayoutOptions(), StyleSource.BuiltIn, StyleStatus.Private),
                options.UI, new ZalriLio.SQLPrompt.CommonPackageCommands.StylesSource(new Format.Engine.Loader.StylesManager(ZalriLio.SqlPrompt.Metadata.StorageFolders.GetFormattingV2StylesPath())));
            var windowPosition = new ZalriLio.SQLPrompt.CommonUI.Forms.WindowPositionService(m_EditorWindowController);
            var interactionService = new InteractionService(() => new ErrorDialog(windowPosition), () => new WarnDialog(windowPosition));
            return new MenuCommand(new LicensedFeatureDecorator(new FormatSqlCommand("FormatSQL", interactionService, m_EditorWindowController,
                new CapabilityUsagePersister(), new Formatter(), activeStyle), LicensingStatus));
        }

        public object GetService(Type serviceType, Type interfaceType = null)
        {
            return GetService(serviceType.GUID, interfaceType?.GUID);
        }

        public object GetService(Guid sid, Type interfaceType)
        {
            return GetService(sid, interfaceType.GUID);
        }

        /// <summary>
        /// Asks the host's COM service provider (the automation object); null when it has no such service.
        /// </summary>
        public object GetService(Guid sid, Guid? iid = null)
        {
            var interfaceId = iid ?? VSConstants.IID_IUnknown;
            if (!(Application is Microsoft.VisualStudio.OLE.Interop.IServiceProvider provider)
                || provider.QueryService(ref sid, ref interfaceId, out var punk) != VSConstants.S_OK || punk == IntPtr.Zero)
                return null;
            try
            {
                return Marshal.GetObjectForIUnknown(punk);
            }
            finally
            {
                Marshal.Release(punk);
            }
        }

        /// <summary>
        /// The ProgId the add-in registers under, or null for a type without one.
        /// </summary>
        public static string ProgID(Type t)
        {
            var attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
            return attribute?.Value;
        }

        /// <summary>
        /// The host's document window showing the pane, or null.
        /// </summary>
        public static IVsWindowFrame GetWindowFrameForPane(IVsWindowPane pane)
        {
            return s_Connected?.DocumentFrames().FirstOrDefault(frame => ReferenceEquals(DocView(frame), pane));
        }

        private IEnumerable<IVsWindowFrame> DocumentFrames()
        {
            var shell = (IVsUIShell)GetService(typeof(SVsUIShell), typeof(IVsUIShell));
            if (shell == null || shell.GetDocumentWindowEnum(out var frames) != VSConstants.S_OK)
                yield break;
            var frame = new IVsWindowFrame[1];
            while (frames.Next(1, frame, out var fetched) == VSConstants.S_OK && fetched == 1)
                yield return frame[0];
        }

        private static object DocView(IVsWindowFrame frame)
        {
            frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out var docView);
            return docView;
        }

        private static Guid LanguageOf(IVsTextView textView)
        {
            var language = Guid.Empty;
            if (textView.GetBuffer(out var lines) == VSConstants.S_OK && lines != null)
                lines.GetLanguageServiceID(out language);
            return language;
        }

        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }
    }
}
