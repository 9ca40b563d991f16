/*
 * Shows the script of an object that has an error in an embedded SQL editor, or a message in its
 * place. SetObjectError records the object as current, fetches its script on a background worker
 * and, when the result arrives, fills the editor and highlights the error line. The other setters
 * clear the current object and show a plain message. The three display states (script, fetch error
 * and information message) are switched by toggling the visibility of the two message controls
 * that sit over the editor host.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.InvalidObjects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.ExtensionMethods;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public partial class SqlTextEditorWrapper : UserControl
    {
        /// <summary>
        /// Object whose script is shown or being fetched; set to null by the message states so that
        /// a later SetObjectError for any non-null object fetches again.
        /// </summary>
        private ICandidate _candidate;
        private readonly ReplaceableBackgroundWorker _worker;
        private readonly Honeycomb.Wpf.Editors.TSQL.SqlTextEditor _sqlTextEditor;

        public SqlTextEditorWrapper()
        {
            InitializeComponent();
            _sqlTextEditor = new Honeycomb.Wpf.Editors.TSQL.SqlTextEditor();
            SqlTextEditorHost.Child = _sqlTextEditor;
            _worker = new ReplaceableBackgroundWorker(this);
        }

        public string NoCandidateMessage { get; set; }
        public string NoScriptForCandidateMessage { get; set; }
        public string MultiSelectionMessage { get; set; }

        public void SetNoCandidate()
        {
            _candidate = null;
            ShowInformationMessage(NoCandidateMessage);
        }

        public void SetMultiSelection()
        {
            _candidate = null;
            ShowInformationMessage(MultiSelectionMessage);
        }

        public void SetObjectError(IObjectError error)
        {
            if (error == null)
            {
                throw new ArgumentNullException("error");
            }
            // Same object as the one already shown, so no refetch. A null object after a message
            // state also returns here, leaving that message on screen.
            if(error.Object == _candidate){ return;}
            _candidate = error.Object;
            if(error.Object != null)
            {
                // The fetcher runs on the worker and its result goes to ProcessResult together
                // with this error; ErrorReporter.ShowError is passed as the failure callback.
                _worker.RunTask(ScriptFetcher.GetScriptFetcher(error.Object).Invoke, result => { ProcessResult(error, result); }, UsageReporting.ErrorReporting.ErrorReporter.ShowError);
            }
            else
            {
                ShowInformationMessage(NoScriptForCandidateMessage);
            }
        }

        private void ProcessResult(IObjectError error, ScriptFetchResult result)
        {
            // The editor is 1 indexed whereas the error line number is 0 indexed. So need to increment by 1.
            int lineStart = error.Object.GetObjectScripter().GetSetStatements().Count(x => x == '\n') +1;
            int? errorline = null;
            // Without a line number, or when the server version is not above 2, the script is
            // still shown but no line is highlighted.
            if(error.ErrorLineNumber != null && IsSupportedServerVersion(error))
            {
                errorline = error.ErrorLineNumber + lineStart;
            }

            result.Handle(script => FetchedSqlScript(script, errorline), ErrorFetchingScript);
        }

        private static bool IsSupportedServerVersion(IObjectError error)
        {
            // Requires the object to be an IDbObject and compares its database's ServerVersion as
            // an int.
            return (int)((IDbObject)error.Object).FindDatabase().ServerVersion > 2;
        }


        public string Script
        {
            get { return _sqlTextEditor.ScriptText; }
        }

        /// <summary>
        /// Used for every plain message, not only the no-candidate one; it empties the editor and
        /// shows the label anchored over it.
        /// </summary>
        private void ShowInformationMessage(string noCandidateMessage)
        {
            _sqlTextEditor.ScriptText = string.Empty;
            _informationMessage.Text = noCandidateMessage;
            _errorMessage.Visible = false;
            _informationMessage.Visible = true;
        }

        private void FetchedSqlScript(string script, int? errorLineNumber)
        {
            _sqlTextEditor.ScriptText = script;
            if (errorLineNumber.HasValue)
            {
                _sqlTextEditor.HighlightLine(errorLineNumber.Value);
            }
            _informationMessage.Visible = false;
            _errorMessage.Visible = false;
        }

        private void ErrorFetchingScript(string error)
        {
            _sqlTextEditor.ScriptText = string.Empty;
            // The fetch error text is inserted into the UiStrings.HtmlBodyWrapper format before
            // the HTML box renders it.
            _errorMessage.HTML = string.Format(UiStrings.HtmlBodyWrapper, error);
            _informationMessage.Visible = false;
            _errorMessage.Visible = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The worker is disposed before the designer components, and only on explicit
                // disposal.
                _worker.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
