using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Annotations;
using App.Resources;
using Reflector;
using Reflector.Application;
using Reflector.Application.Browser;
using Reflector.Application.UserInterface.CustomControls;
using Reflector.Application.UserInterface.History;
using Reflector.Application.Util;
using Reflector.CodeModel;

namespace Reflector.Application.UserInterface
{
    /// <summary>
    /// A docked control that owns the tab strip and whichever viewer the current display mode
    /// needs. It also answers tab commands, raises Closed when the tab host closes, and saves and
    /// restores tabs around refreshes.
    /// </summary>
    internal class DisassemblerWindow : Control, ICommandTarget, ICloseable, IRefreshSupport
    {
        /// <summary>
        /// Stored as IAssemblyBrowser2 through an explicit cast, so the constructor throws if the
        /// supplied browser does not implement it; NavigateAssemblyBrowserTo also tests it for
        /// IAssemblyBrowserInternal.
        /// </summary>
        private IAssemblyBrowser2 assemblyBrowser;
        private IAssemblyManager2 assemblyManager;
        private ICommandBarManager commandBarManager;
        private ILanguageManager languageManager;
        /// <summary>
        /// Per-window language override; while null, ActiveLanguage falls back to the language
        /// manager, and a language change resets it to null.
        /// </summary>
        private ILanguage activeLanguage;
        private ITranslatorManager translatorManager;
        private IConfigurationManager configurationManager;

        // Tab handling members
        private IHistoryWrapper<Reflector.Application.UserInterface.CustomControls.ITabModel> m_HistoryWrapper;
        /// <summary>
        /// Used only by SaveTabs and RestoreTabs to persist the ordered tabs and the selected tab
        /// across a refresh.
        /// </summary>
        private ITabPersistenceManager m_TabPersistenceManager;

        // members
        private IVisibilityConfiguration visibilityConfiguration;

        /// <summary>
        /// Passed both to the tab tooltip provider and to CodeIdentifier.Resolve, so tabs can
        /// resolve items that the assembly manager alone cannot.
        /// </summary>
        private IXapManager xapManager;

        // fields
        private DisassemblerMode disassemblerMode;
        /// <summary>
        /// Created lazily by GetFormatterViewer, so it stays null until the first code render; the
        /// Font setter and the parent-less branch of Render check for null for that reason.
        /// </summary>
        private IFormatterViewer formatterViewer;
        private DocumentationViewer documentationViewer;
        private ResourceViewer resourceViewer;
        /// <summary>
        /// Docked to the bottom and placed between the formatter viewer and the documentation pane;
        /// Render hides it together with the pane when there is no documentation.
        /// </summary>
        private Splitter verticalSplitter;

        // hosting members
        private ElementHost m_ElementHost;
        /// <summary>
        /// WPF tab strip; it lives for the whole life of the window and is never removed by
        /// ClearControls because its ElementHost is skipped.
        /// </summary>
        private TabHostPanel m_TabHostPanel;
        /// <summary>
        /// Null until EnsureTabViewModel runs, and every reader checks for null; Render treats a
        /// null or empty model as "show the empty message".
        /// </summary>
        private TabHostViewModel m_TabHostViewModel;

        // helper controls
        private MessagePanel m_EmptyMessagePanel;

        // marshalling objects
        private IntPtr m_Handle;
        /// <summary>
        /// Set once the native handle exists; SendException returns early until then, because the
        /// BeginInvoke it uses needs a handle.
        /// </summary>
        private bool m_HandleCreated;
        /// <summary>
        /// While true, browser ActiveItemChanged events are dropped, so syncing the browser from a
        /// tab or refreshing the view does not open or replace tabs.
        /// </summary>
        private bool m_IgnoreActiveItemUpdates;

        /// <summary>
        /// None is the default field value and Render never computes it, so the first Render always
        /// builds the controls for its mode.
        /// </summary>
        private enum DisassemblerMode
        {
            None,
            Resource,
            Code,
            CodeWithDocumentation
        };

        /// <summary>
        /// Subscribes to the browser, assembly manager, language manager and one configuration
        /// section, then builds the empty-message panel and the tab strip host. The tab view model
        /// is not created here; EnsureTabViewModel builds it on first use.
        /// </summary>
        public DisassemblerWindow(IAssemblyBrowser assemblyBrowser,
            IAssemblyManager2 assemblyManager, ILanguageManager languageManager,
            ITranslatorManager translatorManager, ICommandBarManager commandBarManager,
            IConfigurationManager configurationManager,
            IHistoryWrapper<Reflector.Application.UserInterface.CustomControls.ITabModel> historyWrapper,
            ITabPersistenceManager tabPersistenceManager, IXapManager xapManager)
        {
            this.assemblyBrowser = (IAssemblyBrowser2) assemblyBrowser;
            this.assemblyBrowser.ActiveItemChanged += new EventHandler<AssemblyTreeViewActiveItemChangedEventArgs>(AssemblyBrowser_ActiveItemChanged);

            this.assemblyManager = assemblyManager;
            // Lets open tabs be checked against an assembly before it goes away.
            this.assemblyManager.AssemblyUnloading += new EventHandler<AssemblyEventArgs>(AssemblyManager_AssemblyUnloading);

            this.languageManager = languageManager;
            this.languageManager.ActiveLanguageChanged += new EventHandler(LanguageManager_ActiveLanguageChanged);

            this.translatorManager = translatorManager;
            this.commandBarManager = commandBarManager;
            this.configurationManager = configurationManager;
            // Any property change in this configuration section reaches
            // DisassemblerConfiguration_PropertyChanged, which re-renders for only one property
            // name.
            configurationManager[(string)StringTable2.TextAt32278Len24()].PropertyChanged += new PropertyChangedEventHandler(DisassemblerConfiguration_PropertyChanged);

            this.xapManager = xapManager;

            // store off tab handling members
            m_HistoryWrapper = historyWrapper;
            m_TabPersistenceManager = tabPersistenceManager;

            this.Dock = DockStyle.Fill;
            this.TabStop = false;

            // creation of helper objects
            m_EmptyMessagePanel = new MessagePanel();
            // Text shown in place of any viewer while there are no tabs; Render adds and removes
            // this panel.
            m_EmptyMessagePanel.MessageText = (string)StringTable2.TextAt31392Len166();
            m_EmptyMessagePanel.Anchor = AnchorStyles.None;
            m_EmptyMessagePanel.Dock = DockStyle.Fill;

            // Called before the TabHostPanel is constructed so the WPF application resources are
            // merged first.
            WpfInitialisationHelper.EnsureMergeWpfApplicationResources();
            m_TabHostPanel = new TabHostPanel();
            // When the tab host closes, this window raises its own Closed event.
            m_TabHostPanel.TabHostClosed += new System.Windows.RoutedEventHandler(m_TabHostPanel_TabHostClosed);
            // Hosts the WPF tab strip in WinForms as a 34 pixel strip docked to the top; Render
            // sends it to the back each time so it is docked before the fill-docked viewer.
            m_ElementHost = new System.Windows.Forms.Integration.ElementHost
            {
                Child = m_TabHostPanel,
                Dock = DockStyle.Top,
                Height = 34
            };

            // This is the only child added here; viewers are added by Render once a mode is
            // chosen.
            this.Controls.Add(m_ElementHost);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Enables SendException, whose BeginInvoke call cannot run before a handle exists.
            m_HandleCreated = true;
        }

