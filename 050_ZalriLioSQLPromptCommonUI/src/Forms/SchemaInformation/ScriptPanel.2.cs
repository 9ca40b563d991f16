/*
 * Shows an SQL script that is fetched off the UI thread, covering the SQL view with a message
 * panel while fetching or after a failure. SetScript records the getter as pending under a lock
 * and starts it asynchronously. HandleScript then runs the getter, drops the result unless that
 * getter is still pending, and marshals the result to the UI thread. There, HandleScriptChange
 * shows either the trimmed script or the failure text.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    public partial class ScriptPanel : UserControl
    {
        private readonly object _pendingFetchLock = new object();
        /// <summary>
        /// Latest requested getter, read and written only under _pendingFetchLock because the UI
        /// thread and the callback thread both touch it.
        /// </summary>
        private Func<ScriptFetchResult> _pendingFetch;

        public ScriptPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A later call replaces the pending getter, so an earlier fetch that finishes afterwards
        /// is discarded in HandleScript.
        /// </summary>
        public void SetScript(Func<ScriptFetchResult> scriptGetter)
        {
            _errorPanel.Visible = true;
            _errorBox.HTML = string.Format(UiStrings.HtmlPlaintextWrapper, "Fetching script...");

            lock (_pendingFetchLock)
            {
                _pendingFetch = scriptGetter;
            }

            scriptGetter.BeginInvoke(HandleScript, scriptGetter);
        }

        public void CopyToClipboard()
        {
            ErrorReporter.Do(() =>
            {
                // While the message panel covers the view, Copy takes its text rather than the
                // SQL.
                if (_errorPanel.Visible)
                    _errorBox.Copy();
                else 
                    _sqlLabel.Copy();
            });
        }

        public void SelectAll()
        {
            _sqlLabel.SelectAll();
        }

        public bool HaveSelection => _sqlLabel.HaveSelection;

        private void CopyToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.CopyToClipboard();
        }

        private void SelectAllToolStripMenuItemClick(object sender, EventArgs e)
        {
            _sqlLabel.SelectAll();
        }

        /// <summary>
        /// Drops only whole leading blank lines and keeps indentation, e.g. "  \n\n  SELECT" sets
        /// newStart to 4 and returns "  SELECT"; null or empty gives a placeholder comment.
        /// </summary>
        private static string TrimLeadingLines(string input)
        {
            if (string.IsNullOrEmpty(input))
                return "-- No script found!";

            var newStart = 0;
            for (var i = 0; i < input.Length && char.IsWhiteSpace(input[i]); i++)
            {
                if (input[i] == '\n')
                    newStart = i + 1;
            }

            if (newStart == 0)
                return input;
            if (newStart > input.Length - 1)
                return string.Empty;
            return input.Substring(newStart);
        }

        private void HandleScript(IAsyncResult ar)
        {
            var scriptGet = (Func<ScriptFetchResult>)ar.AsyncState;

            var fetchResult = scriptGet();

            lock (_pendingFetchLock)
            {
                if (_pendingFetch != scriptGet)
                    return;
                // Clearing the pending getter means a duplicate callback for the same getter is
                // ignored.
                _pendingFetch = null;
            }
            // Invoked outside the lock: SetScript takes it on the UI thread, which Invoke waits for.
            try
            {
                Invoke((MethodInvoker)(() =>
                {
                    HandleScriptChange(fetchResult);
                }));
            }
            // Safe to ignore as the control has been disposed if already disposed.
            catch (InvalidOperationException)
            {
            }
        }

        private void HandleScriptChange(ScriptFetchResult result)
        {
            // Success shows the script and hides the panel; failure shows the message wrapped as
            // HTML.
            result.Handle(
                script =>
                {
                    _sqlLabel.SetSQL(TrimLeadingLines(script));
                    _errorPanel.Visible = false;
                },
                fail =>
                {
                    _errorPanel.Visible = true;
                    _errorBox.HTML = string.Format(UiStrings.HtmlBodyWrapper, fail);
                });
        }
    }
}
