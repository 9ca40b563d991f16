/*
 * Shows the script of the object behind an error in a hosted T-SQL editor, or a message when there
 * is no single object. SetObjectError fetches the script on a background worker and hands the
 * result to ProcessResult. ProcessResult works out which line to highlight and then calls either
 * FetchedSqlScript or ErrorFetchingScript. _candidate remembers the object currently shown, so
 * repeat calls skip the fetch; SetNoCandidate and SetMultiSelection reset it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.InteractiveHelp;
using ZalriLio.Honeycomb.Wpf.Editors.TSQL;
using ZalriLio.SqlPrompt.Engine.InvalidObjects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.ExtensionMethods;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public partial class SqlTextEditorWrapper : UserControl
    {
        public SqlTextEditorWrapper()
        {
            InitializeComponent();

            _sqlTextEditor = new SqlTextEditor();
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
            if (error == null) { throw new ArgumentNullException(nameof(error)); }
            // Compares object references. When both are null this returns before the no-script
            // message is shown, so whatever message is already visible stays on screen.
            if (error.Object == _candidate) return; // no need to re-fetch the script
            _candidate = error.Object;
            if (error.Object != null)
            {
                var scriptFetcher = ScriptFetcher.GetScriptFetcher(error.Object);
                // ProcessResult runs with the fetched result, and exceptions go to
                // ErrorReporterWithUI.ShowError.
                _worker.RunTask<ScriptFetchResult>(scriptFetcher.Invoke, result => ProcessResult(error, result), ErrorReporterWithUI.ShowError);
            }
            else
            {
                ShowInformationMessage(NoScriptForCandidateMessage);
            }
        }

        private void ProcessResult(IObjectError error, ScriptFetchResult result)
        {
            var copiedObjectOffset = error.Object.GetObjectScripter().GetSetStatements().Count(x => x == '\n') + 1;
            int? errorline = null;

            // A line is highlighted only when the error carries a line number and the object's
            // database reports SQL Server 2005 or later.
            if (error.ErrorLineNumber.HasValue && IsSupportedServerVersion(error)) 
            {
                errorline = error.ErrorLineNumber + copiedObjectOffset;
            }

            result.Handle(script => FetchedSqlScript(script, errorline), ErrorFetchingScript);
        }

        private static bool IsSupportedServerVersion(IObjectError error)
        {
            return error.Object.FindDatabase().ServerVersion >= MajorDatabaseVersion.SQLServer2005;
        }

        public string Script => _sqlTextEditor.ScriptText;

        private void ShowInformationMessage(string noCandidateMessage)
        {
            // Clears the editor so the script of a previous object does not remain behind the
            // message.
            _sqlTextEditor.ScriptText = String.Empty;
            _informationMessage.Text = noCandidateMessage;
            _errorMessage.Visible = false;
            _informationMessage.Visible = true;
        }

        private void FetchedSqlScript(string script, int? errorLineNumber)
        {
            _sqlTextEditor.ScriptText = script;
            if (errorLineNumber != null)
            {
                _sqlTextEditor.HighlightLine(errorLineNumber.Value);
            }
            _informationMessage.Visible = false;            
            _errorMessage.Visible = false;
        }

        private void ErrorFetchingScript(string error)
        {
            // Clears the previous script, then shows the fetch error text wrapped as an HTML body
            // in the error panel.
            _sqlTextEditor.ScriptText = String.Empty;
            _errorMessage.HTML = Html.WrapBody(error);
            _informationMessage.Visible = false;
            _errorMessage.Visible = true;
        }
    }
}
