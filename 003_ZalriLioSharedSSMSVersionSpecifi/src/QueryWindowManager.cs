/*
 * Carries out SSMS query-window tasks over DTE and Visual Studio shell services. It opens new
 * query windows through NewQueryWriter, reads the text or selection of the active query window,
 * and finds, replaces or removes a custom WinForms control hosted as the single child of a query
 * document's code window. The active views are found through the selection monitor service
 * (GetWindowFrame, then DocumentView), which throws SsmsIntegrationException when a frame or a
 * suitable view is missing. Public callers either catch that or let it propagate. Documents are
 * mapped to code windows by FindCodeWindow, which matches shell frames to DTE windows by caption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using JetBrains.Annotations;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.Shared.Utils;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.Util;
using Constants = Microsoft.VisualStudio.Shell.Interop.Constants;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    [UsedImplicitly]
    public class QueryWindowManager : IQueryWindowManager
    {
        public TextWriter CreateNewQueryWindow(DTE2 application,
                                               IConnectionProperties connectionProperties,
                                               string scriptName,
                                               Control control,
                                               NameGenerationStrategy nameGenerationStrategy)
        {
            // Null connection properties give a null UIConnectionInfo, which is handed to the
            // writer as is.
            UIConnectionInfo convertedConnectionProperties = connectionProperties == null ? null : ConnectionManager.ConvertConnectionProperties(connectionProperties);
            return new NewQueryWriter(application, convertedConnectionProperties, scriptName, control, nameGenerationStrategy);
        }

        public TextWriter CreateNewQueryWindow(DTE2 application,
                                               string connectionString,
                                               string scriptName,
                                               Control control,
                                               NameGenerationStrategy nameGenerationStrategy)
        {
            // A null or empty connection string is not parsed and gives a null connection.
            UIConnectionInfo parsedConnectionString = string.IsNullOrEmpty(connectionString) ? null : ConnectionManager.ConvertConnectionString(connectionString);
            return new NewQueryWriter(application, parsedConnectionString, scriptName, control, nameGenerationStrategy);
        }

        public bool TryFindQueryWindowWithAugmentedControl<T>(DTE2 application,
                                                              Predicate<T> doesWindowMatch,
                                                              Func<T, TextReader, bool> shallReplaceContents,
                                                              out TextWriter textWriter) where T : Control
        {
            var capturedControl = default(T);
            Document capturedDocument = null;
            // Each match overwrites the captured pair, so with several matching windows the last
            // document enumerated wins.
            ForEachAugmentedWindow<T>(application, (control, document) =>
                {
                    if (doesWindowMatch(control))
                    {
                        capturedControl = control;
                        capturedDocument = document;
                    }
                });

            // Individual control and document must be both null or non-null
            if (capturedDocument == null)
            {
                Aver.Null(capturedControl, "Are set together");
                textWriter = null;
                return false;
            }
            Aver.NotNull(capturedControl, "One set implies the other is set");

            IVsCodeWindow window;
            // The code window is looked up again for the captured document, ignoring a trailing
            // "*" in its caption.
            Aver.True(FindCodeWindow(application, capturedDocument.ActiveWindow, true, out window), "A document's ActiveWindow must have an associated IvsCodeWindow");

            // So we can see the contents of the document
            capturedDocument.Activate();
            bool shouldReplaceContents;
            // The reader is disposed right after the callback returns, so shallReplaceContents
            // must finish reading inside the call.
            using (var existingQuery = GetQueryWindowContents(window))
                shouldReplaceContents = shallReplaceContents(capturedControl, existingQuery);
            if (shouldReplaceContents)
            {
                // The writer targets the existing code window rather than opening a new one.
                textWriter = new NewQueryWriter(window, true);
                return true;
            }

            // A matching window whose contents the callback declines to replace still yields false
            // and a null writer.
            textWriter = null;
            return false;
        }

        public bool QueryWindowSelected(DTE2 application)
        {
            try
            {
                // True only when the active document frame and the active window frame resolve to
                // the same view; any failure to resolve either gives false.
                return ActiveQueryDocumentView(application) == ActiveDocumentView(application);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ToolWindowSelected(DTE2 application)
        {
            ISqlToolsWindowWithConnectionState activeDocumentView;
            try
            {
                // If the active window's view cannot be resolved, the answer is false.
                activeDocumentView = ActiveDocumentView(application);
            }
            catch (Exception)
            {
                return false;
            }

            ISqlToolsWindowWithConnectionState activeQueryWindowView;
            try
            {
                activeQueryWindowView = ActiveQueryDocumentView(application);
            }
            catch (Exception)
            {
                // active document is a tool window and there is no active query window
                return true;
            }

            // True when both views resolve but differ, for example when focus is in another window
            // while a query document is still the active document.
            return activeDocumentView != activeQueryWindowView;
        }

        public bool TryGetActiveQueryWindowAugmentedControl<T>(DTE2 application, out T control) where T : Control
        {
            ISqlToolsWindowWithConnectionState queryWindow;
            // Only SsmsIntegrationException counts as "no active query window"; other exceptions
            // propagate.
            if (TryGetActiveQueryDocumentView(application, out queryWindow))
            {
                var queryWindow2 = (Control) queryWindow;
                // SingleOrDefault gives null when there is no T child and throws when there are
                // two or more.
                control = queryWindow2.Controls.OfType<T>().SingleOrDefault();
            }
            else
                control = null;
            return control != null;
        }

        public TextReader GetActiveQueryWindowContents(DTE2 application)
        {
            // Throws SsmsIntegrationException when there is no active query document, and the cast
            // throws if its view is not an IVsCodeWindow.
            return GetQueryWindowContents((IVsCodeWindow) ActiveQueryDocumentView(application));
        }

        private static TextReader GetQueryWindowContents(IVsCodeWindow vsCodeWindow)
        {
            IVsTextLines textLines;
            vsCodeWindow.GetBuffer(out textLines);
            return new ExistingQueryReader(textLines);
        }

        private static string GetQueryWindowAllText(IVsCodeWindow vsCodeWindow)
        {
            IVsTextLines textLines;
            vsCodeWindow.GetBuffer(out textLines);
            // Reads the whole buffer at once; the reader is not disposed here.
            return new ExistingQueryReader(textLines).ReadToEnd();
        }

        private static string GetQueryWindowSelected(IVsCodeWindow vsCodeWindow)
        {
            IVsTextView textView;
            vsCodeWindow.GetPrimaryView(out textView);
            string selected;
            // The return code of GetSelectedText is ignored, so the result is whatever the out
            // parameter holds.
            textView.GetSelectedText(out selected);
            return selected;
        }

        public void ForEachAugmentedWindow<T>(DTE2 application, Action<T, Document> action) where T : Control
        {
            // Get all the documents
            foreach (var doc in application.Documents.Cast<Document>())
            {
                IVsCodeWindow vsCodeWindow;
                // Get the code window for this document
                if (FindCodeWindow(application, doc.ActiveWindow, true, out vsCodeWindow))
                {
                    // Everything is a control
                    var ctl = vsCodeWindow as Control;
                    if (ctl == null)
                        continue;

                    // Our control is the single child, if it exists
                    var single = ctl.Controls.OfType<T>().SingleOrDefault();
                    if (single != null)
                        action(single, doc);
                }
            }
        }

        public void UnaugmentWindowIf<T>(DTE2 application, Predicate<T> unaugmentWindowPredicate) where T : Control
        {
            // Get all the documents
            foreach (var doc in application.Documents.Cast<Document>())
            {
                IVsCodeWindow vsCodeWindow;
                // Get the code window for this document
                if (FindCodeWindow(application, doc.ActiveWindow, true, out vsCodeWindow))
                {
                    // Everything is a control
                    var ctl = vsCodeWindow as Control;
                    if (ctl == null)
                        continue;

                    // Our control is the single child, if it exists
                    var single = ctl.Controls.OfType<T>().SingleOrDefault();
                    if (single != null && unaugmentWindowPredicate(single))
                    {
                        Aver.True(ctl.Controls.Contains(single), "Control is a parent of the augmented control");
                        // The control is detached from the code window before being disposed, so
                        // the window stops laying it out first.
                        ctl.Controls.Remove(single);
                        single.Dispose();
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
            // Only writers created by this class are accepted; any other TextWriter fails the
            // check.
            var wrapper = queryWindowWriter as NewQueryWriter;
            Aver.NotNull(wrapper, "The TextWriter provided isn't associated with a query window");
            wrapper.Dirty = false;
        }

        private static bool FindCodeWindow(DTE2 application, Window window, bool ignoreSaveState, out IVsCodeWindow codeWindow)
        {
            // A document with no active window never has a code window.
            if (window == null)
            {
                codeWindow = null;
                return false;
            }

            var shell = (IVsUIShell) ServiceProvider.GetService(application, typeof (SVsUIShell), typeof (IVsUIShell));
            Aver.Equals(0, shell.GetDocumentWindowEnum(out var iEnumWindowFrames), "Unable to get the frames enumerator");

            // The array is sized from the DTE window count, so a single Next call fetches at most
            // that many document frames.
            var ppframeArray = new IVsWindowFrame[window.DTE.Windows.Count];
            iEnumWindowFrames.Next(Convert.ToUInt32(window.DTE.Windows.Count), ppframeArray, out var num);
            for (var i = 0; i < num; i++)
            {
                ppframeArray[i].GetProperty((int) __VSFPROPID.VSFPROPID_Caption, out var objCaption);
                var caption = objCaption.ToString();
                // Only one trailing asterisk is stripped; e.g. frame "SQLQuery1.sql*" matches DTE
                // caption "SQLQuery1.sql" only when ignoreSaveState is true.
                var captionWithoutSaveState = caption.EndsWith("*") ? caption.Substring(0, caption.Length - 1) : caption;

                var windowCaption = window.Caption;
                if (caption == windowCaption || (ignoreSaveState && (captionWithoutSaveState == windowCaption)))
                {
                    ppframeArray[i].GetProperty((int) __VSFPROPID.VSFPROPID_DocView, out var objView);
                    codeWindow = objView as IVsCodeWindow;
                    // The first caption match decides: if its view is not an IVsCodeWindow, false
                    // is returned without trying later frames.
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
            // SEID_DocumentFrame is the active document frame, which stays set while focus is in a
            // tool window.
            return DocumentView(GetWindowFrame(application, Constants.SEID_DocumentFrame));
        }

        internal static ISqlToolsWindowWithConnectionState ActiveDocumentView(DTE2 application)
        {
            // SEID_WindowFrame is whichever frame currently has focus, document or tool window.
            return DocumentView(GetWindowFrame(application, Constants.SEID_WindowFrame));
        }

        private static ISqlToolsWindowWithConnectionState DocumentView(IVsWindowFrame frame)
        {
            frame.GetProperty((int) __VSFPROPID.VSFPROPID_DocView, out var queryView);

            var textBase = queryView as ISqlToolsWindowWithConnectionState;
            // A view that is not a SQL tools window raises SsmsIntegrationException, which callers
            // use as the "not a query window" signal.
            if (textBase == null)
                throw new SsmsIntegrationException("DocumentView unavailable for the supplied frame");

            return textBase;
        }

        private static IVsWindowFrame GetWindowFrame(DTE2 application, Constants frameId)
        {
            var selectionService = ServiceProvider.GetService(application, typeof (IVsMonitorSelection), typeof (IVsMonitorSelection)) as IVsMonitorSelection;
            if (selectionService == null)
                throw new SsmsIntegrationException("Selection service is not available");

            // The unchecked conversion reinterprets the enum's int value as uint without an
            // overflow check.
            selectionService.GetCurrentElementValue(unchecked((uint) (int) frameId), out var value);
            // Null means no frame of that kind is currently active.
            if (value == null)
                throw new SsmsIntegrationException(string.Format("Active window frame for {0} not available", frameId));

            return (IVsWindowFrame) value;
        }
    }
}
