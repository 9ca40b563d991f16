/*
 * Runs a compiled query and streams its text results into a rich-text output window.
 * OutputControlFormatter adapts a named window's RichTextBox and the status bar to
 * IOutputFormatter. OutputQueryExecutor clears and shows that window, then hands the query's
 * string sequence to a thread-pool callback. That callback marshals back to the control's thread
 * when needed and writes one line per item. Both write paths stop early when the shared static
 * QueryExecutorBase.Cancel flag is set, and otherwise report the item count through
 * OnCommandCompleted.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;

using Reflector.CodeModel;
using Reflector.PowerCommands.Commands.Base;
using Reflector.PowerCommands.Commands.Menus;
using Reflector.PowerCommands.Commands.UI;

namespace Reflector.PowerCommands.Configuration.Query
{
    internal class OutputControlFormatter : IOutputFormatter
    {
        #region Constructor
        public OutputControlFormatter(IWindowManager windowManager, string windowName)
        {
            this.windowName = windowName;
            this.windowManager = windowManager;
            // The window's content must be a RichTextBox; otherwise the cast yields null and every
            // member below that uses rtxtOutput throws NullReferenceException.
            this.rtxtOutput = windowManager.Windows[windowName].Content as RichTextBox;
        }
        #endregion

        #region Fields
        private IWindowManager windowManager;
        private string windowName;
        private RichTextBox rtxtOutput;
        #endregion

        #region Methods
        public bool InvokeRequired
        {
            get { return rtxtOutput.InvokeRequired; }
        }

        public void Invoke(Delegate method, params object[] args)
        {
            // Calls Control.Invoke(Delegate, object[]) through reflection, passing args as the
            // object array so the delegate receives them as its parameters; the call blocks the
            // calling thread until the delegate finishes on the control's thread.
            var mi = rtxtOutput.GetType().GetMethod("Invoke", new Type[] { typeof(Delegate), typeof(Object[]) });
            mi.Invoke(rtxtOutput, new object[] { method, args });
        }
        public string StatusText
        {
            get { return windowManager.StatusBar.Text; }
            set { windowManager.StatusBar.Text = value; }
        }

        public void Hide()
        {
            windowManager.Windows[windowName].Visible = false;
        }

        public void Show()
        {
            windowManager.Windows[windowName].Visible = true;
        }

        public void Clear()
        {
            this.rtxtOutput.Clear();
        }

        public void Write(Review.Data.CodeIdentifier codeId)
        {

        }

        public void Write(string text)
        {
            rtxtOutput.AppendText(text);
        }

        public void WriteLine(string text)
        {
            Write(text);
            // A line break is added only for text longer than one character, so an empty or
            // one-character item runs on into the next item's text; null text throws here.
            if (text.Length>1)
                Write(Environment.NewLine);
        }
        #endregion
    }
    internal class OutputQueryExecutor : QueryExecutorBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputQueryExecutor"/> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="assemblyManager">The assembly manager.</param>
        /// <param name="assemblyBrowser">The assembly browser.</param>
        /// <param name="windowManager">The window manager.</param>
        public OutputQueryExecutor(ReflectorQuery query, IAssemblyManager assemblyManager, IAssemblyBrowser assemblyBrowser, IWindowManager windowManager)
            : base(query, assemblyManager, assemblyBrowser, windowManager)
        {
            // Kept in a field so BackgroundOutputAdd can pass it to Invoke and run AddOutput on
            // the control's thread.
            addOutputItem = new AddOutputItem(AddOutput);
            formatter = new OutputControlFormatter(windowManager, OutputWindowName);
        }
        #endregion

        #region Fields
        public const string OutputWindowName = "QueryEditorOutputWindow";

        private delegate void AddOutputItem(IOutputFormatter output, IEnumerable<string> query);
        private AddOutputItem addOutputItem;
        #endregion

        #region Methods
        protected override void OnExecute()
        {
            Output.Clear();
            Output.Show();

            // ExecuteQueryForConsole is an iterator, so no query work happens here; items are
            // produced lazily as the callback enumerates them.
            ThreadPool.QueueUserWorkItem(BackgroundOutputAdd, queryInstance.ExecuteQueryForConsole());
        }

        protected override void OnAfterExecute() { }

        private static void AddOutput(IOutputFormatter output, IEnumerable<string> query)
        {
            var count = 0;

            foreach (var item in query)
            {
                // Checked before every item; returning here skips OnCommandCompleted, so a
                // cancelled run reports no count.
                if (QueryExecutorBase.Cancel) return;
                output.WriteLine(item);

                // The post-increment makes DoEvents run at the 1st, 11th, 21st item and so on,
                // keeping the window responsive while this loop holds the UI thread; count ends
                // equal to the number of items written.
                if (count++ % 10 == 0)
                {
                    try
                    {
                        Application.DoEvents();
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
            }

            OnCommandCompleted(count);
        }

        private void BackgroundOutputAdd(object state)
        {
            var query = state as IEnumerable<string>;

            // Called from a pool thread, so normally true and the whole loop runs on the control's
            // thread through AddOutput.
            if (Output.InvokeRequired)
            {
                Output.Invoke(addOutputItem, Output, query);
            }
            else
            {
                var count = 0;

                foreach (var item in query)
                {
                    if (QueryExecutorBase.Cancel) return;
                    Output.WriteLine(item);
                    count++;
                }

                OnCommandCompleted(count);
            }
        }

        #endregion
    }
}
