/*
 * Implements the query-window operations of the shared SSMS interface. It opens new query windows,
 * finds or strips windows that carry an extra WinForms control of a given type, reads a window's
 * full text or selection, and tells a query window from a tool window. DTE documents are mapped to
 * editor code windows by matching captions against the UI shell's document frames. The active
 * frames come from the selection-monitor service. When no active query view can be found, an
 * SsmsIntegrationException is raised, which some callers catch and turn into false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public class QueryWindowManager : Interface.IQueryWindowManager
    {
        public TextWriter CreateNewQueryWindow(DTE2 application, Interface.IConnectionProperties connectionProperties,
                                               string scriptName, Control control,
                                               NameGenerationStrategy nameGenerationStrategy)
        {
            // A null connectionProperties gives a null connection, which is passed on to the new
            // window as is. Otherwise the properties are converted by ConnectionManager2016Plus.
            var connection = connectionProperties == null
                                 ? null
                                 : ConnectionManager2016Plus.ConvertConnectionProperties(connectionProperties);
            return new NewQueryWriter(application, connection, scriptName, control, nameGenerationStrategy);
        }

        public TextWriter CreateNewQueryWindow(DTE2 application, string connectionString, string scriptName, Control control, NameGenerationStrategy nameGenerationStrategy)
        {
            // A null or empty connection string both mean no connection. Otherwise the string is
            // converted the same way as connection properties.
            var connection = string.IsNullOrEmpty(connectionString) ? null : ConnectionManager2016Plus.ConvertConnectionString(connectionString);
            return new NewQueryWriter(application, connection, scriptName, control, nameGenerationStrategy);
        }

        /// <summary>
        /// Scans every augmented window and keeps the last one whose control matches, so with
        /// several matches the one latest in the Documents order wins. If none match, it returns
        /// false with no writer. For a match, the document is activated and its text passed to
        /// shallReplaceContents; only when that returns true is a writer made that first empties
        /// the buffer and keeps undo off until it is disposed.
        /// </summary>
        public bool TryFindQueryWindowWithAugmentedControl<T>(DTE2 application, Predicate<T> doesWindowMatch,
                                                              Func<T, TextReader, bool> shallReplaceContents,
                                                              out TextWriter textWriter)
            where T : Control
        {
            T capturedControl = default(T);
            Document capturedDocument = null;

            ForEachAugmentedWindow<T>(application, delegate(T control, Document document)
            {
                if (doesWindowMatch(control))
                {
                    capturedControl = control;
                    capturedDocument = document;
                }
            });

            // Both captured values are set together in the callback, so either both are set or
            // neither is; these checks throw if that ever differs.
            if (capturedDocument == null)
            {
                if (capturedControl != null) throw new InvalidOperationException("Expected capturedControl to be null");
                textWriter = null;
                return false;
            }

            if (capturedControl == null) throw new InvalidOperationException("Expected capturedControl to not be null");

            IVsCodeWindow codeWindow;
            // Passing true lets a frame caption that ends in "*" still match the document window's
            // caption.
            if (!FindCodeWindow(application, capturedDocument.ActiveWindow, true, out codeWindow))
                throw new InvalidOperationException("A document's ActiveWindow must have an associated IvsCodeWindow");

            // must activate the document so that the contents are actually refreshed (or we will read the previous
            // contents).
            capturedDocument.Activate();

            bool result;
            // shallReplaceContents sees the window's current text before anything is deleted, and
            // the reader is disposed as soon as it returns.
            using (var reader = GetQueryWindowContents(codeWindow))
            {
                result = shallReplaceContents(capturedControl, reader);
            }

            if (result)
            {
                textWriter = new NewQueryWriter(codeWindow, true);
                return true;
            }
            textWriter = null;
            return false;
        }

        public bool QueryWindowSelected(DTE2 application)
        {
            try
            {
                // True only when the active document frame and the active window frame expose the
                // same view object. Any exception, including no active query view, gives false.
                return ActiveQueryDocumentView(application) == ActiveDocumentView(application);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when no active window view can be obtained at all. If that view exists but
        /// no active query view does, the result is true; otherwise it is true only when the two
        /// views differ.
        /// </summary>
        public bool ToolWindowSelected(DTE2 application)
        {
            ISqlToolsWindowWithConnectionState activeDocumentView, activeQueryDocumentView;
            try { activeDocumentView = ActiveDocumentView(application); } catch (Exception) { return false; }
            try { activeQueryDocumentView = ActiveQueryDocumentView(application); } catch (Exception) { return true; }
            return activeDocumentView != activeQueryDocumentView;
        }

        public bool TryGetActiveQueryWindowAugmentedControl<T>(DTE2 application, out T control) where T : Control
        {
            ISqlToolsWindowWithConnectionState queryWindow;
            // Only SsmsIntegrationException counts as no active query window. If the view holds
            // more than one child of type T, SingleOrDefault throws InvalidOperationException.
            if (TryGetActiveQueryDocumentView(application, out queryWindow))
            {
                Control container = (Control) queryWindow;
                control = container.Controls.OfType<T>().SingleOrDefault();
            }
            else
            {
                control = default(T);
            }
            return control != null;
        }

        public TextReader GetActiveQueryWindowContents(DTE2 application)
        {
            // Casting the active query view to IVsCodeWindow throws InvalidCastException if it is
            // not one, and having no active query view throws SsmsIntegrationException.
            return GetQueryWindowContents((IVsCodeWindow) ActiveQueryDocumentView(application));
        }

        private static TextReader GetQueryWindowContents(IVsCodeWindow vsCodeWindow)
        {
            IVsTextLines vsTextLines;
            vsCodeWindow.GetBuffer(out vsTextLines);
            // The reader reads from the live buffer; disposing it is left to the caller.
            return new ExistingQueryReader(vsTextLines);
        }

        private static string GetQueryWindowAllText(IVsCodeWindow vsCodeWindow)
        {
            IVsTextLines vsTextLines;
            vsCodeWindow.GetBuffer(out vsTextLines);
            return new ExistingQueryReader(vsTextLines).ReadToEnd();
        }

        private static string GetQueryWindowSelected(IVsCodeWindow vsCodeWindow)
        {
            IVsTextView vsTextView;
            // The selection is taken from the code window's primary text view.
            vsCodeWindow.GetPrimaryView(out vsTextView);
            string queryText;
            vsTextView.GetSelectedText(out queryText);
            return queryText;
        }

        /// <summary>
        /// Calls action once for each open document whose active window maps to a code window that
        /// is also a WinForms Control holding a child of type T. Other documents are skipped
        /// without error. If one window holds two T children, SingleOrDefault throws.
        /// </summary>
        public void ForEachAugmentedWindow<T>(DTE2 application, Action<T, Document> action) where T : Control
        {
            foreach (Document document in application.Documents.Cast<Document>())
            {
                IVsCodeWindow codeWindow;
                if (FindCodeWindow(application, document.ActiveWindow, ignoreSaveState: true, codeWindow: out codeWindow))
                {
                    if (codeWindow is Control)
                    {
                        T control = ((Control) codeWindow).Controls.OfType<T>().SingleOrDefault();
                        if (control != null) action(control, document);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same search as ForEachAugmentedWindow, but each control the predicate accepts
        /// is removed from its code window and then disposed.
        /// </summary>
        public void UnaugmentWindowIf<T>(DTE2 application, Predicate<T> unaugmentWindowPredicate) where T : Control
        {
            foreach (Document document in application.Documents.Cast<Document>())
            {
                IVsCodeWindow codeWindow;
                if (FindCodeWindow(application, document.ActiveWindow, ignoreSaveState: true, codeWindow: out codeWindow))
                {
                    if (codeWindow is Control)
                    {
                        var parentControl = ((Control) codeWindow);
                        T control = parentControl.Controls.OfType<T>().SingleOrDefault();
                        if (control != null && unaugmentWindowPredicate(control))
                        {
                            if (!parentControl.Controls.Contains(control))
                                throw new InvalidOperationException("Control is a parent of the augmented control");

                            parentControl.Controls.Remove(control);
                            control.Dispose();
                        }
                    }
                }
            }
        }

        public string GetActiveQuerySelectedText(DTE2 application)
        {
            return GetQueryWindowSelected((IVsCodeWindow) ActiveQueryDocumentView(application));
        }

        public string GetActiveQueryAllText(DTE2 application)
        {
            return GetQueryWindowAllText((IVsCodeWindow) ActiveQueryDocumentView(application));            
        }

        public void MarkAsSaved(TextWriter queryWindowWriter)
        {
            // A null writer, or one of any other type, fails the is check and throws. Otherwise
            // only the writer's dirty bit is cleared, and the text is left unchanged.
            var queryDocumentWriter = queryWindowWriter as NewQueryWriter;
            if(!(queryWindowWriter is NewQueryWriter))
                throw new InvalidOperationException("The TextWriter provided isn't associated with a query window");
            queryDocumentWriter.Dirty = false;
        }

        /// <summary>
        /// A null window gives false. Otherwise the shell's document frames are enumerated and
        /// matched by caption. The first frame whose caption matches decides the result, which is
        /// true only if its DocView is an IVsCodeWindow, and no later frame is tried. For example,
        /// frame "SQLQuery1.sql*" matches window "SQLQuery1.sql" only when ignoreSaveState is true.
        /// </summary>
        private static bool FindCodeWindow(DTE2 application, Window window, bool ignoreSaveState, out IVsCodeWindow codeWindow)
        {
            if (window == null)
            {
                codeWindow = null;
                return false;
            }
            var uiShell =
                ((IVsUIShell)
                 Util.ServiceProvider.GetService(application, typeof(SVsUIShell), typeof(IVsUIShell)));
            IEnumWindowFrames frameEnum;
            if (uiShell.GetDocumentWindowEnum(out frameEnum) != VSConstants.S_OK)
                throw new InvalidOperationException("Unable to get the frames enumerator");
            // The frame array is sized by the DTE's total window count. At most that many frames
            // are fetched in one Next call, and count tells how many slots were filled.
            IVsWindowFrame[] winFrame = new IVsWindowFrame[((_DTE) window.DTE).Windows.Count];
            uint count;
            frameEnum.Next(Convert.ToUInt32(((_DTE) window.DTE).Windows.Count), winFrame, out count);

            for (int i = 0; i < count; i++)
            {
                object prop;
                winFrame[i].GetProperty((int) __VSFPROPID.VSFPROPID_Caption, out prop);
                var windowCaption = prop.ToString();
                var windowCaptionWithoutAsterix = windowCaption.EndsWith("*")
                    ? windowCaption.Substring(0, windowCaption.Length - 1)
                    : windowCaption;
                var queriedCaption = window.Caption;
                if (windowCaption == queriedCaption || (ignoreSaveState && windowCaptionWithoutAsterix == queriedCaption))
                {
                    object codeWindowProperty;
                    winFrame[i].GetProperty((int) __VSFPROPID.VSFPROPID_DocView, out codeWindowProperty);
                    codeWindow = codeWindowProperty as IVsCodeWindow;
                    return codeWindow != null;
                }
            }
            codeWindow = null;
            return false;
        }

        private static bool TryGetActiveQueryDocumentView(DTE2 application, out ISqlToolsWindowWithConnectionState queryDocumentView)
        {
            try
            {
                queryDocumentView = ActiveQueryDocumentView(application);
                return true;
            }
            catch (SsmsIntegrationException)
            {
                queryDocumentView = null;
                return false;
            }
        }

        internal static ISqlToolsWindowWithConnectionState ActiveQueryDocumentView(DTE2 application)
        {
            // SEID_DocumentFrame yields the active document frame, while SEID_WindowFrame below
            // yields the active frame of any kind, so the two differ when a tool window has focus.
            return DocumentView(GetWindowFrame(application, Microsoft.VisualStudio.Shell.Interop.Constants.SEID_DocumentFrame));
        }

        internal static ISqlToolsWindowWithConnectionState ActiveDocumentView(DTE2 application)
        {
            return DocumentView(GetWindowFrame(application, Microsoft.VisualStudio.Shell.Interop.Constants.SEID_WindowFrame));
        }

        /// <summary>
        /// Throws SsmsIntegrationException when the frame's view is not an
        /// ISqlToolsWindowWithConnectionState. Callers rely on this to tell a query window from any
        /// other window.
        /// </summary>
        private static ISqlToolsWindowWithConnectionState DocumentView(IVsWindowFrame frame)
        {
            object data;
            frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out data);
            var queryDocument = data as ISqlToolsWindowWithConnectionState;
            if (queryDocument == null)
            {
                throw new SsmsIntegrationException("DocumentView unavailable for the supplied frame");
            }
            return queryDocument;
        }

        /// <summary>
        /// Reads the current element for frameId from the selection monitor. A missing service or
        /// no current element throws SsmsIntegrationException, which TryGetActiveQueryDocumentView
        /// catches.
        /// </summary>
        private static IVsWindowFrame GetWindowFrame(DTE2 application, Microsoft.VisualStudio.Shell.Interop.Constants frameId)
        {
            var selection = Util.ServiceProvider.GetService(application, typeof(IVsMonitorSelection), typeof(IVsMonitorSelection)) as IVsMonitorSelection;
            if (selection == null)
            {
                throw new SsmsIntegrationException("Selection service is not available");
            }
            object curDocument;
            selection.GetCurrentElementValue((uint)frameId, out curDocument);
            if (curDocument == null)
            {
                throw new SsmsIntegrationException(string.Format("Active window frame for {0} not available", frameId));
            }
            return (IVsWindowFrame)curDocument;
        }
    }
}
