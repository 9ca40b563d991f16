/*
 * Implements the command that opens the member under the caret in Reflector. Both GetState and
 * Execute draw a reference from a source window, a Reflector window or the location cache at the
 * caret. When none of these applies, Execute runs a separate editor command and waits through
 * RunWhenReady for the window it brings up. OpenInReflector then replaces the assembly segment of
 * the reference with a file path, where one is found, and launches the result.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using LoggingSupport;
using DebuggerIntegration;
using App.Resources;
using AppSupport;
using Annotations;
using UsageReporting;
using EnvDTE;
using EnvDTE80;
using ZalriLio.Reflector.Addin.Engine;
using ReflectorCustomDialog.FeatureReporting;

namespace AssemblyCaching {
    internal class OpenInReflectorCommand : IIntegrationCommand {
        public OpenInReflectorCommand(DTE2 dte, IIntegrationEngine integrationEngine, NavigationSymbolResolver symbolResolver, MemberReferenceBuilder referenceBuilder, IWin32Window ownerWindow, IDefinitionJumper definitionJumper, ICodeLocationCache locationCache) {
            this.dte = dte;
            this.locationCache = locationCache;
            this.definitionJumper = definitionJumper;
            this.symbolResolver = symbolResolver;
            this.referenceBuilder = referenceBuilder;
            this.ownerWindow = ownerWindow;
            this.integrationEngine = integrationEngine;
        }

        /// <summary>
        /// Enabled in a Reflector window only when a symbol name can be built, always in a source
        /// window, and whenever the named editor command is available. Otherwise it is enabled only
        /// when the cache has a reference at the caret, and a window with no document is disabled.
        /// </summary>
        public CommandState GetState() {
            if (this.definitionJumper.IsReflectorWindowActive()) {
                return (this.symbolResolver.BuildSymbolName() != null) ? CommandState.Enabled : CommandState.Disabled;
            }
            if (this.definitionJumper.IsSourceWindowActive()) {
                return CommandState.Enabled;
            }
            if (this.dte.Commands.Item(StringTable2.TextAt41760Len38(), -1).IsAvailable) {
                return CommandState.Enabled;
            }
            Window window = this.dte.ActiveWindow;
            if (window.Document == null) {
                return CommandState.Disabled;
            }
            string fullName = window.Document.FullName;
            TextSelection textSelection = (TextSelection) window.Document.Selection;
            return (this.locationCache.GetReferenceAt(fullName, textSelection.CurrentLine, textSelection.CurrentColumn) != null) ? CommandState.Enabled : CommandState.Disabled;
        }

        [FeatureUsage]
        private void OpenInReflector(string url, bool useCurrentFile) {
            ReflectorUsageReporter.FeatureUsed(11645u);
            if (url == null) {
                return;
            }
            string[] array = url.Split(new char[]
            {
                '/'
            });
            string text = array[2];
            string text2 = null;
            if (useCurrentFile) {
                text2 = this.symbolResolver.GetCurrentFilePath();
            }
            // Without a current file path, the name is matched against the directly referenced
            // assemblies. When several share it, the last match's location wins.
            if (text2 == null) {
                foreach (AssemblyReference assemblyReference in this.integrationEngine.GetDirectlyReferencedAssemblies()) {
                    if (assemblyReference.Name == text) {
                        text2 = assemblyReference.Location;
                    }
                }
            }
            // With no file found, the unchanged URL is logged and launched. Otherwise the assembly
            // segment becomes a prefix plus the file path, and the parts are rejoined. Either way,
            // a failed launch throws ReflectorOpenerException carrying the URL.
            if (text2 == null) {
                OpenInReflectorCommand.log.Warn((string)StringTable2.ReadFragment173552Len86() + url);
                if (!ProcessLauncher.Start(url)) {
                    throw new ReflectorOpenerException(string.Format((string)StringTable2.ReadFragment39580Len168(), url));
                }
            } else {
                array[2] = (string)StringTable2.ReadFragment43682Len32() + text2;
                url = string.Join((string)StringTable2.ReadFragment1188Len2(), array);
                OpenInReflectorCommand.log.Debug((string)StringTable2.ReadFragment37226Len42() + url);
                if (!ProcessLauncher.Start(url)) {
                    throw new ReflectorOpenerException(string.Format((string)StringTable2.ReadFragment36812Len86(), url));
                }
            }
        }

        public void Execute() {
    if (this.definitionJumper.IsSourceWindowActive()) {
        this.OpenInReflector(this.referenceBuilder.BuildReference(), false);
        return;
    }

    if (this.definitionJumper.IsReflectorWindowActive()) {
        this.OpenInReflector(this.symbolResolver.BuildSymbolName(), true);
        return;
    }

    Window window = this.dte.ActiveWindow;
    TextSelection textSelection = (window.Document != null) ? window.Document.Selection as TextSelection : null;
    string text = (textSelection != null) ? this.locationCache.GetReferenceAt(window.Document.FullName, textSelection.CurrentLine, textSelection.CurrentColumn) : null;
    if (text != null) {
        this.OpenInReflector(text, false);
    } else {
        // isNewDocument is captured before the command runs. While the command runs, the jumper is
        // suspended, so its jump entry points ignore the window it opens. The finally block lifts
        // the suspension even when the command fails, and a COMException ends Execute.
        bool isNewDocument = this.symbolResolver.IsSourceWindowVisible();
        this.definitionJumper.SetSuspended(true);
        try {
            this.dte.ExecuteCommand((string)StringTable2.TextAt41760Len38(), "");
        } catch (COMException) {
            return;
        } finally {
            this.definitionJumper.SetSuspended(false);
        }

        // From a source window, the reference is opened and that window is closed unsaved. From a
        // Reflector window, that window is closed unsaved unless isNewDocument is true, in which
        // case focus returns to the starting window. The symbol is then opened using the current
        // file.
        this.definitionJumper.RunWhenReady(new ThreadStart(delegate {
            if (this.definitionJumper.IsSourceWindowActive()) {
                string text2 = this.referenceBuilder.BuildReference();
                if (text2 != null) {
                    this.OpenInReflector(text2, false);
                    this.dte.ActiveWindow.Close(vsSaveChanges.vsSaveChangesNo);
                }
            } else if (this.definitionJumper.IsReflectorWindowActive()) {
                string text3 = this.symbolResolver.BuildSymbolName();
                if (text3 != null) {
                    if (!isNewDocument) {
                        this.dte.ActiveWindow.Close(vsSaveChanges.vsSaveChangesNo);
                    } else {
                        window.SetFocus();
                    }

                    this.OpenInReflector(text3, true);
                }
            }
        }),delegate {
            IntPtr iunknownForObject = Marshal.GetIUnknownForObject(this.dte.ActiveWindow);
            try {
                IntPtr iunknownForObject2 = Marshal.GetIUnknownForObject(window);
                try {
                    if (iunknownForObject != iunknownForObject2) {
                        MessageBoxHelper.Show(this.ownerWindow, Messages.NavigationFailed());
                    }
                } finally {
                    Marshal.Release(iunknownForObject2);
                }
            } finally {
                Marshal.Release(iunknownForObject);
            }
        });
    }

}

        static OpenInReflectorCommand() {
            OpenInReflectorCommand.log = LogService2.GetLogger((string)StringTable2.ReadFragment35770Len92());
        }

        private static readonly log4net.ILog log;

        private readonly DTE2 dte;

        private readonly IIntegrationEngine integrationEngine;

        private readonly NavigationSymbolResolver symbolResolver;

        private readonly MemberReferenceBuilder referenceBuilder;

        private readonly IWin32Window ownerWindow;

        private readonly IDefinitionJumper definitionJumper;

        private readonly ICodeLocationCache locationCache;
    }
}
