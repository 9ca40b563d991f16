/*
 * Shows an object's creation script and fetches it in the background. SetScript displays a loading
 * message, records the fetch as pending and starts it asynchronously. The completion callback
 * passes the result to the UI thread only if no newer fetch has replaced it. Scripts go to the SQL
 * label with leading blank lines removed. Failures appear as HTML in the error panel, which is
 * shown over the label while loading.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.UsageReporting;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    public partial class ScriptPanel : UserControl
    {
        public ScriptPanel()
        {
            InitializeComponent();
        }

        public void SetScript(Func<ScriptFetchResult> scriptGetter)
        {
            _errorPanel.Visible = true;
            _errorBox.HTML = Html.WrapText("Fetching script...");
            // Pairs with the lock in HandleScript. A later SetScript overwrites this field, so
            // only the most recent fetch reaches the screen.
            lock (_pendingFetchLock)
                _pendingFetch = scriptGetter;

            scriptGetter.BeginInvoke(HandleScript, scriptGetter);
        }

        public void CopyToClipboard()
        {
            ErrorReporterWithUI.Do(() =>
             {
                 // Copies from whichever view is visible: the error text while loading or after a
                 // failure, otherwise the script.
                 if (_errorPanel.Visible)
                     _errorBox.RichTextBox.Copy();
                 else
                     _sqlLabel.Copy();
             });
        }

        public void SelectAll()
        {
            _sqlLabel.SelectAll();
        }

        private Func<ScriptFetchResult> _pendingFetch;
        private readonly object _pendingFetchLock = new object();

        private void CopyToolStripMenuItemClick(object sender, EventArgs e)
        {
            CopyToClipboard();
        }

        private void SelectAllToolStripMenuItemClick(object sender, EventArgs e)
        {
            _sqlLabel.SelectAll();
        }

        public bool HaveSelection
        {
            get { return _sqlLabel.HaveSelection; }
        }

        private static string TrimLeadingLines(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "-- No script found!";
            }

            // trimPos moves past each newline seen before the first non-whitespace character, so
            // '\n\n  SELECT' becomes '  SELECT' with its indentation kept.
            var trimPos = 0;
            for (var i = 0; i < input.Length; i++)
            {
                if (!char.IsWhiteSpace(input[i])) 
                {
                    break;
                }
                if (input[i] == '\n')
                {
                    trimPos = i+1;
                }
            }
            if (trimPos == 0)
            {
                return input;
            }
            // Reached only when the input is all whitespace ending in a newline, as in '  \n',
            // which gives an empty string; whitespace without a newline comes back unchanged.
            if (trimPos > input.Length - 1)
            {
                return string.Empty;
            }
            return input.Substring(trimPos);
        }

        private void HandleScript(IAsyncResult ar)
        {
            var scriptGetter = (Func<ScriptFetchResult>)ar.AsyncState;
            // The getter is called here on the callback thread and outside the lock, so a slow
            // fetch doesn't hold up SetScript.
            var fetchResult = scriptGetter();
            var isCurrent = false;
            lock (_pendingFetchLock)
            {
                if (_pendingFetch == scriptGetter)
                {
                    _pendingFetch = null;
                    isCurrent = true;
                }
            }
            if (isCurrent)
            {
                try
                {
                    this.Invoke((MethodInvoker)(() => HandleScriptChange(fetchResult)));
                }
                catch (InvalidOperationException)
                {
                    // Our form was closed already, simply abort
                }
            }
        }

        private void HandleScriptChange(ScriptFetchResult result)
        {
            result.Handle(script =>
                              {
                                  _sqlLabel.SetSQL(TrimLeadingLines(script));
                                  _errorPanel.Visible = false;
                              },
                          fail =>
                              {
                                  _errorPanel.Visible = true;
                                  _errorBox.HTML = Html.WrapBody(fail);
                              });
        }
    }
}