        /// <summary>
        /// Runs only once a tab view model exists. It hands Validate a predicate that is true for a
        /// non-null tab whose resolved assembly is not the unloading one. A tab whose item resolves
        /// into that assembly gets false, and so does a null entry. A tab whose tag is not a
        /// CodeIdentifier resolves to null, so it counts as belonging to a different assembly.
        /// </summary>
        private void AssemblyManager_AssemblyUnloading(object sender, AssemblyEventArgs e)
        {
            if (m_TabHostViewModel != null)
            {
                IAssembly assembly = e.Assembly;
                m_TabHostViewModel.Validate(delegate(Reflector.Application.UserInterface.CustomControls.ITabModel item) 
                { 
                    IAssembly assemblyFor = this.GetAssemblyFor(item);
                    return item != null && assemblyFor != assembly;
                });
            }
        }

        /// <summary>
        /// Returns null for tabs whose Tag is not a CodeIdentifier; otherwise it resolves the
        /// assembly through the assembly manager.
        /// </summary>
        private IAssembly GetAssemblyFor(Reflector.Application.UserInterface.CustomControls.ITabModel item)
        {
            CodeIdentifier itemTag = item.Tag as CodeIdentifier;
            return ((itemTag != null) ? itemTag.ResolveAssembly(this.assemblyManager, null) : null);
        }

        private void DisassemblerConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only one configuration property triggers a re-render; changes to any other property
            // in the section are ignored here.
            if (e.PropertyName == (string)StringTable2.ReadSegment6736x24())
                this.Render(true, false, false);
        }

