/*
 * Moves the editor to a member's source location. It reads a reference string from the active
 * window, through MemberReferenceBuilder for a source document or NavigationSymbolResolver for a
 * Reflector window, resolves it through the location cache, then opens the file and scrolls to the
 * line. While the suspended flag is set, both jump entry points do nothing. RunWhenReady waits
 * briefly on a worker thread when neither window kind is active yet.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using App.Resources;
using EnvDTE;
using EnvDTE80;
using ZalriLio.Reflector.Addin.Engine;

namespace AssemblyCaching {
    internal class DefinitionJumper : IDefinitionJumper {
        public DefinitionJumper(DTE2 dte, ICodeLocationCache locationCache, NavigationSymbolResolver symbolResolver, MemberReferenceBuilder referenceBuilder) {
            this.dte = dte;
            this.referenceBuilder = referenceBuilder;
            this.symbolResolver = symbolResolver;
            this.locationCache = locationCache;
        }

        public void JumpFromActiveWindow() {
            if (this.suspended) {
                return;
            }
            string reference = this.GetCurrentReference();
            if (reference == null) {
                return;
            }
            this.OpenLocation(reference);
        }

        /// <summary>
        /// After a successful jump, the window that was active at the start is closed without
        /// saving. It is kept only when closeOnlyIfUnchanged is true and that window is a Reflector
        /// window.
        /// </summary>
        public void JumpInBackground(bool closeOnlyIfUnchanged) {
            if (this.suspended) {
                return;
            }
            this.RunWhenReady(new ThreadStart(delegate {
                string reference = this.GetCurrentReference();
                if (reference == null) {
                    return;
                }
                // This is read before OpenLocation opens the target file, so the close below acts
                // on the window the jump started from.
                Window window = this.dte.ActiveWindow;
                if (this.OpenLocation(reference) && (!closeOnlyIfUnchanged || !DefinitionJumper.IsReflectorWindow(window))) {
                    try {
                        window.Close(vsSaveChanges.vsSaveChangesNo);
                    } catch (NullReferenceException) {
                    }
                }
            }), null);
        }

        /// <summary>
        /// Runs onFound at once when a source or Reflector window is active. Otherwise a new thread
        /// checks up to two more times, 50 ms apart, then runs onFound, or onMissing if it is not
        /// null. In that case both callbacks run off the calling thread, after this method has
        /// returned.
        /// </summary>
        public void RunWhenReady(ThreadStart onFound, ThreadStart onMissing) {
            if (!this.IsSourceWindowActive() && !this.IsReflectorWindowActive()) {
                new System.Threading.Thread(delegate () {
                    int attempts = 2;
                    while (attempts > 0 && !this.IsSourceWindowActive() && !this.IsReflectorWindowActive()) {
                        System.Threading.Thread.Sleep(50);
                        attempts--;
                    }
                    if (!this.IsSourceWindowActive() && !this.IsReflectorWindowActive()) {
                        if (onMissing != null) {
                            onMissing();
                        }
                        return;
                    }
                    onFound();
                }).Start();
                return;
            }
            onFound();
        }

        /// <summary>
        /// Source windows take precedence over Reflector windows. Null means neither is active, and
        /// callers then do nothing.
        /// </summary>
        private string GetCurrentReference() {
            if (this.IsSourceWindowActive()) {
                return this.referenceBuilder.BuildReference();
            }
            if (this.IsReflectorWindowActive()) {
                return this.symbolResolver.BuildSymbolName();
            }
            return null;
        }

        /// <summary>
        /// A window is rejected when its caption lacks one fixed fragment but contains another. It
        /// must also have a document with a non-empty path, and the folder directly holding that
        /// file must match folderPattern. Example: for a\b\c.cs the tested folder is b, and a path
        /// with no separator returns false.
        /// </summary>
        public bool IsSourceWindowActive() {
            try {
                Window window = this.dte.ActiveWindow;
                if (!window.Caption.Contains((string)StringTable2.ReadFragment290Len2()) && window.Caption.Contains((string)StringTable2.ReadFragment296Len2())) {
                    return false;
                }
                Document document = window.Document;
                if (document == null) {
                    return false;
                }
                string path = document.Path;
                if (string.IsNullOrEmpty(path)) {
                    return false;
                }
                string[] parts = path.Split(new char[]
                {
                    Path.DirectorySeparatorChar
                });
                if (parts.Length < 2) {
                    return false;
                }
                string folder = parts[parts.Length - 2];
                return DefinitionJumper.folderPattern.Match(folder).Success;
            } catch (NotImplementedException) {
                return false;
            } catch (ArgumentException) {
                return false;
            } catch (ObjectDisposedException) {
                return false;
            }
        }

        public bool IsReflectorWindowActive() {
            return DefinitionJumper.IsReflectorWindow(this.dte.ActiveWindow);
        }

        /// <summary>
        /// A window that throws NotImplementedException for ObjectKind counts as not a Reflector
        /// window.
        /// </summary>
        private static bool IsReflectorWindow(Window window) {
            try {
                return window.ObjectKind == (string)StringTable2.ReadFragment175770Len76();
            } catch (NotImplementedException) {
                return false;
            }
        }

        public void SetSuspended(bool value) {
            this.suspended = value;
        }

        public bool OpenLocation(string reference) {
            CodeFileLocation location = this.locationCache.GetLocation(reference);
            return this.ShowLocation(location);
        }

        /// <summary>
        /// Returns false for a null location, a window with no text selection, or a COMException
        /// from the editor. It returns true only after GotoLine has moved the caret and the pane
        /// has been scrolled to show that line at the top.
        /// </summary>
        private bool ShowLocation(CodeFileLocation location) {
            try {
                if (location != null) {
                    Window window = this.dte.OpenFile(null, location.Path);
                    window.Visible = true;
                    TextSelection selection = (TextSelection) window.Selection;
                    if (selection == null) {
                        return false;
                    }
                    selection.GotoLine(location.Line, false);
                    selection.TextPane.TryToShow((TextPoint) selection.ActivePoint, vsPaneShowHow.vsPaneShowTop, null);
                    return true;
                }
                return false;
            } catch (COMException) {
                return false;
            }
        }

        /// <summary>
        /// Unlike OpenLocation, this looks up by assembly and member name and discards whether the
        /// jump succeeded.
        /// </summary>
        public void JumpToLocation(string assemblyName, string memberName) {
            CodeFileLocation location = this.locationCache.FindLocation(assemblyName, memberName);
            this.ShowLocation(location);
        }

        static DefinitionJumper() {
            DefinitionJumper.folderPattern = new Regex((string)StringTable2.ReadFragment174432Len20());
        }

        private static readonly Regex folderPattern;

        private readonly DTE2 dte;

        private readonly ICodeLocationCache locationCache;

        private readonly NavigationSymbolResolver symbolResolver;

        private readonly MemberReferenceBuilder referenceBuilder;

        /// <summary>
        /// When true, JumpFromActiveWindow and JumpInBackground return at once. RunWhenReady,
        /// OpenLocation and JumpToLocation ignore this flag.
        /// </summary>
        private bool suspended;
    }
}