        /// <summary>
        /// The setter pushes the new font to the formatter viewer if it already exists.
        /// GetFormatterViewer copies this font when it creates the viewer later, so the two calls
        /// can happen in either order.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                if (this.formatterViewer != null)
                {
                    this.formatterViewer.Font = value;
                }
            }
        }

        public ILanguage ActiveLanguage
        {
            get
            {
                // Falls back to the language manager's active language while no override is set.
                return ((this.activeLanguage != null) ? this.activeLanguage : this.languageManager.ActiveLanguage);
            }
            set
            {
                this.activeLanguage = value;
            }
        }

        /// <summary>
        /// Passed as LanguageWriterConfiguration.Visibility on every code render; it stays null
        /// until a caller sets it.
        /// </summary>
        public IVisibilityConfiguration VisibilityConfiguration
        {
            get
            {
                return this.visibilityConfiguration;
            }
            set
            {
                this.visibilityConfiguration = value;
            }
        }


        /// <summary>
        /// On the first call it creates the view model, attaches the tooltip provider and the
        /// selection handler, and hands the model to the history wrapper. It then forces the handle
        /// and queues itself again on the message loop. Every call binds the model to the panel,
        /// but only once the panel's template is applied, so a call made before the template exists
        /// is retried by the queued call or by a later update.
        /// </summary>
        private void EnsureTabViewModel()
        {
            if (m_TabHostViewModel == null)
            {
                m_TabHostViewModel = new TabHostViewModel();
                m_TabHostViewModel.ToolTipProvider = new DisassemblerTabHeaderToolTipProvider(assemblyManager, xapManager);
                m_TabHostViewModel.SelectedItemChanged += new EventHandler<TabHostViewModelEventArgs>(m_TabHostViewModel_SelectedItemChanged);
                m_HistoryWrapper.Wrapped = m_TabHostViewModel;
                
                // the act of accessing the handle of the window causes it to be created, we need this handle
                // when we are in another thread, and we need it to be created, otherwise the dispatcher gets
                // confused
                m_Handle = Handle;

                // need to invoke this later so it is executed on the main thread
                BeginInvoke(new ThreadStart(EnsureTabViewModel));
            }

            // ReferenceEquals keeps the panel from being given the same model again on later
            // calls.
            if (m_TabHostPanel.IsTemplateApplied && !ReferenceEquals(m_TabHostPanel.ViewModel, m_TabHostViewModel))
            {
                m_TabHostPanel.ViewModel = m_TabHostViewModel;
            }
        }

        /// <summary>
        /// Returns null for a null model, for a Tag that is not a CodeIdentifier, or when Resolve
        /// finds nothing; otherwise it returns the resolved code model object, such as a type or
        /// method declaration.
        /// </summary>
        protected object GetItemForRendering(Reflector.Application.UserInterface.CustomControls.ITabModel model)
        {
            if (model == null)
            {
                return null;
            }

            CodeIdentifier itemTag = model.Tag as CodeIdentifier;
            if (itemTag != null)
            {
                return itemTag.Resolve(this.assemblyManager, this.xapManager, null);
            }

            return null;
        }

        /// <summary>
        /// Render takes its item from here; this is the selected tab's resolved item, or null when
        /// there is no model or no selection.
        /// </summary>
        protected virtual object GetActiveItemForRendering()
        {
            return GetItemForRendering(m_TabHostViewModel == null ? null : m_TabHostViewModel.SelectedItem);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Re-renders on attach and detach. With no parent, Render takes its branch that clears
            // both viewers.
            Render(false, false, false);
        }

        private void LanguageManager_ActiveLanguageChanged(object sender, EventArgs E)
        {
            // Clearing the override makes ActiveLanguage follow the manager's new language before
            // the re-render.
            this.ActiveLanguage = null;
            Render(false, false, false);
        }

        /// <summary>
        /// DoPreRefreshActions and DoPostRefreshActions toggle this; it is read at the top of
        /// UpdateActiveItemFromAssemblyBrowser.
        /// </summary>
        public bool IgnoreActiveItemUpdates
        {
            get
            {
                return m_IgnoreActiveItemUpdates;
            }
            set
            {
                m_IgnoreActiveItemUpdates = value;
            }
        }


        /// <summary>
        /// For back, forward and return-to-existing-tab selections, it moves the assembly browser
        /// to the tab's item. Browser updates are ignored meanwhile, so the resulting
        /// ActiveItemChanged does not open or replace a tab. Every selection change, including
        /// plain ones, then re-renders with no expansion.
        /// </summary>
        private void m_TabHostViewModel_SelectedItemChanged(object sender, TabHostViewModelEventArgs e)
        {
            if (e.IsBack || e.IsForward || e.IsReturnToExistingTab)
            {
                Reflector.Application.UserInterface.CustomControls.ITabModel item = e.TabModel;
                if (item != null)
                {
                    object itemForRendering = GetItemForRendering(item);
                    if (itemForRendering != null)
                    {
                        // The finally block resets the flag even if the browser throws during
                        // navigation, so later browser events are not lost.
                        m_IgnoreActiveItemUpdates = true;
                        try
                        {
                            NavigateAssemblyBrowserTo(itemForRendering, false);
                        }
                        finally
                        {
                            m_IgnoreActiveItemUpdates = false;
                        }
                    }
                }
            }
            // Passing false for both expansion flags means a newly selected item always starts
            // collapsed.
            Render(true, false, false);
        }


        /// <summary>
        /// These items can be opened in a tab, so we only want to make events recieved that are relevant to us 
        /// </summary>
        private static bool IsDisplayableBrowserItem(object activeItem)
        {
            // Assembly items whose assembly implements IAssembly2 and reports itself unavailable
            // are rejected before the node-kind checks below.
            if (activeItem is AssemblyItem)
            {
                AssemblyItem assemblyItem = activeItem as AssemblyItem;

                if (assemblyItem.Assembly is IAssembly2)
                {
                    IAssembly2 assembly2 = assemblyItem.Assembly as IAssembly2;
                    if (assembly2 != null && !assembly2.IsAvailable)
                        return false;
                }                
            }

            // Grouping nodes such as resources, references, base types, derived types and
            // exception entries are not shown as tabs; every other item passes.
            return ((!(activeItem is AssemblyItem.ResourcesItem) && !(activeItem is ModuleItem.ReferencesItem)) && (!(activeItem is BaseTypeItem) && !(activeItem is DerivedTypeItem))) && ((!(activeItem is AssemblyReferenceItem) && !(activeItem is ModuleReferenceItem)) && !(activeItem is ExceptionItem));
        }

        /// <summary>
        /// Turns a browser selection into a tab, either as a new tab or by replacing the current
        /// tab's content. Nothing happens while updates are ignored, when the item is null, when it
        /// is not a displayable kind, or when it is not an AssemblyBrowserItem with a non-null
        /// Value.
        /// </summary>
        private void UpdateActiveItemFromAssemblyBrowser(object activeItem, bool openInNewTab)
        {
            // Ignore updates from the AssemblyBrowser to the ActiveItem if we are refreshing
            if (m_IgnoreActiveItemUpdates)
            {
                return;
            }

            // ensure we have the view model, the only event notification we have to do this is to act on changes, since
            // changes can only happen through the view model, if it is not there we will eventually get the
            // first view model.
            this.EnsureTabViewModel();
            // The view model exists after EnsureTabViewModel, so this check in practice filters
            // out a null activeItem.
            if (m_TabHostViewModel != null && activeItem != null)
            {
                // only handle && display certain items for this style of browser
                if (!IsDisplayableBrowserItem(activeItem))
                    return;

                AssemblyBrowserItem abi = activeItem as AssemblyBrowserItem;
                if (abi != null)
                {
                    object value = abi.Value;
                    if(value != null)
                    {   
                        // The tab model is built from the browser item's Value, not from the tree
                        // node itself; GetItemForRendering later resolves it back through the
                        // model's CodeIdentifier tag.
                        Reflector.Application.UserInterface.CustomControls.ITabModel tabModel = DisassemblerTabModelFactory.CreateTabModel(value);

                        if (openInNewTab)
                        {
                            m_TabHostViewModel.AddTab(tabModel);
                        }
                        else
                        {
                            m_TabHostViewModel.OpenInCurrentTab(tabModel);
                        }
                    }
                }
            }
        }
    
        // respond to the ILDASM window being navigated
        private void AssemblyBrowser_ActiveItemChanged(object sender, AssemblyTreeViewActiveItemChangedEventArgs e)
        {
            // The browser's new-tab request flag decides between AddTab and OpenInCurrentTab.
            this.UpdateActiveItemFromAssemblyBrowser(e.ActiveItem, e.IsNewTabRequest);
        }

        // this navigator does not understand the supplied item, send it off to the assembly browser, which will either
        // handle it itself or pass it off to the navigator that understands the item
        private void NavigateAssemblyBrowserTo(object target, bool openInNewTab)
        {
            // if we have a run time version we can talk to that to pass of the open in new tab request
            // otherwise we just set the ActiveItem of the assembly browser
            IAssemblyBrowserInternal browser = assemblyBrowser as IAssemblyBrowserInternal;
            // Only the IAssemblyBrowserInternal path can carry the new-tab request; the plain
            // ActiveItem setter drops openInNewTab.
            if (browser != null)
            {
                browser.SetActiveItem(target, openInNewTab);
            }
            else
            {
                assemblyBrowser.ActiveItem = target;
            }
        }

        /// <summary>
        /// Links followed in the formatter viewer are routed back through the assembly browser,
        /// which then raises ActiveItemChanged and so updates the tabs.
        /// </summary>
        private void Viewer_Navigating(object sender, NavigatingEventArgs e)
        {
           this.NavigateAssemblyBrowserTo(e.Target, e.OpenInNewTab);
        }

        /// <summary>
        /// Builds a DocumentationKey from the clicked key string and resolves it through the
        /// assembly manager. Keys that resolve to nothing are ignored. A resolved item is set as
        /// the browser's ActiveItem directly, so it never opens in a new tab.
        /// </summary>
        private void DocumentationViewer_Navigating(object sender, DocumentationKeyEventArgs e)
        {
            DocumentationKey key = new DocumentationKey(e.DocumentationKey);

            object item = key.Resolve(this.assemblyManager);
            if (item != null)
            {
                this.assemblyBrowser.ActiveItem = item;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Keeps the documentation pane at a third of the window height, for example 600 pixels
            // gives 200; this runs before the base call so the layout triggered there uses the new
            // height.
            if (documentationViewer != null)
                documentationViewer.Height = Height / 3;

            base.OnSizeChanged(e);
        }

        private void ClearControls()
        {
            // Walks backwards because RemoveAt shifts later controls down, and a forward loop
            // would skip every other control.
            for (int t = Controls.Count - 1; t >= 0; t--)
            {
                // Don't remove tab controls here as they should be persisted for the lifetime of the window
                if (!object.ReferenceEquals(Controls[t], m_ElementHost))
                    Controls.RemoveAt(t);
            }   
        }

        /// <summary>
        /// Rebuilds the child controls when the display mode changes, then fills the active viewer
        /// from the selected tab's item. expandTypes controls namespace listings and expandMethods
        /// controls type listings; the expand and collapse commands set these flags. Translation
        /// errors are reported through SendException instead of being thrown from here.
        /// </summary>
        private void Render(bool itemChanged, bool expandTypes, bool expandMethods)
        {
            if (this.InvokeRequired)
            {
                // Render touches WinForms controls directly, so a call from another thread fails
                // immediately instead of corrupting the UI.
                throw new InvalidOperationException((string)StringTable2.TextAt142556Len128());
            }

            if (Parent != null)
            {
                Font font = Parent.Font;
                if ((m_TabHostViewModel != null) && (m_TabHostViewModel.Count != 0))
                {
                    IConfiguration config = this.configurationManager[(string)StringTable2.TextAt32278Len24()];
                    // The default passed to GetProperty is the same string that the next line
                    // compares against, so an unset property selects CodeWithDocumentation.
                    string htmlGenerated = config.GetProperty((string)StringTable2.TextAt892Len26(), (string)StringTable2.TextAt40016Len18());
                    DisassemblerMode mode = (htmlGenerated == (string)StringTable2.TextAt40016Len18()) ? DisassemblerMode.CodeWithDocumentation : DisassemblerMode.Code;
                    object item = this.GetActiveItemForRendering();
                    // Resources override the configured mode whatever the documentation setting
                    // is.
                    if (item is IResource)
                        mode = DisassemblerMode.Resource;

                    // The controls are also rebuilt when the empty panel is showing, even if the
                    // mode is unchanged, so the panel is removed as soon as a tab exists.
                    if ((mode != this.disassemblerMode) || (this.Controls.Contains(m_EmptyMessagePanel)))
                    {
                        switch (mode)
                        {
                            case DisassemblerMode.Resource:
                                this.ClearControls();
                                this.Controls.Add(this.GetResourceViewer());
                                break;

                            case DisassemblerMode.Code:
                                this.ClearControls();
                                this.Controls.Add(this.GetFormatterViewer());
                                break;

                            case DisassemblerMode.CodeWithDocumentation:
                                this.ClearControls();

                                // Controls are added in this order so that WinForms docks the
                                // later-added, further-back documentation viewer and splitter to
                                // the bottom first. The formatter viewer then fills the remaining
                                // space.
                                this.Controls.Add(this.GetFormatterViewer());

                                Splitter splitter = this.GetVerticalSplitter();
                                this.Controls.Add(splitter);

                                DocumentationViewer viewer = this.GetDocumentationViewer();
                                this.Controls.Add(viewer);

                                // A zero height means the viewer was just created, so it gets a
                                // 100 by 140 size; OnSizeChanged later resizes it to a third of
                                // the window height.
                                if (viewer.Height == 0)
                                    viewer.Size = new Size(100, 140);

                                break;
                        }

                        this.disassemblerMode = mode;
                    }

                    // This switch uses the stored mode, which the block above has just brought up
                    // to date.
                    switch (this.disassemblerMode)
                    {
                        case DisassemblerMode.Code:
                        case DisassemblerMode.CodeWithDocumentation:
                            // The previous cursor is restored in the finally block, because the
                            // namespace and type branches may switch to the wait cursor.
                            Cursor previousCursor = Cursor.Current;
                            try
                            {
                                this.formatterViewer.AllowProperties = false;
                                try
                                {
                                    // Parsed with the invariant culture. Zero or negative values
                                    // fall back to 4, and so does text that overflows an int or is
                                    // not a number: "0", "-2" and "abc" all give 4.
                                    this.formatterViewer.Indentation = int.Parse(config.GetProperty((string)StringTable2.TextAt17758Len22(), (string)StringTable2.TextAt1016Len2()), CultureInfo.InvariantCulture);
                                    if (this.formatterViewer.Indentation <= 0)
                                    {
                                        this.formatterViewer.Indentation = 4;
                                    }
                                }
                                catch (OverflowException)
                                {
                                    this.formatterViewer.Indentation = 4;
                                }
                                catch (FormatException)
                                {
                                    this.formatterViewer.Indentation = 4;
                                }

                                // Clears the previous output before writing; the Flush call near
                                // the end of this case pushes the new text to the viewer.
                                this.formatterViewer.Reset();

                                // A fresh writer configuration is built on every render. It wraps
                                // the stored section and the visibility settings, and five keys
                                // are set to fixed values here; the namespace and member branches
                                // below overwrite two of those keys.
                                LanguageWriterConfiguration configuration = new LanguageWriterConfiguration();
                                configuration.Configuration = config;
                                configuration.Visibility = this.visibilityConfiguration;
                                configuration[(string)StringTable2.ReadSegment16272x40()] = (string)StringTable2.TextAt11400Len8();
                                configuration[(string)StringTable2.ReadSegment15906x40()] = (string)StringTable2.StringSegment206();
                                configuration[(string)StringTable2.ReadSegment15496x34()] = (string)StringTable2.TextAt11400Len8();
                                configuration[(string)StringTable2.ReadSegment14862x46()] = (string)StringTable2.TextAt11400Len8();
                                configuration[(string)StringTable2.ReadSegment14134x50()] = (string)StringTable2.StringSegment206();

                                // This key depends on a second comparison of the same property
                                // value against another string, separate from the mode choice
                                // above.
                                configuration[(string)StringTable2.ReadSegment884x34()] = (htmlGenerated == (string)StringTable2.TextAt37670Len6()) ? (string)StringTable2.TextAt11400Len8() : (string)StringTable2.StringSegment206();

                                if (this.disassemblerMode == DisassemblerMode.CodeWithDocumentation)
                                {
                                    // Documentation is taken only from items that implement
                                    // IDocumentationProvider; any other item leaves it empty.
                                    string documentation = string.Empty;

                                    IDocumentationProvider documentationSource = item as IDocumentationProvider;
                                    if (documentationSource != null)
                                    {
                                        documentation = documentationSource.Documentation;
                                    }

                                    // Null and empty documentation both hide the pane and its
                                    // splitter, giving the formatter viewer the full height.
                                    if ((documentation != null) && (documentation.Length != 0))
                                    {
                                        this.verticalSplitter.Visible = true;
                                        this.documentationViewer.Visible = true;
                                        this.documentationViewer.Documentation = documentation;
                                    }
                                    else
                                    {
                                        this.verticalSplitter.Visible = false;
                                        this.documentationViewer.Visible = false;
                                    }
                                }

                                IFormatter formatter = this.formatterViewer;
                                ILanguage language = this.ActiveLanguage;
                                IAssemblyResolver originalResolver = this.assemblyManager.Resolver;
                                // The assembly manager's resolver is wrapped for the length of the
                                // writing below and put back before the flush.
                                this.assemblyManager.Resolver = new AssemblyResolver(originalResolver);

                                // One translator is created per render and attached to every
                                // language writer that accepts one.
                                ITranslator disassembler = this.translatorManager.CreateDisassembler(null, null);
                                SmartReportingHelper.MethodDecompiledInLanguage(language.Name, this.configurationManager);

                                // Each item kind below is tested with its own cast rather than an
                                // else chain, except the assembly and module reference pairs, so
                                // an item matching several interfaces is written once per matching
                                // kind.
                                IAssembly assembly = item as IAssembly;
                                if (assembly != null)
                                {
                                    try
                                    {
                                        // An assembly with a non-empty Status string is skipped
                                        // without output or error.
                                        if ((assembly.Status == null) || (assembly.Status.Length == 0))
                                        {
                                            // Translation runs only when the language asks for it;
                                            // otherwise the writer gets the raw code model.
                                            if (language.Translate)
                                            {
                                                assembly = disassembler.TranslateAssembly(assembly, false);
                                            }

                                            ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                            languageWriter.WriteAssembly(assembly);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // SendException adds the item's identity and assembly to
                                        // the error, then raises it later on the UI thread, so the
                                        // rest of this render still completes.
                                        this.SendException(formatter, ex, assembly.ToString(), assembly);
                                    }
                                }
                                else // end assembly
                                {
                                    IAssemblyReference assemblyReference = item as IAssemblyReference;
                                    if (assemblyReference != null)
                                    {
                                        try
                                        {
                                            if (language.Translate)
                                            {
                                                assemblyReference = disassembler.TranslateAssemblyReference(assemblyReference);
                                            }

                                            ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                            languageWriter.WriteAssemblyReference(assemblyReference);
                                        }
                                        catch (Exception ex)
                                        {
                                            this.SendException(formatter, ex, assemblyReference.ToString(), assemblyReference);
                                        }
                                    }
                                }

                                IModule module = item as IModule;
                                if (module != null)
                                {
                                    try
                                    {
                                        if (language.Translate)
                                        {
                                            module = disassembler.TranslateModule(module, false);
                                        }

                                        ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                        languageWriter.WriteModule(module);
                                    }
                                    catch (Exception ex)
                                    {
                                        this.SendException(formatter, ex, module.ToString(), module.Assembly);
                                    }
                                }
                                else // end module
                                {
                                    IModuleReference moduleReference = item as IModuleReference;
                                    if (moduleReference != null)
                                    {
                                        try
                                        {
                                            if (language.Translate)
                                            {
                                                moduleReference = disassembler.TranslateModuleReference(moduleReference);
                                            }

                                            ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                            languageWriter.WriteModuleReference(moduleReference);
                                        }
                                        catch (Exception ex)
                                        {
                                            // A module reference has no assembly reference
                                            // available here, so the error message gets an empty
                                            // assembly part.
                                            this.SendException(formatter, ex, moduleReference.ToString(), null);
                                        }
                                    }
                                }

                                INamespace ns = item as INamespace;
                                if (ns != null)
                                {
                                    try
                                    {
                                        // Namespace output can be large, so the wait cursor is
                                        // shown for every namespace render.
                                        Cursor.Current = Cursors.WaitCursor;

                                        if (language.Translate)
                                        {
                                            ns = disassembler.TranslateNamespace(ns, expandTypes);
                                        }

                                        // expandTypes selects between the same two values used at
                                        // setup, so the collapsed view and the expanded view
                                        // differ only in this key and the translation flag.
                                        configuration[(string)StringTable2.ReadSegment14862x46()] = expandTypes ? (string)StringTable2.TextAt11400Len8() : (string)StringTable2.StringSegment206();

                                        ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                        languageWriter.WriteNamespace(ns);
                                    }
                                    catch (Exception ex)
                                    {
                                        this.SendException(formatter, ex, ns.Name, null);
                                    }

                                    // The type count is checked even when writing failed, so the
                                    // expand or collapse command can still appear after an error.
                                    if (ns.Types.Count > 0)
                                    {
                                        // Only one command is offered at a time: Expand re-renders
                                        // with expandTypes true, and Collapse re-renders with both
                                        // flags false.
                                        if (!expandTypes)
                                        {
                                            this.formatterViewer.AddCommand((string)StringTable2.TextAt98084Len24(), new EventHandler(this.FormatterViewer_ExpandTypes));
                                        }
                                        else
                                        {
                                            this.formatterViewer.AddCommand((string)StringTable2.TextAt25788Len28(), new EventHandler(this.FormatterViewer_CollapseTypes));
                                        }
                                    }
                                }

                                ITypeDeclaration typeDeclaration = item as ITypeDeclaration;
                                if (typeDeclaration != null)
                                {
                                    try
                                    {
                                        // The wait cursor is shown only for the expanded view,
                                        // which translates method bodies.
                                        if (expandMethods)
                                        {
                                            Cursor.Current = Cursors.WaitCursor;
                                        }

                                        if (language.Translate)
                                        {
                                            typeDeclaration = disassembler.TranslateTypeDeclaration(typeDeclaration, true, expandMethods);
                                        }

                                        // The key that expandMethods drives here is the same one
                                        // fixed at setup, so the collapsed type view keeps the
                                        // setup value.
                                        configuration[(string)StringTable2.ReadSegment14134x50()] = expandMethods ? (string)StringTable2.TextAt11400Len8() : (string)StringTable2.StringSegment206();

                                        ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                        languageWriter.WriteTypeDeclaration(typeDeclaration);
                                    }
                                    catch (Exception ex)
                                    {
                                        this.SendException(formatter, ex, Helper.GetNameWithResolutionScope(typeDeclaration), Helper.GetAssemblyReference(typeDeclaration));
                                    }

                                    // only add expand/collapse methods if this type has something to expand
                                    if (!typeDeclaration.Interface && !Helper.IsDelegate(typeDeclaration))
                                    {
                                        if (typeDeclaration.Methods.Count > 0 || typeDeclaration.Properties.Count > 0 ||
                                            typeDeclaration.Events.Count > 0 || typeDeclaration.NestedTypes.Count > 0)
                                        {
                                            if (!expandMethods)
                                            {
                                                this.formatterViewer.AddCommand((string)StringTable2.TextAt97252Len28(), new EventHandler(this.FormatterViewer_ExpandMethods));
                                            }
                                            else
                                            {
                                                this.formatterViewer.AddCommand((string)StringTable2.TextAt204196Len32(), new EventHandler(this.FormatterViewer_CollapseMethods));
                                            }
                                        }
                                    }
                                }

                                IFieldDeclaration fieldDeclaration = item as IFieldDeclaration;
                                if (fieldDeclaration != null)
                                {
                                    try
                                    {
                                        if (language.Translate)
                                        {
                                            fieldDeclaration = disassembler.TranslateFieldDeclaration(fieldDeclaration);
                                        }

                                        // Fields force this key to the same value used when
                                        // methods are expanded; the method, property and event
                                        // branches below do the same.
                                        configuration[(string)StringTable2.ReadSegment14134x50()] = (string)StringTable2.TextAt11400Len8();

                                        ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                        languageWriter.WriteFieldDeclaration(fieldDeclaration);
                                    }
                                    catch (Exception ex)
                                    {
                                        this.SendException(formatter, ex, Helper.GetNameWithDeclaringType(fieldDeclaration), Helper.GetAssemblyReference(fieldDeclaration.DeclaringType));
                                    }
                                }

                                IMethodDeclaration methodDeclaration = item as IMethodDeclaration;
                                if (methodDeclaration != null)
                                {
                                    try
                                    {
                                        if (language.Translate)
                                        {
                                            methodDeclaration = disassembler.TranslateMethodDeclaration(methodDeclaration);
                                        }

                                        configuration[(string)StringTable2.ReadSegment14134x50()] = (string)StringTable2.TextAt11400Len8();

                                        ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                        languageWriter.WriteMethodDeclaration(methodDeclaration);
                                    }
                                    catch (Exception ex)
                                    {
                                        this.SendException(formatter, ex, Helper.GetNameWithDeclaringType(methodDeclaration), Helper.GetAssemblyReference(methodDeclaration.DeclaringType));
                                    }
                                }

                                IPropertyDeclaration propertyDeclaration = item as IPropertyDeclaration;
                                if (propertyDeclaration != null)
                                {
                                    try
                                    {
                                        if (language.Translate)
                                        {
                                            propertyDeclaration = disassembler.TranslatePropertyDeclaration(propertyDeclaration);
                                        }

                                        configuration[(string)StringTable2.ReadSegment14134x50()] = (string)StringTable2.TextAt11400Len8();

                                        ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                        languageWriter.WritePropertyDeclaration(propertyDeclaration);
                                    }
                                    catch (Exception ex)
                                    {
                                        // The declaring type is cast with "as", so a declaring
                                        // type that is not an ITypeReference passes null to the
                                        // error helper.
                                        this.SendException(formatter, ex, Helper.GetNameWithDeclaringType(propertyDeclaration), Helper.GetAssemblyReference(propertyDeclaration.DeclaringType as ITypeReference));
                                    }
                                }

                                IEventDeclaration eventDeclaration = item as IEventDeclaration;
                                if (eventDeclaration != null)
                                {
                                    try
                                    {
                                        if (language.Translate)
                                        {
                                            eventDeclaration = disassembler.TranslateEventDeclaration(eventDeclaration);
                                        }

                                        configuration[(string)StringTable2.ReadSegment14134x50()] = (string)StringTable2.TextAt11400Len8();

                                        ILanguageWriter languageWriter = GetLanguageWriter(language, formatter, configuration, disassembler);
                                        languageWriter.WriteEventDeclaration(eventDeclaration);
                                    }
                                    catch (Exception ex)
                                    {
                                        this.SendException(formatter, ex, Helper.GetNameWithDeclaringType(eventDeclaration), Helper.GetAssemblyReference(eventDeclaration.DeclaringType));
                                    }
                                }

                                this.assemblyManager.Resolver = originalResolver;
                                // Pushes the text written since Reset to the viewer, together with
                                // any expand or collapse command added above.
                                this.formatterViewer.Flush();
                            }
                            finally
                            {
                                Cursor.Current = previousCursor;
                            }
                            break;

                        case DisassemblerMode.Resource:
                            // The viewer is cleared first, so an item that is not an IResource
                            // leaves it empty rather than showing the previous resource.
                            this.resourceViewer.Value = null;
                            IResource resource = item as IResource;
                            if (resource != null)
                            {
                                this.resourceViewer.Value = resource;
                            }
                            break;
                        }
                }// end code
                else // end render
                {
                    // Removes every viewer and shows the message panel. Its font is the parent's
                    // font in bold, and it is rebuilt only when the font family name differs from
                    // the cached one.
                    this.ClearControls();
                    if ((this.m_EmptyMessagePanel.Font == null) || (this.m_EmptyMessagePanel.Font.Name != font.Name))
                    {
                        this.m_EmptyMessagePanel.Font = new Font(font, font.Style | FontStyle.Bold);
                    }
                    this.Controls.Add(this.m_EmptyMessagePanel);
                }
            }
            else
            {
                // Without a parent, the existing viewers are emptied but left in place; Reset
                // followed by Flush leaves the formatter viewer blank.
                if (this.formatterViewer != null)
                {
                    this.formatterViewer.Reset();
                    this.formatterViewer.Flush();
                }
                if (this.resourceViewer != null)
                {
                    this.resourceViewer.Value = null;
                }
            }

            // Sending the tab strip host to the back makes WinForms dock it first, so it keeps the
            // top 34 pixels above any viewer added during this render.
            m_ElementHost.SendToBack();
        }

        /// <summary>
        /// Gets a writer from the language and attaches the translator when both the translator and
        /// the writer's support for it are present; otherwise the writer is returned unchanged.
        /// </summary>
        private static ILanguageWriter GetLanguageWriter(ILanguage language, IFormatter formatter, ILanguageWriterConfiguration languageWriterConfiguration, ITranslator disassembler)
        {
            ILanguageWriter languageWriter = language.GetWriter(formatter, languageWriterConfiguration);
            if (disassembler != null)
            {
                ILanguageWriterTranslatorConfiguration translatorConf = languageWriter as ILanguageWriterTranslatorConfiguration;
                if (translatorConf != null)
                {
                    translatorConf.SetTranslator(disassembler);
                }
            }
            return languageWriter;
        }

        private delegate void RaiseException();

        /// <summary>
        /// Builds a message from the item identifier and the optional assembly reference, then
        /// wraps the original exception in a TargetInvocationException. It queues a throw of that
        /// exception on the UI thread with BeginInvoke. The error then surfaces from the message
        /// loop and Render keeps going. Nothing happens before the handle exists.
        /// </summary>
        private void SendException(IFormatter formatter, Exception innerException, string identifier, IAssemblyReference assemblyReference)
        {
            if (!m_HandleCreated)
                return;


            string message = string.Format(CultureInfo.InvariantCulture, (string)StringTable2.TextAt95914Len76(), identifier,
                (assemblyReference == null) ? string.Empty : assemblyReference.ToString());

            TargetInvocationException exception = new TargetInvocationException(message, innerException);
            ExceptionRaiser raiser = new ExceptionRaiser(exception);

            this.BeginInvoke(new RaiseException(raiser.Start));
        }

        /// <summary>
        /// Holds one exception so it can be thrown later from a delegate run by BeginInvoke.
        /// </summary>
        private class ExceptionRaiser
        {
            private readonly Exception m_Exception;

            public ExceptionRaiser(Exception ex)
            {
                this.m_Exception = ex;
            }

            public void Start()
            {
                // Throwing here, inside the queued delegate, puts the error on the UI thread's
                // message loop.
                throw this.m_Exception;
            }
        }

    
        /// <summary>
        /// Runs the namespace-expanded render; the method expansion flag is reset to false.
        /// </summary>
        private void FormatterViewer_ExpandTypes(object sender, EventArgs e)
        {
            this.Render(false, true, false);
        }

        /// <summary>
        /// Runs the type render with methods expanded; namespace expansion is reset to false.
        /// </summary>
        private void FormatterViewer_ExpandMethods(object sender, EventArgs e)
        {
            this.Render(false, false, true);
        }

        /// <summary>
        /// Both collapse handlers render with every expansion flag false, so they behave the same.
        /// </summary>
        private void FormatterViewer_CollapseTypes(object sender, EventArgs e)
        {
            this.Render(false, false, false);
        }

        private void FormatterViewer_CollapseMethods(object sender, EventArgs e)
        {
            this.Render(false, false, false);
        }

        /// <summary>
        /// Created on first use and then reused across mode switches. It takes the window's current
        /// font and routes link navigation back through the assembly browser.
        /// </summary>
        private Control GetFormatterViewer()
        {
            if (this.formatterViewer == null)
            {
                this.formatterViewer = new HtmlFormatterViewer(this.commandBarManager, false);
                this.formatterViewer.AutoActivate = true;
                this.formatterViewer.Font = this.Font;
                this.formatterViewer.Navigating += new NavigatingEventHandler(this.Viewer_Navigating);                
            }
            return (Control) this.formatterViewer;
        }

        /// <summary>
        /// Created on first use and reused; it is added to the controls only in the mode that shows
        /// documentation.
        /// </summary>
        private Splitter GetVerticalSplitter()
        {
            if (this.verticalSplitter == null)
            {
                this.verticalSplitter = new Splitter();
                this.verticalSplitter.Dock = DockStyle.Bottom;
                this.verticalSplitter.BorderStyle = BorderStyle.None;
            }
            return this.verticalSplitter;
        }

        /// <summary>
        /// Created on first use; links clicked in it resolve documentation keys and move the
        /// assembly browser.
        /// </summary>
        private DocumentationViewer GetDocumentationViewer()
        {
            if (this.documentationViewer == null)
            {
                this.documentationViewer = new DocumentationViewer(this.commandBarManager);
                this.documentationViewer.Dock = DockStyle.Bottom;
                this.documentationViewer.Navigating += new DocumentationKeyEventHandler(this.DocumentationViewer_Navigating);
            }
            return this.documentationViewer;
        }

        /// <summary>
        /// Created on first use and reused for every resource render.
        /// </summary>
        private ResourceViewer GetResourceViewer()
        {
            if (this.resourceViewer == null)
            {
                this.resourceViewer = new ResourceViewer(this.commandBarManager);
            }
            return this.resourceViewer;
        }

        [FeatureUsage]
        private void MoveToNextTab()
        {
            // Reports a usage identifier, then moves to the next tab; with no view model the move
            // does nothing.
            ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(317);
            if (m_TabHostViewModel != null)
            {
                m_TabHostViewModel.MoveToNextTab();
            }
        }

        private bool CanMoveToNextTab
        {
            get
            {
                // False until the tab view model exists; after that it is whatever the model
                // reports.
                return (m_TabHostViewModel != null) && m_TabHostViewModel.CanMoveToNextTab;
            }
        }

        [FeatureUsage]
        private void MoveToPreviousTab()
        {
            // Reports a usage identifier, then moves to the previous tab; with no view model the
            // move does nothing.
            ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(318);
            if (m_TabHostViewModel != null)
            {
                m_TabHostViewModel.MoveToPreviousTab();
            }
        }

        private bool CanMoveToPreviousTab
        {
            get
            {
                return (m_TabHostViewModel != null) && m_TabHostViewModel.CanMoveToPreviousTab;
            }
        }

        /// <summary>
        /// Dispatches three command names (close document, next tab and previous tab); any other
        /// command name is ignored.
        /// </summary>
        public void Execute(string commandName)
        {
            if (commandName == (string)StringTable2.TextAt236674Len56())
            {
                m_TabHostPanel.ExecuteCloseDocumentCommand();
            }
            else if (commandName == (string)StringTable2.TextAt238350Len40())
            {
                this.MoveToNextTab();
            }
            else if (commandName == (string)StringTable2.TextAt238900Len48())
            {
                this.MoveToPreviousTab();
            }
        }

        /// <summary>
        /// Matches the names in Execute. Close is always enabled, the tab moves depend on the view
        /// model, and unknown commands report false.
        /// </summary>
        public bool QueryStatus(string commandName)
        {
            if (commandName == (string)StringTable2.TextAt236674Len56())
            {
                return true;
            }
            if (commandName == (string)StringTable2.TextAt238350Len40())
            {
                return this.CanMoveToNextTab;
            }
            if (commandName == (string)StringTable2.TextAt238900Len48())
            {
                return this.CanMoveToPreviousTab;
            }
            return false;
        }
        #region ICloseable Members
        /// <summary>
        /// Raised when the WPF tab host reports that it has closed.
        /// </summary>
        public event EventHandler Closed;

        protected virtual void OnClosed()
        {
            EventHelper.FireIndescribablyBoringEvent(this, Closed);
        }
        #endregion

        private void m_TabHostPanel_TabHostClosed(object sender, System.Windows.RoutedEventArgs e)
        {
            OnClosed();
        }
        #region IRefreshSupport Members
        public void SaveTabs()
        {
            this.EnsureTabViewModel();
            // SaveTabs builds the view model first if needed, so saving works even before any
            // browser update has arrived; it saves the tabs in order along with the selected tab.
            m_TabPersistenceManager.SaveTabs(m_TabHostViewModel.OrderedTabs, m_TabHostViewModel.SelectedItem);
        }
        /// <summary>
        /// Does nothing when nothing was saved. When the loaded list is empty the current tabs are
        /// left untouched; otherwise they are replaced by the loaded tabs.
        /// </summary>
        public void RestoreTabs()
        {
            if (!m_TabPersistenceManager.HasSavedTabs)
            {
                return;
            }
            this.EnsureTabViewModel();

            ICollection<Reflector.Application.UserInterface.CustomControls.ITabModel> iTabModels = new List<Reflector.Application.UserInterface.CustomControls.ITabModel>();
            Reflector.Application.UserInterface.CustomControls.ITabModel activeTab = null;
            // Loads into a fresh list; activeTab stays null when no active tab was saved.
            m_TabPersistenceManager.LoadTabs(ref iTabModels, ref activeTab);

            if (iTabModels.Count > 0)
            {
                // we don't want to keep up to date on queries during this time
                m_TabHostViewModel.StopChatting();
                // Existing tabs are removed only after loading has produced at least one tab.
                m_TabHostViewModel.Clear();

                Reflector.Application.UserInterface.CustomControls.ITabModel last = null;
                foreach (Reflector.Application.UserInterface.CustomControls.ITabModel model in iTabModels)
                {
                    m_TabHostViewModel.AddTab(model);
                    last = model;
                }

                // restart the chatter
                m_TabHostViewModel.StartChatting();

                // if we haven't been told which tab is active we will assume the last one we added is active
                if (activeTab == null)
                {
                    activeTab = last;
                }

                // set the "selected" tab, even though it isn't selected, since we don't actually select it when adding tabs by hand
                if (activeTab != null)
                {
                    // ReturnToExistingTab is one of the flags that
                    // m_TabHostViewModel_SelectedItemChanged treats as a return navigation, in
                    // which it moves the assembly browser to the tab's item.
                    m_TabHostViewModel.SetSelectedItemInternal(activeTab, HistoryEventFlags.ReturnToExistingTab);
                }
            }
        }

        /// <summary>
        /// Updates are blocked before the tabs are saved, so browser changes during the refresh
        /// cannot alter the tabs being saved. It always returns true.
        /// </summary>
        public bool DoPreRefreshActions(bool visible)
        {
            this.IgnoreActiveItemUpdates = true; // I don't have a name for this, basically if this is true then updates won't be applied, if its false updates will be applied
            this.SaveTabs();
            return true;
        }
        /// <summary>
        /// Restores the tabs first and only then lifts the update block, so browser events raised
        /// during the restore are ignored. It always returns true.
        /// </summary>
        public bool DoPostRefreshActions(bool visible)
        {
            this.RestoreTabs();
            this.IgnoreActiveItemUpdates = false;
            return true;
        }
        #endregion
    }
}
